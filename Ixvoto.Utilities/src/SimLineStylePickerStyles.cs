namespace Ixvoto.Utilities
{
    /// <summary>
    /// </summary>
    /// <remarks>defined as constant since it is used in property attributes</remarks>
    public static class SimLineStylePickerStyles
    {
        /// <summary>
        /// Values are dash arrays as strings. "1, 0" is solid because it has no gaps, and "0" draws
        /// no line.
        /// </summary>
        public const string Solid = "1, 0";
        public const string Dash = "5";
        public const string Dot = "1";
        public const string NoLine = "0";
    }
}
