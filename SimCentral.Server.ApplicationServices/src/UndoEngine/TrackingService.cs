/*
 * Turns each unit-of-work message that a client sends against a simulation into one undo/redo
 * command. Track looks at the message's dirty, new and removed items and hands it to a Track*
 * method, picked by key or by item type. That method builds an assembler, records the state before
 * the change with TrackBeforeChanges, and stores the resulting command in Command together with a
 * tooltip and user name, which are also logged. CommitTrackChanges then pushes that command onto
 * the simulation's undo stack. Model deletions and layout moves can arrive as several messages;
 * they are buffered in workGroup by work group id, with workGroupCount holding the expected count,
 * until the message marked LAST builds a single command. Every Track entry point first clears or
 * overwrites Command, so call one Track method and then CommitTrackChanges for each message.
 */
namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using Ixvoto.Utilities.DependencyContainer;
    using System.Globalization;
    using System.Linq;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Utilities;

    using NextGenServices.Contract.ISimSessionService.Messages;

    using SimCentral.Server.ApplicationServices.UoWProcessor;
    using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
    using SimCentral.Server.Shared;
    using static SimCentral.Server.Shared.SimObject;
    using SimCentral.Server.SimulationBuilding.Engineering;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.SimulationBuilding.Resources;
    using SimCentral.Server.SimulationBuilding.UndoEngine;

    /// <summary>
    /// This class tracks the dirty UoW messages and creates the corresponding command,
    /// so that it can added to undo redo stack.
    /// </summary>
    public class TrackingService
    {
        #region Private  
        /// <summary>
        /// Key prefix of the double values that move intermediate route points. It is used to send
        /// a message to graphical tracking and to detect edits that change only intermediate points
        /// under automatic routing.
        /// </summary>
        private const string IntermediatePointPosition = "IntermediatePointPosition";
        /// <summary>
        /// Simulation whose undo and redo stacks receive the commands, and against which every
        /// assembler captures its before-state.
        /// </summary>
        private readonly ISimulation simulation;

        /// <summary>
        /// Used to track library updates at the download level.
        /// </summary>
        private readonly TrackLibraryUpdate trackLibraryUpdate;
        /// <summary>
        /// Substrings of dirty double keys. A key containing either one sends the message to
        /// graphical tracking, and SetTooltipForRoutingChange then uses the connector reposition
        /// tooltip.
        /// </summary>
        private const string SourcePortLength = "SourcePortLength";
        private const string TargetPortLength = "TargetPortLength";

        /// <summary>
        /// Marker written as the Value, or Value[element], string of each dirty item that
        /// CreateNewDirtyItem builds for a reset to default.
        /// </summary>
        public const string ParameterValueForResetToDefault = "(Default)";

        /// <summary>
        /// Static cache shared by all instances, filled lazily by the TrackUoWExtensionUndoHandler
        /// getter. It maps a dirty item type to the extension handler that tracks it.
        /// </summary>
        private static Dictionary<string, IUnitOfWorkExtensionUndoRedoHandler> trackUoWExtensionUndoHandler;

        /// <summary>
        /// Searched to know which messages have to be processed by the standard code or for WIPs.
        /// </summary>
        private static readonly string[] UpdatedKeys =
        {
            "WIP", "Rename", "FlipX", "FlipY", "GD:ParentCanvas:Route", "GD:ParentCanvas:DirectionArrow", "FromPort",
            "ToPort", "Margin", "Offset", "HorizontalAlignment", "VerticalAlignment", "IsNameHidden", "IsUnitsHidden",
            "ShowSpecification", "Formula", "EqnIsNameHidden", "IsFormulaHidden", "Obstacle", "Name", "FromReference", "ToReference", "IsActiveInProcessMode", "IsActiveInFluidFlowMode", "IsActiveInDynamicsMode"
        };

        /// <summary>
        /// The engineering object types.
        /// </summary>
        private readonly ItemTypes[] engObjectType =
        {
            ItemTypes.Variable,
            ItemTypes.Graphical,
            ItemTypes.Parameter
        };

        /// <summary>
        /// The engineering object types.
        /// </summary>
        private readonly ItemTypes[] engObjectNotTracked =
        {
            ItemTypes.ParameterCollection,
            ItemTypes.ModelDescriptorCollection
        };

        /// <summary>
        /// The engineering object type to be tracked for multiple object deletion.
        /// </summary>        
        private readonly string[] engObjectForMultiDelete =
        {
            "Model", "GraphicalObject", "VariableReference", "Variable", "Equation", "Parameter"
        };

        /// <summary>
        /// Holds the Unit Of Works that occurs during the delete of model.
        /// </summary>
        private readonly Dictionary<string, List<UnitOfWorkMsg>> workGroup = new Dictionary<string, List<UnitOfWorkMsg>>();
        /// <summary>
        /// Holds the connector count to be deleted in case of model deletion.
        /// </summary>        
        private readonly Dictionary<string, int> workGroupCount = new Dictionary<string, int>();

        /// <summary>
        /// Maps the dirty item key to the track command method.
        /// </summary>
        private readonly Dictionary<string, Action<UnitOfWorkMsg, ISimObject>> keyToTrackItemMap =
            new Dictionary<string, Action<UnitOfWorkMsg, ISimObject>>();

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes the TrackingService class
        /// </summary>
        /// <param name="simulation">
        /// The simulation.
        /// </param>
        public TrackingService(ISimulation simulation)
        {
            // Reject a null simulation before anything is stored or built from it.
            AssertUtilities.IsNotNull(simulation);
            AssertUtilities.IsKindOf(simulation, typeof(ISimulation));
            this.simulation = simulation;
            // Consulted by IsModelTypeDeleted, so that removing a model whose type is reported as
            // deleted does not go through the connected-model tracking path.
            this.trackLibraryUpdate = new TrackLibraryUpdate(this.simulation);
            // The map must be filled before any Track call, because TrackDirtyItemByKey reads it.
            // Dictionary.Add throws if a key is registered twice.
            this.InitializeTrackItemMap();
        }

        /// <summary>
        /// GetUpdatedKey picks the first UpdatedKeys entry present in the message, and this map
        /// turns that key into a tracking method. Several keys share one method: FlipX, FlipY,
        /// Margin, Offset and the alignments all produce a position change command.
        /// </summary>
        private void InitializeTrackItemMap()
        {
            // WIP marks a message that belongs to a work spread over several messages. Its handler
            // either buffers the message in workGroup or, for the LAST message, builds the
            // combined command.
            this.keyToTrackItemMap.Add("WIP", this.TrackDirtyItemsForMultipleWorks);
            this.keyToTrackItemMap.Add("Rename", this.TrackRenameItems);
            this.keyToTrackItemMap.Add("FlipX", this.TrackPositionChanged);
            this.keyToTrackItemMap.Add("FlipY", this.TrackPositionChanged);
            this.keyToTrackItemMap.Add("GD:ParentCanvas:Route", this.TrackGraphicalValuesChanged);
            this.keyToTrackItemMap.Add("Obstacle", this.TrackObstaclesValuesChanged);
            this.keyToTrackItemMap.Add("GD:ParentCanvas:DirectionArrow", this.TrackGraphicalValuesChanged);
            this.keyToTrackItemMap.Add("FromPort", this.TrackConnectorPortUpdate);
            this.keyToTrackItemMap.Add("ToPort", this.TrackConnectorPortUpdate);
            this.keyToTrackItemMap.Add("Margin", this.TrackPositionChanged);
            this.keyToTrackItemMap.Add("Offset", this.TrackPositionChanged);
            // Variable reference display options and Name all rebuild the variable reference
            // command. TrackDirtyItemByKey invokes the Name entry only for VariableReference
            // items.
            this.keyToTrackItemMap.Add("IsNameHidden", this.TrackVariableReferenceConfiguration);
            this.keyToTrackItemMap.Add("IsUnitsHidden", this.TrackVariableReferenceConfiguration);
            this.keyToTrackItemMap.Add("ShowSpecification", this.TrackVariableReferenceConfiguration);
            // EqnIsNameHidden never arrives from the client; TrackDirtyItemByKey creates it for an
            // equation's IsNameHidden, so equations reach this handler instead of the variable
            // reference one.
            this.keyToTrackItemMap.Add("Formula", this.TrackFlowsheetEquation);
            this.keyToTrackItemMap.Add("EqnIsNameHidden", this.TrackFlowsheetEquation);
            this.keyToTrackItemMap.Add("IsFormulaHidden", this.TrackFlowsheetEquation);
            this.keyToTrackItemMap.Add("VerticalAlignment", this.TrackPositionChanged);
            this.keyToTrackItemMap.Add("HorizontalAlignment", this.TrackPositionChanged);
            this.keyToTrackItemMap.Add("Alignment", this.TrackPositionChanged);
            this.keyToTrackItemMap.Add("Name", this.TrackVariableReferenceConfiguration);
            // Reference end changes are tracked as graphical property updates, the same as route
            // and direction arrow changes.
            this.keyToTrackItemMap.Add("FromReference", this.TrackGraphicalValuesChanged);
            this.keyToTrackItemMap.Add("ToReference", this.TrackGraphicalValuesChanged);
            // Mode activity flags of a flowsheet equation; TooltipForFlowsheetEquationChange gives
            // them their own tooltip.
            this.keyToTrackItemMap.Add("IsActiveInProcessMode", this.TrackFlowsheetEquation);
            this.keyToTrackItemMap.Add("IsActiveInFluidFlowMode", this.TrackFlowsheetEquation);
            this.keyToTrackItemMap.Add("IsActiveInDynamicsMode", this.TrackFlowsheetEquation);
        }

        /// <summary>
        /// Fills the <see cref="TrackUoWExtensionUndoHandler"/> dictionary, mapping for every command key
        /// the corresponding <see cref="IUnitOfWorkExtensionUndoRedoHandler"/> implementation class
        /// </summary>
        public static Dictionary<string, IUnitOfWorkExtensionUndoRedoHandler> TrackUoWExtensionUndoHandler
        {
            // Lazy fill: the first read asks the dependency container for a CompositionContainer.
            // If there is none, an empty dictionary is cached, so no message is treated as an
            // extension. Otherwise every exported handler is keyed by its UnitOfWorkCommandKey;
            // ToDictionary throws if two handlers declare the same key.
            get
            {
                if (trackUoWExtensionUndoHandler == null)
                {
                    var container = DependencyContainer.ServiceProvider.Instance.GetService<CompositionContainer>();
                    if (container == null)
                    {
                        trackUoWExtensionUndoHandler = new Dictionary<string, IUnitOfWorkExtensionUndoRedoHandler>();
                    }
                    else
                    {
                        trackUoWExtensionUndoHandler = container
                            .GetExportedValues<IUnitOfWorkExtensionUndoRedoHandler>()
                            .ToDictionary(h => h.UnitOfWorkCommandKey);
                    }
                    
                }

                // Later reads return the cached dictionary without querying the container again.
                return trackUoWExtensionUndoHandler;
            }

            // Replaces the cache for all instances. Assigning null makes the next read rebuild it
            // from the container.
            set
            {
                trackUoWExtensionUndoHandler = value;
            }
        }

        /// <summary>
        /// Expected number of buffered messages per work group, set from WorkGroupCount on a LAST
        /// removal and checked by RemoveEntryFromWorkGroup.
        /// </summary>
        internal Dictionary<string, int> WorkGroupCount => this.workGroupCount;

        #endregion

        #region Public Properties
        /// <summary>
        /// Gets the messages which are added when the model is deleted.
        /// </summary>        
        public Dictionary<string, List<UnitOfWorkMsg>> Workgroup
        {
            // Returns the live dictionary, so callers see and can change the buffered messages
            // directly.
            get { return this.workGroup; }
        }
        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>
        /// The command.
        /// </value>
        internal IUndoRedoCommand Command { get; private set; }

        /// <summary>
        /// Gets or sets the dirty action tooltip.
        /// </summary>
        /// <value>
        /// The dirty action tooltip.
        /// </value>
        private string DirtyActionTooltip { get; set; }
        #endregion

        #region Internal/Private Methods

        /// <summary>
        /// Commits the track changes to undo redo stack.
        /// </summary>
        public void CommitTrackChanges()
        {
            // Command is null when the last Track call found nothing to record. In that case
            // nothing is pushed and the redo history stays as it was.
            if (this.Command != null)
            {
                // Lets the command finish its tooltip text before it becomes visible on the undo
                // stack.
                this.Command.SetTooltipForNewItem();
                this.simulation.SimulationUndoRedo.UndoStack.Push(this.Command);
                // A newly recorded action makes the redo entries meaningless, so they are dropped
                // after the push. The notification then tells listeners that both stacks changed.
                this.simulation.SimulationUndoRedo.RedoStack.Clear();
                this.simulation.NotifySimulationUndoRedoUpdates();
            }
        }

        /// <summary>
        /// The track need to be overriden for any new command.
        /// </summary>
        /// <param name="unitOfWorkMsg">
        /// The dirty message from client.
        /// </param>
        /// <param name="simObject">
        /// The SimObject.
        /// </param>
        public void Track(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            // Cleared first, so that a command from an earlier message cannot be committed for
            // this one when no handler builds a new command.
            this.Command = null;
            // Objects in the library namespace and the ParameterCollection and
            // ModelDescriptorCollection types are never tracked.
            if (simObject.IsLibraryNameSpace || this.engObjectNotTracked.Contains(simObject.ItemType))
            {
                return;
            }

            // Trend references are tracked only for margin changes; any other trend reference
            // message produces no command.
            if (!CanTrackTrendReference(unitOfWorkMsg, simObject))
            {
                return;
            }

            // A mode change on the simulation itself is handled alone and skips both the extension
            // path and the standard path.
            if (IsTrackSimulationModeChange(unitOfWorkMsg, simObject))
            {
                this.TrackSimulationModeChange(unitOfWorkMsg, simObject);
                return;
            }

            // Check at first if the UoW has been extended, in that case use the proper handler
            if (IsTrackUoWExtension(unitOfWorkMsg))
            {
                // An extension handler replaces the dirty, new and removed item tracking entirely
                // for this message.
                this.TrackForUoWExtension(unitOfWorkMsg, simObject);
            }
            else
            {
                // The order matters: dirty, then new, then removed items. A later step that builds
                // a command replaces the command from an earlier step, so for a mixed message the
                // last successful step decides what lands on the undo stack.
                this.TrackDirtyItems(unitOfWorkMsg, simObject);
                this.TrackNewItems(unitOfWorkMsg, simObject);
                this.TrackRemovedItems(unitOfWorkMsg, simObject);
            }
        }

        /// <summary>
        /// The handler is chosen by the first dirty item's ItemType, which IsTrackUoWExtension has
        /// already confirmed is a key. The handler supplies the assembler, the command and the
        /// tooltip; the before-state is captured before the message is applied.
        /// </summary>
        private void TrackForUoWExtension(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var extensionTrackHandler = TrackUoWExtensionUndoHandler[unitOfWorkMsg.DirtyItems.First().ItemType];
            var mapper = extensionTrackHandler.CreateUndoRedoAssembler(simulation, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(simulation);
            this.Command = extensionTrackHandler.CreateUndoRedoCommand(simObject, changeSet, mapper, simulation);

            var simObjectString = string.Empty;
            // The override is empty, so the extension's own tooltip is also the logged text.
            this.SetCommandTooltipAndUserName(extensionTrackHandler.GetTooltip(simulation, unitOfWorkMsg), unitOfWorkMsg.UserName, simObjectString);
        }

        /// <summary>
        /// True only when the first dirty item's ItemType is a registered extension key. A null or
        /// empty DirtyItems array gives false, and the message then goes through the standard
        /// tracking.
        /// </summary>
        private static bool IsTrackUoWExtension(UnitOfWorkMsg unitOfWorkMsg)
        {
            var canTrack = false;
            if (unitOfWorkMsg.DirtyItems != null && unitOfWorkMsg.DirtyItems.Length > 0)
            {
                canTrack = TrackUoWExtensionUndoHandler.ContainsKey(unitOfWorkMsg.DirtyItems[0].ItemType);
            }
            return canTrack;
        }

        /// <summary>
        /// The track need to be overriden for any new command.
        /// </summary>
        /// <param name="baseSimulationData">
        /// The simulation data related to the event.
        /// </param>
        /// <param name="sim">
        /// The simulation object.
        /// </param>
        /// <param name="snapshot"></param>
        public void Track(IBaseSimulationData baseSimulationData, ISimulationInternal sim, IHintedSnapshot snapshot)
        {
            // Entry point for model conversion, separate from unit-of-work messages. The cast
            // throws InvalidCastException unless the data is ModelConversionData.
            this.Command = null;
            var simulationData = (ModelConversionData)baseSimulationData;
            // A conversion that converted no models leaves Command null, so CommitTrackChanges
            // records nothing.
            if (simulationData.ConvertedModelIds.Count == 0)
            {
                return;
            }

            // The snapshot is passed to the command. No tooltip or user name is set here, unlike
            // the message-based paths.
            this.Command = new ModelConversionCommand(sim, simulationData, snapshot);
        }

        /// <summary>
        /// Items that are not trend references are always trackable. A trend reference is trackable
        /// only if its first dirty item has a Strings dictionary containing Margin; a null
        /// DirtyItems array makes the check read null and return false.
        /// </summary>
        private static bool CanTrackTrendReference(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (simObject.ItemType == ItemTypes.TrendReference)
            {
                if (unitOfWorkMsg.DirtyItems?[0].Strings == null || !unitOfWorkMsg.DirtyItems[0].Strings.ContainsKey("Margin"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Reset before the early return, so skipped collection types never leave an old command
        /// behind. pasteSource may be null and is passed unchanged to CopyPasteCommand.
        /// </summary>
        public void TrackCopyPaste(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject, PasteSource pasteSource = null)
        {
            this.Command = null;
            if (this.engObjectNotTracked.Contains(simObject.ItemType))
            {
                return;
            }

            AssertUtilities.IsNotNull(unitOfWorkMsg);
            AssertUtilities.IsNotNull(simObject);
            this.TrackPastedSimObjects(unitOfWorkMsg, simObject, pasteSource);
        }

        /// <summary>
        /// Pasted table records are recorded through the parameter and variable update assembler,
        /// with the paste-values tooltip. Command is always overwritten here, never cleared.
        /// </summary>
        public void TrackCopyPasteRecords(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            unitOfWorkMsg.ThrowIfNullArgument("unitOfWorkMsg");
            simObject.ThrowIfNullArgument("simObject");
            this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
            this.SetCommandTooltipAndUserName(StringResources.TooltipPasteValues, unitOfWorkMsg.UserName, string.Empty);
        }

        /// <summary>
        /// The same update assembler is used for a direct edit and for a paste; only the tooltip
        /// depends on isCopyPaste. The override is empty, so the tooltip is what gets logged.
        /// </summary>
        public void TrackTableVariableParameterChange(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject, bool isCopyPaste = false)
        {
            unitOfWorkMsg.ThrowIfNullArgument("unitOfWorkMsg");
            simObject.ThrowIfNullArgument("simObject");
            this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
            var overrideTooltip = string.Empty;
            var tooltip = isCopyPaste ? StringResources.TooltipPasteValues : StringResources.TooltipUpdateTableItemValues;
            this.SetCommandTooltipAndUserName(tooltip, unitOfWorkMsg.UserName, overrideTooltip);
        }

        public void TrackResetToDefault(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            //tracks changes for Reset To Default button action in SimulationTrees.
            unitOfWorkMsg.ThrowIfNullArgument("unitOfWorkMsg");
            simObject.ThrowIfNullArgument("simObject");
            //the selected simObjects - variables to be reset to default values are present in unitOfWorkMsg.DirtyItems.  
            string selectedSimObjects;
            // If the key is absent, TryGetValue leaves null. TrackParameterAndVariable treats that
            // as an empty selection and clears Command.
            unitOfWorkMsg.DirtyItems[0].Strings.TryGetValue("ResetValuesToDefault", out selectedSimObjects);
            this.TrackParameterAndVariable(unitOfWorkMsg, simObject, selectedSimObjects);
        }

        #endregion

        #region Track Private Methods

        /// <summary>
        /// Skipped when there are no dirty items, or when the target is a model whose type has been
        /// deleted.
        /// </summary>
        private void TrackDirtyItems(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (!unitOfWorkMsg.HasDirtyItems()
                || (simObject is IModelBase && ((IModelBase)simObject).ModelTypeDeleted))
            {
                return;
            }

            // Cleared so that a handler which sets no action tooltip leaves the text empty instead
            // of reusing the one from the previous message.
            this.DirtyActionTooltip = string.Empty;
            this.TrackDirtyItemByKey(unitOfWorkMsg, simObject);
            // Handlers that already called SetCommandTooltipAndUserName keep their tooltip. Only
            // commands left with a blank tooltip get one built from DirtyActionTooltip and the
            // target object's name.
            if (this.Command != null && string.IsNullOrWhiteSpace(this.Command.Tooltip))
            {
                this.SetCommandTooltip(this.DirtyActionTooltip, unitOfWorkMsg, simObject);
            }
        }

        /// <summary>
        /// Only the first dirty item is examined. The checks run in this order: a string key from
        /// UpdatedKeys, then the intermediate-point-only case, then a bool key, then port-length or
        /// intermediate-point doubles, and finally the item type.
        /// </summary>
        private void TrackDirtyItemByKey(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var dirtyItem = unitOfWorkMsg.DirtyItems.First();
            if (dirtyItem.Strings != null)
            {
                var itemMsgKeyword = GetUpdatedKey(dirtyItem.Strings);
                // Obstacle changes on the main flowsheet itself are not recorded.
                if (itemMsgKeyword == "Obstacle" && dirtyItem.Name == simulation.MainFlowsheet.Name)
                {
                    return;
                }

                // Example: an Equation item with key IsNameHidden becomes EqnIsNameHidden and goes
                // to TrackFlowsheetEquation instead of the variable reference configuration
                // handler.
                if (dirtyItem.ItemType == "Equation" && itemMsgKeyword == "IsNameHidden")
                {
                    itemMsgKeyword = string.Format(CultureInfo.InvariantCulture, "Eqn{0}", "IsNameHidden");
                }

                Action<UnitOfWorkMsg, ISimObject> dirtyItemMethod;
                if (itemMsgKeyword != null && this.keyToTrackItemMap.TryGetValue(itemMsgKeyword, out dirtyItemMethod))
                {
                    // Name is acted on only for variable references, and this branch does not
                    // return. A Name change on a VariableReference can therefore still be replaced
                    // by a later check below; a Name change on any other type continues to those
                    // checks with no command yet.
                    if (itemMsgKeyword == "Name")
                    {
                        if (dirtyItem.ItemType == ItemTypes.VariableReference.ToString())
                        {
                            dirtyItemMethod(unitOfWorkMsg, simObject);
                        }
                    }
                    else
                    {
                        dirtyItemMethod(unitOfWorkMsg, simObject);
                        return;
                    }
                }
            }

            // Under automatic routing, edits that move only intermediate points are left off the
            // undo stack altogether.
            if (IsOnlyChangingIntermediatePointsInAutomaticRouting(unitOfWorkMsg))
            {
                return;
            }

            // Bool keys such as FlipX, IsNameHidden or the mode activity flags are looked up in
            // the same UpdatedKeys order as the string keys.
            if (dirtyItem.Bools != null)
            {
                var itemMsgKeyword = GetUpdatedKey(dirtyItem.Bools);
                Action<UnitOfWorkMsg, ISimObject> dirtyItemMethod;
                if (itemMsgKeyword != null && this.keyToTrackItemMap.TryGetValue(itemMsgKeyword, out dirtyItemMethod))
                {
                    dirtyItemMethod(unitOfWorkMsg, simObject);
                    return;
                }
            }

            if (dirtyItem.Doubles != null)
            {
                // A match on any one key is enough, even if the same item also changes other
                // doubles.
                if (dirtyItem.Doubles.Keys.Any(
                    x =>
                        x.Contains(TrackingService.SourcePortLength)
                        || x.Contains(TrackingService.TargetPortLength)
                        || x.Contains(IntermediatePointPosition)))
                {
                    this.TrackGraphicalValuesChanged(unitOfWorkMsg, simObject);
                    return;
                }
            }

            // Fallback when no key matched: the item type decides, and unknown types record
            // nothing.
            this.TrackDirtyItemByType(unitOfWorkMsg, simObject);
        }

        /// <summary>
        /// Returns the first UpdatedKeys entry, in array order rather than dictionary order, that
        /// is either an exact key or the part after the last colon of a key. Example: a key
        /// GD:ParentCanvas:Margin matches Margin. Because WIP comes first, a message carrying both
        /// WIP and Rename returns WIP. Returns null when nothing matches.
        /// </summary>
        private static string GetUpdatedKey<T>(IDictionary<string, T> itemMsgDictionary)
        {
            return UpdatedKeys.FirstOrDefault(
                updatedKey => itemMsgDictionary.ContainsKey(updatedKey)
                              || itemMsgDictionary.Keys.Any(key => key.EndsWith(":" + updatedKey, StringComparison.Ordinal)));
        }

        /// <summary>
        /// True only when the object for uow.ObjectId is a port connector that has ParentCanvas
        /// graphical strings, its Route is neither Straight nor Manual (a missing route counts as
        /// automatic), and every double key of the first dirty item starts with
        /// IntermediatePointPosition. An empty Doubles dictionary satisfies All and so returns
        /// true.
        /// </summary>
        public bool IsOnlyChangingIntermediatePointsInAutomaticRouting(UnitOfWorkMsg uow)
        {
            if (simulation.PrimaryKeyDictionary.TryGetValueFromHandle(uow.ObjectId, out var simObject)
                && simObject is IPortConnector portConnector)
            {
                var parentGraphicalValues = portConnector.GetGraphicalStrings("ParentCanvas");
                if (parentGraphicalValues != null)
                {
                    if (parentGraphicalValues.TryGetValue("Route", out var route))
                    {
                        if (route == "Straight" || route == "Manual")
                        {
                            return false;
                        }
                    }

                    var message = uow.DirtyItems.First();
                    if (message.Doubles != null)
                    {
                        return message.Doubles.All(b => b.Key.StartsWith(IntermediatePointPosition, StringComparison.Ordinal));
                    }

                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// The before-state is captured before the message is applied; the tooltip depends on
        /// whether port lengths, routing or the direction arrow changed.
        /// </summary>
        private void TrackGraphicalValuesChanged(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UndoRedoGraphicalPropertiesCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateGraphicalPropertiesCommand(changeSet, mapper, simObject, this.simulation);
            this.SetTooltipForRoutingChange(unitOfWorkMsg, simObject);
        }

        /// <summary>
        /// Obstacles use their own assembler but the same command type as the other graphical
        /// property changes.
        /// </summary>
        private void TrackObstaclesValuesChanged(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UndoRedoObstaclesCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateGraphicalPropertiesCommand(changeSet, mapper, simObject, this.simulation);
            this.SetTooltipForObstacle(unitOfWorkMsg, simObject);
        }

        /// <summary>
        /// A null list of buffered messages tells the assembler that this is a single-message move,
        /// not a multi-message work.
        /// </summary>
        private void TrackPositionChanged(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UndoRedoPositionCommandAssembler(simObject, (List<UnitOfWorkMsg>)null, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new PositionChangedCommand(simObject, changeSet, mapper, this.simulation);
            this.SetTooltipForPositionChange(unitOfWorkMsg, simObject);
        }

        /// <summary>
        /// Each flag present logs its own user command. The recorded operation is the last matching
        /// flag in the order overwrite, reset, revert; for example IsReset together with IsRevert
        /// records REVERT. IsSpecialRevert is only logged. The record goes straight to
        /// SimulationUndoRedo.Track, and Command is not set.
        /// </summary>
        private void TrackSnapshotOperations(ItemMsg dirtyItem)
        {
            if (dirtyItem.Bools == null)
            {
                return;
            }

            var operation = string.Empty;
            if (dirtyItem.Bools.ContainsKey("IsOverwriteSnapshot"))
            {
                operation = "SAVE";
                SimManager.LogUserCommand(this.simulation, "overwrite snapshot " + dirtyItem.Name, true);
            }

            if (dirtyItem.Bools.ContainsKey("IsReset"))
            {
                operation = "RESET";
                SimManager.LogUserCommand(this.simulation, "reset snapshot " + dirtyItem.Name, true);
            }

            if (dirtyItem.Bools.ContainsKey("IsRevert"))
            {
                operation = "REVERT";
                SimManager.LogUserCommand(this.simulation, "revert snapshot " + dirtyItem.Name, true);
            }

            if (dirtyItem.Bools.ContainsKey("IsSpecialRevert"))
            {
                SimManager.LogUserCommand(this.simulation, "special revert snapshot " + dirtyItem.Name, true);
            }

            if (!string.IsNullOrEmpty(operation))
            {
                this.simulation.SimulationUndoRedo.Track("SNAPSHOT", operation, dirtyItem.Name, null, null);
            }
        }

        /// <summary>
        /// A missing or blank GlobalId marks a message that belongs to a model deletion and is
        /// buffered by WorkGroupId. Otherwise route or direction arrow keys give a graphical
        /// command, an obstacle key suffix gives an obstacle command, and anything else is a layout
        /// move buffered by GlobalId. Strings is expected to be non-null because a WIP key led
        /// here.
        /// </summary>
        private void TrackDirtyItemsForMultipleWorks(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var strings = unitOfWorkMsg.DirtyItems[0].Strings;
            if (!strings.ContainsKey("GlobalId") || string.IsNullOrWhiteSpace(strings["GlobalId"]))
            {
                this.TrackDirtyItemsForConnectedModel(unitOfWorkMsg, simObject);
                return;
            }

            if (strings.ContainsKey("GD:ParentCanvas:Route") || strings.ContainsKey("GD:ParentCanvas:DirectionArrow"))
            {
                this.TrackGraphicalValuesChanged(unitOfWorkMsg, simObject);
                return;
            }

            if (strings.Keys.Any(key => key.EndsWith(":Obstacle", StringComparison.Ordinal)))
            {
                this.TrackObstaclesValuesChanged(unitOfWorkMsg, simObject);
                return;
            }

            this.TrackDirtyItemsForModelPositionChange(unitOfWorkMsg, simObject);
        }

        private void TrackDirtyItemsForModelPositionChange(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var modelMessage = unitOfWorkMsg.DirtyItems.First();
            // GlobalId doubles as the work group id, so every message of one layout move shares
            // the same buffer entry.
            var workGroupId = modelMessage.Strings["GlobalId"];
            // Any WIP value other than LAST only buffers the connector's current graphics and
            // builds no command.
            if (modelMessage.Strings["WIP"] != "LAST")
            {
                this.TrackGraphicalDoublesForConnectors(unitOfWorkMsg, simObject);
                return;
            }

            List<UnitOfWorkMsg> dirtyMessages = null;
            // If nothing was buffered, dirtyMessages stays null and the assembler works from the
            // final message alone.
            if (this.workGroup.TryGetValue(workGroupId, out var messages))
            {
                dirtyMessages = messages;
            }

            this.TrackFlowSheetLayOutChanges(dirtyMessages, unitOfWorkMsg, simObject);
            // The group is dropped even when no command was built, so a later move with the same
            // id starts empty.
            this.workGroup.Remove(workGroupId);
        }

        private void TrackFlowSheetLayOutChanges(List<UnitOfWorkMsg> dirtyMessages, UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            // No command is built when none of the objects in the message actually moved.
            if (this.CanTrackPositionChangeForWork(unitOfWorkMsg))
            {
                var mapper = new UndoRedoPositionCommandAssembler(simObject, dirtyMessages, unitOfWorkMsg);
                var changeSet = mapper.TrackBeforeChanges(this.simulation);
                this.Command = new PositionChangedCommand(simObject, changeSet, mapper, this.simulation);
                this.SetTooltipForPositionChange(unitOfWorkMsg, simObject);
            }
        }

        /// <summary>
        /// Returns false as soon as one dirty item whose child object exists and that carries
        /// doubles shows no change against the object's current graphics. Items whose child is
        /// missing or that have no doubles are skipped, so an empty message returns true.
        /// </summary>
        private bool CanTrackPositionChangeForWork(UnitOfWorkMsg unitOfWorkMsg)
        {
            foreach (var dirtyItem in unitOfWorkMsg.DirtyItems)
            {
                var childObject = this.simulation.GetChildByHandle(dirtyItem.ObjectId);
                var newDoubles = dirtyItem.Doubles;
                if (childObject != null && newDoubles != null)
                {
                    // The graphical object name is taken from the double keys, so the comparison
                    // reads the same set of values that the message is changing.
                    var graphicalObjectName = UndoEngineUtilities.GetGraphicalObjectName(newDoubles.Select(pair => pair.Key));
                    var existingDoubles = this.GetSimObjectGraphicalDoublesByName(childObject, graphicalObjectName);
                    if (!IsChangedDoubles(newDoubles, existingDoubles))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// A key like GD:ParentCanvas:X is compared as X; a key with fewer than three
        /// colon-separated parts is compared whole. A key absent from the existing values counts as
        /// a change unless its new value is close to 0. A present key counts as a change when
        /// IsCloseTo with tolerance 1e-05 fails. Example: existing X of 10 with new X of 10.000001
        /// is no change. A null newDoubles gives false; existingDoubles must not be null.
        /// </summary>
        internal static bool IsChangedDoubles(Dictionary<string, double> newDoubles, IReadOnlyDictionary<string, double> existingDoubles)
        {
            if (newDoubles != null)
            {
                foreach (var newDouble in newDoubles)
                {
                    var key = newDouble.Key;
                    var propertyName = key;
                    if (key.Contains(':'))
                    {
                        var keyParts = key.Split(':');
                        if (keyParts.Length > 2)
                        {
                            propertyName = keyParts[2];
                        }
                    }

                    // Missing existing values are treated as 0: a new 0 for a property the object
                    // lacks is not a change, while any other value is.
                    if ((!existingDoubles.ContainsKey(propertyName) && !newDouble.Value.IsCloseTo(0d))
                        || (existingDoubles.ContainsKey(propertyName) && !newDouble.Value.IsCloseTo(existingDoubles[propertyName], 1e-05)))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Asserts both the model and the graphical values it returns, so callers get a non-null
        /// dictionary.
        /// </summary>
        internal Dictionary<string, double> GetSimObjectGraphicalDoublesByName(ISimObject model, string graphicalObjectName)
        {
            AssertUtilities.IsNotNull(model);
            var graphicalDoubles = UndoEngineUtilities.GetGraphicalDoubles(model, graphicalObjectName);
            AssertUtilities.IsNotNull(graphicalDoubles);
            return graphicalDoubles;
        }

        /// <summary>
        /// Item types not listed here record nothing, and Command keeps whatever earlier steps left
        /// in it.
        /// </summary>
        private void TrackDirtyItemByType(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var dirtyItem = unitOfWorkMsg.DirtyItems.First();
            switch (dirtyItem.ItemType)
            {
                case "Variable":
                case "VariableReference":
                    this.TrackDirtyItem(unitOfWorkMsg, simObject);
                    break;
                case "Parameter":
                    this.TrackParameterDirtyItem(unitOfWorkMsg, simObject);
                    break;
                case "Snapshot":
                    // Snapshot operations are recorded directly on SimulationUndoRedo instead of
                    // through Command.
                    this.TrackSnapshotOperations(dirtyItem);
                    break;
                case "TagCollection":
                    this.TrackApplyExternalTagsToVariables(unitOfWorkMsg, simObject);
                    break;
                case "OptimizationSet":
                    this.TrackRunOptimizationSet(unitOfWorkMsg, simObject);
                    break;
            }
        }

        /// <summary>
        /// The tooltip is only stored here; TrackDirtyItems applies it after this method returns,
        /// because the command's own tooltip is still blank.
        /// </summary>
        private void TrackApplyExternalTagsToVariables(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
            this.DirtyActionTooltip = StringResources.TooltipAppyTags;
        }

        private void TrackRunOptimizationSet(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
            this.DirtyActionTooltip = StringResources.TooltipRunOptimizationSet;
        }

        /// <summary>
        /// WIP is removed so that the buffered message reads like a plain change later on. The old
        /// port is recorded before the change applies, and the message is filed under WorkGroupId,
        /// which must be present or the indexer throws.
        /// </summary>
        private void TrackDirtyItemsForConnectedModel(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var dirtyItem = unitOfWorkMsg.DirtyItems.First();
            dirtyItem.Strings.Remove("WIP");
            var workGroupId = dirtyItem.Strings["WorkGroupId"];
            UpdateItemMsgWithOldPort(simObject, dirtyItem);
            this.AddUoWMessageToWorkGroup(unitOfWorkMsg, workGroupId);
        }

        /// <summary>
        /// True when the item's implementation type is Model, meaning a port change on a connection
        /// whose end is a model.
        /// </summary>
        private static bool IsConnectorPortUpdate(ItemMsg dirtyItem)
        {
            return UndoEngineUtilities.GetModelImplementationType(dirtyItem)
                .Equals("Model", StringComparison.Ordinal);
        }

        /// <summary>
        /// A connector counts as changing its end points only when it carries at least one double
        /// value.
        /// </summary>
        private static bool IsConnectorEndPointChange(ItemMsg dirtyItem)
        {
            return dirtyItem.Doubles != null
                   && UndoEngineUtilities.GetModelImplementationType(dirtyItem)
                .Equals("Connector", StringComparison.Ordinal) && dirtyItem.Doubles.Count > 0;
        }

        /// <summary>
        /// Only IModelBase owners are searched, by name. Any other owner gives false and a null
        /// connector.
        /// </summary>
        internal static bool IsConnectorExist(string name, ISimObject simObject, out IPortConnector connector)
        {
            var simObjectCast = simObject as IModelBase;
            if (simObjectCast != null)
            {
                connector = simObjectCast.FindConnectorByName(name);
                return connector != null;
            }
            connector = null;
            return false;
        }

        /// <summary>
        /// No tooltip is set here. Callers either store a DirtyActionTooltip or, for removals, set
        /// the removed-item tooltip afterwards.
        /// </summary>
        private void TrackConnector(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UndoRedoConnectorCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateConnectorCommand(changeSet, mapper, simObject, this.simulation);
        }

        private void TrackConnectorEndPointChanges(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            // Connect or disconnect is decided from the port values before the command is built.
            this.DirtyActionTooltip = GetConnectionPortChangeTooltip(unitOfWorkMsg.DirtyItems[0]);
            var mapper = new UndoRedoEndPointsChangeCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new EndPointsChangeCommand(changeSet, mapper, simObject, this.simulation);
        }

        /// <summary>
        /// Does nothing without a command. Port-length doubles give the connector reposition
        /// tooltip; otherwise the multi-connector tooltip is used, falling back to the
        /// single-object routing or direction arrow tooltip. No override is passed, so the chosen
        /// tooltip is also logged.
        /// </summary>
        private void SetTooltipForRoutingChange(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (Command != null)
            {
                var dirtyItemMsg = unitOfWorkMsg.DirtyItems.First();
                string itemTooltip;
                if (dirtyItemMsg.Doubles != null)
                {
                    var containsPortLength = dirtyItemMsg.Doubles.Keys.Any(x => x.Contains(TrackingService.SourcePortLength) || x.Contains(TrackingService.TargetPortLength));
                    if (containsPortLength)
                    {
                        itemTooltip = GetConnectorRepositionTooltip(unitOfWorkMsg.ObjectId, simObject);
                        this.SetCommandTooltipAndUserName(itemTooltip, unitOfWorkMsg.UserName);
                        return;
                    }
                }
                var multiConnectorUpdateTooltip = UndoEngineUtilities.GetMultiConnectorsGraphicalUpdateTooltip(unitOfWorkMsg);
                var multiConnectorRaeUpdateTooltip = string.IsNullOrEmpty(multiConnectorUpdateTooltip)
                                                  ? this.GetGraphicalUpdateTooltip(dirtyItemMsg, simObject)
                                                  : multiConnectorUpdateTooltip;
                this.SetCommandTooltipAndUserName(multiConnectorRaeUpdateTooltip, unitOfWorkMsg.UserName);
            }
        }

        /// <summary>
        /// Builds text from TooltipPositionChange, the word connection and the name of the child
        /// found by objectId under simObject; the child must exist.
        /// </summary>
        private static string GetConnectorRepositionTooltip(long objectId, ISimObject simObject)
        {
            var childObject = simObject.GetChildByHandle(objectId);
            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", StringResources.TooltipPositionChange, "connection", childObject.Name);
        }

        /// <summary>
        /// If the change is neither a model-end port change nor a connector end-point change, no
        /// command is built.
        /// </summary>
        private void TrackConnectorPortUpdate(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var dirtyItem = unitOfWorkMsg.DirtyItems[0];
            //Connector sides changes for connections with model end
            if (IsConnectorPortUpdate(dirtyItem))
            {
                this.TrackConnector(unitOfWorkMsg, simObject);
                this.DirtyActionTooltip = GetConnectionPortChangeTooltip(unitOfWorkMsg.DirtyItems[0]);
            }
            else if (IsConnectorEndPointChange(dirtyItem))
            {
                this.TrackConnectorEndPointChanges(unitOfWorkMsg, simObject);
            }
        }

        /// <summary>
        /// Overwrites the message's doubles and strings with simObject's current ParentCanvas
        /// graphics and connector ports. Because this happens before the change applies, the
        /// buffered message holds the old layout that the final position command can restore.
        /// </summary>
        private void TrackGraphicalDoublesForConnectors(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var modelMessage = unitOfWorkMsg.DirtyItems.First();
            var modelId = modelMessage.Strings["GlobalId"];
            modelMessage.Doubles = UndoEngineUtilities.GetGraphicalDoubles(simObject, "ParentCanvas");
            modelMessage.Strings = UndoEngineUtilities.GetConnectorPorts(simObject as PortConnector);

            this.AddUoWMessageToWorkGroup(unitOfWorkMsg, modelId);
        }

        /// <summary>
        /// For each removed Connector that can be resolved through the owning simulation, stamps
        /// its port paths onto the removed item. simObject.Owner must be an ISimulation, or the
        /// cast throws.
        /// </summary>
        private static void RecordConnectorInformation(ISimObject simObject, IEnumerable<ItemMsg> itemMsgs)
        {
            foreach (var removedItem in itemMsgs)
            {
                ISimObject currentRemovedSimObject;
                if (UndoEngineUtilities.GetModelImplementationType(removedItem).Equals("Connector", StringComparison.Ordinal)
                    && ((ISimulation)simObject.Owner).TryGetValueFromHandle(removedItem.ObjectId, out currentRemovedSimObject))
                {
                    RecordPortsRelativePath((IPortConnector)currentRemovedSimObject, removedItem);
                }
            }
        }

        /// <summary>
        /// Existing ToPort and FromPort entries are overwritten with the connector's current
        /// relative paths, and a null port is left as it was. itemMsg.Strings must not be null.
        /// </summary>
        private static void RecordPortsRelativePath(IPortConnector connector, ItemMsg itemMsg)
        {
            if (connector.ToPort != null)
            {
                itemMsg.Strings["ToPort"] = connector.ToPort.RelativePath;
            }

            if (connector.FromPort != null)
            {
                itemMsg.Strings["FromPort"] = connector.FromPort.RelativePath;
            }

            RecordConnectionModel(connector, itemMsg);
        }

        /// <summary>
        /// Only for connection models that reference a model instance: the removed item records the
        /// instance's model type full name and instance name alongside the port paths.
        /// </summary>
        internal static void RecordConnectionModel(IPortConnector connector, ItemMsg itemMsg)
        {
            if (connector is IConnectionModel connectionModel && connectionModel.ReferencedModelInstance != null)
            {
                var modelInstance = connectionModel.ReferencedModelInstance;
                //Keep Name property as ItemMsg doesn't get namespace in its Namespace. for linked library case
                itemMsg.Strings["UsingModelTypeName"] = modelInstance.ModelTypePrimaryKey.FullName;
                itemMsg.Strings["HiddenModelName"] = modelInstance.Name;
            }
        }

        /// <summary>
        /// Messages flagged as user actions are not buffered. The first message of a group creates
        /// its list. A later message is appended and then checked for completion: with an expected
        /// count of 3, the second append leaves 2 messages, which equals 3 minus 1, so the group
        /// and its count are removed.
        /// </summary>
        internal void AddUoWMessageToWorkGroup(UnitOfWorkMsg unitOfWorkMsg, string workGroupId)
        {
            if (!IsValidMessageToAddWorkGroup(unitOfWorkMsg))
            {
                return;
            }

            if (workGroup.TryGetValue(workGroupId, out var dirtyMessageForGivenWork))
            {
                dirtyMessageForGivenWork.Add(unitOfWorkMsg);
                RemoveEntryFromWorkGroup(workGroupId);
            }
            else
            {
                workGroup[workGroupId] = new List<UnitOfWorkMsg>(1) { unitOfWorkMsg };
            }
        }

        private static bool IsValidMessageToAddWorkGroup(UnitOfWorkMsg unitOfWorkMsg)
        {
            // These message are tracked in command of the delete execution
            if (unitOfWorkMsg.HasDirtyItems()
                && unitOfWorkMsg.DirtyItems[0].Strings != null
                && unitOfWorkMsg.DirtyItems[0].Strings.ContainsKey("IsUserAction")
                && unitOfWorkMsg.DirtyItems[0].Strings["IsUserAction"] == "Yes")
            {
                // Returning false here skips buffering only for messages flagged as user actions.
                return false;
            }

            return true;
        }

        /// <summary>
        /// Removes the group only when an expected count exists and the buffer holds one fewer
        /// message than that count. The group must exist, because the indexer throws otherwise.
        /// </summary>
        private void RemoveEntryFromWorkGroup(string workGroupId)
        {
            if (workGroupCount.ContainsKey(workGroupId) && workGroup[workGroupId].Count == workGroupCount[workGroupId] - 1)
            {
                workGroup.Remove(workGroupId);
                workGroupCount.Remove(workGroupId);
            }
        }

        /// <summary>
        /// Adds OldToPort or OldFromPort with the connector's current path, preferring ToPort when
        /// both are present, so the state before the change is kept in the message. Dictionary.Add
        /// throws if the Old key is already there.
        /// </summary>
        private static void UpdateItemMsgWithOldPort(ISimObject simObject, ItemMsg dirtyItem)
        {
            if (dirtyItem.Strings != null && IsConnectorExist(dirtyItem.Name, simObject, out var connector))
            {
                if (dirtyItem.Strings.ContainsKey("ToPort"))
                {
                    var existingPortExpression = connector.ToPort.RelativePath;
                    dirtyItem.Strings.Add("OldToPort", existingPortExpression);
                }
                else if (dirtyItem.Strings.ContainsKey("FromPort"))
                {
                    var existingPortExpression = connector.FromPort.RelativePath;
                    dirtyItem.Strings.Add("OldFromPort", existingPortExpression);
                }
            }
        }

        /// <summary>
        /// Precedence is a Fixed flag, a Value double, a unit change, a description, then the
        /// tracking-global flag; the first match builds the command. Fixed and Value go through the
        /// general parameter and variable update assembler.
        /// </summary>
        private void TrackDirtyItem(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var dirtyItem = unitOfWorkMsg.DirtyItems.First();
            if (dirtyItem.Bools.HasArrayElementKey("Fixed"))
            {
                this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
                this.DirtyActionTooltip = StringResources.TooltipChangeSpecification;
            }
            else if (dirtyItem.Doubles.HasArrayElementKey("Value"))
            {
                this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
                this.DirtyActionTooltip = StringResources.TooltipChangeValue;
            }
            else if (CanTrackUomChange(dirtyItem))
            {
                this.TrackUomDirtyItems(unitOfWorkMsg, simObject);
            }
            else if (CanTrackDescriptionChange(dirtyItem))
            {
                this.TrackDescriptionDirtyItems(unitOfWorkMsg, simObject);
            }
            else if (CanIsTrackingGlobalOff(dirtyItem))
            {
                this.TrackIsTrackingGlobalDirtyItems(unitOfWorkMsg, simObject);
            }
        }

        /// <summary>
        /// A unit change is ServerDisplayUnits alone, or a non-blank VarRefDisplayUnit accompanied
        /// by IsUserOverrides.
        /// </summary>
        private static bool CanTrackUomChange(ItemMsg dirtyItem)
        {
            return dirtyItem.Strings != null &&
                (dirtyItem.Strings.ContainsKey("ServerDisplayUnits") || (dirtyItem.Strings.ContainsKey("VarRefDisplayUnit") && !string.IsNullOrWhiteSpace(dirtyItem.Strings["VarRefDisplayUnit"]) && dirtyItem.Strings.ContainsKey("IsUserOverrides")));
        }

        /// <summary>
        /// Only a non-blank description counts, so a change to an empty or whitespace description
        /// records nothing here.
        /// </summary>
        private static bool CanTrackDescriptionChange(ItemMsg dirtyItem)
        {
            return dirtyItem.Strings != null && (dirtyItem.Strings.ContainsKey("Description") && !string.IsNullOrWhiteSpace(dirtyItem.Strings["Description"]));
        }

        /// <summary>
        /// The key only has to be present; its true or false value does not matter here.
        /// </summary>
        private static bool CanIsTrackingGlobalOff(ItemMsg dirtyItem)
        {
            return dirtyItem.Bools != null && dirtyItem.Bools.ContainsKey("IsTrackingGlobalOff");
        }

        /// <summary>
        /// A null or empty NewItems array records nothing.
        /// </summary>
        private void TrackNewItems(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (unitOfWorkMsg.NewItems == null || unitOfWorkMsg.NewItems.Length == 0)
            {
                return;
            }

            this.TrackNewItem(unitOfWorkMsg, simObject);
        }

        private void TrackNewItem(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            // Only the first new item decides which command is built.
            var dirtyItem = unitOfWorkMsg.NewItems.First();

            // These message are tracked in command of the paste execution
            if (dirtyItem.Strings != null && dirtyItem.Strings.ContainsKey("Paste"))
            {
                return;
            }

            ItemTypes engItemType;
            // Variables, graphical objects and parameters are added through the generic
            // unit-of-work command. A name that does not parse as ItemTypes falls through to the
            // later checks.
            if (Enum.TryParse(dirtyItem.ItemType, out engItemType) && this.engObjectType.Contains(engItemType))
            {
                var mapper = new UndoRedoAddCommandAssembler(simObject, unitOfWorkMsg);
                this.AddUndoRedoStackItem(simObject, mapper);
            }
            else if (dirtyItem.ItemType == ItemTypes.VariableReference.ToString())
            {
                this.TrackVariableReference(unitOfWorkMsg, simObject);
            }
            else
            {
                TrackNewItemForModelAndConnector(unitOfWorkMsg, simObject);
            }

            // A new snapshot is additionally recorded as a SAVE on the simulation's undo tracking,
            // separate from any Command.
            if (dirtyItem.ItemType == ItemTypes.Snapshot.ToString())
            {
                this.simulation.SimulationUndoRedo.Track("SNAPSHOT", "SAVE");
            }
        }

        /// <summary>
        /// Decides by implementation type: Model gives an add/delete model command, Connector gives
        /// a connector command, GraphicalObject gives a copy-paste command. Any other type records
        /// nothing.
        /// </summary>
        private void TrackNewItemForModelAndConnector(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var modelImplType = UndoEngineUtilities.GetModelImplementationType(unitOfWorkMsg.NewItems.First());
            switch (modelImplType)
            {
                case "Model":
                    this.TrackModel(null, unitOfWorkMsg, simObject);
                    break;
                case "Connector":
                    this.TrackConnector(unitOfWorkMsg, simObject);
                    break;
                case "GraphicalObject":
                    // TrackCopyPaste clears Command again before building, so the paste command
                    // replaces anything set earlier.
                    this.TrackCopyPaste(unitOfWorkMsg, simObject);
                    break;
            }
        }

        /// <summary>
        /// Connector port information is always stamped first. A WIP value other than LAST records
        /// nothing. LAST with a buffered group builds one command from the buffered messages; LAST
        /// without a group, or no WIP at all, tracks the single message.
        /// </summary>
        private void TrackConnectedModel(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject, ItemMsg removedItem)
        {
            RecordConnectorInformation(simObject, unitOfWorkMsg.RemovedItems);
            if (removedItem.Strings != null && removedItem.Strings.ContainsKey("WIP"))
            {
                if (removedItem.Strings["WIP"] == "LAST")
                {
                    var workGroupId = removedItem.Strings["WorkGroupId"];
                    if (this.workGroup.ContainsKey(workGroupId))
                    {
                        this.TrackModelWithMultipleWorks(unitOfWorkMsg, simObject, removedItem, workGroupId);
                        // After the command is built, the group is dropped only if its buffered
                        // size matches the count that was just stored.
                        this.RemoveEntryFromWorkGroup(workGroupId);

                    }
                    else
                    {
                        this.TrackModel(null, unitOfWorkMsg, simObject);
                    }
                }
            }
            else
            {
                this.TrackModel(null, unitOfWorkMsg, simObject);
            }
        }

        private void TrackModelWithMultipleWorks(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject, ItemMsg removedItem, string workGroupId)
        {
            // An unparsable WorkGroupCount leaves any earlier count in place. The caller has
            // checked that the group exists before the indexer reads it.
            if (int.TryParse(removedItem.Strings["WorkGroupCount"], out var workGroupCount))
            {
                this.workGroupCount[workGroupId] = workGroupCount;
            }
            this.TrackModel(Workgroup[workGroupId], unitOfWorkMsg, simObject);
        }

        /// <summary>
        /// Shared tail for add and delete of variables, parameters and graphical objects: capture
        /// the before-state, then wrap it in an update command.
        /// </summary>
        private void AddUndoRedoStackItem(ISimObject simObject, UndoRedoAssembler undoRedoAddCommandAssembler)
        {
            var changeSet = undoRedoAddCommandAssembler.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateUnitOfWorkCommand(changeSet, undoRedoAddCommandAssembler, simObject, this.simulation);
        }

        private void TrackRemovedItems(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            // Recorded only when at least one removed item is a Model, GraphicalObject,
            // VariableReference, Variable, Equation or Parameter. The tooltip is set afterwards
            // only if a command was built.
            if (unitOfWorkMsg.RemovedItems == null || unitOfWorkMsg.RemovedItems.Length == 0
                || !this.HasEngObjectTypeInWork(unitOfWorkMsg))
            {
                return;
            }

            this.TrackRemovedItem(unitOfWorkMsg, simObject);
            this.SetCommandTooltipAndUserNameForRemovedItem(unitOfWorkMsg, simObject);
        }

        internal bool HasEngObjectTypeInWork(UnitOfWorkMsg unitOfWorkMsg)
        {
            return unitOfWorkMsg.RemovedItems.Any(item => this.engObjectForMultiDelete.Contains(item.ItemType));
        }

        /// <summary>
        /// A single removed item is dispatched by its type. Several removed items become one
        /// add/delete model command. Example: a model removed together with two connectors gets the
        /// connectors' ports stamped, then one command covers all three.
        /// </summary>
        private void TrackRemovedItem(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (unitOfWorkMsg.RemovedItems.Length == 1)
            {
                var removedItem = unitOfWorkMsg.RemovedItems.First();
                ItemTypes engItemType;
                if (Enum.TryParse(removedItem.ItemType, out engItemType) && this.engObjectType.Contains(engItemType))
                {
                    // Handles Variable/Parameter/Graphical Object delete action.
                    var removedItemMapper = new UndoRedoDeleteCommandAssembler(simObject, unitOfWorkMsg);
                    this.AddUndoRedoStackItem(simObject, removedItemMapper);
                    return;
                }

                // A model whose type was deleted skips the connected-model path and falls through
                // to the variable reference and connector checks, so it usually records nothing.
                if (!this.IsModelTypeDeleted(removedItem.ModelType)
                    && (UndoEngineUtilities.GetModelImplementationType(removedItem).Equals("Model", StringComparison.Ordinal)
                        || UndoEngineUtilities.GetModelImplementationType(removedItem).Equals("GraphicalObject", StringComparison.Ordinal)))
                {
                    this.TrackConnectedModel(unitOfWorkMsg, simObject, removedItem);
                }
                else if (removedItem.ItemType.Equals("VariableReference", StringComparison.Ordinal))
                {
                    this.TrackRemovedVariableReferenceItem(unitOfWorkMsg, simObject);
                }
                else if (UndoEngineUtilities.GetModelImplementationType(removedItem).Equals("Connector", StringComparison.Ordinal))
                {
                    this.TrackConnector(unitOfWorkMsg, simObject);
                }
            }
            else if (unitOfWorkMsg.RemovedItems.Length >= 1)
            {
                RecordConnectorInformation(simObject, unitOfWorkMsg.RemovedItems);
                this.TrackModel(null, unitOfWorkMsg, simObject);
            }
        }

        private void TrackRemovedVariableReferenceItem(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            //In case of Library,the simulation dictionary holds only variableReference object, 
            //we need to track the model item.
            var removedItem = unitOfWorkMsg.RemovedItems.First();
            var childObject = UndoEngineUtilities.GetChildVariableReferenceByName(simObject, removedItem.Name);
            if (childObject != null)
            {
                var modelSimObject = childObject.Owner;
                AssertUtilities.IsNotNull(modelSimObject);
                // A new message is built for the owning model. Its RemovedItems is the same array
                // as the incoming message's, so replacing element 0 with a message generated from
                // the live child also changes the original message.
                var trackingObject = AssembleChildItemMsgVisitor.CreateEmptyUnitOfWorkMsg(modelSimObject);
                trackingObject.RemovedItems = unitOfWorkMsg.RemovedItems;
                trackingObject.RemovedItems[0] = GenerateItemMsgVisitor.GenerateItemMsg(childObject);
                this.TrackVariableReference(trackingObject, modelSimObject);
            }
        }

        private void TrackModel(List<UnitOfWorkMsg> dirtyMessages, UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            AddDeleteModelCommandAssembler mapper;
            // The buffered list is used only when it has at least one message; otherwise the
            // single-message constructor is used.
            if (dirtyMessages != null && dirtyMessages.Count > 0)
            {
                mapper = new AddDeleteModelCommandAssembler(simObject, dirtyMessages, unitOfWorkMsg);
            }
            else
            {
                mapper = new AddDeleteModelCommandAssembler(simObject, unitOfWorkMsg);
            }
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new AddDeleteModelCommand(simObject, changeSet, mapper, this.simulation);
        }

        /// <summary>
        /// The copy-paste tooltip names the pasted item when there is only one, and uses the
        /// generic paste tooltip otherwise.
        /// </summary>
        private void TrackPastedSimObjects(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject, PasteSource pasteSource)
        {
            var mapper = new CopyPasteCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new CopyPasteCommand(simObject, changeSet, mapper, pasteSource, this.simulation);
            this.SetTooltipForCopyPaste(unitOfWorkMsg, simObject);
        }

        /// <summary>
        /// Shared by add, remove and configuration changes of variable references. No tooltip is
        /// set here.
        /// </summary>
        private void TrackVariableReference(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UndoRedoVariableReferenceCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new AddDeleteVariableReferenceCommand(simObject, changeSet, mapper, this.simulation);
        }

        private void TrackVariableReferenceConfiguration(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            this.TrackVariableReference(unitOfWorkMsg, simObject);
            var dirtyItems = unitOfWorkMsg.DirtyItems;
            var overrideTooltip = string.Empty;
            // A single item gets a tooltip built from the item; several items get the generic
            // multiple-references tooltip.
            var toolTip = dirtyItems.Length == 1
                              ? UndoEngineUtilities.BuildCommandTooltip(StringResources.TooltipConfigChangeVarRef, dirtyItems.First(), simObject, ref overrideTooltip)
                              : StringResources.TooltipConfigChangeMultipleVarRef;
            this.SetCommandTooltipAndUserName(toolTip, unitOfWorkMsg.UserName, overrideTooltip);
        }

        private void TrackFlowsheetEquation(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UndoRedoFlowsheetEquationCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateFlowsheetEquationCommand(changeSet, mapper, simObject, this.simulation);
            var dirtyItems = unitOfWorkMsg.DirtyItems;
            var overrideTooltip = string.Empty;
            // With one item, the tooltip is built from that item and can produce a more specific
            // override for the log; with several items the base text is used directly.
            var actualTooltip = TooltipForFlowsheetEquationChange(dirtyItems);
            var tooltip = dirtyItems.Length == 1 ? UndoEngineUtilities.BuildCommandTooltip(actualTooltip, dirtyItems[0], simObject, ref overrideTooltip) : actualTooltip;
            this.SetCommandTooltipAndUserName(tooltip, unitOfWorkMsg.UserName, overrideTooltip);
        }

        /// <summary>
        /// Example: one item whose Strings contains Formula gives TooltipFormulaChangeEqn, other
        /// single string changes give the configuration tooltip, and several items give the
        /// multiple-equations tooltip. Mode activity bools replace any of these. If there are
        /// neither strings nor mode bools, the result is empty.
        /// </summary>
        private static string TooltipForFlowsheetEquationChange(ItemMsg[] itemMsgs)
        {
            var overideTooltip = string.Empty;
            if (itemMsgs[0].Strings != null)
            {
                overideTooltip = itemMsgs.Length == 1
                              ? itemMsgs[0].Strings.ContainsKey("Formula")
                                    ? StringResources.TooltipFormulaChangeEqn
                                    : StringResources.TooltipConfigChangeEqn
                              : StringResources.TooltipConfigChangeMultipleEqn;
            }

            if (itemMsgs[0].Bools != null && IsFlowsheetEquationActiveInModeChange(itemMsgs[0].Bools))
            {
                overideTooltip = itemMsgs.Length == 1 ? StringResources.TooltipFlowsheetEquationModeChange : StringResources.TooltipMultipleFlowsheetEquationModeChange;
            }

            return overideTooltip;
        }

        private static bool IsFlowsheetEquationActiveInModeChange(IDictionary<string, bool> dict)
        {
            return dict.ContainsKey("IsActiveInProcessMode") || dict.ContainsKey("IsActiveInFluidFlowMode")
                   || dict.ContainsKey("IsActiveInDynamicsMode");
        }

        private void TrackRenameItems(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            ItemTypes itemType;
            var itemMsg = unitOfWorkMsg.DirtyItems.First();
            // Only engineering types, and items whose implementation type is Model or
            // GraphicalConnection, build a rename command; anything else leaves Command unset.
            if (this.IsRenameItemsCanBeTracked(itemMsg, out itemType))
            {
                this.CreateUpdateUnitOfWorkCommand(unitOfWorkMsg, simObject);
                if (itemType == ItemTypes.GraphicalConnection)
                {
                    // For a graphical connection, the tooltip names the implementation type of the
                    // renamed child instead of the generic connection type.
                    itemType = GetImplementationType(simObject, itemMsg);
                }

                // The item type name is lowercased and placed into the TooltipRename format;
                // TrackDirtyItems applies it afterwards.
                this.DirtyActionTooltip = string.Format(CultureInfo.InvariantCulture, StringResources.TooltipRename, SimObject.ItemTypeName(itemType).ToLowerInvariant());
            }
        }

        /// <summary>
        /// Resolves the renamed child by its handle under simObject and returns that child's
        /// implementation type.
        /// </summary>
        private static ItemTypes GetImplementationType(ISimObject simObject, ItemMsg itemMsg)
        {
            return UndoEngineUtilities.GetModelImplementationType(simObject.GetChildByHandle(itemMsg.ObjectId));
        }

        private void CreateUpdateUnitOfWorkCommand(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var renameMapper = new UndoRedoRenameCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = renameMapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateUnitOfWorkCommand(changeSet, renameMapper, simObject, this.simulation);
        }

        /// <summary>
        /// First tries the item's own type against the engineering types, then the implementation
        /// type against Model and GraphicalConnection; itemType holds whichever parse ran last.
        /// </summary>
        private bool IsRenameItemsCanBeTracked(ItemMsg itemMsg, out ItemTypes itemType)
        {
            if (Enum.TryParse(itemMsg.ItemType, out itemType) && this.engObjectType.Contains(itemType))
            {
                return true;
            }

            if (Enum.TryParse(UndoEngineUtilities.GetModelImplementationType(itemMsg), out itemType)
                && (itemType == ItemTypes.Model || itemType == ItemTypes.GraphicalConnection))
            {
                return true;
            }

            return false;
        }

        private void TrackUpdateModelCommandAssembler(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            // Unlike most assemblers here, this one is built from the simulation rather than the
            // target object, because the message can name values across it.
            var mapper = new UpdateParameterVariableCommandAssembler(this.simulation, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateModelCommand(changeSet, mapper, simObject, this.simulation);
        }

        private void TrackUomDirtyItems(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UpdateUomCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateUomCommand(changeSet, mapper, simObject, this.simulation);
            this.DirtyActionTooltip = StringResources.TooltipChangeUom;
        }

        private void TrackDescriptionDirtyItems(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UpdateDescriptionCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateDescriptionCommand(changeSet, mapper, simObject, this.simulation);
            this.DirtyActionTooltip = StringResources.TooltipChangeDescription;
        }

        private void TrackIsTrackingGlobalDirtyItems(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UpdateIsTrackingGlobalOffCommandAssembler(simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            // The tracking-global flag is recorded with the same command type that is used for
            // unit changes.
            this.Command = new UpdateUomCommand(changeSet, mapper, simObject, this.simulation);
            this.DirtyActionTooltip = StringResources.TooltipChangeTrackingGlobalOff;
        }

        private bool IsModelTypeDeleted(string modelType)
        {
            // Defers to the library-update tracker built in the constructor.
            return this.trackLibraryUpdate.IsModelTypeDeleted(modelType);
        }

        private void TrackParameterAndVariable(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject,
            string selectedSimObjects)
        {
            // When nothing is selected, no command is created and Command is cleared.
            if (string.IsNullOrEmpty(selectedSimObjects))
            {
                this.Command = null;
                return;
            }
            // Each selected entry is handled on its own. Parameters found on the main flowsheet
            // are collected into one tracking message; any other entry rebuilds a variable update
            // command from the original message. If any parameter was collected, the parameter
            // reset command at the end replaces that variable command.
            var selectedSimObjectSplit = selectedSimObjects.SplitComma();
            //select items in the library
            //if variable - reset value to default.
            //if parameter - call reset value to default
            var trackingObject = new UnitOfWorkMsg();
            foreach (var selectedObject in selectedSimObjectSplit)
            {
                var parameterName = SimObjectNameParser.GetArrayElementAndVarParamName(
                    selectedObject, simulation.Name, this.simulation.MainFlowsheet.Name, out var arrayElementName);
                // An empty element name becomes null, so CreateNewDirtyItem uses the scalar Value
                // and IsSetByUser keys.
                arrayElementName = string.IsNullOrEmpty(arrayElementName) ? null : arrayElementName;
                var parameter = this.simulation.MainFlowsheet.FindParameter(parameterName);
                if (parameter != null)
                {
                    // Example: for entry A.B.P with parameter name P, the last index of .P gives
                    // the model name A.B.
                    var lastPeriodIndex = selectedObject.LastIndexOf("." + parameter.Name);
                    var modelName = selectedObject.Substring(0, lastPeriodIndex);
                    // The first parameter creates the tracking message aimed at its owner; later
                    // parameters are appended as further dirty items of that message.
                    if (trackingObject.DirtyItems == null)
                    {
                        trackingObject = CreateUnitOfWorkMsgForParameter(unitOfWorkMsg, parameter, modelName, arrayElementName);
                    }
                    else
                    {
                        var itemMsg = CreateNewDirtyItem(parameter, arrayElementName);
                        trackingObject.AddDirtyItem(itemMsg);
                    }
                }
                else
                {
                    // This runs for each entry that is not a parameter, and it overwrites Command
                    // each time with the same kind of command.
                    this.ResetValuesToDefaultVariables(unitOfWorkMsg, simObject);
                }
            }

            // The parameter reset command is built only when at least one parameter was collected.
            if (trackingObject.DirtyItems?.Length > 0)
            {
                this.ResetValuesToDefaultParameterCommandAssembler(trackingObject, simObject);
                this.SetCommandTooltipAndUserName(StringResources.TooltipResetToDefault, unitOfWorkMsg.UserName);
            }
        }

        private void ResetValuesToDefaultVariables(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
            //reset variable to internally computed value.
            this.SetCommandTooltipAndUserName(StringResources.TooltipResetToDefault, unitOfWorkMsg.UserName);
        }

        /// <summary>
        /// The tracking message targets the parameter's owner as a Model item, with the given model
        /// name and the namespace of the original message.
        /// </summary>
        private static UnitOfWorkMsg CreateUnitOfWorkMsgForParameter(UnitOfWorkMsg unitOfWorkMsg, IParameterInstance parameter, string model, string arrayElementName)
        {
            var trackingObject = new UnitOfWorkMsg();
            trackingObject.ItemType = "Model";
            trackingObject.NameKey = model;
            trackingObject.Namespace = unitOfWorkMsg.Namespace;
            trackingObject.ObjectId = parameter.Owner.ObjectId;
            trackingObject.DirtyItems = new[] { CreateNewDirtyItem(parameter, arrayElementName) };
            return trackingObject;
        }

        /// <summary>
        /// Example: element 3 gives the keys Value[3] and IsSetByUser[3]; no element gives Value
        /// and IsSetByUser. The current IsSetByUser state of the parameter is recorded so it can be
        /// restored.
        /// </summary>
        private static ItemMsg CreateNewDirtyItem(IParameterInstance parameter, string arrayElementName)
        {
            var itemMsg = new ItemMsg()
            {
                ItemType = "Parameter",
                Name = parameter.Name,
                ObjectId = parameter.ObjectId,
                ObjectRevision = parameter.Revision,
                Strings = new Dictionary<string, string>() { { arrayElementName == null ? "Value" : "Value[" + arrayElementName + "]", ParameterValueForResetToDefault } },
                Bools = new Dictionary<string, bool>() { { arrayElementName == null ? "IsSetByUser" : "IsSetByUser[" + arrayElementName + "]", parameter.IsSetByUser } }
            };
            return itemMsg;
        }

        /// <summary>
        /// Precedence is a real Value double, then an integer or string Value, then a unit change,
        /// then the tracking-global flag; other changes record nothing.
        /// </summary>
        private void TrackParameterDirtyItem(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var dirtyItem = unitOfWorkMsg.DirtyItems.First();
            if (dirtyItem.Doubles != null && dirtyItem.Doubles.HasArrayElementKey("Value"))
            {
                this.TrackUpdateModelCommandAssembler(unitOfWorkMsg, simObject);
                this.DirtyActionTooltip = StringResources.TooltipChangeValue;
            }
            else if ((dirtyItem.Ints != null && dirtyItem.Ints.HasArrayElementKey("Value"))
                     || (dirtyItem.Strings != null && dirtyItem.Strings.HasArrayElementKey("Value")))
            {
                this.UpdateNonRealParameterCommandAssembler(unitOfWorkMsg, simObject);
            }
            else if (dirtyItem.Strings != null && dirtyItem.Strings.ContainsKey("ServerDisplayUnits"))
            {
                this.TrackUomDirtyItems(unitOfWorkMsg, simObject);
            }
            else if (CanIsTrackingGlobalOff(dirtyItem))
            {
                this.TrackIsTrackingGlobalDirtyItems(unitOfWorkMsg, simObject);
            }
        }

        /// <summary>
        /// Integer and string parameter values use their own assembler and command, with the same
        /// change-value tooltip as real values.
        /// </summary>
        private void UpdateNonRealParameterCommandAssembler(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new UpdateNonRealParameterCommandAssembler(this.simulation, simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateNonRealParameterCommand(changeSet, mapper, simObject, this.simulation);
            this.DirtyActionTooltip = StringResources.TooltipChangeValue;
        }

        private void ResetValuesToDefaultParameterCommandAssembler(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var mapper = new ResetValuesToDefaultParameterCommandAssembler(this.simulation, simObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new ResetValuesToDefaultParameterCommand(simObject, changeSet, mapper, this.simulation);
        }

        /// <summary>
        /// Requires the target to be the simulation, the message type Simulation, and a Mode key in
        /// the first dirty item's strings.
        /// </summary>
        private static bool IsTrackSimulationModeChange(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            return simObject is ISimulation && unitOfWorkMsg.ItemType == "Simulation"
                   && unitOfWorkMsg.DirtyItems != null && unitOfWorkMsg.DirtyItems.Length > 0
                   && unitOfWorkMsg.DirtyItems.First().Strings != null
                   && unitOfWorkMsg.DirtyItems.First().Strings.ContainsKey("Mode");
        }

        private void TrackSimulationModeChange(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            // The cast cannot fail here, because IsTrackSimulationModeChange already confirmed the
            // target is an ISimulation.
            var simObjectInternal = simObject as ISimulation;
            this.TrackUpdateSimulationModeCommandAssembler(simObjectInternal, unitOfWorkMsg);
        }

        private void TrackUpdateSimulationModeCommandAssembler(ISimulation simulationObject, UnitOfWorkMsg unitOfWorkMsg)
        {
            var mapper = new UpdateSimulationModeCommandAssembler(simulationObject, unitOfWorkMsg);
            var changeSet = mapper.TrackBeforeChanges(this.simulation);
            this.Command = new UpdateSimulationModeCommand(changeSet, mapper, simulationObject, simulationObject);
            // The current mode is read before the change applies, so the logged text reads as a
            // change from the old mode to the requested one.
            var overrideTooltip = string.Format(CultureInfo.InvariantCulture, "mode change from {0} to {1}", this.simulation.CurrentSimulationMode.ToString(), unitOfWorkMsg.DirtyItems.First().Strings["Mode"]);
            this.SetCommandTooltipAndUserName(StringResources.TooltipModeChange, unitOfWorkMsg.UserName, overrideTooltip);
        }

        /// <summary>
        /// The first dirty item's object is resolved after converting a proxy id. If it cannot be
        /// found, or the id is 0, the command keeps its blank tooltip. Otherwise the tooltip is the
        /// given prefix followed by the object's name text.
        /// </summary>
        private void SetCommandTooltip(string tooltip, UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var dirtyItem = unitOfWorkMsg.DirtyItems.First();
            ISimObject flowsheet;
            this.simulation.TryGetValueFromHandle(ProxyObjectId.GetIdFromProxyId(dirtyItem.ObjectId), out flowsheet);
            if (flowsheet == null || dirtyItem.ObjectId == 0)
            {
                return;
            }

            AssertUtilities.IsNotNull(flowsheet);
            var overrideTooltip = string.Empty;
            // ToStringAndFree returns the builder to the pool, so neither builder may be used
            // after that call.
            var tooltipBuilder = PooledStringBuilder.GetInstance();
            var builder = tooltipBuilder.Builder;
            builder.Append(tooltip);
            builder.Append(this.GetVarTooltip(tooltip, unitOfWorkMsg, simObject, flowsheet, dirtyItem, ref overrideTooltip));

            this.SetCommandTooltipAndUserName(tooltipBuilder.ToStringAndFree(), unitOfWorkMsg.UserName, overrideTooltip);
        }

        /// <summary>
        /// A variable reference whose units or description changed is named by its type text and
        /// Name. Port connectors, submodels and connectors join the owner and child names with a
        /// dot. Anything else uses the referenced model instance name or the flattened name, and
        /// may get a port or rename override. The name is finally extended for array variables and
        /// parameters.
        /// </summary>
        private string GetVarTooltip(string tooltip, UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject, ISimObject simulationObject, ItemMsg dirtyItem,
            ref string overrideTooltip)
        {
            if (ItemTypes.VariableReference == simulationObject.ItemType)
            {
                if (unitOfWorkMsg.DirtyItems[0].Strings.ContainsKey("VarRefDisplayUnit")
                    || unitOfWorkMsg.DirtyItems[0].Strings.ContainsKey("Description"))
                {
                    return SetCommandTooltipForVariableReferenceUom(simulationObject);
                }
            }

            string name;
            var isPortConnection = simObject is PortConnector || simObject is NewCode.Submodel || simObject is NewCode.Connector;
            if (isPortConnection)
            {
                name = string.Join(".", new[] { simObject.Name, simulationObject.Name });
            }
            else
            {
                var connectionModel = simulationObject as IConnectionModel;

                name = connectionModel != null && connectionModel.ReferencedModelInstance != null
                           ? connectionModel.ReferencedModelInstance.Name
                           : simulationObject.FlattenName();

                // The override for port or rename changes is computed only in this branch, not for
                // port connections.
                overrideTooltip = GetOverrideTooltip(tooltip, dirtyItem, overrideTooltip, name);
            }

            return GetArrayName(tooltip, simulationObject, dirtyItem, name, ref overrideTooltip);
        }

        /// <summary>
        /// Checks ToPort, then FromPort, then Rename, and the first found wins. Example: tooltip T,
        /// name N and new name M give TN to M. Without any of these keys, the override passed in is
        /// returned unchanged.
        /// </summary>
        private static string GetOverrideTooltip(string tooltip, ItemMsg dirtyItem, string overrideTooltip, string variableName)
        {
            if (dirtyItem.Strings != null)
            {
                if (dirtyItem.Strings.TryGetValue("ToPort", out var toPort))
                {
                    overrideTooltip = tooltip + variableName + " " + toPort;
                }
                else if (dirtyItem.Strings.TryGetValue("FromPort", out var fromPort))
                {
                    overrideTooltip = tooltip + variableName + " " + fromPort;
                }
                else if (dirtyItem.Strings.TryGetValue("Rename", out var newName))
                {
                    overrideTooltip = tooltip + variableName + " to " + newName;
                }
            }

            return overrideTooltip;
        }

        /// <summary>
        /// Returns the name, extended with an element suffix for array variables and parameters;
        /// other item types keep the name as it is.
        /// </summary>
        private static string GetArrayName(string tooltip, ISimObject simulationObject, ItemMsg dirtyItem, string name, ref string overrideTooltip)
        {
            if (ItemTypes.Variable == simulationObject.ItemType)
            {
                //overrides param name if dirty item is array
                GetVariableArrayNameAndOverrideTooltip(tooltip, simulationObject, dirtyItem, ref name, ref overrideTooltip);
            }
            else if (ItemTypes.Parameter == simulationObject.ItemType)
            {
                //overrides param name if dirty item is array
                GetParameterArrayNameAndOverrideTooltip(tooltip, simulationObject, dirtyItem, ref name, ref overrideTooltip);
            }

            return name;
        }

        /// <summary>
        /// Scalars log as tooltip, name, equals sign and value, taken from the first entry of the
        /// matching dictionary. For arrays the key prefix is removed: key Value[2] with value 5.5
        /// gives the suffix [2], logs TN[2] = 5.5, and changes the name to N[2]. A Fixed flag shows
        /// as Fixed or Free.
        /// </summary>
        private static void GetParameterArrayNameAndOverrideTooltip(string tooltip, ISimObject simulationObject,
            ItemMsg dirtyItem, ref string name, ref string overrideTooltip)
        {
            var parameter = simulationObject as NewCode.AbstractParameter;
            if (parameter != null)
            {
                if (parameter.IsScalar)
                {
                    if (dirtyItem.Doubles.HasArrayElementKey("Value"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Doubles.First().Value);
                    }
                    else if (dirtyItem.Strings.HasArrayElementKey("Value"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Strings.First().Value);
                    }
                    else if (dirtyItem.Ints.HasArrayElementKey("Value"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Ints.First().Value);
                    }
                    else if (dirtyItem.Bools.HasArrayElementKey("Fixed"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Bools.First().Value ? "Fixed" : "Free");
                    }
                    else if (dirtyItem.Strings.HasArrayElementKey("ServerDisplayUnits"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Strings.First().Value);
                    }
                }
                else
                {
                    if (dirtyItem.Doubles.HasArrayElementKey("Value"))
                    {
                        var dirtyItemKey = dirtyItem.Doubles.First().Key;
                        overrideTooltip = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}{2} = {3}",
                            tooltip,
                            name,
                            dirtyItemKey.Remove(0, "Value".Length),
                            dirtyItem.Doubles.First().Value);
                        name += dirtyItemKey.Remove(0, "Value".Length);
                    }
                    else if (dirtyItem.Strings.HasArrayElementKey("Value"))
                    {
                        var dirtyItemKey = dirtyItem.Strings.First().Key;
                        overrideTooltip = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}{2} = {3}",
                            tooltip,
                            name,
                            dirtyItemKey.Remove(0, "Value".Length),
                            dirtyItem.Strings.First().Value);
                        name += dirtyItemKey.Remove(0, "Value".Length);
                    }
                    else if (dirtyItem.Bools.HasArrayElementKey("Fixed"))
                    {
                        var dirtyItemKey = dirtyItem.Bools.First().Key;
                        overrideTooltip = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}{2} = {3}",
                            tooltip,
                            name,
                            dirtyItemKey.Remove(0, "Fixed".Length),
                            dirtyItem.Bools.First().Value ? "Fixed" : "Free");
                        name += dirtyItemKey.Remove(0, "Fixed".Length);
                    }
                    else if (dirtyItem.Strings.HasArrayElementKey("ServerDisplayUnits"))
                    {
                        var dirtyItemKey = dirtyItem.Strings.First().Key;
                        overrideTooltip = string.Format(
                            CultureInfo.InvariantCulture,
                            "{0}{1}{2} = {3}",
                            tooltip,
                            name,
                            dirtyItemKey.Remove(0, "ServerDisplayUnits".Length),
                            dirtyItem.Strings.First().Value);
                    }
                }
            }
        }

        /// <summary>
        /// Same scheme as for parameters but without string or integer values: a Value double, a
        /// Fixed flag or a unit change. For arrays the element suffix is appended to the name for
        /// Value and Fixed changes.
        /// </summary>
        private static void GetVariableArrayNameAndOverrideTooltip(string tooltip, ISimObject simulationObject,
            ItemMsg dirtyItem, ref string name, ref string overrideTooltip)
        {
            var variableInstance = simulationObject as IVariableInstance;
            if (variableInstance != null)
            {
                if (variableInstance.IsScalar)
                {
                    if (dirtyItem.Doubles.HasArrayElementKey("Value"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Doubles.First().Value);
                    }
                    else if (dirtyItem.Bools.HasArrayElementKey("Fixed"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Bools.First().Value ? "Fixed" : "Free");

                    }
                    else if (dirtyItem.Strings.HasArrayElementKey("ServerDisplayUnits"))
                    {
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1} = {2}", tooltip, name, dirtyItem.Strings.First().Value);
                    }
                }
                else
                {
                    if (dirtyItem.Doubles.HasArrayElementKey("Value"))
                    {
                        var dirtyItemKey = dirtyItem.Doubles.First().Key;
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2} = {3}", tooltip, name, dirtyItemKey.Remove(0, "Value".Length), dirtyItem.Doubles.First().Value);
                        name += dirtyItemKey.Remove(0, "Value".Length);
                    }
                    else if (dirtyItem.Bools.HasArrayElementKey("Fixed"))
                    {
                        var dirtyItemKey = dirtyItem.Bools.First().Key;
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2} = {3}", tooltip, name, dirtyItemKey.Remove(0, "Fixed".Length), dirtyItem.Bools.First().Value ? "Fixed" : "Free");
                        name += dirtyItemKey.Remove(0, "Fixed".Length);
                    }
                    else if (dirtyItem.Strings.HasArrayElementKey("ServerDisplayUnits"))
                    {
                        var dirtyItemKey = dirtyItem.Strings.First().Key;
                        overrideTooltip = string.Format(CultureInfo.InvariantCulture, "{0}{1}{2} = {3}", tooltip, name, dirtyItemKey.Remove(0, "ServerDisplayUnits".Length), dirtyItem.Strings.First().Value);
                    }
                }
            }
        }

        /// <summary>
        /// The object is asserted to be a GraphicalObject, and its Name string entry follows the
        /// variable reference type text.
        /// </summary>
        private static string SetCommandTooltipForVariableReferenceUom(ISimObject simObject)
        {
            var simObjectCast = simObject as GraphicalObject;
            AssertUtilities.IsNotNull(simObjectCast);

            var itemTypeText = UndoEngineUtilities.GetMappingItemTypeText(ItemTypes.VariableReference);
            return string.Format(CultureInfo.InvariantCulture, "{0} {1}", itemTypeText, simObjectCast.StringsDictionary["Name"]);
        }

        /// <summary>
        /// Any string value equal to a &lt;ToPath&gt; or &lt;FromPath&gt; placeholder means a
        /// disconnect; otherwise the change is a connect. The item's Strings are asserted non-null.
        /// </summary>
        private static string GetConnectionPortChangeTooltip(ItemMsg dirtyItem)
        {
            AssertUtilities.IsNotNull(dirtyItem.Strings);
            return dirtyItem.Strings.ContainsValue("<ToPath>") || dirtyItem.Strings.ContainsValue("<FromPath>")
                ? StringResources.TooltipDisconnect
                : StringResources.TooltipConnect;
        }

        /// <summary>
        /// The tooltip for deleting several objects is used when available; otherwise one is built
        /// for the first removed item, which may also produce a more specific override for the log.
        /// </summary>
        private void SetCommandTooltipAndUserNameForRemovedItem(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (this.Command != null)
            {
                var tooltip = UndoEngineUtilities.GetMultipleSimObjectsDeletionTooltip(unitOfWorkMsg);
                var overrideTooltip = string.Empty;
                var combinedTooltip = string.IsNullOrEmpty(tooltip)
                    ? UndoEngineUtilities.BuildCommandTooltip(StringResources.TooltipDelete, unitOfWorkMsg.RemovedItems.First(), simObject, ref overrideTooltip)
                    : tooltip;

                this.SetCommandTooltipAndUserName(combinedTooltip, unitOfWorkMsg.UserName, overrideTooltip);
            }
        }

        /// <summary>
        /// Same pattern for moves: the tooltip for several objects first, else one built from the
        /// first dirty item.
        /// </summary>
        private void SetTooltipForPositionChange(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (this.Command != null)
            {
                var tooltip = UndoEngineUtilities.GetMultiSimObjectsPositionChangeTooltip(unitOfWorkMsg);
                var overrideTooltip = string.Empty;
                var combinedTooltip = string.IsNullOrEmpty(tooltip)
                    ? UndoEngineUtilities.BuildCommandTooltip(StringResources.TooltipPositionChange, unitOfWorkMsg.DirtyItems.First(), simObject, ref overrideTooltip)
                    : tooltip;

                this.SetCommandTooltipAndUserName(combinedTooltip, unitOfWorkMsg.UserName, overrideTooltip);
            }
        }

        /// <summary>
        /// Several dirty items share one generic obstacle tooltip; a single item gets a tooltip
        /// built from that item.
        /// </summary>
        private void SetTooltipForObstacle(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            var overrideTooltip = string.Empty;
            var tooltip = unitOfWorkMsg.DirtyItems.Length > 1
                              ? StringResources.TooltipObstacleChangeForMultipleModel
                              : UndoEngineUtilities.BuildCommandTooltip(StringResources.TooltipObstacleChange, unitOfWorkMsg.DirtyItems.First(), simObject, ref overrideTooltip);
            this.SetCommandTooltipAndUserName(tooltip, unitOfWorkMsg.UserName, overrideTooltip);
        }

        /// <summary>
        /// Route keys take precedence over direction arrow keys. Without strings, or with neither
        /// key, the text names the layout change of the connection simObject.
        /// </summary>
        private string GetGraphicalUpdateTooltip(ItemMsg dirtyItem, ISimObject simObject)
        {
            if (dirtyItem.Strings != null)
            {
                var overrideTooltip = string.Empty;
                if (dirtyItem.Strings.Keys.Any(x => x.Contains("Route")))
                {
                    return UndoEngineUtilities.BuildCommandTooltip(StringResources.TooltipRoutingChange, dirtyItem, simObject, ref overrideTooltip);
                }

                if (dirtyItem.Strings.Keys.Any(x => x.Contains("DirectionArrow")))
                {
                    return UndoEngineUtilities.BuildCommandTooltip(StringResources.TooltipDirectionArrowForConnector, dirtyItem, simObject, ref overrideTooltip);
                }
            }

            return string.Format(CultureInfo.InvariantCulture, "{0} {1} {2}", StringResources.TooltipLayoutChange, "connection", simObject.Name);
        }

        /// <summary>
        /// A single pasted item gets a tooltip built from that item; several use the shared
        /// copy-paste tooltip.
        /// </summary>
        private void SetTooltipForCopyPaste(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject)
        {
            if (this.Command != null)
            {
                var tooltip = UndoEngineUtilities.GetSimObjectsCopyPasteTooltip();
                var overrideTooltip = string.Empty;
                var combinedTooltip = unitOfWorkMsg.NewItems.Length == 1
                                      ? UndoEngineUtilities.BuildCommandTooltip("paste for", unitOfWorkMsg.NewItems.First(), simObject, ref overrideTooltip)
                                      : tooltip;
                this.SetCommandTooltipAndUserName(combinedTooltip, unitOfWorkMsg.UserName, overrideTooltip);
            }
        }

        /// <summary>
        /// Command must not be null here. The command keeps the short tooltip, while the log
        /// prefers a non-empty override, which usually carries the values or names involved.
        /// </summary>
        private void SetCommandTooltipAndUserName(string tooltip, string userName, string overrideTooltip = "")
        {
            this.Command.Tooltip = tooltip;
            this.Command.UserName = userName;
            SimManager.LogUserCommand(this.simulation, overrideTooltip.IsNullOrEmpty() ? tooltip : overrideTooltip);
        }
        #endregion
    }
}
