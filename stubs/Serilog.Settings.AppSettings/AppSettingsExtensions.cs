// Stand-in for the Serilog.Settings.AppSettings package, which the registry does not serve:
// ReadFrom.AppSettings() hands the appSettings keys that start with "serilog:" (prefix removed) to
// Serilog's own key-value settings reader.
using System.Configuration;
using System.Linq;
using Serilog.Configuration;

namespace Serilog
{
    public static class AppSettingsExtensions
    {
        private const string Prefix = "serilog:";

        public static LoggerConfiguration AppSettings(this LoggerSettingsConfiguration settingConfiguration)
        {
            var appSettings = ConfigurationManager.AppSettings;
            return settingConfiguration.KeyValuePairs(appSettings.AllKeys
                .Where(key => key.StartsWith(Prefix, System.StringComparison.Ordinal))
                .ToDictionary(key => key.Substring(Prefix.Length), key => appSettings[key]));
        }
    }
}
