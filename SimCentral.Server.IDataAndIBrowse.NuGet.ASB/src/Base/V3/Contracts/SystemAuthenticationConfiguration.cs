namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts {
    using System.ComponentModel;
    using System.ServiceModel;
    using System.Xml.Serialization;
    using System;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.asb.iom:3", IsNullable=true)]
    public class SystemAuthenticationConfiguration : object, System.ComponentModel.INotifyPropertyChanged {
        
        private string solutionNameField;
        
        private string sharedSecretField;
        
        private SharedSecretType sharedSecretFormatField;
        
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string SolutionName {
            get {
                return this.solutionNameField;
            }
            set {
                this.solutionNameField = value;
                this.RaisePropertyChanged("SolutionName");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string SharedSecret {
            get {
                return this.sharedSecretField;
            }
            set {
                this.sharedSecretField = value;
                this.RaisePropertyChanged("SharedSecret");
            }
        }
        
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual SharedSecretType SharedSecretFormat {
            get {
                return this.sharedSecretFormatField;
            }
            set {
                this.sharedSecretFormatField = value;
                this.RaisePropertyChanged("SharedSecretFormat");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName()] string propertyName = null) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
