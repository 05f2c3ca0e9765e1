/*
 * Static facade for DiscoveryConfig records, in which each member forwards to Provider. On first
 * access, the static constructor builds a DiscoveryConfigProvider from ApplicationSettings, so the
 * configured assembly is loaded even if Provider is later reassigned.
 */
using System.Linq;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    public static class DiscoveryConfigRepository
    {
        static DiscoveryConfigRepository()
        {
            // An exception here is rethrown as a TypeInitializationException, and the class stays
            // unusable for the rest of the application domain.
            Provider = new DiscoveryConfigProvider();
        }

        public static IRepository<DiscoveryConfig, string> Provider { get; set; }

        public static DiscoveryConfig Default
        {
            get { return Provider.Default; }
        }

        public static string DefaultKey
        {
            get { return Provider.DefaultKey; }
        }

        public static IQueryable<DiscoveryConfig> All
        {
            get { return Provider.All; }
        }

        public static DiscoveryConfig GetSpecific(string key)
        {
            return Provider.GetSpecific(key);
        }

        public static bool Add(DiscoveryConfig element)
        {
            return Provider.Add(element);
        }

        public static bool Update(DiscoveryConfig element)
        {
            return Provider.Update(element);
        }

        public static bool Remove(string key)
        {
            return Provider.Remove(key);
        }
    }
}
