using System;
using System.ServiceModel;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// The AuthenticationData class
    /// </summary>
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class AuthenticationData
    {
        private byte[] dataField;

        private byte[] initializationVectorField;

        /// <summary>
        /// Gets or sets the Data
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] Data
        {
            get
            {
                return this.dataField;
            }
            set
            {
                this.dataField = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the InitializationVector
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(DataType = "base64Binary")]
        public byte[] InitializationVector
        {
            get
            {
                return this.initializationVectorField;
            }
            set
            {
                this.initializationVectorField = value;
            }
        }
    }
}
