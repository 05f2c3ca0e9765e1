namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    using System;
    using System.CodeDom.Compiler;
    using System.Linq;
    using Browse.V1.Common;

    public partial class VariantReader
    {
        /// <summary>
        /// Returns the Variant object as a DateTime array.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsDateTimeArray()
        {
            Array result = null;

            switch (GetVariantType())
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    result = (bool[]) GetAsBoolArray();
                    break;

                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    result = (TimeSpan[]) GetAsDurationArray();
                    break;

                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    result = (byte[]) GetAsByteArray();
                    break;

                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    result = (sbyte[]) GetAsSByteArray();
                    break;

                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    result = (short[]) GetAsInt16Array();
                    break;

                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    result = (ushort[]) GetAsUInt16Array();
                    break;

                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    result = (int[]) GetAsInt32Array();
                    break;

                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    result = (uint[]) GetAsUInt32Array();
                    break;

                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    result = (long[]) GetAsInt64Array();
                    break;

                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    result = (ulong[]) GetAsUInt64Array();
                    break;

                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    result = (float[]) GetAsFloatArray();
                    break;

                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    result = (double[]) GetAsDoubleArray();
                    break;

                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    result = (string[]) GetAsStringArray();
                    break;

                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    if (Value.Payload.Count() >= 8)
                    {
                        var length = Value.Length / 8;
                        var value = new DateTime[length];
                        var index = 0;
                        var count = 0;
                        while (index < Value.Length)
                        {
                            var longTime = BitConverter.ToInt64(Value.Payload, index);
                            value[count] = DateTime.FromFileTimeUtc(longTime);
                            index += 8;
                            count++;
                        }

                        return value;
                    }
                    else
                    {
                        break;
                    }

                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    result = (Guid[]) GetAsGuidArray();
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

            if (result != null)
            {
                var result1 = new DateTime[result.Length];
                for (var i = 0; i < result1.Length; i++)
                {
                    try
                    {
                        result1[i] = (DateTime) Convert.ChangeType(result.GetValue(i), typeof(DateTime));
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

                return result1;
            }

            return result;
        }

        /// <summary>
        /// Returns the Variant object as a TimeSpan array.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsDurationArray()
        {
            Array result = null;

            switch (GetVariantType())
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    result = (bool[]) GetAsBoolArray();
                    break;

                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    if (Value.Payload.Count() >= 8)
                    {
                        var length = Value.Length / 8;
                        var value = new TimeSpan[length];
                        var index = 0;
                        var count = 0;
                        while (index < Value.Length)
                        {
                            var longTime = BitConverter.ToInt64(Value.Payload, index);
                            value[count] = TimeSpan.FromTicks(longTime);
                            index += 8;
                            count++;
                        }

                        return value;
                    }
                    else
                    {
                        break;
                    }

                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    result = (byte[]) GetAsByteArray();
                    break;

                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    result = (sbyte[]) GetAsSByteArray();
                    break;

                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    result = (short[]) GetAsInt16Array();
                    break;

                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    result = (ushort[]) GetAsUInt16Array();
                    break;

                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    result = (int[]) GetAsInt32Array();
                    break;

                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    result = (uint[]) GetAsUInt32Array();
                    break;

                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    result = (long[]) GetAsInt64Array();
                    break;

                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    result = (ulong[]) GetAsUInt64Array();
                    break;

                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    result = (float[]) GetAsFloatArray();
                    break;

                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    result = (double[]) GetAsDoubleArray();
                    break;

                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    result = (string[]) GetAsStringArray();
                    break;

                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    result = (DateTime[]) GetAsDateTimeArray();
                    break;

                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    result = (Guid[]) GetAsGuidArray();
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

            if (result != null)
            {
                var result1 = new TimeSpan[result.Length];
                for (var i = 0; i < result1.Length; i++)
                {
                    try
                    {
                        result1[i] = (TimeSpan) Convert.ChangeType(result.GetValue(i), typeof(TimeSpan));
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

                return result1;
            }

            return result;
        }
        /// <summary>
        /// Returns the Variant object as a Guid array.
        /// </summary>
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsGuidArray()
        {
            Array result = null;

            switch (GetVariantType())
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    result = (bool[]) GetAsBoolArray();
                    break;

                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    result = (TimeSpan[]) GetAsDurationArray();
                    break;

                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    result = (byte[]) GetAsByteArray();
                    break;

                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    result = (sbyte[]) GetAsSByteArray();
                    break;

                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    result = (short[]) GetAsInt16Array();
                    break;

                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    result = (ushort[]) GetAsUInt16Array();
                    break;

                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    result = (int[]) GetAsInt32Array();
                    break;

                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    result = (uint[]) GetAsUInt32Array();
                    break;

                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    result = (long[]) GetAsInt64Array();
                    break;

                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    result = (ulong[]) GetAsUInt64Array();
                    break;

                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    result = (float[]) GetAsFloatArray();
                    break;

                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    result = (double[]) GetAsDoubleArray();
                    break;

                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    result = (string[]) GetAsStringArray();
                    break;

                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    result = (DateTime[]) GetAsDateTimeArray();
                    break;

                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    if (Value.Payload.Count() > 4)
                    {
                        var tempResult = (string[]) GetAsStringArray();
                        var guids = new Guid[tempResult.Length];
                        for (var i = 0; i < tempResult.Length; i++)
                        {
                            guids[i] = new Guid(tempResult[i]);
                        }
                        return guids;
                    }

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

            if (result != null)
            {
                var result1 = new Guid[result.Length];
                for (var i = 0; i < result1.Length; i++)
                {
                    try
                    {
                        if (result.GetValue(i).GetType() == typeof(string))
                        {
                            var guidString = (string) result.GetValue(i);
                            result1[i] = new Guid(guidString);
                        }
                        else
                        {
                            result1[i] = (Guid) Convert.ChangeType(result.GetValue(i), typeof(Guid));
                        }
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
                return result1;
            }

            return result;
        }
    }
}
