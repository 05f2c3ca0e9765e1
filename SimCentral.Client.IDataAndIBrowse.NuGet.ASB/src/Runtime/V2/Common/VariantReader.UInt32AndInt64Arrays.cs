using System;
using System.Linq;
using System.Runtime.InteropServices;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    /// <summary>
    /// This class provides some basic casting methods for the IVariant.
    /// </summary>
    public partial class VariantReader
    {
        /// <summary>
        /// Try to cast or convert the value to an array of UInt32 values.
        /// </summary>
        /// <returns> The value as an array of UInt32 values.</returns>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsUInt32Array()
        {
            Array arrayValue = null;

            Browse.V1.Common.DataType type = this.GetVariantType();
            switch (type)
            {
                case Browse.V1.Common.DataType.TypeBool:
                case Browse.V1.Common.DataType.TypeBoolArray:
                    arrayValue = (bool[])this.GetAsBoolArray();
                    break;
                case Browse.V1.Common.DataType.TypeByte:
                case Browse.V1.Common.DataType.TypeByteString:
                case Browse.V1.Common.DataType.TypeByteArray:
                case Browse.V1.Common.DataType.TypeByteStringArray:
                    arrayValue = (byte[])this.GetAsByteArray();
                    break;
                case Browse.V1.Common.DataType.TypeSByte:
                case Browse.V1.Common.DataType.TypeSByteArray:
                    arrayValue = (sbyte[])this.GetAsSByteArray();
                    break;
                case Browse.V1.Common.DataType.TypeInt16:
                case Browse.V1.Common.DataType.TypeInt16Array:
                    arrayValue = (short[])this.GetAsInt16Array();
                    break;
                case Browse.V1.Common.DataType.TypeUInt16:
                case Browse.V1.Common.DataType.TypeUInt16Array:
                    arrayValue = (ushort[])this.GetAsUInt16Array();
                    break;
                case Browse.V1.Common.DataType.TypeInt32:
                case Browse.V1.Common.DataType.TypeInt32Array:
                    arrayValue = (int[])this.GetAsInt32Array();
                    break;
                case Browse.V1.Common.DataType.TypeUInt32:
                case Browse.V1.Common.DataType.TypeUInt32Array:
                    // The UInt32 values are decoded from the payload, 4 bytes per item
                    if (this.Value.Payload.Count() >= 4)
                    {
                        int length = this.Value.Length / 4;
                        uint[] retVal = new uint[length];
                        int index = 0;
                        int counter = 0;
                        while (index < this.Value.Length)
                        {
                            retVal[counter] = BitConverter.ToUInt32(this.Value.Payload, index);
                            index += 4;
                            counter++;
                        }

                        arrayValue = retVal;
                    }

                    break;
                case Browse.V1.Common.DataType.TypeInt64:
                case Browse.V1.Common.DataType.TypeInt64Array:
                    arrayValue = (long[])this.GetAsInt64Array();
                    break;
                case Browse.V1.Common.DataType.TypeUInt64:
                case Browse.V1.Common.DataType.TypeUInt64Array:
                    arrayValue = (ulong[])this.GetAsUInt64Array();
                    break;
                case Browse.V1.Common.DataType.TypeFloat:
                case Browse.V1.Common.DataType.TypeFloatArray:
                    arrayValue = (float[])this.GetAsFloatArray();
                    break;
                case Browse.V1.Common.DataType.TypeDouble:
                case Browse.V1.Common.DataType.TypeDoubleArray:
                    arrayValue = (double[])this.GetAsDoubleArray();
                    break;
                case Browse.V1.Common.DataType.TypeString:
                case Browse.V1.Common.DataType.TypeLocalizedText:
                case Browse.V1.Common.DataType.TypeStringArray:
                case Browse.V1.Common.DataType.TypeLocalizedTextArray:
                    arrayValue = (string[])this.GetAsStringArray();
                    break;
                case Browse.V1.Common.DataType.TypeDateTime:
                case Browse.V1.Common.DataType.TypeDateTimeArray:
                    arrayValue = (DateTime[])this.GetAsDateTimeArray();
                    break;
                case Browse.V1.Common.DataType.TypeGuid:
                case Browse.V1.Common.DataType.TypeGuidArray:
                    arrayValue = (Guid[])this.GetAsGuidArray();
                    break;
                case Browse.V1.Common.DataType.TypeDuration:
                case Browse.V1.Common.DataType.TypeDurationArray:
                    arrayValue = (TimeSpan[])this.GetAsDurationArray();
                    break;
                case Browse.V1.Common.DataType.TypeErrorStatus:
                case Browse.V1.Common.DataType.TypeEnum:
                case Browse.V1.Common.DataType.TypeUnknown:
                case Browse.V1.Common.DataType.TypeLocaleID:
                case Browse.V1.Common.DataType.TypeChar:
                case Browse.V1.Common.DataType.TypeCharArray:
                case Browse.V1.Common.DataType.TypeLocaleIDArray:
                    break;
            }

            if (arrayValue != null)
            {
                uint[] retVal = new uint[arrayValue.Length];
                for (int i = 0; i < retVal.Length; i++)
                {
                    try
                    {
                        retVal[i] = (uint)Convert.ChangeType(arrayValue.GetValue(i), typeof(uint));
                    }
                    catch (InvalidCastException ice)
                    {
                        return arrayValue;
                    }
                    catch (FormatException fe)
                    {
                        return arrayValue;
                    }
                    catch (OverflowException oe)
                    {
                        return arrayValue;
                    }
                }

                return retVal;
            }

            return arrayValue;
        }

        /// <summary>
        /// Try to cast or convert the value to an array of Int64 values.
        /// </summary>
        /// <returns> The value as an array of Int64 values.</returns>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        public object GetAsInt64Array()
        {
            Array arrayValue = null;

            Browse.V1.Common.DataType type = this.GetVariantType();
            switch (type)
            {
                case Browse.V1.Common.DataType.TypeBool:
                case Browse.V1.Common.DataType.TypeBoolArray:
                    arrayValue = (bool[])this.GetAsBoolArray();
                    break;
                case Browse.V1.Common.DataType.TypeByte:
                case Browse.V1.Common.DataType.TypeByteString:
                case Browse.V1.Common.DataType.TypeByteArray:
                case Browse.V1.Common.DataType.TypeByteStringArray:
                    arrayValue = (byte[])this.GetAsByteArray();
                    break;
                case Browse.V1.Common.DataType.TypeSByte:
                case Browse.V1.Common.DataType.TypeSByteArray:
                    arrayValue = (sbyte[])this.GetAsSByteArray();
                    break;
                case Browse.V1.Common.DataType.TypeInt16:
                case Browse.V1.Common.DataType.TypeInt16Array:
                    arrayValue = (short[])this.GetAsInt16Array();
                    break;
                case Browse.V1.Common.DataType.TypeUInt16:
                case Browse.V1.Common.DataType.TypeUInt16Array:
                    arrayValue = (ushort[])this.GetAsUInt16Array();
                    break;
                case Browse.V1.Common.DataType.TypeInt32:
                case Browse.V1.Common.DataType.TypeInt32Array:
                    arrayValue = (int[])this.GetAsInt32Array();
                    break;
                case Browse.V1.Common.DataType.TypeUInt32:
                case Browse.V1.Common.DataType.TypeUInt32Array:
                    arrayValue = (uint[])this.GetAsUInt32Array();
                    break;
                case Browse.V1.Common.DataType.TypeInt64:
                case Browse.V1.Common.DataType.TypeDuration:
                case Browse.V1.Common.DataType.TypeInt64Array:
                case Browse.V1.Common.DataType.TypeDurationArray:
                    // The Int64 values are decoded from the payload, 8 bytes per item
                    if (this.Value.Payload.Count() >= 8)
                    {
                        int length = this.Value.Length / 8;
                        long[] retVal = new long[length];
                        int index = 0;
                        int counter = 0;
                        while (index < this.Value.Length)
                        {
                            retVal[counter] = BitConverter.ToInt64(this.Value.Payload, index);
                            index += 8;
                            counter++;
                        }

                        return retVal;
                    }

                    break;
                case Browse.V1.Common.DataType.TypeUInt64:
                case Browse.V1.Common.DataType.TypeUInt64Array:
                    arrayValue = (ulong[])this.GetAsUInt64Array();
                    break;
                case Browse.V1.Common.DataType.TypeFloat:
                case Browse.V1.Common.DataType.TypeFloatArray:
                    arrayValue = (float[])this.GetAsFloatArray();
                    break;
                case Browse.V1.Common.DataType.TypeDouble:
                case Browse.V1.Common.DataType.TypeDoubleArray:
                    arrayValue = (double[])this.GetAsDoubleArray();
                    break;
                case Browse.V1.Common.DataType.TypeString:
                case Browse.V1.Common.DataType.TypeLocalizedText:
                case Browse.V1.Common.DataType.TypeStringArray:
                case Browse.V1.Common.DataType.TypeLocalizedTextArray:
                    arrayValue = (string[])this.GetAsStringArray();
                    break;
                case Browse.V1.Common.DataType.TypeDateTime:
                case Browse.V1.Common.DataType.TypeDateTimeArray:
                    arrayValue = (DateTime[])this.GetAsDateTimeArray();
                    break;
                case Browse.V1.Common.DataType.TypeGuid:
                case Browse.V1.Common.DataType.TypeGuidArray:
                    arrayValue = (Guid[])this.GetAsGuidArray();
                    break;
                case Browse.V1.Common.DataType.TypeErrorStatus:
                case Browse.V1.Common.DataType.TypeEnum:
                case Browse.V1.Common.DataType.TypeUnknown:
                case Browse.V1.Common.DataType.TypeLocaleID:
                case Browse.V1.Common.DataType.TypeChar:
                case Browse.V1.Common.DataType.TypeCharArray:
                case Browse.V1.Common.DataType.TypeLocaleIDArray:
                    break;
            }

            if (arrayValue != null)
            {
                long[] retVal = new long[arrayValue.Length];
                for (int i = 0; i < retVal.Length; i++)
                {
                    try
                    {
                        retVal[i] = (long)Convert.ChangeType(arrayValue.GetValue(i), typeof(long));
                    }
                    catch (InvalidCastException ice)
                    {
                        return arrayValue;
                    }
                    catch (FormatException fe)
                    {
                        return arrayValue;
                    }
                    catch (OverflowException oe)
                    {
                        return arrayValue;
                    }
                }

                return retVal;
            }

            return arrayValue;
        }
    }
}
