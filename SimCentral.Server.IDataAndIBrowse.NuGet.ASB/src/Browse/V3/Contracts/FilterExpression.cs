using System;
using System.ComponentModel;
using System.CodeDom.Compiler;
using System.Diagnostics;
using System.Xml;
using System.Xml.Serialization;

using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts {
    /// <summary>
    /// Linked BrowseFilterElements.
    /// </summary>
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.18408")]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="urn:data.browse.asb.iom:3")]
    [System.Xml.Serialization.XmlRootAttribute(Namespace="urn:data.browse.asb.iom:3", IsNullable=true)]
    public class FilterExpression : object, System.ComponentModel.INotifyPropertyChanged {
    
        private FilterExpression filterElementLeftOperandField;
        
        private FilterExpression filterElementRightOperandField;
        
        private FilterOperator filterOperatorField;
        
        private FilterCriteria filterDataField;
        
        private bool isLeafNodeField;

        /// <summary>
        /// The filter element left operand.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=0)]
        public virtual FilterExpression FilterElementLeftOperand {
            get {
                return this.filterElementLeftOperandField;
            }
            set {
                this.filterElementLeftOperandField = value;
                this.RaisePropertyChanged("FilterElementLeftOperand");
            }
        }
        
        /// <summary>
        /// The filter element right operand.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=1)]
        public virtual FilterExpression FilterElementRightOperand {
            get {
                return this.filterElementRightOperandField;
            }
            set {
                this.filterElementRightOperandField = value;
                this.RaisePropertyChanged("FilterElementRightOperand");
            }
        }
        
        /// <summary>
        /// The FilterOperator.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=2)]
        public virtual FilterOperator FilterOperator {
            get {
                return this.filterOperatorField;
            }
            set {
                this.filterOperatorField = value;
                this.RaisePropertyChanged("FilterOperator");
            }
        }
        
        /// <summary>
        /// The filter data.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=3)]
        public virtual FilterCriteria FilterData {
            get {
                return this.filterDataField;
            }
            set {
                this.filterDataField = value;
                this.RaisePropertyChanged("FilterData");
            }
        }
        
        /// <summary>
        /// The flag to identify if the expression is a LeafNode.
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(Order=4)]
        public virtual bool IsLeafNode {
            get {
                return this.isLeafNodeField;
            }
            set {
                this.isLeafNodeField = value;
                this.RaisePropertyChanged("IsLeafNode");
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
}
