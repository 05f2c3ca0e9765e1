/*
 * Converts result objects between the V1a and V2 contract shapes in both directions, as extension
 * methods. Each ArchestrAResult conversion copies the success flag and result code, rebuilds the
 * three message lists, and sends every extension through the NamedValue overload. That overload in
 * turn converts its payload through the value overloads, which map data-type enums by their member
 * names. Every overload throws ArgumentNullException on a null argument, and this also applies to
 * a null nested value.
 */
using System;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Common
{
    public static class NamespaceConversions
    {
        /// <summary>
        /// V1a fields with no V2 counterpart are fixed defaults: Location is empty, and
        /// SpecificErrorCode and Status are 0. All four collections start empty, so the result
        /// never carries a null collection, even when the source does.
        /// </summary>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.ArchestrAResult value) {

            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }
            var result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult
            {
                ErrorMessages = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection(),
                Extensions = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.NamedValueCollection(),
                InformationMessages = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection(),
                Location = string.Empty,
                ResultCode = (int)value.ResultCode,
                SpecificErrorCode = 0,
                Status = 0,
                Success = value.Success,
                SuccessMessages = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Collections.StringCollection()
            };

            // A null source list leaves the matching target list empty rather than null.
            if (value.ErrorMessages != null)
            {
                foreach (var item in value.ErrorMessages)
                {
                    // Only the Text of each LocalizedText is kept, so its locale is dropped.
                    result.ErrorMessages.Add(item.Text);
                }
            }

            if (value.InformationMessages != null)
            {
                foreach (var item in value.InformationMessages)
                {
                    result.InformationMessages.Add(item.Text);
                }
            }
            if (value.SuccessMessages != null)
            {
                foreach (var item in value.SuccessMessages)
                {
                    result.SuccessMessages.Add(item.Text);
                }
            }
            if (value.Extensions != null)
            {
                // Each extension is converted by the NamedValue overload below, which converts the
                // inner Value in turn.
                foreach (var item in value.Extensions)
                {
                    result.Extensions.Add(ConvertToV1(item));
                }
            }
            return result;
        }

        /// <summary>
        /// This is the reverse mapping. V1a-only fields such as Location, SpecificErrorCode and
        /// Status have nowhere to go and are discarded.
        /// </summary>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.ArchestrAResult ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ArchestrAResult value) {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }
            var result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.ArchestrAResult
            {
                ErrorMessages = new LocalizedTextCollection(),
                Extensions = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.NamedValueCollection(),
                InformationMessages = new LocalizedTextCollection(),
                ResultCode = (ulong)value.ResultCode,
                Success = value.Success,
                SuccessMessages = new LocalizedTextCollection()
            };

            if (value.ErrorMessages != null)
            {
                foreach (var item in value.ErrorMessages)
                {
                    // Plain V1a strings carry no locale, so each one is wrapped with an empty
                    // Locale.
                    result.ErrorMessages.Add(new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.LocalizedText
                    {
                        Locale = string.Empty,
                        Text = item
                    });
                }
            }

            if (value.InformationMessages != null)
            {
                foreach (var item in value.InformationMessages)
                {
                    result.InformationMessages.Add(new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.LocalizedText
                    {
                        Locale = string.Empty,
                        Text = item
                    });
                }
            }

            if (value.SuccessMessages != null)
            {
                foreach (var item in value.SuccessMessages)
                {
                    result.SuccessMessages.Add(new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.LocalizedText
                    {
                        Locale = string.Empty,
                        Text = item
                    });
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
        /// The Item is passed across as the same reference, and only the type tag is mapped.
        /// </summary>
        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ResultVariant ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.Value value) {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }
            // String is the fallback type. It is used whenever the V2 type name has no V1a
            // counterpart.
            var result = new ResultVariant
            {
                DataType = ResultVariantDataType.String,
                Item = value.Item
            };
            ResultVariantDataType type;
            // V2 type names carry a four-character prefix that the V1a names lack. For example,
            // TypeInt32 becomes Int32 and is then parsed against ResultVariantDataType. This
            // overload of TryParse is case-sensitive, and a name shorter than four characters
            // makes Substring throw.
            if (Enum.TryParse(value.DataType.ToString().Substring(4), out type))
            {
                result.DataType = type;
            }
            else
            {
                // On the fallback path the payload is turned into text so that it matches the
                // String tag. A null Item here throws NullReferenceException.
                result.Item = result.Item.ToString();
            }
            return result;
        }

        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.Value ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.ResultVariant value) {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }
            // This mirrors the V2-to-V1a value conversion, starting from TypeString as the
            // fallback.
            var result = new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.Value
            {
                DataType = ValueDataType.TypeString,
                Item = value.Item
            };
            var type = ValueDataType.TypeString;
            // The prefix is added back, so Int32 becomes TypeInt32. The initial value of type is
            // overwritten by TryParse either way.
            if (Enum.TryParse("Type" + value.DataType.ToString(), out type))
            {
                result.DataType = type;
            }
            else
            {
                // An unmatched type keeps TypeString, and its Item is converted to a string to
                // match. A null Item throws here.
                result.Item = result.Item.ToString();
            }
            return result;
        }

        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.NamedValue ConvertToV1(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.NamedValue value) {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }
            // Name is copied as is. A null Value makes the nested conversion throw
            // ArgumentNullException.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.NamedValue
            {
                Name = value.Name,
                Value = ConvertToV1(value.Value)
            };
        }

        public static SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.NamedValue ConvertToV2(this SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts.NamedValue value) 
        {
            if (value == null)
            {
                throw new System.ArgumentNullException("value");
            }
            // This mirrors the V2-to-V1a NamedValue conversion, converting the payload through the
            // ResultVariant-to-Value overload.
            return new SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V2.Contracts.NamedValue
            {
                Name = value.Name,
                Value = ConvertToV2(value.Value)
            };
        }
    }
    
    
}
