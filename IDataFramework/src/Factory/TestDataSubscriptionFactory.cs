/*
 * Produces DataSubscription objects through the same IDataSubscriptionFactory interface, so either
 * factory can be swapped in.
 */
using IDataFramework.Implementation;
using IDataFramework.Interfaces;

namespace IDataFramework.Factory
{
    public class TestDataSubscriptionFactory : IDataSubscriptionFactory
    {
        public IDataSubscription CreateSubscription(IItemRegistryV2 itemRegister, long maxQueueSize, ulong sampleInterval)
        {
            // The only difference from DataSubscriptionFactory is false for the final constructor
            // flag.
            return new DataSubscription(itemRegister, maxQueueSize, sampleInterval, false);
        }
    }
}
