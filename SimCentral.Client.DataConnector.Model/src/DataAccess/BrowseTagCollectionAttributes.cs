/*
 * Keeps a simulation's list of tag collections in step with browse entities and answers tag
 * queries for those collections. Add, update and remove each receive the parent simulation and an
 * EntityParser. Add and update share one path: it finds a collection by ObjectKey, creates the
 * collection if it is absent, and then lets it process the entity. Remove finds the collection by
 * Name instead. The six query methods each forward to one injected query object and return its
 * task. New collections receive this same instance, which the export also hands out as
 * ITagCollectionQueries.
 */
namespace SimCentral.Client.DataConnector.Model.DataAccess
{
    using Ixvoto.Utilities.Logging;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.Utilities;
    using System.ComponentModel.Composition;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Timers;

    /// <summary>
    /// With a shared creation policy, one instance per composition container serves both as the
    /// TagCollection browse handler and as the query provider for every collection.
    /// </summary>
    [BrowseTypeAttributes("TagCollection", typeof(IBrowseTypeAttributes<ISimulation>))]
    [Export(typeof(ITagCollectionQueries))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseTagCollectionAttributes : IBrowseTagCollectionAttributes, ITagCollectionQueries
    {
        /// <summary>
        /// Each query object backs exactly one of the six query methods below.
        /// </summary>
        private readonly QuerySearchTags querySearchTags;
        private readonly QueryAvailableSystem queryAvailableSystem;
        private readonly QueryCheckTags queryCheckTags;
        private readonly QueryReadTags queryReadTags;
        private readonly QueryGetTags queryGetTags;
        private readonly QueryWriteTags queryWriteTags;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseTagCollectionAttributes"/> class.
        /// </summary>
        /// <param name="querySearchTags">used to find the meta data for a simulation type.</param>
        /// <param name="queryAvailableSystem">used to query for available servers.</param>
        /// <param name="queryCheckTags">used to Query for tag validation Status.</param>
        /// <param name="queryReadTags">used to query for Read Data samples from the OSIPI historian.</param>
        /// <param name="queryGetTags">used to Query for tag values.</param>
        /// <param name="queryWriteTags">used to Query to write tag values to the historian.</param>
        [ImportingConstructor]
        public BrowseTagCollectionAttributes(
            QuerySearchTags querySearchTags,
            QueryAvailableSystem queryAvailableSystem,
            QueryCheckTags queryCheckTags,
            QueryReadTags queryReadTags,
            QueryGetTags queryGetTags,
            QueryWriteTags queryWriteTags)
        {
            this.querySearchTags = querySearchTags;
            this.queryAvailableSystem = queryAvailableSystem;
            this.queryCheckTags = queryCheckTags;
            this.queryReadTags = queryReadTags;
            this.queryGetTags = queryGetTags;
            this.queryWriteTags = queryWriteTags;
        }

        /// <summary>
        /// Add and update behave alike because AddOrUpdateObject decides by ObjectKey. An update
        /// for an unknown key creates the collection, and an add for a known key updates it.
        /// </summary>
        public void AddObject(ISimulation parent, EntityParser entityParser)
        {
            this.AddOrUpdateObject(parent, entityParser);
        }

        public void UpdateObject(ISimulation parent, EntityParser entityParser)
        {
            this.AddOrUpdateObject(parent, entityParser);
        }

        public void RemoveObject(ISimulation parent, EntityParser entityParser)
        {
            // Removal matches by the entity's Name, not by ObjectKey as add and update do. If
            // several collections share a name, only the first one found is removed.
            var name = entityParser.GetPropertyValue<string>("Name");
            var tagCollectionToRemove = TagCollectionsAddInHelper.GetSimulationTagCollections(parent).TagCollections.FirstOrDefault(set => set.Name == name);
            if (tagCollectionToRemove != null)
            {
                TagCollectionsAddInHelper.GetSimulationTagCollections(parent).TagCollections.Remove(tagCollectionToRemove);
            }
            else
            {
                // A missing collection only logs a warning and nothing is thrown, so a repeated
                // remove just logs again.
                LogUtilities.LogWarning("Tag collection {0} not found, while try to delete it", name);
            }
        }

        private void AddOrUpdateObject(ISimulation simulation, EntityParser entityParser)
        {
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            // The cast requires every item in the list to be a TagCollection. Because the lookup
            // is by ObjectId, an update that carries a new Name still finds the same collection.
            TagCollection tagCollection = (TagCollection)TagCollectionsAddInHelper.GetSimulationTagCollections(simulation).TagCollections.FirstOrDefault(item => item.ObjectId == objectId);
            if (tagCollection == null)
            {
                var name = entityParser.GetPropertyValue<string>("Name");
                // The name is read only when the collection is created. The new collection gets
                // this instance, which implements ITagCollectionQueries.
                tagCollection = new TagCollection(this, simulation, name) { ObjectId = objectId };
                TagCollectionsAddInHelper.GetSimulationTagCollections(simulation).TagCollections.Add(tagCollection);
            }

            // ProcessEntity runs for both new and existing collections, so the entity's properties
            // are applied either way.
            tagCollection.ProcessEntity(entityParser);
        }

        /// <summary>
        /// Each query method passes the dispatcher and collection straight to its query object and
        /// returns that object's task as is, without awaiting it.
        /// </summary>
        public Task SearchTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection, string contains)
        {
            return this.querySearchTags.Query(dispatcherInvoke, collection, contains);
        }

        public Task GetSystems(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            return this.queryAvailableSystem.Query(dispatcherInvoke, collection);
        }

        public Task CheckTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            return this.queryCheckTags.Query(dispatcherInvoke, collection);
        }

        public Task ReadTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            return this.queryReadTags.Query(dispatcherInvoke, collection);
        }

        public Task GetTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            return this.queryGetTags.Query(dispatcherInvoke, collection);
        }

        public Task WriteTags(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            return this.queryWriteTags.Query(dispatcherInvoke, collection);
        }
    }
}
