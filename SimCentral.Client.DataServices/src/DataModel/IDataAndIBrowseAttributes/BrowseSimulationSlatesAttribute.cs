/*
 * Handles slate entities reported under a simulation and manages one browse monitor per slate. Add
 * and remove go to the shared slate helpers, and updates are ignored here. SetupMonitor builds a
 * filter from the slate's owner and name and creates a Monitor, which it stores on the slate. It
 * routes the monitor's entity changes to the slates handler given to the constructor, then starts
 * the monitor. UnregisterMonitor disposes the stored monitor and clears it. The "StrictMonitor"
 * experimental flag turns a duplicate setup, or unregistering a slate with no monitor, into
 * ArgumentException.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using Interfaces;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    using Ixvoto.Utilities.Logging;
    using static Ixvoto.Utilities.Logging.LogUtilities;
    using Filter = IDataAndIBrowse.Wrapper.Browsing.Filter;
    using IDataAndIBrowse.Wrapper.Browsing;
    using IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using Ixvoto.Utilities.DependencyContainer;
    using System;
    using System.Diagnostics.CodeAnalysis;

    internal class BrowseSimulationSlatesAttribute : IBrowseSimulationSlatesAttribute
    {
        private readonly IBrowseSlatesAttributes slateAttributes;

        /// <summary>
        /// Looked up through the global service provider on first access and cached afterwards, so
        /// the container must be able to supply IExperimentalFeatures by the first setup or
        /// unregister.
        /// </summary>
        internal readonly Lazy<bool> StrictMonitorIsOn = new Lazy<bool>(() => ServiceProvider.Instance.GetService<IExperimentalFeatures>().IsExperimentalFeatureOn("StrictMonitor"));

        public BrowseSimulationSlatesAttribute(IBrowseSlatesAttributes slateAttributes)
        {
            this.slateAttributes = slateAttributes;
        }

        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            BrowseCommonSlatesMethods.AddOrUpdateObject(parent, entityParser);
        }

        /// <summary>
        /// Does nothing; changes to a slate's contents reach slateAttributes through the monitor
        /// that SetupMonitor attaches.
        /// </summary>
        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
        }

        public void RemoveObject(ISimulation simulation, EntityParser entityParser)
        {
            BrowseCommonSlatesMethods.RemoveObject(simulation, entityParser);
        }

        [SuppressMessage("Microsoft.Performance", "CA1801:Needed to match monitor interface", Justification = "needed by implemented interface")]
        public void SetupMonitor(IUomSlate slate, IBrowseMonitors type)
        {
            // A null slate is ignored, whatever the strict flag says.
            if (slate != null)
            {
                // Without strict mode, setting up a slate that already has a monitor replaces the
                // stored reference with the new monitor.
                if (StrictMonitorIsOn.Value && slate.Monitor != null)
                {
                    throw new ArgumentException("slate got a monitor already registered", nameof(slate));
                }

                // The slate's Owner is passed as the simulation name when the filter is built.
                IInternalMonitor monitor = LoadSlateWithIBrowse(slate.Owner, type, -1, slate.Name);

                // Stored before Start so that UnregisterMonitor can later find and dispose this
                // monitor.
                slate.Monitor = monitor;
                // Subscribed before Start; the lambda carries this slate so the shared handler
                // knows which slate to update.
                monitor.Entities.CollectionChanged += (_, e) => this.slateAttributes.EntitiesCollectionChanged(type, slate, e);

                monitor.Start(slate.Name, null);
            }
        }

        [SuppressMessage("Microsoft.Performance", "CA1801:Needed to match monitor interface", Justification = "needed by implemented interface")]
        public void UnregisterMonitor(IUomSlate slate, IBrowseMonitors type)
        {
            // Clearing the reference after Dispose lets a later SetupMonitor pass the strict
            // duplicate check.
            if (slate.Monitor != null)
            {
                slate.Monitor.Dispose();
                slate.Monitor = null;
            }
            else if (StrictMonitorIsOn.Value)
            {
                throw new ArgumentException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "slate {0} has no monitor registered", slate.Name), nameof(slate));
            }
        }

        private static IInternalMonitor LoadSlateWithIBrowse(string simName, IBrowseMonitors datatype, long modelKey, string elementName)
        {
            IBrowseHierarchiesProxyWrapper proxyWrapper = ServerFactory.ClientDataAccess.IBrowseClient;
            Filter.Filter filter = BrowseItemAttributes.BuildIBrowseFilter(simName, datatype, modelKey, elementName);

            // Each monitor gets a new Guid, so repeated setups on the same slate produce distinct
            // monitors.
            return new Monitor(proxyWrapper, filter, Guid.NewGuid(), null);
        }

    }
}
