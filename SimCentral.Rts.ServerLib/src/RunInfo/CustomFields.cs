/*
 * Keeps an array of custom field records. Update merges one record at a time, matching names
 * without regard to case and reporting whether anything changed. Equality, hashing and ToString
 * all work over the array in its current order.
 */
using System;
using System.Linq;

namespace SimCentral.Rts.ServerLib.RunInfo
{
    public class CustomFields : IEquatable<CustomFields>
    {
        public Simcentralrts.CustomFieldRec[] Value { get; set; } = Array.Empty<Simcentralrts.CustomFieldRec>();

        /// <summary>
        /// Update or add a custom field.
        /// </summary>
        /// <returns>true if it resulted in a change to our values.</returns>
        public bool Update(Simcentralrts.CustomFieldRec customFields)
        {
            // Because matching ignores case, a record named "speed" updates an existing "Speed"
            // entry instead of adding a second one. A null Value counts as having no match.
            var currentCustomField = Value?.FirstOrDefault(item => item.FieldName.Equals(customFields.FieldName, StringComparison.OrdinalIgnoreCase));
            if (currentCustomField != null)
            {
                if (currentCustomField.FieldValue == customFields.FieldValue)
                {
                    // no change
                    return false;
                }
                // The matched record is changed in place rather than replaced.
                currentCustomField.FieldValue = customFields.FieldValue;
            }
            else
            {
                // A new array one element longer is built, so a caller holding the old array does
                // not see the addition.
                Value = (Value ?? Array.Empty<Simcentralrts.CustomFieldRec>()).Append(customFields).ToArray();
            }
            return true;
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as CustomFields);
        }

        public bool Equals(CustomFields? other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (Value == null && other.Value == null)
            {
                return true;
            }

            if (Value == null || other.Value == null)
            {
                return false;
            }

            // Order matters here: the same records in a different order compare unequal.
            return Value.SequenceEqual(other.Value);

        }

        public override int GetHashCode()
        {
            var hash = new HashCode();
            if (Value != null)
            {
                // Items are hashed in array order, which fits the order-sensitive Equals.
                foreach (var item in Value)
                {
                    hash.Add(item);
                }
            }
            return hash.ToHashCode();
        }

        public override string ToString()
        {
            if (Value == null)
            {
                return "[no custom fields]";
            }

            // For example, records A=1 and B=2 give the string [(A/1),(B/2)].
            var items = Value.Select(item => $"({item.FieldName}/{item.FieldValue})");

            return "[" + String.Join(",", items) + "]";
        }

    }
}
