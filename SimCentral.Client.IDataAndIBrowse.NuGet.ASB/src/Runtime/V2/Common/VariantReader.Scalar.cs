using System;
using System.Globalization;
using System.Text;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    /// <summary>
    /// The reader's variant and its data type.
    /// </summary>
    public partial class VariantReader
    {
        public VariantReader(Variant value)
        {
            this.Value = value;
        }

        public DataType GetVariantType()
        {
            return EnumFactory.IntToDataType(this.Value.Type);
        }

        /// <summary>
        /// The value as text: a number, flag, time, duration or id in its invariant form, text as
        /// it is (UTF-16), and the variant itself when its type is unknown.
        /// </summary>
        public object GetAsString()
        {
            switch (this.GetVariantType())
            {
                case DataType.TypeBool:
                case DataType.TypeDuration:
                case DataType.TypeByte:
                case DataType.TypeSByte:
                case DataType.TypeInt16:
                case DataType.TypeUInt16:
                case DataType.TypeInt32:
                case DataType.TypeUInt32:
                case DataType.TypeInt64:
                case DataType.TypeUInt64:
                case DataType.TypeFloat:
                case DataType.TypeDouble:
                case DataType.TypeDateTime:
                case DataType.TypeGuid:
                    return First(this.GetAsEnumArray()) is object value ? Convert.ToString(value, CultureInfo.InvariantCulture) : null;
                case DataType.TypeUnknown:
                    return this.Value;
                default:
                    return Encoding.Unicode.GetString(this.Value.Payload ?? new byte[0]);
            }
        }

        /// <summary>
        /// The value as a double, or null when it holds none.
        /// </summary>
        public object GetAsDouble()
        {
            return First(this.GetAsDoubleArray());
        }

        /// <summary>
        /// The value as a bool, or null when it holds none.
        /// </summary>
        public object GetAsBool()
        {
            return First(this.GetAsBoolArray());
        }

        private static object First(object values)
        {
            var array = values as Array;
            return array != null && array.Length > 0 ? array.GetValue(0) : null;
        }
    }
}
