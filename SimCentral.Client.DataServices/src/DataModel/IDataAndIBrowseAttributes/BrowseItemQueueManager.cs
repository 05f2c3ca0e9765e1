/*
 * Finishes the bookkeeping after a browse monitor's entity collection has changed. It looks up the
 * model's primary or secondary monitor for the monitor type and hands the change to the monitor
 * collection manager. Once that monitor holds no entities, it lowers the client data model's delta
 * counter for ports, models and simulation-owned objects, then raises a change notice for
 * "MsgQueueLen". The delta counter lives on the static ServerFactory.ClientDataModel, so every
 * caller shares it.
 */
using System;
using System.Collections.Specialized;
using SimCentral.Client.DataServices.DataAccess;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <inheritdoc />
    public class BrowseItemQueueManager : IBrowseItemQueueManager
    {
        /// <summary>
        /// Built on the first read of Value, so ServerFactory.ClientDataAccess is taken at that
        /// moment rather than when the type loads.
        /// </summary>
        public static Lazy<IBrowseItemQueueManager> Instance = new Lazy<IBrowseItemQueueManager>(() => new BrowseItemQueueManager(new MonitorCollectionManager(), ServerFactory.ClientDataAccess));

        private readonly IMonitorCollectionManager monitorCollectionManager;
        private readonly IClientDataAccess clientDataAccess;

        /// <summary>
        /// Constructor.
        /// </summary>
        public BrowseItemQueueManager(IMonitorCollectionManager monitorCollectionManager, IClientDataAccess clientDataAccess)
        {
            monitorCollectionManager.ThrowIfNullArgument(nameof(monitorCollectionManager));
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));

            this.monitorCollectionManager = monitorCollectionManager;
            this.clientDataAccess = clientDataAccess;
        }


        /// <inheritdoc />
        public void ResetMessageQueueLength(ISimObject model, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs, IBrowseMonitors relatedMonitor)
        {
            // A model without monitoring has no monitor to look up, so the change is neither
            // passed on nor counted.
            if (!model.IsMonitoringSet())
            {
                return;
            }

            // The primary monitor is tried first; the secondary lookup runs only when the primary
            // one is null.
            var brwMonitor = (IInternalMonitor)model.Monitoring.GetMonitorForType(relatedMonitor) ?? (IInternalMonitor)model.Monitoring.GetSecondaryMonitorForType(relatedMonitor);
            if (brwMonitor == null)
            {
                return;
            }

            monitorCollectionManager.CrudCollectionProcessed(brwMonitor, notifyCollectionChangedEventArgs);

            // While the monitor still holds any entity, both the delta decrement and the
            // queue-length notice are held back.
            if (brwMonitor.EntitiesCount > 0)
            {
                return;
            }

            // Only ports, models or objects owned by a Simulation lower the delta; any other
            // object still raises the notice below.
            if (model is PortInstance || model is Model || model.Owner is Simulation)
            {
                ReduceDataModelDeltaCount();
            }

            clientDataAccess.OnPropertyChanged("MsgQueueLen");
        }



        /// <summary>
        /// Method to decrease data model delta count.
        /// </summary>
        public void ReduceDataModelDeltaCount()
        {
            // The guard keeps the counter from going below zero: 1 becomes 0, and 0 stays 0.
            if (ServerFactory.ClientDataModel.DataModelDelta > 0)
            {
                ServerFactory.ClientDataModel.DataModelDelta--;
            }
        }
    }
}
