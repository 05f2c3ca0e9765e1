/*
 * Holds one variable's name, description, numeric value, revision number, precision and rename
 * string as settable auto-properties serialized under their property names.
 */
namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "VariableMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.7.1/VariableMsg")]
    public class VariableMsg : System.Runtime.Serialization.IExtensibleDataObject {

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Description {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Name {
            get;
            set;
        }
        
        /// <summary>
        /// Kept as a string, not a number; nothing here parses it or applies it to Value.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Precision {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Rename {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public int Revision {
            get;
            set;
        }
        
        /// <summary>
        /// A plain double, so the 0 of an unset instance cannot be told apart from a real value of
        /// 0.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public double Value {
            get;
            set;
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
