using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    /// <summary>
    /// Variant Factory
    /// </summary>
    public static class VariantFactory
    {
        /// <summary>
        /// Parse Booleant Value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(bool value)
        {
            var retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeBool);
            retVal.Length = sizeof(bool);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }

        /// <summary>
        /// Parse SByte Value    
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(sbyte value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeSByte);
            retVal.Length = sizeof(sbyte);
            retVal.Payload = new byte[1];
            retVal.Payload[0] = (byte)value;
            return retVal;
        }

        /// <summary>
        /// Parse Byte value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(byte value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeByte);
            retVal.Length = sizeof(byte);
            retVal.Payload = new byte[1];
            retVal.Payload[0] = value;
            return retVal;
        }
        /// <summary>
        /// Parse UInt16 value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(ushort value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16);
            retVal.Length = sizeof(ushort);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }

        /// <summary>
        /// Parse UInt32 Value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(uint value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32);
            retVal.Length = sizeof(uint);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }

        /// <summary>
        /// Parse UInt64 Value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(ulong value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64);
            retVal.Length = sizeof(ulong);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }
        /// <summary>
        /// Parse Short value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(short value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16);
            retVal.Length = sizeof(short);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }

        /// <summary>
        /// Parse Int value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(int value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32);
            retVal.Length = sizeof(int);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }

        /// <summary>
        /// Parse Long value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(long value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64);
            retVal.Length = sizeof(long);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }
        /// <summary>
        /// Parse Long value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValueAsDuration(long value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDuration);
            retVal.Length = sizeof(long);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }

        /// <summary>
        /// Updates Long value array to Duration Array
        /// </summary>
        /// <param name="value">Variant Value array</param>
        /// <returns></returns>
        public static Variant MakeVariantValueAsDurationArray(long[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                retVal = MakeVariantValue(value);
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDurationArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDurationArray);
            }

            return retVal;
        }

        /// <summary>
        /// Parse Float value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(float value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeFloat);
            retVal.Length = sizeof(float);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }

        /// <summary>
        /// Parse Double value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(double value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDouble);
            retVal.Length = sizeof(double);
            retVal.Payload = BitConverter.GetBytes(value);
            return retVal;
        }
        /// <summary>
        /// Parse String value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(String value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeString);
            retVal.Payload = System.Text.Encoding.Unicode.GetBytes(value);
            retVal.Length = retVal.Payload.Length;
            return retVal;
        }

        /// <summary>
        /// Parse DateTime value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(DateTime value)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTime);
            retVal.Length = 8;
            retVal.Payload = BitConverter.GetBytes(value.ToFileTimeUtc());
            return retVal;
        }

        /// <summary>
        /// Parse Guid value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(Guid value)
        {
            Variant retVal = MakeVariantValue(value.ToString());
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeGuid);
            return retVal;
        }

        /// <summary>
        /// Parse Long value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(long value, bool bStatus)
        {
            Variant retVal = new Variant();
            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeLocalizedText);
            using (MemoryStream memStr = new MemoryStream())
            {
                StreamWriter sw = new StreamWriter(memStr);
                sw.Write(value);
                sw.Flush();
                retVal.Payload = memStr.ToArray();
                retVal.Length = retVal.Payload.Length;
            }
            return retVal;
        }

        public static Variant MakeVariantValue(CustomEnum customEnum)
        {
            if (customEnum == null)
            {
                throw new ArgumentNullException(nameof(customEnum));
            }

            var retVal = new Variant();

            short ordinal = customEnum.ordinal;
            string ordinalValue = customEnum.OrdinalValue;

            retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeEnum);

            List<byte> newPayload = new List<byte>();
            newPayload.AddRange(BitConverter.GetBytes(Convert.ToInt16(ordinal)));
            newPayload.AddRange(BitConverter.GetBytes(Convert.ToUInt32(ordinalValue.Length)));
            newPayload.AddRange(Encoding.Unicode.GetBytes(ordinalValue));

            retVal.Length = 6 + ordinalValue.Length * 2;
            retVal.Payload = newPayload.ToArray();
            return retVal;
        }

        /// <summary>
        /// Parse Int32 array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(int[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(int)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
            }
            return retVal;
        }
        /// <summary>
        /// Parse UInt32 Value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(uint[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(uint)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
            }

            return retVal;
        }
        /// <summary>
        /// Parse Int64 array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(long[] value)
        {
            Variant retVal = new Variant();

            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(long)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
            }

            return retVal;
        }
        /// <summary>
        /// Parse UInt64 Value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(ulong[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(ulong)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
            }

            return retVal;
        }
        /// <summary>
        /// Parse Float array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(float[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(float)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
            }

            return retVal;
        }

        /// <summary>
        /// Parse Double array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(double[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(double)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
            }

            return retVal;
        }

        /// <summary>
        /// Parse Signed short array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(short[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(short)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
            }

            return retVal;
        }
        /// <summary>
        /// Parse UInt16 Value array
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(ushort[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(ushort)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
            }
            return retVal;
        }

        /// <summary>
        /// Parse Byte array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(byte[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                retVal.Length = value.Length;
                retVal.Payload = value;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
            }
            return retVal;
        }
        /// <summary>
        /// Parse SByte Value array
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(sbyte[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
            }
            return retVal;
        }

        /// <summary>
        /// Parse Boolean array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(bool[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
            }
            return retVal;
        }

        /// <summary>
        /// Parse DateTime array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(DateTime[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                long[] payload = new long[value.Length];

                // concert DateTime to long.
                for (int index = 0; index < value.Length; index++)
                {
                    payload[index] = value[index].ToFileTimeUtc();
                }

                retVal = MakeVariantValue(payload);
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
            }
            return retVal;
        }
        /// <summary>
        /// Parse Char array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(char[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length * sizeof(char)];
                System.Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeCharArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeCharArray);
            }
            return retVal;
        }

        /// <summary>
        /// Parse String array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(String[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                int arrayByteLength = 0;

                for (int index = 0; index < value.Length; index++)
                {
                    byte[] valueByte = System.Text.Encoding.Unicode.GetBytes(value[index]);
                    arrayByteLength += valueByte.Length;
                    arrayByteLength += sizeof(int);
                }
                byte[] payload = new byte[arrayByteLength];
                int payloadIndex = 0;
                for (int index = 0; index < value.Length; index++)
                {
                    byte[] valueByte = System.Text.Encoding.Unicode.GetBytes(value[index]);
                    byte[] lengthByte = System.BitConverter.GetBytes(valueByte.Length);
                    for (int loop = 0; loop < lengthByte.Length; loop++)
                    {
                        payload[payloadIndex++] = lengthByte[loop];
                    }
                    for (int loop = 0; loop < valueByte.Length; loop++)
                    {
                        payload[payloadIndex++] = valueByte[loop];
                    }
                }
                retVal.Length = payload.Length;
                retVal.Payload = payload;
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
            }
            return retVal;
        }

        /// <summary>
        /// Parse Guid Array value
        /// </summary>
        /// <param name="value">Variant Value</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(Guid[] value)
        {
            Variant retVal = new Variant();
            if (value != null && value.Length > 0)
            {
                string[] payload = new string[value.Length];

                // convert Guid to string.
                for (int index = 0; index < value.Length; index++)
                {
                    payload[index] = value[index].ToString();
                }

                retVal = MakeVariantValue(payload);
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
            }
            else
            {
                retVal.Length = 0;
                retVal.Payload = Array.Empty<byte>();
                retVal.Type = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
            }
            return retVal;
        }

        /// <summary>
        /// Updates CustomEnum Array to Variant
        /// </summary>
        /// <param name="customEnum">CustomEnum array</param>
        /// <returns></returns>
        public static Variant MakeVariantValue(CustomEnum[] customEnum)
        {
            Variant returnValue = new Variant();
            if (customEnum != null && customEnum.Length > 0)
            {
                int payloadLength = 0;
                List<byte> newPayload = new List<byte>();
                for (int i = 0; i < customEnum.Length; i++)
                {
                    short ordinal = customEnum[i].ordinal;
                    string ordinalValue = customEnum[i].OrdinalValue;

                    payloadLength += 6 + ordinalValue.Length * 2;

                    newPayload.AddRange(BitConverter.GetBytes(Convert.ToInt16(ordinal)));
                    newPayload.AddRange(BitConverter.GetBytes(Convert.ToUInt32(ordinalValue.Length)));
                    newPayload.AddRange(Encoding.Unicode.GetBytes(ordinalValue));
                }

                returnValue.Length = payloadLength;
                returnValue.Payload = newPayload.ToArray();
                returnValue.Type = EnumFactory.DataTypeToInt(DataType.TypeEnumArray);
            }
            else
            {
                returnValue.Length = 0;
                returnValue.Payload = Array.Empty<byte>();
                returnValue.Type = EnumFactory.DataTypeToInt(DataType.TypeEnumArray);
            }

            return returnValue;
        }

        /// <summary>
        /// Parse an arbitrary dimension array of values from .Net to a Variant using the BinaryEncoding
        /// rules defined in OPC UA Part 6.  While we can use this to "Encode" any value, we are really only
        /// interested in the case where we get an Array type.  This is because there is a Non-Array Variant 
        /// Parser that avoids as much of the Value Type inspection that this method needs to do
        /// </summary>
        /// <param name="valueArray">An array of .Net system values</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantArray(System.Array valueArray)
        {
            if (valueArray == null)
            {
                throw new System.ArgumentNullException(nameof(valueArray));
            }

            Variant retVal = new Variant();

            System.Type valueArrayType = valueArray.GetType();
            System.Type valueArrayElementType = null;

            int VariantElementSize = 0;          // The size of each element in the array

            // determine if the array has an element type (this will be true for all instances we deal with)
            if (valueArrayType.HasElementType)
            {
                valueArrayElementType = valueArrayType.GetElementType();

                ushort VariantElementType = 0;           // VariantType
                CalculateTypeAndSize(valueArrayElementType, out VariantElementType, out VariantElementSize);

                retVal.Type = VariantElementType;
            }

            // Calculate the size of the Array Header
            uint ArrayRank = (uint)valueArrayType.GetArrayRank();
            int packedArrayLength = sizeof(uint) + (VariantElementSize > 0 ? valueArray.Length * VariantElementSize : valueArray.Cast<object>().Sum(e => PackArrayElement(e).Length)) + ((int)(ArrayRank * sizeof(uint)));
            byte[] packedArray = new byte[packedArrayLength];
            int packedArrayIndex = 0;

            // Add the Array Rank to the packedArray
            byte[] Rank = BitConverter.GetBytes((uint)ArrayRank);
            Rank.CopyTo(packedArray, packedArrayIndex);
            packedArrayIndex += Rank.Length;

            // Add the dimensions to the packedArray
            int[] dimensionIndices = new int[ArrayRank];
            for (int i = 0; i < dimensionIndices.Length; i++)
            {
                byte[] Dim = BitConverter.GetBytes((uint)valueArray.GetLength(i));
                Dim.CopyTo(packedArray, packedArrayIndex);
                packedArrayIndex += Dim.Length;
                dimensionIndices[i] = 0;
            }

            // call the recursive method to do the work of packing the array
            PackArray(packedArray, ref packedArrayIndex, valueArray, dimensionIndices, 0);

            // set the payload
            retVal.Payload = packedArray;
            retVal.Length = retVal.Payload.Length;

            return retVal;
        }

        /// <summary>
        /// Calculate the Type and Size of the given Element type
        /// </summary>
        /// <param name="valueArrayElementType">The Element Type of an Array</param>
        /// <param name="VariantElementType">The OPC UA Binary Type the given element should serialize to</param>
        /// <param name="VariantElementSize">The OPC UA Binary Size the given element should serialize to</param>
        /// <remarks>This method is "Manually Coded" please "Avoid Code Metrics" when using this method</remarks>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        private static void CalculateTypeAndSize(System.Type valueArrayElementType, out ushort VariantElementType, out int VariantElementSize)
        {
            // determine the VariantType and VariantElementSize of the array
            if (valueArrayElementType == typeof(bool))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
                VariantElementSize = sizeof(bool);
            }
            else if (valueArrayElementType == typeof(sbyte))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
                VariantElementSize = sizeof(sbyte);
            }
            else if (valueArrayElementType == typeof(byte))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
                VariantElementSize = sizeof(byte);
            }
            else if (valueArrayElementType == typeof(ushort))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
                VariantElementSize = sizeof(ushort);
            }
            else if (valueArrayElementType == typeof(uint))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
                VariantElementSize = sizeof(uint);
            }
            else if (valueArrayElementType == typeof(ulong))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
                VariantElementSize = sizeof(ulong);
            }
            else if (valueArrayElementType == typeof(short))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
                VariantElementSize = sizeof(short);
            }
            else if (valueArrayElementType == typeof(int))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
                VariantElementSize = sizeof(int);
            }
            else if (valueArrayElementType == typeof(long))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
                VariantElementSize = sizeof(long);
            }
            else if (valueArrayElementType == typeof(float))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
                VariantElementSize = sizeof(float);
            }
            else if (valueArrayElementType == typeof(double))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
                VariantElementSize = sizeof(double);
            }
            else if (valueArrayElementType == typeof(String))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
                VariantElementSize = 0;
            }
            else if (valueArrayElementType == typeof(DateTime))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
                VariantElementSize = sizeof(long);
            }
            else if (valueArrayElementType == typeof(Guid))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
                VariantElementSize = Guid.Empty.ToByteArray().Count();
            }
            else if (valueArrayElementType == typeof(byte[]))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeByteStringArray);
                VariantElementSize = 0;
            }
            else
            {
                VariantElementType = 0;
                VariantElementSize = 0;
            }
        }

        /// <summary>
        /// Recursively Pack the given Array into a Byte[]
        /// </summary>
        /// <param name="Payload">Byte[] to Pack the Array Values into</param>
        /// <param name="PayloadIndex">The current index into Payload</param>
        /// <param name="valueArray">The array we are trying to Pack into a Byte[] (Payload)</param>
        /// <param name="DimensionIndices">Inteernal Use, an array to keep track of the dimension indices in valueArray</param>
        /// <param name="Dimension">Internal Use, the current dimension of valueArray we are parsing</param>
        private static void PackArray(byte[] Payload, ref int PayloadIndex, System.Array valueArray, int[] DimensionIndices, int Dimension)
        {
            if (Dimension == DimensionIndices.Length - 1)
            {
                for (int i = 0; i < valueArray.GetLength(Dimension); i++)
                {
                    DimensionIndices[Dimension] = i;
                    byte[] ValueBytes = PackArrayElement(valueArray.GetValue(DimensionIndices));
                    ValueBytes.CopyTo(Payload, PayloadIndex);
                    PayloadIndex += ValueBytes.Length;
                }
            }
            else
            {
                for (int i = 0; i < valueArray.GetLength(Dimension); i++)
                {
                    DimensionIndices[Dimension] = i;
                    PackArray(Payload, ref PayloadIndex, valueArray, DimensionIndices, Dimension + 1);
                }
            }
        }

        /// <summary>
        /// Take the given element and return the byte array representation of it (based on the OPC UA Binary Type)
        /// </summary>
        /// <param name="element">The element we want to convert to a Byte Array for Packing</param>
        /// <returns>Byte Array containing the element</returns>
        /// <remarks>This method is "Manually Coded" please "Avoid Code Metrics" when using this method</remarks>
        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        private static byte[] PackArrayElement(object element)
        {
            if (element == null)
            {
                return new byte[0];
            }

            // Try to resolve the Element to an actual type
            if (element.GetType() == typeof(bool))
            {
                return BitConverter.GetBytes((bool)element);
            }
            else if (element.GetType() == typeof(sbyte))
            {
                return new byte[] { unchecked((byte)(sbyte)element) };
            }
            else if (element.GetType() == typeof(byte))
            {
                return new byte[] { (byte)element };
            }
            else if (element.GetType() == typeof(ushort))
            {
                return BitConverter.GetBytes((ushort)element);
            }
            else if (element.GetType() == typeof(uint))
            {
                return BitConverter.GetBytes((uint)element);
            }
            else if (element.GetType() == typeof(ulong))
            {
                return BitConverter.GetBytes((ulong)element);
            }
            else if (element.GetType() == typeof(short))
            {
                return BitConverter.GetBytes((short)element);
            }
            else if (element.GetType() == typeof(int))
            {
                return BitConverter.GetBytes((int)element);
            }
            else if (element.GetType() == typeof(long))
            {
                return BitConverter.GetBytes((long)element);
            }
            else if (element.GetType() == typeof(float))
            {
                return BitConverter.GetBytes((float)element);
            }
            else if (element.GetType() == typeof(double))
            {
                return BitConverter.GetBytes((double)element);
            }
            else if (element.GetType() == typeof(String))
            {
                return Encoding.Unicode.GetBytes((String)element);
            }
            else if (element.GetType() == typeof(DateTime))
            {
                long lValue = ((DateTime)element).ToFileTimeUtc();
                return BitConverter.GetBytes(lValue);
            }
            else if (element.GetType() == typeof(Guid))
            {
                return ((Guid)element).ToByteArray();
            }
            else if (element.GetType() == typeof(byte[]))
            {
                return (byte[])element;
            }

            // Unresolved Types translate to 'Empty'
            return new byte[0];
        }
    }
}
