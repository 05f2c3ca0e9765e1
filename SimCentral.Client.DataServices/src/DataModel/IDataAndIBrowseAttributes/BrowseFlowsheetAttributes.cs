namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.IBrowse;
    using static Ixvoto.Utilities.Entities.BrowseFilters;
    using static Ixvoto.Utilities.Logging.LogUtilities;

    using Newtonsoft.Json.Linq;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    using Filter = SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.Filter.Filter;

    /// <summary>
    /// BrowseFlowsheetAttributes
    /// </summary>
    internal class BrowseFlowsheetAttributes : IBrowseFlowsheetAttributes
    {
        /// <summary>
        /// browse model attributes instance
        /// </summary>
        private readonly IBrowseModelAttributes browseModelAttributes;

        public BrowseFlowsheetAttributes(IBrowseModelAttributes browseModelAttributes)
        {
            this.browseModelAttributes = browseModelAttributes;
        }

        /// <summary>
        /// The SetupMonitorForFlowSheet
        /// </summary>
        /// <param name="flowsheet">
        /// The flowsheet.
        /// </param>
        /// <param name="filters">
        /// The filters.
        /// </param>
        public void SetupMonitorForFlowSheet(IFlowsheet flowsheet, Ixvoto.Utilities.Entities.BrowseFilters.Filter[] filters)
        {
            BrowseItemAttributes.SetBusyCursor();
            IInternalMonitor monitor = GetIBrowseDataMainFlowSheet(flowsheet, flowsheet.ObjectId, filters);

            this.browseModelAttributes.SetupIBrowseMonitor(monitor, flowsheet, IBrowseMonitors.ModelElements);
        }

        /// <summary>
        /// CallLoadItemChildrenWithIBrowseMainFlowSheet.
        /// </summary>
        /// <param name="flowsheet">The flowsheet</param>
        /// <param name="modelKey">The model key</param>
        /// <param name="filters">The filters</param>
        private static IInternalMonitor GetIBrowseDataMainFlowSheet(IFlowsheet flowsheet, long modelKey, Ixvoto.Utilities.Entities.BrowseFilters.Filter[] filters)
        {
            var browseClient = ServerFactory.ClientDataAccess.IBrowseClient;

            // Each filter's string form is added to the selected attributes that the monitor
            // requests.
            var request = BrowseItemAttributes.BuildIBrowseFilterWithDependenceDataType(flowsheet.SimName, IBrowseMonitors.ModelElements, modelKey);
            if (filters != null)
            {
                foreach (Ixvoto.Utilities.Entities.BrowseFilters.Filter filterItem in filters)
                {
                    request.SelectedAttributes.Add(filterItem.ToString());
                }
            }

            return LoadChildrenWithIBrowseMainFlowSheet(flowsheet, browseClient, request);
        }

        /// <summary>
        /// LoadItemChildrenWithIBrowseMainFlowSheet.
        /// </summary>
        /// <param name="flowSheet">The flow sheet</param>
        /// <param name="wrapper">The browse wrapper</param>
        /// <param name="request">The request</param>
        private static IInternalMonitor LoadChildrenWithIBrowseMainFlowSheet(IFlowsheet flowSheet, IBrowseHierarchiesProxyWrapper wrapper, Filter request)
        {
            // Each setup creates a monitor with a fresh id and registers it under ModelElements.
            var monitor = new Monitor(wrapper, request, System.Guid.NewGuid());
            flowSheet.Monitoring.RegisterMonitor(monitor, IBrowseMonitors.ModelElements);

            return monitor;
        }

        /// <summary>
        /// The update flow sheet.
        /// </summary>
        /// <param name="entityParser">
        /// The entity Parser.
        /// </param>
        /// <param name="parentModel">
        /// The parent Model.
        /// </param>
        public static void UpdateFlowsheet(EntityParser entityParser, IModel parentModel)
        {
            // The lazy-loading flag is copied whenever the entity carries it, so a later false
            // clears an earlier true; an entity without it leaves the flag as it is.
            if (entityParser.IsPropertyExist("LazyLoading"))
            {
                parentModel.Sim.IsLoading = entityParser.GetPropertyValue<bool>("LazyLoading");
            }

            UpdateMainFlowsheetProperties(entityParser, parentModel);
            if (entityParser.TryGetPropertyValue("Description", out string description))
            {
                parentModel.Description = description;
            }
        }
        
        private static void UpdateMainFlowsheetProperties(EntityParser modelData, IGraphicalContainer modelInstance)
        {
            // Only graphic objects that carry a StringsDictionary are applied. Other entries are
            // skipped.
            if (modelData.TryGetRawPropertyValue("GraphicObjects", out JObject graphicObjects))
            {
                foreach (var go in graphicObjects)
                {
                    var value = (JObject)go.Value;
                    if (value.ContainsKey("StringsDictionary"))
                    {
                        var graphicalObject = modelInstance.GraphicalObjects.FirstOrDefault(param => param.Name == go.Key);
                        if (graphicalObject == null)
                        {
                            // A new graphical object is filled in before it is added to the
                            // container, so it is never present in a half-built state.
                            graphicalObject = new GraphicalObject(modelInstance, go.Key);
                            UpdateFlowsheetGraphicData(value, graphicalObject);
                            modelInstance.GraphicalObjects.Add(graphicalObject);
                        }
                        else
                        {
                            UpdateFlowsheetGraphicData(value, graphicalObject);
                        }
                    }
                }
            }
        }

        private static void UpdateFlowsheetGraphicData(JObject value, IGraphicalObject graphicalObject)
        {
            foreach (var graphicProperty in (JObject)value["StringsDictionary"])
            {
                // Each string property is written to the object itself, and those of the
                // flowsheet's own canvas also to the main flowsheet, with the same key on both.
                if (graphicalObject.Name == "ParentCanvas")
                {
                    graphicalObject.Sim.MainFlowsheet.SetSValue(graphicProperty.Key, graphicProperty.Value.ToString());
                }

                graphicalObject.SetSValue(graphicProperty.Key, graphicProperty.Value.ToString());
            }
        }

        /// <summary>
        /// The on Model Added event.
        /// </summary>
        /// <param name="parentModel">
        /// The parent Model.
        /// </param>
        /// <param name="entityParser">
        /// The entity Parser.
        /// </param>
        public void AddObject(IModel parentModel, EntityParser entityParser)
        {
            long objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
            // A notification updates the flowsheet when its ObjectKey is the model's own key, or
            // when it carries a LazyLoading property at all, whatever that property's value is.
            bool isModelType = parentModel.ObjectId == objectKey;
            var isLazyLoading = entityParser.IsPropertyExist("LazyLoading");
            if (isModelType || isLazyLoading)
            {
                UpdateFlowsheet(entityParser, parentModel);
            }
        }

        /// <summary>
        /// The on Model Updated event.
        /// </summary>
        /// <param name="parentModel">
        /// The update Model.
        /// </param>
        /// <param name="entityParser">
        /// The entity Parser.
        /// </param>
        public void UpdateObject(IModel parentModel, EntityParser entityParser)
        {
            long objectKey = entityParser.GetPropertyValue<long>("ObjectKey");
            bool isModelType = parentModel.ObjectId == objectKey;
            var isLazyLoading = entityParser.IsPropertyExist("LazyLoading");
            if (isModelType || isLazyLoading)
            {
                UpdateFlowsheet(entityParser, parentModel);
            }
        }

        /// <summary>
        /// The on Model Removed event.
        /// </summary>
        /// <param name="parentModel">
        /// The remove Model.
        /// </param>
        /// <param name="entityParser">
        /// The entity Parser.
        /// </param>
        public void RemoveObject(IModel parentModel, EntityParser entityParser)
        {
        }
    }
}
