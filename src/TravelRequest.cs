/*
 * Holds a travel request as a data contract: number, status, employee, project, date span,
 * destination, purpose, manager, advance, voucher, four cost heads, a stated total and a currency.
 * An enum names the rejected status.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class TravelRequest
    {
        [DataMember]
        public int TravelRequestID { get; set; }
        [DataMember]
        public string TRNo { get; set; }
        /// <summary>
        /// TRDate and VoucherDate are non-nullable, so a request without a voucher still carries
        /// DateTime.MinValue in VoucherDate.
        /// </summary>
        [DataMember]
        public DateTime TRDate { get; set; }
        [DataMember]
        public int TRStatus { get; set; }
        [DataMember]
        public string EmployeeID { get; set; }
        [DataMember]
        public string EmpName { get; set; }
        [DataMember]
        public string ProjectID { get; set; }
        /// <summary>
        /// FromDate is a public field, unlike ToDate, which is a property. DataMember applies to
        /// fields too, so it still serializes, but code that looks up properties by reflection or
        /// binding will not find it.
        /// </summary>
        [DataMember]
        public DateTime FromDate;
        [DataMember]
        public string ClientContactNumber { get; set; }
        [DataMember]
        public string ProjectMgrEmpID { get; set; }
        [DataMember]
        public string RejectionRemarks { get; set; }
        /// <summary>
        /// TotalAdvance is a separate figure, and the class links it to none of the cost members.
        /// </summary>
        [DataMember]
        public decimal TotalAdvance { get; set; }
        [DataMember]
        public string VoucherNo { get; set; }
        [DataMember]
        public DateTime VoucherDate { get; set; }
        [DataMember]
        public int IsActive { get; set; }
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        [DataMember]
        public string EmpUserID { get; set; }
        [DataMember]
        public DateTime ToDate { get; set; }
        [DataMember]
        public string Destination { get; set; }
        [DataMember]
        public string Purpose { get; set; }
        [DataMember]
        public string ProjectMgrEmployeeID { get; set; }
        /// <summary>
        /// The cost members are decimal, so 1200.50 plus 300 sums to exactly 1500.50 in whatever
        /// total a caller stores.
        /// </summary>
        [DataMember]
        public decimal OutOfMumbaiTravelCost { get; set; }
        [DataMember]
        public decimal LocalConveyanceCost { get; set; }
        [DataMember]
        public decimal FoodCost { get; set; }
        [DataMember]
        public decimal HotelAccommoCost { get; set; }
        /// <summary>
        /// The services never compute TotalCost from the four cost members; whoever fills it
        /// must keep them consistent.
        /// </summary>
        [DataMember]
        public decimal TotalCost { get; set; }
        [DataMember]
        public string CurrencyCode { get; set; }
    }
    /// <summary>
    /// Status numbers the HR procedures store (db/schema.sql): 1 saved, 2 submitted, 3 approved, 4 rejected, 5 cancelled.
    /// </summary>
    public enum TravelRequestStatus
    {
        /// <summary>
        /// TRStatus is an int, so test for rejection with (int)TravelRequestStatus.Rejected, the
        /// only value the enum names.
        /// </summary>
        Rejected = 4
    }
}
