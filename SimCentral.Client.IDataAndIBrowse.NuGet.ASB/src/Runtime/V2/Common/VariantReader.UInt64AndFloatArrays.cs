using System;
using System.Linq;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    /// <summary>
    /// Implements common read operations on Variant types.
    /// </summary>
    public partial class VariantReader
    {
        /// <summary>
        /// Gets as the UInt64 array.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt64Array()
        {
            Array valueAsArray = null;
            DataType dataType = GetVariantType();
            switch (dataType)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    valueAsArray = (bool[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    valueAsArray = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    valueAsArray = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    valueAsArray = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    valueAsArray = (short[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    valueAsArray = (ushort[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    valueAsArray = (int[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    valueAsArray = (uint[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    valueAsArray = (long[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    if (Value.Payload.Count() >= 8)
                    {
                        var returnArray = new ulong[Value.Length / 8];

                        for (int i = 0, j = 0; i < Value.Length; i += 8, j++)
                        {
                            returnArray[j] = BitConverter.ToUInt64(Value.Payload, i);
                        }

                        return returnArray;
                    }

                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    valueAsArray = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    valueAsArray = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    valueAsArray = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    valueAsArray = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    valueAsArray = (Guid[])GetAsGuidArray();
                    break;
                case DataType.TypeChar:
                    break;
                case DataType.TypeLocaleID:
                    break;
                case DataType.TypeErrorStatus:
                    break;
                case DataType.TypeEnum:
                    break;
                case DataType.TypeLocalizedTextHandles:
                    break;
                case DataType.TypeStatusGroup:
                    break;
                case DataType.TypeBitSeries:
                    break;
                case DataType.TypeIdNode:
                    break;
                case DataType.TypeVariable:
                    break;
                case DataType.TypeObject:
                    break;
                case DataType.TypeDictionary:
                    break;
                case DataType.TypeVariableType:
                    break;
                case DataType.TypeObjectType:
                    break;
                case DataType.TypeDataType:
                    break;
                case DataType.TypeReferenceType:
                    break;
                case DataType.TypeView:
                    break;
                case DataType.TypeOrganizes:
                    break;
                case DataType.TypeHasChild:
                    break;
                case DataType.TypeHasEventSource:
                    break;
                case DataType.TypeNotifier:
                    break;
                case DataType.TypeAggregates:
                    break;
                case DataType.TypeBaseObjectType:
                    break;
                case DataType.TypeBaseVariableType:
                    break;
                case DataType.TypeBaseDataType:
                    break;
                case DataType.TypeBaseEventType:
                    break;
                case DataType.TypeAnalogUnit:
                    break;
                case DataType.TypeAnalogUnitRange:
                    break;
                case DataType.TypeEUInformation:
                    break;
                case DataType.TypeRange:
                    break;
                case DataType.TypeModellingRule:
                    break;
                case DataType.TypeModellingRuleMandatory:
                    break;
                case DataType.TypeModellingRuleOptional:
                    break;
                case DataType.TypeCharArray:
                    break;
                case DataType.TypeLocaleIDArray:
                    break;
                case DataType.TypeUnknown:
                    break;
            }

            if (valueAsArray != null)
            {
                var returnArray = new ulong[valueAsArray.Length];

                for (int i = 0; i < returnArray.Length; i++)
                {
                    try
                    {
                        returnArray[i] = (ulong)Convert.ChangeType(valueAsArray.GetValue(i), typeof(ulong));
                    }
                    catch (InvalidCastException)
                    {
                        return valueAsArray;
                    }
                    catch (FormatException)
                    {
                        return valueAsArray;
                    }
                    catch (OverflowException)
                    {
                        return valueAsArray;
                    }
                }

                return returnArray;
            }

            return valueAsArray;
        }

        /// <summary>
        /// Gets as the Float array.
        /// </summary>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsFloatArray()
        {
            Array valueAsArray = null;
            DataType dataType = GetVariantType();
            switch (dataType)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    valueAsArray = (bool[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    valueAsArray = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    valueAsArray = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    valueAsArray = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    valueAsArray = (short[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    valueAsArray = (ushort[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    valueAsArray = (int[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    valueAsArray = (uint[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    valueAsArray = (long[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    valueAsArray = (ulong[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    if (Value.Payload.Count() >= 4)
                    {
                        var returnArray = new float[Value.Length / 4];

                        for (int i = 0, j = 0; i < Value.Length; i += 4, j++)
                        {
                            returnArray[j] = BitConverter.ToSingle(Value.Payload, i);
                        }

                        return returnArray;
                    }

                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    valueAsArray = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    valueAsArray = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    valueAsArray = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    valueAsArray = (Guid[])GetAsGuidArray();
                    break;
                case DataType.TypeChar:
                    break;
                case DataType.TypeLocaleID:
                    break;
                case DataType.TypeErrorStatus:
                    break;
                case DataType.TypeEnum:
                    break;
                case DataType.TypeLocalizedTextHandles:
                    break;
                case DataType.TypeStatusGroup:
                    break;
                case DataType.TypeBitSeries:
                    break;
                case DataType.TypeIdNode:
                    break;
                case DataType.TypeVariable:
                    break;
                case DataType.TypeObject:
                    break;
                case DataType.TypeDictionary:
                    break;
                case DataType.TypeVariableType:
                    break;
                case DataType.TypeObjectType:
                    break;
                case DataType.TypeDataType:
                    break;
                case DataType.TypeReferenceType:
                    break;
                case DataType.TypeView:
                    break;
                case DataType.TypeOrganizes:
                    break;
                case DataType.TypeHasChild:
                    break;
                case DataType.TypeHasEventSource:
                    break;
                case DataType.TypeNotifier:
                    break;
                case DataType.TypeAggregates:
                    break;
                case DataType.TypeBaseObjectType:
                    break;
                case DataType.TypeBaseVariableType:
                    break;
                case DataType.TypeBaseDataType:
                    break;
                case DataType.TypeBaseEventType:
                    break;
                case DataType.TypeAnalogUnit:
                    break;
                case DataType.TypeAnalogUnitRange:
                    break;
                case DataType.TypeEUInformation:
                    break;
                case DataType.TypeRange:
                    break;
                case DataType.TypeModellingRule:
                    break;
                case DataType.TypeModellingRuleMandatory:
                    break;
                case DataType.TypeModellingRuleOptional:
                    break;
                case DataType.TypeCharArray:
                    break;
                case DataType.TypeLocaleIDArray:
                    break;
                case DataType.TypeUnknown:
                    break;
            }

            if (valueAsArray != null)
            {
                var returnArray = new float[valueAsArray.Length];

                for (int i = 0; i < returnArray.Length; i++)
                {
                    try
                    {
                        returnArray[i] = (float)Convert.ChangeType(valueAsArray.GetValue(i), typeof(float));
                    }
                    catch (InvalidCastException)
                    {
                        return valueAsArray;
                    }
                    catch (FormatException)
                    {
                        return valueAsArray;
                    }
                    catch (OverflowException)
                    {
                        return valueAsArray;
                    }
                }

                return returnArray;
            }

            return valueAsArray;
        }
    }
}
