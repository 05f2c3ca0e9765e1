namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    using System.Collections.Generic;
    using IDataAndIBrowseAttributes;
    using Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The monitoring of a container (a simulation): its IBrowse monitors as for any object, plus
    /// the simulation's IData subscription, made and started on first use for the simulation's object id and
    /// deleted on the server when the simulation's connection is dropped.
    /// </summary>
    public class ContainerMonitor : MonitorOwner, IMoniteredContainer
    {
        private readonly ISimObject owner;
        private IDataItemAttributes dataModelAttributes;

        public ContainerMonitor(ISimObject owner)
            : base(owner)
        {
            this.owner = owner;
        }

        public IDataItemAttributes DataModelAttributes
        {
            get
            {
                if (this.dataModelAttributes == null && this.owner.ObjectId > 0)
                {
                    this.CreateSubscriptionForIData(this.owner.ObjectId);
                }

                return this.dataModelAttributes;
            }

            set => this.dataModelAttributes = value;
        }

        public IList<IMonitor> MonitorList { get; } = new List<IMonitor>();

        public SimObjectCollection<ISimObject> KeywordViewSimObjectCollection { get; } = new SimObjectCollection<ISimObject>();

        public IMonitor KeywordMonitor { get; set; }

        public bool IsMarkedUpForCleanUp { get; set; }

        /// <summary>
        /// Entities are applied as they arrive; none are held here.
        /// </summary>
        public int PendingProcessingEntitiesCount => 0;

        /// <summary>
        /// Makes the simulation's IData subscription, with the simulation's own activities (its
        /// revision among them), and starts publishing its values.
        /// </summary>
        public void CreateSubscriptionForIData(long objectId)
        {
            var data = new DataItemAttributes(objectId);
            this.dataModelAttributes = data;
            data.SubscribeObjectValues(objectId, this.owner, EngineeringType.Simulation, IDataKey.SIMULATIONACTIVITIES);
            data.MonitorObjectValues();
            data.PublishStarts();
        }

        /// <summary>
        /// Ends the container's monitors and deletes its IData subscriptions on the server.
        /// </summary>
        public void DisconnectIBrowseIDataconnection(IClientDataModel clientDataModel)
        {
            this.ClearAllSubscription(this.owner.Sim);
            this.KeywordMonitor?.Dispose();
            this.KeywordMonitor = null;
            foreach (var monitor in this.MonitorList)
            {
                monitor.Dispose();
            }

            this.MonitorList.Clear();
            if (this.dataModelAttributes is DataItemAttributes data)
            {
                data.Unsubscribe();
                data.Dispose();
            }

            this.dataModelAttributes = null;
        }
    }
}
