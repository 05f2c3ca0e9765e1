namespace SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime
{
    /// <summary>
    /// An IData subscription as its users see it.
    /// </summary>
    public interface ISubscriptionManager<T>
    {
    }

    /// <summary>
    /// An IData subscription with what its owner does to it.
    /// </summary>
    public interface IInternalSubscriptionManager<T> : ISubscriptionManager<T>
    {
    }
}
