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
    /// Represents the information necessary to apply browse filters. The name of the filter criteria is specified in FilterName. The actual filter criteria is specified as an instance of the BrowseFilterElementCollection class in Filters. In the simple case, the Filters contains a single BrowseFilterElement containing a Name/Value pair to filter on.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class BrowseFilter : object, System.ComponentModel.INotifyPropertyChanged {
    
        private string filterNameField;
        
        private BrowseFilterElementCollection filtersField;

        /// <summary>
        /// The filter name.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string FilterName {
            get {
                return this.filterNameField;
            }
            set {
                this.filterNameField = value;
                this.RaisePropertyChanged("FilterName");
            }
        }
        
        /// <summary>
        /// Collection of BrowseFilterElements.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("Filters", Order=1)]
        public virtual BrowseFilterElementCollection Filters {
            get {
                return this.filtersField;
            }
            set {
                this.filtersField = value;
                this.RaisePropertyChanged("Filters");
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
