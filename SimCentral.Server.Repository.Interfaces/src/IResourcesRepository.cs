using System.Collections.Generic;
using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// The server's resource data (variable types, ...) from the repository.
    /// </summary>
    public interface IResourcesRepository
    {
        /// <summary>The variable type elements, or null when the store has none.</summary>
        IList<XElement> LoadVariableTypes();
    }
}
