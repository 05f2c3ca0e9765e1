/*
 * Carries one named conversion as a data contract: a name, an addition constant, a multiplication
 * scaling, a multiplication constant and a free-text Special string. No arithmetic on these values
 * happens here.
 */
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    [DataContract(Name = "ConversionFactor", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.23/ConversionFactor")]
    public class ConversionFactor
    {
        [DataMemberAttribute]
        public string Name { get; set; }
        [DataMemberAttribute]
        public double AdditionConstant { get; set; }
        [DataMemberAttribute]
        public double MultiplicationScaling { get; set; }
        [DataMemberAttribute]
        public double MultiplicationConstant { get; set; }
        [DataMemberAttribute]
        public string Special { get; set; }
    }
}
