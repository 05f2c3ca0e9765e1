using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common
{
    /// <summary>
    /// Factory class with methods to help make Variants from different base objects
    /// </summary>
    public static class VariantFactory
    {
        #region Single values

        public static Variant MakeVariantValue(bool value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeBool);
            payload.Length = 1;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(sbyte value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeSByte);
            payload.Length = 1;
            payload.Payload = new byte[1];
            payload.Payload[0] = (byte)value;
            return payload;
        }

        public static Variant MakeVariantValue(byte value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeByte);
            payload.Length = 1;
            payload.Payload = new byte[1];
            payload.Payload[0] = value;
            return payload;
        }

        public static Variant MakeVariantValue(ushort value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16);
            payload.Length = 2;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(uint value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32);
            payload.Length = 4;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(ulong value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64);
            payload.Length = 8;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(short value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16);
            payload.Length = 2;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(int value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32);
            payload.Length = 4;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(long value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64);
            payload.Length = 8;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValueAsDuration(long value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDuration);
            payload.Length = 8;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValueAsDurationArray(long[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDurationArray);
            }
            else
            {
                payload = MakeVariantValue(value);
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDurationArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(float value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeFloat);
            payload.Length = 4;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(double value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDouble);
            payload.Length = 8;
            payload.Payload = BitConverter.GetBytes(value);
            return payload;
        }

        public static Variant MakeVariantValue(string value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeString);

            payload.Payload = System.Text.Encoding.Unicode.GetBytes(value);
            payload.Length = payload.Payload.Length;

            return payload;
        }

        public static Variant MakeVariantValue(DateTime value)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTime);
            payload.Length = 8;
            payload.Payload = BitConverter.GetBytes(value.ToFileTimeUtc());
            return payload;
        }

        public static Variant MakeVariantValue(Guid value)
        {
            Variant payload = new Variant();
            string strValue = value.ToString();
            payload = MakeVariantValue(strValue);
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeGuid);
            return payload;
        }

        public static Variant MakeVariantValue(long value, bool bStatus)
        {
            Variant payload = new Variant();
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeLocalizedText);

            using (MemoryStream textStream = new MemoryStream())
            {
                StreamWriter writer = new StreamWriter(textStream);
                writer.Write(value);
                writer.Flush();
                payload.Payload = textStream.ToArray();
                payload.Length = payload.Payload.Length;
            }
            return payload;
        }

        /// <summary>
        /// Creates a <see cref="Variant"/> from a <see cref="CustomEnum"/> instance.
        /// </summary>
        /// <param name="customEnum">Instance of <see cref="CustomEnum"/>.</param>
        /// <returns>The number of ordinal and unicode string with length of the later.</returns>
        /// <exception cref="ArgumentNullException">Thrown when <paramref name="customEnum"/> is null.</exception>
        public static Variant MakeVariantValue(CustomEnum customEnum)
        {
            if (customEnum == null)
            {
                throw new ArgumentNullException(nameof(customEnum));
            }

            Variant payload = new Variant();
            short ordinalValue = customEnum.ordinal;
            string ordinalString = customEnum.OrdinalValue;
            payload.Type = EnumFactory.DataTypeToInt(DataType.TypeEnum);

            List<byte> enumBytes = new List<byte>();
            enumBytes.AddRange(BitConverter.GetBytes(Convert.ToInt16(ordinalValue)));

            enumBytes.AddRange(BitConverter.GetBytes(Convert.ToUInt32(ordinalString.Length)));
            enumBytes.AddRange(Encoding.Unicode.GetBytes(ordinalString));
            payload.Length = 2 + 4 + ordinalString.Length * 2; // ordinalValue+ordinalStringLength+ordinalString.Length
            payload.Payload = enumBytes.ToArray();
            return payload;
        }
        #endregion

        #region Array methods

        public static Variant MakeVariantValue(int[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
            }
            else
            {
                var b = new byte[value.Length * 4];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
            }
            return payload;
        }

        public static Variant MakeVariantValue(uint[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
            }
            else
            {
                var b = new byte[value.Length * 4];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
            }
            return payload;
        }

        public static Variant MakeVariantValue(long[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
            }
            else
            {
                var b = new byte[value.Length * 8];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
            }
            return payload;
        }

        public static Variant MakeVariantValue(ulong[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
            }
            else
            {
                var b = new byte[value.Length * 8];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
            }
            return payload;
        }

        public static Variant MakeVariantValue(float[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
            }
            else
            {
                var b = new byte[value.Length * 4];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(double[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
            }
            else
            {
                var b = new byte[value.Length * 8];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(short[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
            }
            else
            {
                var b = new byte[value.Length * 2];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
            }
            return payload;
        }

        public static Variant MakeVariantValue(ushort[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
            }
            else
            {
                var b = new byte[value.Length * 2];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
            }
            return payload;
        }

        public static Variant MakeVariantValue(byte[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
            }
            else
            {
                payload.Length = value.Length;
                payload.Payload = value;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(sbyte[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
            }
            else
            {
                var b = new byte[value.Length];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(bool[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
            }
            else
            {
                var b = new byte[value.Length];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(DateTime[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
            }
            else
            {
                long[] longValue = new long[value.Length];
                for (int index = 0; index < value.Length; index++)
                {
                    longValue[index] = value[index].ToFileTimeUtc();
                }
                payload = MakeVariantValue(longValue);
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(char[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeCharArray);
            }
            else
            {
                var b = new byte[value.Length * 2];
                Buffer.BlockCopy(value, 0, b, 0, b.Length);
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeCharArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(string[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
            }
            else
            {
                int valueCount = 0;
                byte[] strBytes;
                for (int index = 0; index < value.Length; index++)
                {
                    strBytes = System.Text.Encoding.Unicode.GetBytes(value[index]);
                    valueCount += strBytes.Length;
                    valueCount += 4;
                }
                byte[] b = new byte[valueCount];
                int valueIndex = 0, SequenceIndex = 0;
                while (valueIndex < value.Length)
                {
                    byte[] strBytes1 = System.Text.Encoding.Unicode.GetBytes(value[valueIndex]);
                    byte[] value1Length = BitConverter.GetBytes(strBytes1.Length);

                    for (int i = 0; i < value1Length.Length; i++) // Value Length
                        b[SequenceIndex++] = value1Length[i];

                    for (int j = 0; j < strBytes1.Length; j++) // Value
                        b[SequenceIndex++] = strBytes1[j];

                    valueIndex++;
                }
                payload.Length = b.Length;
                payload.Payload = b;
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(Guid[] value)
        {
            Variant payload = new Variant();
            if (value == null || value.Length == 0)
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
            }
            else
            {
                string[] strValue = new string[value.Length];
                for (int index = 0; index < value.Length; index++)
                {
                    strValue[index] = value[index].ToString();
                }
                payload = MakeVariantValue(strValue);
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
            }
            return payload;
        }

        public static Variant MakeVariantValue(CustomEnum[] customEnum)
        {
            Variant payload = new Variant();
            CustomEnum[] enumOrd = customEnum;
            int valueCount = 0;

            List<byte> enumBytes = new List<byte>();
            if (enumOrd != null && enumOrd.Length != 0)
            {
                for (int index = 0; index < enumOrd.Length; index++)
                {
                    short ordinalValue = enumOrd[index].ordinal;
                    string ordinalString = enumOrd[index].OrdinalValue;
                    valueCount += (6 + ordinalString.Length * 2); // ordinalValue+ordinalStringLength+ordinalString.Length
                    enumBytes.AddRange(BitConverter.GetBytes(Convert.ToInt16(ordinalValue)));
                    enumBytes.AddRange(BitConverter.GetBytes(Convert.ToUInt32(ordinalString.Length)));
                    enumBytes.AddRange(Encoding.Unicode.GetBytes(ordinalString));
                }
                payload.Length = valueCount;
                payload.Payload = enumBytes.ToArray();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeEnumArray);
            }
            else
            {
                payload.Length = 0;
                payload.Payload = Array.Empty<byte>();
                payload.Type = EnumFactory.DataTypeToInt(DataType.TypeEnumArray);
            }
            return payload;
        }
        #endregion

        #region MultiDimension methods
        /// <summary>
        /// Takes an array of any size/dimension, and packs the information
        /// into bytes, pairing it with dimension data for future unpacking
        /// </summary>
        /// <param name="valueArray">The array to pack</param>
        /// <returns>The packed array</returns>
        public static Variant MakeVariantArray(Array valueArray)
        {
            if (valueArray == null)
            {
                throw new ArgumentNullException(nameof(valueArray));
            }
            Variant vPayload = new Variant();
            Type arrayType = valueArray.GetType();
            Type valueArrayElementType = null;
            int typeSize = 0;
            if (arrayType.HasElementType)
            {
                valueArrayElementType = arrayType.GetElementType();


                ushort tempElementType = 0;
                CalculateTypeAndSize(valueArrayElementType, ref tempElementType, ref typeSize);
                vPayload.Type = tempElementType;
            }

            // This loop added to account for dimensions
            uint rank = (uint)arrayType.GetArrayRank();
            int elementBytes = valueArray.Length * typeSize;
            if (typeSize == 0)
            {
                foreach (object element in valueArray)
                {
                    elementBytes += PackArrayElement(element).Length;
                }
            }
            byte[] bytes = new byte[4 +
                                    (rank * 4) +
                                    elementBytes];
            int payloadIndex = 0;

            byte[] dims = BitConverter.GetBytes(rank);
            dims.CopyTo(bytes, payloadIndex);
            payloadIndex += dims.Length;

            int[] dimIndices = new int[rank];
            for (int index = 0; index < dimIndices.Length; index++)
            {
                byte[] iDim = BitConverter.GetBytes((uint)valueArray.GetLength(index));
                iDim.CopyTo(bytes, payloadIndex);
                payloadIndex += iDim.Length;
                dimIndices[index] = 0;
            }

            PackArray(bytes, ref payloadIndex, valueArray, dimIndices, 0);


            vPayload.Payload = bytes;
            vPayload.Length = vPayload.Payload.Length;

            return vPayload;
        }


        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        private static void CalculateTypeAndSize(Type valueArrayElementType, ref ushort VariantElementType, ref int VariantElementSize)
        {
            if (valueArrayElementType == typeof(bool))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeBoolArray); VariantElementSize = 1;
            }
            else if (valueArrayElementType == typeof(sbyte))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeSByteArray); VariantElementSize = 1;
            }
            else if (valueArrayElementType == typeof(byte))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeByteArray); VariantElementSize = 1;
            }
            else if (valueArrayElementType == typeof(ushort))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array); VariantElementSize = 2;
            }
            else if (valueArrayElementType == typeof(uint))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array); VariantElementSize = sizeof(uint);
            }
            else if (valueArrayElementType == typeof(ulong))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array); VariantElementSize = sizeof(ulong);
            }
            else if (valueArrayElementType == typeof(short))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeInt16Array); VariantElementSize = sizeof(short);
            }
            else if (valueArrayElementType == typeof(int))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeInt32Array); VariantElementSize = sizeof(int);
            }
            else if (valueArrayElementType == typeof(long))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeInt64Array); VariantElementSize = sizeof(long);
            }
            else if (valueArrayElementType == typeof(float))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeFloatArray); VariantElementSize = sizeof(float);
            }
            else if (valueArrayElementType == typeof(double))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray); VariantElementSize = sizeof(double);
            }
            else if (valueArrayElementType == typeof(string))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeStringArray); VariantElementSize = 0;
            }
            else if (valueArrayElementType == typeof(DateTime))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray); VariantElementSize = sizeof(long);
            }
            else if (valueArrayElementType == typeof(Guid))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeGuidArray); VariantElementSize = new Guid().ToByteArray().Count();
            }
            else if (valueArrayElementType == typeof(byte[]))
            {
                VariantElementType = EnumFactory.DataTypeToInt(DataType.TypeByteStringArray); VariantElementSize = 0;
            }
        }

        private static void PackArray(byte[] Payload, ref int PayloadIndex, Array valueArray, int[] DimensionIndices, int Dimension)
        {
            if (Dimension == DimensionIndices.Length - 1)
            {
                for (int index = 0; index < valueArray.GetLength(Dimension); index++)
                {
                    DimensionIndices[Dimension] = index;
                    object obj = valueArray.GetValue(DimensionIndices);
                    byte[] oBytes = PackArrayElement(obj);
                    oBytes.CopyTo(Payload, PayloadIndex);
                    PayloadIndex += oBytes.Length;
                }
            }
            else
            {
                for (int index = 0; index < valueArray.GetLength(Dimension); index++)
                {
                    DimensionIndices[Dimension] = index;
                    PackArray(Payload, ref PayloadIndex, valueArray, DimensionIndices, Dimension + 1);
                }
            }
        }

        [System.CodeDom.Compiler.GeneratedCode("Manually Avoid Code Metrics", "0.0.0.0")]
        private static byte[] PackArrayElement(object element)
        {
            if (element == null)
            {
                return new byte[0];
            }

            if (element.GetType() == typeof(bool))
            {
                return BitConverter.GetBytes((bool)element);
            }
            if (element.GetType() == typeof(sbyte))
            {
                return new byte[] { unchecked((byte)(sbyte)element) };
            }
            if (element.GetType() == typeof(byte))
            {
                return new byte[] { (byte)element };
            }
            if (element.GetType() == typeof(ushort))
            {
                return BitConverter.GetBytes((ushort)element);
            }

            if (element.GetType() == typeof(uint))
            {
                return BitConverter.GetBytes((uint)element);
            }

            if (element.GetType() == typeof(ulong))
            {
                return BitConverter.GetBytes((ulong)element);
            }
            if (element.GetType() == typeof(short))
            {
                return BitConverter.GetBytes((short)element);
            }
            if (element.GetType() == typeof(int))
            {
                return BitConverter.GetBytes((int)element);
            }
            if (element.GetType() == typeof(long))
            {
                return BitConverter.GetBytes((long)element);
            }
            if (element.GetType() == typeof(float))
            {
                return BitConverter.GetBytes((float)element);
            }
            if (element.GetType() == typeof(double))
            {
                return BitConverter.GetBytes((double)element);
            }
            if (element.GetType() == typeof(string))
            {
                return Encoding.Unicode.GetBytes((string)element);
            }
            if (element.GetType() == typeof(DateTime))
            {
                Int64 fpValue = ((DateTime)element).ToFileTimeUtc();
                return BitConverter.GetBytes(fpValue);
            }
            if (element.GetType() == typeof(Guid))
            {
                return ((Guid)element).ToByteArray();
            }
            if (element.GetType() == typeof(byte[]))
            {
                return (byte[])element;
            }
            return new byte[0];

        }

        #endregion
    }
}
