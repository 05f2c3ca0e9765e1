namespace NextGenServices.Contract.ISimSessionService.Messages {
    using System.Collections.Generic;
    using System;
    using System.Runtime.Serialization;

    [DataContractAttribute(Name = "SlateMsg", Namespace = "http://Ixvoto.com/ZaldeLin-Bravonor/NextGen-Sim/1.0.10.23/SlateMsg")]
    public class SlateMsg : IResponse, IRequest, System.Runtime.Serialization.IExtensibleDataObject {
        
        /// <summary>
        /// Created with the object, so local code can always add to it without a null check.
        /// </summary>
        private Dictionary<string, string> variableTypes = new Dictionary<string, string>();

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
        /// The data contract serializer runs no constructor or field initializer, so it sets the
        /// dictionary it reads through the private setter.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public Dictionary<string, string> VariableTypes {
            get { return this.variableTypes; }
            private set { this.variableTypes = value; }
        }
        
        public System.Runtime.Serialization.ExtensionDataObject ExtensionData {
            get;
            set;
        }
    }
}
