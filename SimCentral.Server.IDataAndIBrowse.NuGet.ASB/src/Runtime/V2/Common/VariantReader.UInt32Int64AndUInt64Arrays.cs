using System;
using System.CodeDom.Compiler;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using System.Linq;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt32Array()
        {
            System.Array val = null;

            Browse.V1.Common.DataType dataType = GetVariantType();

            switch (dataType)
            {
                case Browse.V1.Common.DataType.TypeBool:
                case Browse.V1.Common.DataType.TypeBoolArray:
                    {
                        val = (bool[])GetAsBoolArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDuration:
                case Browse.V1.Common.DataType.TypeDurationArray:
                    {
                        val = (TimeSpan[])GetAsDurationArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeByte:
                case Browse.V1.Common.DataType.TypeByteString:
                case Browse.V1.Common.DataType.TypeByteArray:
                case Browse.V1.Common.DataType.TypeByteStringArray:
                    {
                        val = (byte[])GetAsByteArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeSByte:
                case Browse.V1.Common.DataType.TypeSByteArray:
                    {
                        val = (sbyte[])GetAsSByteArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt16:
                case Browse.V1.Common.DataType.TypeInt16Array:
                    {
                        val = (Int16[])GetAsInt16Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt16:
                case Browse.V1.Common.DataType.TypeUInt16Array:
                    {
                        val = (UInt16[])GetAsUInt16Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt32:
                case Browse.V1.Common.DataType.TypeInt32Array:
                    {
                        val = (Int32[])GetAsInt32Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt32:
                case Browse.V1.Common.DataType.TypeUInt32Array:
                    {
                        if (Value.Payload.Count() >= 4)
                        {
                            // Calculate number of Uint32
                            var count = Value.Length / 4;
                            var uint32Array = new UInt32[count];
                            var start = 0;
                            var index = 0;

                            while (start < Value.Length)
                            {
                                uint32Array[index] = BitConverter.ToUInt32(Value.Payload, start);
                                start += 4;
                                index++;
                            }

                            val = uint32Array;
                        }
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt64:
                case Browse.V1.Common.DataType.TypeInt64Array:
                    {
                        val = (Int64[])GetAsInt64Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt64:
                case Browse.V1.Common.DataType.TypeUInt64Array:
                    {
                        val = (UInt64[])GetAsUInt64Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeFloat:
                case Browse.V1.Common.DataType.TypeFloatArray:
                    {
                        val = (float[])GetAsFloatArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDouble:
                case Browse.V1.Common.DataType.TypeDoubleArray:
                    {
                        val = (double[])GetAsDoubleArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeString:
                case Browse.V1.Common.DataType.TypeLocalizedText:
                case Browse.V1.Common.DataType.TypeStringArray:
                case Browse.V1.Common.DataType.TypeLocalizedTextArray:
                    {
                        val = (string[])GetAsStringArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDateTime:
                case Browse.V1.Common.DataType.TypeDateTimeArray:
                    {
                        val = (DateTime[])GetAsDateTimeArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeGuid:
                case Browse.V1.Common.DataType.TypeGuidArray:
                    {
                        val = (Guid[])GetAsGuidArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeChar:
                case Browse.V1.Common.DataType.TypeLocaleID:
                case Browse.V1.Common.DataType.TypeCharArray:
                case Browse.V1.Common.DataType.TypeErrorStatus:
                case Browse.V1.Common.DataType.TypeEnum:
                case Browse.V1.Common.DataType.TypeDateTimeSpan:
                case Browse.V1.Common.DataType.TypeDiagnosticInfo:
                case Browse.V1.Common.DataType.TypeCellArrayind:
                case Browse.V1.Common.DataType.TypeCellArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectField:
                case Browse.V1.Common.DataType.TypeIndirectArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectArrayind:
                case Browse.V1.Common.DataType.TypeIndirectCell:
                case Browse.V1.Common.DataType.TypeIndirectCellArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectCellArrayind:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRef:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRefArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRefArrayind:
                case Browse.V1.Common.DataType.TypeIndirectArrayint32ElementRefNoSpacingArray:
                case Browse.V1.Common.DataType.TypeIndirectRefArrayElementRef:
                case Browse.V1.Common.DataType.TypeLocaleIDArray:
                case Browse.V1.Common.DataType.TypeUnknown:
                    {
                        break;
                    }
            }
            if (val != null)
            {
                UInt32[] arr = new UInt32[val.Length];

                for (int i = 0; i < arr.Length; i++)
                {
                    try
                    {
                        arr[i] = (UInt32)Convert.ChangeType(val.GetValue(i), typeof(UInt32));
                    }
                    catch (InvalidCastException)
                    {
                        return val;
                    }
                    catch (FormatException)
                    {
                        return val;
                    }
                    catch (OverflowException)
                    {
                        return val;
                    }
                }

                return arr;
            }
            return val;
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsInt64Array()
        {
            System.Array val = null;

            Browse.V1.Common.DataType dataType = GetVariantType();

            switch (dataType)
            {
                case Browse.V1.Common.DataType.TypeBool:
                case Browse.V1.Common.DataType.TypeBoolArray:
                    {
                        val = (bool[])GetAsBoolArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeByte:
                case Browse.V1.Common.DataType.TypeByteString:
                case Browse.V1.Common.DataType.TypeByteArray:
                case Browse.V1.Common.DataType.TypeByteStringArray:
                    {
                        val = (byte[])GetAsByteArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeSByte:
                case Browse.V1.Common.DataType.TypeSByteArray:
                    {
                        val = (sbyte[])GetAsSByteArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt16:
                case Browse.V1.Common.DataType.TypeInt16Array:
                    {
                        val = (Int16[])GetAsInt16Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt16:
                case Browse.V1.Common.DataType.TypeUInt16Array:
                    {
                        val = (UInt16[])GetAsUInt16Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt32:
                case Browse.V1.Common.DataType.TypeInt32Array:
                    {
                        val = (Int32[])GetAsInt32Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt32:
                case Browse.V1.Common.DataType.TypeUInt32Array:
                    {
                        val = (UInt32[])GetAsUInt32Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt64:
                case Browse.V1.Common.DataType.TypeDuration:
                case Browse.V1.Common.DataType.TypeInt64Array:
                case Browse.V1.Common.DataType.TypeDurationArray:
                    {
                        if (Value.Payload.Count() >= 8)
                        {
                            // Calculate number of long
                            var count = Value.Length / 8;
                            var int64Array = new Int64[count];
                            var start = 0;
                            var index = 0;

                            while (start < Value.Length)
                            {
                                int64Array[index] = BitConverter.ToInt64(Value.Payload, start);
                                start += 8;
                                index++;
                            }

                            return int64Array;
                        }
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt64:
                case Browse.V1.Common.DataType.TypeUInt64Array:
                    {
                        val = (UInt64[])GetAsUInt64Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeFloat:
                case Browse.V1.Common.DataType.TypeFloatArray:
                    {
                        val = (float[])GetAsFloatArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDouble:
                case Browse.V1.Common.DataType.TypeDoubleArray:
                    {
                        val = (double[])GetAsDoubleArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeString:
                case Browse.V1.Common.DataType.TypeLocalizedText:
                case Browse.V1.Common.DataType.TypeStringArray:
                case Browse.V1.Common.DataType.TypeLocalizedTextArray:
                    {
                        val = (string[])GetAsStringArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDateTime:
                case Browse.V1.Common.DataType.TypeDateTimeArray:
                    {
                        val = (DateTime[])GetAsDateTimeArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeGuid:
                case Browse.V1.Common.DataType.TypeGuidArray:
                    {
                        val = (Guid[])GetAsGuidArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeChar:
                case Browse.V1.Common.DataType.TypeLocaleID:
                case Browse.V1.Common.DataType.TypeCharArray:
                case Browse.V1.Common.DataType.TypeErrorStatus:
                case Browse.V1.Common.DataType.TypeEnum:
                case Browse.V1.Common.DataType.TypeDateTimeSpan:
                case Browse.V1.Common.DataType.TypeDiagnosticInfo:
                case Browse.V1.Common.DataType.TypeCellArrayind:
                case Browse.V1.Common.DataType.TypeCellArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectField:
                case Browse.V1.Common.DataType.TypeIndirectArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectArrayind:
                case Browse.V1.Common.DataType.TypeIndirectCell:
                case Browse.V1.Common.DataType.TypeIndirectCellArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectCellArrayind:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRef:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRefArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRefArrayind:
                case Browse.V1.Common.DataType.TypeIndirectArrayint32ElementRefNoSpacingArray:
                case Browse.V1.Common.DataType.TypeIndirectRefArrayElementRef:
                case Browse.V1.Common.DataType.TypeLocaleIDArray:
                case Browse.V1.Common.DataType.TypeUnknown:
                    {
                        break;
                    }
            }
            if (val != null)
            {
                Int64[] arr = new Int64[val.Length];

                for (int i = 0; i < arr.Length; i++)
                {
                    try
                    {
                        arr[i] = (Int64)Convert.ChangeType(val.GetValue(i), typeof(Int64));
                    }
                    catch (InvalidCastException)
                    {
                        return val;
                    }
                    catch (FormatException)
                    {
                        return val;
                    }
                    catch (OverflowException)
                    {
                        return val;
                    }
                }

                return arr;
            }
            return val;
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt64Array()
        {
            System.Array val = null;

            Browse.V1.Common.DataType dataType = GetVariantType();

            switch (dataType)
            {
                case Browse.V1.Common.DataType.TypeBool:
                case Browse.V1.Common.DataType.TypeBoolArray:
                    {
                        val = (bool[])GetAsBoolArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDuration:
                case Browse.V1.Common.DataType.TypeDurationArray:
                    {
                        val = (TimeSpan[])GetAsDurationArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeByte:
                case Browse.V1.Common.DataType.TypeByteString:
                case Browse.V1.Common.DataType.TypeByteArray:
                case Browse.V1.Common.DataType.TypeByteStringArray:
                    {
                        val = (byte[])GetAsByteArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeSByte:
                case Browse.V1.Common.DataType.TypeSByteArray:
                    {
                        val = (sbyte[])GetAsSByteArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt16:
                case Browse.V1.Common.DataType.TypeInt16Array:
                    {
                        val = (Int16[])GetAsInt16Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt16:
                case Browse.V1.Common.DataType.TypeUInt16Array:
                    {
                        val = (UInt16[])GetAsUInt16Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt32:
                case Browse.V1.Common.DataType.TypeInt32Array:
                    {
                        val = (Int32[])GetAsInt32Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt32:
                case Browse.V1.Common.DataType.TypeUInt32Array:
                    {
                        val = (UInt32[])GetAsUInt32Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeInt64:
                case Browse.V1.Common.DataType.TypeInt64Array:
                    {
                        val = (Int64[])GetAsInt64Array();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeUInt64:
                case Browse.V1.Common.DataType.TypeUInt64Array:
                    {
                        if (Value.Payload.Count() >= 8)
                        {
                            // Calculate number of ulong
                            var count = Value.Length / 8;
                            var uint64Array = new UInt64[count];
                            var start = 0;
                            var index = 0;

                            while (start < Value.Length)
                            {
                                uint64Array[index] = BitConverter.ToUInt64(Value.Payload, start);
                                start += 8;
                                index++;
                            }

                            return uint64Array;
                        }
                        break;
                    }

                case Browse.V1.Common.DataType.TypeFloat:
                case Browse.V1.Common.DataType.TypeFloatArray:
                    {
                        val = (float[])GetAsFloatArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDouble:
                case Browse.V1.Common.DataType.TypeDoubleArray:
                    {
                        val = (double[])GetAsDoubleArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeString:
                case Browse.V1.Common.DataType.TypeLocalizedText:
                case Browse.V1.Common.DataType.TypeStringArray:
                case Browse.V1.Common.DataType.TypeLocalizedTextArray:
                    {
                        val = (string[])GetAsStringArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeDateTime:
                case Browse.V1.Common.DataType.TypeDateTimeArray:
                    {
                        val = (DateTime[])GetAsDateTimeArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeGuid:
                case Browse.V1.Common.DataType.TypeGuidArray:
                    {
                        val = (Guid[])GetAsGuidArray();
                        break;
                    }

                case Browse.V1.Common.DataType.TypeChar:
                case Browse.V1.Common.DataType.TypeLocaleID:
                case Browse.V1.Common.DataType.TypeCharArray:
                case Browse.V1.Common.DataType.TypeErrorStatus:
                case Browse.V1.Common.DataType.TypeEnum:
                case Browse.V1.Common.DataType.TypeDateTimeSpan:
                case Browse.V1.Common.DataType.TypeDiagnosticInfo:
                case Browse.V1.Common.DataType.TypeCellArrayind:
                case Browse.V1.Common.DataType.TypeCellArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectField:
                case Browse.V1.Common.DataType.TypeIndirectArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectArrayind:
                case Browse.V1.Common.DataType.TypeIndirectCell:
                case Browse.V1.Common.DataType.TypeIndirectCellArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectCellArrayind:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRef:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRefArrayint32:
                case Browse.V1.Common.DataType.TypeIndirectCellAntennaRefArrayind:
                case Browse.V1.Common.DataType.TypeIndirectArrayint32ElementRefNoSpacingArray:
                case Browse.V1.Common.DataType.TypeIndirectRefArrayElementRef:
                case Browse.V1.Common.DataType.TypeLocaleIDArray:
                case Browse.V1.Common.DataType.TypeUnknown:
                    {
                        break;
                    }

            }

            if (val != null)
            {
                UInt64[] arr = new UInt64[val.Length];

                for (int i = 0; i < arr.Length; i++)
                {
                    try
                    {
                        arr[i] = (UInt64)Convert.ChangeType(val.GetValue(i), typeof(UInt64));
                    }
                    catch (InvalidCastException)
                    {
                        return val;
                    }
                    catch (FormatException)
                    {
                        return val;
                    }
                    catch (OverflowException)
                    {
                        return val;
                    }
                }

                return arr;
            }
            return val;
        }
    }
}
