/*
 * Gives Value its typed reads and its parse from text. Each Get method goes through Read: an Item
 * already of the asked type is returned as is, and a string item is parsed in its XML form by
 * XmlConvert. Any other item is converted with Convert.ChangeType under the invariant culture, and
 * a failed conversion yields the type's default. Parse works the other way, setting DataType and
 * storing the parsed item so that serialization writes the matching element.
 */
using System;
using System.Globalization;
using System.Xml;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts
{
    /// <summary>
    /// The typed reads of a value and the parse of a value from its text. A read gives the
    /// item converted to the type asked for, reading text in its XML form; an item that does not
    /// convert reads as the type's default.
    /// </summary>
    public partial class Value
    {
        /// <summary>
        /// A null item gives null; otherwise the text uses the invariant culture, so a double 1.5
        /// gives "1.5" whatever the current culture.
        /// </summary>
        public string GetString() { return this.Item == null ? null : Convert.ToString(this.Item, CultureInfo.InvariantCulture); }

        public byte[] GetByteArray() { return this.Read(s => s.FromBase64ToByteArray()); }

        public bool GetBoolean() { return this.Read(XmlConvert.ToBoolean); }

        public sbyte GetByte() { return this.Read(XmlConvert.ToSByte); }

        /// <summary>
        /// A char stored as a ushort code goes through ChangeType, so 65 reads as 'A'; the text
        /// "65" also parses to 'A'.
        /// </summary>
        public char GetChar() { return this.Read(s => (char)XmlConvert.ToUInt16(s)); }

        /// <summary>
        /// Date and time share GetDateTime; RoundtripKind keeps the Utc, Local or Unspecified kind
        /// that the text states.
        /// </summary>
        public DateTime GetDate() { return this.GetDateTime(); }

        public DateTime GetDateTime() { return this.Read(s => XmlConvert.ToDateTime(s, XmlDateTimeSerializationMode.RoundtripKind)); }

        public DateTime GetTime() { return this.GetDateTime(); }

        public double GetDouble() { return this.Read(XmlConvert.ToDouble); }

        public float GetFloat() { return this.Read(XmlConvert.ToSingle); }

        public Guid GetGuid() { return this.Read(XmlConvert.ToGuid); }

        public int GetInt() { return this.Read(XmlConvert.ToInt32); }

        /// <summary>
        /// GetInteger and the four sign-named reads below all return exactly what GetInt returns.
        /// </summary>
        public int GetInteger() { return this.GetInt(); }

        public int GetNegativeInteger() { return this.GetInt(); }

        public int GetNonNegativeInteger() { return this.GetInt(); }

        public int GetNonPositiveInteger() { return this.GetInt(); }

        public int GetPositiveInteger() { return this.GetInt(); }

        public long GetLong() { return this.Read(XmlConvert.ToInt64); }

        public short GetShort() { return this.Read(XmlConvert.ToInt16); }

        public byte GetUnsignedByte() { return this.Read(XmlConvert.ToByte); }

        public uint GetUnsignedInt() { return this.Read(XmlConvert.ToUInt32); }

        public ulong GetUnsignedLong() { return this.Read(XmlConvert.ToUInt64); }

        public ushort GetUnsignedShort() { return this.Read(XmlConvert.ToUInt16); }

        /// <summary>
        /// Sets the value to the text read as the type; text that does not read as the type leaves
        /// the text itself as the item and returns false.
        /// </summary>
        public bool Parse(string data, ValueDataType desiredType)
        {
            // DataType and the raw text are set before parsing, so a failure still leaves the text
            // as Item under the asked type: "12x" as TypeInt returns false with Item "12x".
            this.DataType = desiredType;
            this.Item = data;
            try
            {
                switch (desiredType)
                {
                    case ValueDataType.TypeBase64Binary: this.Item = data.FromBase64ToByteArray(); break;
                    case ValueDataType.TypeBoolean: this.Item = XmlConvert.ToBoolean(data); break;
                    case ValueDataType.TypeByte: this.Item = XmlConvert.ToSByte(data); break;
                    // One-character text is taken as the character itself, longer text as its
                    // numeric code: "7" stores 55, while "65" stores 65.
                    case ValueDataType.TypeChar: this.Item = data.Length == 1 ? (ushort)data[0] : XmlConvert.ToUInt16(data); break;
                    case ValueDataType.TypeDate:
                    case ValueDataType.TypeDateTime:
                    case ValueDataType.TypeTime: this.Item = XmlConvert.ToDateTime(data, XmlDateTimeSerializationMode.RoundtripKind); break;
                    case ValueDataType.TypeDecimal: this.Item = XmlConvert.ToDecimal(data); break;
                    case ValueDataType.TypeDouble: this.Item = XmlConvert.ToDouble(data); break;
                    case ValueDataType.TypeFloat: this.Item = XmlConvert.ToSingle(data); break;
                    case ValueDataType.TypeGuid: this.Item = XmlConvert.ToGuid(data); break;
                    case ValueDataType.TypeInt: this.Item = XmlConvert.ToInt32(data); break;
                    case ValueDataType.TypeLong: this.Item = XmlConvert.ToInt64(data); break;
                    case ValueDataType.TypeShort: this.Item = XmlConvert.ToInt16(data); break;
                    case ValueDataType.TypeUnsignedByte: this.Item = XmlConvert.ToByte(data); break;
                    case ValueDataType.TypeUnsignedInt: this.Item = XmlConvert.ToUInt32(data); break;
                    case ValueDataType.TypeUnsignedLong: this.Item = XmlConvert.ToUInt64(data); break;
                    case ValueDataType.TypeUnsignedShort: this.Item = XmlConvert.ToUInt16(data); break;
                }

                // Also reached for types the switch does not list, such as TypeString,
                // TypeDuration or TypeHexBinary, which keep the text as Item.
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentNullException)
            {
                // Out-of-range text fails here as well: "300" as TypeUnsignedByte returns false.
                return false;
            }
        }

        private T Read<T>(Func<string, T> parse)
        {
            try
            {
                // An exact type match is returned unconverted, so a byte[] item reads directly.
                if (this.Item is T)
                {
                    return (T)this.Item;
                }

                string text = this.Item as string;
                // Non-string items convert through ChangeType: an int 42 read by GetLong gives 42,
                // while a null item read as an int, or a LocalizedText, throws
                // InvalidCastException and reads as the default, such as 0.
                return text != null ? parse(text) : (T)Convert.ChangeType(this.Item, typeof(T), CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentNullException)
            {
                return default(T);
            }
        }
    }
}
