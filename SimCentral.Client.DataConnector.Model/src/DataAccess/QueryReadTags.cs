/*
 * Runs the "ReadTags" query and merges the reply into a tag collection. First it sets the
 * collection's status, error message and AF root status. Then, for each matched mapping, it may
 * refresh the mapping's status and error message, reload the tag details and current value, and
 * raise change notifications. Last it takes the collection's check status and sets IsDataRead. The
 * reset rule for each mapping reads the collection status that ProcessResult has just written, so
 * that assignment must come first.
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
    public class QueryReadTags : Query<ITagCollection>
    {
        [System.ComponentModel.Composition.ImportingConstructor]
        public QueryReadTags(IClientDataAccess clientDataAccess)
            : base(clientDataAccess)
        { 
        }

        public Task Query(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            Filter filter = FilterExtensions
                .Make(collection.Sim.Name, "TagCollectionQuery", collection.ObjectId.ToString(CultureInfo.InvariantCulture));
            filter.SelectedAttributes.Add("ReadTags");
            return base.ExecuteQuery(dispatcherInvoke, filter, collection);
        }

        protected override void ProcessResult(ITagCollection entity, EntityParser entityParser)
        {
            var status = entityParser.GetPropertyValue<HistorianQueryStatus>("Status");

            var errorMessage = entityParser.GetPropertyValue<string>("ErrorMessage");

            
            entity.ErrorMessage = errorMessage;
            // Status is set before UpdateTagsReadData because
            // ResetTagMappingsIfServerErrorOrTagsCheckPending tests tagCollection.Status.
            entity.Status = status;
            // The AF root status is read only for the PIAFSDK provider; other providers get 0.
            entity.AFRootStatus = entity.Provider == ExternalHistorianProviders.PIAFSDK
                ? entityParser.GetPropertyValue<AFRootStatus>("AFRootStatus") : 0;

            //update current observable collection
            UpdateTagsReadData(entityParser, entity);
        }

        private static void UpdateTagsReadData(EntityParser parser, ITagCollection tagCollection)
        {
            if(parser.TryGetRawPropertyValue("TagMappings", out JArray temp))
            {
                foreach (JToken tagMapping in temp)
                {
                    var ObjectId = tagMapping["TagMappingId"].Value<int>();

                    var objectToMonitor = tagCollection.TagMappings.
                            FirstOrDefault(c => c.ObjectId == ObjectId);

                    if (objectToMonitor != null)
                    {
                        // This runs for every matched mapping, whatever the type of its Tag, so
                        // the status rule applies even when the tag fields below are skipped.
                        ResetTagMappingsIfServerErrorOrTagsCheckPending(tagCollection, objectToMonitor, tagMapping);
                        if (objectToMonitor.Tag is Tag tag)
                        {
                            UpdateTagReadData(tag, tagMapping);
                        }
                        // All four notifications are raised for each matched mapping, even when
                        // its Tag was not updated.
                        objectToMonitor.OnPropertyChanged(nameof(TagMapping.VQT));
                        objectToMonitor.OnPropertyChanged(nameof(TagMapping.UOM));
                        objectToMonitor.OnPropertyChanged(nameof(TagMapping.PIPointUOM));
                        objectToMonitor.OnPropertyChanged(nameof(ITagMapping.Tag));
                    }
                }
            }
            // "TagCollectionCheckStatus" is read as a raw JValue and converted afterwards; when it
            // is absent, the previous check status stays.
            if(parser.TryGetPropertyValue("TagCollectionCheckStatus", out JValue checkStatus))
            {
                tagCollection.TagCollectionCheckStatus = checkStatus.ToObject<TagMappingStatus>();
            }
            // IsDataRead is set whenever processing gets this far, even when the reply had no
            // "TagMappings" or reported a failed status.
            tagCollection.IsDataRead = true;
            // Status is notified again after the mappings change, once the collection has been
            // updated.
            tagCollection.OnPropertyChanged(nameof(ITagCollection.Status));
        }

        private static void UpdateTagReadData(Tag tag, JToken arrayElem)
        {
            // The VQT is reset first, so the quality rules below decide what survives. For
            // Unknown, both quality and value stay reset. For Bad, only the quality is set. For
            // any other quality, both the quality and "TagValue" are copied.
            tag.VQT.Reset();
            
            tag.Name = arrayElem["TagName"].Value<string>();
            tag.FullName = arrayElem["TagFullName"].Value<string>();
            tag.PIPointName = arrayElem["PIPointName"].Value<string>();
            // TagDataType is converted with ToObject here, while QueryCheckTags casts an int.
            tag.TagDataType = arrayElem["TagDataType"].ToObject<TagDataType>();
            tag.UOM = arrayElem["UOM"].Value<string>();
            tag.PIPointUOM = arrayElem["PIPointUOM"].Value<string>();

            var tempQuality = (Quality)arrayElem["TagQuality"].Value<int>();
            if (tempQuality != Quality.Unknown)
            {
                 tag.VQT.Quality = tempQuality;
                if (tempQuality != Quality.Bad)
                {
                    tag.VQT.Value = arrayElem["TagValue"].Value<double>();
                }
            }
        }
        
        /// <summary>
        /// The mapping's status and error message are refreshed when the collection status is not
        /// Success, when the mapping is Check_Pending, or when the reply's status differs. They are
        /// kept only when all three tests fail. For example, with a Success collection and a local
        /// Good status matching a reply status of Good, the existing error message is kept.
        /// </summary>
        private static void ResetTagMappingsIfServerErrorOrTagsCheckPending(ITagCollection tagCollection, ITagMapping tagMapping, JToken arrayElem)
        {
            if(tagCollection.Status != HistorianQueryStatus.Success 
                ||  tagMapping.Status == TagMappingStatus.Check_Pending
                ||  tagMapping.Status != arrayElem["TagMappingStatus"].ToObject<TagMappingStatus>())
            {
                ((IInternalTagMapping)tagMapping).Status = arrayElem["TagMappingStatus"].ToObject<TagMappingStatus>();
                ((IInternalTagMapping)tagMapping).ErrorMessage = arrayElem["ErrorMessage"].Value<string>();
            }
        }
    }
}
