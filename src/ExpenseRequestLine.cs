/*
 * Represents one dated line of an expense request as a data contract. It holds a project, product,
 * expense type code, a count with its per-KM rate, the claimed and eligible amounts, a total cost,
 * currency, and NAV project and product dimension codes.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class ExpenseRequestLine
    {
        [DataMember]
        public string RecMode { get; set; }
        /// <summary>
        /// ERDetailsID is a long while the parent ExpenseRequestID is an int, so line keys can
        /// range wider than header keys.
        /// </summary>
        [DataMember]
        public long ERDetailsID { get; set; }
        [DataMember]
        public int ExpenseRequestID { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public string ProjectID { get; set; }
        [DataMember]
        public string Product { get; set; }
        [DataMember]
        public string ExpenseTypeCode { get; set; }
        [DataMember]
        public string ExpenseDetails { get; set; }
        /// <summary>
        /// KMorPersons is an int count and RatePerKM is a decimal. Nothing here multiplies them, so
        /// Amount, EligibleAmount and TotalCost hold whatever the sender set.
        /// </summary>
        [DataMember]
        public int KMorPersons { get; set; }
        [DataMember]
        public decimal RatePerKM { get; set; }
        [DataMember]
        public decimal Amount { get; set; }
        [DataMember]
        public decimal EligibleAmount { get; set; }
        [DataMember]
        public int Attachment { get; set; }
        [DataMember]
        public decimal TotalCost { get; set; }
        [DataMember]
        public string OtherRemarks { get; set; }
        [DataMember]
        public int TravelType { get; set; }
        [DataMember]
        public string CurrencyCode { get; set; }
        [DataMember]
        public int DataSentToNAV { get; set; }
        [DataMember]
        public string NAVProjectDimCode { get; set; }
        [DataMember]
        public string NAVProductDimCode { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        /// <summary>
        /// ERStatus is a separate copy on each line, and this class does nothing to keep it in step
        /// with the header's ERStatus.
        /// </summary>
        [DataMember]
        public int ERStatus { get; set; }
    }
}
