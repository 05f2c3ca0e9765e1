/*
 * Tracks the graphical sub-flowsheets of a flowsheet from browse entities, matching each one to a
 * GraphicalFlowsheet by its ObjectKey. New sub-flowsheets are built and filled but held in a cache
 * until CommitAdd moves them into the parent's list. An entity for a sub-flowsheet already in that
 * list updates it instead. Updates copy the entity's properties and, when present, its
 * GraphicObject data; removal ends the sub-flowsheet's subscriptions before dropping it.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;

    using Newtonsoft.Json.Linq;
    
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    [BrowseTypeAttributes("GraphicalFlowsheet", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseGraphicalFlowsheetAttributes : IBrowseGraphicalFlowsheetAttributes, IBrowseTypeRangeAttributes<IFlowsheet>
    {
        /// <summary>
        /// Because the part is shared, this cache is a single list for every caller; CommitAdd
        /// hands all of it to whichever parent it is given.
        /// </summary>
        private readonly List<IGraphicalFlowsheet> cachedObject = new List<IGraphicalFlowsheet>();

        /// <summary>
        /// Browse Sub FlowsheetChanged.
        /// </summary>
        /// <param name="flowsheet">
        /// The flow sheet.
        /// </param>
        /// <param name="flowsheetData">
        /// The flow sheet Data.
        /// </param>
        public void UpdateObject(IFlowsheet flowsheet, EntityParser flowsheetData)
        {
            var subFlowsheet = GetGraphicalFlowsheet(flowsheet, flowsheetData);

            if (subFlowsheet != null)
            {
                flowsheetData.Populate(subFlowsheet);
                UpdateGraphicalObject(flowsheetData, subFlowsheet);
            }
        }

        private static void UpdateGraphicalObject(EntityParser flowsheetData, IGraphicalFlowsheet subFlowsheet)
        {
            // Without a GraphicObject entry, the sub-flowsheet's graphical state is left as it
            // was.
            if (flowsheetData.TryGetRawPropertyValue("GraphicObject", out JObject graphicObject))
            {
                BrowseItemAttributes.UpdateGraphicalObject(graphicObject, subFlowsheet, "");
            }
        }

        /// <summary>
        /// On Sub Flowsheet Add.
        /// </summary>
        /// <param name="flowsheet">
        /// The flow sheet.
        /// </param>
        /// <param name="flowsheetData">
        /// The flow sheet Data.
        /// </param>
        public void AddObject(IFlowsheet flowsheet, EntityParser flowsheetData)
        {
            // A sub-flowsheet already listed (its monitor restarted for another subscriber lists it again) is updated.
            if (GetGraphicalFlowsheet(flowsheet, flowsheetData) != null)
            {
                UpdateObject(flowsheet, flowsheetData);
                return;
            }

            string flowSheetName = flowsheetData.GetPropertyValue<string>("Name");
            long flowSheetKey = GetFlowsheetId(flowsheetData);
            // ObjectKey becomes the ObjectId, which is the value later lookups match on.
            var subFlowsheet = new GraphicalFlowsheet(flowsheet, flowSheetName) { ObjectId = flowSheetKey };
            flowsheetData.Populate(subFlowsheet);
            UpdateGraphicalObject(flowsheetData, subFlowsheet);

            // The new sub-flowsheet is not yet in the flowsheet's list, so lookups made before
            // CommitAdd do not find it.
            cachedObject.Add(subFlowsheet);
        }

        public void RemoveObject(IFlowsheet flowsheet, EntityParser entityParser)
        {
            var graphicalFlowsheet = GetGraphicalFlowsheet(flowsheet, entityParser);
            if (graphicalFlowsheet != null)
            {
                // Subscriptions are cleared while the sub-flowsheet is still in the list; an
                // unknown key changes nothing.
                graphicalFlowsheet.Monitoring.ClearAllSubscription(flowsheet.Sim);
                flowsheet.GetGraphicalFlowsheets().Remove(graphicalFlowsheet);
            }
        }

        private static IGraphicalFlowsheet GetGraphicalFlowsheet(IFlowsheet mainFlowsheet, EntityParser entityParser)
        {
            var flowsheetId = GetFlowsheetId(entityParser);
            return mainFlowsheet.GetGraphicalFlowsheets().FirstOrDefault(c => c.ObjectId == flowsheetId);
        }

        private static long GetFlowsheetId(EntityParser entityParser)
        {
            var flowsheetId = entityParser.GetPropertyValue<long>("ObjectKey");
            return flowsheetId;
        }

        public void PreAdd(IFlowsheet parent)
        {
        }

        public void CommitAdd(IFlowsheet parent)
        {
            // Adds the cached sub-flowsheets in the order they arrived, then empties the cache so
            // a second commit adds nothing.
            parent.GetGraphicalFlowsheets().AddRange(cachedObject);
            cachedObject.Clear();
        }
    }
}
