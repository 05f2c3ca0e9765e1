/*
 * Stores the target file for SystemAuthenticationConfiguration entries as a FileInfo and makes no
 * path checks. A null or empty name therefore fails inside FileInfo and, through the facade, fails
 * its type initializer.
 */
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Contracts;

namespace SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V3.Common
{
    public partial class XmlFileSolutionConfigurationRepository : IRepository<SystemAuthenticationConfiguration, string>
    {
        #region [ Constructors/Destructors ]

        private XmlFileSolutionConfigurationRepository()
        {
        }

        public XmlFileSolutionConfigurationRepository(string fileName)
        {
            fileField = new System.IO.FileInfo(fileName);
        }
        #endregion
    }
}
