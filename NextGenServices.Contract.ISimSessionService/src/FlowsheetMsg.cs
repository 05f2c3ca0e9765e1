/*
 * Response message describing a flowsheet by name, description, a Rename string and an integer
 * revision. All four are plain auto-properties, and ExtensionData holds unrecognised incoming
 * members so they survive a round trip.
 */
using System.Runtime.Serialization;
using NextGenServices.Contract.ISimSessionService;

namespace NextGenServices.Contract.ISimSessionService.Messages
{
    [DataContract(Name = "FlowsheetMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.7.2/FlowsheetMsg")]
    public class FlowsheetMsg : IResponse, IExtensibleDataObject
    {
        [DataMember]
        public string Description { get; set; }
        [DataMember]
        public string Name { get; set; }
        [DataMember]
        public string Rename { get; set; }
        /// <summary>
        /// Stays 0 when never set.
        /// </summary>
        [DataMember]
        public int Revision { get; set; }

        // public IExtensibleDataObject data member to make the Add-A-Service-Reference "just work" nicely
#pragma warning disable 108
        public ExtensionDataObject ExtensionData { get; set; }
#pragma warning restore 108
    }
}
