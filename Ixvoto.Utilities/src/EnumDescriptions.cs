namespace Ixvoto.Utilities
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// An enum member's text as users see it (its [Description], else its declared name), and the
    /// member a text names (by description or by name, ignoring case).
    /// </summary>
    public static class EnumDescriptions
    {
        public static string StringValueOf(this Enum value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var name = value.ToDeclaredName();
            var field = value.GetType().GetField(name);
            var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return description?.Description ?? name;
        }

        public static string ToDescription(this Enum value) => value.StringValueOf();

        public static string GetDescription(this Enum value) => value.StringValueOf();

        /// <summary>The member of the enum type whose description or name is the text; an unknown text throws.</summary>
        public static object EnumValueOf(this string text, Type enumType)
        {
            foreach (Enum member in Enum.GetValues(enumType))
            {
                if (string.Equals(member.StringValueOf(), text, StringComparison.OrdinalIgnoreCase))
                {
                    return member;
                }
            }

            return Enum.Parse(enumType, text, true);
        }
    }
}
