/*
 * Carries the outcome of a move-simulation command back to the caller as a WCF data contract. An
 * overall CmdStatus sits alongside a found flag and status for the old simulation and a created
 * flag and status for the new one, with both statuses drawn from the nested SimStatus enum. The
 * data members are the private fields, so their camel-case names are what go on the wire, and
 * renaming a field changes the contract even if the property keeps its name.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Linq;
    using System.Runtime.Serialization;

    /// <summary>
    /// Response message from a call to "MoveSimulation" command.
    /// </summary>
    [DataContractAttribute(Name = "MoveSimulationMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/MoveSimulationMsg")]
    public class MoveSimulationMsg : IResponse, System.Runtime.Serialization.IExtensibleDataObject {
        /// <summary>
        /// Zero, NoStatus, is what a fresh instance holds, and also what a received message without
        /// this member holds, since the serializer leaves absent members at their default.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private CmdStatus commandStatus;
        
        /// <summary>
        /// Paired with newSimStatus; nothing here ties the flag to the status, so a sender has to
        /// set both.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private bool newSimCreated;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private SimStatus newSimStatus;
        
        /// <summary>
        /// Paired with oldSimStatus in the same way; false by default and when the member is not
        /// sent.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private bool oldSimFound;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private SimStatus oldSimStatus;
        
        public CmdStatus CommandStatus {
            get {
                return this.commandStatus;
            }
            set {
                this.commandStatus = value;
            }
        }
        
        public bool NewSimCreated {
            get {
                return this.newSimCreated;
            }
            set {
                this.newSimCreated = value;
            }
        }
        
        public SimStatus NewSimStatus {
            get {
                return this.newSimStatus;
            }
            set {
                this.newSimStatus = value;
            }
        }
        
        public bool OldSimFound {
            get {
                return this.oldSimFound;
            }
            set {
                this.oldSimFound = value;
            }
        }
        
        public SimStatus OldSimStatus {
            get {
                return this.oldSimStatus;
            }
            set {
                this.oldSimStatus = value;
            }
        }
        
        /// <summary>
        /// Filled by the serializer with members it reads but this contract does not declare, and
        /// written back out on serialization, so a round trip through a peer with more members
        /// keeps them.
        /// </summary>
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
        /// <summary>
        /// The Name is qualified with the message name, so this contract stays distinct from the
        /// CmdStatus enums nested in other messages; only values marked EnumMember can be
        /// serialized, so a new value needs the attribute too.
        /// </summary>
        [DataContract(Name="MoveSimulationMsg.CmdStatus", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/MoveSimulationMsg")]
        public enum CmdStatus {
            [System.Runtime.Serialization.EnumMemberAttribute()]
            NoStatus = 0,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Success = 1,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            ErrorSimNamesAreIdentical = 2,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            ErrorOldSim = 3,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            ErrorNewSim = 4,
        }
        
        /// <summary>
        /// Shared by NewSimStatus and OldSimStatus; NoStatus (0) is the default for both when
        /// unset.
        /// </summary>
        [DataContract(Name="MoveSimulationMsg.SimStatus", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.6.1/MoveSimulationMsg")]
        public enum SimStatus {
            [System.Runtime.Serialization.EnumMemberAttribute()]
            NoStatus = 0,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Invalid = 1,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Locked = 2,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            SimFound = 3,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            SimMoved = 4,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            SimNotFound = 5,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            SimExists = 6,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            MissingSim = 7,
        }
    }
}
