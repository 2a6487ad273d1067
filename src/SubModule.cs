/*
 * Links a submodule number and name to its parent through ModuleID, and is serialized as a plain
 * type since it has no DataContract.
 */
using System.Runtime.Serialization;

namespace GalvaTia
{
    public class SubModule
    {
        [DataMember]
        public int SubModuleID { get; set; }
        [DataMember]
        public string SubModuleName { get; set; }
        [DataMember]
        public int ModuleID { get; set; }
    }
}
