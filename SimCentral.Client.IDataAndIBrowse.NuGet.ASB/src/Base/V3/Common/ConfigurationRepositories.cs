/*
 * Picks, from application settings, where connections and per-solution cryptographic
 * configurations are stored, and exposes each store through a static facade that holds one
 * IRepository built on first use. The cryptographic setting may also name a custom IRepository
 * type built by reflection, and a wrapper class does the same for solution authentication
 * configurations. Two read-only repositories build authentication and cryptographic configurations
 * from the solution keys in the framework registry, using built-in values when a key or value is
 * absent, and answer every write with an error result. Extension methods pass the configured hash
 * and cipher to Cypher by their enum names.
 */
using System;
using System.Linq;
using Microsoft.Win32;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    /// <summary>
    /// The connections of this process, kept where appSettings "ASB.ConnectionRepositoryProvider"
    /// says (InMemory, SQLServer or XMLFile; "ASB.ConnectionRepositoryProviderConfiguration" is the
    /// connection string or file name). The choice is made once per process.
    /// </summary>
    public static class ConnectionRepository
    {
        /// <summary>
        /// Built by the type initializer on first use of the class, so the provider setting is read
        /// only once; if Create throws, every later use of the class fails with a
        /// TypeInitializationException.
        /// </summary>
        private static readonly IRepository<Connection, Guid> repository = Create();

        private static IRepository<Connection, Guid> Create()
        {
            ConnectionRepositoryProviderType type;
            // An unparsable or missing setting leaves type at the enum's zero value, and a
            // parsable number with no matching member also parses; any value other than SQLServer
            // or XMLFile ends in the in-memory default.
            Enum.TryParse(ApplicationSettings.ConnectionRepositoryProvider, out type);
            switch (type)
            {
                case ConnectionRepositoryProviderType.SQLServer:
                    // The same configuration setting is passed to both persistent providers, so
                    // its meaning depends on which provider was chosen.
                    return new SqlServerConnectionRepository(ApplicationSettings.ConnectionRepositoryProviderConfiguration);
                case ConnectionRepositoryProviderType.XMLFile:
                    return new XmlFileConnectionRepository(ApplicationSettings.ConnectionRepositoryProviderConfiguration);
                default:
                    return new InMemoryConnectionRepository();
            }
        }

        public static Connection GetSpecific(Guid connectionId)
        {
            return repository.GetSpecific(connectionId);
        }

        public static ArchestrAResult Add(Connection connection)
        {
            return repository.Add(connection);
        }

        public static ArchestrAResult Remove(Guid connectionId)
        {
            return repository.Remove(connectionId);
        }
    }

    /// <summary>
    /// The cryptographic configurations of the solutions, read where appSettings
    /// "ASB.CryptographicConfigurationProvider" says (ASBFrameworkRegistry, XmlFile, SqlServer or
    /// Custom; "ASB.CryptographicConfigurationProviderConfiguration" configures it).
    /// </summary>
    public static class CryptographicConfigurationRepository
    {
        /// <summary>
        /// Shared by all callers and fixed after first use, like the connection repository.
        /// </summary>
        private static readonly IRepository<CryptographicConfiguration, string> repository = Create();

        private static IRepository<CryptographicConfiguration, string> Create()
        {
            CryptographicConfigurationRepositoryType type;
            // As with connections, any value that is not XmlFile, SqlServer or Custom falls to the
            // registry-backed default.
            Enum.TryParse(ApplicationSettings.CryptographicConfigurationProvider, out type);
            string configuration = ApplicationSettings.CryptographicConfigurationProviderConfiguration;
            switch (type)
            {
                case CryptographicConfigurationRepositoryType.XmlFile:
                    return new XmlFileCryptographicConfigurationRepository(configuration);
                case CryptographicConfigurationRepositoryType.SqlServer:
                    return new SqlServerCryptographicConfigurationRepository(configuration);
                case CryptographicConfigurationRepositoryType.Custom:
                    // A bad type name is not caught here, so it fails the type initializer of this
                    // class.
                    return CustomRepository.Create<CryptographicConfiguration, string>(configuration);
                default:
                    return new ASBFrameworkRegistryCryptographicConfigurationRepository();
            }
        }

        public static CryptographicConfiguration Default
        {
            get { return repository.Default; }
        }

        public static CryptographicConfiguration GetSpecific(string key)
        {
            return repository.GetSpecific(key);
        }
    }

    /// <summary>
    /// Custom repositories: the configuration is the assembly-qualified name of a type that
    /// implements IRepository and has a constructor without parameters.
    /// </summary>
    internal static class CustomRepository
    {
        internal static IRepository<TElement, TKey> Create<TElement, TKey>(string typeName) where TElement : class
        {
            // Type.GetType with throwOnError true throws when the name cannot be resolved.
            // CreateInstance needs a public parameterless constructor. The cast throws
            // InvalidCastException when the type does not implement this exact IRepository
            // closure.
            return (IRepository<TElement, TKey>)Activator.CreateInstance(Type.GetType(typeName, true));
        }
    }

    /// <summary>
    /// Every member forwards to the custom instance unchanged, so this class adds no behaviour
    /// beyond building it from the configuration string.
    /// </summary>
    public class CustomSolutionConfigurationRepository : IRepository<SystemAuthenticationConfiguration, string>
    {
        private readonly IRepository<SystemAuthenticationConfiguration, string> inner;

        public CustomSolutionConfigurationRepository(string configuration)
        {
            // Built eagerly, so a bad type name fails in this constructor rather than on first
            // call.
            this.inner = CustomRepository.Create<SystemAuthenticationConfiguration, string>(configuration);
        }

        public SystemAuthenticationConfiguration Default { get { return this.inner.Default; } }

        public string DefaultKey { get { return this.inner.DefaultKey; } }

        public IQueryable<SystemAuthenticationConfiguration> All { get { return this.inner.All; } }

        public SystemAuthenticationConfiguration GetSpecific(string key) { return this.inner.GetSpecific(key); }

        public ArchestrAResult Add(SystemAuthenticationConfiguration element) { return this.inner.Add(element); }

        public ArchestrAResult Update(SystemAuthenticationConfiguration element) { return this.inner.Update(element); }

        public ArchestrAResult Remove(string key) { return this.inner.Remove(key); }
    }

    /// <summary>
    /// The solutions the ArchestrA framework registers on this node:
    /// HKLM\SOFTWARE\[Wow6432Node\]ArchestrA\ArchestrAServices\&lt;solution&gt;, one key a solution; the
    /// default solution has the value IsDefault "true". The framework owns these keys, so this
    /// repository only reads them.
    /// </summary>
    internal static class FrameworkRegistry
    {
        internal static string RegistryPath
        {
            // A 64-bit process names Wow6432Node explicitly, while a 32-bit process on 64-bit
            // Windows is redirected there by the registry, so both read the 32-bit view of HKLM.
            get { return @"SOFTWARE\" + (Environment.Is64BitProcess ? @"Wow6432Node\" : string.Empty) + @"ArchestrA\ArchestrAServices"; }
        }

        internal static string[] Solutions
        {
            get
            {
                // OpenSubKey returns null when the key is absent; disposing a null in using is
                // allowed, and the empty array makes a node without the framework look like one
                // with no solutions.
                using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryPath))
                {
                    return key == null ? new string[0] : key.GetSubKeyNames();
                }
            }
        }

        internal static string DefaultSolution
        {
            // Each solution's IsDefault value is compared case-insensitively, e.g. with solutions
            // A and B where B holds "True", B wins; with no flag, A wins as the first subkey name;
            // with no solutions, the result is null. Solutions is read from the registry again for
            // the fallback.
            get { return Solutions.FirstOrDefault(s => string.Equals(Convert.ToString(Read(s, "IsDefault")), "true", StringComparison.OrdinalIgnoreCase)) ?? Solutions.FirstOrDefault(); }
        }

        internal static object Read(string solution, string valueName)
        {
            using (RegistryKey key = Registry.LocalMachine.OpenSubKey(RegistryPath + @"\" + solution))
            {
                // GetValue returns null for a missing value, so callers see the same null for a
                // missing solution key and a missing value.
                return key == null ? null : key.GetValue(valueName);
            }
        }

        internal static ArchestrAResult ReadOnly()
        {
            // Writes report failure through the result instead of throwing, so callers must check
            // the result.
            ArchestrAResult result = ArchestrAResult.Create(null);
            result.AddErrorMessage("The ArchestrA framework registry is read-only.");
            return result;
        }
    }

    /// <summary>
    /// The shared secrets of the solutions in the framework registry (value SharedSecret, base64). A
    /// solution the registry does not hold, and the default when it holds none, get an empty secret,
    /// as the service's solutions do (072's SolutionConfigurationRepository).
    /// </summary>
    public class ASBFrameworkRegistrySolutionConfigurationRepository : IRepository<SystemAuthenticationConfiguration, string>
    {
        public SystemAuthenticationConfiguration Default { get { return this.GetSpecific(this.DefaultKey); } }

        /// <summary>
        /// With no solution keys the default key is empty, which GetSpecific turns into the
        /// fallback configuration.
        /// </summary>
        public string DefaultKey { get { return FrameworkRegistry.DefaultSolution ?? string.Empty; } }

        public IQueryable<SystemAuthenticationConfiguration> All
        {
            // The name list is taken now, but each GetSpecific registry read runs again on every
            // enumeration of the query.
            get { return FrameworkRegistry.Solutions.Select(this.GetSpecific).AsQueryable(); }
        }

        public SystemAuthenticationConfiguration GetSpecific(string key)
        {
            // An empty key skips the registry; a null secret, from either path, becomes an empty
            // string through Convert.ToString.
            object secret = string.IsNullOrEmpty(key) ? null : FrameworkRegistry.Read(key, "SharedSecret");
            // The format is always Base64ByteArray, whatever the stored text is.
            return new SystemAuthenticationConfiguration { SolutionName = key, SharedSecret = Convert.ToString(secret), SharedSecretFormat = SharedSecretType.Base64ByteArray };
        }

        public ArchestrAResult Add(SystemAuthenticationConfiguration element) { return FrameworkRegistry.ReadOnly(); }

        public ArchestrAResult Update(SystemAuthenticationConfiguration element) { return FrameworkRegistry.ReadOnly(); }

        public ArchestrAResult Remove(string key) { return FrameworkRegistry.ReadOnly(); }
    }

    /// <summary>
    /// The cryptographic configurations of the solutions in the framework registry (values Prime
    /// and Generator in base64, HashAlgorithm, SymmetricAlgorithm, KeySize). A solution the
    /// registry does not hold, and the default when it holds none, get the built-in group: the
    /// 2048-bit MODP group of RFC 3526, SHA256 and AES with 32-byte private keys.
    /// </summary>
    public class ASBFrameworkRegistryCryptographicConfigurationRepository : IRepository<CryptographicConfiguration, string>
    {
        public CryptographicConfiguration Default { get { return this.GetSpecific(this.DefaultKey); } }

        public string DefaultKey { get { return FrameworkRegistry.DefaultSolution ?? string.Empty; } }

        public IQueryable<CryptographicConfiguration> All
        {
            get { return FrameworkRegistry.Solutions.Select(this.GetSpecific).AsQueryable(); }
        }

        public CryptographicConfiguration GetSpecific(string key)
        {
            // Starts from the shared V2 values, so a missing key or missing Prime value returns
            // this fallback with only SolutionName set from the key.
            var configuration = new CryptographicConfiguration
            {
                SolutionName = key,
                Prime = V2.Contracts.Context.Prime,
                Generator = V2.Contracts.Context.Generator,
                Hash = CryptographicHashAlgorithm.SHA256,
                SymmetricAlgorithm = SymmetricEncryptionAlgorithm.AES,
                KeySize = V2.Contracts.Context.KeySize,
            };
            // Only the presence of Prime decides; once it exists, every other value is read and
            // converted with no further check.
            if (!string.IsNullOrEmpty(key) && FrameworkRegistry.Read(key, "Prime") != null)
            {
                configuration.Prime = Convert.ToString(FrameworkRegistry.Read(key, "Prime")).FromBase64ToByteArray();
                configuration.Generator = Convert.ToString(FrameworkRegistry.Read(key, "Generator")).FromBase64ToByteArray();
                // Enum.Parse is case-sensitive here and throws ArgumentException on an empty or
                // unknown name, so a missing HashAlgorithm or SymmetricAlgorithm value fails the
                // whole lookup.
                configuration.Hash = (CryptographicHashAlgorithm)Enum.Parse(typeof(CryptographicHashAlgorithm), Convert.ToString(FrameworkRegistry.Read(key, "HashAlgorithm")));
                configuration.SymmetricAlgorithm = (SymmetricEncryptionAlgorithm)Enum.Parse(typeof(SymmetricEncryptionAlgorithm), Convert.ToString(FrameworkRegistry.Read(key, "SymmetricAlgorithm")));
                // A missing KeySize value converts to 0 instead of keeping the fallback size.
                configuration.KeySize = Convert.ToInt32(FrameworkRegistry.Read(key, "KeySize"));
            }

            return configuration;
        }

        public ArchestrAResult Add(CryptographicConfiguration element) { return FrameworkRegistry.ReadOnly(); }

        public ArchestrAResult Update(CryptographicConfiguration element) { return FrameworkRegistry.ReadOnly(); }

        public ArchestrAResult Remove(string key) { return FrameworkRegistry.ReadOnly(); }
    }

    /// <summary>
    /// The hash and ciphers of the V3 cryptographic configuration.
    /// </summary>
    public static class CryptographyExtensions
    {
        public static System.Security.Cryptography.HMAC GetHMACAlgorithm(CryptographicHashAlgorithm algorithm, byte[] key)
        {
            // The enum's name is what Cypher receives, e.g. SHA256 is passed as "SHA256", so
            // renaming an enum member changes the algorithm lookup.
            return Cypher.CreateHmac(algorithm.ToString(), key);
        }

        public static string Encypher(this string clearText, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            return Cypher.EncryptText(algorithm.ToString(), key, initializationVector, clearText);
        }

        public static string Encypher(this string clearText, byte[] key, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // A fresh initialization vector is made for each call. The caller must keep it and
            // pass it to Decypher together with the same key and algorithm.
            initializationVector = Cypher.NewInitializationVector(algorithm.ToString());
            return Cypher.EncryptText(algorithm.ToString(), key, initializationVector, clearText);
        }

        public static byte[] Encypher(this byte[] clearData, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            return Cypher.Encrypt(algorithm.ToString(), key, initializationVector, clearData);
        }

        public static byte[] Encypher(this byte[] clearData, byte[] key, out byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            initializationVector = Cypher.NewInitializationVector(algorithm.ToString());
            return Cypher.Encrypt(algorithm.ToString(), key, initializationVector, clearData);
        }

        public static string Decypher(this string cypherText, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            // Decryption only recovers the clear text when the key, vector and algorithm match
            // those used by Encypher.
            return Cypher.DecryptText(algorithm.ToString(), key, initializationVector, cypherText);
        }

        public static byte[] Decypher(this byte[] cypherData, byte[] key, byte[] initializationVector, SymmetricEncryptionAlgorithm algorithm)
        {
            return Cypher.Decrypt(algorithm.ToString(), key, initializationVector, cypherData);
        }
    }
}
