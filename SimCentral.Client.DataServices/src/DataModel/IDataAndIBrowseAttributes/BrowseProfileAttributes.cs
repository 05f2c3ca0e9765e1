/*
 * Keeps a flowsheet's profiles and their children in step with browse messages. Adding and
 * updating a profile both go through AddOrUpdate, which matches the profile by object key, creates
 * it if absent, and then hands the message to the profile and to BrowsePlotAttributes. Removal
 * matches by name instead and tears the profile down. SetupMonitor starts a per-profile monitor
 * whose entity collection changes are routed to EntitiesOnCollectionChanged. That method
 * dispatches each entity by its ItemType to the profile item, variable item or trend axis
 * handlers, and then resets the queue length through the shared queue manager. The queue manager
 * given at construction is the only state an instance holds.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Browse.V3.Contracts;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;

namespace SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes
{
    /// <summary>
    /// Handles IBrowse object messages of type Profile.
    /// </summary>
    [ExportBrowseMonitorCollection(typeof(IProfile))]
    [BrowseTypeAttributes("Profile", typeof(IBrowseTypeAttributes<IFlowsheet>))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class BrowseProfileAttributes : IBrowseProfileAttributes, IBrowseTypeAttributes<IFlowsheet>
    {
        /// <summary>
        /// Used only in the finally block of EntitiesOnCollectionChanged; the parameterless
        /// constructor fills it from BrowseItemQueueManager.Instance.Value.
        /// </summary>
        private readonly IBrowseItemQueueManager browseItemQueueManager;

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseProfileAttributes"/> class.
        /// </summary>
        [ImportingConstructor]
        public BrowseProfileAttributes() : this(BrowseItemQueueManager.Instance.Value)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="BrowseProfileAttributes"/> class.
        /// </summary>
        /// <param name="browseItemQueueManager">The browse Item MessageQueue manager.</param>
        public BrowseProfileAttributes(IBrowseItemQueueManager browseItemQueueManager)
        {
            // The manager is stored as given and is first used when a monitored collection change
            // is handled.
            this.browseItemQueueManager = browseItemQueueManager;
        }

        /// <summary>
        /// Adds a new Profile object to its parent tree.
        /// </summary>
        /// <param name="parent">The parent of Profile object.</param>
        /// <param name="entityParser">The notified profile message.</param>
        public void AddObject(IFlowsheet parent, EntityParser entityParser)
        {
            // Add and update share one path, so an add for a key already in Profiles acts as an
            // update, and an update for an unknown key creates the profile.
            AddOrUpdate(parent, entityParser);
        }

        /// <summary>
        /// Updates a Profile object to its parent tree.
        /// </summary>
        /// <param name="parent">The parent of the Profile object.</param>
        /// <param name="entityParser">The notified profile message.</param>
        public void UpdateObject(IFlowsheet parent, EntityParser entityParser)
        {
            AddOrUpdate(parent, entityParser);
        }

        /// <summary>
        /// Removes profile object from parent tree.
        /// </summary>
        /// <param name="parent">The parent of the Profile object.</param>
        /// <param name="entityParser">The notified profile message.</param>
        public void RemoveObject(IFlowsheet parent, EntityParser entityParser)
        {
            string profileName = entityParser.GetPropertyValue<string>("Name");
            // Removal matches by Name using an ordinal, case-sensitive comparison, unlike
            // AddOrUpdate, which matches by ObjectKey; a name with no match leaves the flowsheet
            // unchanged.
            IProfile profile = parent.Profiles.FirstOrDefault(a => a.Name.Equals(profileName, StringComparison.Ordinal));
            if (profile != null)
            {
                // Graphical objects are removed one at a time, last to first, each through the
                // collection's own Remove rather than by clearing it in one step.
                foreach (IGraphicalObject item in profile.GraphicalObjects.Reverse())
                {
                    profile.GraphicalObjects.Remove(item);
                }

                // Monitoring subscriptions are cleared for the profile's Sim before the profile
                // leaves Profiles; cleanup on the profile itself runs only after it is detached.
                profile.Monitoring.ClearAllSubscription(profile.Sim);
                parent.Profiles.Remove(profile);
                profile.OnCleanupCalled();
            }
        }

        /// <summary>
        /// Subscribes to the appropriate message queue.
        /// </summary>
        /// <param name="parentObject">The profile object for which the message queue is being set.</param>
        /// <param name="type">The <see cref="IBrowse"/> monitor type.</param>
        public void SetupMonitor(IProfile parentObject, IBrowse.IBrowseMonitors type)
        {
            // The monitor is keyed by the profile's ObjectId and typed by the requested monitor
            // kind.
            var monitor = BrowseItemAttributes.SetupIBrowseMonitor<IProfile>(parentObject, type, parentObject.ObjectId);
            // The handler is attached before Start is called, so changes raised once the monitor
            // starts reach it; the lambda captures the profile and the monitor type for each
            // event.
            monitor.Entities.CollectionChanged += (_, args) =>
            {
                // The profile must implement IInternalProfile, or this cast throws; add and
                // replace events further require the concrete Profile class.
                EntitiesOnCollectionChanged((IInternalProfile)parentObject, type, args);
            };
            monitor.Start(parentObject.Name, null);
        }

        /// <summary>
        /// Stops subscribing to the appropriate message queue.
        /// </summary>
        /// <param name="parentObject">The profile object for which the message queue is being set.</param>
        /// <param name="type">The <see cref="IBrowse"/> monitor type.</param>
        public void UnregisterMonitor(IProfile parentObject, IBrowse.IBrowseMonitors type)
        {
            // Always throws, so a profile monitor cannot be stopped through this class.
            throw new NotSupportedException();
        }

        private static void AddOrUpdate(IFlowsheet parent, EntityParser entityParser)
        {
            string profileName = entityParser.GetPropertyValue<string>("Name");
            // ObjectKey is read as a long, and the profile is found by this key, not by its name.
            long objectid = entityParser.GetPropertyValue<long>("ObjectKey");
            IProfile profile = parent.Profiles.FirstOrDefault(m => m.ObjectId == objectid);

            if (profile == null)
            {
                // A new profile takes the parsed name as is. An existing one is renamed only when
                // the message carries a non-empty Name. For example, an existing profile with key
                // 7 named "A" keeps the name "A" when a message for key 7 has an empty Name.
                profile = new Profile(parent, profileName) { ObjectId = objectid };
                parent.Profiles.Add(profile);
            }
            else if (!string.IsNullOrEmpty(profileName))
            {
                profile.Name = profileName;
            }

            // Both new and existing profiles process the whole message and then get their plot
            // configuration properties updated from it.
            profile.ProcessEntity(entityParser);
            BrowsePlotAttributes.UpdateConfigurationProperties(profile, entityParser);
        }

        private void EntitiesOnCollectionChanged(IInternalProfile profile, IBrowse.IBrowseMonitors type, NotifyCollectionChangedEventArgs notifyCollectionChangedEventArgs)
        {
            // The finally block resets the queue length for every action, including ignored ones,
            // and also when a child handler throws; the exception still propagates.
            try
            {
                switch (notifyCollectionChangedEventArgs.Action)
                {
                    case NotifyCollectionChangedAction.Add:
                        using (LogUtilities.DiagCommunication.Measure.Block(profile.Name, "NotifyCollectionChangedAction.Add"))
                        {
                            foreach (EntityInfo addedEntity in notifyCollectionChangedEventArgs.NewItems)
                            {
                                // Each added entity is parsed and dispatched on its own; a failure
                                // on one entity stops processing of the rest in this event.
                                AddOrUpdateProfileChildren((Profile)profile, addedEntity);
                            }

                            return;
                        }

                    case NotifyCollectionChangedAction.Remove:
                        using (LogUtilities.DiagCommunication.Measure.Block(profile.Name, "NotifyCollectionChangedAction.Remove"))
                        {
                            foreach (EntityInfo removedEntity in notifyCollectionChangedEventArgs.OldItems)
                            {
                                RemoveProfileChildren(profile, removedEntity);
                            }

                            return;
                        }

                    case NotifyCollectionChangedAction.Replace:
                        using (LogUtilities.DiagCommunication.Measure.Block(profile.Name, "NotifyCollectionChangedAction.Replace"))
                        {
                            // Replace is handled like Add, using only NewItems; OldItems are not
                            // removed, so children are updated in place through their name or key
                            // lookups.
                            foreach (EntityInfo addedEntity in notifyCollectionChangedEventArgs.NewItems)
                            {
                                AddOrUpdateProfileChildren((Profile)profile, addedEntity);
                            }

                            return;
                        }

                    case NotifyCollectionChangedAction.Move:
                    // Move and Reset make no change to the profile model, though the finally block
                    // still runs.
                    case NotifyCollectionChangedAction.Reset:
                    default:
                        return;
                }
            }
            finally
            {
                browseItemQueueManager.ResetMessageQueueLength(profile, notifyCollectionChangedEventArgs, type);
            }
        }

        private static void RemoveProfileChildren(IInternalProfile profile, EntityInfo removedEntity)
        {
            var entityParser = new EntityParser();
            entityParser.Parse(removedEntity);
            // ItemType selects the handler; any other type is ignored here, as it is on the add
            // path.
            var objectType = entityParser.GetPropertyValue<string>("ItemType");
            switch (objectType)
            {
                case "ProfileItem":
                    var entityName = entityParser.GetPropertyValue<string>("Name");
                    // Profile items are removed by Name, while variable items below are removed by
                    // ObjectKey within their owning profile item.
                    profile.RemoveProfileItem(entityName);
                    break;
                case "VariableItem":
                    var removedObjectKey = entityParser.GetPropertyValue<long>("ObjectKey");
                    var profileItemId = entityParser.GetPropertyValue<string>("OwnerObjectKey");
                    // OwnerObjectKey arrives as a string and is compared with each profile item's
                    // ObjectId formatted with the invariant culture. For example, an owner key of
                    // "42" matches a profile item with ObjectId 42, whatever the current locale.
                    IProfileItem result = profile.ProfileItems.FirstOrDefault(a => a.ObjectId.ToString(CultureInfo.InvariantCulture) == profileItemId);
                    if (result == null)
                    {
                        // A variable item whose owner profile item is not found is skipped without
                        // error.
                        return;
                    }

                    result.RemoveVariableItem(removedObjectKey);
                    break;
                case "TrendAxis":
                    BrowsePlotAttributes.RemoveTrendAxis(profile, entityParser);
                    break;
            }
        }

        private static void AddOrUpdateProfileChildren(Profile profile, EntityInfo addedEntity)
        {
            var entityParser = new EntityParser();
            entityParser.Parse(addedEntity);
            // Parsing a fresh EntityParser per entity keeps properties from one entity out of the
            // next.
            var objectType = entityParser.GetPropertyValue<string>("ItemType");

            switch (objectType)
            {
                case "ProfileItem":
                    AddOrUpdateProfileItem(entityParser, profile);
                    break;
                case "VariableItem":
                    AddOrUpdateVariableItem(entityParser, profile);
                    break;
                case "TrendAxis":
                    BrowsePlotAttributes.AddOrUpdateTrendAxis(profile, entityParser);
                    break;
            }
        }

        private static void AddOrUpdateProfileItem(EntityParser entityParser, IInternalProfile profile)
        {
            // Only unit and variable-type fields set this flag; label, axis, color, style and the
            // two user-set flags update the item without a plot refresh.
            bool shouldRefreshPlotData = false;
            string profileItemName = entityParser.GetPropertyValue<string>("Name");
            string profileItemLabel = entityParser.GetPropertyValue<string>("Label");
            string profileItemAxis = entityParser.GetPropertyValue<string>("Axis");
            // Profile items are matched by Name with an ordinal comparison, so names differing
            // only in case are treated as separate items.
            IProfileItem profileItem = profile.ProfileItems.FirstOrDefault(a => a.Name.Equals(profileItemName, StringComparison.Ordinal));

            // Add new Profile Item if null
            if (profileItem == null)
            {
                // A new item is created from Name, Label and Axis and then given the message's
                // ObjectKey; an existing item keeps its ObjectId.
                profileItem = profile.AddProfileItem(profileItemName, profileItemLabel, profileItemAxis);
                profileItem.ObjectId = entityParser.GetPropertyValue<long>("ObjectKey");
            }

            // Each optional property is applied only when it is present in the message, so a
            // partial update leaves the other properties as they are; for a new item, Label and
            // Axis are set a second time here.
            if (entityParser.TryGetPropertyValue<string>("Label", out string labelValue))
            {
                profileItem.Label = labelValue;
            }

            if (entityParser.TryGetPropertyValue<string>("Axis", out string axisValue))
            {
                profileItem.Axis = axisValue;
            }

            if (entityParser.TryGetPropertyValue<string>("SeriesColor", out string seriesColorValue))
            {
                profileItem.SeriesColor = seriesColorValue;
            }

            if (entityParser.TryGetPropertyValue<string>("XAxisVariableName", out string xAxisVariableNameValue))
            {
                profileItem.XAxisVariableName = xAxisVariableNameValue;
            }

            if (entityParser.TryGetPropertyValue<string>("XAxisVariableStatus", out string xAxisVariableStatusValue))
            {
                profileItem.XAxisVariableStatus = xAxisVariableStatusValue;
            }

            if (entityParser.TryGetPropertyValue<string>("GridLineStyle", out string gridLineStyleValue))
            {
                profileItem.GridLineStyle = gridLineStyleValue;
            }

            if (entityParser.TryGetPropertyValue<string>("MarkerStyle", out string markerStyleValue))
            {
                profileItem.MarkerStyle = markerStyleValue;
            }

            if (entityParser.TryGetPropertyValue<string>("LinePattern", out string linePatternValue))
            {
                profileItem.LinePattern = linePatternValue;
            }

            if (entityParser.TryGetPropertyValue<bool>("IsUnitsSetByUser", out bool isUnitsSetByUserValue))
            {
                profileItem.IsUnitsSetByUser = isUnitsSetByUserValue;
            }

            if (entityParser.TryGetPropertyValue<string>("DisplayUnits", out string displayUnitsValue))
            {
                profileItem.DisplayUnits = displayUnitsValue;
                shouldRefreshPlotData = true;
            }

            if (entityParser.TryGetPropertyValue<string>("XAxisLabelDisplayUnits", out string xAxisLabelDisplayUnitsValue))
            {
                profileItem.XAxisLabelDisplayUnits = xAxisLabelDisplayUnitsValue;
                shouldRefreshPlotData = true;
            }

            if (entityParser.TryGetPropertyValue<string>("VarType", out string varTypeValue))
            {
                profileItem.VarType = varTypeValue;
                shouldRefreshPlotData = true;
            }

            if (entityParser.TryGetPropertyValue<string>("SimObjectDisplayUnits", out string simObjectDisplayUnitsValue))
            {
                profileItem.SimObjectDisplayUnits = simObjectDisplayUnitsValue;
                shouldRefreshPlotData = true;
            }

            if (entityParser.TryGetPropertyValue<string>("XAxisLabelSimObjectDisplayUnits", out string xAxisLabelSimObjectDisplayUnitsValue))
            {
                profileItem.XAxisLabelSimObjectDisplayUnits = xAxisLabelSimObjectDisplayUnitsValue;
                shouldRefreshPlotData = true;
            }

            if (entityParser.TryGetPropertyValue<bool>("IsXAxisLabelUnitsSetByUser", out bool isXAxisLabelUnitsSetByUserValue))
            {
                profileItem.IsXAxisLabelUnitsSetByUser = isXAxisLabelUnitsSetByUserValue;
            }

            if (entityParser.TryGetPropertyValue<string>("InternalUnit", out string internalUnitValue))
            {
                profileItem.InternalUnit = internalUnitValue;
                shouldRefreshPlotData = true;
            }

            if (entityParser.TryGetPropertyValue<string>("XAxisVarInternalUnit", out string xAxisVarInternalUnitValue))
            {
                profileItem.XAxisVarInternalUnit = xAxisVarInternalUnitValue;
                shouldRefreshPlotData = true;
            }

            if (entityParser.TryGetPropertyValue<string>("XAxisVarType", out string xAxisVarTypeValue))
            {
                profileItem.XAxisVarType = xAxisVarTypeValue;
                shouldRefreshPlotData = true;
            }

            // The plot is refreshed at most once per message. For example, a message carrying both
            // DisplayUnits and VarType triggers a single RefreshPlotData.
            if (shouldRefreshPlotData)
            {
                profile.RefreshPlotData();
            }
        }

        private static void AddOrUpdateVariableItem(EntityParser entityParser, IProfile profile)
        {
            long objectId = entityParser.GetPropertyValue<long>("ObjectKey");
            var profileItemId = entityParser.GetPropertyValue<string>("OwnerObjectKey");
            // A variable item whose owner profile item is not yet known is skipped, as on the
            // remove path.
            IProfileItem profileItem = profile.ProfileItems.FirstOrDefault(a => a.ObjectId.ToString(CultureInfo.InvariantCulture) == profileItemId);
            if (profileItem == null)
            {
                return;
            }

            // Variable items are matched by ObjectKey within the owning profile item.
            IProfileVariableItem variableItem = profileItem.VariableItems.FirstOrDefault(a => a.ObjectId == objectId);

            if (variableItem == null)
            {
                // A new variable item reads its required values directly and uses the entity's
                // Name as its column header.
                var variablePrimaryKey = entityParser.GetPropertyValue<string>("VariablePrimaryKey");
                var description = entityParser.GetPropertyValue<string>("Description");
                var isValidSimObject = entityParser.GetPropertyValue<bool>("IsValidSimObject");
                var columnHeader = entityParser.GetPropertyValue<string>("Name");
                variableItem = profileItem.AddNewVariableItem(variablePrimaryKey, description, isValidSimObject, objectId, columnHeader);
            }
            else
            {
                // An existing variable item updates Description, IsValidSimObject and VariableKey
                // only when present; its Name is not applied again.
                if (entityParser.TryGetPropertyValue<string>("Description", out var descriptionValue))
                {
                    variableItem.Description = descriptionValue;
                }

                if (entityParser.TryGetPropertyValue<bool>("IsValidSimObject", out var isValidValue))
                {
                    variableItem.IsValidSimObject = isValidValue;
                }

                if (entityParser.TryGetPropertyValue<string>("VariablePrimaryKey", out var variableKey))
                {
                    variableItem.VariableKey = variableKey;
                }
            }

            // ErrorMessage is applied to new and existing variable items alike, whenever the
            // message carries it.
            if (entityParser.TryGetPropertyValue<string>("ErrorMessage", out var errorMessageValue))
            {
                variableItem.ErrorMessage = errorMessageValue;
            }
        }
    }
}
