/*
 * Pairs a department number with its name and is serialized as a plain type, since the class has
 * no DataContract.
 */
using System.Runtime.Serialization;

namespace GalvaTia
{
    public class Department
    {
        [DataMember]
        public int DepartmentID { get; set; }
        [DataMember]
        public string DepartmentName { get; set; }
    }
}
