/*
 * Describes one expense type code as a data contract, with its description, category, currency,
 * record mode and sort order.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class ExpenseType
    {
        [DataMember]
        public string ExpenseTypeCode { get; set; }
        [DataMember]
        public string ExpenseTypeDesc { get; set; }
        [DataMember]
        public string ExpenseTypeCategory { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        [DataMember]
        public string CurrencyCode { get; set; }
        [DataMember]
        public string RecMode { get; set; }
        /// <summary>
        /// SortOrder is a plain int, and a message that leaves it out yields 0.
        /// </summary>
        [DataMember]
        public int SortOrder { get; set; }
    }
}
