/*
 * Carries a whole simulation in either direction, since it implements both IRequest and IResponse.
 * It holds the name, a flowsheet message, the slates with the name of the current one, the mode,
 * the solve-sufficiency setting, an object id and a string of missing library names. Two
 * serialization styles are mixed here. The private fields are data members under their own names,
 * while ObjectId, SlatesMsg and MissingLibraryNames are auto-properties serialized under their
 * property names.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Response message from a call to "Engine.GetSimulation" command.
    /// </summary>
    [DataContractAttribute(Name = "SimulationMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.39.1/SimulationMsg")]
    public class SimulationMsg : IResponse, IRequest, System.Runtime.Serialization.IExtensibleDataObject {
        /// <summary>
        /// Sent as fsmsg; null when no flowsheet is included.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private FlowsheetMsg fsmsg;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string name;
        
        /// <summary>
        /// False by default and when the member is not sent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private bool isRevert;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string currentSlateName;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private SimulationMode mode;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private SolveSufficiencyEnabled solveSufficiencyMode;

        [System.Runtime.Serialization.DataMemberAttribute()]
        public long ObjectId {
            get;
            set;
        }

        /// <summary>
        /// Null, not empty, when no slates are set; CurrentSlateName is a separate string, and
        /// nothing here checks it against the names in this array.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public SlateMsg[] SlatesMsg {
            get;
            set;
        }
        
        public FlowsheetMsg Fsmsg {
            get {
                return this.fsmsg;
            }
            set {
                this.fsmsg = value;
            }
        }
        
        public bool IsRevert {
            get {
                return this.isRevert;
            }
            set {
                this.isRevert = value;
            }
        }
        
        public string Name {
            get {
                return this.name;
            }
            set {
                this.name = value;
            }
        }

        public string CurrentSlateName {
            get {
                return this.currentSlateName;
            }
            set {
                this.currentSlateName = value;
            }
        }

        public SimulationMode Mode {
            get {
                return this.mode;
            }
            set {
                this.mode = value;
            }
        }
        
        /// <summary>
        /// A single string rather than an array; nothing here splits it or defines a separator.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string MissingLibraryNames {
            get;
            set;
        }
        
        public SolveSufficiencyEnabled SolveSufficiencyMode {
            get {
                return this.solveSufficiencyMode;
            }
            set {
                this.solveSufficiencyMode = value;
            }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
