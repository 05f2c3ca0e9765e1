/*
 * Holds a single version string, serialized from the private field under the name version, plus
 * ExtensionData for members it does not declare.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System;
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "ThermoInfoMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.30/ThermoInfoMsg")]
    public class ThermoInfoMsg : System.Runtime.Serialization.IExtensibleDataObject {
        [System.Runtime.Serialization.DataMemberAttribute()]
        private string version;
        
        /// <summary>
        /// Null until set; nothing here checks the format of the string.
        /// </summary>
        public string Version {
            get {
                return this.version;
            }
            set {
                this.version = value;
            }
        }

        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
