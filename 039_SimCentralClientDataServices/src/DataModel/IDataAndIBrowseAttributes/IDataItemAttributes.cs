namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// The IData subscriptions of a simulation's objects: their values and data points.
    /// </summary>
    public interface IDataItemAttributes
    {
    }
}
