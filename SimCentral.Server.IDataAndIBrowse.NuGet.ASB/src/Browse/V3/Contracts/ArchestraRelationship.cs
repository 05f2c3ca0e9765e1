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
    /// Represents Archestra's relationship object.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class ArchestraRelationship : object, System.ComponentModel.INotifyPropertyChanged {
    
        private ulong idField;
        
        private ArchestraRelationshipType typeField;
        
        private string namespaceIdentifierField;
        
        private string nameField;

        /// <summary>
        /// The ID.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual ulong Id {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("Id");
            }
        }
        
        /// <summary>
        /// The type of the Archestra Relationship.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual ArchestraRelationshipType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("Type");
            }
        }
        
        /// <summary>
        /// The NameSpaceId.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public virtual string NamespaceIdentifier {
            get {
                return this.namespaceIdentifierField;
            }
            set {
                this.namespaceIdentifierField = value;
                this.RaisePropertyChanged("NamespaceIdentifier");
            }
        }
        
        /// <summary>
        /// The Name of the relationship.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual string Name {
            get {
                return this.nameField;
            }
            set {
                this.nameField = value;
                this.RaisePropertyChanged("Name");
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
