using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    #region asb.se.framework.data.configuration.Cryptographic.xsd
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.configuration.framework.asb.se:1")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.configuration.framework.asb.se:1", IsNullable=true)]
    public class CryptographicConfig : INotifyPropertyChanged {
        
        private string nameField;
        
        private byte[] primeField;
        
        private byte[] generatorField;
        
        private HashAlgorithm hashField;
        
        private SymmetricAlgorithm symmetricEncryptionAlgorithmField;
        
        private int keySizeField;
        
        private int passwordDerivationIterationsField;
        
        private byte[] saltValueField;
        
        private byte[] defaultInitializationVectorField;

        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=1)]
        public virtual byte[] Prime {
            get {
                return this.primeField;
            }
            set {
                this.primeField = value;
                this.RaisePropertyChanged("Prime");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=2)]
        public virtual byte[] Generator {
            get {
                return this.generatorField;
            }
            set {
                this.generatorField = value;
                this.RaisePropertyChanged("Generator");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual HashAlgorithm Hash {
            get {
                return this.hashField;
            }
            set {
                this.hashField = value;
                this.RaisePropertyChanged("Hash");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual SymmetricAlgorithm SymmetricEncryptionAlgorithm {
            get {
                return this.symmetricEncryptionAlgorithmField;
            }
            set {
                this.symmetricEncryptionAlgorithmField = value;
                this.RaisePropertyChanged("SymmetricEncryptionAlgorithm");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public virtual int KeySize {
            get {
                return this.keySizeField;
            }
            set {
                this.keySizeField = value;
                this.RaisePropertyChanged("KeySize");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=6)]
        public virtual int PasswordDerivationIterations {
            get {
                return this.passwordDerivationIterationsField;
            }
            set {
                this.passwordDerivationIterationsField = value;
                this.RaisePropertyChanged("PasswordDerivationIterations");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=7)]
        public virtual byte[] SaltValue {
            get {
                return this.saltValueField;
            }
            set {
                this.saltValueField = value;
                this.RaisePropertyChanged("SaltValue");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="base64Binary", Order=8)]
        public virtual byte[] DefaultInitializationVector {
            get {
                return this.defaultInitializationVectorField;
            }
            set {
                this.defaultInitializationVectorField = value;
                this.RaisePropertyChanged("DefaultInitializationVector");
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

    #region SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration.CryptographicConfigCollection
    public class CryptographicConfigCollection : System.Collections.ObjectModel.ObservableCollection<CryptographicConfig>
    {
    }
    #endregion
}//
