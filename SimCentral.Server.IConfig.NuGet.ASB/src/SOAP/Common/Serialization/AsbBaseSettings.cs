/*
 * Stores named settings and reads them back converted to the type the caller asks for, returning
 * the caller's default when the name is missing, empty or not convertible.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Serialization
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common;
    using SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Constants;
    using SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Utilities;

    /// <summary>
    /// The Common ASB SOAP interface Settings.
    /// </summary>
    public class AsbBaseSettings : IAsbInterfaceSettings
    {
        #region Private Data

        /// <summary>
        /// Static, so every AsbBaseSettings instance reads and writes this one shared store.
        /// </summary>
        private static Dictionary<string, object> settings = new Dictionary<string, object>();

        #endregion
        #region Methods

        public T GetSetting<T>(string settingName, T defaultSetting)
        {
            if (!string.IsNullOrEmpty(settingName))
            {
                object retval = null;
                // Names are lower-cased with the invariant culture on both read and write, so
                // "Timeout" and "TIMEOUT" reach the same entry.
                if (settings.TryGetValue(settingName.ToLowerInvariant(), out retval))
                {
                    try
                    {
                        // For example, a stored string "30" read as int returns 30, while "abc"
                        // read as int throws FormatException, which is caught so the default is
                        // returned.
                        return (T)Convert.ChangeType(retval, typeof(T), CultureInfo.InvariantCulture);
                    }
                    catch (Exception)
                    {
                        // Ignore invalid cast and return default value.
                    }
                }
            }

            return defaultSetting;
        }

        public void SetSetting(string settingName, object setting)
        {
            // A null or empty name, or a null value, is ignored and any existing entry stays, so a
            // setting cannot be cleared by passing null.
            if (!string.IsNullOrEmpty(settingName) && (null != setting))
            {
                settings[settingName.ToLowerInvariant()] = setting;
            }
        }
        #endregion
    }
}
