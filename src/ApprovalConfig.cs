/*
 * Holds one approval setup, with a type string, first and second approvers, an active flag and who
 * last changed it, as a data contract.
 */
using System;
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class ApprovalConfig
    {
        [DataMember]
        public int ApprovalProcessID { get; set; }
        [DataMember]
        public string Type { get; set; }
        [DataMember]
        public string FirstApproval { get; set; }
        [DataMember]
        public string SecondApproval { get; set; }
        /// <summary>
        /// IsActive is an int rather than a bool, and the class puts no limit on its values; if it
        /// is left out, it arrives as 0.
        /// </summary>
        [DataMember]
        public int IsActive { get; set; }
        [DataMember]
        public string ModifiedBy { get; set; }
        [DataMember]
        public DateTime ModifiedDateTime { get; set; }
        [DataMember]
        public string LoggedInUserID { get; set; }
        [DataMember]
        public string EmpUserID { get; set; }
    }
}
