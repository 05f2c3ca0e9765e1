/*
 * Declares the simulation-level handler, which combines collection-change handling with typed
 * monitor setup for simulations. It attaches internal monitors to a simulation by type. It also
 * exposes separate handlers for simulation properties, slates, simulation slates, history and the
 * connection model.
 */
using Ixvoto.Utilities.IBrowse;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    internal interface IBrowseSimulationAttributes : IBrowseCollectionAttributes<ISimulation>, IBrowseMonitorCollection<ISimulation>
    {
        void AttachIBrowseMonitor(ISimulation simulation, IInternalMonitor monitor, IBrowseMonitors type);

        IBrowseSimulationPropertiesAttributes SimulationProperties { get; }

        IBrowseSlatesAttributes SlatesProperties { get; }

        IBrowseSimulationSlatesAttribute SimulationSlatesProperties { get; }

        IBrowseHistoryAttributes SimulationHistoryProperties { get; }

        IBrowseConnectionModelAttributes SimulationConnectionModelProperties { get; }
    }
}
