using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    #region asb.se.framework.data.configuration.Security.xsd
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.configuration.framework.asb.se:1")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.configuration.framework.asb.se:1", IsNullable=true)]
    public class SecurityConfig : INotifyPropertyChanged {
        
        private TokenFormat tokenTypeField;
        
        private AuthenticationProtocol protocolField;
        
        private string tokenRequestEndpointField;
        
        private string challengeRedirectionEndpointField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual TokenFormat TokenType {
            get {
                return this.tokenTypeField;
            }
            set {
                this.tokenTypeField = value;
                this.RaisePropertyChanged("TokenType");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual AuthenticationProtocol Protocol {
            get {
                return this.protocolField;
            }
            set {
                this.protocolField = value;
                this.RaisePropertyChanged("Protocol");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=2)]
        public virtual string TokenRequestEndpoint {
            get {
                return this.tokenRequestEndpointField;
            }
            set {
                this.tokenRequestEndpointField = value;
                this.RaisePropertyChanged("TokenRequestEndpoint");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=3)]
        public virtual string ChallengeRedirectionEndpoint {
            get {
                return this.challengeRedirectionEndpointField;
            }
            set {
                this.challengeRedirectionEndpointField = value;
                this.RaisePropertyChanged("ChallengeRedirectionEndpoint");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged(string propertyName) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion

    #region SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration.SecurityConfigCollection
    public class SecurityConfigCollection : System.Collections.ObjectModel.ObservableCollection<SecurityConfig>
    {
    }
    #endregion
}//
