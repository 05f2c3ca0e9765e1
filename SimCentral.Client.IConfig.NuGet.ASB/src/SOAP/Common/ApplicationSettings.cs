/*
 * Exposes settings for the SOAP layer as static get/set properties shared by the whole process.
 * One Settings instance is created when the class is first used, and each property's backing field
 * copies its value from that instance at that time. After that only the field is read and written,
 * so an assignment replaces the value for every later caller. CollectStackTracesInResult is the
 * one exception: it keeps no field and forwards both reads and writes to the same-named property
 * of the class in the ASB.Common namespace, so the two classes share that value.
 */
using SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Properties;
using System;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common {
    /// <summary>
    /// Being static, the class cannot be instantiated; callers read and assign its properties
    /// directly on the type, and a value one caller assigns is the value every other caller then
    /// sees.
    /// </summary>
    public static class ApplicationSettings {
        /// <summary>
        /// The global:: path names the class in the ASB.Common namespace; a bare
        /// ApplicationSettings here would bind to this class, and the property would call itself
        /// without end.
        /// </summary>
        public static bool CollectStackTracesInResult {
            get {
                return global::SimCentral.Client.IConfig.NuGet.ASB.Common.ApplicationSettings.CollectStackTracesInResult;
            }
            set {
                global::SimCentral.Client.IConfig.NuGet.ASB.Common.ApplicationSettings.CollectStackTracesInResult = value;
            }
        }

        /// <summary>
        /// Static field initializers run in textual order, so this must stay above every field that
        /// reads gSettings. If it were moved below them, it would still be null when they run, and
        /// type initialization would fail with a TypeInitializationException.
        /// </summary>
        private static readonly Settings gSettings = new Settings();

        /// <summary>
        /// Copied once, when the type is initialized; the setter below overwrites only this field,
        /// so the Settings instance keeps its loaded value and nothing assigned here is written
        /// back to it.
        /// </summary>
        private static String gConnectionDataRepositoryAssembly = gSettings.ConnectionDataRepositoryAssembly;

        /// <summary>
        /// The same field-plus-property pattern repeats for every setting below: the getter returns
        /// the field, and the setter stores the value as given, with no null, empty or format
        /// check.
        /// </summary>
        public static String ConnectionDataRepositoryAssembly {
            get {
                return gConnectionDataRepositoryAssembly;
            }
            set {
                gConnectionDataRepositoryAssembly = value;
            }
        }

        private static String gConnectionDataRepositoryConfiguration = gSettings.ConnectionDataRepositoryConfiguration;

        public static String ConnectionDataRepositoryConfiguration {
            get {
                return gConnectionDataRepositoryConfiguration;
            }
            set {
                gConnectionDataRepositoryConfiguration = value;
            }
        }

        /// <summary>
        /// Each Assembly, Configuration and Provider triple (connection data, cryptographic,
        /// discovery, security, solution) is loaded and overridden member by member. Assigning one
        /// member of a triple leaves the other two at their loaded values.
        /// </summary>
        private static String gConnectionDataRepositoryProvider = gSettings.ConnectionDataRepositoryProvider;

        public static String ConnectionDataRepositoryProvider {
            get {
                return gConnectionDataRepositoryProvider;
            }
            set {
                gConnectionDataRepositoryProvider = value;
            }
        }

        private static String gCryptographicConfigName = gSettings.CryptographicConfigName;

        public static String CryptographicConfigName {
            get {
                return gCryptographicConfigName;
            }
            set {
                gCryptographicConfigName = value;
            }
        }

        private static String gCryptographicConfigRepositoryAssembly = gSettings.CryptographicConfigRepositoryAssembly;

        public static String CryptographicConfigRepositoryAssembly {
            get {
                return gCryptographicConfigRepositoryAssembly;
            }
            set {
                gCryptographicConfigRepositoryAssembly = value;
            }
        }

        private static String gCryptographicConfigRepositoryConfiguration = gSettings.CryptographicConfigRepositoryConfiguration;

        public static String CryptographicConfigRepositoryConfiguration {
            get {
                return gCryptographicConfigRepositoryConfiguration;
            }
            set {
                gCryptographicConfigRepositoryConfiguration = value;
            }
        }

        private static String gCryptographicConfigRepositoryProvider = gSettings.CryptographicConfigRepositoryProvider;

        public static String CryptographicConfigRepositoryProvider {
            get {
                return gCryptographicConfigRepositoryProvider;
            }
            set {
                gCryptographicConfigRepositoryProvider = value;
            }
        }

        /// <summary>
        /// TimeSpan is a value type, so a caller that reads this gets its own copy. Changing the
        /// setting takes an assignment through the setter; for example, assigning
        /// TimeSpan.FromMinutes(5) replaces whatever was loaded.
        /// </summary>
        private static TimeSpan gDefaultConnectionLifetime = gSettings.DefaultConnectionLifetime;

        public static TimeSpan DefaultConnectionLifetime {
            get {
                return gDefaultConnectionLifetime;
            }
            set {
                gDefaultConnectionLifetime = value;
            }
        }

        /// <summary>
        /// Held as a plain String in a static field for the life of the process and returned
        /// unchanged to any caller of the getter.
        /// </summary>
        private static String gDefaultPassphrase = gSettings.DefaultPassphrase;

        public static String DefaultPassphrase {
            get {
                return gDefaultPassphrase;
            }
            set {
                gDefaultPassphrase = value;
            }
        }

        private static String gDiscoveryConfigName = gSettings.DiscoveryConfigName;

        public static String DiscoveryConfigName {
            get {
                return gDiscoveryConfigName;
            }
            set {
                gDiscoveryConfigName = value;
            }
        }

        private static String gDiscoveryConfigRepositoryAssembly = gSettings.DiscoveryConfigRepositoryAssembly;

        public static String DiscoveryConfigRepositoryAssembly {
            get {
                return gDiscoveryConfigRepositoryAssembly;
            }
            set {
                gDiscoveryConfigRepositoryAssembly = value;
            }
        }

        private static String gDiscoveryConfigRepositoryConfiguration = gSettings.DiscoveryConfigRepositoryConfiguration;

        public static String DiscoveryConfigRepositoryConfiguration {
            get {
                return gDiscoveryConfigRepositoryConfiguration;
            }
            set {
                gDiscoveryConfigRepositoryConfiguration = value;
            }
        }

        private static String gDiscoveryConfigRepositoryProvider = gSettings.DiscoveryConfigRepositoryProvider;

        public static String DiscoveryConfigRepositoryProvider {
            get {
                return gDiscoveryConfigRepositoryProvider;
            }
            set {
                gDiscoveryConfigRepositoryProvider = value;
            }
        }

        /// <summary>
        /// The Int32 setters accept any value, including zero or a negative number; no range check
        /// happens here, so these sizes reach their consumers exactly as assigned.
        /// </summary>
        private static Int32 gMaxMessageBufferSize = gSettings.MaxMessageBufferSize;

        public static Int32 MaxMessageBufferSize {
            get {
                return gMaxMessageBufferSize;
            }
            set {
                gMaxMessageBufferSize = value;
            }
        }

        private static Int32 gMaxMessageBufferPoolSize = gSettings.MaxMessageBufferPoolSize;

        public static Int32 MaxMessageBufferPoolSize {
            get {
                return gMaxMessageBufferPoolSize;
            }
            set {
                gMaxMessageBufferPoolSize = value;
            }
        }

        private static Int32 gMaxMessageReceivedMessageSize = gSettings.MaxMessageReceivedMessageSize;

        public static Int32 MaxMessageReceivedMessageSize {
            get {
                return gMaxMessageReceivedMessageSize;
            }
            set {
                gMaxMessageReceivedMessageSize = value;
            }
        }

        /// <summary>
        /// Like DefaultConnectionLifetime, this is read from Settings at type initialization; a
        /// negative or zero TimeSpan is stored as given.
        /// </summary>
        private static TimeSpan gRenewBuffer = gSettings.RenewBuffer;

        public static TimeSpan RenewBuffer {
            get {
                return gRenewBuffer;
            }
            set {
                gRenewBuffer = value;
            }
        }

        private static String gSecurityConfigRepositoryAssembly = gSettings.SecurityConfigRepositoryAssembly;

        public static String SecurityConfigRepositoryAssembly {
            get {
                return gSecurityConfigRepositoryAssembly;
            }
            set {
                gSecurityConfigRepositoryAssembly = value;
            }
        }

        private static String gSecurityConfigRepositoryConfiguration = gSettings.SecurityConfigRepositoryConfiguration;

        public static String SecurityConfigRepositoryConfiguration {
            get {
                return gSecurityConfigRepositoryConfiguration;
            }
            set {
                gSecurityConfigRepositoryConfiguration = value;
            }
        }

        private static String gSecurityConfigRepositoryProvider = gSettings.SecurityConfigRepositoryProvider;

        public static String SecurityConfigRepositoryProvider {
            get {
                return gSecurityConfigRepositoryProvider;
            }
            set {
                gSecurityConfigRepositoryProvider = value;
            }
        }

        private static String gSolutionConfigRepositoryAssembly = gSettings.SolutionConfigRepositoryAssembly;

        public static String SolutionConfigRepositoryAssembly {
            get {
                return gSolutionConfigRepositoryAssembly;
            }
            set {
                gSolutionConfigRepositoryAssembly = value;
            }
        }

        private static String gSolutionConfigRepositoryConfiguration = gSettings.SolutionConfigRepositoryConfiguration;

        public static String SolutionConfigRepositoryConfiguration {
            get {
                return gSolutionConfigRepositoryConfiguration;
            }
            set {
                gSolutionConfigRepositoryConfiguration = value;
            }
        }

        private static String gSolutionConfigRepositoryProvider = gSettings.SolutionConfigRepositoryProvider;

        public static String SolutionConfigRepositoryProvider {
            get {
                return gSolutionConfigRepositoryProvider;
            }
            set {
                gSolutionConfigRepositoryProvider = value;
            }
        }

        /// <summary>
        /// The getter returns null if the loaded value was null or null was assigned; no default is
        /// substituted here.
        /// </summary>
        private static String gSolutionName = gSettings.SolutionName;

        public static String SolutionName {
            get {
                return gSolutionName;
            }
            set {
                gSolutionName = value;
            }
        }

        /// <summary>
        /// Unlike CollectStackTracesInResult, this flag is held in a local field, so setting it
        /// does not change any value in the ASB.Common class.
        /// </summary>
        private static Boolean gSystemAuthenticationEnabled = gSettings.SystemAuthenticationEnabled;

        public static Boolean SystemAuthenticationEnabled {
            get {
                return gSystemAuthenticationEnabled;
            }
            set {
                gSystemAuthenticationEnabled = value;
            }
        }
    }
}
