/*
 * Holds one dated amount for an employee, with a type string, description, reference number and
 * date, creator and currency code, as a WCF data contract. Only members marked DataMember go on
 * the wire, each under its property name, so renaming a property changes the message.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class AdvanceExpenseTransaction
    {
        /// <summary>
        /// Because no member sets an Order, members serialize alphabetically by name, not in the
        /// order they are declared here.
        /// </summary>
        [DataMember]
        public int AdvExpTransID { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string EmpID { get; set; }
        [DataMember]
        public decimal Amount { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string RefNo { get; set; }
        /// <summary>
        /// RefDate is not nullable, so if a message leaves it out, it comes back as
        /// DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime RefDate { get; set; }
        [DataMember]
        public string CreatedBy { get; set; }
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        [DataMember]
        public string CurrencyCode { get; set; }
    }
}
