/*
 * Models one CompOff request as a data contract, with its number, status, employee, manager IDs,
 * rejection remarks, worked date, hours and amount earned. An enum names one of its status values.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class CompOffRequest
    {
        [DataMember]
        public int CompOffRequestID { get; set; }
        [DataMember]
        public string CONo { get; set; }
        [DataMember]
        public DateTime COReqDate { get; set; }
        /// <summary>
        /// COStatus stays a plain int, so compare it with (int)CompOffRequestStatus.Rejected; the
        /// enum names no other value.
        /// </summary>
        [DataMember]
        public int COStatus { get; set; }
        [DataMember]
        public string EmployeeID { get; set; }
        [DataMember]
        public string EmpName { get; set; }
        [DataMember]
        public string ProjectMgrEmpID { get; set; }
        [DataMember]
        public string ProjectMgrEmployeeID { get; set; }
        [DataMember]
        public string RejectionRemarks { get; set; }
        /// <summary>
        /// CompOffEarned and HoursWorked are decimal, so fractional values such as 4.5 hours pass
        /// through without rounding.
        /// </summary>
        [DataMember]
        public decimal CompOffEarned { get; set; }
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
        public DateTime CODate { get; set; }
        [DataMember]
        public string Remarks { get; set; }
        [DataMember]
        public decimal HoursWorked { get; set; }
    }
    /// <summary>
    /// Status numbers the HR procedures store (db/schema.sql): 1 saved, 2 submitted, 3 approved, 4 rejected, 5 cancelled.
    /// </summary>
    public enum CompOffRequestStatus
    {
        /// <summary>
        /// This is the only named value. Casting any other stored number to this type still
        /// compiles and gives an unnamed enum value.
        /// </summary>
        Rejected = 4
    }
}
