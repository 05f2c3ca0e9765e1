/*
 * Keeps a flowsheet's trends and their axis and time-series children in step with browse data.
 * AddObject and UpdateObject both create or refresh a trend matched by ObjectKey, while
 * RemoveObject finds the trend by Name and tears it down. SetupMonitor attaches a browse monitor
 * to a trend, and that monitor's entity collection events then drive the child handlers: Add and
 * Replace create or update children, and Remove deletes them. After each of these events, the
 * queue manager's message count for the trend is reset, whether or not handling succeeded.
 */
namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    using System;
    using System.Collections.Specialized;
    using System.ComponentModel.Composition;
    using System.Linq;

    using Ixvoto.Utilities.IBrowse;

    using SimCentral.Client.DataServices.DataModel.Abstract;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

    using EntityInfo = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts.EntityInfo;

    /// <summary>
    /// Class BrowseTrendAttributes
    /// </summary>
    [BrowseTypeAttributes( "Trend", typeof( IBrowseTypeAttributes<IFlowsheet> ) )]
    [PartCreationPolicy( CreationPolicy.Shared )]
    [ExportBrowseMonitorCollection( typeof( ITrend ) )]
    public class BrowseTrendAttributes : IBrowseTrendAttributes, IBrowseTypeAttributes<IFlowsheet>
    {
        /// <summary>
        /// Setups the monitor.
        /// </summary>
        /// <param name="trend">The trend.</param>
        /// <param name="type">The type.</param>
        public void SetupMonitor( ITrend trend, IBrowseMonitors type )
        {
            // The monitor is keyed by the trend's ObjectId, so each trend gets its own monitor for
            // the given monitor type.
            var monitor = BrowseItemAttributes.SetupIBrowseMonitor( trend, type, trend.ObjectId );
            trend.Monitoring.RegisterMonitor( monitor, type );
            // The handler is attached before Start, so entity changes raised once the monitor runs
            // reach it. The lambda captures this trend and type, so events from this monitor only
            // touch this trend.
            monitor.Entities.CollectionChanged += ( _, args ) => EntitiesOnCollectionChanged( trend, type, args );
            monitor.Start( trend.Name );
        }

        /// <summary>
        /// This attribute will not unregister monitor.
        /// </summary>
        /// <param name="parentObject">The parent object.</param>
        /// <param name="type">The monitor type.</param>
        public void UnregisterMonitor( ITrend parentObject, IBrowseMonitors type )
        {
        }

        /// <summary>
        /// Entities the on collection changed.
        /// </summary>
        /// <param name="trend">The trend.</param>
        /// <param name="type">The type.</param>
        /// <param name="notifyCollectionChangedEventArgs">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private static void EntitiesOnCollectionChanged( ITrend trend, IBrowseMonitors type, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs )
        {
            // The finally block resets the queue length even if a child handler throws. It also
            // runs for actions the switch ignores, such as Move or Reset.
            try
            {
                switch ( notifyCollectionChangedEventArgs.Action )
                {
                    case NotifyCollectionChangedAction.Add:
                        foreach ( EntityInfo addedEntity in notifyCollectionChangedEventArgs.NewItems )
                        {
                            AddOrUpdateTrendChildren( type, trend, addedEntity );
                        }

                        // History points are re-read only after a batch of additions, not after
                        // replacements. The call comes once, after every added child has been
                        // applied.
                        trend.ReadHistoryDataPoints( true );

                        break;
                    // Replace only applies NewItems through the add-or-update path. Children
                    // matched by ObjectKey are updated in place, and OldItems are not deleted.
                    case NotifyCollectionChangedAction.Replace:
                        foreach ( EntityInfo replacedEntity in notifyCollectionChangedEventArgs.NewItems )
                        {
                            AddOrUpdateTrendChildren( type, trend, replacedEntity );
                        }

                        break;
                    case NotifyCollectionChangedAction.Remove:
                        // Remove works from OldItems, because NewItems is empty for a removal.
                        DeleteTrendChildren( trend, notifyCollectionChangedEventArgs );
                        break;
                }
            }
            finally
            {
                BrowseItemAttributes.BrowseItemQueueManager.ResetMessageQueueLength( trend, notifyCollectionChangedEventArgs, type );
            }
        }

        /// <summary>
        /// Adds the or update trend.
        /// </summary>
        /// <param name="trendData">The trend data.</param>
        /// <param name="parentModel">The parent model.</param>
        private static void AddOrUpdateTrend( EntityParser trendData, IFlowsheet parentModel )
        {
            var itemName = trendData.GetPropertyValue<string>( "Name" );
            var objectid = trendData.GetPropertyValue<long>( "ObjectKey" );

            // A null or empty Name makes the whole message a no-op, so no trend is created or
            // updated.
            if ( !String.IsNullOrEmpty( itemName ) )
            {
                // The trend is matched by ObjectKey rather than Name. A renamed trend is therefore
                // updated in place, and its Name is overwritten on the next line.
                ITrend trend = parentModel.Trends.FirstOrDefault( m => m.ObjectId == objectid );
                // This returns the existing trend, or a new one already added to Trends.
                // ProcessEntity and the property updates then run on a trend that is already in
                // the collection.
                trend = AddTrendAndUpdateSubscription( parentModel, trend, itemName, objectid );
                trend.Name = itemName;
                trend.ProcessEntity( trendData );

                // Configuration, TimeSpan and TickFormat are applied after ProcessEntity, so they
                // are set last.
                UpdateTrendProperties( trendData, trend );
            }
        }

        /// <summary>
        /// Adds the trend and update subscription.
        /// </summary>
        /// <param name="parentModel">The parent model.</param>
        /// <param name="trend">The trend.</param>
        /// <param name="itemName">The item name.</param>
        /// <param name="objectid">The objectid.</param>
        private static ITrend AddTrendAndUpdateSubscription( IFlowsheet parentModel, ITrend trend, string itemName, long objectid )
        {
            if ( trend == null )
            {
                trend = new Trend( parentModel, itemName ) { ObjectId = objectid };
                parentModel.Trends.Add( trend );
            }

            return trend;
        }

        /// <summary>
        /// Updates the trend properties.
        /// </summary>
        /// <param name="trendData">The trend data.</param>
        /// <param name="trend">The trend.</param>
        private static void UpdateTrendProperties( EntityParser trendData, ITrend trend )
        {
            BrowsePlotAttributes.UpdateConfigurationProperties( trend, trendData );
            double timeSpan;
            // Each optional property is assigned only when the parser finds it. A missing key
            // leaves the trend's current value unchanged.
            if ( trendData.TryGetPropertyValue( "TimeSpan", out timeSpan ) )
            {
                trend.TimeSpan = timeSpan;
            }

            string tickFormat;
            if ( trendData.TryGetPropertyValue( "TickFormat", out tickFormat ) )
            {
                // Enum.Parse is case-sensitive here. A TickFormat string that is not a member name
                // throws ArgumentException, and the exception leaves this handler.
                trend.TickFormat = (CommonConstants.TrendTickFormat)Enum.Parse( typeof( CommonConstants.TrendTickFormat ), tickFormat );
            }
        }

        /// <summary>
        /// Deletes the trend children.
        /// </summary>
        /// <param name="trend">The trend.</param>
        /// <param name="notifyCollectionChangedEventArgs">The <see cref="NotifyCollectionChangedEventArgs" /> instance containing the event data.</param>
        private static void DeleteTrendChildren( ITrend trend, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs )
        {
            // The shared SyncRoot lock is held across the whole loop, so a batch of deletions runs
            // as one unit against other code that locks the same object.
            lock ( BrowseItemAttributes.SyncRoot ) foreach ( EntityInfo addedEntity in notifyCollectionChangedEventArgs.OldItems )
            {
                DeleteTrendChildren( trend, addedEntity );
            }
        }

        /// <summary>
        /// Removal is decided per entity by its ItemType. TrendAxis entries and unknown types cause
        /// no change on removal.
        /// </summary>
        internal static void DeleteTrendChildren( ITrend trend, EntityInfo addedEntity )
        {
            var childData = new EntityParser();
            childData.Parse( addedEntity );
            var attribute = childData.GetPropertyValue<string>( "ItemType" );
            switch ( attribute )
            {
                case "TrendAxis":
                    break;
                case "TrendTimeSeries":
                    DeleteTrendTimeSeries( trend, childData );
                    break;
            }
        }

        /// <summary>
        /// Deletes the trend time series.
        /// </summary>
        /// <param name="trend">The trend.</param>
        /// <param name="entityParser">The browse data.</param>
        private static void DeleteTrendTimeSeries( ITrend trend, EntityParser entityParser )
        {
            var variablePrimaryKey = entityParser.GetPropertyValue<string>( "VariablePrimaryKey" );

            // Time series are found by VariablePrimaryKey on removal, whereas the add path matches
            // them by ObjectKey.
            var timeSeries = trend.TrendTimeSeriesCollection.FirstOrDefault( t => t.VariablePrimaryKey == variablePrimaryKey );
            if ( timeSeries != null )
            {
                // The series is unsubscribed before it leaves the collection, while it still holds
                // its Owner and key.
                UnSubscribeTrendTimeSeries( timeSeries );
            }

            trend.TrendTimeSeriesCollection.Remove( timeSeries );
        }

        /// <summary>
        /// Unsubscribes the trend time series.
        /// </summary>
        /// <param name="trendTimeSeries">The trend time series.</param>
        private static void UnSubscribeTrendTimeSeries( ITrendTimeSeries trendTimeSeries )
        {
            // String Format : 'Trend.TrendName.ItemToCreateReferance[AddReferenceKey]'
            var parsedVariablePrimaryKey = trendTimeSeries.VariablePrimaryKey.Substring( trendTimeSeries.VariablePrimaryKey.IndexOf( '.', trendTimeSeries.VariablePrimaryKey.IndexOf( '.' ) + 1 ) + 1 );

            // If variable has an array index
            if ( parsedVariablePrimaryKey.Contains( '[' ) )
            {
                // For example, "Trend.T1.Pump1.Flow[2]" is first cut after its second dot to
                // "Pump1.Flow[2]". This line takes "2]", the next drops the last character to give
                // index "2", and the name becomes "Pump1.Flow".
                var arrayIndex = parsedVariablePrimaryKey.Substring( parsedVariablePrimaryKey.IndexOf( '[' ) + 1 );
                // This assumes the closing bracket is the final character, since exactly one
                // trailing character is dropped.
                arrayIndex = arrayIndex.Substring( 0, arrayIndex.Length - 1 );
                parsedVariablePrimaryKey = parsedVariablePrimaryKey.Substring( 0, parsedVariablePrimaryKey.IndexOf( '[' ) );
                trendTimeSeries.Owner.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItemsByName( parsedVariablePrimaryKey, arrayIndex, trendTimeSeries );
            }
            else
            {
                // Without a bracket, the whole remainder after the second dot is used as the name,
                // such as "Pump1.Flow" from "Trend.T1.Pump1.Flow".
                trendTimeSeries.Owner.Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItemsByName( parsedVariablePrimaryKey, trendTimeSeries );
            }
        }

        /// <summary>
        /// Adds the or update trend child items.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="trend">The trend.</param>
        /// <param name="addedEntity">The message.</param>
        public static void AddOrUpdateTrendChildren( IBrowseMonitors type, ITrend trend, EntityInfo addedEntity )
        {
            var childData = new EntityParser();
            childData.Parse( addedEntity );

            // The child kind comes from the ItemType property. Types other than TrendAxis and
            // TrendTimeSeries are ignored.
            var attribute = childData.GetPropertyValue<string>( "ItemType" );
            switch ( attribute )
            {
                case "TrendAxis":
                    BrowsePlotAttributes.AddOrUpdateTrendAxis( trend, childData );
                    break;
                case "TrendTimeSeries":
                    AddOrUpdateTrendTimeSeries( type, trend, childData );
                    break;
            }
        }

        /// <summary>
        /// Adds the or update trend time series.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="trend">The trend.</param>
        /// <param name="entityParser">The browse data.</param>
        private static void AddOrUpdateTrendTimeSeries( IBrowseMonitors type, ITrend trend, EntityParser entityParser )
        {
            var variablePrimaryKey = entityParser.GetPropertyValue<string>( "VariablePrimaryKey" );
            var timeSeriesObjectId = entityParser.GetPropertyValue<long>( "ObjectKey" );

            // An existing series is matched by ObjectKey. The result decides both whether to
            // create and, later, whether to add to the collection.
            ITrendTimeSeries trendTimeSeriesexits = trend.TrendTimeSeriesCollection.FirstOrDefault( t => t.ObjectId == timeSeriesObjectId );

            ITrendTimeSeries trendTimeSeries = trendTimeSeriesexits;

            // This returns either a newly built and subscribed series or the existing one with its
            // reference fields refreshed.
            trendTimeSeries = CreateTrendTimeSeries( type, trend, entityParser, trendTimeSeriesexits, trendTimeSeries, variablePrimaryKey );
            SetTrendTimeSeriesProperties( trend, entityParser, trendTimeSeries, trendTimeSeriesexits );
        }

        private static ITrendTimeSeries CreateTrendTimeSeries( IBrowseMonitors type, ITrend trend, EntityParser entityParser,
                                                               ITrendTimeSeries trendTimeSeriesexits, ITrendTimeSeries trendTimeSeries, string variablePrimaryKey )
        {
            if ( trendTimeSeriesexits == null )
            {
                // The new series is built from ReferencesType, ReferenceKey and ObjectKey, which
                // are read unconditionally. It is subscribed before being added to the trend's
                // collection, which happens in SetTrendTimeSeriesProperties.
                trendTimeSeries = new TrendTimeSeries( trend )
                {
                    VariablePrimaryKey = variablePrimaryKey,
                    ReferencesType = entityParser.GetPropertyValue<string>( "ReferencesType" ),
                    ReferenceKey = entityParser.GetPropertyValue<long>( "ReferenceKey" ),
                    ObjectId = entityParser.GetPropertyValue<long>( "ObjectKey" )
                };

                SubscribeTrendTimeSeries( type, trendTimeSeries );
            }
            else
            {
                // An existing series only has the reference fields that are present in the message
                // overwritten.
                UpdateTimeSeries( entityParser, trendTimeSeries );
            }

            return trendTimeSeries;
        }

        /// <summary>
        /// Updates the time series.
        /// </summary>
        /// <param name="entityParser">The browse data.</param>
        /// <param name="trendTimeSeries">The Trend time series.</param>
        private static void UpdateTimeSeries( EntityParser entityParser, ITrendTimeSeries trendTimeSeries )
        {
            string referencesType;
            if ( entityParser.TryGetPropertyValue( "ReferencesType", out referencesType ) )
            {
                trendTimeSeries.ReferencesType = referencesType;
            }

            long referenceKey;
            if ( entityParser.TryGetPropertyValue( "ReferenceKey", out referenceKey ) )
            {
                trendTimeSeries.ReferenceKey = referenceKey;
            }

            string variablePrimaryKey;
            if ( entityParser.TryGetPropertyValue( "VariablePrimaryKey", out variablePrimaryKey ) )
            {
                trendTimeSeries.VariablePrimaryKey = variablePrimaryKey;
            }
        }

        /// <summary>
        /// Sets the trend time series properties.
        /// </summary>
        /// <param name="trend">The trend.</param>
        /// <param name="entityParser">The browse data.</param>
        /// <param name="trendTimeSeries">The trend time series.</param>
        /// <param name="trendTimeSeriesexits">The trend scheme data.</param>
        private static void SetTrendTimeSeriesProperties( ITrend trend, EntityParser entityParser, ITrendTimeSeries trendTimeSeries, ITrendTimeSeries trendTimeSeriesexits )
        {
            // ProcessEntity runs first, and the optional fields below are then set only when
            // present in the parser.
            trendTimeSeries.ProcessEntity( entityParser );
            long modelObjectKey;
            if ( entityParser.TryGetPropertyValue( "ModelObjectKey", out modelObjectKey ) )
            {
                trendTimeSeries.ModelObjectKey = modelObjectKey;
            }

            bool isUnitsSetByUser;
            if ( entityParser.TryGetPropertyValue( "IsUnitsSetByUser", out isUnitsSetByUser ) )
            {
                trendTimeSeries.IsUnitsSetByUser = isUnitsSetByUser;
            }

            string displayUnit;
            if ( entityParser.TryGetPropertyValue( "DisplayUnit", out displayUnit ) )
            {
                trendTimeSeries.DisplayUnit = displayUnit;
            }

            string simObjectDisplayUnit;
            if ( entityParser.TryGetPropertyValue( "SimObjectDisplayUnit", out simObjectDisplayUnit ) )
            {
                trendTimeSeries.SimObjectDisplayUnit = simObjectDisplayUnit;
            }

            string description;
            if ( entityParser.TryGetPropertyValue( "Description", out description ) )
            {
                trendTimeSeries.Description = description;
            }

            // Only a newly created series is added, so repeated updates never duplicate an entry
            // in the collection.
            if ( trendTimeSeriesexits == null )
            {
                trend.TrendTimeSeriesCollection.Add( trendTimeSeries );
            }
        }

        /// <summary>
        /// Subscribes the trend time series.
        /// </summary>
        /// <param name="type">The type.</param>
        /// <param name="trendTimeSeries">The trend time series.</param>
        private static void SubscribeTrendTimeSeries( IBrowseMonitors type, ITrendTimeSeries trendTimeSeries )
        {
            // Properties are registered for IData first. Value monitoring is turned on only when
            // the series has an Owner that already holds a monitor of this type.
            trendTimeSeries.RegisterPropertiesForIData();
            if ( trendTimeSeries.Owner != null )
            {
                var monitor = trendTimeSeries.Owner.Monitoring.GetMonitorForType( type );
                if ( monitor != null )
                {
                    // Monitoring is enabled by the monitor's id, so it applies to that whole
                    // monitor rather than to this one series.
                    trendTimeSeries.Owner.Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues( monitor.MonitorId, true );
                }
            }
        }

        /// <summary>
        /// Adds an object.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The key value.</param>
        public void AddObject( IFlowsheet parent, EntityParser entityParser )
        {
            // Add and Update share one path. An Add for an ObjectKey that already exists therefore
            // updates that trend.
            AddOrUpdateTrend( entityParser, parent );
        }

        /// <summary>
        /// Updates the object.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The key value.</param>
        public void UpdateObject( IFlowsheet parent, EntityParser entityParser )
        {
            AddOrUpdateTrend( entityParser, parent );
        }

        /// <summary>
        /// Removes an object.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="entityParser">The key value.</param>
        public void RemoveObject( IFlowsheet parent, EntityParser entityParser )
        {
            string itemName = entityParser.GetPropertyValue<string>( "Name" );
            // Removal looks the trend up by Name, unlike add and update, which use ObjectKey. An
            // unknown name makes the call a no-op.
            var trend = parent.Trends.GetSimObject( itemName );

            if ( trend != null )
            {
                // Every graphical object is removed, last first, before the trend itself is
                // detached.
                foreach ( var graphicalObject in trend.GraphicalObjects.Reverse( ) )
                {
                    trend.GraphicalObjects.Remove( graphicalObject );
                }

                // Subscriptions are cleared while the trend is still in the flowsheet. It is then
                // removed from Trends, and cleanup runs last.
                trend.Monitoring.ClearAllSubscription( trend.Sim );
                parent.Trends.Remove( trend );

                trend.OnCleanupCalled();
            }
        }
    }
}
