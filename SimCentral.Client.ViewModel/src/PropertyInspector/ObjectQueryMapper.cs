/*
 * Maps a Structure value to an ordered list of functions, each selecting child models from a
 * parent model. The constructor fills one list for each of three structures, and the indexer hands
 * back that stored list itself, so a caller that edits it changes the shared map. Default walks
 * submodels, ports and connectors.
 */
namespace SimCentral.Client.ViewModel.PropertyInspector
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// Holds mapping items for Single Structure Map.
    /// </summary>
    public class ObjectQueryMapper
    {
        /// <summary>
        /// Only the three keys filled in the constructor exist.
        /// </summary>
        private readonly Dictionary<Structure, List<System.Func<IModel, IEnumerable<IModel>>>> modelQueryMap =
            new Dictionary<Structure, List<System.Func<IModel, IEnumerable<IModel>>>>();

        private readonly System.Func<IModel, IEnumerable<IModel>> modelMapper = (m) => m.Submodels;

        private readonly System.Func<IModel, IEnumerable<IModel>> portMapper = (m) => m.PortInstances;

        private readonly System.Func<IModel, IEnumerable<IModel>> connectorMapper = (m) => m.Connectors;

        /// <summary>
        /// Connectors that are not IConnectionModel are skipped, and each remaining one yields its
        /// ReferencedModel instead of itself.
        /// </summary>
        private readonly System.Func<IModel, IEnumerable<IModel>> hiddenModelMapper =
            (m) => m.Connectors.OfType<IConnectionModel>().Select(c => c.ReferencedModel);

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectQueryMapper" /> class.
        /// </summary>
        public ObjectQueryMapper()
        {
            // Each list must exist before the Add calls below, which index the dictionary
            // directly.
            this.modelQueryMap[Structure.Default] = new List<System.Func<IModel, IEnumerable<IModel>>>();
            this.modelQueryMap[Structure.Reduced] = new List<System.Func<IModel, IEnumerable<IModel>>>();
            this.modelQueryMap[Structure.ChangedSpecs] = new List<System.Func<IModel, IEnumerable<IModel>>>();

            // The order of these adds is the order in which callers receive the queries.
            this.modelQueryMap[Structure.Default].Add(this.modelMapper);
            this.modelQueryMap[Structure.Default].Add(this.portMapper);
            this.modelQueryMap[Structure.Default].Add(this.connectorMapper);

            // Reduced and changed-spec views keep ports but swap connectors for their referenced models.
            this.modelQueryMap[Structure.Reduced].Add(this.modelMapper);
            this.modelQueryMap[Structure.Reduced].Add(this.portMapper);
            this.modelQueryMap[Structure.Reduced].Add(this.hiddenModelMapper);

            // ChangedSpecs gets the same delegate instances as Reduced, in the same order.
            this.modelQueryMap[Structure.ChangedSpecs].Add(this.modelMapper);
            this.modelQueryMap[Structure.ChangedSpecs].Add(this.portMapper);
            this.modelQueryMap[Structure.ChangedSpecs].Add(this.hiddenModelMapper);
        }

        /// <summary>
        /// Gets the indexed property.
        /// </summary>
        /// <param name="structure">Structure of the Model.</param>
        /// <returns>Map queries as a Collection.</returns> 
        public List<System.Func<IModel, IEnumerable<IModel>>> this[Structure structure]
        {
            get
            {
                // A Structure outside the three registered keys makes the dictionary indexer throw
                // KeyNotFoundException.
                return this.modelQueryMap[structure];
            }
        }
    }
}
