/*
 * Describes a project: its product, customer, contact, dates, billing type, email lists,
 * estimates, value, travel type and NAV dimension code. With no DataContract on the class, the
 * serializer treats it as a plain type and includes all its public read-write properties.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    public class Project
    {
        [DataMember]
        public string RecMode { get; set; }
        [DataMember]
        public string ProjectID { get; set; }
        [DataMember]
        public int ProductID { get; set; }
        [DataMember]
        public string ProjectName { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string CustomerID { get; set; }
        [DataMember]
        public string ContactPerson { get; set; }
        /// <summary>
        /// StartDate and EndDate are nullable, so a project can be sent with no dates, and null
        /// stays distinct from DateTime.MinValue.
        /// </summary>
        [DataMember]
        public DateTime? StartDate { get; set; }
        [DataMember]
        public DateTime? EndDate { get; set; }
        [DataMember]
        public string BillingType { get; set; }
        [DataMember]
        public int IsActive { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        /// <summary>
        /// ProjectEmailsTO and ProjectEmailsCC are single strings, not lists, so several addresses
        /// must share one text value.
        /// </summary>
        [DataMember]
        public string ProjectEmailsTO { get; set; }
        [DataMember]
        public string ProjectEmailsCC { get; set; }
        [DataMember]
        public int IsDefault { get; set; }
        /// <summary>
        /// The estimate and value members are nullable decimals, so null stays distinct from 0.
        /// AddManDays and AddProjectValue are separate, and nothing here adds them to
        /// EstimatedManDays or ProjectValue.
        /// </summary>
        [DataMember]
        public decimal? EstimatedManDays { get; set; }
        [DataMember]
        public decimal? ProjectValue { get; set; }
        [DataMember]
        public decimal? TDSPerc { get; set; }
        [DataMember]
        public decimal? AddManDays { get; set; }
        [DataMember]
        public decimal? AddProjectValue { get; set; }
        [DataMember]
        public int SendEmailToReportedBy { get; set; }
        [DataMember]
        public int TravelType { get; set; }
        [DataMember]
        public string NAVProjectDimCode { get; set; }
    }
}
