using System.Collections.Generic;
using System.Xml.Linq;

namespace SimCentral.Server.Repository.Interfaces
{
    /// <summary>
    /// Where simulation templates are kept: the template documents, each by its id.
    /// </summary>
    public interface ISimulationTemplateRepository
    {
        /// <summary>The ids of all templates (each one for <see cref="Load"/>).</summary>
        IEnumerable<string> GetTemplateRepositoryIdList();

        XDocument Load(string id);
    }
}
