/*
 * Holds the header of an expense request as a data contract: number, status, employee, currency,
 * date span, totals and payment dates. An enum names its rejected status. ExpenseRequestLine
 * carries a matching ExpenseRequestID.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class ExpenseRequest
    {
        [DataMember]
        public int ExpenseRequestID { get; set; }
        [DataMember]
        public string ERNo { get; set; }
        /// <summary>
        /// ERDate is nullable, unlike FromDate and ToDate. Those two fall back to DateTime.MinValue
        /// when a message leaves them out, while ERDate can be null.
        /// </summary>
        [DataMember]
        public DateTime? ERDate { get; set; }
        [DataMember]
        public int ERStatus { get; set; }
        [DataMember]
        public string EmployeeID { get; set; }
        [DataMember]
        public string CurrencyCode { get; set; }
        [DataMember]
        public DateTime FromDate { get; set; }
        [DataMember]
        public DateTime ToDate { get; set; }
        [DataMember]
        public string EmpName { get; set; }
        [DataMember]
        public string EmpUserID { get; set; }
        [DataMember]
        public string RejectionRemarks { get; set; }
        [DataMember]
        public decimal TotalExpense { get; set; }
        /// <summary>
        /// Carried apart from TotalExpense; the services do not derive one from the other.
        /// </summary>
        [DataMember]
        public decimal NetPayable { get; set; }
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        /// <summary>
        /// Both payment dates are nullable, so null stays distinct from any real date, including
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? ApproxPaymentDate { get; set; }
        [DataMember]
        public DateTime? AccountsPaymentDate { get; set; }
        /// <summary>
        /// DataSentToNAV is an int rather than a bool, and the class puts no limit on its values.
        /// </summary>
        [DataMember]
        public int DataSentToNAV { get; set; }
        /// <summary>
        /// ERDetailIDs and DetailsTravelTypes are single strings, not collections, so any list they
        /// hold is packed into one text value.
        /// </summary>
        [DataMember]
        public string ERDetailIDs { get; set; }
        [DataMember]
        public string DetailsTravelTypes { get; set; }
    }
    /// <summary>
    /// Status numbers the HR procedures store (db/schema.sql): 1 saved, 2 submitted, 3 approved, 4 rejected, 5 cancelled.
    /// </summary>
    public enum ExpenseRequestStatus
    {
        /// <summary>
        /// ERStatus is an int, so test for rejection with (int)ExpenseRequestStatus.Rejected, which
        /// is 4.
        /// </summary>
        Rejected = 4
    }
}
