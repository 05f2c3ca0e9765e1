namespace SimCentral.Client.SimEditor.Converter
{
    /// <summary>
    /// List of supported properties that can convert background to particular property value.
    /// </summary>
    public enum SupportedConverterProperty
    {
        /// <summary>
        /// Indicates the Background property of the object.
        /// </summary>
        Fill,

        /// <summary>
        /// Indicates the Foreground property of the object.
        /// </summary>
        Stroke
    }
}
