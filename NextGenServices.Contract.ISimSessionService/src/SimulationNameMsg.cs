/*
 * Describes one simulation entry by name and status, with its creator, description and creation
 * and modification times, and formats it for logs through ToString. Its fields follow two
 * patterns. simulationName and status are data members under their field names. creator, created,
 * modified and description are plain fields exposed through properties marked as data members, so
 * those four go on the wire as Creator, Created, Modified and Description. Moving a DataMember
 * attribute between a field and its property therefore renames the member on the wire.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Linq;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Response message from a call to "SimMgr.GetsimulationNames" command.
    /// </summary>
    [DataContractAttribute(Name = "SimulationNameMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.20.2/SimulationNameMsg")]
    public class SimulationNameMsg : IResponse, IRequest, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Creator of this row
        /// </summary>
        private string creator;
        
        /// <summary>
        /// Creation timestamp for this simulation
        /// </summary>
        private DateTime created;
        
        /// <summary>
        /// timestamp of last modification for this simulation
        /// </summary>
        private DateTime modified;
        
        /// <summary>
        /// Description for this row
        /// </summary>
        private string description;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string simulationName;
        
        /// <summary>
        /// Invalid is the zero value, so a new instance, or a message sent without status, reads as
        /// Invalid.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private SimStatus status;
        
        /// <summary>
        /// Uses the invariant culture, so dates format the same on every machine. For example, a
        /// closed simulation named Alpha gives text beginning "SimulationName: Alpha, Status:
        /// Closed, Creator: ", followed by the two timestamps in invariant format. Description is
        /// left out of the text.
        /// </summary>
        public override string ToString() {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "SimulationName: {0}, Status: {1}, Creator: {2}, Created: {3}, Modified: {4}", simulationName, status, Creator, Created, Modified);
        }
        
        /// <summary>
        /// Creator of this row
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Creator {
            get {
                return this.creator;
            }
            set {
                this.creator = value;
            }
        }
        
        /// <summary>
        /// timestamp of last modification for this simulation
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime Modified {
            // An unset timestamp holds DateTime.MinValue, since a DateTime cannot be null;
            // ToString prints that value rather than leaving the field out.
            get {
                return this.modified;
            }
            set {
                this.modified = value;
            }
        }
        
        /// <summary>
        /// Creation timestamp for this simulation
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public DateTime Created {
            get {
                return this.created;
            }
            set {
                this.created = value;
            }
        }
        
        /// <summary>
        /// Description for this row
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get {
                return this.description;
            }
            set {
                this.description = value;
            }
        }
        
        public string SimulationName {
            get {
                return this.simulationName;
            }
            set {
                this.simulationName = value;
            }
        }
        
        public SimStatus Status {
            get {
                return this.status;
            }
            set {
                this.status = value;
            }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
        
        /// <summary>
        /// The contract name is qualified with the message name; values without EnumMember cannot
        /// be serialized, so a new status needs the attribute as well.
        /// </summary>
        [DataContract(Name="SimulationNameMsg.SimStatus", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.20.2/SimulationNameMsg")]
        public enum SimStatus {
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Invalid = 0,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Closed = 1,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Open = 2,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Deleted = 3,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Locked = 4,
        }
    }
}
