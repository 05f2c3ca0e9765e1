/*
 * Gives static access to CryptographicConfig records by forwarding each member to the Provider
 * property. The first time the class is touched, the static constructor fills Provider with a
 * CryptographicConfigProvider configured from ApplicationSettings. That happens even when code
 * then replaces Provider, and any load failure is rethrown as a TypeInitializationException.
 */
using System.Linq;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    public static class CryptographicConfigRepository
    {
        static CryptographicConfigRepository()
        {
            Provider = new CryptographicConfigProvider();
        }

        /// <summary>
        /// Replacing this changes the target of every static member.
        /// </summary>
        public static IRepository<CryptographicConfig, string> Provider { get; set; }

        public static CryptographicConfig Default
        {
            get { return Provider.Default; }
        }

        public static string DefaultKey
        {
            get { return Provider.DefaultKey; }
        }

        public static IQueryable<CryptographicConfig> All
        {
            get { return Provider.All; }
        }

        public static CryptographicConfig GetSpecific(string key)
        {
            return Provider.GetSpecific(key);
        }

        public static bool Add(CryptographicConfig element)
        {
            return Provider.Add(element);
        }

        public static bool Update(CryptographicConfig element)
        {
            return Provider.Update(element);
        }

        public static bool Remove(string key)
        {
            return Provider.Remove(key);
        }
    }
}
