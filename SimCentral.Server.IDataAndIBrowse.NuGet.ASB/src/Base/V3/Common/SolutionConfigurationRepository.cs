using System.Collections.Concurrent;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;

namespace SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Common
{
    /// <summary>
    /// The system authentication configuration of each solution: the shared secret a connection of
    /// that solution signs with. A solution that has none configured uses the default one, whose
    /// shared secret is empty.
    /// </summary>
    public static class SolutionConfigurationRepository
    {
        private static readonly ConcurrentDictionary<string, SystemAuthenticationConfiguration> Configurations = new ConcurrentDictionary<string, SystemAuthenticationConfiguration>();

        public static string DefaultKey
        {
            get { return string.Empty; }
        }

        public static SystemAuthenticationConfiguration Default
        {
            get { return GetSpecific(DefaultKey); }
        }

        public static SystemAuthenticationConfiguration GetSpecific(string key)
        {
            return Configurations.GetOrAdd(key ?? DefaultKey, name => new SystemAuthenticationConfiguration { SolutionName = name, SharedSecret = string.Empty });
        }
    }
}
