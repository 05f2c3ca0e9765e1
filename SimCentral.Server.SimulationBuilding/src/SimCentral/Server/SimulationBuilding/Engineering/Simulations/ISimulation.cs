/*
 * Declares the simulation-level contracts: a small cancellation-source abstraction, a flag for
 * whether client notification is possible, the main ISimulation interface, and
 * ISimulationActivities for tracking compile and solve activity. ISimulation gathers compile,
 * analyze-and-solve, snapshot, library, dynamics-mode, save and unit-of-work update operations. It
 * also exposes objects for locking and the main flowsheet. Activity tracking uses the
 * ICancellationTokenSource abstraction for its compile and solve tokens, while the Ready task is
 * paired with a plain System.Threading.CancellationTokenSource.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Shared.Uom;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SolutionEngine.SolutionEngine;
using NewCode;
using SimCentral.Server.SimulationBuilding.UndoEngine;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// IsCancellationRequested and Cancel mirror System.Threading.CancellationTokenSource, and
    /// Register matches CancellationToken.Register(Action). An implementation can therefore forward
    /// all three to a real source and its token.
    /// </summary>
    public interface ICancellationTokenSource
    {
        bool IsCancellationRequested { get; }
        
        void Cancel();
        
        System.Threading.CancellationTokenRegistration Register(Action callback);

    }

    public interface INotifyClientForNewSpecificationLogMessage
    {
        /// <summary>
        /// Indicates if the instance can notify client.
        /// In desktop, notification can happen since tab keeps the same simTarget alive.
        /// But in web, server is stateless there is no guarantee that simTarget is the same. Hence notification will fail in web.
        /// </summary>
        bool CanNotifyClient { get; set; }
    }

    /// <summary>
    /// Implementing IDisposable makes the holder responsible for calling Dispose. The members below
    /// add to the internal, slate and scenario contracts it inherits.
    /// </summary>
    public interface ISimulation : ISimulationInternal, IDisposable, ISimulationSlate, ISimulationScenario
    {
        /// <summary>
        /// Simulated time is exposed three ways: Time as a variable, TimeStep as a plain double and
        /// Dt as a parameter instance. The interface does not tie TimeStep to the value of Dt.
        /// </summary>
        IVariableInstance Time { get; }
        double TimeStep { get; }
        IParameterInstance Dt { get; }
        bool CanRunHomotopy();

        IVariablesChangedSinceLastRun VarsChangedSinceLastRun { get; }

        /// <summary>
        /// Each entry bundles compile options, selective compile options and a unit-of-work message
        /// as one tuple. UpdateModelInstancesForEquationTypeChange takes the same three values as
        /// separate arguments.
        /// </summary>
        IList<(ICompileOptions, SelectiveCompileOptions, UnitOfWorkMsg)> CompileOptions { get; }

        /// <summary>
        /// Optimization. Separated for modularity.
        /// Delete snapshots delete its file and remove from snapshots collection
        /// </summary>
        Snapshot DeleteSnapshots(string snapshotName, bool deleteTempFile = true, bool validateScenarios = true);

        bool IsClosed { get; }
        bool HasUnlicensedModel { get; }

        SimPropagationState PropagationState { get; set; }
        bool IsTypeSuppression { get; set; }

        /// <summary>
        /// Suppressed fluid, curve and model types are held as sets of NameKey, so adding a key
        /// that is already present changes nothing.
        /// </summary>
        ISet<NameKey> SuppressedPropagationFluidTypes { get; }

        /// <summary>
        /// Applied to model instances via OnFirstRun.
        /// </summary>
        void ApplySnapshotReset(ISnapshot snapshotForReset = null);

        ISet<NameKey> SuppressedPropagationCurveTypes { get; }

        ISet<NameKey> SuppressedPropagationModelTypes { get; }


        /// <summary>
        /// Holds a string-to-string map for each fluid type. Because the key is the IFluidType
        /// object, lookups rely on that type's equality.
        /// </summary>
        IDictionary<IFluidType, Dictionary<string, string>> FluidComponentRenames { get; }

        /// <summary>
        /// Update the Model Instances which are using an Equation type.
        /// This might end up doing a specialization, loading of a new equation type or doing nothing if nothing changed.
        /// </summary>
        /// <param name="compileOptions"></param>
        /// <param name="selectiveCompileOptions">SelectiveCompileOptions</param>
        void UpdateModelInstancesForEquationTypeChange(ICompileOptions compileOptions, UnitOfWorkMsg unitOfWork, SelectiveCompileOptions selectiveCompileOptions);

        object FluidProperties { get; }
        void NotifyClients(ItemMsg itemMsg);

        /// <summary>
        /// Use this for scenario commands. Takes in String which is a templatePath.
        /// </summary>
        ILmModelBase FindModelType(string templatePath);

        /// <summary>
        /// This will have the SimulationDynamic implementation member, which has all the infrastructure code for dynamics.
        /// </summary>
        ISimulationDynamic SimulationDynamic { get; }

        /// <summary>
        /// Libraries can be added by object or by name, and both overloads return a Library.
        /// GetLibrary and RemoveLibrary below work by name, and RemoveLibrary reports its outcome
        /// through a bool.
        /// </summary>
        Library AddLibrary(Library library);

        Library AddLibrary(string libName);

        /// <summary>
        /// The result is nullable, so a caller must handle null as well as each
        /// AnalyzeAndSolveStatus value. The models argument defaults to null.
        /// </summary>
        AnalyzeAndSolveStatus? AnalyzeAndSolveSimulation(List<IModelBase> models = null);

        /// <summary>
        /// Exposed as a plain object, the usual type of a C# lock target, like MainSimSync further
        /// down.
        /// </summary>
        object AnalyzeSolveLock { get; }

        void BuildSystemSolver();

        IList<IEquation> CheckFlowsheetEquations(bool checkValidEquations = false);

        WorkInProgress Compile(WorkInProgress work, UnitOfWorkMsg unitOfWork);

        void CompileAnalyzeAndSendUpdate();

        void CompileAndAnalyze(WorkInProgress work);

        /// <summary>
        /// Unlike Compile, which hands back a WorkInProgress, CompileExt reports through a bool.
        /// </summary>
        bool CompileExt(WorkInProgress work, UnitOfWorkMsg unitOfWork);

        void CreateAutoSnapshotForSimulation();

        DateTime Created { get; set; }

        void CreateModeParameter();

        string Creator { get; set; }

        DynamicsMode CurrentDynamicsMode { get; set; }

        IInternalParameterInstance CurrentModeParameter { get; }

        bool IsExtendedManualMode { get; }

        void SuspendExtendedManualMode(bool value);

        Dictionary<string, int> DurationInts();

        IAnalyzable Flatten(ModelBase model);

        List<External> FlowsheetExternalsWithSettableParameters { get; }

        /// <summary>
        /// Obsolete with a message only, so existing users build with a warning. The message names
        /// FlowsheetModelsRecursive as the replacement.
        /// </summary>
        [Obsolete("This should not be used in performance code branch as it is deprecated. Consider using FlowsheetModelsRecursive instead.")]
        List<ModelBase> FlowsheetModels { get; }

        IEnumerable<IModelBase> FlowsheetModelsRecursive { get; }

        [Obsolete("This should not be used in performance code branch as it is deprecated")]
        List<IParameterInstance> FlowsheetParameters { get; }

        [Obsolete("This should not be used in performance code branch as it is deprecated")]
        List<IVariableInstance> FlowsheetVariables { get; }

        int FlowsheetVarsRevId { get; set; }

        SolnVariables GetDirtyVariablesFromUnitOfWork(UnitOfWorkMsg work);

        Library GetLibrary(string libraryName);

        void GetModelRecursive(List<ModelBase> modelList, ModelBase model);

        void GetModelTypeUpdate(WorkInProgress workInProgress);

        XDocument GetXDocForSave(bool needsReadLock = false);

        IHistoryConfigurations HistoryConfigurations { get; }

        bool IsAllLibrariesChildOf(PrimaryKey primaryKey);

        bool IsDynamicsAndPaused { get; }

        bool IsNeedAnalyzeNextTimeStep { get; set; }

        bool IsRunDynamicPause { get; }

        bool IsSolved { get; }

        bool IsSolveOnSufficiencyDisabled { get; }

        bool IsSolveToSteadyStateDynamics { get; set; }

        bool IsSteadyStateOrPaused { get; }

        bool IsStopNotifyUndoRedoUpdatesInDynamicsRunning { get; set; }

        bool IsUndoNotRequiredAnalyzeAndSolve { get; set; }

        string LastSavedOrRevertedSnapshotName { get; set; }

        IEnumerable<Library> Libraries { get; }

        void NotifyClientsAndUpdateSimulationSolution(UnitOfWorkMsg work, ISimObject simObject);

        void NotifySimulationUndoRedoUpdates();

        void OnDynamicPauseSolve();

        void OnSolve(SolveSufficiencyEnabled solveMode);

        HashSet<Parameter> ParametersThatChangedWhileSolveOnSufficiencyOff { get; }

        string PersistenceSnapshotName { get; }

        [MustUseReturnValue]Task<Saved> QueueSave();

        Task RefreshForSimModeChange();

        bool RemoveLibrary(string libName);

        ModelBase RenameFlowsheet(string newName);

        void SetSimulationModifiedDate(UnitOfWorkMsg work);

        void SetSimWriteLockWhenDynamicsNotRunning(bool isWriteBegin);

        bool ShouldSolveOnModeChange();


        /// <summary>
        /// This will have the SimManager implementation member, which has all the infrastructure code.
        /// </summary>
        ISimulationManager SimManager { get; }

        ISimulationUndoRedo SimulationUndoRedo { get; set; }

        Collection<Snapshot> Snapshots { get; }

        string SnapshotUniqueName(string modeName, ICollection<PrimaryKey> keys);

        ISolnEquations SolnEquationsWithOutStructuralErrors { get; set; }

        SolnSimulation SolnSimulation { get; }

        long StepCount { get; set; }

        IUomManager UomManager { get; }

        ISimObject UpdateDefaultSnapshot();

        void UpdateDefaultSnapshotHandlePersist(bool isPersistSnapshot);

        /// <summary>
        /// Carries the same annotation as QueueSave, so the Task&lt;Saved&gt; must be awaited or
        /// kept.
        /// </summary>
        [MustUseReturnValue]Task<Saved> UpdateFromUnitOfWorkDirtyItems(UnitOfWorkMsg work);

        void UpdateFromUnitOfWorkNewItems(UnitOfWorkMsg work);

        void UpdateFromUnitOfWorkRemovedItems(UnitOfWorkMsg work);

        /// <summary>
        /// The two overloads pick the target object by HandleKey or by NameKey. Both take the unit
        /// of work and whether undo/redo tracking applies.
        /// </summary>
        void UpdateSimulation(UnitOfWorkMsg work, HandleKey handleKey, bool canTrackUndoRedo);

        void UpdateSimulation(UnitOfWorkMsg work, NameKey primaryKey, bool canTrackUndoRedo);

        void UpdateSimulationSolutionForChangeVariable(IVariableInstance variable, string propertyName, string arrayIndexName = null);

        void UpdateSimulationSolutionForDeleteAndRenamedObjects();

        string UserChosenSnapshotName { get; }

        HashSet<string> VariablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff { get; }

        string Version { get; set; }

        void VisitSimulation(ISimObjectVisitor visitor);

        Collection<ConnectionModelConfiguration> ConnectionModels { get; }

        object MainSimSync { get; }

        void ParseExtensions();

        /// <summary>
        /// Takes the same ItemMsg as NotifyClients above; in this interface the two differ only by
        /// name.
        /// </summary>
        void NotifyClient(ItemMsg itemMsg);

       string AutoSnapshotUniqueName();

        void ForceMode(DynamicsMode mode);

        bool IsFastTime { get; }

        /// <summary>
        /// A settable Task&lt;AnalyzeAndSolveResult&gt;, paired with ReadyCancellationTokenSource
        /// below. That source is a BCL CancellationTokenSource rather than the
        /// ICancellationTokenSource abstraction used for the activity tokens.
        /// </summary>
        Task<AnalyzeAndSolveResult> Ready { get; set; }

        /// <summary>
        /// Used to cancel the Ready task
        /// </summary>
        System.Threading.CancellationTokenSource ReadyCancellationTokenSource { get; set; }

        /// <summary>
        /// The Flowsheet model for this simulation
        /// </summary>
        IInternalFlowsheet MainFlowsheet { get; }

        bool IsAnalyzeAndSolveReturnValueChanged { get; set; }
        bool HasUserInvokedChangeParameter { get;  }
        IParameterInstance ParameterThatIsBeingChangedByUser { get; set; }
        (IFluidType fluidType, bool isType) NewFluidTypeBeingApplied { get; set; }
        string NewName { get; set; }
        void ApplyDefaultSnapshot();

        /// <summary>
        /// FindSnapshot returns the concrete Snapshot. TryFindSnapshot follows the Try pattern,
        /// with a bool result and an ISnapshot out value.
        /// </summary>
        Snapshot FindSnapshot(string name);
        bool TryFindSnapshot(string name, out ISnapshot snapshot);
        void ActOnSimulationModeChanged();
        void SetDefaultSnapshot(string defaultSnapshotName);
        /// <summary>
        /// Both look up by long object id, and TryGetValueFromHandle also yields the ISimObject
        /// through its out parameter.
        /// </summary>
        bool ContainsObjectId(long objectId);
        bool TryGetValueFromHandle(long objectId, out ISimObject simObject);
        void UpdateOnSimRename(string oldName);
        IncrementalSolveOption GetIncrementalSolveOption();
        bool IsAnalyzeAndSolveSwitchedOff(bool analyzeAndSolveRequest);
        bool UpdateMissingTypes();
        void UpdateFlattenedModelForVariableChange(IVariableInstance resolvedVariable, IAnalyzable flattenedModel, string propertyName, string arrayIndexName = null);
    }

    /// <summary>
    /// Exposes the simulation's activities as a read-only string-to-object map. Compile and solve
    /// counters are changed through SetSimulationActivities.
    /// </summary>
    public interface ISimulationActivities
    {
        IReadOnlyDictionary<string, object> GetSimulationActivities();
        bool IsCompilingOrSolving();
        /// <summary>
        /// Both increments are nullable and default to null, so with named arguments a caller can
        /// pass only the counter it means to change.
        /// </summary>
        void SetSimulationActivities(int? compilingIncrement = null, int? solverIncrement = null);
        /// <summary>
        /// These tokens use the ICancellationTokenSource abstraction and are settable, so a source
        /// can be replaced from outside.
        /// </summary>
        ICancellationTokenSource CompilingActivityToken { get; set; }
        ICancellationTokenSource SolvingActivityToken { get; set; }
        void Cancel();

        Task NextSolveCompletionForTest { get; }

        /// <summary>
        /// Heartbeat and TotalNotifications are settable integers, so any holder of the interface
        /// can change them.
        /// </summary>
        int Heartbeat { get; set; }

        bool IsCancellationRequested { get; }

        int TotalNotifications { get; set; }
    }
}
