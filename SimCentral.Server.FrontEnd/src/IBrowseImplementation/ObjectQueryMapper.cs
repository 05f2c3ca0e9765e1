using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    /// <summary>
    /// The class defines a model data structure for use with IBrowse.
    /// </summary>
    [Export(typeof(IObjectQueryMapper))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ObjectQueryMapper : IObjectQueryMapper
    {
        /// <summary>
        /// This Dictionary maps the Structure enum value to a Func, which defines how to get the list of IModelBase
        /// instances for a model submodel, based on the specific Structure.
        /// </summary>
        private readonly Dictionary<Structure, List<Func<IModelBase, IEnumerable<IModelBase>>>> modelQueryMap = new Dictionary<Structure, List<Func<IModelBase, IEnumerable<IModelBase>>>>();

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectQueryMapper"/> class.
        /// </summary>
        public ObjectQueryMapper()
        {
            // Each structure gets its own list so the indexer never misses a key for these three
            // values; any other Structure value throws on lookup.
            this.modelQueryMap[Structure.Default] = new List<Func<IModelBase, IEnumerable<IModelBase>>>();
            this.modelQueryMap[Structure.Reduced] = new List<Func<IModelBase, IEnumerable<IModelBase>>>();
            this.modelQueryMap[Structure.ChangedSpecs] = new List<Func<IModelBase, IEnumerable<IModelBase>>>();

            // All three model structure (feature) types need to know how to query a Structure.Default Model
            this.modelQueryMap[Structure.Default].Add(m => m.GetAllSubmodels());
            this.modelQueryMap[Structure.Default].Add(m => m.GetPorts());
            this.modelQueryMap[Structure.Default].Add(m => m.GetConnectors());

            // Reduced structures query submodels only, leaving out ports and connectors.
            this.modelQueryMap[Structure.Reduced].Add(m => m.GetAllSubmodels());

            // ChangedSpecs adds ports but not connectors.
            this.modelQueryMap[Structure.ChangedSpecs].Add(m => m.GetAllSubmodels());
            this.modelQueryMap[Structure.ChangedSpecs].Add(m => m.GetPorts());
        }

        /// <summary>
        /// Provides way to get a map of the relationships for a specific Structure.
        /// </summary>
        /// <param name="structure">The SImCentral <see cref="Structure"/> enum value.</param>
        /// <returns>List of model data structures.</returns>
        public IReadOnlyList<Func<IModelBase, IEnumerable<IModelBase>>> this[Structure structure]
        {
            // The list is handed out as read-only, but the dictionary's own list is returned, so
            // it is shared by every caller of this shared part.
            get { return this.modelQueryMap[structure]; }
        }
    }
}
