namespace NextGenServices.Proxy.ISimSessionService.SimSessionService {
    using System.Runtime.Serialization;
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="CreateEntityStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Conf" +
        "ig.V1.Data")]
    [System.SerializableAttribute()]
    public partial class CreateEntityStatus : OperationSummary {
        
        private CreateEntityDetailStatus[] detailsFieldField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public CreateEntityDetailStatus[] detailsField {
            get {
                return this.detailsFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.detailsFieldField, value) != true)) {
                    this.detailsFieldField = value;
                    this.RaisePropertyChanged("detailsField");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="DeleteEntityStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Conf" +
        "ig.V1.Data")]
    [System.SerializableAttribute()]
    public partial class DeleteEntityStatus : OperationSummary {
        
        private DeleteEntityDetailStatus[] detailsFieldField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public DeleteEntityDetailStatus[] detailsField {
            get {
                return this.detailsFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.detailsFieldField, value) != true)) {
                    this.detailsFieldField = value;
                    this.RaisePropertyChanged("detailsField");
                }
            }
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Runtime.Serialization", "4.0.0.0")]
    [System.Runtime.Serialization.DataContractAttribute(Name="RenameEntityStatus", Namespace="http://schemas.datacontract.org/2004/07/SimCentral.Server.IConfig.NuGet.ASB.Conf" +
        "ig.V1.Data")]
    [System.SerializableAttribute()]
    public partial class RenameEntityStatus : OperationSummary {
        
        private RenameEntityDetailStatus[] detailsFieldField;
        
        [System.Runtime.Serialization.DataMemberAttribute(IsRequired=true)]
        public RenameEntityDetailStatus[] detailsField {
            get {
                return this.detailsFieldField;
            }
            set {
                if ((object.ReferenceEquals(this.detailsFieldField, value) != true)) {
                    this.detailsFieldField = value;
                    this.RaisePropertyChanged("detailsField");
                }
            }
        }
    }
}
