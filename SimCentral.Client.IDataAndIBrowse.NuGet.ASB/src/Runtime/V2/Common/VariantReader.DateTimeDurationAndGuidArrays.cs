using System;
using System.CodeDom.Compiler;
using System.Linq;
using System.Xml.Serialization;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    public partial class VariantReader
    {
        #region public
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsDateTimeArray()
        {
            Array values = null;

            // Find the Variant Type
            var type = GetVariantType();

            switch (type)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    values = (bool[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    values = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    values = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    values = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    values = (Int16[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    values = (UInt16[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    values = (Int32[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    values = (UInt32[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    values = (Int64[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    values = (UInt64[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    values = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    values = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    values = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    if (Value.Payload.Count() >= sizeof(long))
                    {
                        int numberOfLegalValues = Value.Length / sizeof(long);
                        DateTime[] dateTimes = new DateTime[numberOfLegalValues];
                        for (int i = 0, j = 0; i < Value.Length; i += sizeof(long), j++)
                        {
                            long time = BitConverter.ToInt64(Value.Payload, i);
                            dateTimes[j] = DateTime.FromFileTimeUtc(time);
                        }
                        return dateTimes;
                    }
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    values = (Guid[])GetAsGuidArray();
                    break;
                case DataType.TypeChar:
                case DataType.TypeLocaleID:
                case DataType.TypeErrorStatus:
                case DataType.TypeEnum:
                case DataType.TypeCharArray:
                case DataType.TypeLocaleIDArray:
                case DataType.TypeUnknown:
                    break;
            }

            if (values != null)
            {
                DateTime[] valuesTmp = new DateTime[values.Length];

                for (int i = 0; i < valuesTmp.Length; i++)
                {
                    try
                    {
                        valuesTmp[i] = (DateTime)Convert.ChangeType(values.GetValue(i), typeof(DateTime));
                    }
                    catch (InvalidCastException)
                    {
                        return values;
                    }
                    catch (FormatException)
                    {
                        return values;
                    }
                    catch(OverflowException)
                    {
                        return values;
                    }
                }

                return valuesTmp;
            }

            return values;
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsDurationArray()
        {
            Array values = null;

            // Find the Variant Type
            var type = GetVariantType();
            switch (type)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    values = (bool[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    if (Value.Payload.Count() >= sizeof(long))
                    {
                        int numberOfLegalValues = Value.Length / sizeof(long);
                        TimeSpan[] timespans = new TimeSpan[numberOfLegalValues];
                        for (int i = 0, j = 0; i < Value.Length; i += sizeof(long), j++)
                        {
                            long ticks = BitConverter.ToInt64(Value.Payload, i);
                            timespans[j] = TimeSpan.FromTicks(ticks);
                        }
                        return timespans;
                    }
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    values = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    values = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    values = (Int16[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    values = (UInt16[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    values = (Int32[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    values = (UInt32[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    values = (Int64[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    values = (UInt64[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    values = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    values = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    values = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    values = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    values = (Guid[])GetAsGuidArray();
                    break;
                case DataType.TypeChar:
                case DataType.TypeLocaleID:
                case DataType.TypeErrorStatus:
                case DataType.TypeEnum:
                case DataType.TypeCharArray:
                case DataType.TypeLocaleIDArray:
                case DataType.TypeUnknown:
                    break;
            }

            if (values != null)
            {
                TimeSpan[] valuesTmp = new TimeSpan[values.Length];

                for (int i = 0; i < valuesTmp.Length; i++)
                {
                    try
                    {
                        valuesTmp[i] = (TimeSpan)Convert.ChangeType(values.GetValue(i), typeof(TimeSpan));
                    }
                    catch(InvalidCastException)
                    {
                        return values;
                    }
                    catch(FormatException)
                    {
                        return values;
                    }
                    catch (OverflowException)
                    {
                        return values;
                    }
                }

                return valuesTmp;
            }

            return values;
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public Object GetAsGuidArray()
        {
            Array values = null;

            // determine the type of the variant
            var type = GetVariantType();
            switch (type)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray:
                    values = (bool[])GetAsBoolArray();
                    break;
                case DataType.TypeDuration:
                case DataType.TypeDurationArray:
                    values = (TimeSpan[])GetAsDurationArray();
                    break;
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray:
                    values = (byte[])GetAsByteArray();
                    break;
                case DataType.TypeSByte:
                case DataType.TypeSByteArray:
                    values = (sbyte[])GetAsSByteArray();
                    break;
                case DataType.TypeInt16:
                case DataType.TypeInt16Array:
                    values = (Int16[])GetAsInt16Array();
                    break;
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array:
                    values = (UInt16[])GetAsUInt16Array();
                    break;
                case DataType.TypeInt32:
                case DataType.TypeInt32Array:
                    values = (Int32[])GetAsInt32Array();
                    break;
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array:
                    values = (UInt32[])GetAsUInt32Array();
                    break;
                case DataType.TypeInt64:
                case DataType.TypeInt64Array:
                    values = (Int64[])GetAsInt64Array();
                    break;
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array:
                    values = (UInt64[])GetAsUInt64Array();
                    break;
                case DataType.TypeFloat:
                case DataType.TypeFloatArray:
                    values = (float[])GetAsFloatArray();
                    break;
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray:
                    values = (double[])GetAsDoubleArray();
                    break;
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray:
                    values = (string[])GetAsStringArray();
                    break;
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray:
                    values = (DateTime[])GetAsDateTimeArray();
                    break;
                case DataType.TypeGuid:
                case DataType.TypeGuidArray:
                    if (Value.Payload.Count() > 4)
                    {
                        string[] valuesStr = (string[])GetAsStringArray();
                        Guid[] valuesGuid = new Guid[valuesStr.Length];
                        for (int i = 0; i < valuesStr.Length; i++)
                        {
                            valuesGuid[i] = new Guid(valuesStr[i]);
                        }
                        return valuesGuid;
                    }
                    break;
                case DataType.TypeChar:
                case DataType.TypeLocaleID:
                case DataType.TypeErrorStatus:
                case DataType.TypeEnum:
                case DataType.TypeCharArray:
                case DataType.TypeLocaleIDArray:
                case DataType.TypeUnknown:
                    break;
            }

            if (values != null)
            {
                Guid[] valuesTmp = new Guid[values.Length];
                for (int i = 0; i < valuesTmp.Length; i++)
                {
                    try
                    {
                        var arrayValue = values.GetValue(i);
                        if (arrayValue.GetType() == typeof(String))
                        {
                            var strVal = (String)values.GetValue(i);
                            valuesTmp[i] = new Guid(strVal);
                        }
                        else
                        {
                            valuesTmp[i] = (Guid)Convert.ChangeType(values.GetValue(i), typeof(Guid));
                        }
                    }
                    catch (InvalidCastException)
                    {
                        return values;
                    }
                    catch (FormatException)
                    {
                        return values;
                    }
                    catch (OverflowException)
                    {
                        return values;
                    }
                }
                return valuesTmp;
            }

            return values;
        }
        #endregion
    }
}
