/*
 * Holds the SQL Server connection string for a Guid-keyed Connection repository.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class SqlServerConnectionRepository : IRepository<Connection, Guid>
    {
        #region [ Data Members ]
        string connectionString = string.Empty;
        #endregion

        #region [ Constructors/Destructors ]
        private SqlServerConnectionRepository()
        {
        }

        public SqlServerConnectionRepository(string configuration)
        {
            // Null and empty strings are both rejected, so a publicly constructed instance never
            // keeps the empty default in connectionString.
            if (string.IsNullOrEmpty(configuration))
            {
                throw new ArgumentNullException("configuration");
            }

            connectionString = configuration;
        }
        #endregion
    }
}
