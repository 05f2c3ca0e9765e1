/*
 * Translates browse requests and results among three contract generations (V1, V2 and V3) through
 * static extension methods, each chosen by the static type of its argument. Composite objects are
 * rebuilt top-down: a browse result converts its node collection, each node its direction and
 * source handle, and each handle its key Value. Entities descend through facets, attributes and
 * properties to the same Value conversion. V3 values leave through typed getters into V1 variants,
 * and variants return by being formatted to text and reparsed under a type taken from a mapping
 * table. The methods keep no state between calls.
 */
using System;
using System.Text;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V1.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Common;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V2.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Common
{
    /// <summary>
    /// These extension methods move browse contracts between V1, V2 and V3. V1/V2 pairs forward to
    /// Browse.V2.Common.NamespaceConversions, and every path to or from V3 is written here.
    /// Value/Variant content always passes through V1 form. Reference-type inputs are checked and
    /// throw ArgumentNullException, and enums are matched by member name with a fallback for each
    /// type.
    /// </summary>
    public static class NamespaceConversions
    {
        /// <summary>
        /// This narrows a V3 schema-style data type to the closest V1 DataType. Several V3 types
        /// share one V1 type, so the mapping is not reversible. Members without a case, such as
        /// TypeString, TypeAnyUri, TypeToken and TypeValueArray, fall back to TypeString.
        /// Round-trip examples through ConvertDataTypeToValueDataType: TypeNonNegativeInteger
        /// becomes TypeInt32, which comes back as TypeInt; TypeLanguage becomes TypeLocaleID, which
        /// comes back as TypeString.
        /// </summary>
        public static Browse.V1.Common.DataType ConvertValueDataTypeToDataType(ValueDataType vdt) {
            // Because result starts at TypeString and the switch has no default branch, any
            // ValueDataType member without a case here, including any member added to the enum, is
            // reported as TypeString instead of raising an error. A new member needs its own case
            // to be reported as anything else.
            Browse.V1.Common.DataType result = Browse.V1.Common.DataType.TypeString;
            // Every case assigns once and then breaks, so the order of the cases has no effect and
            // no input can match two of them.
            switch (vdt) {
              case ValueDataType.TypeBase64Binary:
                // base64Binary is narrowed to the V1 byte array type, and ConvertToV1 likewise
                // reads a Value of this type with GetByteArray.
                result = Browse.V1.Common.DataType.TypeByteArray; break;
              case ValueDataType.TypeBoolean:
                // Boolean round-trips: V1 TypeBool comes back through
                // ConvertDataTypeToValueDataType as TypeBoolean.
                result = Browse.V1.Common.DataType.TypeBool; break;
              // In XML Schema, "byte" is signed and "unsignedByte" is unsigned. So V3 TypeByte
              // pairs with V1 TypeSByte, and TypeUnsignedByte pairs with V1 TypeByte.
              // ConvertDataTypeToValueDataType uses the same pairing in reverse, so keep both in
              // step.
              case ValueDataType.TypeByte:
                result = Browse.V1.Common.DataType.TypeSByte; break;
              case ValueDataType.TypeChar:
                // V3 TypeChar is reported as V1 TypeChar, but the reverse table lists TypeChar
                // among its empty cases. The sequence is therefore TypeChar to TypeChar to
                // TypeString, and the type does not return as TypeChar.
                result = Browse.V1.Common.DataType.TypeChar; break;
              // Date, time and dateTime all collapse to V1 TypeDateTime. The reverse map returns
              // TypeDateTime for each, so a date or time alone does not keep its own type.
              case ValueDataType.TypeDate:
                result = Browse.V1.Common.DataType.TypeDateTime; break;
              case ValueDataType.TypeDateTime:
                result = Browse.V1.Common.DataType.TypeDateTime; break;
              case ValueDataType.TypeDecimal:
                // Decimal is reported as TypeDouble, which the reverse table keeps as TypeDouble,
                // so a decimal type comes back as double. ConvertToV1 likewise sends decimal
                // content through GetDouble.
                result = Browse.V1.Common.DataType.TypeDouble; break;
              case ValueDataType.TypeDouble:
                result = Browse.V1.Common.DataType.TypeDouble; break;
              case ValueDataType.TypeDuration:
                // Duration round-trips in this table: V3 TypeDuration maps to V1 TypeDuration, and
                // that maps back to TypeDuration.
                result = Browse.V1.Common.DataType.TypeDuration; break;
              case ValueDataType.TypeFloat:
                // Float round-trips: V1 TypeFloat maps back to TypeFloat.
                result = Browse.V1.Common.DataType.TypeFloat; break;
              case ValueDataType.TypeGuid:
                // Guid round-trips: V1 TypeGuid maps back to TypeGuid.
                result = Browse.V1.Common.DataType.TypeGuid; break;
              // hexBinary and base64Binary both become TypeByteArray. The reverse map turns
              // TypeByteArray into TypeValueArray, so neither binary kind maps back to itself.
              case ValueDataType.TypeHexBinary:
                result = Browse.V1.Common.DataType.TypeByteArray; break;
              case ValueDataType.TypeInt:
                // Six V3 members are reported as TypeInt32, and TypeInt is the only one the
                // reverse table restores, because TypeInt32 always maps back to TypeInt.
                result = Browse.V1.Common.DataType.TypeInt32; break;
              // integer, negativeInteger, nonNegativeInteger, nonPositiveInteger and
              // positiveInteger all report TypeInt32. The reverse map returns TypeInt for it, so
              // only int keeps its own type.
              case ValueDataType.TypeInteger:
                result = Browse.V1.Common.DataType.TypeInt32; break;
              // The language type reports TypeLocaleID, which the reverse map turns into
              // TypeString.
              case ValueDataType.TypeLanguage:
                result = Browse.V1.Common.DataType.TypeLocaleID; break;
              case ValueDataType.TypeLong:
                // Long round-trips: TypeInt64 maps back to TypeLong.
                result = Browse.V1.Common.DataType.TypeInt64; break;
              case ValueDataType.TypeNegativeInteger:
                result = Browse.V1.Common.DataType.TypeInt32; break;
              case ValueDataType.TypeNonNegativeInteger:
                result = Browse.V1.Common.DataType.TypeInt32; break;
              case ValueDataType.TypeNonPositiveInteger:
                result = Browse.V1.Common.DataType.TypeInt32; break;
              case ValueDataType.TypePositiveInteger:
                result = Browse.V1.Common.DataType.TypeInt32; break;
              case ValueDataType.TypeShort:
                // Short round-trips: TypeInt16 maps back to TypeShort.
                result = Browse.V1.Common.DataType.TypeInt16; break;
              case ValueDataType.TypeTime:
                result = Browse.V1.Common.DataType.TypeDateTime; break;
              case ValueDataType.TypeUnsignedByte:
                // This is the other half of the byte pairing. unsignedByte goes to V1 TypeByte,
                // and V1 TypeByte comes back as TypeUnsignedByte.
                result = Browse.V1.Common.DataType.TypeByte; break;
              case ValueDataType.TypeUnsignedInt:
                // The unsigned int, long and short members each map to the V1 unsigned type of the
                // same width. The reverse table restores each of them, so all three round-trip.
                result = Browse.V1.Common.DataType.TypeUInt32; break;
              case ValueDataType.TypeUnsignedLong:
                // unsignedLong goes to TypeUInt64, which the reverse table maps back to
                // TypeUnsignedLong.
                result = Browse.V1.Common.DataType.TypeUInt64; break;
              case ValueDataType.TypeUnsignedShort:
                // unsignedShort goes to TypeUInt16, which the reverse table maps back to
                // TypeUnsignedShort.
                result = Browse.V1.Common.DataType.TypeUInt16; break;
            }
            return result;
        }

        /// <summary>
        /// This widens a V1 DataType to a V3 ValueDataType. Every array type becomes
        /// TypeValueArray, so the element type is not recorded in the result. Members that are not
        /// listed, and every case that only breaks, keep the TypeString default. TypeChar is among
        /// these, so no V1 type maps to V3 TypeChar.
        /// </summary>
        public static ValueDataType ConvertDataTypeToValueDataType(Browse.V1.Common.DataType dataType) {
            // ConvertToV3 passes this TypeString start to Value.Parse for any V1 type that gets no
            // assignment below, so such a variant's text is parsed under TypeString. Example: a V1
            // TypeLocaleID variant comes back as a Value parsed with TypeString.
            ValueDataType result = ValueDataType.TypeString;            
            // Only the member's identity matters here. Each case sets at most one value and then
            // breaks, so case order has no effect.
            switch(dataType) {
                case Browse.V1.Common.DataType.TypeBool:
                    // Bool maps to TypeBoolean, the inverse of the forward table's TypeBoolean
                    // case.
                    result = ValueDataType.TypeBoolean;
                    break;
                case Browse.V1.Common.DataType.TypeBoolArray:
                    // Every V1 array member below maps to TypeValueArray. Example: a V1
                    // TypeDoubleArray variant reaches V3 as a TypeValueArray Value, and converting
                    // that Value back with ConvertToV1 lands in that method's default case, so the
                    // array content does not survive the return trip.
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeByte:
                    result = ValueDataType.TypeUnsignedByte;
                    break;
                case Browse.V1.Common.DataType.TypeByteArray:
                    result = ValueDataType.TypeValueArray;
                    break;
                // V1 TypeDateTime always yields TypeDateTime. V3 TypeDate and TypeTime, which
                // ConvertValueDataTypeToDataType reports as TypeDateTime, therefore return as
                // TypeDateTime.
                case Browse.V1.Common.DataType.TypeDateTime:
                    result = ValueDataType.TypeDateTime;
                    break;
                case Browse.V1.Common.DataType.TypeDateTimeArray:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeDouble:
                    // V1 TypeDouble maps back to TypeDouble. A V3 decimal also ends up here after
                    // one round trip.
                    result = ValueDataType.TypeDouble;
                    break;
                case Browse.V1.Common.DataType.TypeDoubleArray:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeDuration:
                    // V1 TypeDuration comes back as TypeDuration. ConvertToV1 sends a V3 duration
                    // as a string, so whether that variant reaches this case depends on the type
                    // code its string-built variant carries.
                    result = ValueDataType.TypeDuration;
                    break;
                case Browse.V1.Common.DataType.TypeDurationArray:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeFloat:
                    // Float is restored to TypeFloat, matching the forward table.
                    result = ValueDataType.TypeFloat;
                    break;
                case Browse.V1.Common.DataType.TypeFloatArray:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeGuid:
                    // Guid is restored to TypeGuid, matching the forward table.
                    result = ValueDataType.TypeGuid;
                    break;
                case Browse.V1.Common.DataType.TypeGuidArray:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeInt16:
                    // Signed widths map to schema types: TypeInt16, TypeInt32 and TypeInt64 become
                    // TypeShort, TypeInt and TypeLong.
                    result = ValueDataType.TypeShort;
                    break;
                case Browse.V1.Common.DataType.TypeInt16Array:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeInt32:
                    // Every V3 type reported as TypeInt32 (int, integer and the four bounded
                    // integer kinds, six in all) returns here as TypeInt.
                    result = ValueDataType.TypeInt;
                    break;
                case Browse.V1.Common.DataType.TypeInt32Array:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeInt64:
                    // TypeInt64 becomes TypeLong, the inverse of the forward table's TypeLong
                    // case.
                    result = ValueDataType.TypeLong;
                    break;
                case Browse.V1.Common.DataType.TypeInt64Array:
                    result = ValueDataType.TypeValueArray;
                    break;
                // This mirrors the pairing in ConvertValueDataTypeToDataType. V1 TypeSByte is V3
                // TypeByte, the signed schema byte, and V1 TypeByte is V3 TypeUnsignedByte.
                case Browse.V1.Common.DataType.TypeSByte:
                    result = ValueDataType.TypeByte;
                    break;
                case Browse.V1.Common.DataType.TypeSByteArray:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeUInt16:
                    // Unsigned widths map to the schema unsigned types of the same width, which
                    // matches the forward table one to one.
                    result = ValueDataType.TypeUnsignedShort;
                    break;
                case Browse.V1.Common.DataType.TypeUInt16Array:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeUInt32:
                    // TypeUInt32 becomes TypeUnsignedInt, the inverse of the forward
                    // TypeUnsignedInt case.
                    result = ValueDataType.TypeUnsignedInt;
                    break;
                case Browse.V1.Common.DataType.TypeUInt32Array:
                    result = ValueDataType.TypeValueArray;
                    break;
                case Browse.V1.Common.DataType.TypeUInt64:
                    // TypeUInt64 becomes TypeUnsignedLong, the inverse of the forward
                    // TypeUnsignedLong case.
                    result = ValueDataType.TypeUnsignedLong;
                    break;
                case Browse.V1.Common.DataType.TypeUInt64Array:
                    result = ValueDataType.TypeValueArray;
                    break;
                // These cases only leave the TypeString default in place and behave the same as an
                // unlisted member. Adding an assignment to any of them changes how that type's
                // text is parsed in ConvertToV3.
                case Browse.V1.Common.DataType.TypeChar:
                    break;
                case Browse.V1.Common.DataType.TypeString:
                    break;
                case Browse.V1.Common.DataType.TypeByteString:
                    break;
                case Browse.V1.Common.DataType.TypeLocaleID:
                    break;
                case Browse.V1.Common.DataType.TypeLocalizedText:
                    break;
                case Browse.V1.Common.DataType.TypeCharArray:
                    break;
                case Browse.V1.Common.DataType.TypeStringArray:
                    break;
                case Browse.V1.Common.DataType.TypeByteStringArray:
                    break;
                case Browse.V1.Common.DataType.TypeLocaleIDArray:
                    break;
                case Browse.V1.Common.DataType.TypeLocalizedTextArray:
                    break;
            }
            return result;
        }

        #region --- Variant & VariantCollection ---
        /// <summary>
        /// V1/V2 pairs are handled by Browse.V2.Common.NamespaceConversions, and this overload only
        /// forwards. The class name must stay fully qualified: an unqualified ConvertToV1(value)
        /// would bind to this same overload and recurse until the stack overflows. The same holds
        /// for every forwarding overload in this class.
        /// </summary>
        public static Browse.V1.Contracts.Variant ConvertToV1(this Browse.V2.Contracts.Variant value) { 
            // No null check is made here. A null argument is passed as it is to the V2-namespace
            // converter.
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value); 
        }

        /// <summary>
        /// Chooses a typed getter from value.DataType and hands its result to
        /// VariantFactory.MakeVariantValue. The factory overload that runs, and so the kind of V1
        /// variant, is therefore fixed by each getter's return type. The stored item is never
        /// inspected here: the DataType field alone chooses the branch, so DataType and the stored
        /// content must agree.
        /// </summary>
        public static Browse.V1.Contracts.Variant ConvertToV1(this Value value) {
            // The check is needed because an extension method can be called on a null reference.
            // Without it, the failure would be a NullReferenceException from value.DataType rather
            // than an ArgumentNullException naming the parameter.
            if (value == null) { throw new ArgumentNullException("value"); }

            // Every branch, the default included, assigns v1 before it breaks, so this null
            // initializer is always overwritten.
            Browse.V1.Contracts.Variant v1 = null;
            // Each case ends in break, so the cases are independent and their order has no effect.
            switch(value.DataType) {
                // The string-derived schema types (anyURI, language, normalizedString, QName,
                // token) are sent as plain text. ConvertDataTypeToValueDataType produces none of
                // these types, so they do not return as their original type.
                case ValueDataType.TypeAnyUri:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeBase64Binary:
                    // base64Binary and hexBinary both go out as the raw bytes from GetByteArray.
                    // The V1 variant does not record which text encoding the V3 type used.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetByteArray());
                    break;
                case ValueDataType.TypeBoolean:
                    // The boolean keeps its own getter and factory overload, and the data-type
                    // table reports it as TypeBool.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetBoolean());
                    break;
                case ValueDataType.TypeByte:
                    // V3 TypeByte is the signed schema byte. The return type of GetByte selects
                    // the factory overload, and the data-type table reports this member as V1
                    // TypeSByte.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetByte());
                    break;
                case ValueDataType.TypeChar:
                    // The char is sent as its numeric UTF-16 code unit, so 'A' goes out as 65.
                    // ConvertDataTypeToValueDataType never returns TypeChar, so a char sent this
                    // way does not come back as V3 TypeChar.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue((UInt16)value.GetChar());
                    break;
                case ValueDataType.TypeDate:
                    // Date and time each use their own getter, yet ConvertValueDataTypeToDataType
                    // reports both as TypeDateTime. The type label and the variant built here
                    // therefore come from different places.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetDate());
                    break;
                case ValueDataType.TypeDateTime:
                    // dateTime uses GetDateTime, and its type label TypeDateTime round-trips
                    // through both tables.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetDateTime());
                    break;
                // Decimal values travel as double, so only about 15 to 17 significant digits
                // survive, and longer decimals come back rounded. ConvertValueDataTypeToDataType
                // likewise reports TypeDecimal as TypeDouble.
                case ValueDataType.TypeDecimal:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetDouble());
                    break;
                case ValueDataType.TypeDouble:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetDouble());
                    break;
                // The duration is sent in its string form rather than as a duration value, even
                // though ConvertValueDataTypeToDataType reports TypeDuration as V1 TypeDuration.
                case ValueDataType.TypeDuration:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeFloat:
                    // Float keeps its own getter and factory overload, unlike decimal, which is
                    // widened through GetDouble.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetFloat());
                    break;
                // The XML Schema calendar fragments (gDay, gMonth, gMonthDay, gYear, gYearMonth)
                // are sent as their text. ConvertDataTypeToValueDataType never produces any of
                // these types, so they cannot come back as themselves.
                case ValueDataType.TypeGDay:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeGMonth:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeGMonthDay:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeGuid:
                    // The guid is read through GetGuid rather than as text, unlike the
                    // string-carried types in this switch.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetGuid());
                    break;
                case ValueDataType.TypeGYear:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeGYearMonth:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeHexBinary:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetByteArray());
                    break;
                case ValueDataType.TypeInt:
                    // TypeInt and TypeInteger have separate getters, so their variants can differ
                    // in kind even though the data-type table reports both as TypeInt32.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetInt());
                    break;
                case ValueDataType.TypeInteger:
                    // GetInteger and the four bounded integer getters below each pass their own
                    // return type to the factory. This method does not check the sign or range
                    // that the schema names imply.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetInteger());
                    break;
                case ValueDataType.TypeLanguage:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeLong:
                    // Long, short and the unsigned members below each use the getter of the
                    // matching width.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetLong());
                    break;
                case ValueDataType.TypeNegativeInteger:
                    // negativeInteger and its three bounded siblings below are read by dedicated
                    // getters, and only the getter's return type reaches the factory.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetNegativeInteger());
                    break;
                case ValueDataType.TypeNonNegativeInteger:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetNonNegativeInteger());
                    break;
                case ValueDataType.TypeNonPositiveInteger:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetNonPositiveInteger());
                    break;
                case ValueDataType.TypeNormalizedString:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypePositiveInteger:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetPositiveInteger());
                    break;
                case ValueDataType.TypeQName:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeShort:
                    // Short uses GetShort, and the data-type table reports it as TypeInt16.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetShort());
                    break;
                case ValueDataType.TypeString:
                    // Plain strings share this factory call with anyURI, duration, the five
                    // calendar fragments, language, normalizedString, QName and token. On the V1
                    // side their content is indistinguishable from a plain string.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeTime:
                    // Time is read with GetTime. The TypeDate case explains how its type label is
                    // chosen.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetTime());
                    break;
                case ValueDataType.TypeToken:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetString());
                    break;
                case ValueDataType.TypeUnsignedByte:
                    // The unsigned members keep their width through dedicated getters, and the
                    // data-type table maps each back to the same unsigned type.
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetUnsignedByte());
                    break;
                case ValueDataType.TypeUnsignedInt:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetUnsignedInt());
                    break;
                case ValueDataType.TypeUnsignedLong:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetUnsignedLong());
                    break;
                case ValueDataType.TypeUnsignedShort:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(value.GetUnsignedShort());
                    break;
                // Any data type without a case here, for example TypeValueArray, produces a
                // variant built from the integer 0. Its original content is not carried into V1,
                // nor into V2, which is built from this result. A new ValueDataType member needs
                // its own case to keep its content.
                default:
                    v1 = Browse.V1.Common.VariantFactory.MakeVariantValue(0);
                    break;
            }
            return v1;
        }



        /// <summary>
        /// This forwards the V1-to-V2 direction. The qualified class name is what keeps the call
        /// from binding back to this method.
        /// </summary>
        public static Browse.V2.Contracts.Variant ConvertToV2(this Browse.V1.Contracts.Variant value) {
            // Forwards the reference as it is, and adds no null check of its own.
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// V3 reaches V2 only through V1, so a V2 variant holds no more than the V1 conversion
        /// keeps: decimals become doubles, durations become text, and unlisted types become 0.
        /// </summary>
        public static Browse.V2.Contracts.Variant ConvertToV2(this Value value) {
            // Checked again here, even though ConvertToV1 performs the same check, so that the
            // exception comes from the method the caller actually invoked.
            if(value == null) { throw new ArgumentNullException("value"); }

            // The V1 step makes every type decision, including decimal narrowing and the 0
            // default. A case added to the V3-to-V1 switch therefore reaches V2 without any change
            // here.
            Browse.V1.Contracts.Variant v1Value = value.ConvertToV1();
            // Binds to the forwarding V1-to-V2 overload because v1Value is declared as the V1
            // variant type, so this method is not re-entered.
            return v1Value.ConvertToV2();
        }



        /// <summary>
        /// V1 variants reach V3 by way of text. The variant's integer type code becomes a V1
        /// DataType, which is mapped with ConvertDataTypeToValueDataType, and the variant's string
        /// form is reparsed as the mapped type. Whatever GetAsString produces must therefore be
        /// accepted by Value.Parse for that type. Every V1 array type maps to TypeValueArray, and
        /// TypeChar, TypeLocaleID and the other string-like types come back as TypeString.
        /// </summary>
        public static Value ConvertToV3(this Browse.V1.Contracts.Variant value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // value.Type is an integer type code, and IntToDataType turns it into the V1 DataType
            // that decides how the text is reparsed. That factory decides how an unrecognized code
            // is handled.
            Browse.V1.Common.DataType dataType = Browse.V1.Common.EnumFactory.IntToDataType(value.Type);
            // Example: a code that maps to TypeUInt16 gives TypeUnsignedShort, so text such as 65
            // is parsed as an unsigned short. A code that maps to TypeCharArray falls to the
            // TypeString default.
            ValueDataType vdt = ConvertDataTypeToValueDataType(dataType);

            // Only Parse, below, fills the new Value. This method sets nothing else on it.
            Value v3 = new Value();
            // The reader is created per call around the incoming variant and is used only to
            // obtain its text form.
            Browse.V1.Common.VariantReader reader = new V1.Common.VariantReader(value);
            // The explicit cast needs GetAsString to produce a string at run time. Any other
            // object type raises InvalidCastException on this line.
            String data = (String)reader.GetAsString();
            // Parse receives the mapped type, not the variant's own, which is why string-like and
            // array codes are parsed as TypeString or TypeValueArray. If Parse throws, the
            // exception leaves this method and no Value is returned.
            v3.Parse(data, vdt);
            return v3;
        }

        /// <summary>
        /// V2 reaches V3 through V1 as well. The V2 variant first takes on V1's limits and is then
        /// reparsed from text by the V1 overload.
        /// </summary>
        public static Value ConvertToV3(this Browse.V2.Contracts.Variant value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // The V2 variant is first narrowed by the V2-namespace converter, and the V1 overload
            // then handles only what V1 form holds.
            Browse.V1.Contracts.Variant v1Value = value.ConvertToV1();
            // Resolves to the V1 variant overload above because v1Value is declared as the V1
            // type.
            return v1Value.ConvertToV3();
        }




        /// <summary>
        /// Forwards the collection reference as it is. This overload makes no null check.
        /// </summary>
        public static Browse.V1.Contracts.VariantCollection ConvertToV1(this Browse.V2.Contracts.VariantCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Elements are converted one at a time, in order, and the result has the same count. An
        /// empty input gives an empty collection. A null element throws ArgumentNullException from
        /// the element conversion, and no partial collection is returned.
        /// </summary>
        public static Browse.V1.Contracts.VariantCollection ConvertToV1(this ValueCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.VariantCollection v1 = new Browse.V1.Contracts.VariantCollection();
            // foreach walks the collection in its enumeration order and adds each converted
            // element in turn, so positions correspond one to one.
            foreach(Value v in value) {
                v1.Add(v.ConvertToV1());
            }
            return v1;
        }



        /// <summary>
        /// Forwards the V1 collection unchanged to the V2-namespace converter, with no check here.
        /// </summary>
        public static Browse.V2.Contracts.VariantCollection ConvertToV2(this Browse.V1.Contracts.VariantCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// This follows the pattern of the V1 collection conversion. An empty collection gives an
        /// empty V2 collection, and each element travels from V3 through V1 to V2. A null element
        /// throws ArgumentNullException from the element conversion, so no partial collection is
        /// returned.
        /// </summary>
        public static Browse.V2.Contracts.VariantCollection ConvertToV2(this ValueCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.VariantCollection v2 = new Browse.V2.Contracts.VariantCollection();
            foreach(Value v in value) {
                v2.Add(v.ConvertToV2());
            }
            return v2;
        }

        /// <summary>
        /// Each variant is reparsed from text. A null element, or text that Parse rejects, ends the
        /// whole conversion with no partial result.
        /// </summary>
        public static ValueCollection ConvertToV3(this Browse.V1.Contracts.VariantCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            ValueCollection v3 = new ValueCollection();
            // Each variant's V3 type comes from the data-type table. A collection that mixes V1
            // types therefore yields Values of mixed V3 types, in the same order.
            foreach(Browse.V1.Contracts.Variant v in value) {
                v3.Add(v.ConvertToV3());
            }
            return v3;
        }

        /// <summary>
        /// Each V2 variant is narrowed to V1 and then reparsed from text, which is two conversions
        /// per element. A null collection or a null element throws ArgumentNullException, and a
        /// Parse failure on any element ends the whole call.
        /// </summary>
        public static ValueCollection ConvertToV3(this Browse.V2.Contracts.VariantCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            ValueCollection v3 = new ValueCollection();
            foreach(Browse.V2.Contracts.Variant v in value) {
                v3.Add(v.ConvertToV3());
            }
            return v3;
        }

        #endregion


        #region --- ArchestraRelationship ---
        /// <summary>
        /// The enum forwarders take a value type, so there is no null to check before forwarding.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraRelationshipType ConvertToV1(this Browse.V2.Contracts.ArchestraRelationshipType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        public static Browse.V1.Contracts.ArchestraRelationshipType ConvertToV1(this Browse.V3.Contracts.ArchestraRelationshipType value) {
            Browse.V1.Contracts.ArchestraRelationshipType v1 = Browse.V1.Contracts.ArchestraRelationshipType.Hierarchical;
            // Enum values cross versions by member name: the source value's ToString() is parsed
            // as the target enum. Renumbering members in one contract does not change the result,
            // but renaming a member breaks the match. Enum.TryParse sets its out argument to the
            // zero value when it fails, overwriting the initializer, so the reassignment inside
            // the if is what supplies the Hierarchical fallback. Matching is case-sensitive. An
            // undefined numeric value such as 42 formats as "42", which TryParse accepts, so it
            // passes through as an undefined 42 instead of falling back.
            if (!Enum.TryParse<Browse.V1.Contracts.ArchestraRelationshipType>(value.ToString(), out v1)) {
                v1 = Browse.V1.Contracts.ArchestraRelationshipType.Hierarchical;
            }
            return v1;
        }

        /// <summary>
        /// Passes the V1 relationship type straight to the V2-namespace converter.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraRelationshipType ConvertToV2(this Browse.V1.Contracts.ArchestraRelationshipType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// This uses the same name match as the V1 overload. A V3 member name that V2 lacks becomes
        /// Hierarchical.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraRelationshipType ConvertToV2(this Browse.V3.Contracts.ArchestraRelationshipType value) {
            Browse.V2.Contracts.ArchestraRelationshipType v2 = Browse.V2.Contracts.ArchestraRelationshipType.Hierarchical;
            // If the enum is declared with the Flags attribute, a combined value formats as
            // comma-separated names. TryParse accepts that text only when every name exists in V2;
            // otherwise the result is Hierarchical.
            if (!Enum.TryParse<Browse.V2.Contracts.ArchestraRelationshipType>(value.ToString(), out v2)) {
                v2 = Browse.V2.Contracts.ArchestraRelationshipType.Hierarchical;
            }
            return v2;
        }

        /// <summary>
        /// This uses the same name match. A V1 member name that V3 lacks becomes Hierarchical.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraRelationshipType ConvertToV3(this Browse.V1.Contracts.ArchestraRelationshipType value) {
            Browse.V3.Contracts.ArchestraRelationshipType v3 = Browse.V3.Contracts.ArchestraRelationshipType.Hierarchical;
            // Example: a V1 member named Hierarchical becomes V3 Hierarchical whatever number
            // either enum gives it. Only the name has to match, and its letter case must agree.
            if (!Enum.TryParse<Browse.V3.Contracts.ArchestraRelationshipType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.ArchestraRelationshipType.Hierarchical;
            }
            return v3;
        }

        /// <summary>
        /// This uses the same name match. A V2 member name that V3 lacks becomes Hierarchical.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraRelationshipType ConvertToV3(this Browse.V2.Contracts.ArchestraRelationshipType value) {
            Browse.V3.Contracts.ArchestraRelationshipType v3 = Browse.V3.Contracts.ArchestraRelationshipType.Hierarchical;
            // V2 input follows the same rule, and a value with no V3 name becomes Hierarchical.
            if (!Enum.TryParse<Browse.V3.Contracts.ArchestraRelationshipType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.ArchestraRelationshipType.Hierarchical;
            }
            return v3;
        }




        /// <summary>
        /// Forwards to the V2-namespace converter without a local null check.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraRelationship ConvertToV1(this Browse.V2.Contracts.ArchestraRelationship value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Id, Name and NamespaceIdentifier are copied as they are, and Type is matched by name
        /// with Hierarchical as the fallback.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraRelationship ConvertToV1(this Browse.V3.Contracts.ArchestraRelationship value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Only Type is converted. Enum ToString and the generic Enum.TryParse do not throw for
            // enum input, so that conversion cannot fail once value is non-null.
            return new Browse.V1.Contracts.ArchestraRelationship() {
                Id = value.Id,
                Name = value.Name,
                NamespaceIdentifier = value.NamespaceIdentifier,
                Type = value.Type.ConvertToV1()
            };
        }



        public static Browse.V2.Contracts.ArchestraRelationship ConvertToV2(this Browse.V1.Contracts.ArchestraRelationship value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Mirrors the V1 overload. The same three members are assigned directly, and Type is
        /// matched by name into V2 with Hierarchical as the fallback.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraRelationship ConvertToV2(this Browse.V3.Contracts.ArchestraRelationship value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.ArchestraRelationship() {
                Id = value.Id,
                Name = value.Name,
                NamespaceIdentifier = value.NamespaceIdentifier,
                Type = value.Type.ConvertToV2()
            };
        }



        /// <summary>
        /// Builds a V3 relationship from V1 with the same four members. Only Type is converted, by
        /// name, with Hierarchical as the fallback.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraRelationship ConvertToV3(this Browse.V1.Contracts.ArchestraRelationship value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestraRelationship() {
                Id = value.Id,
                Name = value.Name,
                NamespaceIdentifier = value.NamespaceIdentifier,
                Type = value.Type.ConvertToV3()
            };
        }

        /// <summary>
        /// V2 input is handled exactly as V1 input, member for member.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraRelationship ConvertToV3(this Browse.V2.Contracts.ArchestraRelationship value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestraRelationship() {
                Id = value.Id,
                Name = value.Name,
                NamespaceIdentifier = value.NamespaceIdentifier,
                Type = value.Type.ConvertToV3()
            };
        }




        /// <summary>
        /// Passes the V2 collection through to the V2-namespace converter.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraRelationshipCollection ConvertToV1(this Browse.V2.Contracts.ArchestraRelationshipCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each relationship in enumeration order. A null element throws
        /// ArgumentNullException from the element conversion, and no partly filled collection is
        /// returned.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraRelationshipCollection ConvertToV1(this Browse.V3.Contracts.ArchestraRelationshipCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestraRelationshipCollection v1 = new Browse.V1.Contracts.ArchestraRelationshipCollection();
            foreach(Browse.V3.Contracts.ArchestraRelationship relationship in value) {
                v1.Add(relationship.ConvertToV1());
            }
            return v1;
        }



        public static Browse.V2.Contracts.ArchestraRelationshipCollection ConvertToV2(this Browse.V1.Contracts.ArchestraRelationshipCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// The same element-by-element copy works toward V2, and an empty input yields an empty
        /// collection.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraRelationshipCollection ConvertToV2(this Browse.V3.Contracts.ArchestraRelationshipCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestraRelationshipCollection v2 = new Browse.V2.Contracts.ArchestraRelationshipCollection();
            foreach (Browse.V3.Contracts.ArchestraRelationship relationship in value) {
                v2.Add(relationship.ConvertToV2());
            }
            return v2;
        }



        /// <summary>
        /// Each V1 relationship becomes a V3 one, with Type converted by name.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraRelationshipCollection ConvertToV3(this Browse.V1.Contracts.ArchestraRelationshipCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestraRelationshipCollection v3 = new Browse.V3.Contracts.ArchestraRelationshipCollection();
            foreach (Browse.V1.Contracts.ArchestraRelationship relationship in value) {
                v3.Add(relationship.ConvertToV3());
            }
            return v3;
        }

        /// <summary>
        /// V2 input is treated like V1 input, and a null element throws ArgumentNullException.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraRelationshipCollection ConvertToV3(this Browse.V2.Contracts.ArchestraRelationshipCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestraRelationshipCollection v3 = new Browse.V3.Contracts.ArchestraRelationshipCollection();
            foreach (Browse.V2.Contracts.ArchestraRelationship relationship in value) {
                v3.Add(relationship.ConvertToV3());
            }
            return v3;
        }
        #endregion


        #region --- ArchestraBrowseNode ---
        /// <summary>
        /// The direction enum forwards unchanged for the V1/V2 pair.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseDirection ConvertToV1(this Browse.V2.Contracts.ArchestraBrowseDirection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Directions are matched by name. A name the target lacks becomes Unknown.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseDirection ConvertToV1(this Browse.V3.Contracts.ArchestraBrowseDirection value) {
            Browse.V1.Contracts.ArchestraBrowseDirection v1 = Browse.V1.Contracts.ArchestraBrowseDirection.Unknown;
            // Unknown is both the initializer and the fallback. A V3 direction with no V1 name
            // therefore cannot be told apart afterward from a genuine Unknown.
            if (!Enum.TryParse<Browse.V1.Contracts.ArchestraBrowseDirection>(value.ToString(), out v1)) {
                v1 = Browse.V1.Contracts.ArchestraBrowseDirection.Unknown;
            }
            return v1;
        }



        public static Browse.V2.Contracts.ArchestraBrowseDirection ConvertToV2(this Browse.V1.Contracts.ArchestraBrowseDirection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Uses the same name match toward V2, with Unknown as the fallback.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraBrowseDirection ConvertToV2(this Browse.V3.Contracts.ArchestraBrowseDirection value) {
            Browse.V2.Contracts.ArchestraBrowseDirection v2 = Browse.V2.Contracts.ArchestraBrowseDirection.Unknown;
            if (!Enum.TryParse<Browse.V2.Contracts.ArchestraBrowseDirection>(value.ToString(), out v2)) {
                v2 = Browse.V2.Contracts.ArchestraBrowseDirection.Unknown;
            }
            return v2;
        }



        /// <summary>
        /// V1 direction names are parsed as V3 names, and a name V3 lacks gives Unknown.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseDirection ConvertToV3(this Browse.V1.Contracts.ArchestraBrowseDirection value) {
            Browse.V3.Contracts.ArchestraBrowseDirection v3 = Browse.V3.Contracts.ArchestraBrowseDirection.Unknown;
            if (!Enum.TryParse<Browse.V3.Contracts.ArchestraBrowseDirection>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.ArchestraBrowseDirection.Unknown;
            }
            return v3;
        }

        /// <summary>
        /// The same rule applies to V2 input.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseDirection ConvertToV3(this Browse.V2.Contracts.ArchestraBrowseDirection value) {
            Browse.V3.Contracts.ArchestraBrowseDirection v3 = Browse.V3.Contracts.ArchestraBrowseDirection.Unknown;
            if (!Enum.TryParse<Browse.V3.Contracts.ArchestraBrowseDirection>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.ArchestraBrowseDirection.Unknown;
            }
            return v3;
        }



        /// <summary>
        /// Forwards the V2 handle to the V2-namespace converter without checking for null.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraSourceHandle ConvertToV1(this Browse.V2.Contracts.ArchestraSourceHandle value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Only Key and SourceId are carried, and the handle's NamePath has no V1 field here. The
        /// key goes through the Value-to-Variant conversion, so it is narrowed in the same way as
        /// any other Value, and a null Key throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraSourceHandle ConvertToV1(this SourceHandle value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Only Key is converted, and SourceId is assigned directly. Example: a Key of
            // TypeValueArray hits the default case of the Value conversion, so NodeId becomes the
            // variant built from 0.
            return new Browse.V1.Contracts.ArchestraSourceHandle() {
                NodeId = value.Key.ConvertToV1(),
                SourceId = value.SourceId
            };
        }



        /// <summary>
        /// Forwards the V1 handle as it is.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraSourceHandle ConvertToV2(this Browse.V1.Contracts.ArchestraSourceHandle value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// As for V1, NamePath is dropped and the key reaches V2 through V1 form.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraSourceHandle ConvertToV2(this SourceHandle value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // The key takes the V3-to-V1-to-V2 path used for every Value, so it carries the same
            // narrowing as the V1 overload.
            return new Browse.V2.Contracts.ArchestraSourceHandle() {
                NodeId = value.Key.ConvertToV2(),
                SourceId = value.SourceId
            };
        }



        /// <summary>
        /// NodeId is reparsed from its text into a V3 Value. NamePath is left unset on the new
        /// handle, and a null NodeId throws ArgumentNullException.
        /// </summary>
        public static SourceHandle ConvertToV3(this V1.Contracts.ArchestraSourceHandle value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // SourceId is copied as it is, while NodeId is formatted and reparsed. The key's V3
            // type therefore comes from the data-type table, not from any earlier V3 key.
            return new SourceHandle() {
                Key = value.NodeId.ConvertToV3(),
                SourceId = value.SourceId
            };
        }

        /// <summary>
        /// As for V1, NodeId passes through V1 form and text before becoming the V3 key, and
        /// NamePath is left unset.
        /// </summary>
        public static SourceHandle ConvertToV3(this V2.Contracts.ArchestraSourceHandle value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // The V2 NodeId is narrowed to V1 and reparsed, so its V3 type is decided the same way
            // as for V1 input.
            return new SourceHandle() {
                Key = value.NodeId.ConvertToV3(),
                SourceId = value.SourceId
            };
        }



        /// <summary>
        /// Forwards the V2 browse node as it is.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseNode ConvertToV1(this Browse.V2.Contracts.ArchestraBrowseNode value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// NodeID is used twice: Key.GetUnsignedLong() fills the numeric NodeID, and the whole
        /// handle fills SrcHandle. Initializers run in the order written, so a null NodeID throws
        /// NullReferenceException on the NodeID line before the checked SourceHandle conversion is
        /// reached.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseNode ConvertToV1(this Browse.V3.Contracts.ArchestraBrowseNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // RelationshipIdSpecified follows the XmlSerializer "Specified" pattern. It is set to
            // true so that RelationshipId is always written, even when it is zero.
            return new Browse.V1.Contracts.ArchestraBrowseNode() {
                Direction = value.Direction.ConvertToV1(),
                NodeID = value.NodeID.Key.GetUnsignedLong(),
                RelationshipId = value.RelationshipId, 
                RelationshipIdSpecified = true,
                SrcHandle = value.NodeID.ConvertToV1()
            };
        }



        /// <summary>
        /// Forwards the V1 browse node without a null check.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraBrowseNode ConvertToV2(this Browse.V1.Contracts.ArchestraBrowseNode value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// This follows the same rules as the V1 overload. The numeric NodeID comes from the key,
        /// SrcHandle comes from the whole handle, and RelationshipIdSpecified is always true.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraBrowseNode ConvertToV2(this Browse.V3.Contracts.ArchestraBrowseNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Initializer order again puts the unchecked NodeID.Key access before the checked
            // handle conversion, so a null NodeID throws NullReferenceException.
            return new Browse.V2.Contracts.ArchestraBrowseNode() {
                Direction = value.Direction.ConvertToV2(),
                NodeID = value.NodeID.Key.GetUnsignedLong(), 
                RelationshipId = value.RelationshipId,
                RelationshipIdSpecified = true,
                SrcHandle = value.NodeID.ConvertToV2()
            };
        }



        /// <summary>
        /// The V3 node is built from SrcHandle alone, and the V1 numeric NodeID and
        /// RelationshipIdSpecified are not read. A V1 node with a null SrcHandle therefore throws
        /// ArgumentNullException from the SourceHandle conversion.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseNode ConvertToV3(this Browse.V1.Contracts.ArchestraBrowseNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Direction falls back to Unknown for names that V3 lacks. RelationshipId is assigned
            // whether RelationshipIdSpecified is true or false.
            return new Browse.V3.Contracts.ArchestraBrowseNode() {
                Direction = value.Direction.ConvertToV3(),
                NodeID = value.SrcHandle.ConvertToV3(),
                RelationshipId = value.RelationshipId
            };
        }

        /// <summary>
        /// As with V1, only SrcHandle supplies the V3 NodeID; the numeric NodeID is not read, and a
        /// null SrcHandle throws.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseNode ConvertToV3(this Browse.V2.Contracts.ArchestraBrowseNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Same as the V1 overload: Direction is matched by name, NodeID comes from SrcHandle,
            // and RelationshipId is assigned directly.
            return new Browse.V3.Contracts.ArchestraBrowseNode() {
                Direction = value.Direction.ConvertToV3(),
                NodeID = value.SrcHandle.ConvertToV3(),
                RelationshipId = value.RelationshipId
            };
        }





        /// <summary>
        /// Forwards the V2 node collection unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseNodeCollection ConvertToV1(this Browse.V2.Contracts.ArchestraBrowseNodeCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// A null element throws ArgumentNullException from the node conversion, while an element
        /// whose NodeID is null throws NullReferenceException. In both cases no collection is
        /// returned.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseNodeCollection ConvertToV1(this Browse.V3.Contracts.ArchestraBrowseNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestraBrowseNodeCollection v1 = new Browse.V1.Contracts.ArchestraBrowseNodeCollection();
            foreach (Browse.V3.Contracts.ArchestraBrowseNode node in value) {
                v1.Add(node.ConvertToV1());
            }
            return v1;
        }



        /// <summary>
        /// Forwards the V1 node collection unchanged.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraBrowseNodeCollection ConvertToV2(this Browse.V1.Contracts.ArchestraBrowseNodeCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Converts element by element toward V2, with the same exceptions as the V1 overload.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraBrowseNodeCollection ConvertToV2(this Browse.V3.Contracts.ArchestraBrowseNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestraBrowseNodeCollection v2 = new Browse.V2.Contracts.ArchestraBrowseNodeCollection();
            foreach (Browse.V3.Contracts.ArchestraBrowseNode node in value) {
                v2.Add(node.ConvertToV2());
            }
            return v2;
        }


        /// <summary>
        /// Each V1 node is rebuilt from its SrcHandle, so every element needs a non-null handle.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseNodeCollection ConvertToV3(this Browse.V1.Contracts.ArchestraBrowseNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestraBrowseNodeCollection v3 = new Browse.V3.Contracts.ArchestraBrowseNodeCollection();
            foreach (Browse.V1.Contracts.ArchestraBrowseNode node in value) {
                v3.Add(node.ConvertToV3());
            }
            return v3;
        }

        /// <summary>
        /// V2 nodes follow the same rule as V1 nodes.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseNodeCollection ConvertToV3(this Browse.V2.Contracts.ArchestraBrowseNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestraBrowseNodeCollection v3 = new Browse.V3.Contracts.ArchestraBrowseNodeCollection();
            foreach (Browse.V2.Contracts.ArchestraBrowseNode node in value) {
                v3.Add(node.ConvertToV3());
            }
            return v3;
        }



        /// <summary>
        /// Forwards the V2 node as it is.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraNode ConvertToV1(this Browse.V2.Contracts.ArchestraNode value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Node must be non-null, and it goes through the browse-node conversion with its NodeID
        /// rules.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraNode ConvertToV1(this Browse.V3.Contracts.ArchestraNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // ContainedName, UniqueName and UserData are assigned without conversion, unlike the
            // entity conversion, which converts its ContainedName collection. Only Node is
            // transformed.
            return new Browse.V1.Contracts.ArchestraNode() {
                ContainedName = value.ContainedName,
                Node = value.Node.ConvertToV1(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }



        public static Browse.V2.Contracts.ArchestraNode ConvertToV2(this Browse.V1.Contracts.ArchestraNode value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Node goes through the V2 browse-node conversion, which reads NodeID.Key with
        /// GetUnsignedLong and converts the handle by way of V1.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraNode ConvertToV2(this Browse.V3.Contracts.ArchestraNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.ArchestraNode() {
                ContainedName = value.ContainedName,
                Node = value.Node.ConvertToV2(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }



        /// <summary>
        /// Node is rebuilt from its SrcHandle, so a V1 node without one makes this call throw
        /// ArgumentNullException.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraNode ConvertToV3(this Browse.V1.Contracts.ArchestraNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestraNode() {
                ContainedName = value.ContainedName,
                Node = value.Node.ConvertToV3(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }

        /// <summary>
        /// V2 input follows the V1 path for Node, and the other three members are assigned
        /// directly.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraNode ConvertToV3(this Browse.V2.Contracts.ArchestraNode value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestraNode() {
                ContainedName = value.ContainedName,
                Node = value.Node.ConvertToV3(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }



        /// <summary>
        /// Forwards the V2 node collection unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraNodeCollection ConvertToV1(this Browse.V2.Contracts.ArchestraNodeCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each node in order into a new collection, and a null element throws
        /// ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraNodeCollection ConvertToV1(this Browse.V3.Contracts.ArchestraNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestraNodeCollection v1Collection = new Browse.V1.Contracts.ArchestraNodeCollection();
            foreach (Browse.V3.Contracts.ArchestraNode node in value) {
                v1Collection.Add(node.ConvertToV1());
            }
            return v1Collection;           
        }



        public static Browse.V2.Contracts.ArchestraNodeCollection ConvertToV2(this Browse.V1.Contracts.ArchestraNodeCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works like the V1 collection overload, but toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraNodeCollection ConvertToV2(this Browse.V3.Contracts.ArchestraNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestraNodeCollection v2Collection = new Browse.V2.Contracts.ArchestraNodeCollection();
            foreach (Browse.V3.Contracts.ArchestraNode node in value) {
                v2Collection.Add(node.ConvertToV2());
            }
            return v2Collection;
        }



        /// <summary>
        /// Each V1 node's browse node is rebuilt from its SrcHandle.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraNodeCollection ConvertToV3(this Browse.V1.Contracts.ArchestraNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestraNodeCollection v3Collection = new Browse.V3.Contracts.ArchestraNodeCollection();
            foreach (Browse.V1.Contracts.ArchestraNode node in value) {
                v3Collection.Add(node.ConvertToV3());
            }
            return v3Collection;
        }

        /// <summary>
        /// The same rule applies to V2 nodes.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraNodeCollection ConvertToV3(this Browse.V2.Contracts.ArchestraNodeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestraNodeCollection v3Collection = new Browse.V3.Contracts.ArchestraNodeCollection();
            foreach (Browse.V2.Contracts.ArchestraNode node in value) {
                v3Collection.Add(node.ConvertToV3());
            }
            return v3Collection;
        }



        /// <summary>
        /// Forwards the V2 browse result unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseResult ConvertToV1(this Browse.V2.Contracts.ArchestraBrowseResult value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// ContinuationPoint is passed through unchanged. TargetNodes must be non-null, though it
        /// may be empty.
        /// </summary>
        public static Browse.V1.Contracts.ArchestraBrowseResult ConvertToV1(this Browse.V3.Contracts.ArchestraBrowseResult value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // ContinuationPoint is neither inspected nor converted, so the same value appears in
            // the V1 result. Only TargetNodes is rebuilt.
            return new Browse.V1.Contracts.ArchestraBrowseResult() {
                ContinuationPoint = value.ContinuationPoint,
                TargetNodes = value.TargetNodes.ConvertToV1()
            };
        }



        public static Browse.V2.Contracts.ArchestraBrowseResult ConvertToV2(this Browse.V1.Contracts.ArchestraBrowseResult value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// As in the V1 overload, TargetNodes must be non-null, and each node reads NodeID.Key as
        /// an unsigned long.
        /// </summary>
        public static Browse.V2.Contracts.ArchestraBrowseResult ConvertToV2(this Browse.V3.Contracts.ArchestraBrowseResult value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.ArchestraBrowseResult() {
                ContinuationPoint = value.ContinuationPoint,
                TargetNodes = value.TargetNodes.ConvertToV2()
            };
        }



        /// <summary>
        /// TargetNodes is rebuilt node by node from each SrcHandle, and ContinuationPoint is
        /// assigned directly.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseResult ConvertToV3(this Browse.V1.Contracts.ArchestraBrowseResult value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestraBrowseResult() {
                ContinuationPoint = value.ContinuationPoint,
                TargetNodes = value.TargetNodes.ConvertToV3()
            };
        }

        /// <summary>
        /// V2 results follow the same path as V1 results.
        /// </summary>
        public static Browse.V3.Contracts.ArchestraBrowseResult ConvertToV3(this Browse.V2.Contracts.ArchestraBrowseResult value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestraBrowseResult() {
                ContinuationPoint = value.ContinuationPoint,
                TargetNodes = value.TargetNodes.ConvertToV3()
            };
        }
        #endregion


        #region --- ArchestrAContainedName ---
        /// <summary>
        /// Forwards the V2 contained name unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAContainedName ConvertToV1(this Browse.V2.Contracts.ArchestrAContainedName value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Name and RelationshipID are assigned directly in both directions. A contained name sent
        /// from V3 to V1 and back therefore keeps both fields as they were.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAContainedName ConvertToV1(this Browse.V3.Contracts.ArchestrAContainedName value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V1.Contracts.ArchestrAContainedName() {
                Name = value.Name,
                RelationshipID = value.RelationshipID
            };
        }



        public static Browse.V2.Contracts.ArchestrAContainedName ConvertToV2(this Browse.V1.Contracts.ArchestrAContainedName value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// The same two fields are assigned toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAContainedName ConvertToV2(this Browse.V3.Contracts.ArchestrAContainedName value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.ArchestrAContainedName() {
                Name = value.Name,
                RelationshipID = value.RelationshipID
            };
        }



        /// <summary>
        /// Builds a V3 contained name from V1 by direct assignment.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAContainedName ConvertToV3(this Browse.V1.Contracts.ArchestrAContainedName value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestrAContainedName() {
                Name = value.Name,
                RelationshipID = value.RelationshipID
            };
        }

        /// <summary>
        /// V2 input gets the same direct assignment.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAContainedName ConvertToV3(this Browse.V2.Contracts.ArchestrAContainedName value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestrAContainedName() {
                Name = value.Name,
                RelationshipID = value.RelationshipID
            };
        }



        /// <summary>
        /// Forwards the V2 collection unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAContainedNameCollection ConvertToV1(this Browse.V2.Contracts.ArchestrAContainedNameCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each contained name in enumeration order, and a null element throws
        /// ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAContainedNameCollection ConvertToV1(this Browse.V3.Contracts.ArchestrAContainedNameCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestrAContainedNameCollection v1 = new Browse.V1.Contracts.ArchestrAContainedNameCollection();
            foreach (Browse.V3.Contracts.ArchestrAContainedName cn in value) {
                v1.Add(cn.ConvertToV1());
            }
            return v1;
        }



        public static Browse.V2.Contracts.ArchestrAContainedNameCollection ConvertToV2(this Browse.V1.Contracts.ArchestrAContainedNameCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAContainedNameCollection ConvertToV2(this Browse.V3.Contracts.ArchestrAContainedNameCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestrAContainedNameCollection v2 = new Browse.V2.Contracts.ArchestrAContainedNameCollection();
            foreach (Browse.V3.Contracts.ArchestrAContainedName cn in value) {
                v2.Add(cn.ConvertToV2());
            }
            return v2;
        }



        /// <summary>
        /// Works the same way toward V3 from V1.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAContainedNameCollection ConvertToV3(this Browse.V1.Contracts.ArchestrAContainedNameCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAContainedNameCollection v3 = new Browse.V3.Contracts.ArchestrAContainedNameCollection();
            foreach(Browse.V1.Contracts.ArchestrAContainedName cn in value) {
                v3.Add(cn.ConvertToV3());
            }
            return v3;
        }

        /// <summary>
        /// Works the same way toward V3 from V2.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAContainedNameCollection ConvertToV3(this Browse.V2.Contracts.ArchestrAContainedNameCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAContainedNameCollection v3 = new Browse.V3.Contracts.ArchestrAContainedNameCollection();
            foreach (Browse.V2.Contracts.ArchestrAContainedName cn in value) {
                v3.Add(cn.ConvertToV3());
            }
            return v3;
        }
        #endregion


        #region --- ArchestrAProperty ---
        /// <summary>
        /// Forwards the V2 property unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAProperty ConvertToV1(this Browse.V2.Contracts.ArchestrAProperty value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// The V1 property has two value fields. Value is always set to 0, and the real content
        /// goes into ValueEx as a V1 variant. ConvertToV3 reads only ValueEx, so both directions
        /// treat ValueEx as the carrier. Type is copied unconverted.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAProperty ConvertToV1(this Browse.V3.Contracts.ArchestrAProperty value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Type is assigned without going through the data-type table, so it is not adjusted to
            // match ValueEx, which is built from the V3 Value's own DataType. A null Value throws
            // ArgumentNullException from the Value conversion.
            return new Browse.V1.Contracts.ArchestrAProperty() {
                ID = value.ID,
                IsDefault = value.IsDefault,
                Name = value.Name,
                Type = value.Type,
                Value = 0,
                ValueEx = value.Value.ConvertToV1()
            };
        }



        public static Browse.V2.Contracts.ArchestrAProperty ConvertToV2(this Browse.V1.Contracts.ArchestrAProperty value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// V2 uses the same split as V1: Value is fixed at 0, and the content travels in ValueEx.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAProperty ConvertToV2(this Browse.V3.Contracts.ArchestrAProperty value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // ValueEx travels from V3 through V1 to V2, so it carries the same narrowing as the V1
            // ValueEx.
            return new Browse.V2.Contracts.ArchestrAProperty() {
                ID = value.ID,
                IsDefault = value.IsDefault,
                Name = value.Name,
                Type = value.Type,
                Value = 0,
                ValueEx = value.Value.ConvertToV2()
            };
        }



        /// <summary>
        /// Only ValueEx is read, and the V1 Value field is ignored. A property whose ValueEx is
        /// null throws ArgumentNullException.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAProperty ConvertToV3(this Browse.V1.Contracts.ArchestrAProperty value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Type and Value are set independently and are not checked against each other. Value's
            // V3 type comes from reparsing ValueEx, not from Type.
            return new Browse.V3.Contracts.ArchestrAProperty() {
                ID = value.ID,
                IsDefault = value.IsDefault,
                Name = value.Name,
                Type = value.Type,
                Value = value.ValueEx.ConvertToV3()
            };
        }

        /// <summary>
        /// As with V1, only ValueEx supplies the V3 value, and a null ValueEx throws.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAProperty ConvertToV3(this Browse.V2.Contracts.ArchestrAProperty value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Works like the V1 overload: ValueEx is narrowed to V1 and reparsed into the V3
            // Value.
            return new Browse.V3.Contracts.ArchestrAProperty() {
                ID = value.ID,
                IsDefault = value.IsDefault,
                Name = value.Name,
                Type = value.Type,
                Value = value.ValueEx.ConvertToV3()
            };
        }



        /// <summary>
        /// Forwards the V2 property collection unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAPropertyCollection ConvertToV1(this Browse.V2.Contracts.ArchestrAPropertyCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Each property keeps its position. A null element, or a property with a null Value,
        /// throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAPropertyCollection ConvertToV1(this Browse.V3.Contracts.ArchestrAPropertyCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestrAPropertyCollection col = new Browse.V1.Contracts.ArchestrAPropertyCollection();
            foreach (Browse.V3.Contracts.ArchestrAProperty v in value) {
                col.Add(v.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.ArchestrAPropertyCollection ConvertToV2(this Browse.V1.Contracts.ArchestrAPropertyCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAPropertyCollection ConvertToV2(this Browse.V3.Contracts.ArchestrAPropertyCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestrAPropertyCollection col = new Browse.V2.Contracts.ArchestrAPropertyCollection();
            foreach (Browse.V3.Contracts.ArchestrAProperty v in value) {
                col.Add(v.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each V1 property's ValueEx is reparsed from text, and a null ValueEx in any element ends
        /// the call.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAPropertyCollection ConvertToV3(this Browse.V1.Contracts.ArchestrAPropertyCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAPropertyCollection col = new Browse.V3.Contracts.ArchestrAPropertyCollection();
            foreach (Browse.V1.Contracts.ArchestrAProperty v in value) {
                col.Add(v.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 properties are narrowed to V1 and reparsed in the same way.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAPropertyCollection ConvertToV3(this Browse.V2.Contracts.ArchestrAPropertyCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAPropertyCollection col = new Browse.V3.Contracts.ArchestrAPropertyCollection();
            foreach (Browse.V2.Contracts.ArchestrAProperty v in value) {
                col.Add(v.ConvertToV3());
            }
            return col;
        }
        #endregion


        #region --- ArchestrAAttributes ---
        /// <summary>
        /// Forwards the V2 attribute unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAAttribute ConvertToV1(this Browse.V2.Contracts.ArchestrAAttribute value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Properties must be non-null, and each property follows the Value/ValueEx split.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAAttribute ConvertToV1(this Browse.V3.Contracts.ArchestrAAttribute value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // ID and Name are assigned before Properties is converted. If the property conversion
            // throws, the partly built attribute is discarded.
            return new Browse.V1.Contracts.ArchestrAAttribute() {
                ID = value.ID,
                Name = value.Name,
                Properties = value.Properties.ConvertToV1()
            };
        }



        public static Browse.V2.Contracts.ArchestrAAttribute ConvertToV2(this Browse.V1.Contracts.ArchestrAAttribute value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works like the V1 overload, with each property's ValueEx going from V3 through V1 to V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAAttribute ConvertToV2(this Browse.V3.Contracts.ArchestrAAttribute value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.ArchestrAAttribute() {
                ID = value.ID,
                Name = value.Name,
                Properties = value.Properties.ConvertToV2()
            };
        }



        /// <summary>
        /// Properties are reparsed from their ValueEx text, and ID and Name are assigned directly.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAAttribute ConvertToV3(this Browse.V1.Contracts.ArchestrAAttribute value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestrAAttribute() {
                ID = value.ID,
                Name = value.Name,
                Properties = value.Properties.ConvertToV3()
            };
        }

        /// <summary>
        /// V2 attributes follow the same path as V1 attributes.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAAttribute ConvertToV3(this Browse.V2.Contracts.ArchestrAAttribute value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestrAAttribute() {
                ID = value.ID,
                Name = value.Name,
                Properties = value.Properties.ConvertToV3()
            };
        }



        public static Browse.V1.Contracts.ArchestrAAttributeCollection ConvertToV1(this Browse.V2.Contracts.ArchestrAAttributeCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each attribute in order, and a null element throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAAttributeCollection ConvertToV1(this Browse.V3.Contracts.ArchestrAAttributeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestrAAttributeCollection col = new Browse.V1.Contracts.ArchestrAAttributeCollection();
            foreach(Browse.V3.Contracts.ArchestrAAttribute v in value) {
                col.Add(v.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.ArchestrAAttributeCollection ConvertToV2(this Browse.V1.Contracts.ArchestrAAttributeCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAAttributeCollection ConvertToV2(this Browse.V3.Contracts.ArchestrAAttributeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestrAAttributeCollection col = new Browse.V2.Contracts.ArchestrAAttributeCollection();
            foreach (Browse.V3.Contracts.ArchestrAAttribute v in value) {
                col.Add(v.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each V1 attribute is rebuilt with its properties reparsed.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAAttributeCollection ConvertToV3(this Browse.V1.Contracts.ArchestrAAttributeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAAttributeCollection col = new Browse.V3.Contracts.ArchestrAAttributeCollection();
            foreach (Browse.V1.Contracts.ArchestrAAttribute v in value) {
                col.Add(v.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 attributes are handled the same way.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAAttributeCollection ConvertToV3(this Browse.V2.Contracts.ArchestrAAttributeCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAAttributeCollection col = new Browse.V3.Contracts.ArchestrAAttributeCollection();
            foreach (Browse.V2.Contracts.ArchestrAAttribute v in value) {
                col.Add(v.ConvertToV3());
            }
            return col;
        }
        #endregion


        #region --- ArchestrAFacet ---
        /// <summary>
        /// Forwards the V2 facet unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAFacet ConvertToV1(this Browse.V2.Contracts.ArchestrAFacet value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Attributes and Properties must both be non-null, and HasNamespace is copied as it is.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAFacet ConvertToV1(this Browse.V3.Contracts.ArchestrAFacet value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Initializers run in written order, so Attributes is fully converted before
            // Properties. If Properties then throws, the converted attributes are discarded along
            // with the unfinished facet.
            return new Browse.V1.Contracts.ArchestrAFacet() {
                Attributes = value.Attributes.ConvertToV1(),
                HasNamespace = value.HasNamespace,
                Id = value.Id,
                Name = value.Name,
                Properties = value.Properties.ConvertToV1()
            };
        }



        public static Browse.V2.Contracts.ArchestrAFacet ConvertToV2(this Browse.V1.Contracts.ArchestrAFacet value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works like the V1 overload: Attributes and then Properties, each converted toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAFacet ConvertToV2(this Browse.V3.Contracts.ArchestrAFacet value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.ArchestrAFacet() {
                Attributes = value.Attributes.ConvertToV2(),
                HasNamespace = value.HasNamespace,
                Id = value.Id,
                Name = value.Name,
                Properties = value.Properties.ConvertToV2()
            };
        }



        /// <summary>
        /// Attributes and Properties are rebuilt from V1, and each property is reparsed from its
        /// ValueEx.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAFacet ConvertToV3(this Browse.V1.Contracts.ArchestrAFacet value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestrAFacet() {
                Attributes = value.Attributes.ConvertToV3(),
                HasNamespace = value.HasNamespace,
                Id = value.Id,
                Name = value.Name,
                Properties = value.Properties.ConvertToV3()
            };
        }

        /// <summary>
        /// V2 facets follow the same path as V1 facets.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAFacet ConvertToV3(this Browse.V2.Contracts.ArchestrAFacet value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.ArchestrAFacet() {
                Attributes = value.Attributes.ConvertToV3(),
                HasNamespace = value.HasNamespace,
                Id = value.Id,
                Name = value.Name,
                Properties = value.Properties.ConvertToV3()
            };
        }



        public static Browse.V1.Contracts.ArchestrAFacetCollection ConvertToV1(this Browse.V2.Contracts.ArchestrAFacetCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each facet in order, and a null element throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAFacetCollection ConvertToV1(this Browse.V3.Contracts.ArchestrAFacetCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestrAFacetCollection col = new Browse.V1.Contracts.ArchestrAFacetCollection();
            foreach (Browse.V3.Contracts.ArchestrAFacet f in value) {
                col.Add(f.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.ArchestrAFacetCollection ConvertToV2(this Browse.V1.Contracts.ArchestrAFacetCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAFacetCollection ConvertToV2(this Browse.V3.Contracts.ArchestrAFacetCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestrAFacetCollection col = new Browse.V2.Contracts.ArchestrAFacetCollection();
            foreach (Browse.V3.Contracts.ArchestrAFacet f in value) {
                col.Add(f.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each V1 facet is rebuilt through the V3 conversions.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAFacetCollection ConvertToV3(this Browse.V1.Contracts.ArchestrAFacetCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAFacetCollection col = new Browse.V3.Contracts.ArchestrAFacetCollection();
            foreach (Browse.V1.Contracts.ArchestrAFacet f in value) {
                col.Add(f.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 facets are handled the same way.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAFacetCollection ConvertToV3(this Browse.V2.Contracts.ArchestrAFacetCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAFacetCollection col = new Browse.V3.Contracts.ArchestrAFacetCollection();
            foreach (Browse.V2.Contracts.ArchestrAFacet f in value) {
                col.Add(f.ConvertToV3());
            }
            return col;
        }
        #endregion


        #region --- ArchestrAEntity ---
        /// <summary>
        /// Forwards the V2 entity unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAEntity ConvertToV1(this Browse.V2.Contracts.ArchestrAEntity value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Going down to V1 keeps only ID.Key, read as an unsigned long. The handle's SourceId and
        /// NamePath have no V1 field and are dropped. ID is dereferenced without a check, so a null
        /// ID fails with NullReferenceException, not ArgumentNullException. ContainedName, Facets
        /// and Properties must all be non-null, because each is passed to a converter that rejects
        /// null.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAEntity ConvertToV1(this Browse.V3.Contracts.ArchestrAEntity value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Initializers run top-down, so ContainedName and Facets are fully converted before
            // the unchecked ID access. A null ID therefore fails only after that work is done.
            return new Browse.V1.Contracts.ArchestrAEntity() {
                ContainedName = value.ContainedName.ConvertToV1(),
                Facets = value.Facets.ConvertToV1(),
                ID = value.ID.Key.GetUnsignedLong(),
                IsTemplate = value.IsTemplate,
                Properties = value.Properties.ConvertToV1(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }



        public static Browse.V2.Contracts.ArchestrAEntity ConvertToV2(this Browse.V1.Contracts.ArchestrAEntity value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// The same rules apply as in the V1 overload. Only ID.Key survives, as an unsigned long. A
        /// null ID, ContainedName, Facets or Properties makes the call throw.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAEntity ConvertToV2(this Browse.V3.Contracts.ArchestrAEntity value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Uses the same order as the V1 overload: ContainedName and Facets are converted
            // before ID.Key is read.
            return new Browse.V2.Contracts.ArchestrAEntity() {
                ContainedName = value.ContainedName.ConvertToV2(),
                Facets = value.Facets.ConvertToV2(),
                ID = value.ID.Key.GetUnsignedLong(), 
                IsTemplate = value.IsTemplate,
                Properties = value.Properties.ConvertToV2(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }



        /// <summary>
        /// Facets and Properties are rebuilt through the V3 conversions, and their property values
        /// come from reparsing ValueEx text.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAEntity ConvertToV3(this Browse.V1.Contracts.ArchestrAEntity value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // The V1 entity carries only a bare numeric ID, so the V3 SourceHandle is assembled
            // here. Key is a TypeUnsignedLong Value whose Item is that ID, NamePath is empty, and
            // SourceId is always 401 whatever the input. DataType and Item are set directly rather
            // than through Parse, so they must stay in agreement, because the V3-to-V1 direction
            // reads the number back with Key.GetUnsignedLong(). Example: V1 ID 12 becomes a Key
            // holding 12, and converting back yields ID 12 again, but SourceId 401 and the empty
            // NamePath are not carried to V1.
            return new Browse.V3.Contracts.ArchestrAEntity() {
                ContainedName = value.ContainedName.ConvertToV3(),
                Facets = value.Facets.ConvertToV3(), 
                ID = new SourceHandle() { Key = new Value() { DataType = ValueDataType.TypeUnsignedLong, Item = value.ID }, NamePath = String.Empty, SourceId = 401 },
                IsTemplate = value.IsTemplate,
                Properties = value.Properties.ConvertToV3(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }

        public static Browse.V3.Contracts.ArchestrAEntity ConvertToV3(this Browse.V2.Contracts.ArchestrAEntity value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // This uses the same construction as the V1 overload: the V2 numeric ID becomes a
            // TypeUnsignedLong Key, NamePath is empty and SourceId is fixed at 401. Keep the two
            // overloads in step, so that an entity arriving through either version produces the
            // same V3 handle shape.
            return new Browse.V3.Contracts.ArchestrAEntity() {
                ContainedName = value.ContainedName.ConvertToV3(),
                Facets = value.Facets.ConvertToV3(),
                ID = new SourceHandle() { Key = new Value() { DataType = ValueDataType.TypeUnsignedLong, Item = value.ID }, NamePath = String.Empty, SourceId = 401 },
                IsTemplate = value.IsTemplate,
                Properties = value.Properties.ConvertToV3(),
                UniqueName = value.UniqueName,
                UserData = value.UserData
            };
        }



        /// <summary>
        /// Forwards the V2 entity collection unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAEntityCollection ConvertToV1(this Browse.V2.Contracts.ArchestrAEntityCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// A null entity throws ArgumentNullException, and an entity with a null ID throws
        /// NullReferenceException from the entity conversion.
        /// </summary>
        public static Browse.V1.Contracts.ArchestrAEntityCollection ConvertToV1(this Browse.V3.Contracts.ArchestrAEntityCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.ArchestrAEntityCollection col = new Browse.V1.Contracts.ArchestrAEntityCollection();
            foreach (Browse.V3.Contracts.ArchestrAEntity e in value) {
                col.Add(e.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.ArchestrAEntityCollection ConvertToV2(this Browse.V1.Contracts.ArchestrAEntityCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ArchestrAEntityCollection ConvertToV2(this Browse.V3.Contracts.ArchestrAEntityCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.ArchestrAEntityCollection col = new Browse.V2.Contracts.ArchestrAEntityCollection();
            foreach (Browse.V3.Contracts.ArchestrAEntity e in value) {
                col.Add(e.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each resulting entity carries the fixed SourceId and empty NamePath set by the entity
        /// conversion.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAEntityCollection ConvertToV3(this Browse.V1.Contracts.ArchestrAEntityCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAEntityCollection col = new Browse.V3.Contracts.ArchestrAEntityCollection();
            foreach (Browse.V1.Contracts.ArchestrAEntity e in value) {
                col.Add(e.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 entities receive the same fixed handle shape.
        /// </summary>
        public static Browse.V3.Contracts.ArchestrAEntityCollection ConvertToV3(this Browse.V2.Contracts.ArchestrAEntityCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.ArchestrAEntityCollection col = new Browse.V3.Contracts.ArchestrAEntityCollection();
            foreach (Browse.V2.Contracts.ArchestrAEntity e in value) {
                col.Add(e.ConvertToV3());
            }
            return col;
        }
        #endregion

        #region BrowseFilter
        /// <summary>
        /// Forwards the V2 filter type unchanged.
        /// </summary>
        public static Browse.V1.Contracts.FilterType ConvertToV1(this Browse.V2.Contracts.FilterType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Filter types are matched by name. A name the target lacks becomes Attribute.
        /// </summary>
        public static Browse.V1.Contracts.FilterType ConvertToV1(this Browse.V3.Contracts.FilterType value) {
            Browse.V1.Contracts.FilterType v1 = Browse.V1.Contracts.FilterType.Attribute;
            // Attribute is both the initializer and the fallback, so a V3 filter type with no V1
            // name cannot be told apart afterward from a genuine Attribute.
            if (!Enum.TryParse<Browse.V1.Contracts.FilterType>(value.ToString(), out v1)) {
                v1 = Browse.V1.Contracts.FilterType.Attribute;
            }
            return v1;
        }


        public static Browse.V2.Contracts.FilterType ConvertToV2(this Browse.V1.Contracts.FilterType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Uses the same name match toward V2, with Attribute as the fallback.
        /// </summary>
        public static Browse.V2.Contracts.FilterType ConvertToV2(this Browse.V3.Contracts.FilterType value) {
            Browse.V2.Contracts.FilterType v2 = Browse.V2.Contracts.FilterType.Attribute;
            if (!Enum.TryParse<Browse.V2.Contracts.FilterType>(value.ToString(), out v2)) {
                v2 = Browse.V2.Contracts.FilterType.Attribute;
            }
            return v2;
        }


        /// <summary>
        /// V1 names are parsed as V3 names, and a missing name gives Attribute.
        /// </summary>
        public static Browse.V3.Contracts.FilterType ConvertToV3(this Browse.V1.Contracts.FilterType value) {
            Browse.V3.Contracts.FilterType v3 = Browse.V3.Contracts.FilterType.Attribute;
            if (!Enum.TryParse<Browse.V3.Contracts.FilterType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.FilterType.Attribute;
            }
            return v3;
        }

        /// <summary>
        /// The same rule applies to V2 input.
        /// </summary>
        public static Browse.V3.Contracts.FilterType ConvertToV3(this Browse.V2.Contracts.FilterType value) {
            Browse.V3.Contracts.FilterType v3 = Browse.V3.Contracts.FilterType.Attribute;
            if (!Enum.TryParse<Browse.V3.Contracts.FilterType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.FilterType.Attribute;
            }
            return v3;
        }



        /// <summary>
        /// Forwards the V2 operator unchanged.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterOperator ConvertToV1(this Browse.V2.Contracts.BrowseFilterOperator value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Operators are matched by name. An operator name the target enum lacks becomes Equal.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterOperator ConvertToV1(this Browse.V3.Contracts.BrowseFilterOperator value) {
            Browse.V1.Contracts.BrowseFilterOperator v1 = Browse.V1.Contracts.BrowseFilterOperator.Equal;
            // A V3 operator whose name V1 lacks is sent as Equal, so the V1 filter then carries a
            // different operator from the one the caller chose.
            if (!Enum.TryParse<Browse.V1.Contracts.BrowseFilterOperator>(value.ToString(), out v1)) {
                v1 = Browse.V1.Contracts.BrowseFilterOperator.Equal;
            }
            return v1;
        }


        public static Browse.V2.Contracts.BrowseFilterOperator ConvertToV2(this Browse.V1.Contracts.BrowseFilterOperator value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Uses the same name match toward V2, with Equal as the fallback.
        /// </summary>
        public static Browse.V2.Contracts.BrowseFilterOperator ConvertToV2(this Browse.V3.Contracts.BrowseFilterOperator value) {
            Browse.V2.Contracts.BrowseFilterOperator v2 = Browse.V2.Contracts.BrowseFilterOperator.Equal;
            if (!Enum.TryParse<Browse.V2.Contracts.BrowseFilterOperator>(value.ToString(), out v2)) {
                v2 = Browse.V2.Contracts.BrowseFilterOperator.Equal;
            }
            return v2;
        }


        /// <summary>
        /// V1 operator names are parsed as V3 names, and a missing name gives Equal.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterOperator ConvertToV3(this Browse.V1.Contracts.BrowseFilterOperator value) {
            Browse.V3.Contracts.BrowseFilterOperator v3 = Browse.V3.Contracts.BrowseFilterOperator.Equal;
            if (!Enum.TryParse<Browse.V3.Contracts.BrowseFilterOperator>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.BrowseFilterOperator.Equal;
            }
            return v3;
        }

        /// <summary>
        /// The same rule applies to V2 input.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterOperator ConvertToV3(this Browse.V2.Contracts.BrowseFilterOperator value) {
            Browse.V3.Contracts.BrowseFilterOperator v3 = Browse.V3.Contracts.BrowseFilterOperator.Equal;
            if (!Enum.TryParse<Browse.V3.Contracts.BrowseFilterOperator>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.BrowseFilterOperator.Equal;
            }
            return v3;
        }



        /// <summary>
        /// Forwards the V2 filter value unchanged.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterValue ConvertToV1(this Browse.V2.Contracts.BrowseFilterValue value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// The filter value goes through the Value-to-Variant conversion. A decimal filter value
        /// therefore arrives in V1 as a double, and a type without a case there arrives as 0.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterValue ConvertToV1(this Browse.V3.Contracts.BrowseFilterValue value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Operator is converted first, then Value, and a null Value throws
            // ArgumentNullException from the Value conversion.
            return new Browse.V1.Contracts.BrowseFilterValue() {
                Operator = value.Operator.ConvertToV1(),
                Value = value.Value.ConvertToV1()
            };
        }


        public static Browse.V2.Contracts.BrowseFilterValue ConvertToV2(this Browse.V1.Contracts.BrowseFilterValue value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Value reaches V2 through V1 form, as every V3 Value does.
        /// </summary>
        public static Browse.V2.Contracts.BrowseFilterValue ConvertToV2(this Browse.V3.Contracts.BrowseFilterValue value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.BrowseFilterValue() {
                Operator = value.Operator.ConvertToV2(),
                Value = value.Value.ConvertToV2()
            };
        }


        /// <summary>
        /// The filter value is reparsed from its text, so its V3 type follows
        /// ConvertDataTypeToValueDataType. For example, a V1 TypeInt32 value becomes TypeInt. A
        /// null Value throws ArgumentNullException.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterValue ConvertToV3(this Browse.V1.Contracts.BrowseFilterValue value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.BrowseFilterValue() {
                Operator = value.Operator.ConvertToV3(),
                Value = value.Value.ConvertToV3()
            };
        }

        /// <summary>
        /// The V2 filter value is narrowed to V1 and reparsed from text, so its V3 type follows the
        /// data-type table. A null Value throws ArgumentNullException.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterValue ConvertToV3(this Browse.V2.Contracts.BrowseFilterValue value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.BrowseFilterValue() {
                Operator = value.Operator.ConvertToV3(),
                Value = value.Value.ConvertToV3()
            };
        }



        public static Browse.V1.Contracts.BrowseFilterValueCollection ConvertToV1(this Browse.V2.Contracts.BrowseFilterValueCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each filter value in order, and a null element throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterValueCollection ConvertToV1(this Browse.V3.Contracts.BrowseFilterValueCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.BrowseFilterValueCollection col = new Browse.V1.Contracts.BrowseFilterValueCollection();
            foreach (Browse.V3.Contracts.BrowseFilterValue v in value) {
                col.Add(v.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.BrowseFilterValueCollection ConvertToV2(this Browse.V1.Contracts.BrowseFilterValueCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.BrowseFilterValueCollection ConvertToV2(this Browse.V3.Contracts.BrowseFilterValueCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.BrowseFilterValueCollection col = new Browse.V2.Contracts.BrowseFilterValueCollection();
            foreach (Browse.V3.Contracts.BrowseFilterValue v in value) {
                col.Add(v.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each V1 filter value is reparsed from text in order.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterValueCollection ConvertToV3(this Browse.V1.Contracts.BrowseFilterValueCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.BrowseFilterValueCollection col = new Browse.V3.Contracts.BrowseFilterValueCollection();
            foreach (Browse.V1.Contracts.BrowseFilterValue v in value) {
                col.Add(v.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 filter values are narrowed and reparsed in the same way.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterValueCollection ConvertToV3(this Browse.V2.Contracts.BrowseFilterValueCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.BrowseFilterValueCollection col = new Browse.V3.Contracts.BrowseFilterValueCollection();
            foreach (Browse.V2.Contracts.BrowseFilterValue v in value) {
                col.Add(v.ConvertToV3());
            }
            return col;
        }



        /// <summary>
        /// Forwards the V2 element type unchanged.
        /// </summary>
        public static Browse.V1.Contracts.ElementType ConvertToV1(this Browse.V2.Contracts.ElementType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Element types are matched by name. A name the target lacks becomes Attribute.
        /// </summary>
        public static Browse.V1.Contracts.ElementType ConvertToV1(this Browse.V3.Contracts.ElementType value) {
            Browse.V1.Contracts.ElementType v1 = Browse.V1.Contracts.ElementType.Attribute;
            // Attribute is the fallback here too, so a missing element-type name cannot be told
            // apart from a genuine Attribute.
            if (!Enum.TryParse<Browse.V1.Contracts.ElementType>(value.ToString(), out v1)) {
                v1 = Browse.V1.Contracts.ElementType.Attribute;
            }
            return v1;
        }


        public static Browse.V2.Contracts.ElementType ConvertToV2(this Browse.V1.Contracts.ElementType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Uses the same name match toward V2.
        /// </summary>
        public static Browse.V2.Contracts.ElementType ConvertToV2(this Browse.V3.Contracts.ElementType value) {
            Browse.V2.Contracts.ElementType v2 = Browse.V2.Contracts.ElementType.Attribute;
            if (!Enum.TryParse<Browse.V2.Contracts.ElementType>(value.ToString(), out v2)) {
                v2 = Browse.V2.Contracts.ElementType.Attribute;
            }
            return v2;
        }

        /// <summary>
        /// V1 names are parsed as V3 names, with Attribute as the fallback.
        /// </summary>
        public static Browse.V3.Contracts.ElementType ConvertToV3(this Browse.V1.Contracts.ElementType value) {
            Browse.V3.Contracts.ElementType v3 = Browse.V3.Contracts.ElementType.Attribute;
            if (!Enum.TryParse<Browse.V3.Contracts.ElementType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.ElementType.Attribute;
            }
            return v3;
        }

        /// <summary>
        /// The same rule applies to V2 input.
        /// </summary>
        public static Browse.V3.Contracts.ElementType ConvertToV3(this Browse.V2.Contracts.ElementType value) {
            Browse.V3.Contracts.ElementType v3 = Browse.V3.Contracts.ElementType.Attribute;
            if (!Enum.TryParse<Browse.V3.Contracts.ElementType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.ElementType.Attribute;
            }
            return v3;
        }



        /// <summary>
        /// Forwards the V2 filter element unchanged.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterElement ConvertToV1(this Browse.V2.Contracts.BrowseFilterElement value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// AppliesTo and Type are matched by name and fall back to Attribute. FilterValue must be
        /// non-null, and an empty collection is allowed.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterElement ConvertToV1(this Browse.V3.Contracts.BrowseFilterElement value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Members are produced in written order: AppliesTo, FilterValue, Name, Type. A failure
            // in FilterValue leaves no result, even though AppliesTo was already converted.
            return new Browse.V1.Contracts.BrowseFilterElement() {
                AppliesTo = value.AppliesTo.ConvertToV1(),
                FilterValue = value.FilterValue.ConvertToV1(),
                Name = value.Name,
                Type = value.Type.ConvertToV1()
            };
        }


        public static Browse.V2.Contracts.BrowseFilterElement ConvertToV2(this Browse.V1.Contracts.BrowseFilterElement value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works like the V1 overload, with filter values going through V1 form to V2.
        /// </summary>
        public static Browse.V2.Contracts.BrowseFilterElement ConvertToV2(this Browse.V3.Contracts.BrowseFilterElement value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.BrowseFilterElement() {
                AppliesTo = value.AppliesTo.ConvertToV2(),
                FilterValue = value.FilterValue.ConvertToV2(),
                Name = value.Name,
                Type = value.Type.ConvertToV2()
            };
        }


        /// <summary>
        /// Each filter value in FilterValue is reparsed from its V1 text.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterElement ConvertToV3(this Browse.V1.Contracts.BrowseFilterElement value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.BrowseFilterElement() {
                AppliesTo = value.AppliesTo.ConvertToV3(),
                FilterValue = value.FilterValue.ConvertToV3(),
                Name = value.Name,
                Type = value.Type.ConvertToV3()
            };
        }

        /// <summary>
        /// V2 filter elements follow the same path as V1 elements.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterElement ConvertToV3(this Browse.V2.Contracts.BrowseFilterElement value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.BrowseFilterElement() {
                AppliesTo = value.AppliesTo.ConvertToV3(),
                FilterValue = value.FilterValue.ConvertToV3(),
                Name = value.Name,
                Type = value.Type.ConvertToV3()
            };
        }



        public static Browse.V1.Contracts.BrowseFilterElementCollection ConvertToV1(this Browse.V2.Contracts.BrowseFilterElementCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each filter element in order, and a null element throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterElementCollection ConvertToV1(this Browse.V3.Contracts.BrowseFilterElementCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.BrowseFilterElementCollection col = new Browse.V1.Contracts.BrowseFilterElementCollection();
            foreach (Browse.V3.Contracts.BrowseFilterElement e in value) {
                col.Add(e.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.BrowseFilterElementCollection ConvertToV2(this Browse.V1.Contracts.BrowseFilterElementCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.BrowseFilterElementCollection ConvertToV2(this Browse.V3.Contracts.BrowseFilterElementCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.BrowseFilterElementCollection col = new Browse.V2.Contracts.BrowseFilterElementCollection();
            foreach (Browse.V3.Contracts.BrowseFilterElement e in value) {
                col.Add(e.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each V1 element is rebuilt through the V3 conversions.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterElementCollection ConvertToV3(this Browse.V1.Contracts.BrowseFilterElementCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.BrowseFilterElementCollection col = new Browse.V3.Contracts.BrowseFilterElementCollection();
            foreach (Browse.V1.Contracts.BrowseFilterElement e in value) {
                col.Add(e.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 elements are handled the same way.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterElementCollection ConvertToV3(this Browse.V2.Contracts.BrowseFilterElementCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.BrowseFilterElementCollection col = new Browse.V3.Contracts.BrowseFilterElementCollection();
            foreach (Browse.V2.Contracts.BrowseFilterElement e in value) {
                col.Add(e.ConvertToV3());
            }
            return col;
        }





        /// <summary>
        /// Forwards the V2 filter unchanged.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilter ConvertToV1(this Browse.V2.Contracts.BrowseFilter value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Filters must be non-null, and an empty filter list gives an empty collection.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilter ConvertToV1(this Browse.V3.Contracts.BrowseFilter value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // FilterName is assigned directly, and only Filters is converted.
            return new Browse.V1.Contracts.BrowseFilter() {
                FilterName = value.FilterName,
                Filters = value.Filters.ConvertToV1()
            };
        }



        public static Browse.V2.Contracts.BrowseFilter ConvertToV2(this Browse.V1.Contracts.BrowseFilter value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works like the V1 overload, converting Filters toward V2.
        /// </summary>
        public static Browse.V2.Contracts.BrowseFilter ConvertToV2(this Browse.V3.Contracts.BrowseFilter value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.BrowseFilter() {
                FilterName = value.FilterName,
                Filters = value.Filters.ConvertToV2()
            };
        }



        /// <summary>
        /// Builds the V3 filter with its elements and their values reparsed from text.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilter ConvertToV3(this Browse.V1.Contracts.BrowseFilter value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.BrowseFilter() {
                FilterName = value.FilterName,
                Filters = value.Filters.ConvertToV3()
            };
        }

        /// <summary>
        /// V2 filters follow the same path as V1 filters.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilter ConvertToV3(this Browse.V2.Contracts.BrowseFilter value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.BrowseFilter() {
                FilterName = value.FilterName,
                Filters = value.Filters.ConvertToV3()
            };
        }



        public static Browse.V1.Contracts.BrowseFilterCollection ConvertToV1(this Browse.V2.Contracts.BrowseFilterCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each filter in order, and a null element throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.BrowseFilterCollection ConvertToV1(this Browse.V3.Contracts.BrowseFilterCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.BrowseFilterCollection col = new Browse.V1.Contracts.BrowseFilterCollection();
            foreach (Browse.V3.Contracts.BrowseFilter f in value) {
                col.Add(f.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.BrowseFilterCollection ConvertToV2(this Browse.V1.Contracts.BrowseFilterCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.BrowseFilterCollection ConvertToV2(this Browse.V3.Contracts.BrowseFilterCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.BrowseFilterCollection col = new Browse.V2.Contracts.BrowseFilterCollection();
            foreach (Browse.V3.Contracts.BrowseFilter f in value) {
                col.Add(f.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each V1 filter is rebuilt through the V3 conversions.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterCollection ConvertToV3(this Browse.V1.Contracts.BrowseFilterCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.BrowseFilterCollection col = new Browse.V3.Contracts.BrowseFilterCollection();
            foreach (Browse.V1.Contracts.BrowseFilter f in value) {
                col.Add(f.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 filters are handled the same way.
        /// </summary>
        public static Browse.V3.Contracts.BrowseFilterCollection ConvertToV3(this Browse.V2.Contracts.BrowseFilterCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.BrowseFilterCollection col = new Browse.V3.Contracts.BrowseFilterCollection();
            foreach (Browse.V2.Contracts.BrowseFilter f in value) {
                col.Add(f.ConvertToV3());
            }
            return col;
        }



        /// <summary>
        /// Forwards the V2 sort order unchanged.
        /// </summary>
        public static Browse.V1.Contracts.SortOrder ConvertToV1(this Browse.V2.Contracts.SortOrder value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Sort orders are matched by name. A name the target lacks becomes Unknown.
        /// </summary>
        public static Browse.V1.Contracts.SortOrder ConvertToV1(this Browse.V3.Contracts.SortOrder value) {
            Browse.V1.Contracts.SortOrder v1 = Browse.V1.Contracts.SortOrder.Unknown;
            // Unknown is the initializer and the fallback, so a sort order that V1 cannot name
            // looks afterward like a genuine Unknown.
            if (!Enum.TryParse<Browse.V1.Contracts.SortOrder>(value.ToString(), out v1)) {
                v1 = Browse.V1.Contracts.SortOrder.Unknown;
            }
            return v1;
        }


        public static Browse.V2.Contracts.SortOrder ConvertToV2(this Browse.V1.Contracts.SortOrder value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Uses the same name match toward V2, with Unknown as the fallback.
        /// </summary>
        public static Browse.V2.Contracts.SortOrder ConvertToV2(this Browse.V3.Contracts.SortOrder value) {
            Browse.V2.Contracts.SortOrder v2 = Browse.V2.Contracts.SortOrder.Unknown;
            if (!Enum.TryParse<Browse.V2.Contracts.SortOrder>(value.ToString(), out v2)) {
                v2 = Browse.V2.Contracts.SortOrder.Unknown;
            }
            return v2;
        }


        /// <summary>
        /// V1 names are parsed as V3 names, and a missing name gives Unknown.
        /// </summary>
        public static Browse.V3.Contracts.SortOrder ConvertToV3(this Browse.V1.Contracts.SortOrder value) {
            Browse.V3.Contracts.SortOrder v3 = Browse.V3.Contracts.SortOrder.Unknown;
            if (!Enum.TryParse<Browse.V3.Contracts.SortOrder>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.SortOrder.Unknown;
            }
            return v3;
        }

        /// <summary>
        /// The same rule applies to V2 input.
        /// </summary>
        public static Browse.V3.Contracts.SortOrder ConvertToV3(this Browse.V2.Contracts.SortOrder value) {
            Browse.V3.Contracts.SortOrder v3 = Browse.V3.Contracts.SortOrder.Unknown;
            if (!Enum.TryParse<Browse.V3.Contracts.SortOrder>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.SortOrder.Unknown;
            }
            return v3;
        }


        /// <summary>
        /// Forwards the V2 auto-complete type unchanged.
        /// </summary>
        public static Browse.V1.Contracts.AutoCompleteType ConvertToV1(this Browse.V2.Contracts.AutoCompleteType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Auto-complete types are matched by name. A name the target lacks becomes Text.
        /// </summary>
        public static Browse.V1.Contracts.AutoCompleteType ConvertToV1(this Browse.V3.Contracts.AutoCompleteType value) {
            Browse.V1.Contracts.AutoCompleteType v1 = Browse.V1.Contracts.AutoCompleteType.Text;
            // Text is both the initializer and the fallback, so a missing name cannot be told
            // apart from a genuine Text.
            if (!Enum.TryParse<Browse.V1.Contracts.AutoCompleteType>(value.ToString(), out v1)) {
                v1 = Browse.V1.Contracts.AutoCompleteType.Text;
            }
            return v1;
        }



        public static Browse.V2.Contracts.AutoCompleteType ConvertToV2(this Browse.V1.Contracts.AutoCompleteType value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Uses the same name match toward V2, with Text as the fallback.
        /// </summary>
        public static Browse.V2.Contracts.AutoCompleteType ConvertToV2(this Browse.V3.Contracts.AutoCompleteType value) {
            Browse.V2.Contracts.AutoCompleteType v2 = Browse.V2.Contracts.AutoCompleteType.Text;
            if (!Enum.TryParse<Browse.V2.Contracts.AutoCompleteType>(value.ToString(), out v2)) {
                v2 = Browse.V2.Contracts.AutoCompleteType.Text;
            }
            return v2;
        }

        /// <summary>
        /// V1 names are parsed as V3 names, and a missing name gives Text.
        /// </summary>
        public static Browse.V3.Contracts.AutoCompleteType ConvertToV3(this Browse.V1.Contracts.AutoCompleteType value) {
            Browse.V3.Contracts.AutoCompleteType v3 = Browse.V3.Contracts.AutoCompleteType.Text;
            if (!Enum.TryParse<Browse.V3.Contracts.AutoCompleteType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.AutoCompleteType.Text;
            }
            return v3;
        }

        /// <summary>
        /// The same rule applies to V2 input.
        /// </summary>
        public static Browse.V3.Contracts.AutoCompleteType ConvertToV3(this Browse.V2.Contracts.AutoCompleteType value) {
            Browse.V3.Contracts.AutoCompleteType v3 = Browse.V3.Contracts.AutoCompleteType.Text;
            if (!Enum.TryParse<Browse.V3.Contracts.AutoCompleteType>(value.ToString(), out v3)) {
                v3 = Browse.V3.Contracts.AutoCompleteType.Text;
            }
            return v3;
        }



        /// <summary>
        /// Forwards the V2 auto-complete info unchanged.
        /// </summary>
        public static Browse.V1.Contracts.AutoCompleteInfo ConvertToV1(this Browse.V2.Contracts.AutoCompleteInfo value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Type is matched by name with Text as the fallback, and Name is copied as it is.
        /// </summary>
        public static Browse.V1.Contracts.AutoCompleteInfo ConvertToV1(this Browse.V3.Contracts.AutoCompleteInfo value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            // Name is assigned before Type is converted, and the Type conversion does not throw.
            return new Browse.V1.Contracts.AutoCompleteInfo() {
                Name = value.Name,
                Type = value.Type.ConvertToV1()
            };
        }



        public static Browse.V2.Contracts.AutoCompleteInfo ConvertToV2(this Browse.V1.Contracts.AutoCompleteInfo value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works like the V1 overload, with Type matched by name into V2.
        /// </summary>
        public static Browse.V2.Contracts.AutoCompleteInfo ConvertToV2(this Browse.V3.Contracts.AutoCompleteInfo value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V2.Contracts.AutoCompleteInfo() {
                Name = value.Name,
                Type = value.Type.ConvertToV2()
            };
        }


        /// <summary>
        /// Builds the V3 info from V1, with Type matched by name.
        /// </summary>
        public static Browse.V3.Contracts.AutoCompleteInfo ConvertToV3(this Browse.V1.Contracts.AutoCompleteInfo value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.AutoCompleteInfo() {
                Name = value.Name,
                Type = value.Type.ConvertToV3()
            };
        }

        /// <summary>
        /// V2 input is handled the same way.
        /// </summary>
        public static Browse.V3.Contracts.AutoCompleteInfo ConvertToV3(this Browse.V2.Contracts.AutoCompleteInfo value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            return new Browse.V3.Contracts.AutoCompleteInfo() {
                Name = value.Name,
                Type = value.Type.ConvertToV3()
            };
        }



        /// <summary>
        /// Forwards the V2 collection unchanged.
        /// </summary>
        public static Browse.V1.Contracts.AutoCompleteInfoCollection ConvertToV1(this Browse.V2.Contracts.AutoCompleteInfoCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
        }

        /// <summary>
        /// Converts each entry in order, and a null element throws ArgumentNullException.
        /// </summary>
        public static Browse.V1.Contracts.AutoCompleteInfoCollection ConvertToV1(this Browse.V3.Contracts.AutoCompleteInfoCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            Browse.V1.Contracts.AutoCompleteInfoCollection col = new Browse.V1.Contracts.AutoCompleteInfoCollection();
            foreach (Browse.V3.Contracts.AutoCompleteInfo f in value) {
                col.Add(f.ConvertToV1());
            }
            return col;
        }



        public static Browse.V2.Contracts.AutoCompleteInfoCollection ConvertToV2(this Browse.V1.Contracts.AutoCompleteInfoCollection value) {
            return Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
        }

        /// <summary>
        /// Works the same way toward V2.
        /// </summary>
        public static Browse.V2.Contracts.AutoCompleteInfoCollection ConvertToV2(this Browse.V3.Contracts.AutoCompleteInfoCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            Browse.V2.Contracts.AutoCompleteInfoCollection col = new Browse.V2.Contracts.AutoCompleteInfoCollection();
            foreach (Browse.V3.Contracts.AutoCompleteInfo f in value) {
                col.Add(f.ConvertToV2());
            }
            return col;
        }



        /// <summary>
        /// Each V1 entry is rebuilt as V3 in order.
        /// </summary>
        public static Browse.V3.Contracts.AutoCompleteInfoCollection ConvertToV3(this Browse.V1.Contracts.AutoCompleteInfoCollection value) {
            if(value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.AutoCompleteInfoCollection col = new Browse.V3.Contracts.AutoCompleteInfoCollection();
            foreach (Browse.V1.Contracts.AutoCompleteInfo f in value) {
                col.Add(f.ConvertToV3());
            }
            return col;
        }

        /// <summary>
        /// V2 entries are handled the same way.
        /// </summary>
        public static Browse.V3.Contracts.AutoCompleteInfoCollection ConvertToV3(this Browse.V2.Contracts.AutoCompleteInfoCollection value) {
            if (value == null) { throw new ArgumentNullException("value"); }
            Browse.V3.Contracts.AutoCompleteInfoCollection col = new Browse.V3.Contracts.AutoCompleteInfoCollection();
            foreach (Browse.V2.Contracts.AutoCompleteInfo f in value) {
                col.Add(f.ConvertToV3());
            }
            return col;
        }
        #endregion

        /// <summary>
        /// The V1 channel proxies answer with V1 results; this forwards to the base conversion.
        /// </summary>
        public static ArchestrAResult ConvertToV3(this Base.V1a.Contracts.ArchestrAResult value) {
            // No null check is made here. The argument is passed as it is to the base-contract
            // converter.
            return Base.V3.Common.NamespaceConversions.ConvertToV3(value);
        }
    }
}
