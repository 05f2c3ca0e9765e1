/*
 * Creates DataSubscription objects behind the IDataSubscriptionFactory interface, so callers need
 * not construct them directly.
 */
using IDataFramework.Interfaces;
using IDataFramework.Implementation;

namespace IDataFramework.Factory
{
    public class DataSubscriptionFactory : IDataSubscriptionFactory
    {
        public IDataSubscription CreateSubscription(IItemRegistryV2 itemRegister, long maxQueueSize, ulong sampleInterval)
        {
            // Passes true as the final flag; TestDataSubscriptionFactory differs only by passing
            // false.
            return new DataSubscription(itemRegister, maxQueueSize, sampleInterval, true);
        }
    }
}
