using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common
{
    /// <summary>
    /// Creates a Variant from an input value 
    /// </summary>
    public static class VariantFactory
    {
        /// <summary>
        /// Create a variant from the input bool value
        /// </summary>
        /// <param name="value">bool value</param>
        /// <returns>Variant containing the bool value</returns>
        public static Variant MakeVariantValue(bool value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeBool);
            variant.Length = 1;
            // BitConverter writes one byte for a bool, 1 for true and 0 for false, which matches
            // Length 1.
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input sbyte value
        /// </summary>
        /// <param name="value">sbyte value</param>
        /// <returns>Variant containing the sbyte value</returns>
        public static Variant MakeVariantValue(sbyte value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeSByte);
            variant.Length = 1;
            variant.Payload = new byte[1];
            // unchecked keeps the two's-complement bit pattern, so -1 is stored as 0xFF and -128
            // as 0x80.
            variant.Payload[0] = unchecked((byte) value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input byte value
        /// </summary>
        /// <param name="value">byte value</param>
        /// <returns>Variant containing the byte value</returns>
        public static Variant MakeVariantValue(byte value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeByte);
            variant.Length = 1;
            variant.Payload = new byte[1];
            variant.Payload[0] = value;
            return variant;
        }


        /// <summary>
        /// Create a variant from the input ushort value
        /// </summary>
        /// <param name="value">ushort value</param>
        /// <returns>Variant containing the ushort value</returns>
        public static Variant MakeVariantValue(ushort value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16);
            variant.Length = 2;
            // BitConverter uses machine byte order, little-endian on usual .NET Framework
            // hardware. A receiver must decode the bytes in the same order.
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input uint value
        /// </summary>
        /// <param name="value">uint value</param>
        /// <returns>Variant containing the uint value</returns>
        public static Variant MakeVariantValue(uint value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32);
            variant.Length = 4;
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input ulong value
        /// </summary>
        /// <param name="value">ulong value</param>
        /// <returns>Variant containing the ulong value</returns>
        public static Variant MakeVariantValue(ulong value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64);
            variant.Length = 8;
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input short value
        /// </summary>
        /// <param name="value">short value</param>
        /// <returns>Variant containing the short value</returns>
        public static Variant MakeVariantValue(short value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16);
            variant.Length = 2;
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input int value
        /// </summary>
        /// <param name="value">int value</param>
        /// <returns>Variant containing the int value</returns>
        public static Variant MakeVariantValue(int value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32);
            variant.Length = 4;
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input long value
        /// </summary>
        /// <param name="value">long value</param>
        /// <returns>Variant containing the long value</returns>
        public static Variant MakeVariantValue(long value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64);
            variant.Length = 8;
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input long value
        /// </summary>
        /// <param name="value">long value</param>
        /// <returns>Variant containing the TypeDuration value type</returns>
        public static Variant MakeVariantValueAsDuration(long value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDuration);
            variant.Length = 8;
            // The bytes are the same as a plain long variant. Only the type code marks the value
            // as a duration.
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input long[] array
        /// </summary>
        /// <param name="value">Duration[]</param>
        /// <returns>Variant containing the TypeDurationArrray type</returns>
        public static Variant MakeVariantValueAsDurationArray(long[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // This reuses the long[] encoding, 8 bytes per element, and then replaces the type
                // code. The order matters, because the delegated call sets TypeInt64Array.
                variant = MakeVariantValue(value);
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDurationArray);
                return variant;
            }
            else
            {
                // Null and empty input both give a zero-length payload that still carries the
                // array type code. A receiver cannot tell the two apart.
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDurationArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input float value
        /// </summary>
        /// <param name="value">float value</param>
        /// <returns>Variant containing the float value</returns>
        public static Variant MakeVariantValue(float value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeFloat);
            variant.Length = 4;
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input double value
        /// </summary>
        /// <param name="value">double value</param>
        /// <returns>Variant containing the double value</returns>
        public static Variant MakeVariantValue(double value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDouble);
            variant.Length = 8;
            variant.Payload = BitConverter.GetBytes(value);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input string value
        /// </summary>
        /// <param name="value">string value</param>
        /// <returns>Variant containing the string value</returns>
        public static Variant MakeVariantValue(string value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeString);
            
            // Send the string across in Unicode format
            variant.Payload = Encoding.Unicode.GetBytes(value);
            // Length is in bytes, not characters, so "ab" gives 4.
            variant.Length = variant.Payload.Length;
            return variant;
        }

        /// <summary>
        /// Create a variant from the input DateTime value
        /// </summary>
        /// <param name="value">DateTime value</param>
        /// <returns>Variant containing the DateTime value</returns>
        public static Variant MakeVariantValue(DateTime value)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTime);
            variant.Length = 8;
            // ToFileTimeUtc converts local-kind values to UTC first. It throws for dates before
            // 1601, which file time cannot represent.
            variant.Payload = BitConverter.GetBytes(value.ToFileTimeUtc());
            return variant;
        }

        /// <summary>
        /// Create a variant from the input Guid value
        /// </summary>
        /// <param name="value">Guid value</param>
        /// <returns>Variant containing the Guid value</returns>
        public static Variant MakeVariantValue(Guid value)
        {
            Variant variant = new Variant();
            // The default "D" form has 36 characters, so the payload is 72 UTF-16 bytes. Only the
            // type code differs from a plain string variant.
            string stringvalue = value.ToString();
            variant = MakeVariantValue(stringvalue);
            // The type must be overwritten after the string conversion, because
            // MakeVariantValue(string) stamps TypeString.
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeGuid);
            return variant;
        }

        /// <summary>
        /// Create a variant from the input LocalizedText value.
        /// We currently do not have .NET having a corresponding type, so we fake it by sending it as a long.
        /// </summary>
        /// <param name="value">LocalizedText value</param>
        /// <param name="bStatus">status</param>
        /// <returns>Variant containing the long value</returns>
        public static Variant MakeVariantValue(long value, bool bStatus)
        {
            Variant variant = new Variant();
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeLocalizedText);
            // StreamWriter with no encoding argument writes UTF-8 without a byte-order mark. The
            // payload is therefore the decimal digits of the value as text, not its binary form.
            // For example, 42 becomes the two bytes of "42", and -7 becomes the two bytes of "-7".
            using (MemoryStream stream = new MemoryStream())
            {
                using (StreamWriter writer = new StreamWriter(stream))
                {
                    writer.Write(value);
                    writer.Flush();
                    // Flush must come before ToArray, or the buffered characters would not yet be
                    // in the stream and the payload would be empty.
                    variant.Payload = stream.ToArray();
                    variant.Length = variant.Payload.Length;
                }
            }

            return variant;
        }

        /// <summary>
        /// Create a variant from the input CustomEnum value
        /// </summary>
        /// <param name="customEnum">CustomEnum value</param>
        /// <returns>Variant containing the CustomEnum value</returns>
        public static Variant MakeVariantValue(CustomEnum customEnum)
        {
            // The check runs before any field is read, so a missing enum fails with the parameter
            // name rather than a null reference deep inside.
            if (customEnum == null)
            {
                throw new ArgumentNullException(nameof(customEnum));
            }

            Variant variant = new Variant();
            short ordinal = customEnum.ordinal;
            string stringValue = customEnum.OrdinalValue;
            variant.Type = EnumFactory.DataTypeToInt(DataType.TypeEnum);
            // The payload is laid out as a 2-byte ordinal, then a 4-byte count, then the text as
            // UTF-16. For an OrdinalValue of "ABC" the payload is 2 + 4 + 6 = 12 bytes.
            List<byte> payloadByteList = new List<byte>();
            payloadByteList.AddRange(BitConverter.GetBytes(Convert.ToInt16(ordinal)));
            // This prefix counts characters, not bytes. Each character then takes two bytes in the
            // UTF-16 text that follows it.
            payloadByteList.AddRange(BitConverter.GetBytes(Convert.ToUInt32(stringValue.Length)));
            payloadByteList.AddRange(Encoding.Unicode.GetBytes(stringValue));
            variant.Length = 2 + 4 + stringValue.Length * 2;
            variant.Payload = payloadByteList.ToArray();
            return variant;
        }

        /// <summary>
        /// Create a variant from the input int array value
        /// </summary>
        /// <param name="value">int array value</param>
        /// <returns>Variant containing the int array value</returns>
        public static Variant MakeVariantValue(int[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length*4];
                // BlockCopy counts in bytes, not elements. The count here is 4 per int, so 3 ints
                // give 12 bytes, copied in machine byte order.
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input uint array value
        /// </summary>
        /// <param name="value">uint array value</param>
        /// <returns>Variant containing the uint array value</returns>
        public static Variant MakeVariantValue(uint[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length*4];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input long array value
        /// </summary>
        /// <param name="value">long array value</param>
        /// <returns>Variant containing the long array value</returns>
        public static Variant MakeVariantValue(long[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // Each long takes 8 bytes, so 2 values give a 16-byte payload.
                byte[] payload = new byte[value.Length*8];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input ulong array value
        /// </summary>
        /// <param name="value">ulong array value</param>
        /// <returns>Variant containing the ulong array value</returns>
        public static Variant MakeVariantValue(ulong[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length*8];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input float array value
        /// </summary>
        /// <param name="value">float array value</param>
        /// <returns>Variant containing the float array value</returns>
        public static Variant MakeVariantValue(float[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length*4];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input double array value
        /// </summary>
        /// <param name="value">double array value</param>
        /// <returns>Variant containing the double array value</returns>
        public static Variant MakeVariantValue(double[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length*8];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input short array value
        /// </summary>
        /// <param name="value">short array value</param>
        /// <returns>Variant containing the short array value</returns>
        public static Variant MakeVariantValue(short[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length*2];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input ushort array value
        /// </summary>
        /// <param name="value">ushort array value</param>
        /// <returns>Variant containing the ushort array value</returns>
        public static Variant MakeVariantValue(ushort[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                byte[] payload = new byte[value.Length*2];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input byte[] array
        /// </summary>
        /// <param name="value">byte[] array</param>
        /// <returns>Variant containing the byte[] array</returns>
        public static Variant MakeVariantValue(byte[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // The payload is the caller's own array, not a copy. Later changes to that array
                // show up in the variant.
                variant.Length = value.Length;
                variant.Payload = value;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input sbyte array value
        /// </summary>
        /// <param name="value">sbyte array value</param>
        /// <returns>Variant containing the sbyte array value</returns>
        public static Variant MakeVariantValue(sbyte[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // BlockCopy keeps the bit pattern of each sbyte, so -1 is stored as 0xFF.
                byte[] payload = new byte[value.Length];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input bool array value
        /// </summary>
        /// <param name="value">bool array value</param>
        /// <returns>Variant containing the bool array value</returns>
        public static Variant MakeVariantValue(bool[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // Each bool occupies one byte in managed memory, so BlockCopy copies one byte per
                // element, with the same byte values the runtime stores for true and false.
                byte[] payload = new byte[value.Length];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input DateTime array value
        /// </summary>
        /// <param name="value">DateTime array value</param>
        /// <returns>Variant containing the  DateTime array value</returns>
        public static Variant MakeVariantValue(DateTime[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // Each date becomes a UTC file time, a count of 100-nanosecond intervals since
                // 1601. A date earlier than that makes ToFileTimeUtc throw
                // ArgumentOutOfRangeException.
                long[] payloadInt64 = new long[value.Length];
                for (int i = 0; i < value.Length; ++i)
                {
                    payloadInt64[i] = value[i].ToFileTimeUtc();
                }

                // This encodes as an Int64 array, 8 bytes per date, then overrides the type code
                // with TypeDateTimeArray.
                variant = MakeVariantValue(payloadInt64);
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input char array value
        /// </summary>
        /// <param name="value">char array value</param>
        /// <returns>Variant containing the char array value</returns>
        public static Variant MakeVariantValue(char[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // Chars are copied as raw 2-byte UTF-16 code units. "hi" gives 4 bytes.
                byte[] payload = new byte[value.Length*2];
                Buffer.BlockCopy(value, 0, payload, 0, payload.Length);
                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeCharArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeCharArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input string array value
        /// </summary>
        /// <param name="value">string array value</param>
        /// <returns>Variant containing the string array value</returns>
        public static Variant MakeVariantValue(string[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // Compute the length of the array and allocate enough space for the
                // __length__ bytes for each string along with the length of the strings
                // themselves.

                int length = 0;
                for (int i = 0; i < value.Length; ++i)
                {
                    // A null element makes GetBytes throw ArgumentNullException, so every element
                    // must be non-null.
                    byte[] valueBytes = Encoding.Unicode.GetBytes(value[i]);
                    length += valueBytes.Length;
                    length += 4;
                }

                // Create the payload, which in this case is a single byte array with
                // the string specifiers and thier corresponding payload laid side by side.

                byte[] payload = new byte[length];
                int pos = 0;
                int y = 0;
                while (y < value.Length)
                {
                    byte[] valueBytes = Encoding.Unicode.GetBytes(value[y]);
                    // The prefix is the byte count, not the character count, written in machine
                    // byte order by BitConverter.
                    byte[] valueLengthBytes = BitConverter.GetBytes(valueBytes.Length);
                    for (int q = 0; q < valueLengthBytes.Length; ++q)
                    {
                        payload[pos++] = valueLengthBytes[q];
                    }

                    for (int q = 0; q < valueBytes.Length; ++q)
                    {
                        payload[pos++] = valueBytes[q];
                    }

                    ++y;
                }

                variant.Length = payload.Length;
                variant.Payload = payload;
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input Guid array value
        /// </summary>
        /// <param name="value">Guid array value</param>
        /// <returns>Variant containing the Guid array value</returns>
        public static Variant MakeVariantValue(Guid[] value)
        {
            Variant variant = new Variant();
            if (value != null && value.Length > 0)
            {
                // Each Guid goes through its default "D" text form, 36 characters. Through the
                // string-array layout each element takes 4 + 72 = 76 bytes, so three Guids give
                // 228 bytes.
                string[] stringValue = new string[value.Length];
                for (int i = 0; i < value.Length; ++i)
                {
                    stringValue[i] = value[i].ToString();
                }

                variant = MakeVariantValue(stringValue);
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
                return variant;
            }
        }

        /// <summary>
        /// Create a variant from the input CustomEnum[] value
        /// </summary>
        /// <param name="customEnum">CustomEnum[] value</param>
        /// <returns>Variant containing the CustomEnum[] value</returns>
        public static Variant MakeVariantValue(CustomEnum[] customEnum)
        {
            Variant variant = new Variant();
            CustomEnum[] cEnumValue = customEnum;
            int length = 0;
            // Each element is appended in the single-enum layout: 2-byte ordinal, 4-byte character
            // count, UTF-16 text. The elements sit back to back with no separator, so a reader has
            // to walk them using each count.
            List<byte> payloadByteList = new List<byte>();
            if (cEnumValue != null && cEnumValue.Length > 0)
            {
                for (int i = 0; i < cEnumValue.Length; ++i)
                {
                    // A null element in the array throws a null reference exception here, partway
                    // through building the payload.
                    short ordinal = cEnumValue[i].ordinal;
                    string stringValue = cEnumValue[i].OrdinalValue;
                    // This sum runs in step with the three appends below, one entry per element.
                    length += 2 + 4 + stringValue.Length * 2;

                    payloadByteList.AddRange(BitConverter.GetBytes(Convert.ToInt16(ordinal)));
                    payloadByteList.AddRange(BitConverter.GetBytes(Convert.ToUInt32(stringValue.Length)));
                    payloadByteList.AddRange(Encoding.Unicode.GetBytes(stringValue));
                }
                variant.Length = length;
                variant.Payload = payloadByteList.ToArray();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeEnumArray);
                return variant;
            }
            else
            {
                variant.Length = 0;
                variant.Payload = Array.Empty<byte>();
                variant.Type = EnumFactory.DataTypeToInt(DataType.TypeEnumArray);
                return variant;
            }
        }

    }
}
