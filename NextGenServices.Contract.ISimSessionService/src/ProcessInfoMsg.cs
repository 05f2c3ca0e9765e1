/*
 * Holds four integer identifiers (simulation, process, session and thread) as settable
 * auto-properties serialized under their property names, so a receiver sees 0 for any member the
 * sender left out.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "ProcessInfoMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/ProcessInfoMsg")]
    public class ProcessInfoMsg : IResponse, System.Runtime.Serialization.IExtensibleDataObject {
        /// <summary>
        /// Nothing here defaults this to -1 as ServerInfoMsg does, so an unset value is 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int NextGenSimId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProcessId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SessionId {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ThreadId {
            get;
            set;
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
