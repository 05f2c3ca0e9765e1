using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// Names shared by the repository's stored documents.
    /// </summary>
    public static class RepositoryConstants
    {
        /// <summary>The XML namespace of a simulation document's elements (Name, Creator, Created, ...).</summary>
        public static readonly XNamespace XmlNameSpace = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
    }
}
