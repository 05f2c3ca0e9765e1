namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Ixvoto.Utilities;

    using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// The browse attributes for the BVLEDiagram collection
    /// </summary>
    [ExportBrowseMonitorCollection(typeof(IBVLEDiagram))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [BrowseTypeAttributes("BVLEDiagram", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    public class BrowseBVLEDiagramAttributes : SingleTypeIBrowseCollectionAttributes<IFlowsheet>, IBrowseBVLEDiagramAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseBVLEDiagramAttributes"/> class.
        /// </summary>
        [ImportingConstructor]
        public BrowseBVLEDiagramAttributes()
            : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseBVLEDiagramAttributes"/> class.
        /// </summary>
        /// <param name="browseItemQueueManager">The browse item queue manager.</param>
        public BrowseBVLEDiagramAttributes(IBrowseItemQueueManager browseItemQueueManager)
            : base(browseItemQueueManager)
        {
        }

        /// <summary>
        /// Adds a object to attributes/connection tree.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public override void AddObject(IFlowsheet parent, EntityParser entityParser)
        {
            // Adds and updates share one path, so a repeated add for an existing ObjectKey updates
            // that diagram instead of creating a duplicate.
            AddOrUpdate(parent, entityParser);
        }

        /// <summary>
        /// Updates an object in the attributes/connections tree
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The entity parser.</param>
        public override void UpdateObject(IFlowsheet parent, EntityParser entityParser)
        {
            AddOrUpdate(parent, entityParser);
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="entityParser">The entity parser.</param>
        public override void RemoveObject(IFlowsheet flowsheet, EntityParser entityParser)
        {
            // Diagrams are matched by ObjectKey, not by name; a remove for a key that is not
            // present does nothing.
            IBVLEDiagram bvleDiagram = GetBVLEDiagram(flowsheet, entityParser);

            if (bvleDiagram != null)
            {
                bvleDiagram.Monitoring.ClearAllSubscription(bvleDiagram.Sim);
                // Subscriptions are cleared before the diagram leaves the collection, and cleanup
                // runs only after it has been removed.
                flowsheet.GetBvleDiagrams().Remove(bvleDiagram);
                bvleDiagram.OnCleanupCalled();
            }
        }

        /// <summary>
        /// Adds or update.
        /// </summary>
        /// <param name="flowsheet">The parent item.</param>
        /// <param name="entityParser">Entity Parser Object.</param>
        private static void AddOrUpdate(IFlowsheet flowsheet, EntityParser entityParser)
        {
            // A null result means no diagram in this flowsheet carries the incoming ObjectKey.
            IBVLEDiagram bvleDiagram = GetBVLEDiagram(flowsheet, entityParser);

            bool isAdd = false;

            if (bvleDiagram == null)
            {
                // The received diagram does not exist in our data, create a new diagram
                long diagramObjectKeyId = GetBVLEDiagramId(entityParser);
                string bvleDiagramName = GetBVLEDiagramName(entityParser);

                // The name and key are set only at creation; later updates never rename or re-key
                // an existing diagram.
                bvleDiagram = new BVLEDiagram(flowsheet, bvleDiagramName)
                {
                    ObjectId = diagramObjectKeyId
                };

                isAdd = true;
            }

            // Fill the contents of the data from the entity parser data
            entityParser.Populate(bvleDiagram);

            // Update the graphical rendering data
            BrowseItemAttributes.UpdateGraphicalObject(entityParser, bvleDiagram);

            // A new diagram is added to the flowsheet only after it has been populated and its
            // graphics set, so it never enters the collection half-filled.
            if (isAdd)
            {
                flowsheet.GetBvleDiagrams().Add(bvleDiagram);
            }

            // Runs after Populate so that a FluidComponents list, when present, replaces whatever
            // Populate left.
            UpdateFluidComposition(entityParser, bvleDiagram, isAdd);
        }

        /// <summary>
        /// Gets the name of the BVLE diagram.
        /// </summary>
        /// <param name="entityParser">Entity parser object.</param>
        /// <returns>Name of BVLE Diagram.</returns>
        private static string GetBVLEDiagramName(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<string>("Name");
        }

        /// <summary>
        /// Gets the ID of the BVLE diagram.
        /// </summary>
        /// <param name="entityParser">Entity parser object.</param>
        /// <returns>ID of BVLE Diagram.</returns>
        private static long GetBVLEDiagramId(EntityParser entityParser)
        {
            return entityParser.GetPropertyValue<long>("ObjectKey");
        }

        /// <summary>
        /// Gets the BVLEDiagram.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="entityParser">The entity parser.</param>
        /// <returns>The diagram.</returns>
        private static IBVLEDiagram GetBVLEDiagram(IFlowsheet flowsheet, EntityParser entityParser)
        {
            long bvleDiagramId = GetBVLEDiagramId(entityParser);
            // Takes the first match, so if two diagrams ever share an ObjectKey, only the first is
            // updated or removed.
            return flowsheet.GetBvleDiagrams().FirstOrDefault(c => c.ObjectId == bvleDiagramId);
        }

        /// <summary>
        /// Updates the fluid composition.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <param name="bvleDiagram">The BVLE diagram.</param>
        /// <param name="isAdd">The is add.</param>
        private static void UpdateFluidComposition(EntityParser entityParser, IBVLEDiagram bvleDiagram, bool isAdd)
        {
            // On an add the fluid components are left as Populate set them; only updates rebuild
            // the list.
            if (isAdd)
            {
                return;
            }

            string[] fluidComponents;
            // A missing FluidComponents property keeps the current list; an empty array replaces
            // it with an empty collection.
            if (entityParser.TryGetPropertyValue("FluidComponents", out fluidComponents))
            {
                var components = new ObservableRangeCollection<string>();

                foreach (string component in fluidComponents)
                {
                    components.Add(component);
                }

                // A new collection object is assigned instead of editing the old one in place.
                bvleDiagram.FluidComponents = components;
            }
        }
    }
}
