/*
 * Returns the result of saving help content: a status, the library and model it belongs to, a
 * version number, the list of help files and a HelpType value. Its data members are the private
 * fields, so the wire names follow the fields rather than the properties; for example helpfiles is
 * sent in lower case while the property is HelpFiles. Renaming a field therefore changes the
 * contract even though the public property names stay the same.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Linq;
    using System;
    using System.Runtime.Serialization;

    /// <summary>
    /// Response from a call to "ManageHelp.SaveHelp" command.
    /// </summary>
    [DataContractAttribute(Name = "SaveHelpMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/SaveHelpMsg")]
    public class SaveHelpMsg : IResponse, System.Runtime.Serialization.IExtensibleDataObject {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private CmdStatus commandStatus;
        
        /// <summary>
        /// The property hands out and stores this array itself, so changes a caller makes to the
        /// returned array show up in the message; null means no list was set.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string[] helpfiles;        
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string modelName;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string libraryName;
        
        /// <summary>
        /// Zero both on a fresh instance and when the member is absent from a received message.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        private int version;
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        private HelpType helpType;
        
        public CmdStatus CommandStatus {
            get {
                return this.commandStatus;
            }
            set {
                this.commandStatus = value;
            }
        }
        
        public string LibraryName {
            get {
                return this.libraryName;
            }
            set {
                this.libraryName = value;
            }
        }

        public string ModelName {
            get {
                return this.modelName;
            }
            set {
                this.modelName = value;
            }
        }
        
        public int Version {
            get {
                return this.version;
            }
            set {
                this.version = value;
            }
        }
                
        public string[] HelpFiles {
            get {
                return this.helpfiles;
            }
            set {
                this.helpfiles = value;
            }
        }
        
        public HelpType HelpType {
            get {
                return this.helpType;
            }
            set {
                this.helpType = value;
            }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
        
        /// <summary>
        /// Only NoStatus and Success are defined, so this message has no value for a specific
        /// failure; any other number cast to this enum cannot be serialized, because it has no
        /// EnumMember.
        /// </summary>
        [DataContract(Name="SaveHelpMsg.CmdStatus", Namespace="http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.0.0/SaveHelpMsg")]
        public enum CmdStatus {
            [System.Runtime.Serialization.EnumMemberAttribute()]
            NoStatus = 0,
            [System.Runtime.Serialization.EnumMemberAttribute()]
            Success = 1,
        }
    }
}
