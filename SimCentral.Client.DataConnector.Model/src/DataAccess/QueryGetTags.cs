/*
 * Runs the "GetTags" query and refreshes the current value, quality and descriptive fields of each
 * tag already mapped in the collection, matching reply entries by "TagMappingId". Unlike the check
 * and read queries, it leaves the collection status and the mapping statuses alone. A
 * NullReferenceException raised during processing is logged, and any reply entries still
 * unprocessed are then left as they are.
 */
using Ixvoto.Utilities.NotificationObjects;
using System.Linq;
using System.Threading.Tasks;
using System.ComponentModel.Composition;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.DataServices.DataAccess;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
using System.Globalization;
using Newtonsoft.Json.Linq;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataConnector.Model.Model;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;

namespace SimCentral.Client.DataConnector.Model.DataAccess
{
    [Export]
    public class QueryGetTags : Query<ITagCollection>
    {
        [System.ComponentModel.Composition.ImportingConstructor]
        public QueryGetTags(IClientDataAccess clientDataAccess)
            : base(clientDataAccess)
        {
        }

        public Task Query(IDispatcherInvoke dispatcherInvoke, ITagCollection collection)
        {
            Filter filter = FilterExtensions
                .Make(collection.Sim.Name, "TagCollectionQuery", collection.ObjectId.ToString(CultureInfo.InvariantCulture));
            filter.SelectedAttributes.Add("GetTags");
            return base.ExecuteQuery(dispatcherInvoke, filter, collection);
        }

        protected override void ProcessResult(ITagCollection tagCollection, EntityParser entityParser)
        {
            // The try covers the whole loop, so an exception on one entry stops all later entries,
            // while the entries already processed keep their updates.
            try
            {
                if (entityParser.TryGetRawPropertyValue("TagMappings", out JArray temp))
                {
                    foreach (JToken tagMapping in temp)
                    {
                        // Indexing throws when "TagMappingId" is absent, which surfaces as the
                        // NullReferenceException caught below; a missing mapping is skipped.
                        var ObjectId = tagMapping["TagMappingId"].Value<int>();

                        var objectToMonitor = tagCollection.TagMappings.
                                FirstOrDefault(c => c.ObjectId == ObjectId);

                        // Reply entries for mappings the collection does not hold are skipped.
                        if (objectToMonitor == null)
                        {
                            continue;
                        }

                        if (objectToMonitor.Tag is Tag tag)
                        {
                            UpdateTagGetData(tag, tagMapping);
                        }

                        // VQT is notified for every matched mapping, even when its Tag is not the
                        // concrete Tag type and nothing was updated.
                        objectToMonitor.OnPropertyChanged(nameof(TagMapping.VQT));
                    }
                }
            }
            catch (System.NullReferenceException ex)
            {
                LogUtilities.LogError("Null reference exception in QueryGetTags::ProcessResult()", ex);
            }
        }

        private static void UpdateTagGetData(Tag tag, JToken arrayElem)
        {
            // The VQT is reset before anything is read, so a reply with Unknown quality leaves the
            // tag with a reset VQT and not its previous reading.
            tag.VQT.Reset();

            tag.Name = arrayElem["TagName"].Value<string>();
            tag.FullName = arrayElem["TagFullName"].Value<string>();

            tag.TagDataType = (TagDataType)arrayElem["TagDataType"].Value<int>();
            tag.UOM =arrayElem["UOM"].Value<string>();

            var tempQuality = (Quality)arrayElem["TagQuality"].Value<int>();
            // The quality and value are copied only when the quality is not Unknown; unlike
            // QueryReadTags, the value is read even for Bad quality.
            if (tempQuality != Quality.Unknown)
            {
                tag.VQT.Quality = tempQuality;
                tag.VQT.Value = arrayElem["TagValue"].Value<double>();
            }
        }
    }
}
