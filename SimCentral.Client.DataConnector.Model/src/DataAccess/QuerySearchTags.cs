/*
 * Runs a "Search" query and replaces the collection's Tags with new Tag objects built from the
 * reply's "Tags" array. The search text goes in as the second selected attribute. The status,
 * error message and AF root status are copied before the list is rebuilt. A Success reply with no
 * tags has its status changed to No_Tags_Found.
 */
using Ixvoto.Utilities.NotificationObjects;
using System.Collections.Generic;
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
using System;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter;
using System.Globalization;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel.Abstract;

namespace SimCentral.Client.DataConnector.Model.DataAccess
{
    [Export]    
    public class QuerySearchTags : Query<ITagCollection>
    {
        [System.ComponentModel.Composition.ImportingConstructor]
        public QuerySearchTags(IClientDataAccess clientDataAccess)
            : base(clientDataAccess)
        { 
        }

        public async Task Query(IDispatcherInvoke dispatcherInvoke, ITagCollection collection, string contains)
        {
            Filter filter = FilterExtensions
                .Make(collection.Sim.Name, "TagCollectionQuery", collection.ObjectId.ToString(CultureInfo.InvariantCulture));
            filter.SelectedAttributes.Add("Search");
            // The search text follows "Search" in SelectedAttributes and is added as it is given.
            filter.SelectedAttributes.Add(contains);
            await base.ExecuteQuery(dispatcherInvoke, filter, collection);
        }

        protected override void ProcessResult(ITagCollection entity, EntityParser entityParser)
        {
            var status = entityParser.GetPropertyValue<HistorianQueryStatus>("Status");

            var errorMessage = entityParser.GetPropertyValue<string>("ErrorMessage");
            
            entity.ErrorMessage = errorMessage;
            entity.Status = status;
            // The AF root status is read only for the PIAFSDK provider; every other provider gets
            // 0.
            entity.AFRootStatus = entity.Provider == ExternalHistorianProviders.PIAFSDK
                ? entityParser.GetPropertyValue<AFRootStatus>("AFRootStatus") : 0;

            // The old results are always dropped, so a reply without "Tags" leaves the list empty.
            entity.Tags.Clear();
            entity.Tags.AddRange(GetTagArray(entityParser));

            // The Tags notification is raised before the status may be changed to No_Tags_Found
            // below.
            entity.OnPropertyChanged(nameof(entity.Tags));
            // With Success and 0 tags the status becomes No_Tags_Found, while an error status with
            // 0 tags keeps its own value.
            if (entity.Status == HistorianQueryStatus.Success  &&  entity.Tags.Count == 0)
            {
                entity.Status = HistorianQueryStatus.No_Tags_Found;
            }
        }
        private static IEnumerable<ITag> GetTagArray(EntityParser parser)
        {
            if (!parser.TryGetRawPropertyValue("Tags", out JArray temp))
                return Array.Empty<Tag>();

            // Select is lazy, so the Tag objects are built when AddRange enumerates them.
            // TagDataType arrives here as a string for Enum.Parse, which throws ArgumentException
            // on an unknown name after Tags has already been cleared.
            return temp.Select(arrayElem => new Tag
                            {
                                Name = arrayElem["Name"].Value<string>(),
                                FullName = arrayElem["FullName"].Value<string>(),
                                PIPointName = arrayElem["PIPointName"].Value<string>(),
                                TagDataType = (TagDataType)Enum.Parse(typeof(TagDataType), arrayElem["TagDataType"].Value<string>()),
                                UOM = arrayElem["UOM"].Value<string>(),
                                PIPointUOM = arrayElem["PIPointUOM"].Value<string>()
                            });
        } 
    }
}
