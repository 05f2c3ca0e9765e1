namespace SimCentral.Client.DataServices.Interfaces
{
    public interface IDataPointsEntity : DataModel.Abstract.IContainerObject
    {
        /// <summary>
        /// Subscribes the runtime values the entity shows.
        /// </summary>
        void SubscribeIDataPoints();

        /// <summary>
        /// Ends those subscriptions.
        /// </summary>
        void UnSubscribeIDataPoints();
    }
}
