/*
 * Exposes read-only, application-scoped settings that ApplicationSettingsBase loads on first
 * access from the application configuration file. Where the file gives no value, it falls back to
 * the text in each DefaultSettingValue attribute. Each property reads its value through the base
 * indexer by the property's own name and casts it to the declared type. Most settings are strings
 * with empty defaults, grouped as Assembly, Configuration and Provider triples for each
 * repository; the rest are two time spans, three sizes and one flag.
 */
namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common.Properties
{
    /// <summary>
    /// The application settings of the ASB SOAP layer, with their defaults; an application
    /// configuration file may override them.
    /// </summary>
    internal sealed partial class Settings : global::System.Configuration.ApplicationSettingsBase
    {
        /// <summary>
        /// Application scope means the value is shared by every user and has no setter; Save never
        /// writes it, so changing it means editing the configuration file.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ConnectionDataRepositoryAssembly
        {
            // The indexer key must equal the property name exactly; a renamed property with an
            // unchanged key string would look up a setting that does not exist, and the base class
            // throws.
            get { return ((string)(this["ConnectionDataRepositoryAssembly"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ConnectionDataRepositoryConfiguration
        {
            get { return ((string)(this["ConnectionDataRepositoryConfiguration"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string ConnectionDataRepositoryProvider
        {
            get { return ((string)(this["ConnectionDataRepositoryProvider"])); }
        }

        /// <summary>
        /// Like the connection group above, the Cryptographic, Discovery, Security and Solution
        /// groups each name an assembly, a configuration and a provider, and the first two add a
        /// config name; all default to empty.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CryptographicConfigName
        {
            get { return ((string)(this["CryptographicConfigName"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CryptographicConfigRepositoryAssembly
        {
            get { return ((string)(this["CryptographicConfigRepositoryAssembly"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CryptographicConfigRepositoryConfiguration
        {
            get { return ((string)(this["CryptographicConfigRepositoryConfiguration"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string CryptographicConfigRepositoryProvider
        {
            get { return ((string)(this["CryptographicConfigRepositoryProvider"])); }
        }

        /// <summary>
        /// The default text is converted by the TimeSpan type converter in hours:minutes:seconds
        /// form, so 01:00:00 is one hour; a configured 00:30:00 would give thirty minutes.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("01:00:00")]
        public global::System.TimeSpan DefaultConnectionLifetime
        {
            get { return ((global::System.TimeSpan)(this["DefaultConnectionLifetime"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DefaultPassphrase
        {
            get { return ((string)(this["DefaultPassphrase"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DiscoveryConfigName
        {
            get { return ((string)(this["DiscoveryConfigName"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DiscoveryConfigRepositoryAssembly
        {
            get { return ((string)(this["DiscoveryConfigRepositoryAssembly"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DiscoveryConfigRepositoryConfiguration
        {
            get { return ((string)(this["DiscoveryConfigRepositoryConfiguration"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string DiscoveryConfigRepositoryProvider
        {
            get { return ((string)(this["DiscoveryConfigRepositoryProvider"])); }
        }

        /// <summary>
        /// 1048576 is 2 to the 20th power, that is 1024 times 1024.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1048576")]
        public int MaxMessageBufferSize
        {
            get { return ((int)(this["MaxMessageBufferSize"])); }
        }

        /// <summary>
        /// 524288 is 2 to the 19th power, exactly half the 1048576 default of the two message sizes
        /// around it.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("524288")]
        public int MaxMessageBufferPoolSize
        {
            get { return ((int)(this["MaxMessageBufferPoolSize"])); }
        }

        /// <summary>
        /// Same default as MaxMessageBufferSize, but the two are separate settings, so raising one
        /// in the configuration file leaves the other at 1048576.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("1048576")]
        public int MaxMessageReceivedMessageSize
        {
            get { return ((int)(this["MaxMessageReceivedMessageSize"])); }
        }

        /// <summary>
        /// Parsed like DefaultConnectionLifetime: 00:05:00 is five minutes, one twelfth of the
        /// one-hour lifetime default.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("00:05:00")]
        public global::System.TimeSpan RenewBuffer
        {
            get { return ((global::System.TimeSpan)(this["RenewBuffer"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SecurityConfigRepositoryAssembly
        {
            get { return ((string)(this["SecurityConfigRepositoryAssembly"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SecurityConfigRepositoryConfiguration
        {
            get { return ((string)(this["SecurityConfigRepositoryConfiguration"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SecurityConfigRepositoryProvider
        {
            get { return ((string)(this["SecurityConfigRepositoryProvider"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SolutionConfigRepositoryAssembly
        {
            get { return ((string)(this["SolutionConfigRepositoryAssembly"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SolutionConfigRepositoryConfiguration
        {
            get { return ((string)(this["SolutionConfigRepositoryConfiguration"])); }
        }

        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SolutionConfigRepositoryProvider
        {
            get { return ((string)(this["SolutionConfigRepositoryProvider"])); }
        }

        /// <summary>
        /// Values are cached after the first read, so an edit to the configuration file while the
        /// process runs is seen only after Reload or a restart; this holds for every setting here.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("")]
        public string SolutionName
        {
            get { return ((string)(this["SolutionName"])); }
        }

        /// <summary>
        /// The text False is converted by the Boolean converter, which ignores case, so True or
        /// true in the configuration file turns the flag on.
        /// </summary>
        [global::System.Configuration.ApplicationScopedSettingAttribute()]
        [global::System.Configuration.DefaultSettingValueAttribute("False")]
        public bool SystemAuthenticationEnabled
        {
            get { return ((bool)(this["SystemAuthenticationEnabled"])); }
        }
    }
}
