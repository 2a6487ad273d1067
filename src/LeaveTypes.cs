/*
 * Pairs one leave type code with its description as a data contract; each instance holds a single
 * type.
 */
using System.Runtime.Serialization;
using System.ServiceModel;
using System.ServiceModel.Web;

namespace GalvaTia
{
    [DataContract]
    public class LeaveTypes
    {
        [DataMember]
        public string LeaveTypeCode { get; set; }
        [DataMember]
        public string LeaveTypeDesc { get; set; }
    }
}
