/*
 * Defines two data contracts. LeaveTransaction holds a dated day count for one employee and leave
 * type, with a reference number, reference date and salary adjustment flag. LeaveGeneration holds
 * a date range, a leave type and an array of employee IDs.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class LeaveTransaction
    {
        [DataMember]
        public int LeaveTransID { get; set; }
        [DataMember]
        public DateTime Date { get; set; }
        [DataMember]
        public string LeaveTypeCode { get; set; }
        [DataMember]
        public string EmpID { get; set; }
        /// <summary>
        /// Days is decimal, so half-day entries such as 0.5 keep their exact value.
        /// </summary>
        [DataMember]
        public decimal Days { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string RefNo { get; set; }
        [DataMember]
        public DateTime RefDate { get; set; }
        [DataMember]
        public string CreatedBy { get; set; }
        [DataMember]
        public DateTime CreatedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        /// <summary>
        /// AdjustInSalary is an int rather than a bool, and the class puts no limit on its values.
        /// </summary>
        [DataMember]
        public int AdjustInSalary { get; set; }
    }


    [DataContract]
    public class LeaveGeneration
    {
        [DataMember]
        public int LeaveTransID { get; set; }
        [DataMember]
        public DateTime FromDate { get; set; }
        [DataMember]
        public DateTime ToDate { get; set; }
        /// <summary>
        /// EmpID is an array, so one instance names many employees. If a message leaves it out, it
        /// is null rather than empty, because the serializer does not run constructors.
        /// </summary>
        [DataMember]
        public string[] EmpID { get; set; }
        [DataMember]
        public string LeaveType { get; set; }
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string GeneratedBy { get; set; }
        [DataMember]
        public DateTime GeneratedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
    }
}
