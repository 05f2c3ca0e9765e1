using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Configuration;
using System.Linq;
using Ixvoto.Utilities.Env;
using CalnoRa;

namespace SimCentral.Server.FrontEnd.Licensing
{
    /// <summary>
    /// Manages app setting for license server along request for a shared instance.
    /// </summary>
    [Export(typeof(LicenseSettingsShared))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class LicenseSettingsShared
    {
        /// <summary>
        /// The value is a semicolon-separated list of integers, for example "12;34;" gives [12,
        /// 34]. Empty entries are skipped.
        /// </summary>
        private const string AppSetting_License_IgnoreCodes = "License_IgnoreCodes";

        private readonly ISystemEnvironment sysEnv;

        internal IList<int> LicenseIgnoreCodes { get; set; }
        
        /// <summary>
        /// See <see cref="LicenseSettingsShared"/>.
        /// </summary>
        /// <param name="systemEnvironment"></param>
        [ImportingConstructor]
        public LicenseSettingsShared(ISystemEnvironment systemEnvironment)
        {
            this.sysEnv = systemEnvironment;
        }

        /// <summary>
        /// Gets the value of a configured app setting.
        /// </summary>
        /// <param name="key">Configuration key.</param>
        /// <returns>Returns <see cref="string.Empty"/> if the key does not exist.</returns>
        public string GetAppSettingValue(string key)
        {
            // A missing key becomes an empty string before environment variables are expanded, so
            // callers never receive null.
            return this.sysEnv.ExpandEnvironmentVariables(ConfigurationManager.AppSettings[key] ?? string.Empty) ?? string.Empty;
        }

        private IList<Int32> GetLicenseIgnoreCodes()
        {
            // Parsed once and then cached for the shared instance. A non-numeric entry makes
            // Int32.Parse throw a FormatException on every call until the setting is corrected,
            // because nothing is cached on failure.
            return this.LicenseIgnoreCodes ??
                   (this.LicenseIgnoreCodes = this.GetAppSettingValue(AppSetting_License_IgnoreCodes)
                                                  .Split(';')
                                                  .Where(a => a.Length > 0)
                                                  .Select(Int32.Parse)
                                                  .ToList());
        }

        /// <summary>
        /// Gets whether or not a license code exists in the Ignore codes App Setting.
        /// </summary>
        /// <param name="code">License code to test.</param>
        /// <returns>True if the License code exists, otherwise false.</returns>
        public bool IsLicenseCodeIgnored(Lic.Id code)
        {
            // Lic.Id is compared by its integer value against the configured codes.
            return this.GetLicenseIgnoreCodes().Contains((int)code);
        }
    }
}
