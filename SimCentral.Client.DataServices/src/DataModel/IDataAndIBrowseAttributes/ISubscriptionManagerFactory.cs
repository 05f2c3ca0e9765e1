/*
 * Declares a factory for two kinds of internal subscription manager over T, each built from a
 * queue size, sample interval and polling period.
 */
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    public interface ISubscriptionManagerFactory
    {

        IInternalSubscriptionManager<T> CreateDataSubscriptionManager<T>(long queueSize, ulong sampleInterval, double pollingPeriod);

        IInternalSubscriptionManager<T> CreateSubscriptionManager<T>(long queueSize, ulong sampleInterval, double pollingPeriod);
    }
}
