namespace IDataFramework.Interfaces
{
    /// <summary>
    /// Creates subscriptions over an item registry. Implemented by DataSubscriptionFactory and
    /// TestDataSubscriptionFactory.
    /// </summary>
    public interface IDataSubscriptionFactory
    {
        IDataSubscription CreateSubscription(IItemRegistryV2 itemRegister, long maxQueueSize, ulong sampleInterval);
    }
}
