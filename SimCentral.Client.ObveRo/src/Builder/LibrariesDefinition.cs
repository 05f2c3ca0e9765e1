using System;
using System.Collections.Generic;

namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// The variable mappings of each library (<see cref="LibraryDefinition"/>), made once per library name.
    /// </summary>
    public class LibrariesDefinition
    {
        private readonly Dictionary<string, LibraryDefinition> libraries = new Dictionary<string, LibraryDefinition>(StringComparer.OrdinalIgnoreCase);

        public LibraryDefinition GetInfo(string library)
        {
            if (!libraries.TryGetValue(library, out var definition))
            {
                libraries[library] = definition = new LibraryDefinition(library);
            }

            return definition;
        }
    }

    /// <summary>
    /// A summary of the streams of a simulation's snapshot.
    /// </summary>
    public interface ISimulationStreamSummary
    {
        IReadOnlyDictionary<string, StreamSummary> AllStreamsSummary { get; }

        IList<ConnectorInstanceInfo> connectionModelList { get; set; }

        void GenerateStreamSummary();
    }
}
