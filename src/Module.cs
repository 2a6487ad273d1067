/*
 * Pairs a module number with its name and is serialized as a plain type, since it has no
 * DataContract.
 */
using System.Runtime.Serialization;

namespace GalvaTia
{
    public class Module
    {
        [DataMember]
        public int ModuleID { get; set; }
        [DataMember]
        public string ModuleName { get; set; }
    }
}
