/*
 * Converts browse-service data between three contract generations: the V1 and V2 contract types
 * and the V3 types used in this namespace. It does this through extension methods named
 * ConvertToV1, ConvertToV2 and ConvertToV3. Conversions between V1 and V2 are forwarded to the
 * NamespaceConversions class in the V2 Common namespace. Conversions that start or end at V3 are
 * built here field by field and call the element, enum and value overloads recursively, so a whole
 * entity or filter tree converts in one call. Enums are matched by member name with a fixed
 * fallback member, and data values go through per-type switches or, towards V3, through a text
 * form that is parsed again. Each reference-type argument is checked for null, so a null nested
 * member anywhere in a tree also ends in ArgumentNullException.
 */
using System;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Common;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Common
{
	/// <summary>
	/// Holds no fields, so its methods share no state here and may be called in any order; every
	/// conversion depends only on its argument and on the helpers it calls.
	/// </summary>
	public static class NamespaceConversions
	{
		/// <summary>
		/// Maps a V3 value type code to the DataType enumeration with one switch. Several codes
		/// fold onto one DataType, so the mapping cannot be undone exactly by
		/// ConvertDataTypeToValueDataType. Reading the two switches together shows which codes
		/// survive a round trip and which come back as a different code.
		/// </summary>
		public static DataType ConvertValueDataTypeToDataType(ValueDataType vdt)
		{
			// The starting value is replaced in every branch, default included, so it has no
			// effect on what is returned.
			DataType result = DataType.TypeString;

			switch (vdt)
			{
				// Both binary text encodings, Base64 and hex, become TypeByteArray. Going back
				// through ConvertDataTypeToValueDataType gives TypeValueArray, so neither binary
				// code survives a round trip.
				case ValueDataType.TypeBase64Binary:
					result = DataType.TypeByteArray;
					break;
				case ValueDataType.TypeBoolean:
					result = DataType.TypeBool;
					break;
				// ValueDataType.TypeByte gives DataType.TypeSByte, while TypeUnsignedByte further
				// down gives DataType.TypeByte. The reverse switch mirrors both cases, so TypeByte
				// goes to TypeSByte and back to TypeByte, and TypeUnsignedByte goes to TypeByte
				// and back to TypeUnsignedByte.
				case ValueDataType.TypeByte:
					result = DataType.TypeSByte;
					break;
				// TypeChar keeps a character DataType here, but the reverse switch puts
				// DataType.TypeChar in its string group, so a round trip ends at TypeString.
				case ValueDataType.TypeChar:
					result = DataType.TypeChar;
					break;
				// The date-only, date-time and time-only codes all share TypeDateTime. The reverse
				// switch turns TypeDateTime back into TypeDateTime, so TypeDate and TypeTime come
				// back as TypeDateTime.
				case ValueDataType.TypeDate:
					result = DataType.TypeDateTime;
					break;
				case ValueDataType.TypeDateTime:
					result = DataType.TypeDateTime;
					break;
				// Decimal folds onto TypeDouble, which matches ConvertToV1(Value), where decimal
				// values are read with GetDouble. A round trip gives TypeDouble.
				case ValueDataType.TypeDecimal:
					result = DataType.TypeDouble;
					break;
				case ValueDataType.TypeDouble:
					result = DataType.TypeDouble;
					break;
				// Duration keeps a DataType of its own and maps back to TypeDuration in the
				// reverse switch. ConvertToV1(Value), however, carries a duration as text.
				case ValueDataType.TypeDuration:
					result = DataType.TypeDuration;
					break;
				case ValueDataType.TypeFloat:
					result = DataType.TypeFloat;
					break;
				case ValueDataType.TypeGuid:
					result = DataType.TypeGuid;
					break;
				case ValueDataType.TypeHexBinary:
					result = DataType.TypeByteArray;
					break;
				// TypeInt and the unbounded TypeInteger both give TypeInt32. The reverse switch
				// returns TypeInt for TypeInt32, so TypeInteger comes back as TypeInt.
				case ValueDataType.TypeInt:
					result = DataType.TypeInt32;
					break;
				case ValueDataType.TypeInteger:
					result = DataType.TypeInt32;
					break;
				// TypeLanguage becomes TypeLocaleID. The reverse switch puts TypeLocaleID in its
				// string group, so a language code comes back as TypeString.
				case ValueDataType.TypeLanguage:
					result = DataType.TypeLocaleID;
					break;
				case ValueDataType.TypeLong:
					result = DataType.TypeInt64;
					break;
				// Each sign-restricted integer code also lands on TypeInt32. Tracing
				// TypeNegativeInteger through both switches gives TypeInt32 and then TypeInt, and
				// the same happens for the non-negative, non-positive and positive codes.
				case ValueDataType.TypeNegativeInteger:
					result = DataType.TypeInt32;
					break;
				case ValueDataType.TypeNonNegativeInteger:
					result = DataType.TypeInt32;
					break;
				case ValueDataType.TypeNonPositiveInteger:
					result = DataType.TypeInt32;
					break;
				case ValueDataType.TypePositiveInteger:
					result = DataType.TypeInt32;
					break;
				// The fixed-width codes map one to one by width and sign: TypeShort gives
				// TypeInt16, TypeLong gives TypeInt64, and the unsigned codes give the matching
				// unsigned DataTypes. Each of these comes back unchanged through the reverse
				// switch.
				case ValueDataType.TypeShort:
					result = DataType.TypeInt16;
					break;
				case ValueDataType.TypeTime:
					result = DataType.TypeDateTime;
					break;
				case ValueDataType.TypeUnsignedByte:
					result = DataType.TypeByte;
					break;
				case ValueDataType.TypeUnsignedInt:
					result = DataType.TypeUInt32;
					break;
				case ValueDataType.TypeUnsignedLong:
					result = DataType.TypeUInt64;
					break;
				case ValueDataType.TypeUnsignedShort:
					result = DataType.TypeUInt16;
					break;
				// Any code without a case gives TypeString. This includes the text-like codes such
				// as TypeAnyUri, TypeQName and TypeToken, the Gregorian date-part codes, and
				// TypeValueArray.
				default:
					result = DataType.TypeString;
					break;
			}

			return result;
		}

		/// <summary>
		/// Maps a DataType to a V3 value type code. ConvertToV3 for V1 variants uses this to choose
		/// the code under which a variant's text is parsed. Each listed array DataType gives
		/// TypeValueArray, so the element kind is not kept. The scalar numeric, boolean, date-time,
		/// duration, float and GUID types each give one code. Character, string, byte-string,
		/// locale and localized-text types, their arrays, and any unlisted value give TypeString.
		/// </summary>
		public static ValueDataType ConvertDataTypeToValueDataType(DataType dataType)
		{
			// This TypeString is the value the string group and the default case return, because
			// their branch only breaks.
			ValueDataType result = ValueDataType.TypeString;

			switch (dataType)
			{
				// For example TypeBool gives TypeBoolean, and the unsigned TypeByte gives
				// TypeUnsignedByte.
				case DataType.TypeBool:
					{
						result = ValueDataType.TypeBoolean;
						break;
					}
				// Every listed array DataType, starting with the boolean array, gives the single
				// code TypeValueArray. A V1 variant of any of these types is therefore parsed as a
				// value array in ConvertToV3.
				case DataType.TypeBoolArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeByte:
					{
						result = ValueDataType.TypeUnsignedByte;
						break;
					}
				case DataType.TypeByteArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeDateTime:
					{
						result = ValueDataType.TypeDateTime;
						break;
					}
				case DataType.TypeDateTimeArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeDouble:
					{
						result = ValueDataType.TypeDouble;
						break;
					}
				case DataType.TypeDoubleArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeDuration:
					{
						result = ValueDataType.TypeDuration;
						break;
					}
				case DataType.TypeDurationArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeFloat:
					{
						result = ValueDataType.TypeFloat;
						break;
					}
				case DataType.TypeFloatArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeGuid:
					{
						result = ValueDataType.TypeGuid;
						break;
					}
				case DataType.TypeGuidArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				// Signed widths map to TypeShort, TypeInt and TypeLong, and the unsigned widths
				// further down map to the unsigned codes. Each is the inverse of the forward
				// switch for that width.
				case DataType.TypeInt16:
					{
						result = ValueDataType.TypeShort;
						break;
					}
				case DataType.TypeInt16Array:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeInt32:
					{
						result = ValueDataType.TypeInt;
						break;
					}
				case DataType.TypeInt32Array:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeInt64:
					{
						result = ValueDataType.TypeLong;
						break;
					}
				case DataType.TypeInt64Array:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				// DataType.TypeSByte gives ValueDataType.TypeByte. This is the inverse of the
				// forward switch's TypeByte case, so the two switches agree on this pair.
				case DataType.TypeSByte:
					{
						result = ValueDataType.TypeByte;
						break;
					}
				case DataType.TypeSByteArray:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeUInt16:
					{
						result = ValueDataType.TypeUnsignedShort;
						break;
					}
				case DataType.TypeUInt16Array:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeUInt32:
					{
						result = ValueDataType.TypeUnsignedInt;
						break;
					}
				case DataType.TypeUInt32Array:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				case DataType.TypeUInt64:
					{
						result = ValueDataType.TypeUnsignedLong;
						break;
					}
				case DataType.TypeUInt64Array:
					{
						result = ValueDataType.TypeValueArray;
						break;
					}
				// These cases share the default body and only break, so they return the TypeString
				// set before the switch. Unlike the numeric arrays, char, string, byte-string,
				// locale and localized-text arrays therefore give TypeString and not
				// TypeValueArray.
				case DataType.TypeChar:
				case DataType.TypeString:
				case DataType.TypeByteString:
				case DataType.TypeLocaleID:
				case DataType.TypeLocalizedText:
				case DataType.TypeCharArray:
				case DataType.TypeStringArray:
				case DataType.TypeByteStringArray:
				case DataType.TypeLocaleIDArray:
				case DataType.TypeLocalizedTextArray:
				default:
					{
						break;
					}
			}

			return result;
		}

		#region Variant Conversions

		/// <summary>
		/// Forwards to the NamespaceConversions class in the V2 Common namespace. The call is fully
		/// qualified because an unqualified ConvertToV1(value) with this parameter type would bind
		/// back to this same method and call itself without end. Every forwarding overload below is
		/// written the same way for that reason.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.Variant value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Builds a V1 variant from a V3 value by switching on the value's DataType. It reads the
		/// payload with the getter for that type and passes the result to
		/// VariantFactory.MakeVariantValue. The factory overload chosen depends on the getter's
		/// return type, so each case fixes what kind of variant is produced.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant ConvertToV1(this Value value)
		{
			// Checked before DataType is read. A null element in a ValueCollection therefore also
			// surfaces here as ArgumentNullException naming value.
			if (value == null) throw new ArgumentNullException("value");

			// Replaced in every switch branch, default included; the null here is never the value
			// that is returned.
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant result = null;

			switch (value.DataType)
			{
				// URIs are passed on as plain strings, like several other text-like codes further
				// down.
				case ValueDataType.TypeAnyUri:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				// Base64 and hex binary are both read as raw bytes with GetByteArray, so the V1
				// variant holds the bytes and not their encoded text.
				case ValueDataType.TypeBase64Binary:
					result = VariantFactory.MakeVariantValue(value.GetByteArray());
					break;

				case ValueDataType.TypeBoolean:
					result = VariantFactory.MakeVariantValue(value.GetBoolean());
					break;

				case ValueDataType.TypeByte:
					result = VariantFactory.MakeVariantValue(value.GetByte());
					break;

				// The character is stored as its numeric UTF-16 code unit through the ushort cast;
				// for example 'A' becomes the number 65.
				case ValueDataType.TypeChar:
					result = VariantFactory.MakeVariantValue((ushort)value.GetChar());
					break;

				// Date-only and time-only values use GetDate and GetTime, and TypeDateTime uses
				// GetDateTime.
				case ValueDataType.TypeDate:
					result = VariantFactory.MakeVariantValue(value.GetDate());
					break;

				case ValueDataType.TypeDateTime:
					result = VariantFactory.MakeVariantValue(value.GetDateTime());
					break;

				// Decimal is read with GetDouble, the same getter as TypeDouble, so the V1 variant
				// holds a double and keeps only double precision.
				case ValueDataType.TypeDecimal:
					result = VariantFactory.MakeVariantValue(value.GetDouble());
					break;

				case ValueDataType.TypeDouble:
					result = VariantFactory.MakeVariantValue(value.GetDouble());
					break;

				// A duration is read with GetString, so the V1 variant carries its text form.
				case ValueDataType.TypeDuration:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeFloat:
					result = VariantFactory.MakeVariantValue(value.GetFloat());
					break;

				// The Gregorian day, month, month-day, year and year-month codes are all read with
				// GetString and passed on as text.
				case ValueDataType.TypeGDay:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeGMonth:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeGMonthDay:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeGuid:
					result = VariantFactory.MakeVariantValue(value.GetGuid());
					break;

				case ValueDataType.TypeGYear:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeGYearMonth:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeHexBinary:
					result = VariantFactory.MakeVariantValue(value.GetByteArray());
					break;

				// Each integer code uses its own getter, such as GetInt, GetInteger or the
				// sign-restricted getters below. The factory receives whatever type each getter
				// returns.
				case ValueDataType.TypeInt:
					result = VariantFactory.MakeVariantValue(value.GetInt());
					break;

				case ValueDataType.TypeInteger:
					result = VariantFactory.MakeVariantValue(value.GetInteger());
					break;

				case ValueDataType.TypeLanguage:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeLong:
					result = VariantFactory.MakeVariantValue(value.GetLong());
					break;

				case ValueDataType.TypeNegativeInteger:
					result = VariantFactory.MakeVariantValue(value.GetNegativeInteger());
					break;

				case ValueDataType.TypeNonNegativeInteger:
					result = VariantFactory.MakeVariantValue(value.GetNonNegativeInteger());
					break;

				case ValueDataType.TypeNonPositiveInteger:
					result = VariantFactory.MakeVariantValue(value.GetNonPositiveInteger());
					break;

				// Normalized strings, qualified names and tokens are passed through as text, as is
				// the plain string code.
				case ValueDataType.TypeNormalizedString:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypePositiveInteger:
					result = VariantFactory.MakeVariantValue(value.GetPositiveInteger());
					break;

				case ValueDataType.TypeQName:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeShort:
					result = VariantFactory.MakeVariantValue(value.GetShort());
					break;

				case ValueDataType.TypeString:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeTime:
					result = VariantFactory.MakeVariantValue(value.GetTime());
					break;

				case ValueDataType.TypeToken:
					result = VariantFactory.MakeVariantValue(value.GetString());
					break;

				case ValueDataType.TypeUnsignedByte:
					result = VariantFactory.MakeVariantValue(value.GetUnsignedByte());
					break;

				case ValueDataType.TypeUnsignedInt:
					result = VariantFactory.MakeVariantValue(value.GetUnsignedInt());
					break;

				case ValueDataType.TypeUnsignedLong:
					result = VariantFactory.MakeVariantValue(value.GetUnsignedLong());
					break;

				case ValueDataType.TypeUnsignedShort:
					result = VariantFactory.MakeVariantValue(value.GetUnsignedShort());
					break;

				// Any code not listed, TypeValueArray among them, gives a variant built from the
				// integer 0. The original content does not reach V1, and it does not reach V2
				// either, because ConvertToV2(Value) goes through this method.
				default:
					result = VariantFactory.MakeVariantValue(0);
					break;
			}

			return result;
		}

		#endregion
		#region VariantCollection Conversions

		/// <summary>
		/// Forwards V2 variant collections to the V2 Common class; it is fully qualified for the
		/// same reason as the single-variant overload.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.VariantCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.VariantCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}


		/// <summary>
		/// Converts each value in enumeration order through ConvertToV1(Value) and appends it to a
		/// new V1 collection. An empty input gives an empty collection. A null element throws
		/// ArgumentNullException from the element conversion, and the partly built result is
		/// discarded.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.VariantCollection ConvertToV1(this ValueCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.VariantCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.VariantCollection();

			foreach (Value element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		#endregion

		#region Variant Conversions

		/// <summary>
		/// Forwards a V1 variant to the V2 Common class; the qualification keeps the call from
		/// resolving to this overload.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.Variant ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}


		/// <summary>
		/// Reaches V2 in two steps: V3 to V1 through the switch above, then V1 to V2 through the
		/// forwarding overload. Anything the V1 step drops, such as the content of a TypeValueArray
		/// value, is also missing from the V2 result.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.Variant ConvertToV2(this Value value)
		{
			if (value == null) throw new ArgumentNullException("value");
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant v1Value = value.ConvertToV1();
			return v1Value.ConvertToV2();
		}
		
		#endregion
		#region VariantCollection Conversions

		/// <summary>
		/// Forwards V1 variant collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.VariantCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.VariantCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}


		/// <summary>
		/// Each element takes the two-step path of ConvertToV2(Value), so every element is first
		/// turned into a V1 variant. Order is kept, and an empty input gives an empty collection.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.VariantCollection ConvertToV2(this ValueCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.VariantCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.VariantCollection();

			foreach (Value element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		#endregion

		#region Variant Conversions

		/// <summary>
		/// Rebuilds a V3 value from a V1 variant by way of text. The variant's type is turned into
		/// a DataType by EnumFactory.IntToDataType, and that DataType into a code by
		/// ConvertDataTypeToValueDataType. The content is turned into a string by
		/// VariantReader.GetAsString, and Value.Parse reads that string under the chosen code. For
		/// example, a variant whose type gives DataType.TypeInt16 is parsed as TypeShort. One whose
		/// type gives any numeric array DataType is parsed as TypeValueArray.
		/// </summary>
		public static Value ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant value)
		{
			if (value == null) throw new ArgumentNullException("value");

			// The V1 type is cast to int, so the lookup works on its raw numeric value and not on
			// its member name.
			DataType dt = EnumFactory.IntToDataType((int)value.Type);

			// The string-like DataTypes, char included, come out as TypeString here, so their
			// content is parsed as plain text.
			ValueDataType dataType = ConvertDataTypeToValueDataType(dt);

			Value variantValue = new Value();

			VariantReader reader = new VariantReader(value);

			// The content passes between versions only as this text. Whether the V3 value matches
			// the variant depends on Value.Parse accepting the text GetAsString produced for that
			// type.
			string strValue = (string)reader.GetAsString();

			// The Value is created empty, and Parse fills both its type and its content from the
			// text and code chosen above.
			variantValue.Parse(strValue, dataType);				
			
			return variantValue;
		}

		/// <summary>
		/// Goes from V2 to V1 through the forwarding overload and then from V1 to V3 through the
		/// text round trip above. It is therefore limited by both steps.
		/// </summary>
		public static Value ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.Variant value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant vv = value.ConvertToV1();

			return vv.ConvertToV3();
		}

		#endregion
		#region VariantCollection Conversions

		/// <summary>
		/// Converts each V1 variant in order through the text round trip into a new
		/// ValueCollection. A null element throws ArgumentNullException from the element
		/// conversion.
		/// </summary>
		public static ValueCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.VariantCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ValueCollection result = new ValueCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.Variant variantValue in value)
			{
				result.Add(variantValue.ConvertToV3());
			}

			return result;
		}

		/// <summary>
		/// Each V2 element takes the V2 to V1 to V3 path of the single-variant overload. Order is
		/// kept, and an empty input gives an empty collection.
		/// </summary>
		public static ValueCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.VariantCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ValueCollection result = new ValueCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.Variant variantValue in value)
			{
				result.Add(variantValue.ConvertToV3());
			}

			return result;
		}

		#endregion

		#region ArchestraRelationshipType Conversions

		/// <summary>
		/// Forwards V2 relationship types to the V2 Common class; the full qualification avoids
		/// binding to this overload.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipType ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Maps the enum by member name. ToString gives the V3 member's name, and Enum.TryParse
		/// looks for a V1 member with exactly that name, matching case. When V1 has no such name,
		/// the result falls back to Hierarchical. A V3 value with no name formats as its number,
		/// and TryParse accepts numeric text, so such a value passes on as the same number instead
		/// of falling back. Every enum conversion below works the same way.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipType ConvertToV1(this ArchestraRelationshipType value)
		{
			// TryParse always writes its out parameter, so this starting value is overwritten on
			// both success and failure.
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipType.Hierarchical;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				// Needed because a failed TryParse leaves result at the enum's zero value, which
				// need not be Hierarchical. This line is what makes Hierarchical the fallback.
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipType.Hierarchical;
			}

			return result;
		}

		/// <summary>
		/// Forwards V1 relationship types to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipType ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Same name-based mapping as the V1 version. V2's Hierarchical is the fallback for names
		/// that V2 does not define.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipType ConvertToV2(this ArchestraRelationshipType value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipType.Hierarchical;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipType.Hierarchical;
			}

			return result;
		}

		/// <summary>
		/// Maps a V1 relationship type into the V3 enum by name. A V1 value named Hierarchical, for
		/// instance, parses straight to the V3 member of that name, and names unknown to V3 fall
		/// back to Hierarchical.
		/// </summary>
		public static ArchestraRelationshipType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipType value)
		{
			ArchestraRelationshipType result = ArchestraRelationshipType.Hierarchical;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = ArchestraRelationshipType.Hierarchical;
			}

			return result;
		}

		/// <summary>
		/// Maps a V2 relationship type into the V3 enum by name, with the same Hierarchical
		/// fallback and the same pass-through for unnamed numeric values.
		/// </summary>
		public static ArchestraRelationshipType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipType value)
		{
			ArchestraRelationshipType result = ArchestraRelationshipType.Hierarchical;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = ArchestraRelationshipType.Hierarchical;
			}

			return result;
		}

		#endregion
		#region ArchestraRelationship Conversions

		/// <summary>
		/// Forwards V2 relationships to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationship ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationship value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies Id, Name and NamespaceIdentifier unchanged and maps Type by name with the
		/// Hierarchical fallback. Only the relationship itself is checked for null, so null strings
		/// inside it are copied through as null.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationship ConvertToV1(this ArchestraRelationship value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationship()
			{
				Id = value.Id,
				Name = value.Name,
				NamespaceIdentifier = value.NamespaceIdentifier,
				Type = value.Type.ConvertToV1()
			};
		}

		/// <summary>
		/// Forwards V1 relationships to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationship ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationship value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 relationship the same way as the V1 version; only Type needs a conversion,
		/// into the V2 enum.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationship ConvertToV2(this ArchestraRelationship value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationship()
			{
				Id = value.Id,
				Name = value.Name,
				NamespaceIdentifier = value.NamespaceIdentifier,
				Type = value.Type.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds a new V3 relationship from a V1 one; Type goes through the V1-to-V3 name mapping
		/// and the other members are copied.
		/// </summary>
		public static ArchestraRelationship ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationship value)
		{
			if (value == null) throw new ArgumentNullException("value");
			
			return new ArchestraRelationship()
			{
				Id = value.Id,
				Name = value.Name,
				NamespaceIdentifier = value.NamespaceIdentifier,
				Type = value.Type.ConvertToV3()
			};
		}

		/// <summary>
		/// Builds a new V3 relationship from a V2 one, with the same field-by-field copy and the
		/// same mapping of Type by name.
		/// </summary>
		public static ArchestraRelationship ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationship value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestraRelationship()
			{
				Id = value.Id,
				Name = value.Name,
				NamespaceIdentifier = value.NamespaceIdentifier,
				Type = value.Type.ConvertToV3()
			};
		}

		#endregion
		#region ArchestraRelationshipCollection Conversions

		/// <summary>
		/// Forwards V2 relationship collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts every relationship in enumeration order into a new V1 collection. The input
		/// collection is not changed, and a null element throws ArgumentNullException.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipCollection ConvertToV1(this ArchestraRelationshipCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipCollection();

			foreach (ArchestraRelationship element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}


		/// <summary>
		/// Builds a new V2 collection element by element through the V3-to-V2 relationship
		/// conversion; an empty input gives an empty result.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipCollection ConvertToV2(this ArchestraRelationshipCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipCollection();

			foreach (ArchestraRelationship element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 relationships into a new V3 collection in the same order, each through the
		/// V1-to-V3 relationship overload.
		/// </summary>
		public static ArchestraRelationshipCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationshipCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestraRelationshipCollection result = new ArchestraRelationshipCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraRelationship element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		/// <summary>
		/// Converts V2 relationships into a new V3 collection; each element goes straight from V2
		/// to V3 without passing through V1.
		/// </summary>
		public static ArchestraRelationshipCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationshipCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestraRelationshipCollection result = new ArchestraRelationshipCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraRelationship element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		#endregion

		#region ArchestraBrowseDirection Conversions

		/// <summary>
		/// Forwards V2 browse directions to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseDirection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseDirection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Name-based enum mapping like the relationship types, but a direction whose name V1 lacks
		/// falls back to Unknown.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseDirection ConvertToV1(this ArchestraBrowseDirection value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseDirection result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseDirection.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseDirection.Unknown;
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseDirection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseDirection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Maps a direction into V2 by name; names missing from V2 fall back to V2's Unknown.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseDirection ConvertToV2(this ArchestraBrowseDirection value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseDirection result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseDirection.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseDirection.Unknown;
			}

			return result;
		}

		/// <summary>
		/// Maps a V1 direction into V3 by name; for example a V1 value named Unknown parses to the
		/// V3 Unknown, which is also the fallback.
		/// </summary>
		public static ArchestraBrowseDirection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseDirection value)
		{
			ArchestraBrowseDirection result = ArchestraBrowseDirection.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = ArchestraBrowseDirection.Unknown;
			}

			return result;
		}

		/// <summary>
		/// Maps a V2 direction into V3 by name, with Unknown as the fallback.
		/// </summary>
		public static ArchestraBrowseDirection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseDirection value)
		{
			ArchestraBrowseDirection result = ArchestraBrowseDirection.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = ArchestraBrowseDirection.Unknown;
			}

			return result;
		}

		#endregion

		#region ArchestraSourceHandle Conversions

		/// <summary>
		/// Forwards V2 source handles to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraSourceHandle ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraSourceHandle value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Builds a V1 source handle from a V3 one. The Key value becomes NodeId through
		/// ConvertToV1(Value), so it goes through the per-type switch, and SourceId is copied. The
		/// handle's NamePath is not read, so it plays no part in the V1 result. A null Key throws
		/// ArgumentNullException from the value conversion.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraSourceHandle ConvertToV1(this SourceHandle value)
		{
			if (value == null) throw new ArgumentNullException("value");
			
			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraSourceHandle
			{
				NodeId = value.Key.ConvertToV1(),
				SourceId = value.SourceId
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraSourceHandle ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraSourceHandle value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Same as the V1 version, but the Key reaches V2 by the two-step V3 to V1 to V2 path of
		/// ConvertToV2(Value).
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraSourceHandle ConvertToV2(this SourceHandle value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraSourceHandle
			{
				NodeId = value.Key.ConvertToV2(),
				SourceId = value.SourceId
			};
		}

		/// <summary>
		/// Builds a V3 handle from a V1 one. The Key is rebuilt from the NodeId variant by the text
		/// round trip, and SourceId is copied. NamePath is left as a new SourceHandle holds it.
		/// </summary>
		public static SourceHandle	ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraSourceHandle value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SourceHandle()
			{
				Key      = value.NodeId.ConvertToV3(),
				SourceId = value.SourceId
			};
		}

		/// <summary>
		/// As for V1, except that the NodeId variant goes from V2 to V1 to V3 before it becomes the
		/// Key.
		/// </summary>
		public static SourceHandle	ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraSourceHandle value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SourceHandle()
			{
				Key      = value.NodeId.ConvertToV3(),
				SourceId = value.SourceId
			};
		}

		#endregion
		#region ArchestraBrowseNode Conversions

		/// <summary>
		/// Forwards V2 browse nodes to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNode ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNode value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Fills the V1 node from the V3 node's handle twice. NodeID is the handle's Key read with
		/// GetUnsignedLong, and SrcHandle is the whole handle converted to V1. RelationshipId is
		/// copied, and RelationshipIdSpecified is set to true on every call, whatever the
		/// relationship id is. Direction maps by name, with Unknown as the fallback.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNode ConvertToV1(this ArchestraBrowseNode value)
		{
			if (value == null) throw new ArgumentNullException("value");
			
			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNode()
			{
				Direction = value.Direction.ConvertToV1(),
				NodeID    = value.NodeID.Key.GetUnsignedLong(),
				RelationshipId = value.RelationshipId,
				RelationshipIdSpecified = true,
				SrcHandle = value.NodeID.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNode ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNode value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds the V2 node the same way as the V1 version: a numeric NodeID from the handle's
		/// Key, the full handle as SrcHandle, and RelationshipIdSpecified set to true.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNode ConvertToV2(this ArchestraBrowseNode value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNode()
			{
				Direction = value.Direction.ConvertToV2(),
				NodeID    = value.NodeID.Key.GetUnsignedLong(),
				RelationshipId = value.RelationshipId,
				RelationshipIdSpecified = true,
				SrcHandle = value.NodeID.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds the V3 node from the V1 SrcHandle only. The numeric NodeID field of the V1 node
		/// is not read, so where the two disagree the handle decides. RelationshipIdSpecified is
		/// not consulted either; RelationshipId is copied as it is. A null SrcHandle throws
		/// ArgumentNullException from the handle conversion.
		/// </summary>
		public static ArchestraBrowseNode ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNode value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestraBrowseNode()
			{
				Direction      = value.Direction.ConvertToV3(),
                NodeID         = value.SrcHandle.ConvertToV3(),
				RelationshipId = value.RelationshipId
			};
		}

		/// <summary>
		/// Same as the V1 version: the V3 NodeID comes from the V2 SrcHandle, and the numeric V2
		/// NodeID field is ignored.
		/// </summary>
		public static ArchestraBrowseNode ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNode value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestraBrowseNode()
			{
				Direction      = value.Direction.ConvertToV3(),
				NodeID         = value.SrcHandle.ConvertToV3(),
				RelationshipId = value.RelationshipId
			};
		}

		#endregion
		#region ArchestraBrowseNodeCollection Conversions

		/// <summary>
		/// Forwards V2 browse node collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNodeCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNodeCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}


		/// <summary>
		/// Converts each browse node in order into a new V1 collection, so every node's
		/// RelationshipIdSpecified is true in the result.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNodeCollection ConvertToV1(this ArchestraBrowseNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNodeCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNodeCollection();

			foreach (ArchestraBrowseNode element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNodeCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNodeCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each browse node into a new V2 collection in enumeration order; an empty input
		/// gives an empty collection.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNodeCollection ConvertToV2(this ArchestraBrowseNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNodeCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNodeCollection();

			foreach (ArchestraBrowseNode element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 browse nodes into V3 in order; each one takes its identity from its
		/// SrcHandle, as in the element overload.
		/// </summary>
		public static ArchestraBrowseNodeCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestraBrowseNodeCollection result = new ArchestraBrowseNodeCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseNode element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 browse nodes into a new V3 collection element by element; a null element
		/// throws ArgumentNullException.
		/// </summary>
		public static ArchestraBrowseNodeCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestraBrowseNodeCollection result = new ArchestraBrowseNodeCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseNode element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion

		#region ArchestraNode Conversions

		/// <summary>
		/// Forwards V2 nodes to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNode ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNode value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies ContainedName, UniqueName and UserData as they are, and converts Node through the
		/// ConvertToV1 overload for its type. ContainedName is assigned directly here, whereas
		/// ArchestrAEntity passes its ContainedName through a conversion.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNode ConvertToV1(this ArchestraNode value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNode
			{
				ContainedName = value.ContainedName,
				Node = value.Node.ConvertToV1(),
				UniqueName = value.UniqueName,
				UserData = value.UserData

			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNode ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNode value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds the V2 node the same way as the V1 version; only Node goes through a conversion.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNode ConvertToV2(this ArchestraNode value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNode
			{
				ContainedName = value.ContainedName,
				Node = value.Node.ConvertToV2(),
				UniqueName = value.UniqueName,
				UserData = value.UserData

			};
		}

		/// <summary>
		/// Builds a V3 node from a V1 one; Node is converted through the V3 overload for its type,
		/// and the three other members are copied.
		/// </summary>
		public static ArchestraNode ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNode value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestraNode()
			{
				ContainedName = value.ContainedName,
				Node          = value.Node.ConvertToV3(),
				UniqueName    = value.UniqueName,
				UserData      = value.UserData				
				
			};
		}

		/// <summary>
		/// Builds a V3 node from a V2 one with the same copy-and-convert split as the V1 version.
		/// </summary>
		public static ArchestraNode ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNode value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestraNode()
			{
				ContainedName = value.ContainedName,
				Node          = value.Node.ConvertToV3(),
				UniqueName    = value.UniqueName,
				UserData      = value.UserData				
				
			};
		}

		#endregion
		#region ArchestraNodeCollection Conversions

		/// <summary>
		/// Forwards V2 node collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNodeCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNodeCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each node in enumeration order into a new V1 collection; an empty input gives
		/// an empty collection.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNodeCollection ConvertToV1(this ArchestraNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNodeCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNodeCollection();

			foreach (ArchestraNode element in value)
			{
                result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNodeCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNodeCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each node into a new V2 collection, keeping order; the input is only read.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNodeCollection ConvertToV2(this ArchestraNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNodeCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNodeCollection();

			foreach (ArchestraNode element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 nodes into a new V3 collection in the same order; a null element throws
		/// ArgumentNullException.
		/// </summary>
		public static ArchestraNodeCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestraNodeCollection result = new ArchestraNodeCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraNode element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 nodes into a new V3 collection, one call per element.
		/// </summary>
		public static ArchestraNodeCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNodeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestraNodeCollection result = new ArchestraNodeCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraNode element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion

		#region ArchestraBrowseResult Conversions

		/// <summary>
		/// Forwards V2 browse results to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseResult ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseResult value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies ContinuationPoint and converts TargetNodes as a whole collection. A null
		/// TargetNodes throws ArgumentNullException from the collection conversion, so a result
		/// with no targets has to carry an empty collection to convert.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseResult ConvertToV1(this ArchestraBrowseResult value)
		{
			if (value == null) throw new ArgumentNullException("value");

			// V1.Contracts here is looked up from the enclosing namespace outwards, so it names
			// the same V1 contract type as the fully qualified return type.
			return new V1.Contracts.ArchestraBrowseResult()
			{
				ContinuationPoint = value.ContinuationPoint,
				TargetNodes = value.TargetNodes.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseResult ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseResult value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 result the same way, with TargetNodes converted element by element into V2
		/// browse nodes.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseResult ConvertToV2(this ArchestraBrowseResult value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.ArchestraBrowseResult()
			{
				ContinuationPoint = value.ContinuationPoint,
				TargetNodes = value.TargetNodes.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds a V3 result from a V1 one. Every target node is rebuilt from its SrcHandle, and
		/// ContinuationPoint is copied unchanged.
		/// </summary>
		public static ArchestraBrowseResult ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestraBrowseResult value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestraBrowseResult()
			{
				ContinuationPoint = value.ContinuationPoint,
				TargetNodes = value.TargetNodes.ConvertToV3()
			};
		}

		/// <summary>
		/// Builds a V3 result from a V2 one; TargetNodes must be non-null, even if empty, as in the
		/// other directions.
		/// </summary>
		public static ArchestraBrowseResult ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestraBrowseResult value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestraBrowseResult()
			{
				ContinuationPoint = value.ContinuationPoint,
				TargetNodes = value.TargetNodes.ConvertToV3()
			};
		}

		#endregion

		#region ArchestrAContainedName Conversions

		/// <summary>
		/// Forwards V2 contained names to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedName ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedName value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies Name and RelationshipID unchanged into a new V1 object; no member needs a
		/// conversion.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedName ConvertToV1(this ArchestrAContainedName value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.ArchestrAContainedName()
			{
				Name = value.Name,
				RelationshipID = value.RelationshipID
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedName ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedName value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Copies the same two members into a new V2 object.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedName ConvertToV2(this ArchestrAContainedName value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.ArchestrAContainedName()
			{
				Name = value.Name,
				RelationshipID = value.RelationshipID
			};
		}

		/// <summary>
		/// Builds a V3 contained name from a V1 one by copying Name and RelationshipID.
		/// </summary>
		public static ArchestrAContainedName ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedName value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAContainedName()
			{
				Name = value.Name,
				RelationshipID = value.RelationshipID
			};
		}

		/// <summary>
		/// Builds a V3 contained name from a V2 one by the same two-member copy.
		/// </summary>
		public static ArchestrAContainedName ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedName value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAContainedName()
			{
				Name = value.Name,
				RelationshipID = value.RelationshipID
			};
		}

		#endregion
		#region ArchestrAContainedNameCollection Conversions

		/// <summary>
		/// Forwards V2 contained name collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedNameCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedNameCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each contained name in order into a new V1 collection; a null element throws
		/// ArgumentNullException.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedNameCollection ConvertToV1(this ArchestrAContainedNameCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedNameCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedNameCollection();

			foreach (ArchestrAContainedName element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedNameCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedNameCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each contained name into a new V2 collection in enumeration order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedNameCollection ConvertToV2(this ArchestrAContainedNameCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedNameCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedNameCollection();

			foreach (ArchestrAContainedName element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 contained names into a new V3 collection, one element at a time.
		/// </summary>
		public static ArchestrAContainedNameCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedNameCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAContainedNameCollection result = new ArchestrAContainedNameCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAContainedName element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		/// <summary>
		/// Converts V2 contained names into a new V3 collection; an empty input gives an empty
		/// collection.
		/// </summary>
		public static ArchestrAContainedNameCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedNameCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAContainedNameCollection result = new ArchestrAContainedNameCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAContainedName element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		#endregion

		#region ArchestrAProperty Conversions

		/// <summary>
		/// Forwards V2 properties to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAProperty ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAProperty value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies ID, IsDefault, Name and Type directly and sets Value to 0 on every call. The
		/// property's V3 Value goes into ValueEx through ConvertToV1(Value), so in the V1 object
		/// the data is held only in ValueEx. A null V3 Value throws ArgumentNullException from that
		/// conversion.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAProperty ConvertToV1(this ArchestrAProperty value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.ArchestrAProperty()
			{
				ID = value.ID,
				IsDefault = value.IsDefault,
				Name = value.Name,
				Type = value.Type,
				Value = 0,
				ValueEx = value.Value.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAProperty ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAProperty value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// As in the V1 version, Value is fixed at 0. The data reaches ValueEx by the two-step V3
		/// to V1 to V2 path, so a TypeValueArray value arrives as the integer 0 variant.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAProperty ConvertToV2(this ArchestrAProperty value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.ArchestrAProperty()
			{
				ID = value.ID,
				IsDefault = value.IsDefault,
				Name = value.Name,
				Type = value.Type,
				Value = 0,
				ValueEx = value.Value.ConvertToV2()
			};
		}

		/// <summary>
		/// Reads the data only from ValueEx, through the text round trip, and ignores the V1 Value
		/// field. A null ValueEx throws ArgumentNullException. Type is copied without conversion,
		/// so it has the same type in both versions.
		/// </summary>
		public static ArchestrAProperty ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAProperty value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAProperty()
			{
				ID = value.ID,
				IsDefault = value.IsDefault,
				Name = value.Name,
				Type = value.Type,
				Value = value.ValueEx.ConvertToV3()
			};
		}

		/// <summary>
		/// Reads the data only from the V2 ValueEx, which goes from V2 to V1 to V3; the V2 Value
		/// field is not read.
		/// </summary>
		public static ArchestrAProperty ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAProperty value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAProperty()
			{
				ID = value.ID,
				IsDefault = value.IsDefault,
				Name = value.Name,
				Type = value.Type,
				Value = value.ValueEx.ConvertToV3()
			};
		}

		#endregion
		#region ArchestrAPropertyCollection Conversions

		/// <summary>
		/// Forwards V2 property collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAPropertyCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAPropertyCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each property in order into a new V1 collection, so every element in the result
		/// has Value 0 and its data in ValueEx.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAPropertyCollection ConvertToV1(this ArchestrAPropertyCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAPropertyCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAPropertyCollection();

			foreach (ArchestrAProperty element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAPropertyCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAPropertyCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each property into a new V2 collection in enumeration order; an empty input
		/// gives an empty collection.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAPropertyCollection ConvertToV2(this ArchestrAPropertyCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAPropertyCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAPropertyCollection();

			foreach (ArchestrAProperty element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 properties into V3 in order, each reading its data from ValueEx.
		/// </summary>
		public static ArchestrAPropertyCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAPropertyCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAPropertyCollection result = new ArchestrAPropertyCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAProperty element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		/// <summary>
		/// Converts V2 properties into a new V3 collection; a null element throws
		/// ArgumentNullException.
		/// </summary>
		public static ArchestrAPropertyCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAPropertyCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAPropertyCollection result = new ArchestrAPropertyCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAProperty element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		#endregion

		#region ArchestrAAttribute Conversions

		/// <summary>
		/// Forwards V2 attributes to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttribute ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttribute value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies ID and Name and converts the Properties collection recursively, so each property
		/// gets the Value and ValueEx handling described above. Properties must be non-null, even
		/// if empty, or the collection conversion throws.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttribute ConvertToV1(this ArchestrAAttribute value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.ArchestrAAttribute()
			{
				ID = value.ID,
				Name = value.Name,
				Properties = value.Properties.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttribute ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttribute value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 attribute the same way, with its properties converted to V2 one by one.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttribute ConvertToV2(this ArchestrAAttribute value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.ArchestrAAttribute()
			{
				ID = value.ID,
				Name = value.Name,
				Properties = value.Properties.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds a V3 attribute from a V1 one; Properties is converted as a collection, and each
		/// property reads its data from ValueEx.
		/// </summary>
		public static ArchestrAAttribute ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttribute value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAAttribute()
			{
				ID = value.ID,
				Name = value.Name,
				Properties = value.Properties.ConvertToV3()
			};
		}

		/// <summary>
		/// Builds a V3 attribute from a V2 one with the same copy of ID and Name and a recursive
		/// conversion of Properties.
		/// </summary>
		public static ArchestrAAttribute ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttribute value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAAttribute()
			{
				ID = value.ID,
				Name = value.Name,
				Properties = value.Properties.ConvertToV3()
			};
		}

		#endregion
		#region ArchestrAAttributeCollection Conversions

		/// <summary>
		/// Forwards V2 attribute collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttributeCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttributeCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each attribute, and through it each of its properties, into a new V1 collection
		/// in order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttributeCollection ConvertToV1(this ArchestrAAttributeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttributeCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttributeCollection();

			foreach (ArchestrAAttribute element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttributeCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttributeCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each attribute into a new V2 collection in enumeration order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttributeCollection ConvertToV2(this ArchestrAAttributeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttributeCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttributeCollection();

			foreach (ArchestrAAttribute element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 attributes into a new V3 collection; a null attribute throws
		/// ArgumentNullException.
		/// </summary>
		public static ArchestrAAttributeCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttributeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAAttributeCollection result = new ArchestrAAttributeCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAAttribute element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		/// <summary>
		/// Converts V2 attributes into a new V3 collection, one element at a time; an empty input
		/// gives an empty collection.
		/// </summary>
		public static ArchestrAAttributeCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttributeCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAAttributeCollection result = new ArchestrAAttributeCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAAttribute element in value)
			{
				result.Add(element.ConvertToV3());
			}

			return result;
		}

		#endregion

		#region ArchestrAFacet Conversions

		/// <summary>
		/// Forwards V2 facets to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacet ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacet value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts the Attributes and Properties collections recursively and copies HasNamespace,
		/// Id and Name. Object initializers run in the order written, so Attributes are converted
		/// before Properties, and a null Attributes throws before Properties is read.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacet ConvertToV1(this ArchestrAFacet value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.ArchestrAFacet()
			{
				Attributes   = value.Attributes.ConvertToV1(),
				HasNamespace = value.HasNamespace,
				Id           = value.Id,
				Name         = value.Name,
				Properties   = value.Properties.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacet ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacet value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 facet the same way; both nested collections must be non-null.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacet ConvertToV2(this ArchestrAFacet value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.ArchestrAFacet()
			{
				Attributes   = value.Attributes.ConvertToV2(),
				HasNamespace = value.HasNamespace,
				Id           = value.Id,
				Name         = value.Name,
				Properties   = value.Properties.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds a V3 facet from a V1 one, with Attributes and their properties converted before
		/// the facet's own Properties.
		/// </summary>
		public static ArchestrAFacet ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacet value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAFacet()
			{
				Attributes   = value.Attributes.ConvertToV3(),
				HasNamespace = value.HasNamespace,
				Id           = value.Id,
				Name         = value.Name,
				Properties   = value.Properties.ConvertToV3()
				
			};
		}

		/// <summary>
		/// Builds a V3 facet from a V2 one with the same recursive conversion of both nested
		/// collections.
		/// </summary>
		public static ArchestrAFacet ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacet value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAFacet()
			{
				Attributes   = value.Attributes.ConvertToV3(),
				HasNamespace = value.HasNamespace,
				Id           = value.Id,
				Name         = value.Name,
				Properties   = value.Properties.ConvertToV3()
				
			};
		}

		#endregion
		#region ArchestrAFacetCollection Conversions

		/// <summary>
		/// Forwards V2 facet collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacetCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacetCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each facet, with its attributes and properties, into a new V1 collection in
		/// order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacetCollection ConvertToV1(this ArchestrAFacetCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacetCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacetCollection();

			foreach (ArchestrAFacet element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacetCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacetCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each facet into a new V2 collection in enumeration order; the input is only
		/// read.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacetCollection ConvertToV2(this ArchestrAFacetCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacetCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacetCollection();

			foreach (ArchestrAFacet element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 facets into a new V3 collection; a null facet throws ArgumentNullException.
		/// </summary>
		public static ArchestrAFacetCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacetCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAFacetCollection result = new ArchestrAFacetCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAFacet   element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 facets into a new V3 collection element by element.
		/// </summary>
		public static ArchestrAFacetCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacetCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAFacetCollection result = new ArchestrAFacetCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAFacet element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion

		#region ArchestrAEntity Conversions

		/// <summary>
		/// Forwards V2 entities to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntity ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntity value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Flattens the V3 entity. ContainedName, Facets and Properties are converted recursively,
		/// and UniqueName, UserData and IsTemplate are copied. ID becomes the unsigned long read
		/// from the Key of the ID handle, so the handle's SourceId and NamePath are not carried to
		/// V1. The initializer runs in the order written, so a null ContainedName is reported
		/// before Facets or Properties are touched.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntity ConvertToV1(this ArchestrAEntity value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.ArchestrAEntity()
			{
				ContainedName = value.ContainedName.ConvertToV1(),
				Facets        = value.Facets.ConvertToV1(),
				ID            = value.ID.Key.GetUnsignedLong(),				
				IsTemplate    = value.IsTemplate,
				Properties    = value.Properties.ConvertToV1(),
				UniqueName    = value.UniqueName,
				UserData      = value.UserData
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntity ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntity value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds the V2 entity the same way. Its ID is the handle's Key read with GetUnsignedLong,
		/// and the rest of the handle is dropped.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntity ConvertToV2(this ArchestrAEntity value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.ArchestrAEntity()
			{
				ContainedName = value.ContainedName.ConvertToV2(),
				Facets        = value.Facets.ConvertToV2(),
				ID            = value.ID.Key.GetUnsignedLong(),	
				IsTemplate    = value.IsTemplate,
				Properties    = value.Properties.ConvertToV2(),
				UniqueName    = value.UniqueName,
				UserData      = value.UserData
			};
		}

		/// <summary>
		/// Rebuilds the V3 ID handle from the numeric V1 ID. The Key is a Value with DataType
		/// TypeUnsignedLong and Item set to the number directly, without Parse. NamePath is the
		/// empty string, and SourceId is the constant 401. A V3 entity taken to V1 and back keeps
		/// its key number but gets these two values; for example, a handle with key 7 and SourceId
		/// 12 comes back with key 7 and SourceId 401.
		/// </summary>
		public static ArchestrAEntity ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntity value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAEntity()
			{
				ContainedName = value.ContainedName.ConvertToV3(),
				Facets        = value.Facets.ConvertToV3(),
				ID            = new SourceHandle()
				                {
									Key				= new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.Value()
										                { 
															DataType = ValueDataType.TypeUnsignedLong, 
															Item     = value.ID
														},
									NamePath = string.Empty,
									SourceId = 401
								},
				IsTemplate    = value.IsTemplate,
				Properties    = value.Properties.ConvertToV3(),
				UniqueName    = value.UniqueName,
				UserData      = value.UserData				
				
			};
		}

		/// <summary>
		/// Same as the V1 version: the V2 ID becomes a TypeUnsignedLong key, NamePath is set to
		/// empty, and SourceId is set to 401, whatever the entity held before.
		/// </summary>
		public static ArchestrAEntity ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntity value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new ArchestrAEntity()
			{
				ContainedName = value.ContainedName.ConvertToV3(),
				Facets        = value.Facets.ConvertToV3(),
				ID            = new SourceHandle()
				{
					Key = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts.Value()
					{
						DataType = ValueDataType.TypeUnsignedLong,
						Item = value.ID
					},
					NamePath = string.Empty,
					SourceId = 401
				},
				IsTemplate    = value.IsTemplate,
				Properties    = value.Properties.ConvertToV3(),
				UniqueName    = value.UniqueName,
				UserData      = value.UserData				
				
			};
		}

		#endregion
		#region ArchestrAEntityCollection Conversions

		/// <summary>
		/// Forwards V2 entity collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntityCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntityCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each entity, with its whole tree of facets, attributes and properties, into a
		/// new V1 collection in order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntityCollection ConvertToV1(this ArchestrAEntityCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntityCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntityCollection();

			foreach (ArchestrAEntity element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntityCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntityCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each entity into a new V2 collection in enumeration order; an empty input gives
		/// an empty collection.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntityCollection ConvertToV2(this ArchestrAEntityCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntityCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntityCollection();

			foreach (ArchestrAEntity element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 entities into V3, so every resulting ID handle has SourceId 401 and an empty
		/// NamePath.
		/// </summary>
		public static ArchestrAEntityCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntityCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAEntityCollection result = new ArchestrAEntityCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ArchestrAEntity element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 entities into a new V3 collection; a null entity throws
		/// ArgumentNullException.
		/// </summary>
		public static ArchestrAEntityCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntityCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			ArchestrAEntityCollection result = new ArchestrAEntityCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ArchestrAEntity element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion

		#region FilterType Conversions

		/// <summary>
		/// Forwards V2 filter types to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.FilterType  ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.FilterType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Name-based enum mapping with Attribute as the fallback for names that V1 does not
		/// define.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.FilterType  ConvertToV1(this FilterType value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.FilterType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.FilterType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.FilterType.Attribute;
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.FilterType ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.FilterType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Maps a filter type into V2 by name; when the name is missing from V2, the result falls
		/// back to Attribute.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.FilterType ConvertToV2(this FilterType value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.FilterType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.FilterType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.FilterType.Attribute;
			}

			return result;
		}

		/// <summary>
		/// Maps a V1 filter type into V3 by name, with Attribute as the fallback.
		/// </summary>
		public static FilterType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.FilterType value)
		{
			FilterType result = FilterType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = FilterType.Attribute;
			}

			return result;
		}

		/// <summary>
		/// Maps a V2 filter type into V3 by name, with the same Attribute fallback.
		/// </summary>
		public static FilterType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.FilterType value)
		{
			FilterType result = FilterType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = FilterType.Attribute;
			}

			return result;
		}

		#endregion

				
		#region BrowseFilterOperator Conversions

		/// <summary>
		/// Forwards V2 filter operators to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterOperator  ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterOperator value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Maps a filter operator into V1 by member name; an operator whose name V1 lacks falls
		/// back to Equal.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterOperator  ConvertToV1(this BrowseFilterOperator value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterOperator result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterOperator.Equal;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterOperator.Equal;
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterOperator ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterOperator value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Maps an operator into V2 by name, with Equal as the fallback.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterOperator ConvertToV2(this BrowseFilterOperator value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterOperator result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterOperator.Equal;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterOperator.Equal;
			}

			return result;
		}

		/// <summary>
		/// Maps a V1 operator into V3 by name. A V1 value named Equal parses to the V3 Equal, which
		/// is also what any name unknown to V3 becomes.
		/// </summary>
		public static BrowseFilterOperator ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterOperator value)
		{
			BrowseFilterOperator result = BrowseFilterOperator.Equal;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = BrowseFilterOperator.Equal;
			}

			return result;
		}

		/// <summary>
		/// Maps a V2 operator into V3 by name, with the Equal fallback.
		/// </summary>
		public static BrowseFilterOperator ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterOperator value)
		{
			BrowseFilterOperator result = BrowseFilterOperator.Equal;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = BrowseFilterOperator.Equal;
			}

			return result;
		}

		#endregion
		#region BrowseFilterValue Conversions

		/// <summary>
		/// Forwards V2 filter values to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValue ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValue value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Maps Operator by name, with Equal as the fallback, and converts Value through
		/// ConvertToV1(Value). Filter operands therefore follow the same per-type switch as
		/// property values. A null Value throws ArgumentNullException.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValue ConvertToV1(this BrowseFilterValue value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.BrowseFilterValue()
			{
				Operator = value.Operator.ConvertToV1(),
				Value    = value.Value.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValue ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValue value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 filter value the same way; the operand goes from V3 to V1 to V2.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValue ConvertToV2(this BrowseFilterValue value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.BrowseFilterValue()
			{
				Operator = value.Operator.ConvertToV2(),
				Value    = value.Value.ConvertToV2()
			};
		}

		/// <summary>
		/// Rebuilds the operand from the V1 variant by the text round trip, so its type is the code
		/// ConvertDataTypeToValueDataType picks for the variant's type. For example, a variant
		/// whose type gives DataType.TypeChar becomes a TypeString operand.
		/// </summary>
		public static BrowseFilterValue ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValue value)
		{
			    if (value == null) throw new ArgumentNullException("value");
			
			return new BrowseFilterValue()
			{
				Operator = value.Operator.ConvertToV3(),
				Value    = value.Value.ConvertToV3()
			};
		}

		/// <summary>
		/// Builds a V3 filter value from a V2 one; the operand goes from V2 to V1 to V3 before it
		/// is parsed.
		/// </summary>
		public static BrowseFilterValue ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValue value)
		{
		    if (value == null) throw new ArgumentNullException("value");
			
			return new BrowseFilterValue()
			{
				Operator = value.Operator.ConvertToV3(),
				Value    = value.Value.ConvertToV3()
			};
		}

		#endregion
		#region BrowseFilterValueCollection Conversions

		/// <summary>
		/// Forwards V2 filter value collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValueCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValueCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each filter value in order into a new V1 collection; a null element throws
		/// ArgumentNullException.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValueCollection ConvertToV1(this BrowseFilterValueCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValueCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValueCollection();

			foreach (BrowseFilterValue element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValueCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValueCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each filter value into a new V2 collection in enumeration order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValueCollection ConvertToV2(this BrowseFilterValueCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValueCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValueCollection();

			foreach (BrowseFilterValue element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 filter values into a new V3 collection, each operand parsed from its text
		/// form.
		/// </summary>
		public static BrowseFilterValueCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValueCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			BrowseFilterValueCollection result = new BrowseFilterValueCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterValue element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 filter values into a new V3 collection; an empty input gives an empty
		/// collection.
		/// </summary>
		public static BrowseFilterValueCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValueCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			BrowseFilterValueCollection result = new BrowseFilterValueCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterValue element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion

		#region ElementType Conversions

		/// <summary>
		/// Forwards V2 element types to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ElementType ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ElementType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Name-based mapping of element types, with Attribute as the fallback for names V1 does
		/// not define.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ElementType ConvertToV1(this ElementType value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ElementType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ElementType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ElementType.Attribute;
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ElementType ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ElementType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Maps an element type into V2 by name, with Attribute as the fallback.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ElementType ConvertToV2(this ElementType value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ElementType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ElementType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ElementType.Attribute;
			}

			return result;
		}

		/// <summary>
		/// Maps a V1 element type into V3 by name; an unknown name gives Attribute.
		/// </summary>
		public static ElementType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.ElementType value)
		{
			ElementType result = ElementType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = ElementType.Attribute;
			}

			return result;
		}

		/// <summary>
		/// Maps a V2 element type into V3 by name, with the same Attribute fallback.
		/// </summary>
		public static ElementType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.ElementType value)
		{
			ElementType result = ElementType.Attribute;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = ElementType.Attribute;
			}

			return result;
		}

		#endregion
		#region BrowseFilterElement Conversions

		/// <summary>
		/// Forwards V2 filter elements to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElement ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElement value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts AppliesTo, FilterValue and Type through the overloads for their types and
		/// copies Name. The initializer converts them in the order written, so a failing AppliesTo
		/// conversion is reported before FilterValue is read.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElement ConvertToV1(this BrowseFilterElement value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.BrowseFilterElement()
			{
				AppliesTo   = value.AppliesTo.ConvertToV1(),
				FilterValue = value.FilterValue.ConvertToV1(),
				Name        = value.Name,
				Type        = value.Type.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElement ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElement value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 filter element the same way, converting each member towards V2.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElement ConvertToV2(this BrowseFilterElement value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.BrowseFilterElement()
			{
				AppliesTo   = value.AppliesTo.ConvertToV2(),
				FilterValue = value.FilterValue.ConvertToV2(),
				Name        = value.Name,
				Type        = value.Type.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds a V3 filter element from a V1 one; any operands inside FilterValue are parsed
		/// from text on the way.
		/// </summary>
		public static BrowseFilterElement ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElement value)
		{
			if (value == null) throw new ArgumentNullException("value");
			
			return new BrowseFilterElement()
			{
				AppliesTo   = value.AppliesTo.ConvertToV3(),
				FilterValue = value.FilterValue.ConvertToV3(),
				Name        = value.Name,
				Type        = value.Type.ConvertToV3()
			};
		}

		/// <summary>
		/// Builds a V3 filter element from a V2 one, with its operands going from V2 to V1 to V3.
		/// </summary>
		public static BrowseFilterElement ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElement value)
		{
			if (value == null) throw new ArgumentNullException("value");
			
			return new BrowseFilterElement()
			{
				AppliesTo   = value.AppliesTo.ConvertToV3(),
				FilterValue = value.FilterValue.ConvertToV3(),
				Name        = value.Name,
				Type        = value.Type.ConvertToV3()
			};
		}

		#endregion
		#region BrowseFilterElementCollection Conversions

		/// <summary>
		/// Forwards V2 filter element collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElementCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElementCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each filter element in order into a new V1 collection.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElementCollection ConvertToV1(this BrowseFilterElementCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElementCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElementCollection();

			foreach (BrowseFilterElement element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElementCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElementCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each filter element into a new V2 collection in enumeration order; a null
		/// element throws ArgumentNullException.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElementCollection ConvertToV2(this BrowseFilterElementCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElementCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElementCollection();

			foreach (BrowseFilterElement element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 filter elements into a new V3 collection, one call per element.
		/// </summary>
		public static BrowseFilterElementCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElementCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			BrowseFilterElementCollection result = new BrowseFilterElementCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterElement element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 filter elements into a new V3 collection; an empty input gives an empty
		/// collection.
		/// </summary>
		public static BrowseFilterElementCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElementCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			BrowseFilterElementCollection result = new BrowseFilterElementCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterElement element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion

		#region BrowseFilter Conversions

		/// <summary>
		/// Forwards V2 browse filters to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilter ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilter value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies FilterName and converts Filters through the overload for its type. That
		/// conversion reaches every element, its filter values and their operands in one call.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilter ConvertToV1(this BrowseFilter value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.BrowseFilter()
			{
				FilterName = value.FilterName,
				Filters = value.Filters.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilter ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilter value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 filter the same way; only FilterName is copied without conversion.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilter ConvertToV2(this BrowseFilter value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.BrowseFilter()
			{
				FilterName = value.FilterName,
				Filters = value.Filters.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds a V3 filter from a V1 one by copying the name and converting the nested filters
		/// recursively.
		/// </summary>
		public static BrowseFilter ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilter value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new BrowseFilter()
			{
				FilterName = value.FilterName,
				Filters    = value.Filters.ConvertToV3()
				
			};
		}

		/// <summary>
		/// Builds a V3 filter from a V2 one, with the same recursive conversion of Filters.
		/// </summary>
		public static BrowseFilter ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilter value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new BrowseFilter()
			{
				FilterName = value.FilterName,
				Filters    = value.Filters.ConvertToV3()
				
			};
		}

		#endregion
		#region BrowseFilterCollection Conversions

		/// <summary>
		/// Forwards V2 filter collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each browse filter, and through it its nested elements, into a new V1
		/// collection in order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterCollection ConvertToV1(this BrowseFilterCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterCollection();

			foreach (BrowseFilter element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each filter into a new V2 collection in enumeration order.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterCollection ConvertToV2(this BrowseFilterCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterCollection();

			foreach (BrowseFilter element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 filters into a new V3 collection; a null filter throws
		/// ArgumentNullException.
		/// </summary>
		public static BrowseFilterCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilterCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			BrowseFilterCollection result = new BrowseFilterCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.BrowseFilter element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 filters into a new V3 collection, one element at a time.
		/// </summary>
		public static BrowseFilterCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilterCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			BrowseFilterCollection result = new BrowseFilterCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.BrowseFilter element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion

		#region SortOrder Conversions

		/// <summary>
		/// Forwards V2 sort orders to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.SortOrder  ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.SortOrder value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Maps a sort order into V1 by name, with Unknown as the fallback when V1 has no member of
		/// that name.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.SortOrder  ConvertToV1(this SortOrder value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.SortOrder result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.SortOrder.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.SortOrder.Unknown;
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.SortOrder ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.SortOrder value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Maps a sort order into V2 by name, with the same Unknown fallback.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.SortOrder ConvertToV2(this SortOrder value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.SortOrder result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.SortOrder.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.SortOrder.Unknown;
			}

			return result;
		}

		/// <summary>
		/// Maps a V1 sort order into V3 by name; names unknown to V3 give Unknown.
		/// </summary>
		public static SortOrder ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.SortOrder value)
		{
			SortOrder result = SortOrder.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SortOrder.Unknown;
			}

			return result;
		}

		/// <summary>
		/// Maps a V2 sort order into V3 by name, with Unknown as the fallback.
		/// </summary>
		public static SortOrder ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.SortOrder value)
		{
			SortOrder result = SortOrder.Unknown;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SortOrder.Unknown;
			}

			return result;
		}

		#endregion

		#region AutoCompleteType Conversions

		/// <summary>
		/// Forwards V2 auto-complete types to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteType ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Maps an auto-complete type into V1 by name, with Text as the fallback for names V1 does
		/// not define.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteType ConvertToV1(this AutoCompleteType value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteType.Text;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteType.Text;
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteType ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteType value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Maps an auto-complete type into V2 by name, with the Text fallback.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteType ConvertToV2(this AutoCompleteType value)
		{
			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteType result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteType.Text;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteType.Text;
			}

			return result;
		}

		/// <summary>
		/// Maps a V1 auto-complete type into V3 by name. A V1 value named Text parses to the V3
		/// Text, which is also the fallback.
		/// </summary>
		public static AutoCompleteType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteType value)
		{
			AutoCompleteType result = AutoCompleteType.Text;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = AutoCompleteType.Text;
			}

			return result;
		}

		/// <summary>
		/// Maps a V2 auto-complete type into V3 by name, with Text as the fallback.
		/// </summary>
		public static AutoCompleteType ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteType value)
		{
			AutoCompleteType result = AutoCompleteType.Text;

			if (!Enum.TryParse(value.ToString(), out result))
			{
				result = AutoCompleteType.Text;
			}

			return result;
		}

		#endregion
		#region AutoCompleteInfo Conversions

		/// <summary>
		/// Forwards V2 auto-complete entries to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfo ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfo value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Copies Name and maps Type by name into V1, with Text as the fallback.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfo ConvertToV1(this AutoCompleteInfo value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V1.Contracts.AutoCompleteInfo()
			{
				Name = value.Name,
				Type = value.Type.ConvertToV1()
			};
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfo ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfo value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Builds a V2 entry the same way; only Type needs a conversion.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfo ConvertToV2(this AutoCompleteInfo value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new V2.Contracts.AutoCompleteInfo()
			{
				Name = value.Name,
				Type = value.Type.ConvertToV2()
			};
		}

		/// <summary>
		/// Builds a V3 entry from a V1 one by copying Name and mapping Type by name.
		/// </summary>
		public static AutoCompleteInfo ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfo value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new AutoCompleteInfo()
			{
				Name = value.Name,
				Type = value.Type.ConvertToV3()
			};
		}

		/// <summary>
		/// Builds a V3 entry from a V2 one with the same copy of Name and mapping of Type.
		/// </summary>
		public static AutoCompleteInfo ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfo value)
		{
			if (value == null) throw new ArgumentNullException("value");

			return new AutoCompleteInfo()
			{
				Name = value.Name,
				Type = value.Type.ConvertToV3()
			};
		}

		#endregion
		#region AutoCompleteInfoCollection Conversions

		/// <summary>
		/// Forwards V2 auto-complete collections to the V2 Common class.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfoCollection ConvertToV1(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfoCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV1(value);
		}

		/// <summary>
		/// Converts each auto-complete entry in order into a new V1 collection; a null entry throws
		/// ArgumentNullException.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfoCollection ConvertToV1(this AutoCompleteInfoCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfoCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfoCollection();

			foreach (AutoCompleteInfo element in value)
			{
				result.Add(element.ConvertToV1());
			}

			return result;
		}

		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfoCollection ConvertToV2(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfoCollection value)
		{
			return SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Common.NamespaceConversions.ConvertToV2(value);
		}

		/// <summary>
		/// Converts each entry into a new V2 collection in enumeration order; an empty input gives
		/// an empty collection.
		/// </summary>
		public static SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfoCollection ConvertToV2(this AutoCompleteInfoCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfoCollection result = new SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfoCollection();

			foreach (AutoCompleteInfo element in value)
			{
				result.Add(element.ConvertToV2());
			}

			return result;
		}

		/// <summary>
		/// Converts V1 entries into a new V3 collection, one element at a time.
		/// </summary>
		public static AutoCompleteInfoCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfoCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			AutoCompleteInfoCollection result = new AutoCompleteInfoCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V1.Contracts.AutoCompleteInfo element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		/// <summary>
		/// Converts V2 entries into a new V3 collection in the same order; the input collection is
		/// only read.
		/// </summary>
		public static AutoCompleteInfoCollection ConvertToV3(this SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfoCollection value)
		{
			if (value == null) throw new ArgumentNullException("value");

			AutoCompleteInfoCollection result = new AutoCompleteInfoCollection();

			foreach (SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V2.Contracts.AutoCompleteInfo element in value)
			{
				result.Add(element.ConvertToV3());

			}

			return result;
		}

		#endregion
	}
}
