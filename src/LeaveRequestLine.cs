/*
 * Represents one date range of a leave request as a data contract. It is linked to its header by
 * LeaveRequestID and carries a leave type code, a day count and a purpose.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class LeaveRequestLine
    {
        [DataMember]
        public string RecMode { get; set; }
        [DataMember]
        public long LRDetailsID { get; set; }
        [DataMember]
        public int LeaveRequestID { get; set; }
        [DataMember]
        public DateTime FromDate { get; set; }
        [DataMember]
        public DateTime ToDate { get; set; }
        /// <summary>
        /// NoOfDays is carried as sent and is not computed from FromDate and ToDate, so a two-day
        /// range can still carry 1.5.
        /// </summary>
        [DataMember]
        public decimal NoOfDays { get; set; }
        [DataMember]
        public string LeaveTypeCode { get; set; }
        /// <summary>
        /// CompOffLeaveAgainstDate is a string, not a DateTime, so no date parsing happens when it
        /// is serialized.
        /// </summary>
        [DataMember]
        public string CompOffLeaveAgainstDate { get; set; }
        [DataMember]
        public string PurposeOfLeave { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
    }
}
