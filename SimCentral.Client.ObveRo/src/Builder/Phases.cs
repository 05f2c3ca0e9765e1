namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// The phases a stream's properties are reported for; the names are the keys of
    /// <see cref="StreamSummary.Properties"/>.
    /// </summary>
    public enum Phases
    {
        BulkFlow,
        Vapor,
        Liquid,
        Liquid1,
        Liquid2,
    }

    public static class Constants
    {
        /// <summary>
        /// The dimension of a mapping that holds one value (the other dimension, "CompList", holds one per component).
        /// </summary>
        public const string SingleValue = "SingleValue";
    }
}
