/*
 * Sends a tag collection's "WriteTags" query and applies the reply to it. Query builds the filter
 * and hands it with the collection to ExecuteQuery; ProcessResult copies each returned mapping's
 * status, error and tag fields onto the matching existing mapping, then sets the collection's
 * check status.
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
    /// <summary>
    /// Asks the server to write the tag collection's values to the historian (the server's
    /// "WriteTags" query). The reply has the same shape as the check's: per tag mapping its
    /// status, error and tag (TagMappingId, Status, ErrorMessage, TagName, TagFullName,
    /// PIPointName, TagDataType, TagUOM, PIPointUOM), and the collection's check status.
    /// </summary>
    [Export]
    public class QueryWriteTags : Query<ITagCollection>
    {
        [System.ComponentModel.Composition.ImportingConstructor]
        public QueryWriteTags(IClientDataAccess clientDataAccess)
            : base(clientDataAccess)
        {
        }

        public Task Query(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            // The collection id is formatted with invariant culture, so the filter reads the same
            // under any locale.
            Filter filter = FilterExtensions
                .Make(collection.Sim.Name, "TagCollectionQuery", collection.ObjectId.ToString(CultureInfo.InvariantCulture));
            // "WriteTags" is the only attribute added to the selection.
            filter.SelectedAttributes.Add("WriteTags");
            return base.ExecuteQuery(dispatcherInvoke, filter, collection);
        }

        protected override void ProcessResult(ITagCollection entity, EntityParser entityParser)
        {
            // Without a TagMappings array no mapping changes; only the check status below can
            // still apply.
            if (entityParser.TryGetRawPropertyValue("TagMappings", out JArray mappings))
            {
                foreach (JToken tagMapping in mappings)
                {
                    int objectId = tagMapping.Value<int>("TagMappingId");
                    // A reply entry whose id matches no mapping is skipped; two entries with one
                    // id update the same mapping, the later winning.
                    var mapping = entity.TagMappings.FirstOrDefault(c => c.ObjectId == objectId);
                    if (mapping == null)
                    {
                        continue;
                    }

                    ((IInternalTagMapping)mapping).Status = tagMapping["Status"]?.ToObject<TagMappingStatus>() ?? default;
                    ((IInternalTagMapping)mapping).ErrorMessage = tagMapping.Value<string>("ErrorMessage");
                    // Tag fields are copied only when Tag is the concrete Tag type; a missing
                    // TagDataType becomes the enum default.
                    if (mapping.Tag is Tag tag)
                    {
                        tag.Name = tagMapping.Value<string>("TagName");
                        tag.FullName = tagMapping.Value<string>("TagFullName");
                        tag.PIPointName = tagMapping.Value<string>("PIPointName");
                        tag.TagDataType = tagMapping["TagDataType"]?.ToObject<TagDataType>() ?? default;
                        tag.UOM = tagMapping.Value<string>("TagUOM");
                        tag.PIPointUOM = tagMapping.Value<string>("PIPointUOM");
                    }

                    // Raised for every matched mapping, even when its Tag was left unchanged.
                    mapping.OnPropertyChanged(nameof(ITagMapping.Tag));
                }
            }

            // A reply without a check status keeps the earlier value.
            if (entityParser.TryGetPropertyValue("TagCollectionCheckStatus", out TagMappingStatus status))
            {
                entity.TagCollectionCheckStatus = status;
            }
        }
    }
}
