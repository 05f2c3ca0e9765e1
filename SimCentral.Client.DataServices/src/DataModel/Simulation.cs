/*
 * Holds the client-side state of one simulation and routes the server's units of work for it.
 * Messages keyed exactly to the simulation go through the base SimObject handling plus this
 * class's snapshot handling, and anything else is passed to the main flowsheet. Outgoing commands
 * are built by GenerateUowForCommand, which clears the name key and ids of a property-change unit
 * of work. Slate edits then add extra strings to its first dirty item before RequestServerUpdate
 * sends it. Status arrives as a JSON summary through LoadIDataUpdate, and
 * SetSimulationErrorsSummary turns it into the solved, square and undo/redo error flags.
 */
namespace SimCentral.Client.DataServices.DataModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    using Abstract;
    using DataAccess;
    using DataMarshaling;
    using Helpers;
    using IDataAndIBrowseAttributes;
    using Interfaces;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Errors;
    using Newtonsoft.Json;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
    using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
    using ItemMsg = NextGenServices.Contract.ISimSessionService.Messages.ItemMsg;
    using UnitOfWorkMsg = NextGenServices.Contract.ISimSessionService.Messages.UnitOfWorkMsg;

    /// <summary>
    /// The client's copy of a simulation: its main flowsheet, slates, snapshots, scenarios,
    /// libraries and state. The server's units of work for the simulation's subtree reach it
    /// (its own item, its snapshots; everything below the main flowsheet goes on to the
    /// flowsheet), its IBrowse entity sets the properties marked with MarshalKey, and its IData
    /// "SimulationError" value carries the solution status. Commands go to the server as strings
    /// of the simulation's item ("Mode", "Solve", "SetSlate", "UndoRedo", ...).
    /// </summary>
    public class Simulation : SimObject, ISimulation, IInternalSimulation, ISimulationInformation
    {
        /// <summary>
        /// One marshaler built over the Simulation type and shared by every instance; ProcessEntity
        /// uses it to copy an entity's values onto this object.
        /// </summary>
        private static readonly Marshaler SimulationMarshaler = new Marshaler(typeof(Simulation));

        /// <summary>
        /// Backs the IDataExtension members below; the constructor registers the activities
        /// consumer here, so it can be looked up by its interface type.
        /// </summary>
        private readonly DataExtension dataExtensionImplementation = new DataExtension();
        private readonly IClientDataModel clientDataModel;
        /// <summary>
        /// The same instance is registered as the IServerActivitiesIDataConsumer extension and is
        /// fed directly by ProcessIDataUpdate, so both paths reach one object.
        /// </summary>
        private readonly ServerActivitiesIDataConsumer serverActivities;
        /// <summary>
        /// Holds a single handler, replaced rather than combined by
        /// SetExternalSubscriptionPropertyChangedEvent; OnExplicitPropertyChanged raises it with
        /// the name of an ExplicitPropertyChangedEvents member.
        /// </summary>
        private EventHandler<PropertyChangedEventArgs> externalPropertyChanged;
        private IFlowsheet mainFlowsheet;
        private CommonConstants.SimulationMode currentSimulationMode;
        private CommonConstants.SolveSufficiencyEnabled solveSufficiencyMode;
        private DynamicsMode currentDynamicsMode;
        /// <summary>
        /// Owner and name are kept apart and joined only in CurrentSlateFullName; the owner is
        /// "Uom:" for a repository slate and an empty string for a slate in the simulation's own
        /// namespace.
        /// </summary>
        private string currentSlateName;
        private string currentSlateOwner;
        private bool isSimulationSolved;
        private bool isSimulationSquare;
        private bool isSimulationStale;
        private bool isSnapshotApplied;
        private bool isFastTime;
        private bool isExtendedManualMode;
        private bool extendedManualModeInconclusive;
        private bool isUndoAvailable;
        private bool isRedoAvailable;
        private bool undoRedoSolveError;
        private bool undoRedoSpecError;
        private string notSolvedTooltip;
        private string error;
        private string lastSavedOrRevertedSnapshotName;
        private bool isSimulationActive;
        private bool isScenarioRunning;
        /// <summary>
        /// Cached only once true; see the IsReadyCompleted getter for how a false value is
        /// rechecked.
        /// </summary>
        private bool isReadyCompleted;
        private string specificationError;
        private string requiredError;
        private string fluidWarnings;

        /// <summary>
        /// The other constructor runs first, so the base setup, history configurations and
        /// extension registration all happen before ObjectId is assigned.
        /// </summary>
        public Simulation(string name, long objectId, IClientDataModel clientDataModel)
            : this(name, clientDataModel)
        {
            this.ObjectId = objectId;
        }

        /// <summary>
        /// The ContainerMonitor type given here is what ContainerMonitoring later casts Monitoring
        /// to; the activities consumer is created with this simulation and stored both in the field
        /// and as an extension.
        /// </summary>
        public Simulation(string name, IClientDataModel clientDataModel)
            : base(null, name, "Simulation", monitorType: typeof(ContainerMonitor))
        {
            this.clientDataModel = clientDataModel;
            this.HistoryConfigurations = new HistoryConfigurations(this);
            this.AddExtension<IServerActivitiesIDataConsumer>(this.serverActivities = new ServerActivitiesIDataConsumer(this));
        }

        public event EventHandler SimulationDeleted;

        #region State

        public bool IsLoading { get; set; }

        public bool IsSimulationActive
        {
            get => this.isSimulationActive;
            set => this.SetProperty(ref this.isSimulationActive, value);
        }

        public bool IsTypeSuppressed { get; set; }

        public CommonConstants.SimulationMode CurrentSimulationMode
        {
            get => this.currentSimulationMode;
            set => this.SetProperty(ref this.currentSimulationMode, value);
        }

        /// <summary>The last modification the server reports for the simulation (its "Modified" string).</summary>
        public DateTime Modified { get; private set; }

        public bool IsDeleted { get; private set; }

        /// <summary>
        /// Whether the server has the simulation ready (its Ready task completed): its IData item
        /// <c>Sim::{id}.{id}:SIMULATIONREADYISCOMPLETED</c>, read when asked until it is.
        /// </summary>
        public bool IsReadyCompleted
        {
            // Short-circuits once true, so the server is no longer asked; while false, every get
            // calls ReadReadyIsCompleted again because a false result is stored without stopping
            // later reads. Setting false brings the querying back.
            get => this.isReadyCompleted || (this.isReadyCompleted = this.ReadReadyIsCompleted());
            set => this.isReadyCompleted = value;
        }

        public IFlowsheet MainFlowsheet
        {
            get => this.mainFlowsheet;
            set => this.SetProperty(ref this.mainFlowsheet, value);
        }

        public Dictionary<long, string> AllParametersNamesInSimulation { get; } = new Dictionary<long, string>();

        public Dictionary<long, string> AllRealParametersNamesInSimulation { get; } = new Dictionary<long, string>();

        public List<string> AllConnectorsInSimulation { get; } = new List<string>();

        /// <summary>
        /// False when there is no main flowsheet yet.
        /// </summary>
        public bool MainFlowsheetModelError => this.MainFlowsheet?.InputError ?? false;

        public SimObjectCollection<IVariable> AllVariablesInSimulation { get; } = new SimObjectCollection<IVariable>();

        public ObservableCollection<string> AllVariablesAndParametersNamesInSimulationForPlots { get; } = new ObservableCollection<string>();

        public Dictionary<long, string> AllVariablesAndParametersNamesInSimulation { get; } = new Dictionary<long, string>();

        /// <summary>
        /// Keys compare ordinally and ignore case, so "T" and "t" address the same entry.
        /// </summary>
        public Dictionary<string, IVariable> AllVariablesInSimulationDictionary { get; } = new Dictionary<string, IVariable>(StringComparer.OrdinalIgnoreCase);

        public IMoniteredContainer ContainerMonitoring => this.Monitoring as IMoniteredContainer;

        /// <summary>
        /// The simulation acts as its own container.
        /// </summary>
        public override Abstract.IContainer Container => this;

        #endregion

        #region IDataExtension

        public IReadOnlyDictionary<Type, object> DataExtensions => this.dataExtensionImplementation.DataExtensions;

        public IReadOnlyDictionary<string, object> NamedDataExtensions => this.dataExtensionImplementation.NamedDataExtensions;

        public void AddExtension<T>(T dataExtension) where T : class => this.dataExtensionImplementation.AddExtension(dataExtension);

        public T GetExtension<T>() where T : class => this.dataExtensionImplementation.GetExtension<T>();

        #endregion

        #region Life cycle

        public void PreDelete()
        {
            // Does nothing when no main flowsheet has been set.
            this.MainFlowsheet?.CleanReferences();
        }

        public void OnSimulationDeleted()
        {
            this.SimulationDeleted?.Invoke(this, EventArgs.Empty);
        }

        public void SetDeleted()
        {
            // IsDeleted has a plain private setter rather than SetProperty, so the change
            // notification is raised by hand.
            this.IsDeleted = true;
            this.OnPropertyChanged(nameof(this.IsDeleted));
        }

        public Task<ExportError> Export(string nameWithPathAndExtension)
        {
            return ServerFactory.ClientDataAccess.ExportSim(this, nameWithPathAndExtension);
        }

        public void Close(bool isRevert)
        {
            ServerFactory.ClientDataAccess.CloseSim(this, isRevert);
        }

        /// <summary>
        /// Fetches the simulation's subtree, which brings its flowsheet's children.
        /// </summary>
        public void LoadChildren()
        {
            ServerFactory.ClientDataAccess.FetchUnitOfWork(this);
        }

        public void SetExternalSubscriptionPropertyChangedEvent(EventHandler<PropertyChangedEventArgs> propertyChanged)
        {
            // Replaces any previous handler; only one external subscriber is notified at a time.
            this.externalPropertyChanged = propertyChanged;
        }

        #endregion

        #region Units of work

        /// <summary>
        /// A unit of work of the simulation itself takes its own item and its snapshots; one of
        /// the subtree below goes to the main flowsheet.
        /// </summary>
        public override void ProcessUnitOfWork(UnitOfWorkMsg work)
        {
            // Work addressed exactly to the simulation's key is handled here and goes no further;
            // anything else is handed to the main flowsheet.
            if (this.PrimaryKeyInfo.ExactMatchMessage(work))
            {
                base.ProcessUnitOfWork(work);
                return;
            }

            // With no main flowsheet yet, such work is dropped.
            this.MainFlowsheet?.ProcessUnitOfWork(work);
        }

        public override void ProcessUnitOfWorkCleanItems(ItemMsg[] items)
        {
            // The order matters. The base handles the items, then snapshots are cleared, so
            // ProcessUnitOfWorkNewItems rebuilds them from this message alone. Without the Clear,
            // a snapshot that is still present would be skipped by its id check, and a stale
            // snapshot would stay in the collection.
            base.ProcessUnitOfWorkCleanItems(items);
            this.Snapshots.Clear();
            // Calls this class's override, so base.ProcessUnitOfWorkNewItems runs a second time
            // for the same items after the base clean handling.
            this.ProcessUnitOfWorkNewItems(items);
            // Clean items also refresh the main flowsheet, but only the Flowsheet or Model items
            // that carry its name.
            this.ForwardToMainFlowsheet(items, (flowsheet, item) => flowsheet.ProcessDirtyItemMsg(item));
        }

        public override void ProcessUnitOfWorkNewItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkNewItems(items);
            // A snapshot is created only when its id is not yet present. With duplicate ids in one
            // batch, the first one is kept. One explicit change event is raised for each snapshot
            // added, so three new snapshots raise it three times.
            foreach (var item in items.Where(i => i.ItemType == "Snapshot"))
            {
                if (!this.Snapshots.HaveSimObject(item.ObjectId))
                {
                    var snapshot = new Snapshot(this, item);
                    snapshot.ProcessDirtyItemMsg(item);
                    this.Snapshots.Add(snapshot);
                    this.OnExplicitPropertyChanged(ISimulation.ExplicitPropertyChangedEvents.IsSnapshotCollectionChanged);
                }
            }
        }

        public override void ProcessUnitOfWorkDirtyItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkDirtyItems(items);
            foreach (var item in items.Where(i => i.ItemType == "Snapshot"))
            {
                // The collection looks each snapshot up by id and then by name; a message that
                // matches neither is ignored.
                this.Snapshots.ProcessUnitOfWorkDirtyItems(item);
            }

            // Only Flowsheet or Model items named like the main flowsheet, ignoring case, reach
            // it; every other dirty item stops at the simulation.
            this.ForwardToMainFlowsheet(items, (flowsheet, item) => flowsheet.ProcessDirtyItemMsg(item));
        }

        public override void ProcessUnitOfWorkRemovedItems(ItemMsg[] items)
        {
            base.ProcessUnitOfWorkRemovedItems(items);
            foreach (var item in items.Where(i => i.ItemType == "Snapshot"))
            {
                // The explicit change event is raised for each removed-snapshot item, even when no
                // snapshot matched it.
                this.Snapshots.ProcessRemovedItems(item);
                this.OnExplicitPropertyChanged(ISimulation.ExplicitPropertyChangedEvents.IsSnapshotCollectionChanged);
            }
        }

        public override void ProcessDirtyItemMsgStrings(ItemMsg itemMsg)
        {
            // The base handles the strings first; the keys below are then read from the same
            // dictionary.
            base.ProcessDirtyItemMsgStrings(itemMsg);
            var strings = itemMsg.Strings;
            // The server's rename of the simulation (its item under the old name). The main
            // flowsheet's key and its children's keys, made from the old name once a child (as the
            // time variable t) took its key, are made anew from the new one.
            if (strings.TryGetValue("Rename", out var newName))
            {
                this.Name = newName;
                this.MainFlowsheet?.UpdatePrimaryKey();
            }

            // Enum.TryParse ignores case here; a value that names no member leaves the mode as it
            // was. It also accepts a numeric string, even one that matches no member.
            if (strings.TryGetValue("Mode", out var mode) && Enum.TryParse(mode, true, out CommonConstants.SimulationMode simulationMode))
            {
                this.CurrentSimulationMode = simulationMode;
            }

            if (strings.TryGetValue("SolveSufficiencyMode", out var solveMode) && Enum.TryParse(solveMode, true, out CommonConstants.SolveSufficiencyEnabled solveSufficiency))
            {
                this.SolveSufficiencyMode = solveSufficiency;
            }

            if (strings.TryGetValue("DynamicsMode", out var dynamicsMode) && Enum.TryParse(dynamicsMode, true, out DynamicsMode newDynamicsMode))
            {
                // Goes through SetDynamicsMode and not the CurrentDynamicsMode setter, because the
                // setter would send the server's own value back to it as a new command.
                this.SetDynamicsMode(newDynamicsMode);
            }

            if (strings.TryGetValue("MissingModelTypes", out var missingModelTypes))
            {
                this.MissingModelTypes = missingModelTypes;
            }

            // Parsed with the invariant culture; a string that does not parse leaves Modified
            // unchanged. Its setter is private and plain, so the notification is raised by hand.
            if (strings.TryGetValue("Modified", out var modified) && DateTime.TryParse(modified, CultureInfo.InvariantCulture, DateTimeStyles.None, out var modifiedDate))
            {
                this.Modified = modifiedDate;
                this.OnPropertyChanged(nameof(this.Modified));
            }
        }

        /// <summary>
        /// Takes the properties of the simulation's IBrowse entity that no other handler takes.
        /// </summary>
        public void ProcessEntity(EntityParser entity)
        {
            SimulationMarshaler.UnmarshalIDataProperties(entity, this);
        }

        /// <summary>
        /// Takes an IData value of the simulation: its solution status ("SimulationError").
        /// </summary>
        public void LoadIDataUpdate(IDataKey key, string payLoad)
        {
            // Every other key is ignored.
            if (key == IDataKey.SimulationError)
            {
                this.SetSimulationErrorsSummary(payLoad);
            }
        }

        /// <summary>
        /// Takes the simulation's activities its IData subscription publishes (on each change of its
        /// revision on the server).
        /// </summary>
        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // Only a string value for the activities key is passed on; any other key or value type
            // is ignored.
            if (runtimeData.AttributeKey == IDataKey.SIMULATIONACTIVITIES && runtimeData.Value is string activities)
            {
                this.serverActivities.Take(activities);
            }
        }

        /// <summary>
        /// When ReadItem returns null, the cast yields null and the result is false, so a missing
        /// item reads as not ready.
        /// </summary>
        private bool ReadReadyIsCompleted() =>
            (bool?)ServerActivitiesIDataConsumer.ReadItem(this.ObjectId, Ixvoto.Utilities.IData.SupportedKeywords.SIMULATIONREADYISCOMPLETED)?.GetAsBool() ?? false;

        /// <summary>
        /// Applies process to each item that names the main flowsheet; nothing happens while there
        /// is no main flowsheet.
        /// </summary>
        private void ForwardToMainFlowsheet(IEnumerable<ItemMsg> items, Action<IFlowsheet, ItemMsg> process)
        {
            if (this.MainFlowsheet == null)
            {
                return;
            }

            // The name check ignores case, so an item named "MAIN" reaches a flowsheet named
            // "Main".
            foreach (var item in items.Where(i => (i.ItemType == "Flowsheet" || i.ItemType == "Model") && string.Equals(i.Name, this.MainFlowsheet.Name, StringComparison.OrdinalIgnoreCase)))
            {
                process(this.MainFlowsheet, item);
            }
        }

        /// <summary>
        /// True only for a present key whose value parses as true, ignoring case. "True" and "TRUE"
        /// give true, while "False", "yes" or a missing key give false.
        /// </summary>
        private static bool IsTrue(IReadOnlyDictionary<string, string> status, string key)
        {
            return status.TryGetValue(key, out var value) && bool.TryParse(value, out var flag) && flag;
        }

        #endregion

        #region Commands

        /// <summary>
        /// One string of the simulation's item: a dynamics key (the Dynamics tab's Run/Pause and solve to steady state)
        /// as a command to the simulation, which the server applies; another (its associated libraries) by its id.
        /// </summary>
        public Task<bool> UpdateStringKeyValue(string key, string value)
        {
            // The prefix check is ordinal and case-sensitive. "DynamicsRun" goes as a command with
            // cleared ids, while "dynamicsRun" or any other key is sent as an ordinary value
            // update of the simulation.
            return key.StartsWith("Dynamics", StringComparison.Ordinal)
                ? this.RequestServerUpdate(this.GenerateUowForCommand(key, value))
                : this.UpdateValueOnServer(key, value);
        }

        public bool CreateObject(string objType, string modelType, Dictionary<string, double> graphicDoubles, Dictionary<string, string> graphicStrings, string name)
        {
            // Returns false only when no client data model exists; true means the work was handed
            // to UpdateUnitOfWork, not that the server created the object.
            return this.SendCreate(this.GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, null, name));
        }

        public bool CreateObject(string objType, string modelType, Dictionary<string, double> graphicDoubles, Dictionary<string, string> graphicStrings, Dictionary<string, bool> bools)
        {
            return this.SendCreate(this.GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, bools));
        }

        public Task<bool> SwitchMode(CommonConstants.SimulationMode selectedMode)
        {
            // The mode is sent under its server name, which comes from ToServerName rather than
            // from the enum member's name.
            return this.RequestServerUpdate(this.GenerateUowForCommand("Mode", selectedMode.ToServerName()));
        }

        /// <summary>
        /// A command to the simulation itself (its mode, solve sufficiency, solve, dynamics and slate keys): the
        /// simulation's item in a unit of work with an empty name key, as the server's run engine sends its
        /// own, which the server applies (a unit of work addressed by the simulation's id it only saves).
        /// </summary>
        public UnitOfWorkMsg GenerateUowForCommand(string key, string value)
        {
            // Built as a normal property change, after which the name key is emptied and ObjectId
            // and TopObjectId are both zeroed in one assignment. The work is returned unsent, and
            // callers rely on DirtyItems[0] holding the simulation's item to add further strings.
            var work = this.GenerateUowForPropertyChange(key, value);
            work.NameKey = string.Empty;
            work.ObjectId = work.TopObjectId = 0;
            return work;
        }

        private bool SendCreate(UnitOfWorkMsg work)
        {
            // When there is no client data model, nothing is sent and the result is false.
            if (ServerFactory.ClientDataModel == null)
            {
                return false;
            }

            ServerFactory.ClientDataAccess.UpdateUnitOfWork(work);
            return true;
        }

        #endregion

        #region Slates

        public ObservableCollection<IUomSlate> Slates { get; } = new ObservableCollection<IUomSlate>();

        /// <summary>The current slate with its owner ("Uom:" for a repository slate).</summary>
        public string CurrentSlateFullName => this.currentSlateOwner + this.currentSlateName;

        public string CurrentSlateName => this.currentSlateName;

        public void ChangeSlate(PrimaryKey slateKey)
        {
            // A slate in the simulation's namespace gets an empty owner; any other slate gets its
            // key's Namespace as the owner.
            this.ChangeSlate(slateKey.InSimulationNamespace ? string.Empty : slateKey.Namespace, slateKey.Name);
        }

        public void ChangeSlate(string slateOwner, string slate)
        {
            // Changes the local choice only, without any server request; both names are notified
            // because CurrentSlateFullName is computed from both fields.
            this.currentSlateOwner = slateOwner;
            this.currentSlateName = slate;
            this.OnPropertyChanged(nameof(this.CurrentSlateName));
            this.OnPropertyChanged(nameof(this.CurrentSlateFullName));
        }

        public IUomSlate GetCurrentSlate()
        {
            // The simulation's own slates are searched first, then the client model's list. The
            // match is on the name alone, case-sensitively and ignoring the owner. The result is
            // null when neither list has the slate.
            return this.Slates.FirstOrDefault(s => s.Name == this.currentSlateName)
                ?? this.clientDataModel?.SlatesList.FirstOrDefault(s => s.Name == this.currentSlateName);
        }

        /// <summary>
        /// Makes the simulation use a slate: the server sets it and its owner.
        /// </summary>
        public Task UpdateSlate(string slateOwner, string selectedSlate)
        {
            // The local slate changes before the request is sent and stays changed whatever the
            // request returns.
            this.ChangeSlate(slateOwner, selectedSlate);
            var work = this.GenerateUowForCommand("SetSlate", selectedSlate);
            // The owner travels as a second string beside the slate name on the command's single
            // item.
            work.DirtyItems[0].Strings["SetSlateOwner"] = slateOwner;
            return this.RequestServerUpdate(work);
        }

        public Task<bool> AddSlate()
        {
            // Sent with an empty slate name and no extra strings.
            return this.SendSlateStrings("NewSlate", string.Empty, new Dictionary<string, string>());
        }

        public Task<bool> CopySlate(string toSlate, string fromSlate)
        {
            return this.SendSlateStrings("CopySlate", toSlate, new Dictionary<string, string> { { "CopyFromSlate", fromSlate } });
        }

        public Task<bool> CopySlateToRepository(string fromSlate, string toSlate)
        {
            return this.SendSlateStrings("CopyToUomSlate", toSlate, new Dictionary<string, string> { { "CopyFromSlate", fromSlate } });
        }

        public Task RenameSlate(string slateName, string newSlateName, string clientId)
        {
            // The local name follows the rename only when the current slate is the simulation's
            // own and has the old name; a repository slate with the same name keeps its local
            // name.
            if (this.currentSlateOwner != "Uom:" && this.currentSlateName == slateName)
            {
                this.ChangeSlate(this.currentSlateOwner, newSlateName);
            }

            return this.SendSlateStrings("RenameSlate", slateName, new Dictionary<string, string> { { "NewSlateName", newSlateName }, { "ClientID", clientId } });
        }

        /// <summary>
        /// Deletes one of the simulation's slates; the current one falls back as the server's does, to the
        /// units repository's default slate.
        /// </summary>
        public Task<bool> DeleteSlate(string slateName)
        {
            // The current slate falls back locally at once, before the removal is sent; a
            // repository slate of the same name is left alone.
            if (this.currentSlateOwner != "Uom:" && this.currentSlateName == slateName)
            {
                this.ChangeSlate("Uom:", "Default");
            }

            return this.SendSlateStrings("RemoveSlate", slateName, new Dictionary<string, string>());
        }

        public Task<bool> UpdateSlateInfo(IUomSlate slateInfo)
        {
            return this.SendSlateStrings("UpdateSlateInfo", slateInfo.Name, new Dictionary<string, string> { { "UpdateSlateDescription", slateInfo.Description }, { "Category", slateInfo.Category }, { "SlateType", slateInfo.SlateType } });
        }

        public Task<bool> UpdateSlatePBasisInfo(string slateName, string unit)
        {
            return this.SendSlateStrings("UpdateSlatePBasisUnit", slateName, new Dictionary<string, string> { { "PBasisUnit", unit } });
        }

        public Task<bool> UpdateSlateBasisValue(string slateName, string propertyType, double value, string clientId)
        {
            // The command key is built by joining strings, so a propertyType of "Pressure" gives
            // "UpdateSlatePressure". Doubles is replaced by a new dictionary that holds only
            // "Value".
            var work = this.GenerateUowForCommand("UpdateSlate" + propertyType, slateName);
            work.DirtyItems[0].Strings["ClientID"] = clientId;
            work.DirtyItems[0].Doubles = new Dictionary<string, double> { { "Value", value } };
            return this.RequestServerUpdate(work);
        }

        public Task<bool> UpdateSlateVariableType(string slateName, string varType, string changedUnit)
        {
            return this.SendSlateStrings("UpdateSlate", slateName, new Dictionary<string, string> { { "VarType", varType }, { "ChangedUnit", changedUnit } });
        }

        /// <summary>
        /// The slate's units changed: the values shown in them are told so.
        /// </summary>
        public void RefreshVariable()
        {
            // The slate name is unchanged; raising its notification only makes listeners re-read
            // values shown in the slate's units.
            this.OnPropertyChanged(nameof(this.CurrentSlateName));
        }

        public void DeleteSlateObject(string removedSlateName)
        {
            // Only the first slate with that exact name is removed, from both the simulation's
            // list and the client model's list; an unknown name changes nothing.
            var slate = this.Slates.FirstOrDefault(s => s.Name == removedSlateName);
            if (slate != null)
            {
                this.Slates.Remove(slate);
                this.clientDataModel?.SlatesList.Remove(slate);
            }
        }

        /// <summary>
        /// A slate edit: a command to the simulation (as UpdateSlate's), the slate's name under the edit's key
        /// and the rest beside it, the strings the server reads on the simulation's item (UpdateSimulationDirtyItem).
        /// </summary>
        private Task<bool> SendSlateStrings(string edit, string slateName, Dictionary<string, string> strings)
        {
            // Each extra string is written into the command's single item; a key that is already
            // present is overwritten.
            var work = this.GenerateUowForCommand(edit, slateName);
            foreach (var pair in strings)
            {
                work.DirtyItems[0].Strings[pair.Key] = pair.Value;
            }

            return this.RequestServerUpdate(work);
        }

        #endregion

        #region Scenarios, snapshots, connection models, libraries

        public SimObjectCollection<IScenario> Scenarios { get; } = new SimObjectCollection<IScenario>();

        public bool IsScenarioRunning
        {
            get => this.isScenarioRunning;
            set => this.SetProperty(ref this.isScenarioRunning, value);
        }

        /// <summary>
        /// Asks the server for a new scenario entity of the simulation.
        /// </summary>
        public void CreateScenario()
        {
            this.RequestCreateChildEntity(ServerFactory.ClientDataAccess, "Scenario");
        }

        public SimObjectCollection<ISnapshot> Snapshots { get; } = new SimObjectCollection<ISnapshot>();

        [MarshalKey]
        public bool IsSnapshotApplied
        {
            get => this.isSnapshotApplied;
            set => this.SetProperty(ref this.isSnapshotApplied, value);
        }

        /// <summary>
        /// Counts only the snapshots taken in the mode that is current now.
        /// </summary>
        public int NumberOfSnapshotsIncurrentSimulationMode => this.Snapshots.Count(s => s.SimulationMode == this.CurrentSimulationMode);

        [MarshalKey]
        public string LastSavedOrRevertedSnapshotName
        {
            get => this.lastSavedOrRevertedSnapshotName;
            set => this.SetProperty(ref this.lastSavedOrRevertedSnapshotName, value);
        }

        /// <summary>
        /// Needs both an exact, case-sensitive name match and the current mode; null otherwise.
        /// </summary>
        public ISnapshot LastSavedOrRevertedSnapshotInCurrentSimulationMode =>
            this.Snapshots.FirstOrDefault(s => s.Name == this.LastSavedOrRevertedSnapshotName && s.SimulationMode == this.CurrentSimulationMode);

        public bool CreateSnapshot(string name = null)
        {
            // A null name is passed on as is to the create message.
            return this.SendCreate(this.GenerateUowForCreate("Snapshot", null, null, null, null, name));
        }

        public bool CreateSnapshotWithHistory()
        {
            return this.SendCreate(this.GenerateUowForCreate("Snapshot", null, null, null, new Dictionary<string, bool> { { "HasHistory", true } }));
        }

        public void RevertLastSavedOrRevertedSnapshotForCurrentSimulationMode()
        {
            // Nothing is sent when the current mode has no snapshot with the recorded name.
            var snapshot = this.LastSavedOrRevertedSnapshotInCurrentSimulationMode;
            if (snapshot != null)
            {
                this.UpdateSnapshots(new[] { snapshot }, "IsRevert", true);
            }
        }

        /// <summary>
        /// Sets a flag of the snapshots in one unit of work of the simulation.
        /// </summary>
        public void UpdateSnapshots(IEnumerable<ISnapshot> snapshotsForUpdate, string key, bool value)
        {
            // The work starts from CreateUowMsg, and its dirty items are replaced by one Snapshot
            // item per snapshot, each carrying only the given flag. An empty sequence sends work
            // with no dirty items. The returned task is not awaited.
            var work = this.CreateUowMsg();
            work.DirtyItems = snapshotsForUpdate
                .Select(s => new ItemMsg { Name = s.Name, ObjectId = s.ObjectId, ItemType = "Snapshot", Bools = new Dictionary<string, bool> { { key, value } } })
                .ToArray();
            this.RequestServerUpdate(work);
        }

        public SimObjectCollection<ConnectionModelConfiguration> ConnectionModels { get; } = new SimObjectCollection<ConnectionModelConfiguration>();

        public string MissingModelTypes { get; set; }

        public bool IsAllLibraryAvailable { get; set; }

        /// <summary>The simulation's own library (the one named after it).</summary>
        public ILibrary CustomLib => this.Libraries.FirstOrDefault(l => string.Equals(l.Name, this.Name, StringComparison.OrdinalIgnoreCase));

        public ISet<string> AvailableLibraries { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ObservableCollection<ILibrary> Libraries { get; } = new ObservableCollection<ILibrary>();

        #endregion

        #region Undo and redo

        public bool IsUndoAvailable
        {
            get => this.isUndoAvailable;
            set => this.SetProperty(ref this.isUndoAvailable, value);
        }

        public bool IsRedoAvailable
        {
            get => this.isRedoAvailable;
            set => this.SetProperty(ref this.isRedoAvailable, value);
        }

        public string UndoTooltips { get; set; }

        public string RedoTooltips { get; set; }

        public bool UndoRedoSolveError
        {
            get => this.undoRedoSolveError;
            private set => this.SetProperty(ref this.undoRedoSolveError, value);
        }

        public bool UndoRedoSpecError
        {
            get => this.undoRedoSpecError;
            private set => this.SetProperty(ref this.undoRedoSpecError, value);
        }

        /// <summary>
        /// Undoes or redoes the simulation's last change (the server's "UndoRedo" request).
        /// </summary>
        public Task<bool> UndoRedoSimulation(bool isUndoNotRedo)
        {
            // Built with CreateUow rather than GenerateUowForCommand, so the name key and ids are
            // not cleared here; it is sent through UpdateUndoRedo and not RequestServerUpdate.
            return ServerFactory.ClientDataAccess.UpdateUndoRedo(this.CreateUow(this.GenerateDirtyItemsForUpdate(
                new Dictionary<string, string> { { "UndoRedo", isUndoNotRedo ? "Undo" : "Redo" } })));
        }

        #endregion

        #region Dynamics

        /// <summary>
        /// Null while there is no main flowsheet or it has no parameter named "dt".
        /// </summary>
        public IParameter DtParameter => this.MainFlowsheet?.GetParameter("dt");

        public IVariable TimeVariable => this.MainFlowsheet?.GetVariable("t");

        /// <summary>
        /// The dynamics run state; setting it asks the server for it (by its own name, not one of the server's names
        /// that stand for it).
        /// </summary>
        public DynamicsMode CurrentDynamicsMode
        {
            get => this.currentDynamicsMode;
            set
            {
                // Setting the current value does nothing. A new value is applied locally first,
                // then sent under its declared enum name, and the returned task is not awaited.
                if (this.currentDynamicsMode != value)
                {
                    this.SetDynamicsMode(value);
                    this.RequestServerUpdate(this.GenerateUowForCommand("DynamicsMode", Ixvoto.Utilities.EnumNames.ToDeclaredName(value)));
                }
            }
        }

        [MarshalKey]
        public bool IsFastTime
        {
            get => this.isFastTime;
            set => this.SetProperty(ref this.isFastTime, value);
        }

        public string ResetTimeSeries { get; private set; }

        /// <summary>
        /// The time series of the trends start anew.
        /// </summary>
        public void ResetTimeVariable()
        {
            // A fresh GUID string differs on every call, so the change notification carries a new
            // value even when reset twice in a row.
            this.ResetTimeSeries = Guid.NewGuid().ToString();
            this.OnPropertyChanged(nameof(this.ResetTimeSeries));
        }

        public Task<bool> UpdateFastTime(bool value)
        {
            return this.UpdateValueOnServer("IsFastTime", value);
        }

        public Task<bool> RunSingleStep()
        {
            return this.RequestServerUpdate(this.GenerateUowForCommand("DynamicsSingleStep", string.Empty));
        }

        public Task<bool> RunFor(double span)
        {
            // Formatted with the invariant culture, so 2.5 is always sent as "2.5" and never as
            // "2,5".
            return this.RequestServerUpdate(this.GenerateUowForCommand("DynamicsRunFor", span.ToString(CultureInfo.InvariantCulture)));
        }

        public IHistoryConfigurations HistoryConfigurations { get; }

        private void SetDynamicsMode(DynamicsMode value)
        {
            // The explicit event fires only when SetProperty reports that the value actually
            // changed.
            if (this.SetProperty(ref this.currentDynamicsMode, value, nameof(this.CurrentDynamicsMode)))
            {
                this.OnExplicitPropertyChanged(ISimulation.ExplicitPropertyChangedEvents.DynamicsMode);
            }
        }

        private void OnExplicitPropertyChanged(ISimulation.ExplicitPropertyChangedEvents changed)
        {
            // The event argument carries the enum member's name, for example the name of
            // DynamicsMode.
            this.externalPropertyChanged?.Invoke(this, new PropertyChangedEventArgs(changed.ToString()));
        }

        #endregion

        #region Solver

        /// <summary>
        /// Stops the solver (the server's "Pause" of dynamics).
        /// </summary>
        public void InterruptSolver()
        {
            // Sends "Pause" as a DynamicsMode command without touching currentDynamicsMode; the
            // local mode changes only when the server's "DynamicsMode" string comes back.
            this.RequestServerUpdate(this.GenerateUowForCommand("DynamicsMode", "Pause"));
        }

        [MarshalKey]
        public bool IsExtendedManualMode
        {
            get => this.isExtendedManualMode;
            set => this.SetProperty(ref this.isExtendedManualMode, value);
        }

        public CommonConstants.SolveSufficiencyEnabled SolveSufficiencyMode
        {
            get => this.solveSufficiencyMode;
            set => this.SetProperty(ref this.solveSufficiencyMode, value);
        }

        public bool ExtendedManualModeInconclusive
        {
            get => this.extendedManualModeInconclusive;
            private set => this.SetProperty(ref this.extendedManualModeInconclusive, value);
        }

        public Task RequestUpdateSolveSufficient(CommonConstants.SolveSufficiencyEnabled selectedMode)
        {
            // Sent under the mode's server name, as SwitchMode does for the simulation mode.
            return this.RequestServerUpdate(this.GenerateUowForCommand("SolveSufficiencyMode", selectedMode.ToServerName()));
        }

        public Task<bool> TriggerManualSolve()
        {
            return this.RequestServerUpdate(this.GenerateUowForCommand("Solve", string.Empty));
        }

        public Task RequestUpdateExtendedManualMode(bool isExtendedManualMode)
        {
            return this.UpdateValueOnServer("IsExtendedManualMode", isExtendedManualMode);
        }

        #endregion

        #region Status

        public bool IsSimulationSquare
        {
            get => this.isSimulationSquare;
            set => this.SetProperty(ref this.isSimulationSquare, value);
        }

        public bool IsSimulationSolved
        {
            get => this.isSimulationSolved;
            set => this.SetProperty(ref this.isSimulationSolved, value);
        }

        public bool IsSimulationStale
        {
            get => this.isSimulationStale;
            set => this.SetProperty(ref this.isSimulationStale, value);
        }

        public bool DynamicsNextStepFails { get; private set; }

        public bool DynamicStepSizeReductionInProgress { get; set; }

        public string DynamicStepSizeReductionInProgressMsg { get; set; }

        public string Error
        {
            get => this.error;
            set => this.SetProperty(ref this.error, value);
        }

        public string SolutionStatusTooltipForNotSolved => this.NotSolvedTooltip;

        public string SolutionStatusTooltipBadSpecifications => this.specificationError;

        public string SolutionStatusTooltipForInputDataRequired => this.requiredError;

        public string DynamicsNextStepFailsErrorMsg { get; private set; }

        /// <summary>Set by whoever checks the simulation's fluids; the server's summary has no such entry.</summary>
        public bool HasFluidErrors { get; set; }

        /// <summary>
        /// The warnings come from the summary's InputWarning entry; an empty string counts as no
        /// warnings.
        /// </summary>
        public bool HasFluidWarnings => !string.IsNullOrEmpty(this.fluidWarnings);

        public string NotSolvedTooltip
        {
            get => this.notSolvedTooltip;
            set => this.SetProperty(ref this.notSolvedTooltip, value);
        }

        public string ModelTypeDeletedToolTip => this.MissingModelTypes;

        /// <summary>
        /// Returns the enum's default value when there is no main flowsheet.
        /// </summary>
        public ModelErrorType PrecedenceError => this.MainFlowsheet?.PrecedenceError ?? default(ModelErrorType);

        /// <summary>
        /// Only an explicit true counts; false or a missing flowsheet both give the enum's default
        /// value.
        /// </summary>
        public ModelErrorType InputError => this.MainFlowsheet?.InputError == true ? ModelErrorType.InputError : default(ModelErrorType);

        public IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo => this.MainFlowsheet?.SecondPrecedenceErrorInfo;

        public string CustomMessageTooltip { get; set; }

        /// <summary>
        /// The flowsheet's precedence error changed: the simulation's follows it.
        /// </summary>
        public void SetPrecedenceError()
        {
            this.OnPropertyChanged(nameof(this.PrecedenceError));
            this.OnPropertyChanged(nameof(this.SecondPrecedenceErrorInfo));
        }

        /// <summary>
        /// Takes the server's summary of the simulation's errors: a JSON object of the entries
        /// it sets (NotSolved, SpecificationError, RequiredError, InputWarning for the fluids'
        /// warnings, UndoRedoSolveError, UndoRedoSpecError, ExtendedManualModeInconclusive); an
        /// entry that is missing means that state is fine.
        /// </summary>
        public void SetSimulationErrorsSummary(string resultsSummary)
        {
            // A null or empty payload, or the JSON text "null", gives an empty dictionary, which
            // makes the simulation solved and square with every error flag false.
            var status = string.IsNullOrEmpty(resultsSummary)
                ? new Dictionary<string, string>()
                : JsonConvert.DeserializeObject<Dictionary<string, string>>(resultsSummary) ?? new Dictionary<string, string>();

            // Solved and square are derived from whether an entry is present, not from its text.
            // For {"NotSolved":""}, IsSimulationSolved is false, because an empty string is not
            // null.
            this.NotSolvedTooltip = GetValue(status, "NotSolved");
            this.IsSimulationSolved = this.NotSolvedTooltip == null;
            this.specificationError = GetValue(status, "SpecificationError");
            this.IsSimulationSquare = this.specificationError == null;
            this.requiredError = GetValue(status, "RequiredError");
            // Plain fields like these have no setter that notifies, which is why the three
            // notifications at the end are raised by hand.
            this.fluidWarnings = GetValue(status, "InputWarning");
            this.UndoRedoSolveError = IsTrue(status, "UndoRedoSolveError");
            this.UndoRedoSpecError = IsTrue(status, "UndoRedoSpecError");
            this.ExtendedManualModeInconclusive = IsTrue(status, "ExtendedManualModeInconclusive");
            // Raised after every field is assigned, so listeners reading several values see one
            // consistent summary.
            this.OnPropertyChanged(nameof(this.SolutionStatusTooltipBadSpecifications));
            this.OnPropertyChanged(nameof(this.SolutionStatusTooltipForInputDataRequired));
            this.OnPropertyChanged(nameof(this.HasFluidWarnings));
        }

        private static string GetValue(IReadOnlyDictionary<string, string> status, string key)
        {
            // Returns null for a missing key; callers treat that null as the fine state.
            return status.TryGetValue(key, out var value) ? value : null;
        }

        #endregion
    }
}
