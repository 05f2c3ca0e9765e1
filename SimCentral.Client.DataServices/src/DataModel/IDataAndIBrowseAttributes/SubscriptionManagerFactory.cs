using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <inheritdoc />
    /// <summary>
    /// Creates data and attribute subscription managers for sim object use.  This
    /// is done so that all collections on the front end have access to SubscriptionManagers
    /// without instantiating their own instance of the <see cref="ServerFactory.ClientDataAccess" />
    /// </summary>
    public class SubscriptionManagerFactory : ISubscriptionManagerFactory
    {
        /// <inheritdoc cref="ISubscriptionManagerFactory.CreateDataSubscriptionManager{T}"/>
        public IInternalSubscriptionManager<T> CreateDataSubscriptionManager<T>(long queueSize, ulong sampleInterval, double pollingPeriod)
        {
            var manager = new DataPointSubscriptionManager<T>(ServerFactory.ClientDataAccess.IDataClient);
            manager.Create(queueSize, sampleInterval, pollingPeriod);
            return manager;
        }

        /// <inheritdoc cref="ISubscriptionManagerFactory.CreateSubscriptionManager{T}"/>
        public IInternalSubscriptionManager<T> CreateSubscriptionManager<T>(long queueSize, ulong sampleInterval, double pollingPeriod)
        {
            var manager = new SubscriptionManager<T>(ServerFactory.ClientDataAccess.IDataClient);
            manager.Create(queueSize, sampleInterval, pollingPeriod);
            return manager;
        }
    }
}
