/*
 * Picks one store for SystemAuthenticationConfiguration entries when the class is first touched,
 * then forwards every read and write to it. The static constructor turns the provider setting into
 * a SolutionConfigurationRepositoryType and builds the matching repository. It keeps that
 * repository in a single shared field for the rest of the process. The Custom, SqlServer and
 * XmlFile stores receive the provider configuration string, and the framework registry store takes
 * no arguments.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security.Cryptography;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    /// <summary>
    /// Provides access to the SystemAuthenticationConfiguration repository utilized by ArchestrA Supervisory Client Bootstrapping
    /// </summary>
    public static class SolutionConfigurationRepository
    {
        /// <summary>
        /// The reference to the instance of the underlying Solution Configuration Repository
        /// </summary>
        static IRepository<SystemAuthenticationConfiguration, string> solutionRepository = null;

        /// <summary>
        /// Initializes the instance of the underlying Solution Configuration Repository using the specified type from configuration
        /// </summary>
        static SolutionConfigurationRepository()
        {
            // Enum.TryParse is case-sensitive here and also accepts numeric text, so "sqlserver"
            // fails and falls back to the registry, while "99" parses to an undefined value that
            // reaches the default branch.
            if (!Enum.TryParse<SolutionConfigurationRepositoryType>(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration.ApplicationSettings.SolutionRepositoryProvider, out SolutionConfigurationRepositoryType repoType))
            {
                repoType = SolutionConfigurationRepositoryType.ASBFrameworkRegistry;
            }

            switch (repoType)
            {
                case SolutionConfigurationRepositoryType.Custom:
                    solutionRepository = new CustomSolutionConfigurationRepository(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration.ApplicationSettings.SolutionRepositoryProviderConfiguration);
                    break;

                case SolutionConfigurationRepositoryType.SqlServer:
                    // If a chosen constructor throws, such as the SqlServer store on an empty
                    // setting, the type initializer fails and every later use of this class throws
                    // TypeInitializationException.
                    solutionRepository = new SqlServerSolutionConfigurationRepository(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration.ApplicationSettings.SolutionRepositoryProviderConfiguration);
                    break;

                case SolutionConfigurationRepositoryType.XmlFile:
                    solutionRepository = new XmlFileSolutionConfigurationRepository(SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration.ApplicationSettings.SolutionRepositoryProviderConfiguration);
                    break;

                // Explicit registry selection, failed parsing and undefined numeric values all end
                // up here.
                case SolutionConfigurationRepositoryType.ASBFrameworkRegistry:
                default:
                    solutionRepository = new ASBFrameworkRegistrySolutionConfigurationRepository();
                    break;

            }
        }

        #region [ ISolutionConfigurationRepository ]

        public static SystemAuthenticationConfiguration Default
        {
            get
            {
                return solutionRepository.Default;
            }
        }

        public static string DefaultKey
        {
            get
            {
                return solutionRepository.DefaultKey;
            }
        }

        public static IQueryable<SystemAuthenticationConfiguration> All
        {
            get
            {
                return solutionRepository.All;
            }
        }

        /// <summary>
        /// Lookup, Add, Update and Remove behaviour, including how null or unknown keys are
        /// handled, belongs entirely to the selected store.
        /// </summary>
        public static SystemAuthenticationConfiguration GetSpecific(string key)
        {
            return solutionRepository.GetSpecific(key);
        }

        public static ArchestrAResult Add(SystemAuthenticationConfiguration element)
        {
            return solutionRepository.Add(element);
        }

        public static ArchestrAResult Update(SystemAuthenticationConfiguration element)
        {
            return solutionRepository.Update(element);
        }

        public static ArchestrAResult Remove(string key)
        {
            return solutionRepository.Remove(key);
        }
        #endregion
    }
}
