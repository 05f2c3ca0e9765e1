using System;
using System.CodeDom.Compiler;
using System.Globalization;
using System.Linq;
using System.Text;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        /// <summary>
        /// Gets the value as Int64.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsInt64()
        {
            object value = null;
            object returnValue = null;
            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { value = GetAsBool(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsSByte(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { return BitConverter.ToInt64(Value.Payload, 0); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { return BitConverter.ToInt64(Value.Payload, 0); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { value = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { value = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        value = Value;
                        break;
                    default:
                        value = GetAsDouble();
                        break;
                }
                if (value != null)
                {
                    returnValue = (Int64)Convert.ChangeType(value, typeof(Int64));
                }
            }
            catch (InvalidCastException)
            {
                returnValue = value;
            }
            catch (FormatException)
            {
                returnValue = value;
            }
            catch (OverflowException)
            {
                returnValue = value;
            }
            return returnValue;
        }
        /// <summary>
        /// Gets the value as UInt64.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt64()
        {
            object value = null;
            object returnValue = null;
            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { value = GetAsBool(); };
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { return BitConverter.ToUInt64(Value.Payload, 0); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { value = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { value = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { value = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        value = Value;
                        break;
                    default:
                        value = GetAsDouble();
                        break;
                }
                if (value != null)
                {
                    returnValue = (UInt64)Convert.ChangeType(value, typeof(UInt64));
                }
            }
            catch (InvalidCastException)
            {
                returnValue = value;
            }
            catch (FormatException)
            {
                returnValue = value;
            }
            catch (OverflowException)
            {
                returnValue = value;
            }
            return returnValue;
        }
        /// <summary>
        /// Gets the value as a float.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsFloat()
        {
            object value = null;
            Object returnValue = null;
            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { value = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { return BitConverter.ToSingle(Value.Payload, 0); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { value = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { value = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        value = Value;
                        break;
                    default:
                        value = GetAsString();
                        break;
                }
                if (value != null)
                {
                    if (GetVariantType() != DataType.TypeLocalizedText)
                    {
                        returnValue = (Single)Convert.ChangeType(value, typeof(Single));
                    }
                    else
                    {
                        returnValue = (Single)Convert.ChangeType(value, typeof(Single), ExtractLocaleInfo());
                    }
                }
            }
            catch (InvalidCastException)
            {
                returnValue = value;
            }
            catch (FormatException)
            {
                returnValue = value;
            }
            catch (OverflowException)
            {
                returnValue = value;
            }
            return returnValue;
        }
        /// <summary>
        /// Gets the value as a double.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsDouble()
        {
            object value = null;
            Object returnValue = null;
            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { value = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { value = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { return BitConverter.ToDouble(Value.Payload, 0); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { value = GetAsDuration(); }
                        break;
                    case DataType.TypeGuid:
                        if (Value.Payload.Count() == 4) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeUnknown:
                        value = Value;
                        break;
                    default:
                        value = GetAsString();
                        break;
                }
                if (value != null)
                {
                    if (GetVariantType() != DataType.TypeLocalizedText)
                    {
                        returnValue = (Double)Convert.ChangeType(value, typeof(Double));
                    }
                    else
                    {
                        returnValue = (Double)Convert.ChangeType(value, typeof(Double), ExtractLocaleInfo());
                    }
                }
            }
            catch (InvalidCastException)
            {
                returnValue = value;
            }
            catch (FormatException)
            {
                returnValue = value;
            }
            catch (OverflowException)
            {
                returnValue = value;
            }
            return returnValue;
        }
        /// <summary>
        /// Gets the value as a String.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsString()
        {
            object value = null;
            object returnValue = null;
            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        if (Value.Payload.Count() == 1) { value = GetAsBool(); }
                        break;
                    case DataType.TypeByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsByte(); }
                        break;
                    case DataType.TypeSByte:
                        if (Value.Payload.Count() >= 1) { value = GetAsSByte(); }
                        break;
                    case DataType.TypeInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsInt16(); }
                        break;
                    case DataType.TypeUInt16:
                        if (Value.Payload.Count() == 2) { value = GetAsUInt16(); }
                        break;
                    case DataType.TypeInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsInt32(); }
                        break;
                    case DataType.TypeUInt32:
                        if (Value.Payload.Count() == 4) { value = GetAsUInt32(); }
                        break;
                    case DataType.TypeInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsInt64(); }
                        break;
                    case DataType.TypeUInt64:
                        if (Value.Payload.Count() == 8) { value = GetAsUInt64(); }
                        break;
                    case DataType.TypeFloat:
                        if (Value.Payload.Count() == 4) { value = GetAsFloat(); }
                        break;
                    case DataType.TypeDouble:
                        if (Value.Payload.Count() == 8) { value = GetAsDouble(); }
                        break;
                    case DataType.TypeDateTime:
                        if (Value.Payload.Count() == 8) { value = GetAsDateTime(); }
                        break;
                    case DataType.TypeDuration:
                        if (Value.Payload.Count() == 8) { value = GetAsDuration(); }
                        break;
                    case DataType.TypeUnknown:
                        value = Value;
                        break;
                    case DataType.TypeLocalizedText:
                        if (Value.Payload.Count() > 20) { value = Encoding.Unicode.GetString(Value.Payload, 20, Value.Payload.Length - 20); }
                        break;
                    default:
                        return Encoding.Unicode.GetString(Value.Payload);
                }
                if (value != null)
                {
                    returnValue = (String)Convert.ChangeType(value, typeof(String));
                }
            }
            catch (InvalidCastException)
            {
                returnValue = value;
            }
            catch (FormatException)
            {
                returnValue = value;
            }
            catch (OverflowException)
            {
                returnValue = value;
            }
            return returnValue;
        }
        // encapsulated some code so we can lower the cyclomatic complexity and avoid a code warning
        private CultureInfo ExtractLocaleInfo()
        {
            CultureInfo info = CultureInfo.InvariantCulture;
            if (GetVariantType() == DataType.TypeLocalizedText && Value.Payload.Length >= 16)
            {
                string hex = Encoding.Unicode.GetString(Value.Payload, 8, 8);
                int value = 0;
                Int32.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out value);
                if (value > 0)
                {
                    info = CultureInfo.GetCultureInfo(value);
                }
            }
            return info;
        }
    }
}
