namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.ComponentModel.Composition;
    using System.Linq;
    using Ixvoto.Utilities;
    using Newtonsoft.Json.Linq;

    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// Class BrowseTernaryPhaseDiagramAttributes
    /// </summary>
    [BrowseTypeAttributes( "TernaryPhaseDiagram", typeof( IBrowseTypeAttributes<IFlowsheet> ) )]
    [PartCreationPolicy( CreationPolicy.Shared )]
    [ExportBrowseMonitorCollection( typeof( ITernaryPhaseDiagram ) )]
    public class BrowseTernaryPhaseDiagramAttributes : SingleTypeIBrowseCollectionAttributes<IFlowsheet>, IBrowseTernaryPhaseDiagramAttributes
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseTernaryPhaseDiagramAttributes" /> class.
        /// </summary>
        [ImportingConstructor]
        public BrowseTernaryPhaseDiagramAttributes()
            : this( BrowseItemQueueManager.Instance.Value )
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseTernaryPhaseDiagramAttributes" /> class.
        /// </summary>
        /// <param name="browseItemQueueManager">The browse item queue manager.</param>
        public BrowseTernaryPhaseDiagramAttributes( IBrowseItemQueueManager browseItemQueueManager )
            : base( browseItemQueueManager )
        {
        }

        /// <summary>
        /// Adds an object.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The key value.</param>
        public override void AddObject( IFlowsheet parent, EntityParser entityParser )
        {
            // Add and update share one path because a browse notification for an existing diagram
            // can arrive as an add; the lookup by object key decides which case applies.
            AddOrUpdate( parent, entityParser );
        }

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The key value.</param>
        public override void UpdateObject( IFlowsheet parent, EntityParser entityParser )
        {
            AddOrUpdate( parent, entityParser );
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="entityParser">The browse data.</param>
        public override void RemoveObject( IFlowsheet flowsheet, EntityParser entityParser )
        {
            // Lookup is by the "ObjectKey" property, so a remove message without a matching key is
            // ignored with no error.
            var ternaryPhaseDiagram = GetTernaryPhaseDiagram( flowsheet, entityParser );
            if ( ternaryPhaseDiagram != null )
            {
                // Subscriptions are cleared before the diagram leaves the collection, while it is
                // still reachable through the flowsheet's monitoring.
                ternaryPhaseDiagram.Monitoring.ClearAllSubscription( ternaryPhaseDiagram.Sim );
                flowsheet.GetTernaryPhaseDiagrams().Remove( ternaryPhaseDiagram );

                // Cleanup runs last, after the diagram is no longer in the flowsheet collection,
                // so nothing can find it half torn down.
                ternaryPhaseDiagram.OnCleanupCalled();
            }
        }

        /// <summary>
        /// Adds the or update.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="entityParser">The browse data.</param>
        private static void AddOrUpdate( IFlowsheet flowsheet, EntityParser entityParser )
        {
            // A null result means no diagram with this object key exists yet, so a new one is
            // built from the message.
            var ternaryPhaseDiagram = GetTernaryPhaseDiagram( flowsheet, entityParser );
            var isAdd = false;
            if ( ternaryPhaseDiagram == null )
            {
                var ternaryPhaseDiagramId = GetTernaryPhaseDiagramId( entityParser );
                var name = GetTernaryPhaseDiagramName( entityParser );
                // Name and object key are fixed at construction; later updates do not change the
                // key, which is what later lookups match on.
                ternaryPhaseDiagram = new TernaryPhaseDiagram( flowsheet, name ) { ObjectId = ternaryPhaseDiagramId };
                isAdd = true;
            }

            // Populate and graphical update run before the add, so collection listeners see a
            // fully filled diagram.
            entityParser.Populate( ternaryPhaseDiagram );
            BrowseItemAttributes.UpdateGraphicalObject( entityParser, ternaryPhaseDiagram );

            if ( isAdd )
            {
                flowsheet.GetTernaryPhaseDiagrams().Add( ternaryPhaseDiagram );
            }

            // Runs for both paths, but returns at once for a newly added diagram.
            UpdateFluidComposition( entityParser, ternaryPhaseDiagram, isAdd );
        }

        /// <summary>
        /// Gets the name of the ternary phase diagram.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <returns>Returns ternary phase diagram name.</returns>
        private static string GetTernaryPhaseDiagramName( EntityParser entityParser )
        {
            return entityParser.GetPropertyValue<string>( "Name" );
        }

        /// <summary>
        /// Gets the id of ternary phase diagram.
        /// </summary>
        /// <param name="entityParser">The entity parser.</param>
        /// <returns>Returns ternary phase diagram id.</returns>
        private static long GetTernaryPhaseDiagramId( EntityParser entityParser )
        {
            return entityParser.GetPropertyValue<long>( "ObjectKey" );
        }

        /// <summary>
        /// Gets the ternary phase diagram.
        /// </summary>
        /// <param name="flowsheet">The flowsheet.</param>
        /// <param name="entityParser">The entity parser.</param>
        /// <returns>Returns TernaryPhaseDiagram.</returns>
        private static ITernaryPhaseDiagram GetTernaryPhaseDiagram( IFlowsheet flowsheet, EntityParser entityParser )
        {
            var ternaryPhaseDiagramId = GetTernaryPhaseDiagramId( entityParser );
            // Object keys are expected to be unique per flowsheet; with duplicates only the first
            // match is ever updated or removed.
            return flowsheet.GetTernaryPhaseDiagrams().FirstOrDefault( c => c.ObjectId == ternaryPhaseDiagramId );
        }

        /// <summary>
        /// Updates the fluid component written with end-to-end data.
        /// </summary>
        /// <param name="entityParser">The entityParser.</param>
        /// <param name="ternaryPhaseDiagram">The Ternary Phase Diagram.</param>
        /// <param name="isAdd">If the TernaryPhaseDiagram is newly added then isAdd is true otherwise false.</param>
        private static void UpdateFluidComposition( EntityParser entityParser, ITernaryPhaseDiagram ternaryPhaseDiagram, bool isAdd )
        {
            // Fluid components are only taken from update messages; a first add leaves them as the
            // constructor set them.
            if ( isAdd )
            {
                return;
            }

            var fluidComponentsObject = entityParser.GetRawPropertyValue<JArray>( "FluidComponents" );
            // A message without "FluidComponents" keeps the current list instead of clearing it.
            if ( fluidComponentsObject != null )
            {
                // The array is reparsed from its text so the new collection holds no link to the
                // parser's JSON tokens.
                var fluidComponents = JArray.Parse( fluidComponentsObject.ToString() )
                    .ToObject<ObservableRangeCollection<string>>();

                ternaryPhaseDiagram.FluidComponents = fluidComponents;
            }
        }
    }
}
