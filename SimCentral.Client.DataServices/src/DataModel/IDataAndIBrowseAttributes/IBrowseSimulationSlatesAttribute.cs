/*
 * Combines type attributes for ISimulation with a monitor collection of IUomSlate, and adds
 * monitor setup and unregistration for a single slate and monitor type.
 */
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using System.Diagnostics.CodeAnalysis;
using System;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface IBrowseSimulationSlatesAttribute : IBrowseTypeAttributes<ISimulation>, IBrowseMonitorCollection<IUomSlate>
    {

        void SetupMonitor(IUomSlate slate, IBrowseMonitors type);

        /// <summary>
        /// Takes the same slate and monitor type as SetupMonitor.
        /// </summary>
        void UnregisterMonitor(IUomSlate slate, IBrowseMonitors type);
    }
}
