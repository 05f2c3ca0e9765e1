namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

    /// <summary>
    /// The shorter subscription calls the model makes on <see cref="IDataItemAttributes"/>.
    /// </summary>
    public static class DataItemAttributesExtensions
    {
        /// <summary>
        /// Subscribes the value (<see cref="IDataKey.Value"/>) of the object the server knows by
        /// <paramref name="objectName"/>, of no particular component.
        /// </summary>
        public static void SubscribeObjectValuesWithObjectName(this IDataItemAttributes attributes, string objectName, IPublishable objectReference, EngineeringType objectType = EngineeringType.None)
        {
            attributes.SubscribeObjectValuesWithObjectName(objectName, objectReference, objectType, null, IDataKey.Value);
        }

        /// <summary>
        /// Subscribes as <see cref="IDataItemAttributes.SubscribeObjectValues"/>; with
        /// <paramref name="preFetch"/> the pending subscriptions are sent at once, so the
        /// current value comes without waiting for the next change.
        /// </summary>
        public static void SubscribeObjectValues(this IDataItemAttributes attributes, long objectKey, IPublishable objectReference, EngineeringType objectType, IDataKey attributeKey, bool isRootModel = false, bool preFetch = false)
        {
            attributes.SubscribeObjectValues(objectKey, objectReference, objectType, attributeKey, isRootModel);
            if (preFetch)
            {
                attributes.MonitorObjectValues();
            }
        }
    }
}
