/*
 * Keeps a tag collection's TagMappings list in step with browse notifications, where each add,
 * update or remove arrives as an EntityParser and is matched to a mapping by its "ObjectKey"
 * value. The class is exported as a shared MEF part for ITagCollection. It builds TagMapping
 * objects and passes each parsed entity both to the mapping and to the mapping's reference
 * manager. On removal it clears the data and monitoring subscriptions before dropping the mapping.
 * The static RemoveObject overload removes by id when no parser is at hand.
 */
using Ixvoto.Utilities.NotificationObjects;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataAccess;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
using System.Collections.ObjectModel;
using Newtonsoft.Json.Linq;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataConnector.Model.DataAccess

{
    using Ixvoto.Utilities.NotificationObjects;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.Utilities;
    using System.ComponentModel.Composition;
    using System.Collections.ObjectModel;
    using System.Linq;

    [ExportBrowseMonitorCollectionAttribute(typeof(ITagCollection))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseTagMappingAttributes : SingleTypeIBrowseCollectionAttributes<ITagCollection>, IBrowseTagMappingAttributes

    {
        /// <summary>
        /// MEF calls this constructor, which passes on the process-wide queue manager held in
        /// BrowseItemQueueManager.Instance.
        /// </summary>
        [ImportingConstructor]
        public BrowseTagMappingAttributes()
            : this(BrowseItemQueueManager.Instance.Value)

        {

        }

        public BrowseTagMappingAttributes(IBrowseItemQueueManager queueManager)
            : base(queueManager)

        {
        }

        public override void AddObject(ITagCollection parent, EntityParser entityParser)
        {
            var name = entityParser.GetPropertyValue<string>("Name");

            // ObjectId is taken from "ObjectKey", the same key that UpdateObject and RemoveObject
            // later use to find this mapping.
            var tagMapping = new TagMapping(parent, name)
            {
                ObjectId = entityParser.GetPropertyValue<long>("ObjectKey"),
            };

            // The entity fields and the reference manager are both filled before the Add below, so
            // observers of TagMappings receive a mapping that is already populated.
            tagMapping.ProcessEntity(entityParser);
            tagMapping.ReferenceManager.ProcessIBrowseUpdate(entityParser);

            parent.TagMappings.Add(tagMapping);
        }

        public override void UpdateObject(ITagCollection parent, EntityParser entityParser)
        {
            var ObjectId = entityParser.GetPropertyValue<long>("ObjectKey");

            // The mapping must already exist, because First throws InvalidOperationException when
            // no mapping has this ObjectId.
            TagMapping tagMapping = parent.TagMappings.
                    First(c => c.ObjectId == ObjectId)
                as TagMapping;

            tagMapping.ProcessEntity(entityParser);
            tagMapping.ReferenceManager.ProcessIBrowseUpdate(entityParser);
        }

        public override void RemoveObject(ITagCollection parent, EntityParser entityParser)
        {
            var objectId = entityParser.GetPropertyValue<long>("ObjectKey");

            RemoveObject(parent, objectId, parent.TagMappings);
        }

        /// <summary>
        /// The match is looked up in tagMappings, but the removal is from parent.TagMappings; the
        /// instance overload passes parent.TagMappings for both.
        /// </summary>
        public static void RemoveObject(ITagCollection parent, long id, ObservableCollection<ITagMapping> tagMappings)
        {
            var objectToRemove = tagMappings.FirstOrDefault(c => c.ObjectId == id) as TagMapping;
            
            // because it is a 'forward declaration' list (not a list of all possibles)...
            // it is possible ObjectToRemove to be null - of course
            if (objectToRemove != null)
            {
                // The mapping's IData subscription and its monitoring subscriptions on its Sim are
                // released while the object is still in hand, before it leaves the collection.
                objectToRemove.ReferenceManager.ClearIDataSubscription();
                objectToRemove.Monitoring.ClearAllSubscription(objectToRemove.Sim);
                parent.TagMappings.Remove(objectToRemove); // ... and remove it from the local ObservableCollection object        
            }
        }
    }
}
