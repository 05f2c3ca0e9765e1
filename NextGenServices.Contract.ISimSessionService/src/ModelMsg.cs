/*
 * Carries a model's type and name as a data contract with no behaviour. Both strings stay null
 * unless set, and ExtensionData keeps unrecognised incoming members so they are written back on
 * reserialization.
 */
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    [DataContract(Name = "ModelMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/ModelMsg")]
    public class ModelMsg : IExtensibleDataObject
    {
        [DataMemberAttribute]
        public string ModelType { get; set; }
        
        [DataMemberAttribute]
        public string Name { get; set; }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
    }
}
