/*
 * Keeps a SQL Server connection string for a string-keyed DiscoveryConfiguration repository, set
 * only through the public constructor.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class SqlServerDiscoveryConfigurationRepository : IRepository<DiscoveryConfiguration, string>
    {
        #region [ Data Members ]
        string connectionStringField = string.Empty;
        #endregion

        #region [ Constructors/Destructors ]

        private SqlServerDiscoveryConfigurationRepository()
        {
        }

        public SqlServerDiscoveryConfigurationRepository(string connectionString)
        {
            // Empty as well as null input throws ArgumentNullException, so connectionStringField
            // holds a non-empty value after public construction.
            if (string.IsNullOrEmpty(connectionString))
            {
                throw new ArgumentNullException("connectionString");
            }

            connectionStringField = connectionString;
        }
        #endregion
    }
}
