#region Using directives

using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

#endregion

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    public partial class VariantReader
    {
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsDoubleArray()
        {
            Array dataValue = null;
            DataType type = GetVariantType();

            switch (type)
            {
                case DataType.TypeUnknown:
                    break;
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    dataValue = (bool[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    dataValue = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    dataValue = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    dataValue = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    dataValue = (short[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    dataValue = (ushort[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    dataValue = (int[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    dataValue = (uint[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    dataValue = (long[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    dataValue = (ulong[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    dataValue = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    if (Value.Payload.Count() >= sizeof(double))
                    {
                        int limit = Math.Min(Value.Length, Value.Payload.Length);
                        int length = limit / sizeof(double);
                        double[] doubleArray = new double[length];

                        int i = 0;
                        int j = 0;
                        while (j < length && i + sizeof(double) <= limit)
                        {
                            doubleArray[j] = BitConverter.ToDouble(Value.Payload, i);
                            i += sizeof(double);
                            j++;
                        }
                        return doubleArray;
                    }
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    dataValue = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    dataValue = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    dataValue = (Guid[])GetAsGuidArray();
                    break;
                case DataType.TypeChar:
                    break;
                case DataType.TypeLocaleID:
                    break;
                case DataType.TypeErrorStatus:
                    break;
                case DataType.TypeEnum:
                    break;
                case DataType.TypeInternal21:
                    break;
                case DataType.TypeInternal22:
                    break;
                case DataType.TypeInternal23:
                    break;
                case DataType.TypeInternal24:
                    break;
                case DataType.TypeInternal25:
                    break;
                case DataType.TypeInternal26:
                    break;
                case DataType.TypeInternal27:
                    break;
                case DataType.TypeInternal28:
                    break;
                case DataType.TypeInternal29:
                    break;
                case DataType.TypeInternal30:
                    break;
                case DataType.TypeInternal31:
                    break;
                case DataType.TypeInternal32:
                    break;
                case DataType.TypeInternal33:
                    break;
                case DataType.TypeInternal34:
                    break;
                case DataType.TypeInternal35:
                    break;
                case DataType.TypeInternal36:
                    break;
                case DataType.TypeInternal37:
                    break;
                case DataType.TypeInternal38:
                    break;
                case DataType.TypeInternal39:
                    break;
                case DataType.TypeCharArray:
                    break;
                case DataType.TypeLocaleIDArray:
                    break;
                default:
                    break;
            }
            
            if (dataValue != null)
            {
                double[] doubleArray = new double[dataValue.Length];

                for (int i = 0; i < doubleArray.Length; i++)
                {
                    try
                    {
                        doubleArray[i] = (double)Convert.ChangeType(dataValue.GetValue(i), typeof(double));
                    }
                    catch (InvalidCastException)
                    {
                        return dataValue;
                    }
                    catch (FormatException)
                    {
                        return dataValue;
                    }
                    catch (OverflowException)
                    {
                        return dataValue;
                    }
                }
                return doubleArray;
            }
            return dataValue;
        }
        
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsStringArray()
        {
            Array dataValue = null;
            DataType type = GetVariantType();

            switch (type)
            {
                case DataType.TypeUnknown:
                    
                    break;
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    dataValue = (bool[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    dataValue = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    dataValue = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    dataValue = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    dataValue = (short[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    dataValue = (ushort[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    dataValue = (int[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    dataValue = (uint[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    dataValue = (long[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    dataValue = (ulong[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    dataValue = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    dataValue = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeGuid:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeGuidArray:
                case DataType.TypeLocalizedTextArray:
                    if (Value.Payload.Count() >= sizeof(uint))
                    {
                        Queue<string> strings = new Queue<string>();
                        uint len = 0;
                        int i = 0;
                        int limit = Math.Min(Value.Length, Value.Payload.Length);
                        while (i >= 0 && i + sizeof(uint) <= limit)
                        {
                            len = BitConverter.ToUInt32(Value.Payload, i);
                            if (len > (uint)(limit - i - sizeof(uint)))
                                break;
                            i += sizeof(uint);
                            strings.Enqueue(Encoding.Unicode.GetString(Value.Payload, i, (int)len));
                            i += (int)len;
                        }
                        return strings.ToArray();
                    }
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    dataValue = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeChar:
                    break;
                case DataType.TypeLocaleID:
                    break;
                case DataType.TypeErrorStatus:
                    break;
                case DataType.TypeEnum:
                    break;
                case DataType.TypeInternal21:
                    break;
                case DataType.TypeInternal22:
                    break;
                case DataType.TypeInternal23:
                    break;
                case DataType.TypeInternal24:
                    break;
                case DataType.TypeInternal25:
                    break;
                case DataType.TypeInternal26:
                    break;
                case DataType.TypeInternal27:
                    break;
                case DataType.TypeInternal28:
                    break;
                case DataType.TypeInternal29:
                    break;
                case DataType.TypeInternal30:
                    break;
                case DataType.TypeInternal31:
                    break;
                case DataType.TypeInternal32:
                    break;
                case DataType.TypeInternal33:
                    break;
                case DataType.TypeInternal34:
                    break;
                case DataType.TypeInternal35:
                    break;
                case DataType.TypeInternal36:
                    break;
                case DataType.TypeInternal37:
                    break;
                case DataType.TypeInternal38:
                    break;
                case DataType.TypeInternal39:
                    break;
                case DataType.TypeCharArray:
                    break;
                case DataType.TypeLocaleIDArray:
                    break;
                default:
                    break;
            }
            
            if (dataValue != null)
            {
                string[] stringArray = new string[dataValue.Length];

                for (int i = 0; i < stringArray.Length; i++)
                {
                    try
                    {
                        stringArray[i] = (string)Convert.ChangeType(dataValue.GetValue(i), typeof(string));
                    }
                    catch (InvalidCastException)
                    {
                        return dataValue;
                    }
                    catch (FormatException)
                    {
                        return dataValue;
                    }
                    catch (OverflowException)
                    {
                        return dataValue;
                    }
                }
                return stringArray;
            }
            return dataValue;
        }
    }
}
