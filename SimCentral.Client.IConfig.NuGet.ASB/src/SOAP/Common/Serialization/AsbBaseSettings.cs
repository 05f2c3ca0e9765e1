using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Serialization
{
    /// <summary>
    /// Implements the IAsbInterfaceSettings interface to provide access to setting values
    ///  using a Dictionary
    /// </summary>
    [SuppressMessage("Microsoft.Performance", "CA1812", 
        Justification="ArchestrA.DataAccess.Core uses reflection to instantiate this class as an IAsbInterfaceSettings")]
    public class AsbBaseSettings : IAsbInterfaceSettings
    {
        #region Public Methods

        /// <summary>
        /// Retrieve the specified setting
        /// </summary>
        /// <returns>The setting value (converted to type T)</returns>
        public T GetSetting<T>(string settingName, T defaultSetting)
        {
            if (!string.IsNullOrEmpty(settingName))
            {
                object objVal = null;

                // Keys are stored lower-cased with the invariant culture, so "Timeout" and
                // "TIMEOUT" name the same setting.
                if (settings.TryGetValue(settingName.ToLowerInvariant(), out objVal))
                {
                    try
                    {
                        // Invariant culture makes a stored "1.5" convert the same way under any
                        // thread culture. A value that cannot convert, such as "abc" to int,
                        // yields defaultSetting.
                        return (T)Convert.ChangeType(objVal, typeof(T), CultureInfo.InvariantCulture);
                    }
                    catch (Exception) { }
                }
            }

            return defaultSetting;
        }

        /// <summary>
        /// Sets the specified setting to the specified value
        /// </summary>
        public void SetSetting(string settingName, object setting)
        {
            // A null value or an empty name is ignored, so passing null never clears an existing
            // setting.
            if (!string.IsNullOrEmpty(settingName) && setting != null)
            {
                settings[settingName.ToLowerInvariant()] = setting;
            }
        }
        #endregion

        #region Private Fields

        /// <summary>
        /// This field is static, so every AsbBaseSettings instance reads and writes one shared set
        /// of settings.
        /// </summary>
        private static Dictionary<string, object> settings = new Dictionary<string,object>();

        #endregion
    }

}
