using System;
using System.Globalization;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        /// <summary>
        /// The value as 32-bit integers: an Int32 or Int32Array payload read four bytes an element,
        /// another array converted element by element. An array whose elements do not convert is
        /// returned as it was read; a type with no array form gives null.
        /// </summary>
        public object GetAsInt32Array()
        {
            DataType dataType = GetVariantType();
            if (dataType == DataType.TypeInt32 || dataType == DataType.TypeInt32Array)
            {
                var values = new int[Value.Length / sizeof(int)];
                Buffer.BlockCopy(Value.Payload, 0, values, 0, values.Length * sizeof(int));
                return values;
            }

            Array read = GetAsUInt32Array() as Array;
            if (read == null)
            {
                return null;
            }

            var converted = new int[read.Length];
            try
            {
                for (int i = 0; i < converted.Length; i++)
                {
                    converted[i] = Convert.ToInt32(read.GetValue(i), CultureInfo.InvariantCulture);
                }
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return read;
            }

            return converted;
        }

        /// <summary>
        /// Converts a scalar read from the variant to the CLR type of the target data type. A value
        /// that does not convert is returned as it was read.
        /// </summary>
        private static object GetValueInTargetType(DataType targetType, object value)
        {
            Type target;
            switch (targetType)
            {
                case DataType.TypeBool: target = typeof(bool); break;
                case DataType.TypeByte: target = typeof(byte); break;
                case DataType.TypeSByte: target = typeof(sbyte); break;
                case DataType.TypeInt16: target = typeof(short); break;
                case DataType.TypeUInt16: target = typeof(ushort); break;
                case DataType.TypeInt32: target = typeof(int); break;
                case DataType.TypeUInt32: target = typeof(uint); break;
                case DataType.TypeInt64: target = typeof(long); break;
                case DataType.TypeUInt64: target = typeof(ulong); break;
                case DataType.TypeFloat: target = typeof(float); break;
                case DataType.TypeDouble: target = typeof(double); break;
                case DataType.TypeString: target = typeof(string); break;
                case DataType.TypeDateTime: target = typeof(DateTime); break;
                default: return value;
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
    }
}
