/*
 * Holds a product number, name and NAV product dimension code. Without DataContract, it is
 * serialized as a plain type.
 */
using System.Runtime.Serialization;

namespace GalvaTia
{
    public class Product
    {
        [DataMember]
        public int ProductID { get; set; }
        [DataMember]
        public string ProductName { get; set; }
        [DataMember]
        public string NAVProductDimCode { get; set; }
    }
}
