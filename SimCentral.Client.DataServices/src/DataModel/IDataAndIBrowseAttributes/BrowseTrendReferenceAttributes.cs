namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System.ComponentModel.Composition;
    using System.Linq;

    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    /// <summary>
    /// Class BrowseTrendReferenceAttributes
    /// </summary>
    [BrowseTypeAttributes( "TrendReference", typeof( IBrowseTypeAttributes<IFlowsheet> ) )]
    [PartCreationPolicy( CreationPolicy.Shared )]
    public class BrowseTrendReferenceAttributes : IBrowseTrendReferenceAttributes, IBrowseTypeAttributes<IFlowsheet>
    {
        /// <summary>
        /// Adds the object.
        /// </summary>
        /// <param name="parentModel">The parent model.</param>
        /// <param name="trendReferenceData">The trend reference data.</param>
        public void AddObject( IFlowsheet parentModel, EntityParser trendReferenceData )
        {
            var name = trendReferenceData.GetPropertyValue<string>( "Name" );
            // Object key and revision are read as int here, while the owner key is read as long.
            var objectid = trendReferenceData.GetPropertyValue<int>( "ObjectKey" );
            var revision = trendReferenceData.GetPropertyValue<int>( "Revision" );
            var ownerObjectKey = trendReferenceData.GetPropertyValue<long>( "OwnerObjectKey" );

            // A reference whose owning trend is not loaded yet is ignored on add.
            ITrend trend = parentModel.Trends.FirstOrDefault( t => t.ObjectId == ownerObjectKey );
            if ( trend != null )
            {
                AddOrUpdateTrendReferenceToCanvas( trend, name, objectid, revision, trendReferenceData );
            }
        }

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="parentModel">The parent model.</param>
        /// <param name="trendReferenceData">The trend reference data.</param>
        public void UpdateObject( IFlowsheet parentModel, EntityParser trendReferenceData )
        {
            var name = trendReferenceData.GetPropertyValue<string>( "Name" );
            var objectid = trendReferenceData.GetPropertyValue<int>( "ObjectKey" );
            var ownerObjectKey = trendReferenceData.GetPropertyValue<long>( "OwnerObjectKey" );
            var revision = trendReferenceData.GetPropertyValue<int>( "Revision" );

            // Update falls back to adding the reference when the trend has no graphical object
            // with this name.
            AddOrUpdateTrendReferenceToCanvas( parentModel.Trends.FirstOrDefault( t => t.ObjectId == ownerObjectKey ), name, objectid, revision, trendReferenceData );
        }

        /// <summary>
        /// Adds the or update trend reference to canvas.
        /// </summary>
        /// <param name="trend">The trend.</param>
        /// <param name="name">The name.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="revision">The revision.</param>
        /// <param name="entityParser">The browse data.</param>
        public static void AddOrUpdateTrendReferenceToCanvas( ITrend trend, string name, int objectId, int revision, EntityParser entityParser )
        {
            if ( trend != null && trend.GraphicalObjects != null )
            {
                // The existing reference is found by name; removal instead finds it by object key.
                var trendReference = trend.GraphicalObjects.GetSimObject( name );
                if ( trendReference == null )
                {
                    AddTrendReferenceToCanvas( trend, name, objectId, revision, entityParser );
                }
                else
                {
                    BrowseItemAttributes.UpdateGraphicalObjects( entityParser, trendReference );
                }
            }
        }

        /// <summary>
        /// Adds the trend reference to canvas.
        /// </summary>
        /// <param name="trend">The trend.</param>
        /// <param name="name">The name.</param>
        /// <param name="objectId">The object id.</param>
        /// <param name="vrevision">The revision.</param>
        /// <param name="entityParser">The browse data.</param>
        private static void AddTrendReferenceToCanvas( ITrend trend, string name, int objectId, int vrevision, EntityParser entityParser )
        {
            // The revision is stored in ItemId.
            var trendReference = new TrendReference( name, trend ) { ObjectId = objectId, ItemId = vrevision };
            // Graphics are set before the add so the canvas never shows a reference without its
            // layout.
            BrowseItemAttributes.UpdateGraphicalObjects( entityParser, trendReference );
            trend.GraphicalObjects.Add( trendReference );
        }

        /// <summary>
        /// Removes the object.
        /// </summary>
        /// <param name="parentModel">The parent model.</param>
        /// <param name="trendReferenceData">The trend reference data.</param>
        public void RemoveObject( IFlowsheet parentModel, EntityParser trendReferenceData )
        {
            var objectId = trendReferenceData.GetPropertyValue<int>( "ObjectKey" );
            var ownerObjectKey = trendReferenceData.GetPropertyValue<long>( "OwnerObjectKey" );

            ITrend trend = parentModel.Trends.FirstOrDefault( t => t.ObjectId == ownerObjectKey );
            // The int key is widened to long so the lookup matches by object key and not by name.
            var trendReference = trend != null ? trend.GraphicalObjects.GetSimObject( objectId ) : null;
            if ( trendReference != null )
            {
                trend.GraphicalObjects.Remove( trendReference );
                // Cleanup is called on the removed reference, not on the owning trend.
                (trendReference as SimObject)?.OnCleanupCalled();
            }
        }
    }
}
