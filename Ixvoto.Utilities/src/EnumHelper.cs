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
    }
}
