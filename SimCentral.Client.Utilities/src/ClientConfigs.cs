namespace SimCentral.Client.Utilities
{
    using System;
    using System.Configuration;
    using System.IO;

    /// <summary>
    /// The desktop client's settings, read from the application's configuration (appSettings), with
    /// environment variables expanded in paths: whether it starts a local server when it starts
    /// (StartServerAtStartup, off unless set), the help file, and the folders of the machine's and the
    /// user's preferences (by default SimCentral under the common and the user's application data), and whether
    /// the optimization set groups are offered (Optimization, on unless set to false).
    /// </summary>
    public static class ClientConfigs
    {
        public static bool StartServerAtStartup =>
            bool.TryParse(ConfigurationManager.AppSettings["StartServerAtStartup"], out bool start) && start;

        public static bool Optimization =>
            !bool.TryParse(ConfigurationManager.AppSettings["Optimization"], out bool optimization) || optimization;

        public static string SimCentralHelpFilePath => GetPath("SimCentralHelpFilePath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Help", "SimCentral.chm"));

        public static string SimCentralPreferencesPath => GetPath("SimCentralPreferencesPath", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "SimCentral"));

        public static string SimCentralUserPreferencesPath => GetPath("SimCentralUserPreferencesPath", Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "SimCentral"));

        private static string GetPath(string key, string defaultPath)
        {
            string path = ConfigurationManager.AppSettings[key];
            return string.IsNullOrWhiteSpace(path) ? defaultPath : Environment.ExpandEnvironmentVariables(path);
        }
    }
}
