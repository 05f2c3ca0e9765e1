/*
 * Declares a monitored object that also acts as a container. It carries data-item attributes, a
 * list of monitors, a keyword monitor with its sim-object collection, a clean-up mark and a count
 * of pending entities. It can disconnect from a client data model and create a data subscription
 * for an object id. Because it extends IMonitoredObject, per-type monitor registration and
 * subscription counting apply to it as well.
 */
using System.Collections.Generic;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    public interface IMoniteredContainer : IMonitoredObject
    {
        IDataItemAttributes DataModelAttributes { get; set; }

        void DisconnectIBrowseIDataconnection(IClientDataModel clientDataModel);

        IList<IMonitor> MonitorList { get; }

        SimObjectCollection<ISimObject> KeywordViewSimObjectCollection { get; }

        IMonitor KeywordMonitor { get; set; }

        bool IsMarkedUpForCleanUp { get; set; }

        int PendingProcessingEntitiesCount { get; }

        void CreateSubscriptionForIData(long objectId);
    }
}
