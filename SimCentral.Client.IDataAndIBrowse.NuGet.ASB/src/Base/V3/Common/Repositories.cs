using System;
using System.Linq;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    // The members of the file and SQL Server repositories that complete their other halves.

    public partial class XmlFileConnectionRepository
    {
        /// <summary>
        /// Connections have no default one.
        /// </summary>
        public Connection Default
        {
            get { return null; }
        }

        public Guid DefaultKey
        {
            get { return Guid.Empty; }
        }

        public ArchestrAResult Update(Connection element)
        {
            return this.Add(element);
        }
    }

    public partial class XmlFileCryptographicConfigurationRepository
    {
        private KeyedStore<CryptographicConfiguration, string> Store
        {
            get { return new KeyedStore<CryptographicConfiguration, string>(() => this.All.ToList(), list => ProtectedXmlFile.Save(this.cacheInfoField, list), c => c.SolutionName); }
        }

        public CryptographicConfiguration Default { get { return this.Store.Default; } }

        public string DefaultKey { get { return this.Store.DefaultKey; } }

        public CryptographicConfiguration GetSpecific(string key) { return this.Store.GetSpecific(key); }

        public ArchestrAResult Add(CryptographicConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Update(CryptographicConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Remove(string key) { return this.Store.Remove(key); }
    }

    public partial class XmlFileSolutionConfigurationRepository
    {
        private System.IO.FileInfo fileField;

        private KeyedStore<SystemAuthenticationConfiguration, string> Store
        {
            get { return new KeyedStore<SystemAuthenticationConfiguration, string>(() => ProtectedXmlFile.Load<SystemAuthenticationConfiguration>(this.fileField), list => ProtectedXmlFile.Save(this.fileField, list), c => c.SolutionName); }
        }

        public IQueryable<SystemAuthenticationConfiguration> All { get { return this.Store.All; } }

        public SystemAuthenticationConfiguration Default { get { return this.Store.Default; } }

        public string DefaultKey { get { return this.Store.DefaultKey; } }

        public SystemAuthenticationConfiguration GetSpecific(string key) { return this.Store.GetSpecific(key); }

        public ArchestrAResult Add(SystemAuthenticationConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Update(SystemAuthenticationConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Remove(string key) { return this.Store.Remove(key); }
    }

    public partial class XmlFileDiscoveryConfigurationRepository
    {
        private KeyedStore<DiscoveryConfiguration, string> Store
        {
            get { return new KeyedStore<DiscoveryConfiguration, string>(() => ProtectedXmlFile.Load<DiscoveryConfiguration>(this.repositoryFileInfoField), list => ProtectedXmlFile.Save(this.repositoryFileInfoField, list), c => c.SolutionName); }
        }

        public IQueryable<DiscoveryConfiguration> All { get { return this.Store.All; } }

        public DiscoveryConfiguration Default { get { return this.Store.Default; } }

        public string DefaultKey { get { return this.Store.DefaultKey; } }

        public DiscoveryConfiguration GetSpecific(string key) { return this.Store.GetSpecific(key); }

        public ArchestrAResult Add(DiscoveryConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Update(DiscoveryConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Remove(string key) { return this.Store.Remove(key); }
    }

    /// <summary>
    /// Table [Connections].
    /// </summary>
    public partial class SqlServerConnectionRepository
    {
        private KeyedStore<Connection, Guid> Store
        {
            get { return new KeyedStore<Connection, Guid>(() => SqlServerTable.Load<Connection>(this.connectionString, "Connections"), list => SqlServerTable.Save(this.connectionString, "Connections", list, c => c.Id), c => c.Id); }
        }

        public IQueryable<Connection> All { get { return this.Store.All; } }

        public Connection Default { get { return null; } }

        public Guid DefaultKey { get { return Guid.Empty; } }

        public Connection GetSpecific(Guid key) { return this.Store.GetSpecific(key); }

        public ArchestrAResult Add(Connection element) { return this.Store.Add(element); }

        public ArchestrAResult Update(Connection element) { return this.Store.Add(element); }

        public ArchestrAResult Remove(Guid key) { return this.Store.Remove(key); }
    }

    /// <summary>
    /// Table [CryptographicConfigurations].
    /// </summary>
    public partial class SqlServerCryptographicConfigurationRepository
    {
        private string connectionStringField;

        private KeyedStore<CryptographicConfiguration, string> Store
        {
            get { return new KeyedStore<CryptographicConfiguration, string>(() => SqlServerTable.Load<CryptographicConfiguration>(this.connectionStringField, "CryptographicConfigurations"), list => SqlServerTable.Save(this.connectionStringField, "CryptographicConfigurations", list, c => c.SolutionName), c => c.SolutionName); }
        }

        public IQueryable<CryptographicConfiguration> All { get { return this.Store.All; } }

        public CryptographicConfiguration Default { get { return this.Store.Default; } }

        public string DefaultKey { get { return this.Store.DefaultKey; } }

        public CryptographicConfiguration GetSpecific(string key) { return this.Store.GetSpecific(key); }

        public ArchestrAResult Add(CryptographicConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Update(CryptographicConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Remove(string key) { return this.Store.Remove(key); }
    }

    /// <summary>
    /// Table [SolutionConfigurations].
    /// </summary>
    public partial class SqlServerSolutionConfigurationRepository
    {
        private string connectionStringField;

        private KeyedStore<SystemAuthenticationConfiguration, string> Store
        {
            get { return new KeyedStore<SystemAuthenticationConfiguration, string>(() => SqlServerTable.Load<SystemAuthenticationConfiguration>(this.connectionStringField, "SolutionConfigurations"), list => SqlServerTable.Save(this.connectionStringField, "SolutionConfigurations", list, c => c.SolutionName), c => c.SolutionName); }
        }

        public IQueryable<SystemAuthenticationConfiguration> All { get { return this.Store.All; } }

        public SystemAuthenticationConfiguration Default { get { return this.Store.Default; } }

        public string DefaultKey { get { return this.Store.DefaultKey; } }

        public SystemAuthenticationConfiguration GetSpecific(string key) { return this.Store.GetSpecific(key); }

        public ArchestrAResult Add(SystemAuthenticationConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Update(SystemAuthenticationConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Remove(string key) { return this.Store.Remove(key); }
    }

    /// <summary>
    /// Table [DiscoveryConfigurations].
    /// </summary>
    public partial class SqlServerDiscoveryConfigurationRepository
    {
        private KeyedStore<DiscoveryConfiguration, string> Store
        {
            get { return new KeyedStore<DiscoveryConfiguration, string>(() => SqlServerTable.Load<DiscoveryConfiguration>(this.connectionStringField, "DiscoveryConfigurations"), list => SqlServerTable.Save(this.connectionStringField, "DiscoveryConfigurations", list, c => c.SolutionName), c => c.SolutionName); }
        }

        public IQueryable<DiscoveryConfiguration> All { get { return this.Store.All; } }

        public DiscoveryConfiguration Default { get { return this.Store.Default; } }

        public string DefaultKey { get { return this.Store.DefaultKey; } }

        public DiscoveryConfiguration GetSpecific(string key) { return this.Store.GetSpecific(key); }

        public ArchestrAResult Add(DiscoveryConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Update(DiscoveryConfiguration element) { return this.Store.Add(element); }

        public ArchestrAResult Remove(string key) { return this.Store.Remove(key); }
    }
}
