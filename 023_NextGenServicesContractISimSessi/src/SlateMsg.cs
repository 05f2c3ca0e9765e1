namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Collections.Generic;
    using System;
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "SlateMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.23/SlateMsg")]
    public class SlateMsg : IResponse, IRequest, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Readonly and created with the object, so local code can always add to it without a null
        /// check.
        /// </summary>
        private readonly Dictionary<string, string> variableTypes = new Dictionary<string, string>();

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
        public System.DateTime CreatedDate {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string SlateType {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Category {
            get;
            set;
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Owner {
            get;
            set;
        }
        
        /// <summary>
        /// Get-only collection member. The data contract serializer fills the existing dictionary,
        /// so a setter is not needed.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Dictionary<string, string> VariableTypes {
            get { return this.variableTypes; }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
