/*
 * Ties a project and an employee to on-site and off-site ratios from a start date. Since the class
 * has no DataContract, it is serialized as a plain type.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    public class BillingRatios
    {
        [DataMember]
        public string RecMode { get; set; }
        [DataMember]
        public string ProjectID { get; set; }
        [DataMember]
        public string EmployeeID { get; set; }
        [DataMember]
        public DateTime StartDate { get; set; }
        [DataMember]
        public decimal OnSiteRatio { get; set; }
        [DataMember]
        public decimal OffSiteRatio { get; set; }
    }
}
