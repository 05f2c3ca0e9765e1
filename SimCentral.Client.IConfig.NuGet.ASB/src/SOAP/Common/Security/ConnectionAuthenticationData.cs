using System.Runtime.Serialization;
using System.Xml.Serialization;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Security
{
    /// <summary>
    /// Class representing the AuthenticationProxy connection authentication data
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.33440")]
    [System.SerializableAttribute()]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [DataContractAttribute(Name = "ConnectionAuthenticationData", Namespace = "http://schemas.datacontract.org/2004/07/Obtenex.DataAccess.Config")]
    [XmlTypeAttribute(Namespace = "http://schemas.datacontract.org/2004/07/Obtenex.DataAccess.Config")]
    public class ConnectionAuthenticationData
    {
        /// <summary>
        /// Data to encrypt
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="Data", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Type=typeof(byte[]), DataType="base64Binary", Order=0)]
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, IsRequired=true, Order=0)]
        public byte[] Data { get; set; }

        /// <summary>
        /// Vector to use for encryption
        /// </summary>
        [System.Xml.Serialization.XmlElementAttribute(ElementName="InitializationVector", Form=System.Xml.Schema.XmlSchemaForm.Unqualified, IsNullable=true, Type=typeof(byte[]), DataType="base64Binary", Order=1)]
        [System.Runtime.Serialization.DataMemberAttribute(EmitDefaultValue=false, IsRequired=true, Order=1)]
        public byte[] InitializationVector { get; set; }
    }
}
