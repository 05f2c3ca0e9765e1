/*
 * Extension methods that convert contract objects between three parallel contract namespaces
 * (aliased CV1, CV2 and CV3): localized text, results, typed values and named values. Every
 * converter throws ArgumentNullException on a null input, builds a new target object and copies
 * fields across, so the caller's object is never modified. Result converters walk three message
 * collections and the extensions. Each extension goes to the NamedValue converter, which passes
 * its Value on to the Value/ResultVariant converter. CV1 holds messages as plain strings, so
 * locale is dropped going to CV1 and set empty coming from it. Data types are matched by enum
 * member name, with a "Type" prefix added or removed between CV1 and the other two.
 */
#region Using Directives

using System;

using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections;

using CV1 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using CV2 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts;
using CV3 = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

#endregion

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
	/// <summary>
	/// Stateless, so each method can be called in any order and from any thread without
	/// coordination.
	/// </summary>
	public static class NamespaceConversions
	{
		/// <summary>
		/// Shallow field copy: Locale and Text string references are assigned as they are.
		/// </summary>
		public static CV2.LocalizedText ConvertToV2(this CV3.LocalizedText value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			return new CV2.LocalizedText
			{
				Locale = value.Locale,
				Text = value.Text
			};
		}

		public static CV3.LocalizedText ConvertToV3(this CV2.LocalizedText value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			return new CV3.LocalizedText
			{
				Locale = value.Locale,
				Text = value.Text
			};
		}

		/// <summary>
		/// Location, SpecificErrorCode and Status are set to fixed defaults rather than copied, so
		/// these CV1 fields always come out empty or zero. ResultCode goes through an explicit int
		/// cast.
		/// </summary>
		public static CV1.ArchestrAResult ConvertToV1(this global::SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.ArchestrAResult value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV1.ArchestrAResult()
				{
					ErrorMessages = new StringCollection(),
					Extensions = new CV1.NamedValueCollection(),
					InformationMessages = new StringCollection(),
					Location = string.Empty,
					ResultCode = (int)value.ResultCode,
					SpecificErrorCode = 0,
					Status = 0, 
					Success = value.Success,
					SuccessMessages = new StringCollection()
				};

			// A null source collection is skipped, leaving the empty collection created above. The
			// result's collections are therefore never null, even when the source's are.
			if (value.ErrorMessages != null)
			{
				foreach (var errorMessage in value.ErrorMessages)
				{
					// Only Text survives. Locale has no place in a CV1 string collection, so a
					// V2→V1→V2 round trip ends with empty locales.
					result.ErrorMessages.Add(errorMessage.Text);
				}
			}

			if (value.InformationMessages != null)
			{
				foreach (var informationMessage in value.InformationMessages)
				{
					result.InformationMessages.Add(informationMessage.Text);
				}
			}

			if (value.SuccessMessages != null)
			{
				foreach (var successMessage in value.SuccessMessages)
				{
					result.SuccessMessages.Add(successMessage.Text);
				}
			}

			if (value.Extensions != null)
			{
				foreach (var extension in value.Extensions)
				{
					// This resolves to the CV2 NamedValue overload below, which throws
					// ArgumentNullException for a null element in Extensions.
					result.Extensions.Add(ConvertToV1(extension));
				}
			}

			return result;
		}

        /// <summary>
        /// Same mapping as the CV2 overload above, taking a CV3 result. ResultCode again passes
        /// through an int cast.
        /// </summary>
        public static CV1.ArchestrAResult ConvertToV1(this global::SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts.ArchestrAResult value)
        {
            if (value == null)
                throw new System.ArgumentNullException(nameof(value));

            var result = new CV1.ArchestrAResult()
            {
                ErrorMessages = new StringCollection(),
                Extensions = new CV1.NamedValueCollection(),
                InformationMessages = new StringCollection(),
                Location = string.Empty,
                ResultCode = (int)value.ResultCode,
                SpecificErrorCode = 0,
                Status = 0,
                Success = value.Success,
                SuccessMessages = new StringCollection()
            };

            if (value.ErrorMessages != null)
            {
                foreach (var errorMessage in value.ErrorMessages)
                {
                    result.ErrorMessages.Add(errorMessage.Text);
                }
            }

            if (value.InformationMessages != null)
            {
                foreach (var informationMessage in value.InformationMessages)
                {
                    result.InformationMessages.Add(informationMessage.Text);
                }
            }

            if (value.SuccessMessages != null)
            {
                foreach (var successMessage in value.SuccessMessages)
                {
                    result.SuccessMessages.Add(successMessage.Text);
                }
            }

            if (value.Extensions != null)
            {
                foreach (var extension in value.Extensions)
                {
                    result.Extensions.Add(ConvertToV1(extension));
                }
            }

            return result;
        }

        /// <summary>
        /// CV1's Location, SpecificErrorCode and Status are not carried over, because the CV2
        /// object built here sets no such fields. ResultCode is cast to ulong.
        /// </summary>
        public static global::SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.ArchestrAResult ConvertToV2(this CV1.ArchestrAResult value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV2.ArchestrAResult
				{
					ErrorMessages = new CV2.LocalizedTextCollection(),
					Extensions = new CV2.NamedValueCollection(),
					InformationMessages = new CV2.LocalizedTextCollection(),
					ResultCode = (ulong)value.ResultCode,
					Success = value.Success,
					SuccessMessages = new CV2.LocalizedTextCollection()
				};

			if (value.ErrorMessages != null)
			{
				foreach (var item in value.ErrorMessages)
				{
					// CV1 strings carry no locale, so every converted message gets an empty
					// Locale.
					result.ErrorMessages.Add(new CV2.LocalizedText(){Locale = string.Empty, Text=item});
				}
			}

			if (value.InformationMessages != null)
			{
				foreach (var item in value.InformationMessages)
				{
					result.InformationMessages.Add(new CV2.LocalizedText() { Locale = string.Empty, Text = item });
				}
			}

			if (value.SuccessMessages != null)
			{
				foreach (var item in value.SuccessMessages)
				{
					result.SuccessMessages.Add(new CV2.LocalizedText() { Locale = string.Empty, Text = item });
				}
			}

			if (value.Extensions != null)
			{
				foreach (var item in value.Extensions)
				{
					result.Extensions.Add(ConvertToV2(item));
				}
			}

			return result;
		}

        /// <summary>
        /// ResultCode is assigned without a cast, which requires the CV2 and CV3 ResultCode types
        /// to be assignment-compatible.
        /// </summary>
        public static Consumers.Base.V2.Contracts.ArchestrAResult ConvertToV2(this CV3.ArchestrAResult value)
        {
            if (value == null)
                throw new System.ArgumentNullException(nameof(value));


            var result = new CV2.ArchestrAResult
            {
                ErrorMessages = new CV2.LocalizedTextCollection(),
                Extensions = new CV2.NamedValueCollection(),
                InformationMessages = new CV2.LocalizedTextCollection(),
                ResultCode = value.ResultCode,
                Success = value.Success,
                SuccessMessages = new CV2.LocalizedTextCollection()
            };

            if (value.ErrorMessages != null)
            {
                foreach (var item in value.ErrorMessages)
                {
                    // The fields are copied inline rather than through ConvertToV2(LocalizedText).
                    // A null element therefore fails with NullReferenceException here instead of
                    // ArgumentNullException.
                    result.ErrorMessages.Add(new CV2.LocalizedText() { Locale = item.Locale, Text = item.Text });
                }
            }

            if (value.InformationMessages != null)
            {
                foreach (var item in value.InformationMessages)
                {
                    result.InformationMessages.Add(new CV2.LocalizedText() { Locale = item.Locale, Text = item.Text });
                }
            }

            if (value.SuccessMessages != null)
            {
                foreach (var item in value.SuccessMessages)
                {
                    result.SuccessMessages.Add(new CV2.LocalizedText() { Locale = item.Locale, Text = item.Text });
                }
            }

            if (value.Extensions != null)
            {
                foreach (var item in value.Extensions)
                {
                    result.Extensions.Add(ConvertToV2(item));
                }
            }

            return result;
        }

        /// <summary>
        /// Mirrors the CV1→CV2 conversion, producing CV3 types: the cast to ulong, empty locales,
        /// and CV1-only fields dropped.
        /// </summary>
        public static CV3.ArchestrAResult ConvertToV3(this CV1.ArchestrAResult value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));


			var result = new CV3.ArchestrAResult
				{
					ErrorMessages = new CV3.LocalizedTextCollection(),
					Extensions = new CV3.NamedValueCollection(),
					InformationMessages = new CV3.LocalizedTextCollection(),
					ResultCode = (ulong)value.ResultCode,
					Success = value.Success,
					SuccessMessages = new CV3.LocalizedTextCollection()
				};

			if (value.ErrorMessages != null)
			{
				foreach (var item in value.ErrorMessages)
				{
					result.ErrorMessages.Add(new CV3.LocalizedText() { Locale = string.Empty, Text = item });
				}
			}

			if (value.InformationMessages != null)
			{
				foreach (var item in value.InformationMessages)
				{
					result.InformationMessages.Add(new CV3.LocalizedText() { Locale = string.Empty, Text = item });
				}
			}

			if (value.SuccessMessages != null)
			{
				foreach (var item in value.SuccessMessages)
				{
					result.SuccessMessages.Add(new CV3.LocalizedText() { Locale = string.Empty, Text = item });
				}
			}

			if (value.Extensions != null)
			{
				foreach (var item in value.Extensions)
				{
					result.Extensions.Add(ConvertToV3(item));
				}
			}

			return result;
		}

		/// <summary>
		/// Field-for-field copy between the two localized shapes. Locale and Text are kept for each
		/// message, and each extension is converted through the NamedValue overload.
		/// </summary>
		public static CV3.ArchestrAResult ConvertToV3(this CV2.ArchestrAResult value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));


			var result = new CV3.ArchestrAResult
				{
					ErrorMessages = new CV3.LocalizedTextCollection(),
					Extensions = new CV3.NamedValueCollection(),
					InformationMessages = new CV3.LocalizedTextCollection(),
					ResultCode = value.ResultCode,
					Success = value.Success,
					SuccessMessages = new CV3.LocalizedTextCollection()
				};

			if (value.ErrorMessages != null)
			{
				foreach (var item in value.ErrorMessages)
				{
					result.ErrorMessages.Add(new CV3.LocalizedText() { Locale = item.Locale, Text=item.Text });
				}
			}

			if (value.InformationMessages != null)
			{
				foreach (var item in value.InformationMessages)
				{
					result.InformationMessages.Add(new CV3.LocalizedText() { Locale = item.Locale, Text = item.Text });
				}
			}

			if (value.SuccessMessages != null)
			{
				foreach (var item in value.SuccessMessages)
				{
					result.SuccessMessages.Add(new CV3.LocalizedText() { Locale = item.Locale, Text = item.Text });
				}
			}

			if (value.Extensions != null)
			{
				foreach (var item in value.Extensions)
				{
					result.Extensions.Add(ConvertToV3(item));
				}
			}

			return result;
		}

		/// <summary>
		/// Converts the data type by name. The CV2 member name has its first four characters
		/// ("Type") removed and is parsed as a CV1 member. For example, TypeString becomes
		/// "String", which maps to ResultVariantDataType.String.
		/// </summary>
		public static CV1.ResultVariant ConvertToV1(this global::SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.Value value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			// String is the fallback type, and Item is passed by reference, not copied.
			var result = new CV1.ResultVariant()
				{
					DataType = CV1.ResultVariantDataType.String,
					Item = value.Item
				};

			// Substring throws ArgumentOutOfRangeException if the enum's text is shorter than four
			// characters. That can happen with an undefined numeric value such as 42, whose text
			// is "42". Enum.TryParse is case-sensitive here.
			if (Enum.TryParse<CV1.ResultVariantDataType>(value.DataType.ToString().Substring("Type".Length), out CV1.ResultVariantDataType dataType))
			{
				result.DataType = dataType;
			}
			else
			{
				// When no CV1 member matches, the item is turned into its string form so it agrees
				// with the String type already set. A null Item throws NullReferenceException
				// here.
				result.Item = result.Item.ToString();
			}

			return result;
		}

		/// <summary>
		/// Same name-stripping conversion as the CV2 overload, taking a CV3 value.
		/// </summary>
		public static CV1.ResultVariant ConvertToV1(this CV3.Value value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV1.ResultVariant()
				{
					DataType = CV1.ResultVariantDataType.String,
					Item = value.Item
				};

			if (Enum.TryParse<CV1.ResultVariantDataType>(value.DataType.ToString().Substring("Type".Length), out CV1.ResultVariantDataType dataType))
			{
				result.DataType = dataType;
			}
			else
			{
				result.Item = result.Item.ToString();
			}

			return result;
		}

		/// <summary>
		/// The inverse mapping prefixes the CV1 name with "Type". For example, String becomes
		/// "TypeString", which matches ValueDataType.TypeString.
		/// </summary>
		public static CV2.Value ConvertToV2(this CV1.ResultVariant value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV2.Value()
				{
					DataType = CV2.ValueDataType.TypeString,
					Item = value.Item
				};

			if (Enum.TryParse<CV2.ValueDataType>("Type" + value.DataType.ToString(), out CV2.ValueDataType dataType))
			{
				result.DataType = dataType;
			}
			else
			{
				// This is the fallback for CV1 types with no prefixed counterpart in CV2. Item
				// becomes a string so it matches TypeString.
				result.Item = result.Item.ToString();
			}

			return result;
		}

		public static CV2.Value ConvertToV2(this CV3.Value value)
		{
			if(value == null)
                throw new System.ArgumentNullException(nameof(value));

			var result = new CV2.Value()
				{
					DataType = CV2.ValueDataType.TypeString,
					Item = value.Item
				};
			
			// CV3 and CV2 data types are matched by the same member name with no prefix change. A
			// member missing from CV2 falls back to TypeString.
			if (Enum.TryParse<CV2.ValueDataType>(value.DataType.ToString(), out CV2.ValueDataType dataType))
			{
				result.DataType = dataType;
			}
			else
			{
				result.Item = result.Item.ToString();
			}

			return result;
		}

		/// <summary>
		/// Same prefixing as the CV1→CV2 value conversion, producing a CV3 value.
		/// </summary>
		public static CV3.Value ConvertToV3(this CV1.ResultVariant value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV3.Value()
				{
					DataType = CV3.ValueDataType.TypeString,
					Item = value.Item
				};

			if (Enum.TryParse<CV3.ValueDataType>("Type" + value.DataType.ToString(), out CV3.ValueDataType dataType))
			{
				result.DataType = dataType;
			}
			else
			{
				result.Item = result.Item.ToString();
			}

			return result;
		}

		/// <summary>
		/// The name is passed through unchanged, as in the CV3→CV2 direction, and unmatched names
		/// fall back to TypeString with a stringified Item.
		/// </summary>
		public static CV3.Value ConvertToV3(this CV2.Value value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV3.Value()
				{
					DataType = CV3.ValueDataType.TypeString,
					Item = value.Item
				};

			if (Enum.TryParse<CV3.ValueDataType>(value.DataType.ToString(), out CV3.ValueDataType dataType))
			{
				result.DataType = dataType;
			}
			else
			{
				result.Item = result.Item.ToString();
			}

			return result;
		}

		/// <summary>
		/// Name is copied as it is. Value goes through the Value→ResultVariant overload, so a null
		/// Value throws ArgumentNullException instead of yielding a null field.
		/// </summary>
		public static CV1.NamedValue ConvertToV1(this global::SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.NamedValue value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV1.NamedValue()
				{
					Name = value.Name,
					Value = ConvertToV1(value.Value)
				};

			return result;
		}

		/// <summary>
		/// Same as the CV2 overload, with the CV3 value converted to a CV1 ResultVariant.
		/// </summary>
		public static CV1.NamedValue ConvertToV1(this CV3.NamedValue value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV1.NamedValue()
				{
					Name = value.Name,
					Value = ConvertToV1(value.Value)
				};

			return result;
		}

		/// <summary>
		/// The nested Value is converted with the ResultVariant→Value overload, where unknown data
		/// types fall back to TypeString.
		/// </summary>
		public static CV2.NamedValue ConvertToV2(this CV1.NamedValue value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV2.NamedValue()
				{
					Name = value.Name,
					Value = ConvertToV2(value.Value)
				};

			return result;
		}

		/// <summary>
		/// The Value goes through the CV3→CV2 value conversion, which keeps member names as they
		/// are.
		/// </summary>
		public static CV2.NamedValue ConvertToV2(this CV3.NamedValue value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV2.NamedValue()
				{
					Name = value.Name,
					Value = ConvertToV2(value.Value)
				};

			return result;
		}

		/// <summary>
		/// The Value goes through the ResultVariant→Value overload, so the "Type" prefix is added
		/// to its data type name.
		/// </summary>
		public static CV3.NamedValue ConvertToV3(this CV1.NamedValue value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV3.NamedValue()
				{
					Name = value.Name,
					Value = ConvertToV3(value.Value)
				};

			return result;
		}

		/// <summary>
		/// The Value is converted by name with no prefix change. A null Value throws
		/// ArgumentNullException from the nested call.
		/// </summary>
		public static CV3.NamedValue ConvertToV3(this CV2.NamedValue value)
		{
			if (value == null)
				throw new System.ArgumentNullException(nameof(value));

			var result = new CV3.NamedValue()
				{
					Name = value.Name,
					Value = ConvertToV3(value.Value)
				};

			return result;
		}
	}
}
