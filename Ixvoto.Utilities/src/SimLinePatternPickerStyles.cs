namespace Ixvoto.Utilities
{
    /// <summary>
    /// </summary>
    /// <remarks>defined as constant since it is used in property attributes</remarks>
    public static class SimLinePatternPickerStyles
    {
        /// <summary>
        /// Choices between drawing a line, markers only, or both.
        /// </summary>
        public const string Line = "Line";
        public const string Marker = "Marker";
        public const string Both = "Both";
    }
}
