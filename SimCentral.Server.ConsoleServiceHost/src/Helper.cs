namespace SimCentral.Server.ConsoleServiceHost
{
    using System;
    using System.Configuration;

    /// <summary>
    /// Reads the host's application settings.
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// The application setting of that name with its environment variables expanded, e.g. a
        /// base address "net.tcp://%SC_HOST%:8541/SimSession"; null when the setting is missing.
        /// </summary>
        public static string ExpandEnvironmentVariables(string settingName)
        {
            var value = ConfigurationManager.AppSettings[settingName];
            return value == null ? null : Environment.ExpandEnvironmentVariables(value);
        }
    }
}
