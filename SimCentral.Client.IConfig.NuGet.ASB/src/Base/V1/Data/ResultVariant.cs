using System;
using System.ComponentModel;
using System.ServiceModel;
using System.Xml;
using System.Xml.Serialization;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common;
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Constants;

namespace SimCentral.Client.IConfig.NuGet.ASB.Base.V1.Data
{
    /// <summary>
    /// Represents a result variant.
    /// </summary>
    [XmlType(Namespace = "http://asb.contracts.data/20111111")]
    [Serializable]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Xml", "4.0.30319.233")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    public class ResultVariant
    {
        private object itemField;
        private ResultVariantDataType dataTypeField;

        /// <remarks/>
        [System.Xml.Serialization.XmlElementAttribute("Blob", typeof(byte[]), DataType = "base64Binary")]
        [System.Xml.Serialization.XmlElementAttribute("Boolean", typeof(bool))]
        [System.Xml.Serialization.XmlElementAttribute("Byte", typeof(sbyte))]
        [System.Xml.Serialization.XmlElementAttribute("Date", typeof(System.DateTime), DataType = "date")]
        [System.Xml.Serialization.XmlElementAttribute("DateTime", typeof(System.DateTime))]
        [System.Xml.Serialization.XmlElementAttribute("Decimal", typeof(decimal))]
        [System.Xml.Serialization.XmlElementAttribute("Double", typeof(double))]
        [System.Xml.Serialization.XmlElementAttribute("Duration", typeof(string), DataType = "duration")]
        [System.Xml.Serialization.XmlElementAttribute("Float", typeof(float))]
        [System.Xml.Serialization.XmlElementAttribute("Guid", typeof(System.Guid))]
        [System.Xml.Serialization.XmlElementAttribute("Hex", typeof(byte[]), DataType = "hexBinary")]
        [System.Xml.Serialization.XmlElementAttribute("Int", typeof(int))]
        [System.Xml.Serialization.XmlElementAttribute("Integer", typeof(string), DataType = "integer")]
        [System.Xml.Serialization.XmlElementAttribute("Long", typeof(long))]
        [System.Xml.Serialization.XmlElementAttribute("Short", typeof(short))]
        [System.Xml.Serialization.XmlElementAttribute("String", typeof(string))]
        [System.Xml.Serialization.XmlElementAttribute("Time", typeof(System.DateTime), DataType = "time")]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedByte", typeof(byte))]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedInt", typeof(uint))]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedLong", typeof(ulong))]
        [System.Xml.Serialization.XmlElementAttribute("UnsignedShort", typeof(ushort))]
        [System.Xml.Serialization.XmlChoiceIdentifierAttribute("DataType")]
        public object Item
        {
            get
            {
                return this.itemField;
            }
            set
            {
                this.itemField = value;
            }
        }

        /// <remarks/>
        [System.Xml.Serialization.XmlIgnoreAttribute()]
        public ResultVariantDataType DataType
        {
            get
            {
                return this.dataTypeField;
            }
            set
            {
                this.dataTypeField = value;
            }
        }
    }
}
