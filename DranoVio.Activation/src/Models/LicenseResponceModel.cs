/*
 * Data contract for a license response that carries a numeric success value and a code string.
 */
using System.Runtime.Serialization;

namespace DranoVio.Activation.Models
{
    [DataContract]
    public class LicenseResponceModel
    {
        [DataMember]
        public int success { get; set; }

        [DataMember]
        public string code { get; set; }
    }
}
