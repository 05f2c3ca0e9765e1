/*
 * Reads property values, tooltips, flags and plot data from one JSON object by attribute name. An
 * attribute is either a plain key or "key[index]" pointing into a JSON array, and
 * GetAttributeValue resolves both forms. GetAttributeInfo pairs a value with a tooltip template
 * formatted with that value and decides whether the value is editable. A missing key throws
 * ArgumentOutOfRangeException in every lookup except GetEditableFields, which returns null.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Ixvoto.Utilities;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel {

    public class GenericPropertyData : IPropertyData {
        private readonly JObject source;

        public GenericPropertyData(JObject jObject) {
            source = jObject;
        }

        public (string Value, string Tooltip) GetSourceMetadata() {
            // Searches the whole serialized JSON text, so "Set by User" anywhere in any key or
            // value counts.
            return source.ToString().Contains("Set by User")
                ? ("User", "User Overridden")
                : (string.Empty, string.Empty);
        }

        private string GetAttributeValue(string attribute, int? hintIndex = null) {
            var indexOf = attribute.IndexOf('[');
            var closeBracketOf = attribute.IndexOf(']');
            if (indexOf != -1 && closeBracketOf != -1) {
                var tag = attribute.Substring(0, indexOf);
                // For "Data[2]" the tag is "Data" and the index 2; non-numeric text between the
                // brackets makes int.Parse throw FormatException.
                var index = int.Parse(attribute.Substring(indexOf + 1, closeBracketOf - indexOf - 1), CultureInfo.InvariantCulture);
                if (!source.TryGetValue(tag, out var val)) {
                    throw new ArgumentOutOfRangeException(nameof(attribute), string.Format(CultureInfo.InvariantCulture, "attribute {0} is invalid", attribute));
                }

                // An index past the end gives an empty string rather than an error; a tag whose
                // value is not an array throws InvalidCastException.
                if (index < ((JArray)val).Count) {
                    return Convert.ToString(((JArray)val)[index], CultureInfo.CurrentCulture);
                }

                return string.Empty;
            }

            if (!source.TryGetValue(attribute, out var token)) {
                throw new ArgumentOutOfRangeException(nameof(attribute), string.Format(CultureInfo.InvariantCulture, "attribute {0} is invalid", attribute));
            }

            if (token.Type == JTokenType.Null) {
                // A JSON null yields null, which GetAttributeInfo turns into a null result.
                return null;
            }
            // hintIndex is used only for array tokens; an array without hintIndex fails the JValue
            // cast and throws InvalidCastException.
            return Convert.ToString(token.Type == JTokenType.Array && hintIndex != null ? ((JArray)token)[hintIndex.Value] : ((JValue)token).Value, CultureInfo.CurrentCulture);
        }

        private static bool IsArrayAttribute(string attribute) {
            return attribute.Contains('[') && attribute.Contains(']');
        }

        public (string Value, string Tooltip, bool IsEditable)? GetAttributeInfo(string attribute, string attributeTooltip, bool isEditable, int? hintIndex = null) {
            // Both names must be bracketed for this path, and hintIndex is then ignored.
            if (IsArrayAttribute(attribute) && IsArrayAttribute(attributeTooltip)) {
                var valueArray = GetAttributeValue(attribute);
                // The tooltip text is a format template; tooltip "Value is {0}" with value "5"
                // becomes "Value is 5".
                var toolTipArray = string.Format(CultureInfo.CurrentCulture, GetAttributeValue(attributeTooltip), Convert.ToString(valueArray, CultureInfo.CurrentCulture));
                if (string.IsNullOrEmpty(valueArray)) {
                    return (valueArray, toolTipArray, true);
                }

                // A present value is editable only when EquNumbers exists and is JSON null.
                return (valueArray, toolTipArray, source.TryGetValue("EquNumbers", out var equnumberToken) && equnumberToken.Type == JTokenType.Null);
            }

            var value = GetAttributeValue(attribute, hintIndex);
            var toolTip = string.Format(CultureInfo.CurrentCulture, GetAttributeValue(attributeTooltip, hintIndex), Convert.ToString(value, CultureInfo.CurrentCulture));
            // Plain attributes are never editable, and a null value makes the whole result null.
            return value != null ? (value, toolTip, false) : ((string value, string tooltip, bool canRecompute)?) null;
        }

        public bool GetValue(string attribute) {
            if (!source.TryGetValue(attribute, out var token)) {
                throw new ArgumentOutOfRangeException(nameof(attribute), string.Format(CultureInfo.InvariantCulture, "attribute {0} is invalid", attribute));
            }

            // Converts the underlying value, so a JSON string "true" also gives true.
            return Convert.ToBoolean(((JValue)token).Value, CultureInfo.CurrentCulture);
        }

        public JArray GetPlotData(string attribute) {
            if (!source.TryGetValue(attribute, out var token)) {
                throw new ArgumentOutOfRangeException(nameof(attribute), string.Format(CultureInfo.InvariantCulture, "attribute {0} is invalid", attribute));
            }

            // Empty arrays, JSON null and any scalar have no values and give a new empty array.
            if (!token.HasValues) {
                return new JArray();
            }

            return (JArray)token;
        }

        public IList<string> GetEditableFields(string editableFieldsString) {
            // For Editable Columns, the array may exist with no content, or have a content, or not exist at all, so we must test for null.
            if (!source.TryGetValue(editableFieldsString, out var token) || !token.HasValues) {
                return null;
            }

            // A token that has values but is not an array gives null through the as cast.
            return (token as JArray)?.ToObject<List<string>>();
        }
    }
}
