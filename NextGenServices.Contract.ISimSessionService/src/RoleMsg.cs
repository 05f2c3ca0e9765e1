/*
 * Describes a role's properties as a data contract used in both directions, since it implements
 * both IRequest and IResponse. It carries a name, a description, a role type and two filter
 * strings, followed by seven boolean flags. Every member is an auto-property, so the wire names
 * are the property names.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Linq;
    using System.Runtime.Serialization;
    
    /// <summary>
    /// Response message from a call to "NextGenSim.GetRoleProperties" command.
    /// </summary>
    [DataContractAttribute(Name = "RoleMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.34/RoleMsg")]
    public class RoleMsg : IResponse, IRequest, System.Runtime.Serialization.IExtensibleDataObject {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string RoleType {
            get;
            set;
        }
        
        /// <summary>
        /// The filter is passed on as a plain string; nothing here parses or checks its format, and
        /// it is null when the peer sends none.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SimulationManagerFilter {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ModelLibraryFilter {
            get;
            set;
        }
        
        /// <summary>
        /// The flags from here down default to false, both on a new instance and on a received
        /// message that omits them, so an absent flag reads the same as one sent as false.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Process {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool FluidFlow {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Dynamics {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Favorites {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EditLibraryHelp {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HideModel {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool EditLibrary {
            get;
            set;
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
