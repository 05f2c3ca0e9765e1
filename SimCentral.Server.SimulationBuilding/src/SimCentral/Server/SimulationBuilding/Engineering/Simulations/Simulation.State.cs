/*
 * Holds a simulation's own state: its creation record, mode flags, counters, library bookkeeping
 * and the managers it owns, several of them built lazily on first read. The constructor sets the
 * default modes and takes its two sync objects from one SimulationLock. It also registers the
 * simulation's own library and then drops that library's name from the associated names. Libraries
 * live in a case-insensitive dictionary, and AddLibrary and RemoveLibrary keep the in-use and
 * associated name sets in step with it. Per-type maps record which object ids use which model or
 * fluid type. OnUpdateSolveMode runs an analyse and solve when solve on sufficiency is switched
 * back on, and Dispose releases history, solver-side simulation, lock and snapshot temp files
 * once.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.CaseStudy;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalSystems;
    using SimCentral.Server.SimulationBuilding.Engineering.Historian;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Optimization;
    using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
    using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.SimulationBuilding.UndoEngine;
    using SimCentral.Server.Solver.Interfaces;
    using SolutionEngine.SolutionEngine;

    /// <summary>
    /// The simulation's own state: who made it and when, the managers it holds (snapshots, scenarios,
    /// case studies, optimization sets, external data, history, globals), its libraries and slates, its
    /// locks and the flags the analyse-and-solve pipeline and the dynamics read.
    /// </summary>
    public partial class Simulation
    {
        /// <summary>
        /// Backs the IDataExtension members at the end of the class: typed and named extensions are
        /// stored and looked up here.
        /// </summary>
        private readonly DataExtension dataExtension = new DataExtension();
        private readonly Collection<Snapshot> snapshots = new Collection<Snapshot>();
        private readonly Collection<Scenario> scenarios = new Collection<Scenario>();
        private readonly Collection<Slate> slates = new Collection<Slate>();
        private readonly Collection<ConnectionModelConfiguration> connectionModels = new Collection<ConnectionModelConfiguration>();
        /// <summary>
        /// Keyed by library name without regard to case, so "Pumps" and "pumps" are one library;
        /// GetLibrary, AddLibrary and RemoveLibrary all rely on that.
        /// </summary>
        private readonly Dictionary<string, Library> libraries = new Dictionary<string, Library>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Supplies the MainSimSync and AnalyzeSolveLock the constructor reads, and is exposed as
        /// SimulationLock; Dispose releases it.
        /// </summary>
        private readonly SimulationLock simulationLock = new SimulationLock();
        /// <summary>
        /// Each Lazy below builds its object on the first read of its property, passing this
        /// simulation. With the default Lazy mode, concurrent first reads still produce one
        /// instance.
        /// </summary>
        private readonly Lazy<SimulationDynamic> simulationDynamic;
        private readonly Lazy<HistoryConfigurations> historyConfigurations;
        private readonly Lazy<OptimizationSetManager> optimizationSetManager;
        private readonly Lazy<CaseStudyManager> caseStudyManager;
        private readonly Lazy<ExternalDataManager> externalDataManager;
        private readonly Lazy<NewCode.GlobalsContainer> globalsContainer;
        private readonly Lazy<VariablesChangedSinceLastRun> varsChangedSinceLastRun;
        /// <summary>
        /// Built on the first read of SolnSimulation; Dispose uses the field, so a solver-side
        /// simulation that was never read is not created just to be disposed.
        /// </summary>
        private SolnSimulation solnSimulation;
        /// <summary>
        /// Cached from SimulationDynamic.DataHistory on the first read of DataHistory; Dispose
        /// disposes it only if it was read.
        /// </summary>
        private IDataHistory dataHistory;
        private bool isClosed;
        private bool isDisposed;
        private string defaultSnapshotName = string.Empty;

        /// <summary>
        /// Initializes a new, empty simulation held by the given manager (the flowsheet, slates and
        /// libraries are added by the template or the loader).
        /// </summary>
        public Simulation(string name, ISimulationManager simManager, IUomManager uomManager)
            : base(null, name, ItemTypes.Simulation)
        {
            this.SimManager = simManager;
            this.UomManager = uomManager;
            // Created and Modified take one local-time reading, so a new simulation shows no
            // change since creation.
            this.Created = DateTime.Now;
            this.Modified = this.Created;
            // The creator is the user account the server process runs under.
            this.Creator = Environment.UserName;
            // These defaults leave IsDynamicsRunning and IsSolveOnSufficiencyDisabled false, so
            // IsAnalyzeAndSolveSwitchedOff returns false until a mode changes.
            this.CurrentSimulationMode = SimulationMode.Process;
            this.CurrentDynamicsMode = DynamicsMode.None;
            this.SolveSufficiencyMode = SolveSufficiencyEnabled.On;
            // Both sync objects come from the single simulationLock rather than being made here.
            this.MainSimSync = this.simulationLock.MainSimSync;
            this.AnalyzeSolveLock = this.simulationLock.AnalyzeSolveLock;
            this.simulationDynamic = new Lazy<SimulationDynamic>(() => new SimulationDynamic(this));
            this.historyConfigurations = new Lazy<HistoryConfigurations>(() => new HistoryConfigurations(this));
            // The factories are looked up when the manager is first built, not at construction; if
            // ServiceProvider.Instance is null, the manager receives a null factory.
            this.optimizationSetManager = new Lazy<OptimizationSetManager>(() => new OptimizationSetManager(ServiceProvider.Instance?.GetService<IOptimizerFactory>(), this));
            this.caseStudyManager = new Lazy<CaseStudyManager>(() => new CaseStudyManager(this, ServiceProvider.Instance?.GetService<ICaseSamplingFactory>()));
            this.externalDataManager = new Lazy<ExternalDataManager>(() => new ExternalDataManager(this));
            this.globalsContainer = new Lazy<NewCode.GlobalsContainer>(() => new NewCode.GlobalsContainer(this));
            this.varsChangedSinceLastRun = new Lazy<VariablesChangedSinceLastRun>(() => new VariablesChangedSinceLastRun(this));
            // Unlike the managers above, the scenario command parser is built at once and can be
            // replaced through its setter.
            this.ScenarioCommandParser = new ScenarioCommandParser(this);

            // The simulation's own library ("Models") comes first among its libraries: it holds the
            // simulation-specific model types, the main flowsheet's among them. It is no repository
            // library, so not one of the associated libraries the file names.
            this.AddLibrary(new Library(this, SimulationLibraryName));
            // AddLibrary also put the name into AssociatedLibraryNames, so it is taken out again
            // here while the library stays in libraries and LibrariesInUse.
            this.AssociatedLibraryNames.Remove(SimulationLibraryName);
        }

        /// <summary>
        /// Always throws, so generic sim-object copying must not be routed to a simulation.
        /// </summary>
        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // A simulation is copied as a whole by the repository (its .simx), not as a sim object.
            throw new NotSupportedException(StringUtilities.FormatWith("The simulation '{0}' is copied through the repository.", this.Name));
        }

        #region Who made it and when (ISimulationProperties)

        public DateTime Created { get; set; }

        public string Creator { get; set; }

        public DateTime Modified { get; set; }

        public string Version { get; set; }

        public string NewName { get; set; }

        public bool IsModified { get; set; }

        #endregion

        #region Managers and collections

        public ISimulationManager SimManager { get; }

        public IUomManager UomManager { get; }

        public Collection<Snapshot> Snapshots => this.snapshots;

        public Collection<Scenario> Scenarios => this.scenarios;

        /// <summary>
        /// Builds a new list on every read: the result does not follow later changes to Scenarios,
        /// and each read allocates.
        /// </summary>
        public IReadOnlyList<IScenario> IScenarios => this.scenarios.Cast<IScenario>().ToList();

        public ScenarioCommandParser ScenarioCommandParser { get; set; }

        public string LastRunScenario { get; set; }

        /// <summary>Clears the ramps of the simulation's dynamics (its ramp conductor) when a scenario run starts or stops.</summary>
        public ScenarioRampMonitoring ScenarioRampMonitor => this.scenarioRampMonitor ?? (this.scenarioRampMonitor = new ScenarioRampMonitoring(this.SimulationDynamic.RampConductor));

        /// <summary>
        /// Backing field for ScenarioRampMonitor; building the monitor also builds
        /// SimulationDynamic, since it needs that object's ramp conductor.
        /// </summary>
        private ScenarioRampMonitoring scenarioRampMonitor;

        public Collection<Slate> Slates => this.slates;

        public Collection<ConnectionModelConfiguration> ConnectionModels => this.connectionModels;

        /// <summary>
        /// A live view of the dictionary's values, so adding or removing a library while
        /// enumerating it is not allowed.
        /// </summary>
        public IEnumerable<Library> Libraries => this.libraries.Values;

        /// <summary>
        /// The first read builds the SimulationDynamic; later reads return the same instance.
        /// </summary>
        public ISimulationDynamic SimulationDynamic => this.simulationDynamic.Value;

        public IHistoryConfigurations HistoryConfigurations => this.historyConfigurations.Value;

        public IOptimizationSetManager OptimizationSetManager => this.optimizationSetManager.Value;

        public ICaseStudyManager CaseStudyManager => this.caseStudyManager.Value;

        public IExternalDataManager ExternalDataManager => this.externalDataManager.Value;

        public IGlobalsContainer GlobalsContainer => this.globalsContainer.Value;

        public IVariablesChangedSinceLastRun VarsChangedSinceLastRun => this.varsChangedSinceLastRun.Value;

        /// <summary>The simulation's history of values: its dynamics' one, made once the default history configurations are added.</summary>
        public IDataHistory DataHistory => this.dataHistory ??= this.SimulationDynamic.DataHistory;

        public ISimulationUndoRedo SimulationUndoRedo { get; set; }

        /// <summary>
        /// Null when SimulationUndoRedo is null or does not also implement IUndoRedoService.
        /// </summary>
        public IUndoRedoService UndoRedoService => this.SimulationUndoRedo as IUndoRedoService;

        /// <summary>The solver, diagnostic, optimisation and dynamic settings models of the main flowsheet (SolverSettingsManager keeps them in step).</summary>
        public ISolverSettings SolverSettings { get; } = new NewCode.SolverSettings();

        public ISimulationLock SimulationLock => this.simulationLock;

        public PendingTasksMonitor TasksMonitor { get; } = new PendingTasksMonitor();

        /// <summary>
        /// Null when the simulation has no manager.
        /// </summary>
        public IExperimentalFeatures ExperimentalFeatures => this.SimManager?.ExperimentalFeatures;

        #endregion

        #region Libraries

        /// <summary>
        /// Filled by AddLibrary and by instance records that name a library; removing a type's last
        /// instance does not remove its library from this set, and only RemoveLibrary does.
        /// </summary>
        public HashSet<string> LibrariesInUse { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public ISet<string> AssociatedLibraryNames { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        public bool IsAllLibraryReferenced { get; set; }

        /// <summary>
        /// Maps a type id to the object ids of its instances; the setter allows the whole map to be
        /// replaced.
        /// </summary>
        public Dictionary<long, HashSet<long>> ModelTypesInSimulation { get; set; } = new Dictionary<long, HashSet<long>>();

        /// <summary>
        /// Same shape as ModelTypesInSimulation, but for fluid type ids, and the map itself cannot
        /// be replaced.
        /// </summary>
        public Dictionary<long, HashSet<long>> FluidTypesInSimulation { get; } = new Dictionary<long, HashSet<long>>();

        public IDictionary<IFluidType, Dictionary<string, string>> FluidComponentRenames { get; } = new Dictionary<IFluidType, Dictionary<string, string>>();

        public object FluidProperties { get; set; }

        public ISet<NameKey> SuppressedPropagationFluidTypes { get; } = new HashSet<NameKey>();

        public ISet<NameKey> SuppressedPropagationCurveTypes { get; } = new HashSet<NameKey>();

        public ISet<NameKey> SuppressedPropagationModelTypes { get; } = new HashSet<NameKey>();

        public SimPropagationState PropagationState { get; set; }

        public bool IsTypeSuppression { get; set; }

        public bool NoConnectionModelTemplateValidation { get; set; }

        public Library GetLibrary(string libraryName)
        {
            // A null name returns null instead of reaching the dictionary lookup, which would
            // throw on a null key; matching ignores case.
            return libraryName != null && this.libraries.TryGetValue(libraryName, out Library library) ? library : null;
        }

        public ILibrary FetchLibrary(string libraryName) => this.GetLibrary(libraryName);

        /// <summary>Uses the given library in the simulation (once; the one already in use is kept).</summary>
        public Library AddLibrary(Library library)
        {
            // If a library with that name exists in any casing, the existing one is returned and
            // nothing is recorded, so callers must use the returned instance. For example, adding
            // "Lib" and then "LIB" returns the first object both times.
            Library existing = this.GetLibrary(library.Name);
            if (existing != null)
            {
                return existing;
            }

            // A library whose name is null passes the lookup above (GetLibrary returns null) and
            // then makes this Add throw.
            this.libraries.Add(library.Name, library);
            this.LibrariesInUse.Add(library.Name);
            this.AssociatedLibraryNames.Add(library.Name);
            return library;
        }

        public bool RemoveLibrary(string libName)
        {
            Library library = this.GetLibrary(libName);
            if (library == null)
            {
                // An unknown or null name leaves every set unchanged.
                return false;
            }

            // The dictionary entry is removed under its stored name and the sets under libName;
            // all three ignore case, so either spelling works.
            this.libraries.Remove(library.Name);
            this.LibrariesInUse.Remove(libName);
            this.AssociatedLibraryNames.Remove(libName);
            return true;
        }

        /// <summary>Whether every library the simulation uses belongs to the given library namespace.</summary>
        public bool IsAllLibrariesChildOf(PrimaryKey primaryKey)
        {
            // This is a case-insensitive prefix test on the full names; with no libraries, All
            // returns true.
            return this.libraries.Values.All(l => l.PrimaryKey.FullName.StartsWith(primaryKey.FullName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Records an instance of a library model (or config) type; the type's library is then in use.</summary>
        public void AddInstanceObjectId(string libraryName, long typeId, long objectId)
        {
            // Model and config types share ModelTypesInSimulation; fluid types use their own map,
            // and both go through AddInstance.
            AddInstance(this.ModelTypesInSimulation, libraryName, typeId, objectId);
        }

        /// <summary>Records an instance that uses a library fluid type; the fluid's library is then in use.</summary>
        public void AddFluidInstanceId(string libraryName, long fluidTypeObjectId, long objectId)
        {
            AddInstance(this.FluidTypesInSimulation, libraryName, fluidTypeObjectId, objectId);
        }

        private void AddInstance(Dictionary<long, HashSet<long>> instancesOfType, string libraryName, long typeId, long objectId)
        {
            // The set for a type is created when its first instance is recorded.
            if (!instancesOfType.TryGetValue(typeId, out HashSet<long> instances))
            {
                instances = new HashSet<long>();
                instancesOfType.Add(typeId, instances);
            }

            // Recording the same id twice has no further effect. For example,
            // AddInstanceObjectId("Lib", 7, 100) called twice leaves {7: {100}} and "Lib" in
            // LibrariesInUse.
            instances.Add(objectId);
            // A null or empty library name still records the instance but marks no library as in
            // use.
            if (!string.IsNullOrEmpty(libraryName))
            {
                this.LibrariesInUse.Add(libraryName);
            }
        }

        public void RemoveInstanceObjectId(long typeId, long objectId)
        {
            // An unknown type id or object id does nothing.
            if (this.ModelTypesInSimulation.TryGetValue(typeId, out HashSet<long> instances))
            {
                instances.Remove(objectId);
                // The type's key is dropped with its last instance, so the map's keys list only
                // types in use. For example, {7: {100, 101}} becomes {7: {101}} after removing
                // 100, and key 7 is gone after removing 101.
                if (instances.Count == 0)
                {
                    this.ModelTypesInSimulation.Remove(typeId);
                }
            }
        }

        public void RemoveFluidInstanceId(long fluidTypeObjectId, long objectId)
        {
            if (this.FluidTypesInSimulation.TryGetValue(fluidTypeObjectId, out HashSet<long> instances))
            {
                instances.Remove(objectId);
                if (instances.Count == 0)
                {
                    this.FluidTypesInSimulation.Remove(fluidTypeObjectId);
                }
            }
        }

        /// <summary>Forgets an instance under every model and fluid type it was recorded for.</summary>
        public void RemoveInstanceObjectIds(long objectId)
        {
            // The loop runs over a copy of the keys because each call may remove the key it is
            // visiting.
            foreach (long typeId in this.ModelTypesInSimulation.Keys.ToList())
            {
                this.RemoveInstanceObjectId(typeId, objectId);
            }

            foreach (long fluidId in this.FluidTypesInSimulation.Keys.ToList())
            {
                this.RemoveFluidInstanceId(fluidId, objectId);
            }
        }

        #endregion

        #region Modes and flags

        public SimulationMode CurrentSimulationMode { get; set; }

        public DynamicsMode CurrentDynamicsMode { get; set; }

        public SolveSufficiencyEnabled SolveSufficiencyMode { get; set; }

        /// <summary>
        /// True only for Off; every other SolveSufficiencyEnabled value counts as enabled.
        /// </summary>
        public bool IsSolveOnSufficiencyDisabled => this.SolveSufficiencyMode == SolveSufficiencyEnabled.Off;

        /// <summary>
        /// Changed only through UpdateIsExtendedManualMode, SuspendExtendedManualMode and
        /// UpdateExtendedManualModeToAvoidMutipleAnalyzeSolve.
        /// </summary>
        public bool IsExtendedManualMode { get; private set; }

        public bool IsFastTime { get; private set; }

        public bool IsClosed => this.isClosed;

        public bool IsClosing { get; set; }

        /// <summary>The last solve solved a square simulation (a partial solve of an under- or over-specified one leaves it not solved).</summary>
        public bool IsSolved => (this.SolnSimulation?.PreviouslySolved ?? false) && this.MainFlowsheet?.NumberOfUnderSpecifications <= 0 && this.MainFlowsheet.NumberOfOverSpecifications <= 0;

        public bool IsSolveToSteadyStateDynamics { get; set; }

        public bool IsNeedAnalyzeNextTimeStep { get; set; }

        public bool IsStopNotifyUndoRedoUpdatesInDynamicsRunning { get; set; }

        public bool IsUndoNotRequiredAnalyzeAndSolve { get; set; }

        public bool IsAnalyzeAndSolveReturnValueChanged { get; set; }

        /// <summary>
        /// Pause does not count as running, so a paused dynamics run does not switch off analyse
        /// and solve, and OnUpdateSolveMode can still solve.
        /// </summary>
        public bool IsDynamicsRunning => this.CurrentDynamicsMode == DynamicsMode.DynamicsRunning || this.CurrentDynamicsMode == DynamicsMode.DynamicsStarted;

        /// <summary>
        /// Needs both parts: a Pause dynamics mode outside the Dynamics simulation mode is false.
        /// </summary>
        public bool IsDynamicsAndPaused => this.CurrentSimulationMode == SimulationMode.Dynamics && this.CurrentDynamicsMode == DynamicsMode.Pause;

        public bool IsRunDynamicPause => this.IsDynamicsAndPaused;

        /// <summary>
        /// True in any simulation mode other than Dynamics, and in Dynamics whenever the dynamics
        /// mode is neither started nor running, for example Pause or None.
        /// </summary>
        public bool IsSteadyStateOrPaused => this.CurrentSimulationMode != SimulationMode.Dynamics || !this.IsDynamicsRunning;

        public bool IsDynamicsAndNotSolveToSteadyState => this.CurrentSimulationMode == SimulationMode.Dynamics && !this.IsSolveToSteadyStateDynamics;

        public void UpdateFastTime(bool fastTime)
        {
            this.IsFastTime = fastTime;
        }

        public void UpdateIsExtendedManualMode(bool isExtendedManualMode)
        {
            this.IsExtendedManualMode = isExtendedManualMode;
        }

        public void SuspendExtendedManualMode(bool value)
        {
            // Suspending (true) clears the flag, and false leaves it as it was; this method never
            // turns the mode on.
            this.IsExtendedManualMode = !value && this.IsExtendedManualMode;
        }

        public void UpdateExtendedManualModeToAvoidMutipleAnalyzeSolve(bool isExtendedManualMode)
        {
            // Has the same effect as UpdateIsExtendedManualMode.
            this.IsExtendedManualMode = isExtendedManualMode;
        }

        public void ForceMode(DynamicsMode mode)
        {
            // Sets the dynamics mode directly, without running anything that reacts to a mode
            // change.
            this.CurrentDynamicsMode = mode;
        }

        /// <summary>
        /// Sets the solve mode. Switched back on (as the runtime data service does after its writes, which it makes with
        /// the mode off), the simulation is analysed and solved when it needs it, as a variable's change is.
        /// </summary>
        public void OnUpdateSolveMode(SolveSufficiencyEnabled solveMode)
        {
            // Computed before the assignment, because afterwards IsSolveOnSufficiencyDisabled
            // reports the new mode; only a move from Off to another value counts, while Off to Off
            // or On to On does not.
            bool switchedOn = this.IsSolveOnSufficiencyDisabled && solveMode != SolveSufficiencyEnabled.Off;
            this.SolveSufficiencyMode = solveMode;
            // Solves only when work is pending and nothing else forbids it. For example, a
            // variable changed while the mode was Off sets NeedsAnalyzing, and switching to On
            // then runs the solve.
            if (switchedOn && !this.IsDynamicsRunning && !this.SolnSimulation.SkipAnalyzeAndSolve && (this.SolnSimulation.NeedsAnalyzing || this.GetNeedsSolving()))
            {
                // No model is given, so the main flowsheet is analysed and then solved with a new
                // WorkInProgress.
                this.AnalyzeAndSolve(new WorkInProgress());
            }
        }

        #endregion

        #region Counters and revisions

        public int FlowsheetVarsRevId { get; set; }

        public int NextVariableRefNumber { get; set; }

        public int IDataWriteReferenceCount { get; set; }

        public long ResetPulledRevision { get; set; }

        public long TimeSeriesResetRevision { get; set; }

        public long StepCount { get; set; }

        /// <summary>
        /// Starts as a completed task with a default result, so awaiting Ready before any solve
        /// returns at once.
        /// </summary>
        public Task<AnalyzeAndSolveResult> Ready { get; set; } = Task.FromResult(default(AnalyzeAndSolveResult));

        public CancellationTokenSource ReadyCancellationTokenSource { get; set; }

        /// <summary>
        /// Collects the parameters changed while solve on sufficiency is Off; a HashSet keeps each
        /// one once.
        /// </summary>
        public HashSet<Parameters.Parameter> ParametersThatChangedWhileSolveOnSufficiencyOff { get; } = new HashSet<Parameters.Parameter>();

        /// <summary>
        /// Variable names are compared without regard to case, so one name in different casings is
        /// kept once.
        /// </summary>
        public HashSet<string> VariablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// UpdateModelInstancesForEquationTypeChange appends one entry each time it runs.
        /// </summary>
        public IList<(ICompileOptions, SelectiveCompileOptions, UnitOfWorkMsg)> CompileOptions { get; } = new List<(ICompileOptions, SelectiveCompileOptions, UnitOfWorkMsg)>();

        #endregion

        #region IDataExtension

        public IReadOnlyDictionary<Type, object> DataExtensions => this.dataExtension.DataExtensions;

        public IReadOnlyDictionary<string, object> NamedDataExtensions => this.dataExtension.NamedDataExtensions;

        /// <summary>
        /// AddExtension and GetExtension pass through to dataExtension, keyed by T.
        /// </summary>
        public void AddExtension<T>(T extension) where T : class => this.dataExtension.AddExtension(extension);

        public T GetExtension<T>() where T : class => this.dataExtension.GetExtension<T>();

        #endregion

        #region IDisposable

        public void Dispose()
        {
            // A second call, including one made while disposal is under way, returns at once
            // because the flag is set before anything is released.
            if (this.isDisposed)
            {
                return;
            }

            this.isDisposed = true;
            // The fields are used rather than the properties, so a history or solver simulation
            // that was never read is not built just to be disposed.
            this.dataHistory?.Dispose();
            this.solnSimulation?.Dispose();
            this.simulationLock.Dispose();
            // Each snapshot's temp file is deleted; the snapshots stay in the collection.
            foreach (Snapshot snapshot in this.snapshots)
            {
                snapshot.DeleteTempFile();
            }
        }

        /// <summary>
        /// These two report the private flags directly, for tests.
        /// </summary>
        public bool IsDisposedForTest() => this.isDisposed;

        public bool IsClosedForTest() => this.isClosed;

        #endregion
    }
}
