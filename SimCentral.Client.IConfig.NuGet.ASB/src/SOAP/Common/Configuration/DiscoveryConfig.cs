using System;
using System.ComponentModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    #region asb.se.framework.data.configuration.Discovery.xsd
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.34230")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.configuration.framework.asb.se:1")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.configuration.framework.asb.se:1", IsNullable=true)]
    public class DiscoveryConfig : INotifyPropertyChanged {
        
        private string nameField;
        
        private BindingType localProbeBindingField;
        
        private string localProbeAddressField;
        
        private BindingType localAnnouncementBindingField;
        
        private string localAnnouncementAddressField;
        
        private BindingType globalPrimaryProbeBindingField;
        
        private string globalPrimaryProbeAddressField;
        
        private BindingType globalPrimaryAnnouncementBindingField;
        
        private string globalPrimaryAnnouncementAddressField;
        
        private BindingType globalSecondaryProbeBindingField;
        
        private string globalSecondaryProbeAddressField;
        
        private BindingType globalSecondaryAnnouncementBindingField;
        
        private string globalSecondaryAnnouncementAddressField;
        
        private BindingType universalPrimaryProbeBindingField;
        
        private string universalPrimaryProbeAddressField;
        
        private BindingType universalPrimaryAnnouncementBindingField;
        
        private string universalPrimaryAnnouncementAddressField;
        
        private BindingType universalSecondaryProbeBindingField;
        
        private string universalSecondaryProbeAddressField;
        
        private BindingType universalSecondaryAnnouncementBindingField;
        
        private string universalSecondaryAnnouncementAddressField;
        
        private string solutionRepositoryField;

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

        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual BindingType LocalProbeBinding {
            get {
                return this.localProbeBindingField;
            }
            set {
                this.localProbeBindingField = value;
                this.RaisePropertyChanged("LocalProbeBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=2)]
        public virtual string LocalProbeAddress {
            get {
                return this.localProbeAddressField;
            }
            set {
                this.localProbeAddressField = value;
                this.RaisePropertyChanged("LocalProbeAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual BindingType LocalAnnouncementBinding {
            get {
                return this.localAnnouncementBindingField;
            }
            set {
                this.localAnnouncementBindingField = value;
                this.RaisePropertyChanged("LocalAnnouncementBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=4)]
        public virtual string LocalAnnouncementAddress {
            get {
                return this.localAnnouncementAddressField;
            }
            set {
                this.localAnnouncementAddressField = value;
                this.RaisePropertyChanged("LocalAnnouncementAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=5)]
        public virtual BindingType GlobalPrimaryProbeBinding {
            get {
                return this.globalPrimaryProbeBindingField;
            }
            set {
                this.globalPrimaryProbeBindingField = value;
                this.RaisePropertyChanged("GlobalPrimaryProbeBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=6)]
        public virtual string GlobalPrimaryProbeAddress {
            get {
                return this.globalPrimaryProbeAddressField;
            }
            set {
                this.globalPrimaryProbeAddressField = value;
                this.RaisePropertyChanged("GlobalPrimaryProbeAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=7)]
        public virtual BindingType GlobalPrimaryAnnouncementBinding {
            get {
                return this.globalPrimaryAnnouncementBindingField;
            }
            set {
                this.globalPrimaryAnnouncementBindingField = value;
                this.RaisePropertyChanged("GlobalPrimaryAnnouncementBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=8)]
        public virtual string GlobalPrimaryAnnouncementAddress {
            get {
                return this.globalPrimaryAnnouncementAddressField;
            }
            set {
                this.globalPrimaryAnnouncementAddressField = value;
                this.RaisePropertyChanged("GlobalPrimaryAnnouncementAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=9)]
        public virtual BindingType GlobalSecondaryProbeBinding {
            get {
                return this.globalSecondaryProbeBindingField;
            }
            set {
                this.globalSecondaryProbeBindingField = value;
                this.RaisePropertyChanged("GlobalSecondaryProbeBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=10)]
        public virtual string GlobalSecondaryProbeAddress {
            get {
                return this.globalSecondaryProbeAddressField;
            }
            set {
                this.globalSecondaryProbeAddressField = value;
                this.RaisePropertyChanged("GlobalSecondaryProbeAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=11)]
        public virtual BindingType GlobalSecondaryAnnouncementBinding {
            get {
                return this.globalSecondaryAnnouncementBindingField;
            }
            set {
                this.globalSecondaryAnnouncementBindingField = value;
                this.RaisePropertyChanged("GlobalSecondaryAnnouncementBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=12)]
        public virtual string GlobalSecondaryAnnouncementAddress {
            get {
                return this.globalSecondaryAnnouncementAddressField;
            }
            set {
                this.globalSecondaryAnnouncementAddressField = value;
                this.RaisePropertyChanged("GlobalSecondaryAnnouncementAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=13)]
        public virtual BindingType UniversalPrimaryProbeBinding {
            get {
                return this.universalPrimaryProbeBindingField;
            }
            set {
                this.universalPrimaryProbeBindingField = value;
                this.RaisePropertyChanged("UniversalPrimaryProbeBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=14)]
        public virtual string UniversalPrimaryProbeAddress {
            get {
                return this.universalPrimaryProbeAddressField;
            }
            set {
                this.universalPrimaryProbeAddressField = value;
                this.RaisePropertyChanged("UniversalPrimaryProbeAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=15)]
        public virtual BindingType UniversalPrimaryAnnouncementBinding {
            get {
                return this.universalPrimaryAnnouncementBindingField;
            }
            set {
                this.universalPrimaryAnnouncementBindingField = value;
                this.RaisePropertyChanged("UniversalPrimaryAnnouncementBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=16)]
        public virtual string UniversalPrimaryAnnouncementAddress {
            get {
                return this.universalPrimaryAnnouncementAddressField;
            }
            set {
                this.universalPrimaryAnnouncementAddressField = value;
                this.RaisePropertyChanged("UniversalPrimaryAnnouncementAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=17)]
        public virtual BindingType UniversalSecondaryProbeBinding {
            get {
                return this.universalSecondaryProbeBindingField;
            }
            set {
                this.universalSecondaryProbeBindingField = value;
                this.RaisePropertyChanged("UniversalSecondaryProbeBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=18)]
        public virtual string UniversalSecondaryProbeAddress {
            get {
                return this.universalSecondaryProbeAddressField;
            }
            set {
                this.universalSecondaryProbeAddressField = value;
                this.RaisePropertyChanged("UniversalSecondaryProbeAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=19)]
        public virtual BindingType UniversalSecondaryAnnouncementBinding {
            get {
                return this.universalSecondaryAnnouncementBindingField;
            }
            set {
                this.universalSecondaryAnnouncementBindingField = value;
                this.RaisePropertyChanged("UniversalSecondaryAnnouncementBinding");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(DataType="anyURI", Order=20)]
        public virtual string UniversalSecondaryAnnouncementAddress {
            get {
                return this.universalSecondaryAnnouncementAddressField;
            }
            set {
                this.universalSecondaryAnnouncementAddressField = value;
                this.RaisePropertyChanged("UniversalSecondaryAnnouncementAddress");
            }
        }

        [System.Xml.Serialization.XmlElementAttribute(Order=21)]
        public virtual string SolutionRepository {
            get {
                return this.solutionRepositoryField;
            }
            set {
                this.solutionRepositoryField = value;
                this.RaisePropertyChanged("SolutionRepository");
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

    #region SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration.DiscoveryConfigCollection
    public class DiscoveryConfigCollection : System.Collections.ObjectModel.ObservableCollection<DiscoveryConfig>
    {
    }
    #endregion
}//
