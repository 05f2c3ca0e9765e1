namespace SimCentral.Thermo.External.Interfaces
{
    using System;
    using System.ComponentModel;
    using System.Linq;

    /// <summary>
    /// Display texts of the thermo enums.
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// The value's [Description] text, or its name when it has none.
        /// </summary>
        public static string GetDescription(this Enum value)
        {
            var field = value.GetType().GetField(value.ToString());
            var description = field?.GetCustomAttributes(typeof(DescriptionAttribute), false).OfType<DescriptionAttribute>().FirstOrDefault();
            return description?.Description ?? value.ToString();
        }
    }
}
