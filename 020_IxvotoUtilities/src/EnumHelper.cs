using System;
using System.ComponentModel;
using System.Reflection;

namespace Ixvoto.Utilities
{
    /// <summary>
    /// Enum values by the text that names them.
    /// </summary>
    public static class EnumHelper
    {
        /// <summary>
        /// The member of T whose [Description] is the text, else the member of that name (any case).
        /// </summary>
        public static T GetEnumValueFromDescription<T>(this string description) where T : struct
        {
            foreach (var field in typeof(T).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var attribute = field.GetCustomAttribute<DescriptionAttribute>();
                if (attribute != null && string.Equals(attribute.Description, description, StringComparison.OrdinalIgnoreCase))
                {
                    return (T)field.GetValue(null);
                }
            }

            return (T)Enum.Parse(typeof(T), description, true);
        }

        /// <summary>
        /// The value's first declared name, as readers of the text expect it: ToString prints
        /// whichever of an aliased value's names the runtime picks. A value no member has (flags
        /// combined) gives ToString's text.
        /// </summary>
        public static string DeclaredName(this Enum value)
        {
            foreach (var field in value.GetType().GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (Equals(field.GetValue(null), value))
                {
                    return field.Name;
                }
            }

            return value.ToString();
        }
    }
}
