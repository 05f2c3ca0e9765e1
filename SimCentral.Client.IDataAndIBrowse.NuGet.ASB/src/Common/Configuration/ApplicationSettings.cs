using System;
using System.Configuration;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Common.Configuration
{
    /// <summary>
    /// The consumer settings, read from the appSettings of the hosting program; a key that is not
    /// set there takes the default given here.
    /// </summary>
    public static class ApplicationSettings
    {
        /// <summary>
        /// How long a connection lives before it has to be renewed (appSettings "ASB.DefaultConnectionLifetime").
        /// </summary>
        public static TimeSpan DefaultConnectionLifetime
        {
            get { return ReadTimeSpan("ASB.DefaultConnectionLifetime", TimeSpan.FromHours(1)); }
        }

        /// <summary>
        /// How long before the end of its lifetime a connection is renewed (appSettings "ASB.RenewBuffer").
        /// </summary>
        public static TimeSpan RenewBuffer
        {
            get { return ReadTimeSpan("ASB.RenewBuffer", TimeSpan.FromMinutes(5)); }
        }

        /// <summary>
        /// A SolutionConfigurationRepositoryType name (appSettings "ASB.SolutionRepositoryProvider").
        /// </summary>
        public static string SolutionRepositoryProvider
        {
            get { return Read("ASB.SolutionRepositoryProvider", "ASBFrameworkRegistry"); }
        }

        public static string SolutionRepositoryProviderConfiguration
        {
            get { return Read("ASB.SolutionRepositoryProviderConfiguration", string.Empty); }
        }

        /// <summary>
        /// A ConnectionRepositoryProviderType name (appSettings "ASB.ConnectionRepositoryProvider").
        /// </summary>
        public static string ConnectionRepositoryProvider
        {
            get { return Read("ASB.ConnectionRepositoryProvider", "InMemory"); }
        }

        public static string ConnectionRepositoryProviderConfiguration
        {
            get { return Read("ASB.ConnectionRepositoryProviderConfiguration", string.Empty); }
        }

        /// <summary>
        /// A CryptographicConfigurationRepositoryType name (appSettings "ASB.CryptographicConfigurationProvider").
        /// </summary>
        public static string CryptographicConfigurationProvider
        {
            get { return Read("ASB.CryptographicConfigurationProvider", "ASBFrameworkRegistry"); }
        }

        public static string CryptographicConfigurationProviderConfiguration
        {
            get { return Read("ASB.CryptographicConfigurationProviderConfiguration", string.Empty); }
        }

        private static string Read(string key, string defaultValue)
        {
            string value = ConfigurationManager.AppSettings[key];
            return string.IsNullOrEmpty(value) ? defaultValue : value;
        }

        private static TimeSpan ReadTimeSpan(string key, TimeSpan defaultValue)
        {
            TimeSpan value;
            return TimeSpan.TryParse(Read(key, string.Empty), out value) ? value : defaultValue;
        }
    }
}
