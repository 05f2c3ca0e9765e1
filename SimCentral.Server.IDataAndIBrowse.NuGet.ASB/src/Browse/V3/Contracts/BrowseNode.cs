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
    /// Represents the browse specific node information needed to make the hierarchy on the client side.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class BrowseNode : object, System.ComponentModel.INotifyPropertyChanged {
    
        private string displayNameField;
        
        private string containedNameField;
        
        private string hierachicalNameField;
        
        private SourceHandle idField;

        /// <summary>
        /// The Display Name of the Node.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string DisplayName {
            get {
                return this.displayNameField;
            }
            set {
                this.displayNameField = value;
                this.RaisePropertyChanged("DisplayName");
            }
        }
        
        /// <summary>
        /// The ContainedName of the Node.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual string ContainedName {
            get {
                return this.containedNameField;
            }
            set {
                this.containedNameField = value;
                this.RaisePropertyChanged("ContainedName");
            }
        }
        
        /// <summary>
        /// The hierachical name of the Node.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(IsNullable=true, Order=2)]
        public virtual string HierachicalName {
            get {
                return this.hierachicalNameField;
            }
            set {
                this.hierachicalNameField = value;
                this.RaisePropertyChanged("HierachicalName");
            }
        }
        
        /// <summary>
        /// The ID of the Node.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual SourceHandle ID {
            get {
                return this.idField;
            }
            set {
                this.idField = value;
                this.RaisePropertyChanged("ID");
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
