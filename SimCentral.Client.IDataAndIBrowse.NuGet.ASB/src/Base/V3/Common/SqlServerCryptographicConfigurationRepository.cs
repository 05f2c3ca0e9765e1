/*
 * Stores the given connection string for a string-keyed CryptographicConfiguration repository;
 * unlike the sibling SQL Server constructors, it makes no null or empty check before assignment.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class SqlServerCryptographicConfigurationRepository : IRepository<CryptographicConfiguration, string>
    {
        #region [ Constructors/Destructors ]

        private SqlServerCryptographicConfigurationRepository()
        {
        }

        public SqlServerCryptographicConfigurationRepository(string connectionString)
        {
            connectionStringField = connectionString;
        }
        #endregion
    }
}
