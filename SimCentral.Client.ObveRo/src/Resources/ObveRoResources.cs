/*
 * Exposes the add-in's user-facing messages and headers as static properties. Each property looks
 * up its own key through one shared resource manager every time it is read, so the text follows
 * the current UI culture.
 */
namespace SimCentral.Client.ObveRo.Resources
{
    /// <summary>
    /// The add-in's strings (ObveRoResources.resx).
    /// </summary>
    public static class ObveRoResources
    {
        /// <summary>
        /// The base name must match the embedded resource's full name in this assembly. GetString
        /// returns null for a key the resources lack.
        /// </summary>
        private static readonly System.Resources.ResourceManager ResourceManager =
            new System.Resources.ResourceManager("SimCentral.Client.ObveRo.Resources.ObveRoResources", typeof(ObveRoResources).Assembly);

        public static string ConnectionFailedMessage => ResourceManager.GetString("ConnectionFailedMessage");

        public static string ExportExceptionMessage => ResourceManager.GetString("ExportExceptionMessage");

        public static string ExportExceptionTitle => ResourceManager.GetString("ExportExceptionTitle");

        public static string ImportGenericExceptionMessage => ResourceManager.GetString("ImportGenericExceptionMessage");

        public static string ImportExceptionTitle => ResourceManager.GetString("ImportExceptionTitle");

        public static string SaveTokenExceptionMessage => ResourceManager.GetString("SaveTokenExceptionMessage");

        public static string SaveTokenExceptionTitle => ResourceManager.GetString("SaveTokenExceptionTitle");

        public static string FetchTokenExceptionMessage => ResourceManager.GetString("FetchTokenExceptionMessage");

        public static string FetchTokenExceptionTitle => ResourceManager.GetString("FetchTokenExceptionTitle");

        public static string MelnovoConfigurationViewHeader => ResourceManager.GetString("MelnovoConfigurationViewHeader");

        /// <summary>
        /// MelnovoConnectionManager.ConnectDisconnect throws this message when no private service
        /// location is set.
        /// </summary>
        public static string ServiceLocationMissingMessage => ResourceManager.GetString("ServiceLocationMissingMessage");

        /// <summary>
        /// MelnovoConnectionManager.ConnectDisconnect throws this message when the Connect solution
        /// token is missing.
        /// </summary>
        public static string SolutionTokenMissingMessage => ResourceManager.GetString("SolutionTokenMissingMessage");
    }
}
