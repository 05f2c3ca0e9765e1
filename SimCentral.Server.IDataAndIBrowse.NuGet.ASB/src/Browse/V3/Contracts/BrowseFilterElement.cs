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
    /// A filter element defines what kind of filter is being applied, and what the name of the item is that the filter applies to.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class BrowseFilterElement : object, System.ComponentModel.INotifyPropertyChanged {
    
        private SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts.FilterType appliesToField;
        
        private ElementType typeField;
        
        private string nameField;
        
        private BrowseFilterValueCollection filterValueField;

        /// <summary>
        /// The type of filter to apply (applies to an attribute, a node, or both).
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual FilterType AppliesTo {
            get {
                return this.appliesToField;
            }
            set {
                this.appliesToField = value;
                this.RaisePropertyChanged("AppliesTo");
            }
        }
        
        /// <summary>
        /// The ElementType.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual ElementType Type {
            get {
                return this.typeField;
            }
            set {
                this.typeField = value;
                this.RaisePropertyChanged("Type");
            }
        }
        
        /// <summary>
        /// The name of the filter element.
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
        /// The FilterValue used to filter the BrowseFilterElement.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("FilterValue", Order=3)]
        public virtual BrowseFilterValueCollection FilterValue {
            get {
                return this.filterValueField;
            }
            set {
                this.filterValueField = value;
                this.RaisePropertyChanged("FilterValue");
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
