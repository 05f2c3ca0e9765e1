using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    #region Archestra
    /// <summary>
    /// Represents Archestra's property object.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class ArchestrAProperty : object, System.ComponentModel.INotifyPropertyChanged {
    
        private ulong idField;
        
        private bool isDefaultField;
        
        private string nameField;
        
        private ASB.Services.Base.V3.Contracts.Value valueField;
        
        private string typeField;

        /// <summary>
        /// The ID.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual ulong ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("ID");
            }
        }
        
        /// <summary>
        /// The IsDefault flag.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual bool IsDefault {
            get {
                return this.isDefaultField;
            }
            set {
                this.isDefaultField = value;
                this.RaisePropertyChanged("IsDefault");
            }
        }
        
        /// <summary>
        /// The name of the property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
            }
        }
        
        /// <summary>
        /// The base Value object of the Property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.Value Value {
            get {
                return this.valueField;
            }
            set {
                this.valueField = value;
                this.RaisePropertyChanged("Value");
            }
        }
        
        /// <summary>
        /// The type of the property.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual string Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("Type");
            }
        }
        
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) {
            System.ComponentModel.PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if ((propertyChanged != null)) {
                propertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
    }
    #endregion
}
