namespace Ixvoto.Utilities
{
    /// <summary>
    /// </summary>
    /// <remarks>defined as constant since it is used in property attributes</remarks>
    public static class SimMarkerStylePickerStyles
    {
        /// <summary>
        /// "None" means no marker at all; it is not a shape.
        /// </summary>
        public const string Circle = "Circle";
        public const string Square = "Square";
        public const string Triangle = "Triangle";
        public const string Diamond = "Diamond";
        public const string Hexagram = "Hexagram";
        public const string None = "None";
    }
}
