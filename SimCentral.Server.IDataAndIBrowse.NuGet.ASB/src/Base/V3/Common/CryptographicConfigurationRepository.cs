using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Properties;
using System;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// A type to store valid cryptographic configurations to their cryptographic hash algorithms, encryption/decryption algorithms to the ArchestrA Service Bus node
    /// </summary>
    public static class CryptographicConfigurationRepository
    {
        /// <summary>
        /// The application settings instance to access all global service configuration information
        /// </summary>
        private static readonly Settings ApplicationSettings;

        /// <summary>
        /// The repository instance of the abstract logical repository implementation to use for checking out cryptographic configurations for all generalized data cryptography support scenarios. The implementation is picked according to settings to instantiate the correct type
        /// </summary>
        private static IRepository<CryptographicConfiguration, string> repositoryImplementationField;

        /// <summary>
        /// The static class constructor to initialize the custom repository implementation from the configuration setting value in the application settings for the cryptographic configuration provider, if and only if the value in the application settings equals "Custom"
        /// </summary>
        static CryptographicConfigurationRepository()
        {
            // Any exception thrown while choosing or constructing the repository makes every later
            // access to this class throw TypeInitializationException.
            ApplicationSettings = new Settings();
            repositoryImplementationField = null;
            CryptographicConfigurationRepositoryType repositoryType = CryptographicConfigurationRepositoryType.ASBFrameworkRegistry;
            // This is read in every case but passed on only when the Custom provider is chosen.
            string configurationValue = ApplicationSettings.CryptographicConfigurationProviderConfiguration;
            // Enum.TryParse without ignoreCase is case-sensitive, so "custom" falls back to
            // ASBFrameworkRegistry. A numeric string parses even when undefined, and it ends in
            // the else branch unless it equals Custom's value.
            if (!Enum.TryParse(ApplicationSettings.CryprographicConfigurationProvider, out repositoryType))
            {
                // On failure TryParse leaves the enum at its zero value, so the default has to be
                // set again.
                repositoryType = CryptographicConfigurationRepositoryType.ASBFrameworkRegistry;
            }

            // Verify type of repository to initialize
            if (repositoryType == CryptographicConfigurationRepositoryType.Custom)
            {
                // With this provider, Default and GetSpecific throw NotImplementedException on
                // every call.
                repositoryImplementationField = new CustomCryptographicConfigurationRepository(configurationValue);
            }
            else
            {
                repositoryImplementationField = new ASBFrameworkCryptographicConfigurationRepository();
            }
        }

        /// <summary>
        /// Get the default cryptographic configuration from the underlying cryptographic configuration repository implementation
        /// </summary>
        /// <returns>The Cryptographic configuration instance</returns>
        public static CryptographicConfiguration Default
        {
            get
            {
                return repositoryImplementationField.Default;
            }
        }

        /// <summary>
        /// Get a specific cryptographic configuration by key from the underlying cryptographic configuration repository implementation
        /// </summary>
        /// <param name="key">The key of the specific cryptographic configuration to obtain</param>
        /// <returns>The Cryptographic configuration instance</returns>
        public static CryptographicConfiguration GetSpecific(string key)
        {
            return repositoryImplementationField.GetSpecific(key);
        }
    }
}
