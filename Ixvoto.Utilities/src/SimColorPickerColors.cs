/*
 * Lists the picker's colors. Each is a "#" followed by six hex digits, two each for red, green and
 * blue.
 */
namespace Ixvoto.Utilities
{
    /// <summary>
    /// </summary>
    /// <remarks>defined as constant since it is used in property attributes</remarks>
    public static class SimColorPickerColors
    {
        /// <summary>
        /// Only the names are ordered here; nothing in this class enumerates or ranks the colors.
        /// </summary>
        public const string Red = "#BE1441";
        public const string Blue = "#1A76D9";
        public const string Orange = "#DC7300";
        public const string LightPink = "#D28CD2";
        public const string Green = "#008A00";
        public const string Amet = "#9B8778";
        public const string DarkPink = "#B90091";
        public const string Yellow = "#D2AA00";
        public const string Teal = "#32B4CD";
        public const string LightGreen = "#7DB42D";
        public const string DarkGreen = "#006400";
    }
}
