/*
 * Declares the IData subscription service for a simulation's objects. Values are subscribed by
 * object key, by key plus array component, or by object name. The extension's preFetch path shows
 * that pending subscriptions go out through MonitorObjectValues. The Unsubscribe members take an
 * object id, an object name, or either one with an element key.
 */
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System;
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// The IData subscriptions of a simulation's objects: their values and data points.
    /// </summary>
    public interface IDataItemAttributes
    {

        /// <summary>
        /// DataItemAttributesExtensions calls this with its defaults right after
        /// SubscribeObjectValues when preFetch is set.
        /// </summary>
        void MonitorObjectValues(int monitorId = 0, bool includeSubModel = true);

        void SubscribeObjectValueRange(params RuntimeDataRequest<object>[] values);

        void SubscribeObjectValues(long objectKey, IPublishable objectReference, EngineeringType objectType, IDataKey attributeKey, bool isRootModel = false);

        /// <summary>
        /// Takes the same arguments as SubscribeObjectValues, plus the component within the object.
        /// </summary>
        void SubscribeObjectValuesForArrays(long objectKey, IPublishable objectReference, EngineeringType objectType, string component, IDataKey attributeKey, bool isRootModel = false);

        /// <summary>
        /// The shorter extension overload passes a null component and IDataKey.Value.
        /// </summary>
        void SubscribeObjectValuesWithObjectName(string objectName, IPublishable objectReference, EngineeringType objectType, string component, IDataKey attributeKey);

        ISubscriptionManager<object> SubscriptionManager { get; }

        /// <summary>
        /// Carries byte[] payloads, whereas SubscriptionManager carries object values.
        /// </summary>
        ISubscriptionManager<byte[]> SubscriptionManagerDataPoint { get; }

        void UnsubscribeDeletedSimObjectItems(long objectId);

        void UnsubscribeDeletedSimObjectItemsById(long objectId, string elementKey, IPublishable publishedObject);

        void UnsubscribeDeletedSimObjectItemsByName(string objectName, IPublishable publishedObject);

        /// <summary>
        /// Overload of the name-based removal that also takes an element key.
        /// </summary>
        void UnsubscribeDeletedSimObjectItemsByName(string objectName, string elementKey, IPublishable publishedObject);

        void UnsubscribeObjectValues();
    }
}
