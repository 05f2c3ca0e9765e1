/*
 * Stores the SQL Server connection string for SystemAuthenticationConfiguration entries;
 * SolutionConfigurationRepository builds this store when the SqlServer provider type is
 * configured.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using System;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class SqlServerSolutionConfigurationRepository : IRepository<SystemAuthenticationConfiguration, string>
    {
        #region [ Constructors/Destructors ]
        private SqlServerSolutionConfigurationRepository()
        {
        }

        public SqlServerSolutionConfigurationRepository(string repositoryConfiguration)
        {
            // An empty provider configuration throws here, and the exception surfaces through the
            // facade's static constructor.
            if(string.IsNullOrEmpty(repositoryConfiguration))
            {
                throw new ArgumentNullException(nameof(repositoryConfiguration));
            }
            connectionStringField = repositoryConfiguration;
        }
        #endregion
    }
}
