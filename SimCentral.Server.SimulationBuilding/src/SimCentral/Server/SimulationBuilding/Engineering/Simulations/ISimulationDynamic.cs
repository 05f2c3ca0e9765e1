/*
 * Declares the contract for a dynamic simulation. It covers clock control (start, pause, stop,
 * single step, enable, plus ready and running flags) and the tick count. It also covers data
 * history and sample collections per snapshot id, reactions to model, variable, snapshot, speed
 * and mode changes, and timed runs. It extends ISimulationRunner, so an implementation also
 * supplies the timer callbacks declared there. Several operations return Task<Saved> marked
 * MustUseReturnValue, which makes static analysis flag callers that discard the result. The
 * declarations themselves enforce no call order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using Newtonsoft.Json.Linq;
using SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// Inherits OnTimerStop, OnTimerEventRunDynamics, OnTimerEventSingleStep and RunDynamicsFor, so
    /// every dynamic simulation is also a runner.
    /// </summary>
    public interface ISimulationDynamic : ISimulationRunner
    {
        IRampConductor RampConductor { get; }
        int TickCount { get; set; }
        IDataHistory DataHistory { get; }
        HistorySampleDataCollections HistorySampleDataCollections { get; }
        bool DoNotIncrementTick { get; set; }
        string DynamicNextStepFailedErrorMsg { get; set; }
        bool IsStepReductionInProgress { get; set; }
        string DynamicStepSizeReductionInProgressMsg { get; }
        bool IsPreviouslyInSolvedState { get; set; }

        void Update(long historyId, PropertyCollection propertyCollection);
        void Clear();

        /// <summary>
        /// UpdateClock takes the new clock value as a double and returns a task whose result must
        /// be kept.
        /// </summary>
        [MustUseReturnValue]
        Task<Saved> UpdateClock(double value);

        void ClockStart();
        void ClockPause();

        Task<Saved> ClockStop();
        void ClockSingleStep();
        void ClockEnable();
        bool ClockReady { get; }
        bool ClockRunning { get; }
        bool SingleStepExecute { get; set; }

        void ActOnModelDeleted(IModelInstance modelInstance);
        void ActOnVariablesFavoriteStateChanged(IVariableInstance variableInstance, bool isFavorite);
        /// <summary>
        /// This overload takes the Variable by ref together with a ModelKernel, so an
        /// implementation may replace the caller's Variable reference.
        /// </summary>
        void ActOnVariablesFavoriteStateChanged(ref Variable variable, ModelKernel mk, bool isFavorite);
        void ActOnSimObjectStaleStateChanged(Shared.ISimObject simObject, string arrayElementName);
        void ActOnSimulationModeChanged();
        void ActOnSnapshotReverted(long snapShotId);
        /// <summary>
        /// This overload adds a loadHistory flag beside the snapshot id.
        /// </summary>
        void ActOnSnapshotReverted(long snapShotId, bool loadHistory);
        void ActOnSnapshotTaken(string snapShotName, long snapShotId, bool autoSnap, bool includeHistory);

        Task<Saved> ActOnSwitchingFromDynamicMode();

        void InitializeHistory();
        void RemoveHistory(long snapshotId);
        void RemapHistory(long oldSnapshotId, long newSnapshotId);
        void RefreshHistory();

        void AddPointsFromModel(IModelBase model);
        void AddPointsForFavoriteVariablesInSimulation();
        void SampleInitialStateData();

        /// <summary>
        /// RunFor takes a span, while RunUntil takes an end value plus a scenario condition. Both
        /// receive an isPaused callback that the implementation can query.
        /// </summary>
        [MustUseReturnValue]
        Task<Saved> RunFor(double span, System.Func<bool> isPaused);

        [MustUseReturnValue]
        Task<Saved> RunUntil(double till, IScenarioCondition scenarioCondition, System.Func<bool> isPaused);

        ISampleDataCollection GetSampleDataCollection(long snapShotId);
        void AddTimeSeriesPoint(TrendTimeSeries timeSeries);

        void AddSampleDataCollection(string snapShotName, long snapShotId, List<string> pointNames,
            List<List<double>> samples);
        void ActOnDynamicsSpeedChanged(bool isFastRun);
        void RequestPause();
        void RequestStart(DynamicsMode mode);
        void WaitForDynamicsToPause();
        /// <summary>
        /// Maps a pair of variable instance and string to a double. The setter lets callers replace
        /// the whole dictionary.
        /// </summary>
        IDictionary<Tuple<IVariableInstance, string>, double> RampValues { get; set; }
    }
}
