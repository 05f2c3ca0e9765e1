/*
 * Reads three endpoint addresses from the current AppDomain's configuration file, expanding
 * environment variables. Each address is empty if that file is absent or its key is missing.
 */
using System;
using System.Configuration;
using System.IO;

namespace SimCentral.ExcelAddIn
{
    public static class ConfigurationManagerHelper
    {
        /// <summary>
        /// Set once when the class is first initialized; the keys below are constants, so declaring
        /// them after these fields is fine.
        /// </summary>
        public readonly static string BrowseEndpoint = GetConfigSetting(iBrowseAddressKey);
        public readonly static string DataEndpoint = GetConfigSetting(iDataAddressKey);
        public readonly static string SimSessionEndpoint = GetConfigSetting(simSessionAddressKey);

        const string iBrowseAddressKey = "StandaloneIBrowseAddress";
        const string simSessionAddressKey = "StandaloneSimSessionAddress";
        const string iDataAddressKey = "StandaloneIDataAddress";
        
        static string GetConfigSetting(string readSetting)
        {
            if (!IsConfigFileExists())
                return string.Empty;

            // Any %NAME% variable references are expanded.
            var value = Environment.ExpandEnvironmentVariables(ConfigurationManager.AppSettings[readSetting] ?? String.Empty);
            
            return value;
        }

        static bool IsConfigFileExists()
        {
            var setup = AppDomain.CurrentDomain.SetupInformation;           
            return File.Exists(setup.ConfigurationFile);
        }

    }

}
