/*
 * Holds one simulation's optimization sets, asks the server to create new ones, and raises change
 * notification for IsOptimizationSetRunning when the collection changes or a set's RunState
 * changes. The constructor subscribes to the collection. Each added set gets a PropertyChanged
 * handler, which removal detaches. With stores the simulation and must come before
 * CreateOptimizationSet.
 */
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Collections.Specialized;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    [Export(typeof(ISimulationOptimizationSets))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class SimulationOptimizationSets : NotificationObject, ISimulationOptimizationSets
    {
        private readonly IClientDataAccess clientDataAccess;

        private ISimulation simulation;

        private readonly SimObjectCollection<IOptimizationSet> optimizationSets = new SimObjectCollection<IOptimizationSet>();

        [ImportingConstructor]
        public SimulationOptimizationSets(IClientDataAccess clientDataAccess)
        {
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            this.clientDataAccess = clientDataAccess;
            OptimizationSets.CollectionChanged += OptimizationSetsCollectionChanged;
        }

        /// <summary>
        /// Add attaches the per-set handler and Remove detaches it, while the running flag is
        /// announced again on every collection change, whatever the action.
        /// </summary>
        private void OptimizationSetsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (IOptimizationSet set in e.NewItems)
                    set.PropertyChanged += OptimizationSetPropertyChanged;
            }

            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                foreach (IOptimizationSet set in e.OldItems)
                    set.PropertyChanged -= OptimizationSetPropertyChanged;
            }

            OnPropertyChanged(nameof(IsOptimizationSetRunning));
        }

        /// <summary>
        /// Other property changes on a set are ignored, since only RunState feeds
        /// IsOptimizationSetRunning.
        /// </summary>
        private void OptimizationSetPropertyChanged(object senbder, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(IOptimizationSet.RunState))
            {
                OnPropertyChanged(nameof(IsOptimizationSetRunning));
            }
        }

        public SimObjectCollection<IOptimizationSet> OptimizationSets => optimizationSets;

        public Task<bool> CreateOptimizationSet() => simulation.RequestCreateChildEntity(clientDataAccess, "OptimizationSet");

        #region export extended methods
        public ISimulationOptimizationSets With(ISimulation context)
        {
            simulation = context;

            return this;
        }
        #endregion export extended methods

        /// <summary>
        /// True when any set is Running; an empty collection gives false. The value is computed on
        /// each read, so bindings learn when to read it again only from the notifications raised by
        /// the two handlers above.
        /// </summary>
        public bool IsOptimizationSetRunning =>
            OptimizationSets.Any(a => a.RunState == OptimizationSet.OptimizationSetRunState.Running);
    }
}
