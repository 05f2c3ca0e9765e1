/*
 * Holds the file location for a string-keyed DiscoveryConfiguration store and validates it up
 * front.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;
using System;
using System.IO;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class XmlFileDiscoveryConfigurationRepository : IRepository<DiscoveryConfiguration, string>
    {
        #region [ Data Members ]

        FileInfo repositoryFileInfoField;
        #endregion

        #region [ Constructors/Destructors ]

        private XmlFileDiscoveryConfigurationRepository()
        {
        }

        public XmlFileDiscoveryConfigurationRepository(string fileName)
        {
            // Null or empty names throw ArgumentNullException, and a name whose directory does not
            // exist throws ArgumentOutOfRangeException, so no default file is ever substituted.
            if(string.IsNullOrEmpty(fileName))
            {
                throw new ArgumentNullException("fileName");
            }

            // Relative names resolve against the current working directory.
            repositoryFileInfoField = new FileInfo(fileName);

            if(!repositoryFileInfoField.Directory.Exists)
            {
                throw new ArgumentOutOfRangeException("fileName");
            }
        }
        #endregion
    }
}
