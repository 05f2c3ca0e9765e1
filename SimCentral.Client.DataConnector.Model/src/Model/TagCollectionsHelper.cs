/*
 * Extension helpers around simulation tag collections: one lazily attaches a single
 * ISimulationTagCollections to each simulation, and the others start and stop server monitoring of
 * a tag collection. The setup, unsubscribe and scoped forms all pass the same flag combination,
 * covering both children and properties.
 */
namespace SimCentral.Client.DataConnector.Model.Model
{
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.IBrowse;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

    public static class TagCollectionsAddInHelper
    {
        public static ISimulationTagCollections GetSimulationTagCollections(this ISimulation _this)
        {
            // Reuses the instance already stored on the simulation; the implementation is exported
            // as NonShared, so each GetInstance call could build a separate object, and caching
            // keeps one per simulation.
            ISimulationTagCollections simTagCollections = _this.GetExtension<ISimulationTagCollections>();
            if (simTagCollections == null)
            {
                // The simulation is passed as the context for the new instance, which is then
                // stored as an extension so later calls find it in the lookup above.
                simTagCollections = ServiceProvider.Instance.GetInstance<ISimulationTagCollections, ISimulation>(_this);
                _this.AddExtension(simTagCollections);
            }

            return simTagCollections;
        }
    }

    public static class TagCollectionExtensions
    {
        public static void SetupMonitorForTagMapping(this IMonitoringService monitoringService, ITagCollection tagCollection)
        {
            monitoringService.GenericSetupMonitorForObject<ITagCollection>(tagCollection, IBrowseMonitors.MonitorChildren | IBrowseMonitors.MonitorProperties);
        }

        public static void UnsubscribeMonitorForTagMapping(this IMonitoringService monitoringService, ITagCollection tagCollection)
        {
            // Uses the same flags as the setup method, children and properties together.
            monitoringService.GenericUnsubscribeMonitorForObject<ITagCollection>(tagCollection, IBrowseMonitors.MonitorChildren | IBrowseMonitors.MonitorProperties);
        }
    }

    public class ScopedTagCollectionMonitoring : ScopedMonitoring<ITagCollection>
    {
        /// <summary>
        /// Passes the same flags as the extension methods, so scoped monitoring watches what
        /// SetupMonitorForTagMapping watches.
        /// </summary>
        public ScopedTagCollectionMonitoring(IMonitoringService monitoringService, ITagCollection tagCollection) : base(monitoringService, tagCollection, IBrowseMonitors.MonitorChildren | IBrowseMonitors.MonitorProperties)
        {

        }
    }
}
