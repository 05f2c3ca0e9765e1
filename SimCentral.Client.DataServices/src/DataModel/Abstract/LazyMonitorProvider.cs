namespace SimCentral.Client.DataServices.DataModel.Abstract
{
    using System;
    using Interfaces;

    /// <summary>
    /// An object's monitors, made when they are first asked for (or given at once).
    /// </summary>
    public class LazyMonitorProvider : ILazyMonitorProvider
    {
        private readonly Lazy<IMonitoredObject> monitoredObject;

        public LazyMonitorProvider(IMonitoredObject monitoredObject)
        {
            this.monitoredObject = new Lazy<IMonitoredObject>(() => monitoredObject);
            // A given monitor counts as made.
            _ = this.monitoredObject.Value;
        }

        public LazyMonitorProvider(Func<IMonitoredObject> create)
        {
            this.monitoredObject = new Lazy<IMonitoredObject>(create);
        }

        public bool IsInstantiated => this.monitoredObject.IsValueCreated;

        public IMonitoredObject Resolve() => this.monitoredObject.Value;

        /// <summary>
        /// Ends the monitors, if any were made.
        /// </summary>
        public void CleanReferences(ISimulation simulation)
        {
            if (this.monitoredObject.IsValueCreated)
            {
                this.monitoredObject.Value.ClearAllSubscription(simulation);
            }
        }
    }
}
