/*
 * Holds the header of a leave request as a data contract: number, status, employee, project
 * manager, rejection remarks and total days. An enum names its rejected status.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class LeaveRequest
    {
        [DataMember]
        public int LeaveRequestID { get; set; }
        [DataMember]
        public string LRNo { get; set; }
        /// <summary>
        /// LRDate is nullable. CreatedDateTime and ModifiedDateTime are not, so they fall back to
        /// DateTime.MinValue when a message leaves them out.
        /// </summary>
        [DataMember]
        public DateTime? LRDate { get; set; }
        [DataMember]
        public int LRStatus { get; set; }
        [DataMember]
        public string EmployeeID { get; set; }
        [DataMember]
        public string EmpName { get; set; }
        [DataMember]
        public string EmpUserID { get; set; }
        [DataMember]
        public string ProjectMgrUserID { get; set; }
        [DataMember]
        public string ProjectMgrName { get; set; }
        [DataMember]
        public string RejectionRemarks { get; set; }
        /// <summary>
        /// NoOfDaysLeave is decimal, so part-day totals such as 1.5 come through serialization
        /// exactly.
        /// </summary>
        [DataMember]
        public decimal NoOfDaysLeave { get; set; }
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
    }
    /// <summary>
    /// Status numbers the HR procedures store (db/schema.sql): 1 saved, 2 submitted, 3 approved, 4 rejected, 5 cancelled.
    /// </summary>
    public enum LeaveRequestStatus
    {
        /// <summary>
        /// LRStatus stays an int, so compare it with (int)LeaveRequestStatus.Rejected.
        /// </summary>
        Rejected = 4
    }
}
