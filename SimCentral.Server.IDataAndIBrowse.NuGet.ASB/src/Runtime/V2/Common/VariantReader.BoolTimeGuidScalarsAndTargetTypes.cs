/*
 * Turns the variant's raw payload into a bool, sbyte, DateTime, TimeSpan or Guid, and chooses a
 * scalar or array reading for a requested DataType. Each GetAs method switches on the variant's
 * type. When that type matches the target, it decodes the payload bytes and returns at once;
 * otherwise it calls the reader for the source type and passes the result through
 * Convert.ChangeType. A payload whose length does not fit the case leaves the result null, and a
 * failed conversion hands back the intermediate value, so callers of these object-returning
 * methods must check the runtime type. GetScalarValue and GetValueInTargetArrayType sit on top and
 * pick which reader to call.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Runtime.V2.Common
{
    public partial class VariantReader
    {
        #region Public Methods

        /// <summary>
        /// Returns a boxed bool, null when the payload length does not suit the variant type, or
        /// the unconverted source value when Convert.ChangeType rejects it. For a TypeInt32 payload
        /// holding 7, GetAsInt32 yields 7 and ChangeType turns it into true. A DateTime source ends
        /// in InvalidCastException, and the DateTime itself is returned.
        /// </summary>
        public object GetAsBool()
        {
            // value holds the source-typed reading and convertedValue the result; both start null,
            // so a case that is skipped returns null.
            object value = null, convertedValue = null;
            try
            {
                // GetVariantType decides the case, and each case either returns directly or breaks
                // to the shared conversion step below.
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        {
                            // Only a single-byte payload is read as a native bool; any other
                            // length falls out with value still null.
                            if (Value.Payload.Length == 1)
                            {
                                // Convert.ToBoolean on a byte is true for any nonzero byte, so
                                // 0x00 gives false and 0x05 gives true.
                                value = Convert.ToBoolean(Value.Payload[0]);
                                // Returning here skips the ChangeType step, which a value that is
                                // already a bool does not need.
                                return value;
                            }
                            break;
                        }
                    case DataType.TypeByte:
                        {
                            if (Value.Payload.Length == 1)
                            {
                                // Each non-bool case reads the value in its own type through the
                                // matching reader and leaves the conversion to bool to the common
                                // step below.
                                value = GetAsByte();
                            }
                            break;
                        }
                    case DataType.TypeSByte:
                        {
                            // SByte accepts any non-empty payload, while most other cases demand
                            // an exact width of 1, 2, 4 or 8 bytes.
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsSByte();
                            }
                            break;
                        }
                    case DataType.TypeInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsInt16();
                            }
                            break;
                        }
                    case DataType.TypeUInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsUInt16();
                            }
                            break;
                        }
                    case DataType.TypeInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsInt32();
                            }
                            break;
                        }
                    case DataType.TypeUInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsUInt32();
                            }
                            break;
                        }
                    case DataType.TypeInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsInt64();
                            }
                            break;
                        }
                    case DataType.TypeUInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsUInt64();
                            }
                            break;
                        }
                    case DataType.TypeFloat:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsFloat();
                            }
                            break;
                        }
                    case DataType.TypeDouble:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDouble();
                            }
                            break;
                        }
                    case DataType.TypeDateTime:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDateTime();
                            }
                            break;
                        }
                    case DataType.TypeDuration:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDuration();
                            }
                            break;
                        }
                    case DataType.TypeGuid:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsDateTime();
                            }
                            break;
                        }
                    case DataType.TypeUnknown:
                        {
                            // The variant object itself is passed on. ChangeType converts it only
                            // if it is convertible; otherwise the cast handler returns the
                            // variant.
                            value = Value;
                            break;
                        }
                    default:
                        {
                            // Types not listed are read through GetAsDouble, and that reading is
                            // converted like the others.
                            value = GetAsDouble();
                            break;
                        }
                }

                // A null reading, from a length mismatch or from a reader that gave nothing, skips
                // conversion and returns null.
                if (value != null)
                {
                    // ChangeType hands back a boxed bool here, so the unboxing cast does not fail;
                    // any nonzero number becomes true.
                    convertedValue = (bool)Convert.ChangeType(value, typeof(bool));
                }
            }
            catch (InvalidCastException)
            {
                // On a failed conversion the caller gets the source-typed value instead of a bool,
                // which is why the method returns object.
                convertedValue = value;
            }
            catch (FormatException)
            {
                // A FormatException from ChangeType ends the same way and returns the unconverted
                // reading.
                convertedValue = value;
            }
            catch (OverflowException)
            {
                // Only these three exception types are caught; any other exception from a reader
                // or from ChangeType reaches the caller.
                convertedValue = value;
            }
            return convertedValue;
        }

        /// <summary>
        /// Follows the same pattern as GetAsBool with sbyte as the target. A TypeSByte variant is
        /// read straight from the first payload byte, and other types go through their own reader
        /// and then Convert.ChangeType. Values outside -128 to 127 raise OverflowException, so for
        /// an Int32 of 300 the boxed int 300 comes back instead of an sbyte.
        /// </summary>
        public object GetAsSByte()
        {
            object value = null, convertedValue = null;
            try
            {
                // TypeSByte sits near the end of this switch, but every case breaks or returns, so
                // the order of the cases has no effect.
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        {
                            if (Value.Payload.Length == 1)
                            {
                                // GetAsBool switches on the same variant type, so for a bool
                                // variant it takes its own direct branch and does not call back
                                // here; ChangeType then turns true into 1.
                                value = GetAsBool();
                            }
                            break;
                        }
                    case DataType.TypeByte:
                        {
                            // Any non-empty byte payload is accepted; a byte of 200 overflows
                            // sbyte and is returned as the byte.
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsByte();
                            }
                            break;
                        }
                    case DataType.TypeInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsInt16();
                            }
                            break;
                        }
                    case DataType.TypeUInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsUInt16();
                            }
                            break;
                        }
                    case DataType.TypeInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsInt32();
                            }
                            break;
                        }
                    case DataType.TypeUInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsUInt32();
                            }
                            break;
                        }
                    case DataType.TypeInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsInt64();
                            }
                            break;
                        }
                    case DataType.TypeUInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsUInt64();
                            }
                            break;
                        }
                    case DataType.TypeFloat:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsFloat();
                            }
                            break;
                        }
                    case DataType.TypeDouble:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDouble();
                            }
                            break;
                        }
                    case DataType.TypeDateTime:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDateTime();
                            }
                            break;
                        }
                    case DataType.TypeDuration:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDuration();
                            }
                            break;
                        }
                    case DataType.TypeGuid:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsDateTime();
                            }
                            break;
                        }
                    case DataType.TypeSByte:
                        {
                            // Only the first byte is read, even if the payload is longer.
                            if (Value.Payload.Length >= 1)
                            {
                                // Outside a checked context, the cast reinterprets the byte's
                                // bits, so 0xFF becomes -1 and 0x80 becomes -128.
                                value = (sbyte)Value.Payload[0];
                                return value;
                            }
                            break;
                        }
                    case DataType.TypeUnknown:
                        {
                            value = Value;
                            break;
                        }
                    default:
                        {
                            value = GetAsDouble();
                            break;
                        }
                }

                if (value != null)
                {
                    // Unlike the cast above, ChangeType narrows with a range check and rounds
                    // fractions to the nearest integer, ties to even, so a double 1.6 becomes 2
                    // and 2.5 becomes 2.
                    convertedValue = (sbyte)Convert.ChangeType(value, typeof(sbyte));
                }
            }
            catch (InvalidCastException)
            {
                // A reading with no sbyte form, such as a DateTime, is returned as it is.
                convertedValue = value;
            }
            catch (FormatException)
            {
                convertedValue = value;
            }
            catch (OverflowException)
            {
                // Out-of-range numbers land here and are returned in their own type.
                convertedValue = value;
            }
            return convertedValue;
        }

        /// <summary>
        /// Produces a boxed DateTime. An 8-byte TypeDateTime payload is a Windows file-time count,
        /// decoded as UTC. Other types are read in their own type and passed to Convert.ChangeType,
        /// which converts strings and DateTime values but throws InvalidCastException for bool and
        /// numeric values, so those come back as the number or bool itself.
        /// </summary>
        public object GetAsDateTime()
        {
            object value = null, convertedValue = null;
            try
            {
                // The cases follow GetAsBool's shape, but here unlisted types are read as text
                // instead of as double.
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        {
                            if (Value.Payload.Length == 1)
                            {
                                value = GetAsBool();
                            }
                            break;
                        }
                    case DataType.TypeByte:
                        {
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsByte();
                            }
                            break;
                        }
                    case DataType.TypeSByte:
                        {
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsSByte();
                            }
                            break;
                        }
                    case DataType.TypeInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsInt16();
                            }
                            break;
                        }
                    case DataType.TypeUInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsUInt16();
                            }
                            break;
                        }
                    case DataType.TypeInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsInt32();
                            }
                            break;
                        }
                    case DataType.TypeUInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsUInt32();
                            }
                            break;
                        }
                    case DataType.TypeInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsInt64();
                            }
                            break;
                        }
                    case DataType.TypeUInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsUInt64();
                            }
                            break;
                        }
                    case DataType.TypeFloat:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsFloat();
                            }
                            break;
                        }
                    case DataType.TypeDouble:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDouble();
                            }
                            break;
                        }
                    case DataType.TypeDateTime:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                // BitConverter reads the 8 bytes in the machine's byte order, and
                                // FromFileTimeUtc counts 100-nanosecond ticks and sets Kind to
                                // Utc. A negative count raises ArgumentOutOfRangeException, which
                                // none of the catch clauses below handle, so it reaches the
                                // caller.
                                value = DateTime.FromFileTimeUtc(BitConverter.ToInt64(Value.Payload, 0));
                                // The decoded DateTime is returned at once and does not pass
                                // through ChangeType.
                                return value;
                            }
                            break;
                        }
                    case DataType.TypeDuration:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDuration();
                            }
                            break;
                        }
                    case DataType.TypeGuid:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsGuid();
                            }
                            break;
                        }
                    case DataType.TypeUnknown:
                        {
                            value = Value;
                            break;
                        }
                    default:
                        {
                            // Unlisted types, strings among them, are read as text so that
                            // ChangeType can parse them as a date in the current culture.
                            value = GetAsString();
                            break;
                        }
                }

                if (value != null)
                {
                    // For a string reading this parses the text. Text that is not a date throws
                    // FormatException, and the string itself is returned.
                    convertedValue = (DateTime)Convert.ChangeType(value, typeof(DateTime));
                }
            }
            catch (InvalidCastException)
            {
                // Numeric and bool readings end here, since IConvertible gives them no conversion
                // to DateTime.
                convertedValue = value;
            }
            catch (FormatException)
            {
                convertedValue = value;
            }
            catch (OverflowException)
            {
                convertedValue = value;
            }
            return convertedValue;
        }

        /// <summary>
        /// Produces a boxed TimeSpan. An 8-byte TypeDuration payload is a tick count, and every
        /// other type is read in its own type and handed to Convert.ChangeType. TimeSpan has no
        /// IConvertible support, so that call succeeds only for a value that already is a TimeSpan.
        /// Other readings, numbers and strings alike, come back unchanged through the
        /// InvalidCastException handler.
        /// </summary>
        public object GetAsDuration()
        {
            object value = null, convertedValue = null;
            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        {
                            if (Value.Payload.Length == 1)
                            {
                                value = GetAsBool();
                            }
                            break;
                        }
                    case DataType.TypeByte:
                        {
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsByte();
                            }
                            break;
                        }
                    case DataType.TypeSByte:
                        {
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsSByte();
                            }
                            break;
                        }
                    case DataType.TypeInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsInt16();
                            }
                            break;
                        }
                    case DataType.TypeUInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsUInt16();
                            }
                            break;
                        }
                    case DataType.TypeInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsInt32();
                            }
                            break;
                        }
                    case DataType.TypeUInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsUInt32();
                            }
                            break;
                        }
                    case DataType.TypeInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsInt64();
                            }
                            break;
                        }
                    case DataType.TypeUInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsUInt64();
                            }
                            break;
                        }
                    case DataType.TypeFloat:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsFloat();
                            }
                            break;
                        }
                    case DataType.TypeDouble:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDouble();
                            }
                            break;
                        }
                    case DataType.TypeDateTime:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDateTime();
                            }
                            break;
                        }
                    case DataType.TypeDuration:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                // A tick is 100 nanoseconds, so a stored 10,000,000 gives one
                                // second; the bytes are read in machine order.
                                value = TimeSpan.FromTicks(BitConverter.ToInt64(Value.Payload, 0));
                                return value;
                            }
                            break;
                        }
                    case DataType.TypeGuid:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsDateTime();
                            }
                            break;
                        }
                    case DataType.TypeUnknown:
                        {
                            value = Value;
                            break;
                        }
                    default:
                        {
                            // Text readings are passed on, but ChangeType cannot turn a string
                            // into a TimeSpan, so the caller receives the string.
                            value = GetAsString();
                            break;
                        }
                }

                if (value != null)
                {
                    // This line yields a TimeSpan only when the reading already is one.
                    convertedValue = (TimeSpan)Convert.ChangeType(value, typeof(TimeSpan));
                }
            }
            catch (InvalidCastException)
            {
                // This is the usual exit for non-duration sources and returns their own-typed
                // reading.
                convertedValue = value;
            }
            catch (FormatException)
            {
                convertedValue = value;
            }
            catch (OverflowException)
            {
                convertedValue = value;
            }
            return convertedValue;
        }

        /// <summary>
        /// Produces a boxed Guid. A TypeGuid variant is read through GetAsString and parsed as Guid
        /// text. Other string readings are parsed the same way, and the remaining readings go
        /// through Convert.ChangeType, which fails for numbers and bools and returns them
        /// unchanged.
        /// </summary>
        public object GetAsGuid()
        {
            object value = null, convertedValue = null;
            try
            {
                switch (GetVariantType())
                {
                    case DataType.TypeBool:
                        {
                            if (Value.Payload.Length == 1)
                            {
                                value = GetAsBool();
                            }
                            break;
                        }
                    case DataType.TypeByte:
                        {
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsByte();
                            }
                            break;
                        }
                    case DataType.TypeSByte:
                        {
                            if (Value.Payload.Length >= 1)
                            {
                                value = GetAsSByte();
                            }
                            break;
                        }
                    case DataType.TypeInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsInt16();
                            }
                            break;
                        }
                    case DataType.TypeUInt16:
                        {
                            if (Value.Payload.Length == 2)
                            {
                                value = GetAsUInt16();
                            }
                            break;
                        }
                    case DataType.TypeInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsInt32();
                            }
                            break;
                        }
                    case DataType.TypeUInt32:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsUInt32();
                            }
                            break;
                        }
                    case DataType.TypeInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsInt64();
                            }
                            break;
                        }
                    case DataType.TypeUInt64:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsUInt64();
                            }
                            break;
                        }
                    case DataType.TypeFloat:
                        {
                            if (Value.Payload.Length == 4)
                            {
                                value = GetAsFloat();
                            }
                            break;
                        }
                    case DataType.TypeDouble:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDouble();
                            }
                            break;
                        }
                    case DataType.TypeDateTime:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDateTime();
                            }
                            break;
                        }
                    case DataType.TypeDuration:
                        {
                            if (Value.Payload.Length == 8)
                            {
                                value = GetAsDuration();
                            }
                            break;
                        }
                    case DataType.TypeGuid:
                        {
                            // Unlike the other direct branches, this one checks no payload length
                            // and depends on the text form that GetAsString produces.
                            string tempValue = (string)GetAsString();
                            // Text that does not parse as a Guid throws FormatException while
                            // value is still null, so the method returns null rather than the
                            // string; a null string raises ArgumentNullException, which is not
                            // caught.
                            Guid result = new Guid(tempValue);
                            value = result;
                            return value;
                        }
                    case DataType.TypeUnknown:
                        {
                            value = Value;
                            break;
                        }
                    default:
                        {
                            value = GetAsString();
                            break;
                        }
                }

                // Non-Guid variant types arrive here with their own-typed reading, or with null
                // after a length mismatch.
                if (value != null)
                {
                    // Strings are parsed directly because ChangeType offers no path from string to
                    // Guid.
                    if (value.GetType() == typeof(string))
                    {
                        string valueString = (string)value;
                        convertedValue = new Guid(valueString);
                    }
                    else
                    {
                        // Guid is not IConvertible, so for a non-string reading this succeeds only
                        // if the reading already is a Guid; otherwise InvalidCastException returns
                        // the reading.
                        convertedValue = (Guid)Convert.ChangeType(value, typeof(Guid));
                    }
                }
            }
            catch (InvalidCastException)
            {
                convertedValue = value;
            }
            catch (FormatException)
            {
                convertedValue = value;
            }
            catch (OverflowException)
            {
                convertedValue = value;
            }
            return convertedValue;
        }

        /// <summary>
        /// Hands back the payload bytes as Value.Payload provides them, without checking the
        /// variant type.
        /// </summary>
        public byte[] GetAsByteString()
        {
            return Value.Payload;
        }

        /// <summary>
        /// Reads localized text as a plain string through GetAsString; the cast requires that call
        /// to return a string or null.
        /// </summary>
        public string GetAsLocalizedText()
        {
            return (string)GetAsString();
        }

        /// <summary>
        /// Reads the value in the type named by the variant's raw type code. It returns that
        /// reading as is when it already matches targetType, and otherwise passes it to
        /// GetValueInTargetType. For an Int32 variant and a TypeDouble target, GetAsInt32 runs
        /// first and the int then goes to GetValueInTargetType. Any exception inside leads to the
        /// catch-all, which returns the native reading if there is one, or null if the reader
        /// itself threw.
        /// </summary>
        public object GetScalarValue(DataType targetType)
        {
            object tempObj = null;
            try
            {
                // The switch takes the raw Value.Type through EnumFactory.IntToDataType rather
                // than calling GetVariantType.
                switch (EnumFactory.IntToDataType(Value.Type))
                {
                    case DataType.TypeBool:
                        tempObj = GetAsBool();
                        return (DataType.TypeBool == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeByte:
                        tempObj = GetAsByte();
                        return (targetType == DataType.TypeUnknown) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeDateTime:
                        tempObj = GetAsDateTime();
                        return (targetType == DataType.TypeUnknown) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeDouble:
                        tempObj = GetAsDouble();
                        return (DataType.TypeDouble == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeDuration:
                        tempObj = GetAsDuration();
                        return (DataType.TypeDuration == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeFloat:
                        tempObj = GetAsFloat();
                        return (DataType.TypeFloat == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeGuid:
                        tempObj = GetAsGuid();
                        return (DataType.TypeGuid == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeInt16:
                        tempObj = GetAsInt16();
                        return (DataType.TypeInt16 == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeInt32:
                        tempObj = GetAsInt32();
                        return (DataType.TypeInt32 == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeInt64:
                        tempObj = GetAsInt64();
                        return (DataType.TypeInt64 == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeLocalizedText:
                        tempObj = GetAsLocalizedText();
                        return (DataType.TypeLocalizedText == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeSByte:
                        tempObj = GetAsSByte();
                        return (DataType.TypeSByte == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeString:
                        tempObj = GetAsString();
                        return (DataType.TypeString == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeUInt16:
                        tempObj = GetAsUInt16();
                        return (DataType.TypeUInt16 == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeUInt32:
                        tempObj = GetAsUInt32();
                        return (DataType.TypeUInt32 == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeUInt64:
                        tempObj = GetAsUInt64();
                        return (DataType.TypeUInt64 == targetType) ? tempObj : GetValueInTargetType(targetType, tempObj);
                    case DataType.TypeUnknown:
                        // Unknown types ignore targetType and return the string reading.
                        return GetAsString();
                    default:
                        // Types outside the listed cases also fall back to the string reading,
                        // whatever target was asked for.
                        return GetAsString();
                }
            }
            catch
            {
                // tempObj is null when the reader failed, and holds the native reading when only
                // the target conversion failed.
                return tempObj;
            }
        }

        /// <summary>
        /// Picks the array reader for targetType and returns its typed array, falling back to the
        /// raw variant when the reader gives null or an empty array. Unlike GetScalarValue, the
        /// choice rests on the requested type rather than on the variant's own type. The casts
        /// assume each reader returns exactly that array type or null, and nothing here catches
        /// exceptions, so a failing reader or cast reaches the caller.
        /// </summary>
        public object GetValueInTargetArrayType(DataType targetType)
        {
            switch (targetType)
            {
                case DataType.TypeBool:
                    {
                        bool[] values = (bool[])GetAsBoolArray();
                        // An empty array is handled like null, so a valid zero-length array and a
                        // read that produced nothing both give back Value.
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeByte:
                    {
                        // Every typed branch below repeats this read, cast and null-or-empty
                        // fallback for its own element type.
                        byte[] values = (byte[])GetAsByteArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeDateTime:
                    {
                        DateTime[] values = (DateTime[])GetAsDateTimeArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeDouble:
                    {
                        double[] values = (double[])GetAsDoubleArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeDuration:
                    {
                        TimeSpan[] values = (TimeSpan[])GetAsDurationArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeFloat:
                    {
                        float[] values = (float[])GetAsFloatArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeGuid:
                    {
                        Guid[] values = (Guid[])GetAsGuidArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeInt16:
                    {
                        short[] values = (short[])GetAsInt16Array();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeInt32:
                    {
                        int[] values = (int[])GetAsInt32Array();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeInt64:
                    {
                        long[] values = (long[])GetAsInt64Array();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeSByte:
                    {
                        sbyte[] values = (sbyte[])GetAsSByteArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeUInt16:
                    {
                        ushort[] values = (ushort[])GetAsUInt16Array();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeUInt32:
                    {
                        uint[] values = (uint[])GetAsUInt32Array();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeUInt64:
                    {
                        ulong[] values = (ulong[])GetAsUInt64Array();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
                case DataType.TypeUnknown:
                    {
                        // TypeUnknown skips reading altogether and returns the variant unchanged.
                        return Value;
                    }
                default:
                    {
                        // Every target not listed, strings among them, is read as a string array,
                        // with the same fallback to Value when that array is null or empty.
                        string[] values = (string[])GetAsStringArray();
                        if (values != null && values.Length > 0)
                        {
                            return values;
                        }
                        else
                        {
                            return Value;
                        }
                    }
            }
        }

        #endregion
    }
}
