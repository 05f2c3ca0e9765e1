using System;
using System.Linq;
using System.CodeDom.Compiler;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsByteArray()
        {
            Array returnValue = null;
            DataType x = GetVariantType();
            switch (x)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray: {
                        returnValue = (bool[])GetAsBoolArray();
                        break;
                    }
                case DataType.TypeDuration:
                case DataType.TypeDurationArray: {
                        returnValue = (TimeSpan[])GetAsDurationArray();
                        break;
                    }
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray: {
                        if (Value.Payload.Count() >= 1)
                        {
                            return Value.Payload;
                        }
                        break;
                    }
                case DataType.TypeSByte:
                case DataType.TypeSByteArray: {
                        returnValue = (sbyte[])GetAsSByteArray();
                        break;
                    }
                case DataType.TypeInt16:
                case DataType.TypeInt16Array: {
                        returnValue = (short[])GetAsInt16Array();
                        break;
                    }
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array: {
                        returnValue = (ushort[])GetAsUInt16Array();
                        break;
                    }
                case DataType.TypeInt32:
                case DataType.TypeInt32Array: {
                        returnValue = (int[])GetAsInt32Array();
                        break;
                    }
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array: {
                        returnValue = (uint[])GetAsUInt32Array();
                        break;
                    }
                case DataType.TypeInt64:
                case DataType.TypeInt64Array: {
                        returnValue = (long[])GetAsInt64Array();
                        break;
                    }
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array: {
                        returnValue = (ulong[])GetAsUInt64Array();
                        break;
                    }
                case DataType.TypeFloat:
                case DataType.TypeFloatArray: {
                        returnValue = (float[])GetAsFloatArray();
                        break;
                    }
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray: {
                        returnValue = (double[])GetAsDoubleArray();
                        break;
                    }
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray: {
                        returnValue = (string[])GetAsStringArray();
                        break;
                    }
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray: {
                        returnValue = (DateTime[])GetAsDateTimeArray();
                        break;
                    }
                case DataType.TypeGuid:
                case DataType.TypeGuidArray: {
                        returnValue = (Guid[])GetAsGuidArray();
                        break;
                    }
                case DataType.TypeChar:
                case DataType.TypeLocaleID:
                case DataType.TypeErrorStatus:
                case DataType.TypeEnum:
                case DataType.TypeCharArray:
                case DataType.TypeLocaleIDArray:
                case DataType.TypeUnknown: {
                        break;
                    }
            }

            if (returnValue != null)
            {
                byte[] output = new byte[returnValue.Length];
                for (int i = 0; i < output.Length; i++)
                {
                    try
                    {
                        output[i] = (byte)Convert.ChangeType(returnValue.GetValue(i), typeof(byte));
                    }
                    catch (InvalidCastException)
                    {
                        return returnValue;
                    }
                    catch (FormatException)
                    {
                        return returnValue;
                    }
                    catch (OverflowException)
                    {
                        return returnValue;
                    }
                }

                return output;
            }

            return returnValue;
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public char[] GetAsCharArray()
        {
            if (Value.Payload.Count() >= 2)
            {
                int length = Value.Length / 2;
                char[] output = new char[length];

                int index = 0;
                int newIndex = 0;
                while (index < Value.Length)
                {
                    output[newIndex] = BitConverter.ToChar(Value.Payload, index);
                    index += 2;
                    newIndex++;
                }

                return output;
            }

            return new char[0];
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsInt16Array()
        {
            Array returnValue = null;
            DataType x = GetVariantType();
            switch (x)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray: {
                        returnValue = (bool[])GetAsBoolArray();
                        break;
                    }
                case DataType.TypeDuration:
                case DataType.TypeDurationArray: {
                        returnValue = (TimeSpan[])GetAsDurationArray();
                        break;
                    }
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray: {
                        returnValue = (byte[])GetAsByteArray();
                        break;
                    }
                case DataType.TypeSByte:
                case DataType.TypeSByteArray: {
                        returnValue = (sbyte[])GetAsSByteArray();
                        break;
                    }
                case DataType.TypeInt16:
                case DataType.TypeInt16Array: {
                        if (Value.Payload.Count() >= 2)
                        {
                            int length = Value.Length / 2;
                            short[] output = new short[length];

                            int index = 0;
                            int newIndex = 0;
                            while (index < Value.Length)
                            {
                                output[newIndex] = BitConverter.ToInt16(Value.Payload, index);
                                index += 2;
                                newIndex++;
                            }

                            return output;
                        }
                        break;
                    }
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array: {
                        returnValue = (ushort[])GetAsUInt16Array();
                        break;
                    }
                case DataType.TypeInt32:
                case DataType.TypeInt32Array: {
                        returnValue = (int[])GetAsInt32Array();
                        break;
                    }
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array: {
                        returnValue = (uint[])GetAsUInt32Array();
                        break;
                    }
                case DataType.TypeInt64:
                case DataType.TypeInt64Array: {
                        returnValue = (long[])GetAsInt64Array();
                        break;
                    }
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array: {
                        returnValue = (ulong[])GetAsUInt64Array();
                        break;
                    }
                case DataType.TypeFloat:
                case DataType.TypeFloatArray: {
                        returnValue = (float[])GetAsFloatArray();
                        break;
                    }
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray: {
                        returnValue = (double[])GetAsDoubleArray();
                        break;
                    }
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray: {
                        returnValue = (string[])GetAsStringArray();
                        break;
                    }
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray: {
                        returnValue = (DateTime[])GetAsDateTimeArray();
                        break;
                    }
                case DataType.TypeGuid:
                case DataType.TypeGuidArray: {
                        returnValue = (Guid[])GetAsGuidArray();
                        break;
                    }
                case DataType.TypeChar:
                case DataType.TypeLocaleID:
                case DataType.TypeErrorStatus:
                case DataType.TypeEnum:
                case DataType.TypeCharArray:
                case DataType.TypeLocaleIDArray:
                case DataType.TypeUnknown: {
                        break;
                    }
            }

            if (returnValue != null)
            {
                short[] output = new short[returnValue.Length];
                for (int i = 0; i < output.Length; i++)
                {
                    try
                    {
                        output[i] = (short)Convert.ChangeType(returnValue.GetValue(i), typeof(short));
                    }
                    catch (InvalidCastException)
                    {
                        return returnValue;
                    }
                    catch (FormatException)
                    {
                        return returnValue;
                    }
                    catch (OverflowException)
                    {
                        return returnValue;
                    }
                }

                return output;
            }

            return returnValue;
        }

        [GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt16Array()
        {
            Array returnValue = null;
            DataType x = GetVariantType();
            switch (x)
            {
                case DataType.TypeBool:
                case DataType.TypeBoolArray: {
                        returnValue = (bool[])GetAsBoolArray();
                        break;
                    }
                case DataType.TypeDuration:
                case DataType.TypeDurationArray: {
                        returnValue = (TimeSpan[])GetAsDurationArray();
                        break;
                    }
                case DataType.TypeByte:
                case DataType.TypeByteString:
                case DataType.TypeByteArray:
                case DataType.TypeByteStringArray: {
                        returnValue = (byte[])GetAsByteArray();
                        break;
                    }
                case DataType.TypeSByte:
                case DataType.TypeSByteArray: {
                        returnValue = (sbyte[])GetAsSByteArray();
                        break;
                    }
                case DataType.TypeInt16:
                case DataType.TypeInt16Array: {
                        returnValue = (short[])GetAsInt16Array();
                        break;
                    }
                case DataType.TypeUInt16:
                case DataType.TypeUInt16Array: {
                        if (Value.Payload.Count() >= 2)
                        {
                            int length = Value.Length / 2;
                            ushort[] output = new ushort[length];

                            int index = 0;
                            int newIndex = 0;
                            while (index < Value.Length)
                            {
                                output[newIndex] = BitConverter.ToUInt16(Value.Payload, index);
                                index += 2;
                                newIndex++;
                            }

                            return output;
                        }
                        break;
                    }
                case DataType.TypeInt32:
                case DataType.TypeInt32Array: {
                        returnValue = (int[])GetAsInt32Array();
                        break;
                    }
                case DataType.TypeUInt32:
                case DataType.TypeUInt32Array: {
                        returnValue = (uint[])GetAsUInt32Array();
                        break;
                    }
                case DataType.TypeInt64:
                case DataType.TypeInt64Array: {
                        returnValue = (long[])GetAsInt64Array();
                        break;
                    }
                case DataType.TypeUInt64:
                case DataType.TypeUInt64Array: {
                        returnValue = (ulong[])GetAsUInt64Array();
                        break;
                    }
                case DataType.TypeFloat:
                case DataType.TypeFloatArray: {
                        returnValue = (float[])GetAsFloatArray();
                        break;
                    }
                case DataType.TypeDouble:
                case DataType.TypeDoubleArray: {
                        returnValue = (double[])GetAsDoubleArray();
                        break;
                    }
                case DataType.TypeString:
                case DataType.TypeLocalizedText:
                case DataType.TypeStringArray:
                case DataType.TypeLocalizedTextArray: {
                        returnValue = (string[])GetAsStringArray();
                        break;
                    }
                case DataType.TypeDateTime:
                case DataType.TypeDateTimeArray: {
                        returnValue = (DateTime[])GetAsDateTimeArray();
                        break;
                    }
                case DataType.TypeGuid:
                case DataType.TypeGuidArray: {
                        returnValue = (Guid[])GetAsGuidArray();
                        break;
                    }
                case DataType.TypeChar:
                case DataType.TypeLocaleID:
                case DataType.TypeErrorStatus:
                case DataType.TypeEnum:
                case DataType.TypeCharArray:
                case DataType.TypeLocaleIDArray:
                case DataType.TypeUnknown: {
                        break;
                    }
            }

            if (returnValue != null)
            {
                ushort[] output = new ushort[returnValue.Length];
                for (int i = 0; i < output.Length; i++)
                {
                    try
                    {
                        output[i] = (ushort)Convert.ChangeType(returnValue.GetValue(i), typeof(ushort));
                    }
                    catch (InvalidCastException)
                    {
                        return returnValue;
                    }
                    catch (FormatException)
                    {
                        return returnValue;
                    }
                    catch (OverflowException)
                    {
                        return returnValue;
                    }
                }

                return output;
            }

            return returnValue;
        }
    }
}
