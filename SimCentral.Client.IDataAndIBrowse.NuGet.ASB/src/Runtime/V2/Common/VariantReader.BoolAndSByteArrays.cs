using System;
using System.CodeDom.Compiler;
using System.Linq;
using BrowseV1Common = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    public partial class VariantReader
    {
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsBoolArray()
        {
            Array result = null;
            var type = GetVariantType();
            switch (type)
            {
                case BrowseV1Common.DataType.TypeDuration:
                case BrowseV1Common.DataType.TypeDurationArray:
                    result = (TimeSpan[])GetAsDurationArray();
                    break;
                case BrowseV1Common.DataType.TypeBool:
                case BrowseV1Common.DataType.TypeBoolArray:
                    if (Value.Payload.Count() >= 1)
                    {
                        var len = Value.Length / 1;
                        var valueArray = new bool[len];
                        for (int i = 0, j = 0; i < Value.Length; ++i, j++)
                        {
                            valueArray[j] = BitConverter.ToBoolean(Value.Payload, i);
                        }

                        return valueArray;
                    }
                    break;
                case BrowseV1Common.DataType.TypeByte:
                case BrowseV1Common.DataType.TypeByteString:
                case BrowseV1Common.DataType.TypeByteArray:
                case BrowseV1Common.DataType.TypeByteStringArray:
                    result = (byte[])GetAsByteArray();
                    break;
                case BrowseV1Common.DataType.TypeSByte:
                case BrowseV1Common.DataType.TypeSByteArray:
                    result = (sbyte[])GetAsSByteArray();
                    break;
                case BrowseV1Common.DataType.TypeInt16:
                case BrowseV1Common.DataType.TypeInt16Array:
                    result = (short[])GetAsInt16Array();
                    break;
                case BrowseV1Common.DataType.TypeUInt16:
                case BrowseV1Common.DataType.TypeUInt16Array:
                    result = (ushort[])GetAsUInt16Array();
                    break;
                case BrowseV1Common.DataType.TypeInt32:
                case BrowseV1Common.DataType.TypeInt32Array:
                    result = (int[])GetAsInt32Array();
                    break;
                case BrowseV1Common.DataType.TypeUInt32:
                case BrowseV1Common.DataType.TypeUInt32Array:
                    result = (uint[])GetAsUInt32Array();
                    break;
                case BrowseV1Common.DataType.TypeInt64:
                case BrowseV1Common.DataType.TypeInt64Array:
                    result = (long[])GetAsInt64Array();
                    break;
                case BrowseV1Common.DataType.TypeUInt64:
                case BrowseV1Common.DataType.TypeUInt64Array:
                    result = (ulong[])GetAsUInt64Array();
                    break;
                case BrowseV1Common.DataType.TypeFloat:
                case BrowseV1Common.DataType.TypeFloatArray:
                    result = (float[])GetAsFloatArray();
                    break;
                case BrowseV1Common.DataType.TypeDouble:
                case BrowseV1Common.DataType.TypeDoubleArray:
                    result = (double[])GetAsDoubleArray();
                    break;
                case BrowseV1Common.DataType.TypeString:
                case BrowseV1Common.DataType.TypeLocalizedText:
                case BrowseV1Common.DataType.TypeStringArray:
                case BrowseV1Common.DataType.TypeLocalizedTextArray:
                    result = (string[])GetAsStringArray();
                    break;
                case BrowseV1Common.DataType.TypeDateTime:
                case BrowseV1Common.DataType.TypeDateTimeArray:
                    result = (DateTime[])GetAsDateTimeArray();
                    break;
                case BrowseV1Common.DataType.TypeGuid:
                case BrowseV1Common.DataType.TypeGuidArray:
                    result = (Guid[])GetAsGuidArray();
                    break;
                case BrowseV1Common.DataType.TypeChar:
                case BrowseV1Common.DataType.TypeCharArray:
                case BrowseV1Common.DataType.TypeLocaleID:
                case BrowseV1Common.DataType.TypeLocaleIDArray:
                case BrowseV1Common.DataType.TypeErrorStatus:
                case BrowseV1Common.DataType.TypeUnknown:
                case BrowseV1Common.DataType.TypeEnum:
                    break;
            }

            if (result != null)
            {
                var newResult = new bool[result.Length];
                for (int i = 0; i < newResult.Length; i++)
                {
                    try
                    {
                        newResult[i] = (bool)Convert.ChangeType(result.GetValue(i), typeof(bool));
                    }
                    catch (InvalidCastException)
                    {
                        return result;
                    }
                    catch (FormatException)
                    {
                        return result;
                    }
                    catch (OverflowException)
                    {
                        return result;
                    }
                }

                return newResult;
            }
            else
            {
                return new bool[0];
            }
        }
        
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsSByteArray()
        {
            Array result = null;
            var type = GetVariantType();
            switch (type)
            {
                case BrowseV1Common.DataType.TypeBool:
                case BrowseV1Common.DataType.TypeBoolArray:
                    result = (bool[])GetAsBoolArray();
                    break;
                case BrowseV1Common.DataType.TypeDuration:
                case BrowseV1Common.DataType.TypeDurationArray:
                    result = (TimeSpan[])GetAsDurationArray();
                    break;
                case BrowseV1Common.DataType.TypeByte:
                case BrowseV1Common.DataType.TypeByteString:
                case BrowseV1Common.DataType.TypeByteArray:
                case BrowseV1Common.DataType.TypeByteStringArray:
                    result = (byte[])GetAsByteArray();
                    break;
                case BrowseV1Common.DataType.TypeSByte:
                case BrowseV1Common.DataType.TypeSByteArray:
                    if (Value.Payload.Count() >= 1)
                    {
                        var len = Value.Length;
                        var valueArray = new sbyte[len];
                        for (int i = 0, j = 0; i < Value.Length; ++i, j++)
                        {
                            valueArray[j] = (sbyte)Value.Payload[i];
                        }

                        return valueArray;
                    }
                    break;
                case BrowseV1Common.DataType.TypeInt16:
                case BrowseV1Common.DataType.TypeInt16Array:
                    result = (short[])GetAsInt16Array();
                    break;
                case BrowseV1Common.DataType.TypeUInt16:
                case BrowseV1Common.DataType.TypeUInt16Array:
                    result = (ushort[])GetAsUInt16Array();
                    break;
                case BrowseV1Common.DataType.TypeInt32:
                case BrowseV1Common.DataType.TypeInt32Array:
                    result = (int[])GetAsInt32Array();
                    break;
                case BrowseV1Common.DataType.TypeUInt32:
                case BrowseV1Common.DataType.TypeUInt32Array:
                    result = (uint[])GetAsUInt32Array();
                    break;
                case BrowseV1Common.DataType.TypeInt64:
                case BrowseV1Common.DataType.TypeInt64Array:
                    result = (long[])GetAsInt64Array();
                    break;
                case BrowseV1Common.DataType.TypeUInt64:
                case BrowseV1Common.DataType.TypeUInt64Array:
                    result = (ulong[])GetAsUInt64Array();
                    break;
                case BrowseV1Common.DataType.TypeFloat:
                case BrowseV1Common.DataType.TypeFloatArray:
                    result = (float[])GetAsFloatArray();
                    break;
                case BrowseV1Common.DataType.TypeDouble:
                case BrowseV1Common.DataType.TypeDoubleArray:
                    result = (double[])GetAsDoubleArray();
                    break;
                case BrowseV1Common.DataType.TypeString:
                case BrowseV1Common.DataType.TypeLocalizedText:
                case BrowseV1Common.DataType.TypeStringArray:
                case BrowseV1Common.DataType.TypeLocalizedTextArray:
                    result = (string[])GetAsStringArray();
                    break;
                case BrowseV1Common.DataType.TypeDateTime:
                case BrowseV1Common.DataType.TypeDateTimeArray:
                    result = (DateTime[])GetAsDateTimeArray();
                    break;
                case BrowseV1Common.DataType.TypeGuid:
                case BrowseV1Common.DataType.TypeGuidArray:
                    result = (Guid[])GetAsGuidArray();
                    break;
                case BrowseV1Common.DataType.TypeChar:
                case BrowseV1Common.DataType.TypeCharArray:
                case BrowseV1Common.DataType.TypeLocaleID:
                case BrowseV1Common.DataType.TypeLocaleIDArray:
                case BrowseV1Common.DataType.TypeErrorStatus:
                case BrowseV1Common.DataType.TypeUnknown:
                case BrowseV1Common.DataType.TypeEnum:
                    break;
            }

            if (result != null)
            {
                var newResult = new sbyte[result.Length];
                for (int i = 0; i < newResult.Length; i++)
                {
                    try
                    {
                        newResult[i] = (sbyte)Convert.ChangeType(result.GetValue(i), typeof(sbyte));
                    }
                    catch (InvalidCastException)
                    {
                        return result;
                    }
                    catch (FormatException)
                    {
                        return result;
                    }
                    catch (OverflowException)
                    {
                        return result;
                    }
                }

                return newResult;
            }
            else
            {
                return new sbyte[0];
            }
        }
    }
}
