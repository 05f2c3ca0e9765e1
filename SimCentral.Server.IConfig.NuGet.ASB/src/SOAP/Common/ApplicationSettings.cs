/*
 * Gathers process-wide configuration for the SOAP layer behind one set of static properties,
 * backed by two kinds of storage. The pass-through properties keep no state here: every get and
 * set goes straight to the static ApplicationSettings class in the ASB.Common namespace, so that
 * class decides their initial values. The remaining properties are backed by static fields that
 * the type initializer fills once from a single Properties.Settings instance, in declaration
 * order. There is no explicit static constructor, so the runtime may run those initializers at any
 * point before the first field read. An exception thrown while loading settings would surface at
 * that time as TypeInitializationException.
 */
using System;

using System.Security.Cryptography.X509Certificates;
using System.ServiceModel.Configuration;

namespace SimCentral.Server.IConfig.NuGet.ASB.SOAP.Common
{
    /// <summary>
    /// Static facade over two sources. The properties down to CertificateStoreName pass straight
    /// through to the ASB.Common ApplicationSettings, so a set here is seen through that class too,
    /// and the reverse. The rest are copied once from Properties.Settings when this type
    /// initializes, and from then on live only in the fields below.
    /// </summary>
    public static class ApplicationSettings
    {
        /// <summary>
        /// Pass-through property: the class holds no field for it, so its default and lifetime are
        /// those of the ASB.Common setting, and a value assigned there is what this getter returns.
        /// </summary>
        public static bool CollectStackTracesInResult
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CollectStackTracesInResult; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CollectStackTracesInResult = value; }
        }
        /// <summary>
        /// Like the other pass-through properties, a set here changes the shared value at once for
        /// every caller of either class in the AppDomain.
        /// </summary>
        public static bool EnableForceTrace
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.EnableForceTrace; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.EnableForceTrace = value; }
        }
        /// <summary>
        /// The three trace strings are passed along unchanged, so null or empty text reaches the
        /// ASB.Common class as given.
        /// </summary>
        public static string TraceEventLogName
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.TraceEventLogName; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.TraceEventLogName = value; }
        }
        public static string TraceEventLogSourceName
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.TraceEventLogSourceName; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.TraceEventLogSourceName = value; }
        }
        public static string TraceEventFileName
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.TraceEventFileName; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.TraceEventFileName = value; }
        }
        /// <summary>
        /// The two assembly validation flags are separate settings, and setting one leaves the
        /// other unchanged.
        /// </summary>
        public static bool ValidateAssemblySignature
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.ValidateAssemblySignature; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.ValidateAssemblySignature = value; }
        }
        public static bool ValidateAssemblyEvidence
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.ValidateAssemblyEvidence; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.ValidateAssemblyEvidence = value; }
        }
        /// <summary>
        /// Stored only as text; nothing here parses it or checks it against CertificateFindType.
        /// </summary>
        public static string CertificateLocator
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateLocator; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateLocator = value; }
        }
        /// <summary>
        /// Pass-through flag whose current value is always read from ASB.Common, never cached here.
        /// </summary>
        public static bool EnableTLS
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.EnableTLS; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.EnableTLS = value; }
        }
        /// <summary>
        /// X509FindType is the .NET enum that names which certificate field a search value is
        /// matched against; this property only stores the choice.
        /// </summary>
        public static X509FindType CertificateFindType
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateFindType; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateFindType = value; }
        }
        /// <summary>
        /// Store location and name are held as plain strings, not as StoreLocation or StoreName
        /// enums, so any text can be assigned here unchecked.
        /// </summary>
        public static string CertificateStoreLocation
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateStoreLocation; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateStoreLocation = value; }
        }
        public static string CertificateStoreName
        {
            get { return SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateStoreName; }
            set { SimCentral.Server.IConfig.NuGet.ASB.Common.ApplicationSettings.CertificateStoreName = value; }
        }

        /// <summary>
        /// This must stay above every field that reads it. Static field initializers run in textual
        /// order, so a g-field declared earlier would see gSettings as null. The type initializer
        /// would then throw, and every member of this class would fail with
        /// TypeInitializationException.
        /// </summary>
        private static readonly Properties.Settings gSettings = new Properties.Settings();

        /// <summary>
        /// Each value is a snapshot taken when the type initializes. Setters change only this
        /// static field and do not write back to Properties.Settings. Later edits to the
        /// configuration file are not seen by this process. A set affects every later read in the
        /// AppDomain.
        /// </summary>
        private static string gConnectionDataRepositoryAssembly = gSettings.ConnectionDataRepositoryAssembly;
        /// <summary>
        /// The ConnectionData, CryptographicConfig, DiscoveryConfig, SecurityConfig and
        /// SolutionConfig groups each have an Assembly, Configuration and Provider value. Each of
        /// these is its own field, so changing one leaves the other two of its group as they were.
        /// </summary>
        public static string ConnectionDataRepositoryAssembly
        {
            get { return gConnectionDataRepositoryAssembly; }
            set { gConnectionDataRepositoryAssembly = value; }
        }

        /// <summary>
        /// The field is not readonly, which lets the setter below replace the snapshot value for
        /// the rest of the process.
        /// </summary>
        private static string gConnectionDataRepositoryConfiguration = gSettings.ConnectionDataRepositoryConfiguration;
        public static string ConnectionDataRepositoryConfiguration
        {
            get { return gConnectionDataRepositoryConfiguration; }
            set { gConnectionDataRepositoryConfiguration = value; }
        }

        private static string gConnectionDataRepositoryProvider = gSettings.ConnectionDataRepositoryProvider;
        public static string ConnectionDataRepositoryProvider
        {
            get { return gConnectionDataRepositoryProvider; }
            set { gConnectionDataRepositoryProvider = value; }
        }

        /// <summary>
        /// Only the cryptographic and discovery groups carry a Name value as well as their
        /// Assembly, Configuration and Provider values.
        /// </summary>
        private static string gCryptographicConfigName = gSettings.CryptographicConfigName;
        public static string CryptographicConfigName
        {
            get { return gCryptographicConfigName; }
            set { gCryptographicConfigName = value; }
        }

        /// <summary>
        /// Copied from gSettings during type initialization, after the ConnectionData group,
        /// following the textual order of the initializers.
        /// </summary>
        private static string gCryptographicConfigRepositoryAssembly = gSettings.CryptographicConfigRepositoryAssembly;
        public static string CryptographicConfigRepositoryAssembly
        {
            get { return gCryptographicConfigRepositoryAssembly; }
            set { gCryptographicConfigRepositoryAssembly = value; }
        }

        private static string gCryptographicConfigRepositoryConfiguration = gSettings.CryptographicConfigRepositoryConfiguration;
        public static string CryptographicConfigRepositoryConfiguration
        {
            get { return gCryptographicConfigRepositoryConfiguration; }
            set { gCryptographicConfigRepositoryConfiguration = value; }
        }

        private static string gCryptographicConfigRepositoryProvider = gSettings.CryptographicConfigRepositoryProvider;
        public static string CryptographicConfigRepositoryProvider
        {
            get { return gCryptographicConfigRepositoryProvider; }
            set { gCryptographicConfigRepositoryProvider = value; }
        }

        /// <summary>
        /// TimeSpan is a value type, so the field holds its own copy; zero or negative spans are
        /// stored without a check.
        /// </summary>
        private static TimeSpan gDefaultConnectionLifetime = gSettings.DefaultConnectionLifetime;
        public static TimeSpan DefaultConnectionLifetime
        {
            get { return gDefaultConnectionLifetime; }
            set { gDefaultConnectionLifetime = value; }
        }

        /// <summary>
        /// Returned exactly as the settings file supplied it at initialization, or as last
        /// assigned, with no transformation here.
        /// </summary>
        private static string gDefaultPassphrase = gSettings.DefaultPassphrase;
        public static string DefaultPassphrase
        {
            get { return gDefaultPassphrase; }
            set { gDefaultPassphrase = value; }
        }

        /// <summary>
        /// Like CryptographicConfigName, this is a single snapshot string that can be replaced at
        /// runtime without touching the settings file.
        /// </summary>
        private static string gDiscoveryConfigName = gSettings.DiscoveryConfigName;
        public static string DiscoveryConfigName
        {
            get { return gDiscoveryConfigName; }
            set { gDiscoveryConfigName = value; }
        }

        private static string gDiscoveryConfigRepositoryAssembly = gSettings.DiscoveryConfigRepositoryAssembly;
        public static string DiscoveryConfigRepositoryAssembly
        {
            get { return gDiscoveryConfigRepositoryAssembly; }
            set { gDiscoveryConfigRepositoryAssembly = value; }
        }

        private static string gDiscoveryConfigRepositoryConfiguration = gSettings.DiscoveryConfigRepositoryConfiguration;
        public static string DiscoveryConfigRepositoryConfiguration
        {
            get { return gDiscoveryConfigRepositoryConfiguration; }
            set { gDiscoveryConfigRepositoryConfiguration = value; }
        }

        /// <summary>
        /// This closes the discovery group, which was read in the same initializer pass as all the
        /// other snapshot fields.
        /// </summary>
        private static string gDiscoveryConfigRepositoryProvider = gSettings.DiscoveryConfigRepositoryProvider;
        public static string DiscoveryConfigRepositoryProvider
        {
            get { return gDiscoveryConfigRepositoryProvider; }
            set { gDiscoveryConfigRepositoryProvider = value; }
        }

        /// <summary>
        /// The three message limits are held as int, so the largest size they can carry is
        /// int.MaxValue, 2147483647 bytes. No range check is made, and zero or negative values are
        /// stored as given.
        /// </summary>
        private static int gMaxMessageBufferSize = gSettings.MaxMessageBufferSize;
        public static int MaxMessageBufferSize
        {
            get { return gMaxMessageBufferSize; }
            set { gMaxMessageBufferSize = value; }
        }

        /// <summary>
        /// No relation between the pool size, the buffer size and the received-message size is
        /// enforced, so each can be set without regard to the others.
        /// </summary>
        private static int gMaxMessageBufferPoolSize = gSettings.MaxMessageBufferPoolSize;
        public static int MaxMessageBufferPoolSize
        {
            get { return gMaxMessageBufferPoolSize; }
            set { gMaxMessageBufferPoolSize = value; }
        }

        /// <summary>
        /// Example: a configured value of 65536 is held as the int 65536. A set to int.MaxValue is
        /// accepted, and a set to -1 is stored as -1.
        /// </summary>
        private static int gMaxMessageReceivedMessageSize = gSettings.MaxMessageReceivedMessageSize;
        public static int MaxMessageReceivedMessageSize
        {
            get { return gMaxMessageReceivedMessageSize; }
            set { gMaxMessageReceivedMessageSize = value; }
        }

        /// <summary>
        /// Like DefaultConnectionLifetime, this TimeSpan is copied once and can be replaced by a
        /// set, with no check on its sign or size.
        /// </summary>
        private static TimeSpan gRenewBuffer = gSettings.RenewBuffer;
        public static TimeSpan RenewBuffer
        {
            get { return gRenewBuffer; }
            set { gRenewBuffer = value; }
        }

        /// <summary>
        /// Security repository values follow the same snapshot rule, so edits made to the
        /// configuration file after initialization are not picked up.
        /// </summary>
        private static string gSecurityConfigRepositoryAssembly = gSettings.SecurityConfigRepositoryAssembly;
        public static string SecurityConfigRepositoryAssembly
        {
            get { return gSecurityConfigRepositoryAssembly; }
            set { gSecurityConfigRepositoryAssembly = value; }
        }

        private static string gSecurityConfigRepositoryConfiguration = gSettings.SecurityConfigRepositoryConfiguration;
        public static string SecurityConfigRepositoryConfiguration
        {
            get { return gSecurityConfigRepositoryConfiguration; }
            set { gSecurityConfigRepositoryConfiguration = value; }
        }

        private static string gSecurityConfigRepositoryProvider = gSettings.SecurityConfigRepositoryProvider;
        public static string SecurityConfigRepositoryProvider
        {
            get { return gSecurityConfigRepositoryProvider; }
            set { gSecurityConfigRepositoryProvider = value; }
        }

        /// <summary>
        /// Solution repository values are read in the same initializer pass. Any of them can be
        /// overwritten at runtime independently of the other two.
        /// </summary>
        private static string gSolutionConfigRepositoryAssembly = gSettings.SolutionConfigRepositoryAssembly;
        public static string SolutionConfigRepositoryAssembly
        {
            get { return gSolutionConfigRepositoryAssembly; }
            set { gSolutionConfigRepositoryAssembly = value; }
        }

        private static string gSolutionConfigRepositoryConfiguration = gSettings.SolutionConfigRepositoryConfiguration;
        public static string SolutionConfigRepositoryConfiguration
        {
            get { return gSolutionConfigRepositoryConfiguration; }
            set { gSolutionConfigRepositoryConfiguration = value; }
        }

        private static string gSolutionConfigRepositoryProvider = gSettings.SolutionConfigRepositoryProvider;
        public static string SolutionConfigRepositoryProvider
        {
            get { return gSolutionConfigRepositoryProvider; }
            set { gSolutionConfigRepositoryProvider = value; }
        }

        /// <summary>
        /// This is only the configured default. FrameworkRegistryAccess keeps its own SolutionName
        /// per instance and does not read this property.
        /// </summary>
        private static string gSolutionName = gSettings.SolutionName;
        public static string SolutionName
        {
            get { return gSolutionName; }
            set { gSolutionName = value; }
        }

        /// <summary>
        /// Its initializer is the last in textual order. By the time it runs, gSettings and all
        /// earlier snapshot fields are already set.
        /// </summary>
        private static bool gSystemAuthenticationEnabled = gSettings.SystemAuthenticationEnabled;
        public static bool SystemAuthenticationEnabled
        {
            get { return gSystemAuthenticationEnabled; }
            set { gSystemAuthenticationEnabled = value; }
        }
    }
}
