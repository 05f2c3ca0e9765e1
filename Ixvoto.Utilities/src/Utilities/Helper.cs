namespace Ixvoto.Utilities.Utilities
{
    using System;
    using System.Configuration;

    /// <summary>
    /// Small helpers on paths and settings the client reads.
    /// </summary>
    public static class Helper
    {
        /// <summary>The application setting of that name (the name itself when it is not set) with each %NAME% replaced by the environment variable's value.</summary>
        public static string ExpandEnvironmentVariables(string settingName)
        {
            var text = ConfigurationManager.AppSettings[settingName] ?? settingName;
            return text == null ? null : Environment.ExpandEnvironmentVariables(text);
        }
    }
}
