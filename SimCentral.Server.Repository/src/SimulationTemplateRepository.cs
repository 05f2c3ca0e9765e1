/*
 * Lists and loads the XML templates kept in the directory that the injected repository environment
 * names. The list call returns the file names of that directory's "*.xml" files, and Load parses
 * the file with the given name, so a name from the list is what Load takes back.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.Repository.Interfaces;

namespace SimCentral.Server.Repository
{
    /// <summary>
    /// The simulation templates: each "*.xml" file of the repository's SimulationTemplates folder, its id the file name.
    /// </summary>
    [Export(typeof(ISimulationTemplateRepository))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SimulationTemplateRepository : ISimulationTemplateRepository
    {
        private readonly IRepositoryEnvironment environment;

        [ImportingConstructor]
        public SimulationTemplateRepository(IRepositoryEnvironment environment)
        {
            this.environment = environment;
        }

        public IEnumerable<string> GetTemplateRepositoryIdList()
        {
            var folder = environment.SimulationTemplateDirectory;
            // A missing directory gives an empty list, not an exception, and names are sorted with
            // the default string comparer, so the order does not depend on the file system.
            return Directory.Exists(folder) ? Directory.GetFiles(folder, "*.xml").Select(Path.GetFileName).OrderBy(n => n).ToList() : new List<string>();
        }

        public XDocument Load(string id) => XDocument.Load(Path.Combine(environment.SimulationTemplateDirectory, id));
    }
}
