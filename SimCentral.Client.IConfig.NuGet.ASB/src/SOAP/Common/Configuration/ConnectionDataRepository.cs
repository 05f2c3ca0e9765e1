/*
 * Exposes the ConnectionData repository as static members, each of which forwards to one
 * replaceable Provider. On first use of the class, the static constructor builds a
 * ConnectionDataProvider from ApplicationSettings, before any assignment to Provider can take
 * effect. A failure there surfaces as a TypeInitializationException.
 */
using System;
using System.Linq;

namespace SimCentral.Client.IConfig.NuGet.ASB.SOAP.Common.Configuration
{
    public static class ConnectionDataRepository
    {
        static ConnectionDataRepository()
        {
            Provider = new ConnectionDataProvider();
        }

        /// <summary>
        /// Assigning another IRepository here redirects every static member below.
        /// </summary>
        public static IRepository<ConnectionData, Guid> Provider { get; set; }

        public static ConnectionData Default
        {
            get { return Provider.Default; }
        }

        public static Guid DefaultKey
        {
            get { return Provider.DefaultKey; }
        }

        public static IQueryable<ConnectionData> All
        {
            get { return Provider.All; }
        }

        public static ConnectionData GetSpecific(Guid key)
        {
            return Provider.GetSpecific(key);
        }

        public static bool Add(ConnectionData element)
        {
            return Provider.Add(element);
        }

        public static bool Update(ConnectionData element)
        {
            return Provider.Update(element);
        }

        public static bool Remove(Guid key)
        {
            return Provider.Remove(key);
        }
    }
} 
