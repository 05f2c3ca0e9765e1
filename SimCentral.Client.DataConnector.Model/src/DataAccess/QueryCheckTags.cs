/*
 * Runs the "Check" query for a tag collection and applies the reply in two levels. First come the
 * collection's error message, status and AF root status. Then each mapping gets its status, error
 * message and tag details, matched by "TagMappingId". Last, the collection's overall check status
 * is taken from the reply when it is present. Reply entries for mappings the collection does not
 * hold are ignored.
 */
using Ixvoto.Utilities.NotificationObjects;
using System.Linq;
using System.Threading.Tasks;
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
using System.Globalization;
using Newtonsoft.Json.Linq;
using Ixvoto.Utilities.Logging;

using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataConnector.Model.DataAccess
{
    [Export]
    public class QueryCheckTags : Query<ITagCollection>
    {
        [System.ComponentModel.Composition.ImportingConstructor]
        public QueryCheckTags(IClientDataAccess clientDataAccess)
            : base(clientDataAccess)
        {
        }

        public Task Query(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            Filter filter = FilterExtensions
                .Make(collection.Sim.Name, "TagCollectionQuery", collection.ObjectId.ToString(CultureInfo.InvariantCulture));
            filter.SelectedAttributes.Add("Check");
            return base.ExecuteQuery(dispatcherInvoke, filter, collection);
        }

        protected override void ProcessResult(ITagCollection entity, EntityParser entityParser)
        {
            entity.ErrorMessage = entityParser.GetPropertyValue<string>("ErrorMessage");
            entity.Status = entityParser.GetPropertyValue<HistorianQueryStatus>("Status");
            // The AF root status is read only for the PIAFSDK provider; for every other provider
            // it is set to 0.
            entity.AFRootStatus = entity.Provider == ExternalHistorianProviders.PIAFSDK
                ? entityParser.GetPropertyValue<AFRootStatus>("AFRootStatus") : 0;
            UpdateTagMappings(entityParser, entity);
        }

        private static void UpdateTagMappings(EntityParser parser, ITagCollection tagCollection)
        {
            // When the reply has no "TagMappings" array, no mapping changes, but
            // TagCollectionCheckStatus below is still applied.
            if (parser.TryGetRawPropertyValue("TagMappings", out JArray temp))
            {
                foreach(JToken tagMapping in temp)
                {
                    // The id is read as an int and widened when compared with the long ObjectId,
                    // so ids in the reply must fit in an int.
                    int ObjectId = tagMapping.Value<int>("TagMappingId");
                    var objectToMonitor = tagCollection.TagMappings.
                            FirstOrDefault(c => c.ObjectId == ObjectId);

                    // A reply entry whose id matches no local mapping is skipped.
                    if (objectToMonitor != null)
                    {
                        ((IInternalTagMapping)objectToMonitor).Status = (TagMappingStatus)tagMapping.Value<int>("TagMappingStatus");
                        ((IInternalTagMapping)objectToMonitor).ErrorMessage = tagMapping.Value<string>("ErrorMessage");
                        // The tag fields are refreshed only when Tag is the concrete Tag type.
                        // Otherwise only the status and error message change, but the Tag
                        // notification below is still raised.
                        if (objectToMonitor.Tag is Tag tag)
                        {
                            tag.Name = tagMapping.Value<string>("TagName");
                            tag.FullName = tagMapping.Value<string>("TagFullName");
                            tag.PIPointName = tagMapping.Value<string>("PIPointName");
                            // The integer is cast straight to TagDataType, so a number with no
                            // named member is stored as it is.
                            tag.TagDataType = (TagDataType)tagMapping.Value<int>("TagDataType");
                            tag.UOM = tagMapping.Value<string>("UOM");
                            tag.PIPointUOM = tagMapping.Value<string>("PIPointUOM");
                        }
                        objectToMonitor.OnPropertyChanged(nameof(ITagMapping.Tag));
                    }
                }
            }
            // If the reply has no "TagCollectionCheckStatus", the collection keeps its previous
            // check status.
            if(parser.TryGetPropertyValue("TagCollectionCheckStatus", out TagMappingStatus status))
            {
                tagCollection.TagCollectionCheckStatus = status;
            }
        }
    }
}
