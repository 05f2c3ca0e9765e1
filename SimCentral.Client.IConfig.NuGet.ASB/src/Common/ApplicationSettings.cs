namespace SimCentral.Client.IConfig.NuGet.ASB.Common
{
    /// <summary>
    /// The settings the ASB contracts share; SOAP.Common.ApplicationSettings passes them through.
    /// </summary>
    public static class ApplicationSettings
    {
        /// <summary>
        /// Whether a result records the stack trace of an exception added to it.
        /// </summary>
        public static bool CollectStackTracesInResult { get; set; }
    }
}
