namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The IData subscriptions of a simulation's objects: values (object) and data points (byte[]).
    /// </summary>
    public interface IDataItemAttributes : ISubscriptionManager<object>, ISubscriptionManager<byte[]>
    {
    }
}
