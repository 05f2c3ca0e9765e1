/*
 * Pairs a variable type name with a unit as two settable strings, both null until set;
 * ExtensionData keeps any members it does not declare.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "SlateVariableTypeMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.23/SlateVariableTypeMsg")]
    public class SlateVariableTypeMsg : System.Runtime.Serialization.IExtensibleDataObject {
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string VarType {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Unit {
            get;
            set;
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
