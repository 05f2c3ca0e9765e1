using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        /// <summary>
        /// Get the variant data as a float array.<br />
        /// Not all types are compatible, so a NullReferenceException can be thrown.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsFloatArray()
        {
            Array data = null;
            DataType variantType = GetVariantType();

            switch (variantType)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    data = (Boolean[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    data = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    data = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    data = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    data = (short[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    data = (ushort[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    data = (int[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    data = (uint[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    data = (long[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    data = (ulong[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    if (Value.Payload.Count() >= 4)
                    {
                        int length = Math.Min(Value.Length, Value.Payload.Length);
                        int arraySize = Math.Max(0, length / 4);
                        float[] floats = new float[arraySize];
                        int bytesSeen = 0;
                        int index = 0;
                        while (index < arraySize)
                        {
                            floats[index] = BitConverter.ToSingle(Value.Payload, bytesSeen);
                            bytesSeen += 4;
                            ++index;
                        }
                        return floats;
                    }
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    data = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    data = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    data = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    data = (Guid[])GetAsGuidArray();
                    break;
                case DataType.TypeChar:
                    break;
                case DataType.TypeLocaleID:
                    break;
                case DataType.TypeErrorStatus:
                    break;
                case DataType.TypeEnum:
                    break;
                case DataType.TypeCharArray:
                    break;
                case DataType.TypeLocaleIDArray:
                    break;
                case DataType.TypeUnknown:
                    break;
                default:
                    break;
            }

            if (data != null)
            {
                var doubles = new float[data.Length];
                for (int i = 0; i < doubles.Length; i++)
                {
                    try
                    {
                        doubles[i] = (float)Convert.ChangeType(data.GetValue(i), typeof(float));
                    }
                    catch (InvalidCastException)
                    {
                        return data;
                    }
                    catch (FormatException)
                    {
                        return data;
                    }
                    catch (OverflowException)
                    {
                        return data;
                    }
                }
                return doubles;
            }

            return data;
        }

        /// <summary>
        /// Get the variant data as a double array.<br />
        /// Not all types are compatible, so a NullReferenceException can be thrown.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsDoubleArray()
        {
            Array data = null;
            DataType variantType = GetVariantType();

            switch (variantType)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    data = (Boolean[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    data = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    data = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    data = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    data = (short[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    data = (ushort[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    data = (int[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    data = (uint[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    data = (long[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    data = (ulong[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    data = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    if (Value.Payload.Count() >= 8)
                    {
                        int length = Math.Min(Value.Length, Value.Payload.Length);
                        int arraySize = Math.Max(0, length / 8);
                        double[] doubles = new double[arraySize];
                        int bytesSeen = 0;
                        int index = 0;
                        while (index < arraySize)
                        {
                            doubles[index] = BitConverter.ToDouble(Value.Payload, bytesSeen);
                            bytesSeen += 8;
                            ++index;
                        }
                        return doubles;
                    }
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    data = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    data = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    data = (Guid[])GetAsGuidArray();
                    break;
                case DataType.TypeChar:
                    break;
                case DataType.TypeLocaleID:
                    break;
                case DataType.TypeErrorStatus:
                    break;
                case DataType.TypeEnum:
                    break;
                case DataType.TypeCharArray:
                    break;
                case DataType.TypeLocaleIDArray:
                    break;
                case DataType.TypeUnknown:
                    break;
            }

            if (data != null)
            {
                var doubles = new double[data.Length];
                for (int i = 0; i < doubles.Length; i++)
                {
                    try
                    {
                        doubles[i] = (double)Convert.ChangeType(data.GetValue(i), typeof(double));
                    }
                    catch (InvalidCastException)
                    {
                        return data;
                    }
                    catch (FormatException)
                    {
                        return data;
                    }
                    catch (OverflowException)
                    {
                        return data;
                    }
                }
                return doubles;
            }

            return data;
        }

        /// <summary>
        /// Get the variant data as a string array.<br />
        /// Not all types are compatible, so a NullReferenceException can be thrown.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsStringArray()
        {
            Array data = null;
            DataType variantType = GetVariantType();

            switch (variantType)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    data = (Boolean[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    data = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    data = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    data = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    data = (short[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    data = (ushort[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    data = (int[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    data = (uint[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    data = (long[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    data = (ulong[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    data = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    data = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeGuid:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeGuidArray:
                case DataType.TypeLocalizedTextArray:
                    if (Value.Payload.Count() >= 4)
                    {
                        // An array String uses 4 bytes at the beginning to indicate the
                        // size of the variable. A single string also has 4 bytes at the
                        // start of the variable to indicate its size.
                        Queue<string> stringList = new Queue<string>();
                        uint stringSize = 0;
                        int index = 0;
                        int length = Math.Min(Value.Length, Value.Payload.Length);
                        while (index <= length - 4)
                        {
                            stringSize = BitConverter.ToUInt32(Value.Payload, index);
                            if (index + 4L + stringSize > length)
                            {
                                break;
                            }
                            index += 4;
                            stringList.Enqueue(Encoding.Unicode.GetString(Value.Payload, index, (int)stringSize));
                            index += (int)stringSize;
                        }
                        return stringList.ToArray();
                    }
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    data = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeChar:
                    break;
                case DataType.TypeLocaleID:
                    break;
                case DataType.TypeErrorStatus:
                    break;
                case DataType.TypeEnum:
                    break;
                case DataType.TypeCharArray:
                    break;
                case DataType.TypeLocaleIDArray:
                    break;
                case DataType.TypeUnknown:
                    break;
            }

            if (data != null)
            {
                var strings = new string[data.Length];
                for (int i = 0; i < strings.Length; i++)
                {
                    try
                    {
                        strings[i] = (string)Convert.ChangeType(data.GetValue(i), typeof(string));
                    }
                    catch (InvalidCastException)
                    {
                        return data;
                    }
                    catch (FormatException)
                    {
                        return data;
                    }
                    catch (OverflowException)
                    {
                        return data;
                    }
                }
                return strings;
            }

            return data;
        }
    }
}
