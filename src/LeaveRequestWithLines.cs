/*
 * Flattens a leave request header and one leave line's fields into a single data contract. The
 * header members match LeaveRequest, followed by line dates, purpose, several decimal day figures
 * and a half-or-full-day value.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class LeaveRequestWithLines
    {
        /// <summary>
        /// Each instance holds fields for only one line, so describing several lines takes several
        /// instances that repeat the header values.
        /// </summary>
        [DataMember]
        public int LeaveRequestID { get; set; }
        [DataMember]
        public string LRNo { get; set; }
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
        [DataMember]
        public decimal NoOfDaysLeave { get; set; }
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        [DataMember]
        public string RecMode { get; set; }
        /// <summary>
        /// FromDate, ToDate and LineDate are non-nullable and become DateTime.MinValue when left
        /// out, while LRDate can be null.
        /// </summary>
        [DataMember]
        public DateTime FromDate { get; set; }
        [DataMember]
        public DateTime ToDate { get; set; }
        [DataMember]
        public string Purpose { get; set; }
        [DataMember]
        public decimal CL { get; set; }
        [DataMember]
        public decimal SL { get; set; }
        [DataMember]
        public decimal COFF { get; set; }
        [DataMember]
        public decimal LOP { get; set; }
        /// <summary>
        /// LineNoOfDays belongs to the line and is kept apart from the header's NoOfDaysLeave; the
        /// class does not sum one into the other.
        /// </summary>
        [DataMember]
        public decimal LineNoOfDays { get; set; }
        [DataMember]
        public DateTime LineDate { get; set; }
        /// <summary>
        /// HalfOrFullDay is a decimal rather than a flag, so a value such as 0.5 passes through
        /// unchanged.
        /// </summary>
        [DataMember]
        public decimal HalfOrFullDay { get; set; }
    }
}
