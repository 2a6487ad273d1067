/*
 * Describes one currency as a data contract: its pay-in lead time in days, per-KM car and bike
 * rates, per-person meal amounts, an HTML symbol code and a minimum amount for other remarks.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class Currency
    {
        [DataMember]
        public string RecMode { get; set; }
        [DataMember]
        public string CurrencyCode { get; set; }
        [DataMember]
        public string CurrencyDesc { get; set; }
        [DataMember]
        public int ApproxPayInDays { get; set; }
        /// <summary>
        /// All rates and per-person amounts are decimal, so a figure like 8.50 keeps exact cents.
        /// If a member is left out of a message, it deserializes as 0.
        /// </summary>
        [DataMember]
        public decimal RatePerKM { get; set; }
        [DataMember]
        public decimal RatePerKMBike { get; set; }
        [DataMember]
        public decimal LunchPerPerson { get; set; }
        [DataMember]
        public decimal SnacksPerPerson { get; set; }
        [DataMember]
        public decimal DinnerPerPerson { get; set; }
        [DataMember]
        public string SymbolHtmlCode { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        [DataMember]
        public decimal MinAmtForOtherRemarksReqd { get; set; }
    }
}
