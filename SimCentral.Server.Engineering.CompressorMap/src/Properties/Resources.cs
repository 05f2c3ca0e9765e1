namespace SimCentral.Server.Engineering.CompressorMap.Properties
{
    /// <summary>
    /// The compressor map's message texts.
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Reported when the curve data handed in with "Config=" is not well-formed XML.
        /// </summary>
        internal static string XmlParserException => "The compressor map's curve data (Config) is not well-formed XML.";
    }
}
