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
    /// This class has the Unique Key, the values in a Value Collection,
    /// and the revision number of the entity.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class EntityInfo : object, System.ComponentModel.INotifyPropertyChanged {
    
        private string uniqueKeyField;
        
        private ValueCollection valueCollectionField;
        
        private int revision;

        /// <summary>
        /// The Unique Key.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual string UniqueKey {
            get {
                return this.uniqueKeyField;
            }
            set {
                this.uniqueKeyField = value;
                this.RaisePropertyChanged("UniqueKey");
            }
        }
        
        /// <summary>
        /// The Value Collection.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute("ValueCollection", Order=1)]
        public virtual ValueCollection ValueCollection {
            get {
                return this.valueCollectionField;
            }
            set {
                this.valueCollectionField = value;
                this.RaisePropertyChanged("ValueCollection");
            }
        }
        
        /// <summary>
        /// The Revision of the entity.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual int Revision {
            get {
                return this.revision;
            }
            set {
                this.revision = value;
                this.RaisePropertyChanged("Revision");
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
