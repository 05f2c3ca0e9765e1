using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using System.Linq;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// A class to implement a customizable cryptographic configuration repository
    /// </summary>
    public class CustomCryptographicConfigurationRepository : IRepository<CryptographicConfiguration, string>
    { 
        /// <summary>
        /// A private constructor to prevent instantiation without a location specifier at compile-time and to ensure that the application/developer configures this type in configuration files
        /// </summary>
        private CustomCryptographicConfigurationRepository() { }

        /// <summary>
        /// Instatiate a custom cryptographic configuration repository
        /// </summary>
        /// <param name="customImplementationLocationAndClass">This parameter will be ignored</param>
        public CustomCryptographicConfigurationRepository(string customImplementationLocationAndClass)
        {
        }

        /// <summary>
        /// Get the default cryptographic configuration from the underlying cryptographic configuration repository implementation
        /// </summary>
        /// <returns>The Cryptographic configuration instance</returns>
        public CryptographicConfiguration Default
        {
            get
            {
                // Every member throws NotImplementedException. When the provider setting parses to
                // Custom, CryptographicConfigurationRepository.Default fails on each read.
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Get the default key from the underlying cryptographic configuration repository implementation
        /// </summary>
        /// <returns>The key (string) for the Cryptographic configuration instance</returns>
        public string DefaultKey
        {
            get
            {
                // DefaultKey throws as well, and nothing in this type reads the argument given to
                // the public constructor.
                throw new System.NotImplementedException();
            }
        }

        /// <summary>
        /// Get all cryptographic configurations from the underlying cryptographic configuration repository implementation
        /// </summary>
        /// <returns>The Cryptographic configuration instances</returns>
        public IQueryable<CryptographicConfiguration> All {
            get {
                // Reading All throws at once, before any query could be built or enumerated.
                throw new System.NotImplementedException();
            }                   
        }

        /// <summary>
        /// Get a specific cryptographic configuration by key from the underlying cryptographic configuration repository implementation
        /// </summary>
        /// <param name="key">The key of the specific cryptographic configuration to obtain</param>
        /// <returns>The Cryptographic configuration instance</returns>
        public CryptographicConfiguration GetSpecific(string key)
        {
            // This throws for any key, including null, before the key is looked at.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Attept to add a cryptographic configuration to the underlying repository implementation
        /// </summary>
        /// <param name="element">The configuration element to be added to the cryptographic configuration repository underlying implementation</param>
        /// <returns>An ArchestrAResult instance with documented success of failure code and a relevant message to the caller</returns>
        public ArchestrAResult Add(CryptographicConfiguration element)
        {
            // Add, Update and Remove throw instead of returning an ArchestrAResult. Callers that
            // only inspect the result code never get a failure code from this type.
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Attept to update a cryptographic configuration to the underlying repository implementation
        /// </summary>
        /// <param name="element">The configuration element to be updated in the cryptographic configuration repository underlying implementation</param>
        /// <returns>An ArchestrAResult instance with documented success of failure code and a relevant message to the caller</returns>
        public ArchestrAResult Update(CryptographicConfiguration element)
        {
            throw new System.NotImplementedException();
        }


        /// <summary>
        /// Attept to remove a cryptographic configuration by key from the underlying repository implementation
        /// </summary>
        /// <param name="key">The key of the cryptographic configuration to remove from the underlying repository implementation</param>
        /// <returns>An ArchestrAResult instance with documented success of failure code and a relevant message to the caller</returns>
        public ArchestrAResult Remove(string key)
        {
            throw new System.NotImplementedException();
        }
    }
}
