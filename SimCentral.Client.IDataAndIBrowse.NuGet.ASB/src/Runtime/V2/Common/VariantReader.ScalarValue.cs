using System;
using System.Globalization;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    /// <summary>
    /// The value of a scalar variant in the type a reader asks for.
    /// </summary>
    public partial class VariantReader
    {
        /// <summary>
        /// The value read by its own type, then converted to targetType; it stays as read when
        /// targetType is not a scalar type (TypeUnknown) or the value does not convert.
        /// </summary>
        public object GetScalarValue(DataType targetType)
        {
            DataType type = GetVariantType();
            object value = type == DataType.TypeString || type == DataType.TypeLocalizedText || type == DataType.TypeUnknown
                ? GetAsString()
                : First(GetAsEnumArray());
            Type target = ScalarType(targetType);
            if (value == null || target == null || target.IsInstanceOfType(value))
            {
                return value;
            }

            try
            {
                return Convert.ChangeType(value, target, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return value;
            }
        }

        private static Type ScalarType(DataType type)
        {
            switch (type)
            {
                case DataType.TypeBool: return typeof(bool);
                case DataType.TypeByte: return typeof(byte);
                case DataType.TypeSByte: return typeof(sbyte);
                case DataType.TypeInt16: return typeof(short);
                case DataType.TypeUInt16: return typeof(ushort);
                case DataType.TypeInt32: return typeof(int);
                case DataType.TypeUInt32: return typeof(uint);
                case DataType.TypeInt64: return typeof(long);
                case DataType.TypeUInt64: return typeof(ulong);
                case DataType.TypeFloat: return typeof(float);
                case DataType.TypeDouble: return typeof(double);
                case DataType.TypeString: return typeof(string);
                case DataType.TypeDateTime: return typeof(DateTime);
                default: return null;
            }
        }
    }
}
