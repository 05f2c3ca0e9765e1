/*
 * Builds Variant values from .NET scalars, strings, dates, GUIDs, enum-like objects and arrays of
 * these. Each Variant is a type code plus a byte Length and a raw byte Payload. Every overload
 * creates a Variant, sets Type by passing a DataType member through EnumFactory.DataTypeToInt, and
 * fills Payload and Length, keeping no state between calls. Numbers are laid out with BitConverter
 * or Buffer.BlockCopy, so byte order follows the running machine, and text is written as UTF-16
 * through Encoding.Unicode. Duration and date arrays reuse the long array overload, and GUIDs
 * reuse the string overloads; each then overwrites the type code with its own. Null or empty
 * arrays give Length 0 and an empty payload but keep their array type code.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common
{
    /// <summary>
    /// Static and stateless; each call returns a new Variant, though the byte array overload passes
    /// the caller's own array on as the payload.
    /// </summary>
    public static class VariantFactory
    {
        /// <summary>
        /// Make variant from boolin
        /// </summary>
        /// <param name="value">Boolean value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(bool value)
        {
            // Length is set by hand to the byte count BitConverter returns for a bool, which is
            // one, so it matches Payload.Length, as it does in every other overload here.
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeBool);
            ret.Length = 1;
            // BitConverter.GetBytes(bool) gives a single byte, 1 for true and 0 for false.
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Make variant from sbyte
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(sbyte value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeSByte);
            ret.Length = 1;
            ret.Payload = new Byte[1];
            // The cast keeps the two's complement bits, so -1 becomes 255 and -128 becomes 128.
            ret.Payload[0] = (byte)value;
            return ret;
        }

        /// <summary>
        /// Make variant from byte
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(byte value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeByte);
            ret.Length = 1;
            ret.Payload = new Byte[1];
            ret.Payload[0] = value;
            return ret;
        }

        /// <summary>
        /// Make variant from U short
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(UInt16 value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16);
            ret.Length = 2;
            // Two bytes in the machine's byte order; on a little-endian machine 0x1234 gives 34
            // 12.
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }
        /// <summary>
        /// Make variant from uin
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(UInt32 value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32);
            ret.Length = 4;
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Make variant from ULong
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(UInt64 value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64);
            ret.Length = 8;
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Make variant from short
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(short value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16);
            ret.Length = 2;
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Make variant from int
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(int value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32);
            ret.Length = 4;
            // Four bytes in machine order; on a little-endian machine 1 gives 01 00 00 00.
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Make variant from long
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(long value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64);
            ret.Length = 8;
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Encodes exactly like MakeVariantValue(long), as eight signed-integer bytes; only the
        /// type code differs, so the payload alone cannot tell a duration from a plain Int64.
        /// </summary>
        public static Variant MakeVariantValueAsDuration(long value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeDuration);
            ret.Length = 8;
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        public static Variant MakeVariantValueAsDurationArray(long[] value)
        {
            Variant ret = new Variant();
            // Null and empty are treated alike: both give Length 0 and an empty payload, still
            // tagged as a duration array below.
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // value is a long[], so overload resolution picks the Int64[] form; its Variant
                // replaces the one created above, and its Length and Payload of eight bytes per
                // element are kept.
                ret = MakeVariantValue(value);
            }
            // Must come after the delegation, because the Int64 array overload sets its own
            // TypeInt64Array code, which this line overwrites.
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeDurationArray);
            return ret;
        }

        /// <summary>
        /// Make variant from float
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(float value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeFloat);
            ret.Length = 4;
            // IEEE 754 single precision in four bytes; on a little-endian machine 1.0f gives 00 00
            // 80 3F.
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Make variant from Double
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(Double value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeDouble);
            ret.Length = 8;
            // IEEE 754 double precision in eight bytes, in machine byte order.
            ret.Payload = BitConverter.GetBytes(value);
            return ret;
        }

        /// <summary>
        /// Make variant from string
        /// </summary>
        /// <param name="value">value</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(String value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeString);
            // UTF-16 little-endian with no byte order mark and no length prefix, two bytes per
            // UTF-16 code unit, so "abc" yields 6 bytes; a null string makes GetBytes throw
            // ArgumentNullException.
            ret.Payload = Encoding.Unicode.GetBytes(value);
            // Length is the byte count, not the character count.
            ret.Length = ret.Payload.Length;
            return ret;
        }

        /// <summary>
        /// The date is stored as a Windows file time, a count of 100-nanosecond intervals since the
        /// file time epoch in UTC, written as eight bytes like a long. ToFileTimeUtc throws for
        /// dates earlier than that epoch.
        /// </summary>
        public static Variant MakeVariantValue(DateTime value)
        {
            Variant ret = new Variant();
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTime);
            ret.Length = 8;
            ret.Payload = BitConverter.GetBytes(value.ToFileTimeUtc());
            return ret;
        }

        public static Variant MakeVariantValue(Guid value)
        {
            Variant ret = new Variant();
            // Guid.ToString() uses the "D" format, 32 hex digits grouped 8-4-4-4-12 with hyphens,
            // so 36 characters become a 72-byte payload.
            string stringValue = value.ToString();
            // Replaces the Variant created above; the string overload sets Length and Payload, and
            // the next line overwrites its TypeString code with TypeGuid.
            ret = VariantFactory.MakeVariantValue(stringValue);
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeGuid);
            return ret;
        }

        public static Variant MakeVariantValue(Int64 value, Boolean bStatus)
        {
            Variant ret = new Variant();
            // Tagged TypeLocalizedText, the payload holds the decimal text of value as written by
            // a StreamWriter, whose default encoding is UTF-8 without a byte order mark; for
            // example 42 gives the two bytes for '4' and '2' and Length 2.
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeLocalizedText);
            using (MemoryStream stream = new MemoryStream())
            {
                StreamWriter writer = new StreamWriter(stream);
                writer.Write(value);
                // Flush pushes the writer's buffered characters into the MemoryStream; without it
                // ToArray would return no bytes.
                writer.Flush();
                // ToArray copies the stream contents, so the payload remains usable after the
                // stream is disposed at the end of the using block.
                ret.Payload = stream.ToArray();
                ret.Length = ret.Payload.Length;
            }
            return ret;
        }

        /// <summary>
        /// Throws ArgumentNullException for a null argument. The layout is a 2-byte ordinal, a
        /// 4-byte unsigned count of UTF-16 characters in OrdinalValue, then those characters in
        /// UTF-16. For example, ordinal 3 with "Run" gives 2 + 4 + 6 = 12 bytes.
        /// </summary>
        public static Variant MakeVariantValue(CustomEnum customEnum)
        {
            if (customEnum == null)
            {
                throw new ArgumentNullException(nameof(customEnum));
            }

            Variant ret = new Variant();
            short ord = customEnum.ordinal;
            string val = customEnum.OrdinalValue;
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeEnum);
            List<byte> buffer = new List<byte>();
            buffer.AddRange(BitConverter.GetBytes(Convert.ToInt16(ord)));
            // The count is in characters, not bytes, unlike the prefixes in the String array
            // layout, which hold byte counts. OrdinalValue must be non-null because its Length is
            // read without a check.
            buffer.AddRange(BitConverter.GetBytes(Convert.ToUInt32(val.Length)));
            buffer.AddRange(Encoding.Unicode.GetBytes(val));
            // This matches the buffer size because Encoding.Unicode writes two bytes per char; the
            // 6 covers the ordinal and the count.
            ret.Length = 6 + val.Length * 2;
            ret.Payload = buffer.ToArray();
            return ret;
        }

        /// <summary>
        /// Make variant from int array
        /// </summary>
        /// <param name="value">int array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(Int32[] value)
        {
            Variant ret = new Variant();
            // Null and empty give the same result: Length 0 and an empty payload, with the array
            // type code still set below.
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Four bytes per Int32. No element count is stored, so the count is only implied
                // by Length divided by the element size.
                Byte[] newValue = new Byte[value.Length * 4];
                // BlockCopy counts in bytes, so passing newValue.Length copies every element as
                // raw memory in machine order; {1, 2} gives 01 00 00 00 02 00 00 00 on a
                // little-endian machine.
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeInt32Array);
            return ret;
        }

        /// <summary>
        /// Make variant from UInt32 aray
        /// </summary>
        /// <param name="value">UInt32 array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(UInt32[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Same layout as the Int32 array, four bytes per element, read as unsigned.
                Byte[] newValue = new Byte[value.Length * 4];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt32Array);
            return ret;
        }

        /// <summary>
        /// Make variant from long array
        /// </summary>
        /// <param name="value">long array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(Int64[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Eight bytes per Int64; this is also the form the duration and DateTime array
                // overloads delegate to.
                Byte[] newValue = new Byte[value.Length * 8];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeInt64Array);
            return ret;

        }

        /// <summary>
        /// Make variant from UInt64 array
        /// </summary>
        /// <param name="value">UInt64 array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(UInt64[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Eight bytes per UInt64, copied raw in machine order.
                Byte[] newValue = new Byte[value.Length * 8];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt64Array);
            return ret;
        }

        /// <summary>
        /// Make variant from float array
        /// </summary>
        /// <param name="value">float array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(float[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Four IEEE 754 bytes per float, copied as stored in memory.
                Byte[] newValue = new Byte[value.Length * 4];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeFloatArray);
            return ret;
        }

        /// <summary>
        /// Make variant from double array
        /// </summary>
        /// <param name="value">double array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(Double[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Eight IEEE 754 bytes per double.
                Byte[] newValue = new Byte[value.Length * 8];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeDoubleArray);
            return ret;
        }

        /// <summary>
        /// Make variant from short array
        /// </summary>
        /// <param name="value">short array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(Int16[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Two bytes per Int16; {-1} gives FF FF.
                Byte[] newValue = new Byte[value.Length * 2];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeInt16Array);
            return ret;
        }

        /// <summary>
        /// Make variant from UInt16 array
        /// </summary>
        /// <param name="value">UInt16 array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(UInt16[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Two bytes per UInt16, in machine order.
                Byte[] newValue = new Byte[value.Length * 2];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeUInt16Array);
            return ret;
        }

        /// <summary>
        /// Make variant from byte array
        /// </summary>
        /// <param name="value">byte array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(Byte[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                ret.Length = value.Length;
                // The caller's array itself becomes the payload with no copy, so later changes to
                // that array show through in the Variant. Every other array overload builds a new
                // byte array.
                ret.Payload = value;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeByteArray);
            return ret;
        }

        /// <summary>
        /// Make variant from sbyte array
        /// </summary>
        /// <param name="value">sbyte array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(sbyte[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                var valueBytes = new byte[value.Length];
                // BlockCopy reinterprets each sbyte's bits as a byte, as the single sbyte
                // overload's cast does; for example -1 becomes 255.
                Buffer.BlockCopy(value, 0, valueBytes, 0, valueBytes.Length);

                ret.Length = valueBytes.Length;
                ret.Payload = valueBytes;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeSByteArray);
            return ret;
        }

        /// <summary>
        /// Make variant from bool array
        /// </summary>
        /// <param name="value">bool array</param>
        /// <returns>Variant</returns>
        public static Variant MakeVariantValue(Boolean[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                Byte[] newValue = new Byte[value.Length];
                // One byte per element, the bool's in-memory byte, with 0 for false.
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeBoolArray);
            return ret;
        }

        /// <summary>
        /// Each element becomes a file time as in the single DateTime overload. The result goes
        /// through the Int64 array overload, eight bytes per date, and is then retagged
        /// TypeDateTimeArray.
        /// </summary>
        public static Variant MakeVariantValue(DateTime[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                long[] ticks = new long[value.Length];
                for (int i = 0; i < value.Length; i++)
                {
                    // ToFileTimeUtc throws for a date earlier than the file time epoch, so one
                    // such element fails the whole call.
                    ticks[i] = value[i].ToFileTimeUtc();
                }

                // ticks is a long[], selecting the Int64[] overload, whose Variant replaces the
                // one created above before the type code is overwritten.
                ret = VariantFactory.MakeVariantValue(ticks);
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeDateTimeArray);
            return ret;
        }
        public static Variant MakeVariantValue(Char[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Two bytes per char, the raw UTF-16 code units in machine order, with no length
                // prefix; {'h','i'} gives 4 bytes.
                Byte[] newValue = new Byte[value.Length * 2];
                Buffer.BlockCopy(value, 0, newValue, 0, newValue.Length);

                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeCharArray);
            return ret;
        }
        /// <summary>
        /// Each element is written as a 4-byte prefix holding its UTF-16 byte count, not its
        /// character count, followed by those bytes. For example {"ab","c"} gives 4+4 then 4+2, 14
        /// bytes in all, with prefixes 4 and 2.
        /// </summary>
        public static Variant MakeVariantValue(String[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                //first calculate how big is the payload
                Int32 payloadSize = 0;
                Byte[] tmp;
                // The first pass sizes the buffer exactly, so the second pass can fill it without
                // resizing; both passes encode the same strings, so position ends at payloadSize.
                // A null element makes GetBytes throw ArgumentNullException.
                for (Int32 i = 0; i < value.Length; ++i)
                {
                    tmp = Encoding.Unicode.GetBytes(value[i]);
                    payloadSize += tmp.Length;
                    payloadSize += 4; //add 4 bytes because we are packing each string length as 4 byte unsigned int
                }
                //create the new payload with that size
                Byte[] newValue = new Byte[payloadSize];

                //add each string into the array.
                //keep track of position
                Int32 position = 0;
                Int32 stringLength;
                for (Int32 i = 0; i < value.Length; ++i)
                {
                    tmp = Encoding.Unicode.GetBytes(value[i]);
                    //add the length
                    stringLength = tmp.Length;
                    // BitConverter.GetBytes(Int32) gives four bytes in machine order, matching the
                    // four bytes reserved per string in the first pass.
                    Byte[] tmpLength = BitConverter.GetBytes(stringLength);
                    for (Int32 j = 0; j < tmpLength.Length; ++j)
                    {
                        newValue[position++] = tmpLength[j];
                    }
                    //we've added the length, now add the string itself.
                    for (Int32 j = 0; j < tmp.Length; ++j)
                    {
                        newValue[position++] = tmp[j];
                    }
                }

                // Length counts the prefixes and the text bytes together, not the number of
                // strings.
                ret.Length = newValue.Length;
                ret.Payload = newValue;
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeStringArray);
            return ret;
        }

        public static Variant MakeVariantValue(Guid[] value)
        {
            Variant ret = new Variant();
            if (value == null || value.Length == 0)
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            else
            {
                // Use existing MakeVariant(string []) to make a basic object
                // This will also calculate the Length
                String[] sa = new String[value.Length];
                for (int i = 0; i < value.Length; i++)
                {
                    // The "D" format gives 36 characters, so each GUID adds 4 + 72 = 76 bytes in
                    // the string array layout.
                    sa[i] = value[i].ToString("D");
                }
                // Replaces the Variant created above; the string array overload fills Length and
                // Payload, and the type code is then overwritten with TypeGuidArray.
                ret = VariantFactory.MakeVariantValue(sa);
            }
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeGuidArray);
            return ret;
        }

        /// <summary>
        /// Concatenates the single CustomEnum layout for each element, with no leading element
        /// count; two entries with values "A" and "Bc" give (6+2) + (6+4) = 18 bytes. Unlike the
        /// single overload, a null array is accepted, but a null element or a null OrdinalValue
        /// throws NullReferenceException when its members are read.
        /// </summary>
        public static Variant MakeVariantValue(CustomEnum[] customEnum)
        {
            Variant ret = new Variant();
            CustomEnum[] varEnum = customEnum;

            int len = 0;
            List<byte> buffer = new List<byte>();
            // A null or empty array yields an empty payload, still tagged with the enum array type
            // code.
            if (varEnum != null && varEnum.Length != 0)
            {
                for (int i = 0; i < varEnum.Length; i++)
                {
                    short ord = varEnum[i].ordinal;
                    string val = varEnum[i].OrdinalValue;

                    // len sums the same formula the single overload uses, so it ends equal to the
                    // buffer size that becomes Payload.
                    len += (6 + val.Length * 2);
                    buffer.AddRange(BitConverter.GetBytes(Convert.ToInt16(ord)));
                    buffer.AddRange(BitConverter.GetBytes(Convert.ToUInt32(val.Length)));
                    buffer.AddRange(Encoding.Unicode.GetBytes(val));
                }
                ret.Length = len;
                ret.Payload = buffer.ToArray();
            }
            else
            {
                ret.Length = 0;
                ret.Payload = Array.Empty<Byte>();
            }
            // Set in both branches, so an empty result is still tagged as an enum array.
            ret.Type = EnumFactory.DataTypeToInt(DataType.TypeEnumArray);
            return ret;

        }
    }
}
