namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties
{
    /// <summary>
    /// The application settings of the IData and IBrowse services, with their defaults; an
    /// application configuration file may override them.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Where the cryptographic configuration comes from: ASBFrameworkRegistry or Custom.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("ASBFrameworkRegistry")]
        public string CryprographicConfigurationProvider
        {
            get { return ((string)(this["CryprographicConfigurationProvider"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CryptographicConfigurationProviderConfiguration
        {
            get { return ((string)(this["CryptographicConfigurationProviderConfiguration"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("01:00:00")]
        public global::System.TimeSpan DefaultConnectionLifetime
        {
            get { return ((global::System.TimeSpan)(this["DefaultConnectionLifetime"])); }
        }
    }
}
