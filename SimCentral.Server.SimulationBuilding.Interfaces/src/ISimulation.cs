/*
 * Declares the internal contract of a simulation and the lock that guards it. ISimulationInternal
 * offers long-keyed lookups of variables, parameters, equations and externals, snapshot calls
 * driven by a unit-of-work message, analysis and solve, session-aware close, delete and rename,
 * saving, and access to managers for solver settings, undo and redo, case studies, optimization,
 * external data and globals. Rename, Save, AssociateLibraryNames and RemoveHistory return
 * Task<Saved> under MustUseReturnValue, so each of those results must be consumed. ISimulationLock
 * exposes paired enter and exit calls for read, write and downgradeable write modes.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Saving;
    using static Ixvoto.Utilities.Tasks.TimedLock;
    using JetBrains.Annotations;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;

    public interface ISimulationInternal : ISimObject, IDataExtension
    {
        /// <summary>
        /// Unlike the three dictionaries after it, each entry holds an int index beside the object,
        /// so a lookup yields a pair that callers must unpack.
        /// </summary>
        Dictionary<long, (ISimObject simObject, int index)> PrimaryKeyVariableDictionary { get; }
        Dictionary<long, IParameterInstance> PrimaryKeyParameterDictionary { get; }
        Dictionary<long, IEquation> PrimaryKeyEquationDictionary { get; }
        Dictionary<long, IExternal> PrimaryKeyExternalDictionary { get; }
        ISnapshot CreateSnapshot(UnitOfWorkMsg work, bool canTrackUndoRedo);
        void RemoveSnapshot(UnitOfWorkMsg work);
        ISnapshot RenameSnapshot(UnitOfWorkMsg work, string oldName, string newName);
        /// <summary>
        /// Both Try lookups follow the bool-plus-out pattern: when false comes back, the out object
        /// is not a result to use.
        /// </summary>
        bool TryGetVariableOrParameterByName(string varParamName, out ISimObject simObject);
        bool TryGetChild(NameKey nameKey, out ISimObject simObject);
        /// <summary>
        /// With isAnalyzeOnly set, only analysis is asked for and no solve. With modelToSolve, only
        /// that model (a flowsheet) is analyzed and solved.
        /// </summary>
        bool AnalyzeAndSolve(WorkInProgress work, bool isAnalyzeOnly = false, IModelBase modelToSolve = null);
        HashSet<string> LibrariesInUse { get; }

        ISolverSettings SolverSettings { get; }

        ISimulationLock SimulationLock { get; }

        SimulationMode CurrentSimulationMode { get; set; }

        string CurrentSlateName { get; set; }

        SlateMsg[] SlateMessages { get; }

        IReadOnlyList<SlateMsg> SlateWithOwnerMessages { get; }

        IFlowsheet MainIFlowsheet { get; }

        /// <summary>
        /// Settable, unlike FluidTypesInSimulation, which has the same shape of long keys mapped to
        /// sets of long ids.
        /// </summary>
        Dictionary<long, HashSet<long>> ModelTypesInSimulation { get; set; }

        Dictionary<long, HashSet<long>> FluidTypesInSimulation { get; }

        IDataHistory DataHistory { get; }

        IUndoRedoService UndoRedoService { get; }

        bool IsModified { get; set; }
        System.DateTime Modified { get; set; }

        long ResetPulledRevision { get; set; }

        ISet<string> AssociatedLibraryNames { get; }

        bool IsAllLibraryReferenced { get; set; }

        string DynamicStepSizeReductionInProgressMsg { get; }

        bool Close(int sessionId);
        void Delete(int sessionId);

        [MustUseReturnValue]
        Task<Saved> Rename(int sessionId, string newName);
        void ClearUndoRedoStacks();
        [MustUseReturnValue]
        Task<Saved> Save(bool isPersistSnapshot = true);

        IExperimentalFeatures ExperimentalFeatures { get; }

        int NextVariableRefNumber { get; set; }

        bool IsDynamicsRunning { get; }

        bool IsDynamicsAndNotSolveToSteadyState { get; }

        /// <summary>
        /// The revision is passed by ref, so the call may read and overwrite the caller's copy
        /// between successive calls.
        /// </summary>
        bool AllowIDataUpdateWhenBusy(ref int lastSimulationActivitiesRevision);

        SolveSufficiencyEnabled SolveSufficiencyMode { get; set; }

        ILibrary FetchLibrary(string libraryName);

        int IDataWriteReferenceCount { get; set; }

        long TimeSeriesResetRevision { get; set; }

        bool IsSimulationOpenedInAnotherSession(int sessionId);

        void FailOnDelete();

        /// <summary>
        /// The flag defaults to true, so a bare call permits stopping a recording that is already
        /// running.
        /// </summary>
        void ParseScenarios(bool canStopRecordingIfRunning = true);

        ISimObject GetScenario(string scenarioName);

        [MustUseReturnValue]
        Task<Saved> AssociateLibraryNames();

        void OnUpdateSolveMode(SolveSufficiencyEnabled solveMode);

        /// <summary>
        /// All three flags default to true, so a bare call requests analysis, solve and flowsheet
        /// equation validation together.
        /// </summary>
        void SetNeedsSolveAnalyzeForTopObject(bool analyzeRequired = true, bool solveRequired = true, bool validateFlowsheetEquationsRequired = true);

        bool NoConnectionModelTemplateValidation { get; set; }

        PendingTasksMonitor TasksMonitor { get; }

        [MustUseReturnValue]
        Task<Saved> RemoveHistory(long objectId);

        IOptimizationSetManager OptimizationSetManager { get; }

        ICaseStudyManager CaseStudyManager { get; }

        IExternalDataManager ExternalDataManager { get; }

        IGlobalsContainer GlobalsContainer { get; }

        void UpdateFastTime(bool fastTime);

        void UpdateIsExtendedManualMode(bool isExtendedManualMode);

        void UpdateExtendedManualModeToAvoidMutipleAnalyzeSolve(bool isExtendedManualMode);

        void RemoveInstanceObjectId(long typeId, long objectId);

        void RemoveFluidInstanceId(long fluidTypeObjectId, long objectId);

        void RemoveInstanceObjectIds(long objectId);

        void CloseAsyncSaveTask();

        bool IsDisposedForTest();

        bool IsClosedForTest();

        bool IsClosing { get; set; }       
    }

    public interface ISimulationLock
    {
        bool IsSimLockerFree{get;}
        /// <summary>
        /// Returns whether the read lock was taken within the timeout, which defaults to 100;
        /// ExitRead takes that result back, so the caller must keep it.
        /// </summary>
        bool EnterRead(int timeOut = 100);
        void ExitRead(bool isLockAcquired);
        void EnterWrite();
        void ExitWrite();
        bool IsInDowngradeableMode { get; }
        void Dispose();
        /// <summary>
        /// DowngradeToRead and UpgradeToWrite switch between read and write while in this mode, and
        /// IsInDowngradeableMode reports whether it is active.
        /// </summary>
        void EnterDowngradeableWriteLock();
        void ExitDowngradeableWriteLock();
        void DowngradeToRead();
        void UpgradeToWrite();
        void WaitForAsyncExecutionToComplete();
        /// <summary>
        /// AnalyzeSolveLock uses the LockSource type from the statically imported TimedLock;
        /// SyncRoot and MainSimSync are two separate plain objects.
        /// </summary>
        LockSource AnalyzeSolveLock { get; }
        object SyncRoot { get; }

        object MainSimSync { get; }
    }
}
