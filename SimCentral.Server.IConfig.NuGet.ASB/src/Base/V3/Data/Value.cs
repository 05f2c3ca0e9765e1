using System;
using System.Globalization;
using System.Xml.Serialization;

namespace SimCentral.Server.IConfig.NuGet.ASB.Base.V3.Data
{
    /// <summary>
    /// The data type a Value is tagged with.
    /// </summary>
    [Serializable]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public enum ValueDataType
    {
        Any,
        VT_BSTR,
        VT_I4,
        VT_I8,
        String = VT_BSTR,

        // The names the client's session proxy (024) sends its keys and values under (the data contract reads an enum by name).
        TypeInt,
        TypeLong,
        TypeString,
        TypeUnsignedInt,
        TypeGuid,
        TypeUnsignedLong,
        TypeDouble,
    }

    /// <summary>
    /// A value with the data type it is tagged with. The item is written with its own schema type.
    /// </summary>
    [Serializable]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.ComponentModel.DesignerCategoryAttribute("code")]
    [XmlType(Namespace = "urn:data.asb.iom:3")]
    public partial class Value
    {
        private object itemField;

        private ValueDataType dataTypeField;

        [XmlElement(Order = 0)]
        public object Item
        {
            get { return this.itemField; }
            set { this.itemField = value; }
        }

        [XmlElement(Order = 1)]
        public ValueDataType DataType
        {
            get { return this.dataTypeField; }
            set { this.dataTypeField = value; }
        }

        public long GetLong()
        {
            return Convert.ToInt64(this.itemField, CultureInfo.InvariantCulture);
        }

        public string GetString()
        {
            return Convert.ToString(this.itemField, CultureInfo.InvariantCulture);
        }

        public double GetDouble()
        {
            return Convert.ToDouble(this.itemField, CultureInfo.InvariantCulture);
        }

        public bool GetBoolean()
        {
            return Convert.ToBoolean(this.itemField, CultureInfo.InvariantCulture);
        }

        public int GetInt()
        {
            return Convert.ToInt32(this.itemField, CultureInfo.InvariantCulture);
        }

        public int GetInteger()
        {
            return GetInt();
        }

        public bool IsNonNegativeInteger()
        {
            return uint.TryParse(GetString(), NumberStyles.None, CultureInfo.InvariantCulture, out _);
        }

        public uint GetNonNegativeInteger()
        {
            return uint.Parse(GetString(), NumberStyles.None, CultureInfo.InvariantCulture);
        }
    }
}
