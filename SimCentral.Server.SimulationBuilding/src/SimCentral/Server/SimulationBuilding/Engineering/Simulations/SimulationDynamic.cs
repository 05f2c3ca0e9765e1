namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.Contracts;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using Historian;
    using Ramp;
    using Scenarios;
    using SimCentral.Server.Solver.Interfaces;
    using SolveWorkflow;
    using Trends;

    using IConfig.NuGet.ASB.Entities.V1.Data;

    using Interfaces;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Saving;

    using JetBrains.Annotations;


    using NextGenServices.Contract.ISimSessionService.Messages;

    using NewCode;


    using SimCentral.Server.Repository.Interfaces;

    using Shared;

    /// <summary>
    /// The SimulationDynamic class represents the dynamic simulation engine/collection of variables.
    /// </summary>
    public class SimulationDynamic : ISimulationDynamic, ISimulationRunner, SimCentral.Server.SimulationBuilding.Interfaces.ISimulationNotifications
    {
        /// <summary>
        /// The name of the PlotObject log that we weite step size reduction messages into.
        /// </summary>
        internal const string StepSizeReductionLogName = "Dynamics";
        /// <summary>
        /// Tolerance in simulation time for deciding that a span or target time has been reached.
        /// </summary>
        private const double Epsilon = 0.000001;

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulationDynamic"/> class.
        /// </summary>
        /// <param name="simulation">The simulation object. </param>
        public SimulationDynamic(ISimulation simulation)
        {
            this.simulation = simulation;
            this.SingleStepExecute = false;
            this.RampConductor = new RampConductor();
        }

        /// <summary>
        /// Gets or sets the ramp values.
        /// </summary>
        /// <value>The ramp values.</value>
        public IDictionary<Tuple<IVariableInstance, string>, double> RampValues { get; set; }

        /// <summary>
        /// Gets a value indicating whether the clock exists.
        /// </summary>
        /// <value><c>true</c> if [clock ready]; otherwise, <c>false</c>.</value>
        public bool ClockReady
        {
            get { return this.clock != null; }
        }

        /// <summary>
        /// Gets a value indicating whether [clock running].
        /// </summary>
        /// <value><c>true</c> if [clock running]; otherwise, <c>false</c>.</value>
        public bool ClockRunning
        {
            get { return this.clock != null && this.clock.Running; }
        }

        /// <summary>
        /// Gets or sets the tick count.
        /// </summary>
        /// <value>The tick count.</value>
        public int TickCount
        {
            get
            {
                // Reads as 0 when no clock exists yet.
                return this.clock?.TickCount ?? 0;
            }

            set
            {
                this.clock.TickCount = value;
            }
        }

        [NonSerialized]
        private readonly HistorySampleDataCollections historySampleDataCollections = new HistorySampleDataCollections();

        /// <summary>
        /// Gets the history sample data collections.
        /// </summary>
        /// <value>History data cache.</value>
        public HistorySampleDataCollections HistorySampleDataCollections
        {
            get { return this.historySampleDataCollections; }
        }

        /// <summary>
        /// Gets the ramp conductor.
        /// </summary>
        /// <value>Ramp conductor object.</value>
        public IRampConductor RampConductor { get; }

        /// <summary>
        /// Gets or sets a value indicating whether whether the Dynamics will be executed in the Single Step or Normal Time advance.
        /// </summary>
        /// <value><c>true</c> if [single step execute]; otherwise, <c>false</c>.</value>
        public bool SingleStepExecute { get; set; }

        /// <summary>
        /// Gets or sets the error message of the last failed Dynamics Next Step.
        /// </summary>
        /// <value>The error message of the last failed Dynamics Next Step.</value>
        public string DynamicNextStepFailedErrorMsg { get; set; }
        /// <summary>
        /// Gets or sets a value indicating whether the auto dynamic step size reduction is in progress.
        /// </summary>
        /// <value><c>true</c> This flag is True then Dynamic Auto step size reduction is in progress.</value>
        public bool IsStepReductionInProgress { get; set; }
        /// <summary>
        /// Gets the message telling about the step size reduction. When a step size reduction is in progress it returns the message, otherwise an empty string.
        /// </summary>
        /// <value>The step size reduction message.</value>
        public string DynamicStepSizeReductionInProgressMsg
        {
            get
            {
                // Empty outside a reduction, so callers can show the text unconditionally.
                if (!IsStepReductionInProgress) return string.Empty;
                return "Dynamic step size reduction is in progress. \nAttempting to recover.";
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the previous solution was performed in Solved State and if True, then the Dynamic simulation runs in Solved set of Variables.
        /// </summary>
        /// <value><c>false</c> .</value>
        public bool IsPreviouslyInSolvedState { get; set; }
        /// <summary>
        /// Remove history with the given snapshot id
        /// </summary>
        /// <param name="snapshotId">snapshot id</param>
        public void RemoveHistory(long snapshotId)
        {
            this.HistorySampleDataCollections.RemoveHistory(snapshotId);
        }

        /// <summary>
        /// Changing the history snapshot id
        /// </summary>
        /// <param name="oldSnapshotId">old snapshot id</param>
        /// <param name="newSnapshotId">new snapshot id</param>
        public void RemapHistory(long oldSnapshotId, long newSnapshotId)
        {
            this.HistorySampleDataCollections.RemapHistory(oldSnapshotId, newSnapshotId);
        }

        /// <summary>
        /// The clear.
        /// </summary>
        public void Clear()
        {
            if (this.dataHistory != null)
            {
                this.dataHistory.Dispose();
                this.dataHistory = null;
            }
        }

        /// <summary>
        /// The clock enable.
        /// </summary>
        public void ClockEnable()
        {
            if (this.clock == null)
            {
                this.clock = new SimulationClock(this.simulation);
                // A newly created clock starts only if dynamics is already running; otherwise it
                // waits for ClockStart.
                this.ClockStart();
            }
        }

        /// <summary>
        /// The clock start.
        /// </summary>
        public void ClockStart()
        {
            if (this.simulation.IsDynamicsRunning && this.clock != null && !this.clock.Running)
            {
                this.clock.Start();
            }
        }
        /// <summary>
        /// The clock single step.
        /// </summary>
        public void ClockSingleStep()
        {
            // Single-stepping is allowed only in Dynamic mode with a clock that is not running.
            if (this.simulation.CurrentSimulationMode == SimulationMode.Dynamics && this.clock != null && !this.clock.Running)
            {
                this.clock.SingleStep();
            }
        }

        /// <summary>
        /// The clock stop.
        /// </summary>
        /// <returns>A <see cref="Saved"/> indicating whether or not data was saved.</returns>
        [MustUseReturnValue]
        public Task<Saved> ClockStop()
        {
            // Without a clock there is nothing to stop, and no data is saved.
            return this.clock?.Stop() ?? Task.FromResult(Saved.No);
        }

        /// <summary>
        /// The clock pause.
        /// Pauses the dynamics , causing it not to be active in the event loop but keeping data in a consistent state
        /// </summary>
        public void ClockPause()
        {
            if (this.clock != null)
            {
                this.clock.Pause();
                // Custom messages are revalidated after pausing, so they reflect the paused state.
                this.simulation.MainFlowsheet.ValidateCustomMessages();
            }
        }

        /// <summary>
        /// The on timer event single step.
        /// </summary>
        [MustUseReturnValue]
        public Task<Saved> OnTimerEventSingleStep()
        {
            // The whole step runs under the main simulation lock, so other threads cannot change
            // the model mid-step.
            lock (this.simulation.SimulationLock.MainSimSync)
            {
                //Sample initial state
                SampleInitialStateData();
                double nextValue = this.simulation.Time.Value + this.simulation.TimeStep;
                return this.UpdateClock(nextValue);
            }

        }

        /// <summary>
        /// Sample initial state. Only if time equals zero
        /// </summary>
        public void SampleInitialStateData()
        {
            // This is effectively an exact zero test, since double.Epsilon is the smallest
            // positive double. The initial sample is therefore taken only at the very start of a
            // run, and before the first step is solved.
            if (Math.Abs(this.simulation.Time.Value) <= double.Epsilon)
            {
                this.DataHistory.InsertSample();
            }
        }

        /// <summary>
        /// The on timer stop.
        /// </summary>
        [MustUseReturnValue]
        public Task<Saved> OnTimerStop()
        {
            lock (this.simulation.SimulationLock.MainSimSync)
            {
                // Resets time to zero and solves the model at that time. The revision is bumped
                // afterwards, so observers see the reset state.
                Task<Saved> retValue =  this.UpdateClock(0.0);
                this.simulation.Revision++;
                return retValue;
            }
        }
        /// <summary>
        /// The on timer event run dynamics.
        /// </summary>
        [MustUseReturnValue]
        public Task<Saved> OnTimerEventRunDynamics(CancellationToken waitCancellationToken)
        {
            DateTime start = DateTime.Now;
            Task<Saved> value;
            lock (this.simulation.SimulationLock.MainSimSync)
            {
                // When the flag is set, the first timer event does not advance time or solve; it
                // only clears the flag. RequestStart sets it when resuming from a non-zero time.
                if (!this.DoNotIncrementTick)
                {
                    double val = this.simulation.Time.Value + this.simulation.TimeStep;
                    value = this.UpdateClock(val);
                }
                else
                {  //don't increment the clock on the first step
                    this.DoNotIncrementTick = false;
                    value = Task.FromResult(Saved.No);
                }
            }

            // Pacing runs after the lock is released, so other threads can take the main
            // simulation lock during the wait.
            this.SuspendOrYieldThread(simulation.TimeStep, start, waitCancellationToken);

            return value;
        }
        private void SuspendOrYieldThread(double dtValue, DateTime start, CancellationToken waitCancellationToken)
        {
            //spin or not?  - Compute how much time remains to wait based on how
            //long it has been since the beginning of this solve. When not waiting for
            //real-time steps, simply try to take less than a millisecond at each step
            //dtValue is in seconds ... dtValue * 1000 is time in milliseconds.

            if (this.simulation.IsFastTime)
            {
                return;
            }

            // Milliseconds still owed to real time for this step. The step time is in seconds and
            // the elapsed solve time in milliseconds. For example, a step of 0.5 s whose solve
            // took 120 ms leaves 500 - 120 = 380 ms to wait.
            double remainingMilliSeconds = dtValue * 1000.0 - (DateTime.Now - start).TotalMilliseconds;

            // Remainders above one millisecond are waited on the token's handle. Smaller or
            // negative ones go to the tick spin.
            if (remainingMilliSeconds > 1.0d)
            {
                // The wait ends early if the token is cancelled. The cast drops the fractional
                // milliseconds.
                waitCancellationToken.WaitHandle.WaitOne((int)remainingMilliSeconds);
            }
            else
            {
                BlockByTicks(remainingMilliSeconds);
            }
        }

        private static void BlockByTicks(double durationMilliSeconds)
        {
            // Converts milliseconds into Stopwatch ticks, since Frequency is ticks per second. For
            // example, 0.5 ms at 10,000,000 ticks/s gives 5,000 ticks. A zero or negative
            // remainder gives a target at or below zero, so the loop below exits after one pass.
            double waitForTicks = Math.Round(durationMilliSeconds * Stopwatch.Frequency / 1000d);
            Stopwatch watch = Stopwatch.StartNew();

            // Busy-spins rather than sleeping, so that a remainder of a millisecond or less is
            // still honoured.
            do
            {
            }

            while (watch.ElapsedTicks < waitForTicks);

            // Gives up the rest of the time slice after spinning, so other ready threads get a
            // chance to run between steps.
            Thread.Yield();
        }

        /// <summary>
        /// The update clock.
        /// </summary>
        [MustUseReturnValue]
        public Task<Saved> UpdateClock(double value)
        {
            // Time must be set before solving, so the solver integrates up to the new value.
            this.UpdateTimeVariable(value);

            // The flowsheet revision is bumped only outside a continuous run, so single steps and
            // stops are seen as changes.
            if (!this.simulation.IsDynamicsRunning)
            {
                this.simulation.MainFlowsheet.Revision++;
            }

            // Tell the catalyst (solution engine at this point) that something has changed so it 
            // needs to analyze or/and flatten the simulation to solve the model.
            this.simulation.SolnSimulation.NeedsAnalyzing = this.simulation.IsNeedAnalyzeNextTimeStep &&
                                             this.simulation.CurrentSimulationMode == SimulationMode.Dynamics;

            this.simulation.SolnSimulation.NeedsFlattening = this.simulation.SolnSimulation.NeedsAnalyzing;

            bool retValue =  SimulationSolveMethods.AnalyzeAndSolveEntireSimulation(this.simulation, AnalyzeAndSolveRequest.AnalyzeThenSolve, false);
            // Counted after the solve and before the error and flag checks, which both depend on
            // it.
            this.simulation.StepCount += 1;
            Task<Saved> saver = this.StopIntegratingOnSolverError(retValue);
            this.SetReturnValueChanged(retValue);

            // The sample is recorded after the solve, so it holds the solved values at the new
            // time.
            this.DataHistory.InsertSample();
            return saver;
        }

        /// <summary>
        /// This method will run the dynamics for the simulation for entered timespan. It is expected that we will have all the policies executed during this time.
        /// Current implementation calls the internal method <see cref="OnRunFor"/>.
        /// </summary>
        /// <param name="span">Time span to run dynamics for.</param>
        /// <param name="isPaused">Delegate returning true if the simulation is paused.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Saved"/> value indicating whether or not data was saved.</returns>
        [MustUseReturnValue]
        public Task<Saved> RunFor(double span, Func<bool> isPaused)
        {
            return this.OnRunFor(span, isPaused);
        }

        /// <summary>
        /// This method will run the dynamics for the simulation from current time until till passed time arguement. It is expected that we will have all the policies executed during this time.
        /// Current implementation calls the internal method <see cref="OnRunUntil"/>.
        /// </summary>
        /// <param name="till">Time till which to run dynamics.</param>
        /// <param name="scenarioCondition">Scenario stop condition.</param>
        /// <param name="isPaused">Delegate returning true if the simulation is paused.</param>
        /// <returns>A <see cref="Task"/> containing a <see cref="Saved"/> value indicating whether or not data was saved.</returns>
        [MustUseReturnValue]
        public Task<Saved> RunUntil(double till, IScenarioCondition scenarioCondition, Func<bool> isPaused)
        {
            return this.OnRunUntil(till, scenarioCondition, isPaused);
        }

        private void SetReturnValueChanged(bool retValue)
        {
            // Operator precedence makes this (running AND (step failed OR flag not yet set)) OR
            // StepCount < 2. While running, a success can never clear a recorded failure. Only the
            // first step after a reset, and the manual/single-step modes, can overwrite the flag
            // with true. StepCount is already incremented here, so the first solve arrives as 1.
            if (this.simulation.CurrentDynamicsMode == DynamicsMode.DynamicsRunning && (!retValue || !this.simulation.IsAnalyzeAndSolveReturnValueChanged) || this.simulation.StepCount < 2)
            {
                this.simulation.IsAnalyzeAndSolveReturnValueChanged = retValue;
            }
        }

        [MustUseReturnValue]
        private Task<Saved> StopIntegratingOnSolverError(bool retValue)
        {
            Task<Saved> value = Task.FromResult(Saved.No);
            // Integration stops only while in the started mode. It stops either when the solve
            // call failed or when the simulation reports it is not solved. The save task is
            // chained onto the returned result so the caller can observe it.
            if (this.simulation.CurrentDynamicsMode == DynamicsMode.DynamicsStarted)
            {
                if (!retValue || !this.simulation.IsSolved)
                {
                    this.simulation.StopIntegrating();
                    value = value.With(this.simulation.Save(true));
                }
            }

            return value;
        }

        /// <summary>
        /// The update time variable.
        /// </summary>
        /// <param name="value">The value.</param>
        public void UpdateTimeVariable(double value)
        {
            this.simulation.Time.UpdateValue(value, true, this.simulation.CurrentSimulationMode);
            if (this.simulation.SolnSimulation.AnalyzerResults != null)
            {
                _ = this.simulation.SolnSimulation.Analyzable.VariableIdIndexMap.TryGetValue(
                    this.simulation.Time.ObjectId,
                    out int index);

                // Also writes the new time into the analyzer's value array, so the solver reads
                // the updated time and not the previous step's.
                this.simulation.SolnSimulation.Analyzable.VariableValue[index] = value;
            }
        }

        [NonSerialized]
        private SimulationClock clock;

        private readonly ISimulation simulation;

        [NonSerialized]
        private IDataHistory dataHistory;


        /// <summary>
        /// Gets the data history for the simulation.
        /// </summary>
        /// <value>The data history.</value>
        public IDataHistory DataHistory
        {
            get
            {
                // Calls the default configuration helper when no history exists yet, then returns
                // the field as it stands. In this class the field is assigned only by
                // InitializeHistory.
                if (this.dataHistory == null)
                {
                    HistoryLoader.AddDefaultHistoryConfiguration(this.simulation);
                }

                return this.dataHistory;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether [do not increment the tick].
        /// </summary>
        /// <value><c>true</c> if [do not increment the tick]; otherwise, <c>false</c>.</value>
        public bool DoNotIncrementTick { get; set; }

        public void ActOnModelDeleted(IModelInstance modelInstance)
        {
            this.RemovePointsFromModel((IModelBase)modelInstance);
        }

        public void ActOnVariablesFavoriteStateChanged(IVariableInstance variableInstance, bool isFavorite)
        {
            // Takes a reference into the wrapper's variable, so the handlers below act on the
            // stored variable and not on a copy.
            ref Variable v = ref ((VariableWrapper)variableInstance).VariableRef;
            var mk = (ModelKernel)variableInstance.Owner;

            ActOnVariablesFavoriteStateChanged(ref v, mk, isFavorite);
        }

        public void ActOnVariablesFavoriteStateChanged(ref Variable variable, ModelKernel mk, bool isFavorite) 
        {

            // Ignored until history has been created and while not in Dynamic mode.
            if (this.dataHistory == null || this.simulation.CurrentSimulationMode != SimulationMode.Dynamics)
            {
                return;
            }

            // A variable that is no longer a favourite keeps its points while any trend still
            // plots them.
            if (!isFavorite && IsInTrend(ref variable, mk))
            {
                return;
            }

            int index = variable.Index;
            if (isFavorite)
            {
                AddPointToDataHistory(mk, index, ref variable);
            }
            else
            {
                RemovePointFromDataHistory(mk, ref variable);
            }
        }

        private IEnumerable<IPoint> GetPoints(ref Variable variable, ModelKernel mk)
        {
            var pointList = new List<IPoint>();
            string fullName = mk.GetSubmodelFullName();

            VariableData[] variableDataArray = variable.GetVariableDataArray();
            for (int i = 0; i < variableDataArray.Length; i++)
            {
                string pointName = !string.IsNullOrEmpty(fullName)
                    ? fullName + "." + VariableSvc.GetElementName(ref variable, mk, i)
                    : VariableSvc.GetElementName(ref variable, mk, i);
                // Points are matched by their full name, case-sensitively. Trend matching below
                // ignores case.
                IPoint point = DataHistory.Points.FirstOrDefault(v => v.ObjectName == pointName);

                if (point != null)
                {
                    pointList.Add(point);
                }
            }

            return pointList;
        }

        private bool IsInTrend(ref Variable variable, ModelKernel mk)
        {
            IEnumerable<IPoint> points = GetPoints(ref variable, mk);
            foreach (IPoint point in points)
            {
                foreach (Trend trend in this.simulation.MainFlowsheet.Trends)
                {
                    if (trend.TrendTimeSeriesCollection.Any(
                        a => a.Name.Equals(point.ObjectName, StringComparison.OrdinalIgnoreCase)))
                    {
                        //point is in trend
                        return true;
                    }
                }
            }

            return false;
        }

        public void InitializeHistory()
        {
            if (this.dataHistory == null)
            {
                // Created on first use. Later calls only push the current configurations into the
                // existing history.
                this.dataHistory = new NewDataHistory(this.simulation, this.simulation.HistoryConfigurations);
            }
            else
            {
                this.dataHistory.SetConfiguration(this.simulation.HistoryConfigurations);
            }
        }

        private void RemoveArrayElementPoints(IEnumerable<ArrayElementPoint> points)
        {
            foreach (ArrayElementPoint point in points)
            {
                this.dataHistory.RemovePoint(point.ObjectName);
            }
        }

        private static List<ArrayElementPoint> GetPointsForVectorVariable(IVariableInstance variableInstance)
        {
            var newPoints = new List<ArrayElementPoint>();
#pragma warning disable S3217 // "Explicit" conversions of "foreach" loops should not be used
            foreach (IVariableData @var in variableInstance.VariableDataList)
#pragma warning restore S3217 // "Explicit" conversions of "foreach" loops should not be used
            {
                if (@var.ComponentName != null)
                {
                    newPoints.Add(new ArrayElementPoint(variableInstance, @var.ComponentName));
                }
            }

            return newPoints;
        }

        /// <summary>
        /// Updates the specified history ID.
        /// </summary>
        /// <param name="historyId">The history ID.</param>
        /// <param name="propertyCollection">The property collection.</param>
        public void Update(long historyId, PropertyCollection propertyCollection)
        {
            IHistoryConfiguration config = simulation.HistoryConfigurations.FirstOrDefault(x => x.ObjectId == historyId);
            // An unknown history id is ignored.
            if (config == null) { return; }
            UpdateHistory(propertyCollection, config);
            // Re-applies the default history configuration after the change.
            HistoryLoader.AddDefaultHistoryConfiguration(this.simulation);
        }
        /// <summary>
        /// Updates the history.
        /// </summary>
        /// <param name="PropertyCollection">The property collection.</param>
        /// <param name="configuration">The configuration.</param>
        private void UpdateHistory(PropertyCollection PropertyCollection, IHistoryConfiguration configuration)
        {
            foreach (IConfig.NuGet.ASB.Entities.V1.Data.Property propertyCollection in PropertyCollection)
            {
                // Only Multiple and NumberOfPoints are applied, each validated as an integer
                // before use. Other property names are ignored.
                if (propertyCollection.Name == "Multiple")
                {
                    HistoryConfigurationRules.ValidateInteger(propertyCollection.Value, "Multiple");
                    Dictionary<string, int> durations = simulation.DurationInts();
                    configuration.UpdateMultiple(propertyCollection.Value.GetInteger(), durations);
                }
                if (propertyCollection.Name == "NumberOfPoints")
                {
                    HistoryConfigurationRules.ValidateInteger(propertyCollection.Value, "NumberOfPoints");
                    configuration.UpdatePoints(propertyCollection.Value.GetInteger());
                }
            }
        }

        /// <summary>
        /// Gets the collection of the history sampled data for the snapshot i.e. Collection of the data for each of the points along with the timestamp for these samples.
        /// </summary>
        /// <param name="snapShotId">The name of snapShot.</param>
        /// <returns>A <see cref="ISampleDataCollection"/>collection of sample data for each point  along with time for each sample of data for the points.</returns>
        /// <remarks>This method may return NULL. </remarks>
        public ISampleDataCollection GetSampleDataCollection(long snapShotId)
        {
            if (this.HistorySampleDataCollections.ContainsSnapshot(snapShotId))
            {
                return this.HistorySampleDataCollections.GetSampleDataCollection(snapShotId);
            }
            return null;
        }

        /// <summary>
        /// Adds the history data for given snapshot. This will include the list of the points (name) and the collection samples.
        /// Each sample is collection of the value for every of the points for the given time.
        /// </summary>
        /// <param name="snapShotName">Name of the Snapshot.</param>
        /// <param name="snapShotId">The Id of the Snapshot.</param>
        /// <param name="pointNames">The collection of point names.</param>
        /// <param name="samples">Collection of samples. Each sample is collection of the value for every of the points for the given time.</param>
        public void AddSampleDataCollection(string snapShotName, long snapShotId, List<string> pointNames,
            List<List<double>> samples)
        {
            this.HistorySampleDataCollections.AddSampleDataCollectionData(snapShotId, pointNames, samples);
        }

        /// <summary>
        /// The add time series point.
        /// </summary>
        /// <param name="timeSeries">The time series.</param>
        public void AddTimeSeriesPoint(TrendTimeSeries timeSeries)
        {
            ISimObject simObject =  PlotReferenceItemBase.GetReferenceObject(this.simulation, timeSeries.ReferencedObjectId);
            string subVarName = timeSeries.CachedReferenceName;
            if (simObject != null)
            {
                // verifies the time series reference is a variable
                if (simObject is IValueContainerInstance)
                {
                    // An id is looked up as a variable and then as a parameter. Both lookups run,
                    // and a match in either adds a point.
                    if (this.simulation.PrimaryKeyVariableDictionary.TryGetValue(
                        timeSeries.ReferencedObjectId,
                        out (ISimObject var, int index) varsResult))
                    {
                        var mk = (ModelKernel)varsResult.var;
                        ref Variable _var = ref mk.Variables.A[varsResult.index];
                        int tsIndex = 0;
                        // A bracketed element name is resolved to its array index. An unknown
                        // element name adds nothing.
                        if (StringUtilities.Contains(subVarName, '['))
                        {
                            string exprBWTbrackets = StringExtensions.GetExpressionBetweenBrackets(subVarName, "[", "]");
                            tsIndex = _var.GetArrayIndexBasedOnDisplayIndexName(exprBWTbrackets);
                            if (tsIndex == -1)
                            {
                                return;
                            }
                        }

                        this.AddPoint(ref _var, mk, varsResult.index, subVarName, (short)tsIndex);
                    }

                    if (this.simulation.PrimaryKeyParameterDictionary.TryGetValue(
                        timeSeries.ReferencedObjectId,
                        out IParameterInstance param))
                    {
                        var mk = (ModelKernel)param.Owner;

                        // Only scalar parameters can be trended, so array parameters are skipped.
                        if (!param.IsScalar)
                        {
                            return;
                        }

                        short tsIndex = 0;
                        this.AddPoint(subVarName, param, mk, tsIndex);
                    }
                }
            }
        }




        /// <summary>
        /// Acts the on snapshot taken.
        /// </summary>
        /// <param name="snapShotName">Name of the snap shot.</param>
        /// <param name="snapShotId">The Id of the Snapshot.</param>
        /// <param name="autoSnap">if set to <c>true</c> [auto snap].</param>
        /// <param name="includeHistory">if set to <c>true</c> [include history].</param>
        public void ActOnSnapshotTaken(string snapShotName, long snapShotId, bool autoSnap, bool includeHistory)
        {
            if (this.simulation.CurrentSimulationMode == SimulationMode.Dynamics)
            {
                // Automatic snapshots and snapshots whose names start with UndoRedo leave any
                // stored history for that id untouched.
                if (autoSnap || snapShotName.StartsWith("UndoRedo", StringComparison.Ordinal))
                {
                    return;
                }

                if (includeHistory)
                {
                    this.HistorySampleDataCollections.ActOnHistory(snapShotId, this.DataHistory);
                }
                else
                {
                    // Without includeHistory, history is kept only while the last-run scenario is
                    // still running. Otherwise any history stored under this id is dropped.
                    if (this.simulation.LastRunScenario != null)
                    {
                        Scenario ls = this.simulation.Scenarios.FirstOrDefault(s => s.Name == this.simulation.LastRunScenario);

                        if (ls != null && ls.RunState == ScenarioRunState.Running)
                        {
                            this.HistorySampleDataCollections.ActOnHistory(snapShotId, this.DataHistory);
                        }
                        else
                        {
                            this.HistorySampleDataCollections.RemoveHistory(snapShotId);
                        }
                    }
                    else
                    {
                        this.HistorySampleDataCollections.RemoveHistory(snapShotId);
                    }
                }
            }
            else
            {
                // Outside Dynamic mode, snapshots never keep history.
                this.HistorySampleDataCollections.RemoveHistory(snapShotId);
            }
        }

        /// <summary>
        /// Acts the on snapshot reverted.
        /// </summary>
        /// <param name="snapShotId">The Id of the Snapshot.</param>
        public void ActOnSnapshotReverted(long snapShotId)
        {
            if (this.simulation.CurrentSimulationMode != SimulationMode.Dynamics)
            {
                return;
            }

            ISampleDataCollection sampleDataCollection = this.GetSampleDataCollection(snapShotId);
            // A missing or empty snapshot history just rebuilds the point list, with no samples.
            if (sampleDataCollection == null)
            {
                this.RefreshHistory();
            }
            else if (sampleDataCollection.GetSampleData().Count == 0)
            {
                this.RefreshHistory();
            }
            else
            {
                this.LoadHistoryFromSnapshot(sampleDataCollection);
            }
        }

        /// <summary>
        /// Acts on a change of the dynamics speed.
        /// </summary>
        public void ActOnDynamicsSpeedChanged(bool isFastRun)
        {
            // Acts only when switching to fast time while the clock runs. It cancels the current
            // real-time wait, so the next step starts at once.
            if (!this.ClockRunning || !isFastRun)
            {
                return;
            }

            this.clock.CancelCurrentDynamicsWait();         
        }

        /// <summary>
        /// The request pause.
        /// </summary>
        public void RequestPause()
        {
            if (this.simulation.IsDynamicsRunning)
            {
                // Cleared on pause, so the next start does not skip a tick it did not need to
                // skip.
                this.simulation.SimulationDynamic.DoNotIncrementTick = false;
                this.simulation.CurrentDynamicsMode = DynamicsMode.DynamicsRunning;
                this.WaitForDynamicsToPause();
            }
        }

        /// <summary>
        /// The request start.
        /// </summary>
        /// <param name="mode">The mode.</param>
        public void RequestStart(DynamicsMode mode)
        {
            if (mode == DynamicsMode.DynamicsStarted)
            {
                // A run starting at time zero advances on its first tick. A resumed run skips one
                // tick, so the current state is not stepped twice.
                if (!this.simulation.Time.Value.IsCloseTo(0.0))
                {
                    this.simulation.SimulationDynamic.DoNotIncrementTick = true;
                }

                this.simulation.CurrentDynamicsMode = DynamicsMode.DynamicsStarted;
                this.simulation.NotifySimulationUndoRedoUpdates();
            }
            
        }

        /// <summary>
        /// The wait for dynamics to pause.
        /// </summary>
        public void WaitForDynamicsToPause()
        {
            // Polls every 100 ms until the clock stops. Monitor.Wait releases and reacquires the
            // lock on the simulation object, so the caller must already hold that lock or the call
            // throws.
            while (this.simulation.SimulationDynamic.ClockRunning)
            {
                Monitor.Wait(this.simulation, 100);
            }
        }

        /// <summary>
        /// The act on snapshot reverted.
        /// </summary>
        /// <param name="snapShotId">The snap shot id.</param>
        /// <param name="loadHistory">The load history.</param>
        public void ActOnSnapshotReverted(long snapShotId, bool loadHistory)
        {
            // When history is not loaded, only Dynamic mode rebuilds the point list. Other modes
            // do nothing.
            if (loadHistory)
            {
                this.ActOnSnapshotReverted(snapShotId);
            }
            else
            {
                if (this.simulation.CurrentSimulationMode == SimulationMode.Dynamics)
                {
                    this.RefreshHistory();
                }
            }
        }

        private void LoadHistoryFromSnapshot(ISampleDataCollection sampleDataCollection)
        {
            try
            {
                // Order matters: clear first, then recreate points for favourites and trends, then
                // load samples against those point names. Any exception is only logged, which can
                // leave history partly rebuilt.
                this.dataHistory.Clear();
                this.AddPointsForFavoriteVariablesInSimulation();
                this.AddPointsFromTrend();
                this.SamplePoints(sampleDataCollection);
            }
            catch (Exception ex)
            {
                LogUtilities.WriteLine(ex);
            }
        }

        /// <summary>
        /// Refreshes the history.
        /// </summary>
        public void RefreshHistory()
        {
            if (this.dataHistory != null)
            {
                this.dataHistory.Clear();
                this.AddPointsForFavoriteVariablesInSimulation();
                this.AddPointsFromTrend();
            }
        }

        private void SamplePoints(ISampleDataCollection sampleDataCollection)
        {
            List<string> pointNames = sampleDataCollection.PointNames.ToList();
            List<List<double>> samples = sampleDataCollection.GetSampleData();
            // The first value of every sample row is its timestamp.
            List<double> timeStamps = samples.Select(s => s[0]).ToList();

            // The same snapshot data is loaded into all three data sets, so each view restarts
            // from the snapshot's history.
            this.dataHistory.SampleFromDataSet(DataSetType.Latest, timeStamps, samples, pointNames);
            this.dataHistory.SampleFromDataSet(DataSetType.LastResetPoint, timeStamps, samples, pointNames);
            this.dataHistory.SampleFromDataSet(DataSetType.AutoprintLog, timeStamps, samples, pointNames);
        }

        /// <summary>
        /// Add points. - This can be extended to add other types of object
        /// </summary>
        /// <param name="model">The model.</param>
        public void AddPointsFromModel(IModelBase model)
        {
            // Favourite points are added only in Dynamic mode and only under the OnlyIfInTrend
            // snapshot option. The walk recurses through every submodel and port.
            if (this.simulation.CurrentSimulationMode == SimulationMode.Dynamics && this.simulation.HistoryConfigurations.HistorySnapshotVariablesOption == HistorySnapshotVariablesOption.OnlyIfInTrend)
            {
                this.AddPointsForFavoriteVariables(model);

                this.AddPointsFromModel(model.GetAllModels());
                this.AddPointsFromModel(model.GetPorts());
            }
        }

        /// <summary>
        /// The add points for favorite variables in simulation.
        /// </summary>
        public void AddPointsForFavoriteVariablesInSimulation()
        {
            this.AddPointsFromModel(this.simulation.MainFlowsheet);
        }

        /// <summary>
        /// The add favorite points.
        /// </summary>
        /// <param name="m">The m.</param>
        private void AddPointToDataHistory(ModelKernel m, int variableIndex, ref Variable variable)
        {
            string fullName = m.GetSubmodelFullName();
            VariableData[] variableDataArray = variable.GetVariableDataArray();
            for (int i = 0; i < variableDataArray.Length; i++)
            {
                string pointName = !string.IsNullOrEmpty(fullName)
                    ? fullName + "." + VariableSvc.GetElementName(ref variable, m, i)
                    : VariableSvc.GetElementName(ref variable, m, i);
                this.AddPoint(ref variable, m, variableIndex, pointName, (short)i);
            }
        }

        /// <summary>
        /// Remove points from model.
        /// </summary>
        /// <param name="m">The m.</param>
        /// <param name="variable">The variable.</param>
        private void RemovePointFromDataHistory(ModelKernel m, ref Variable variable)
        {
            string fullName = m.GetSubmodelFullName();
            VariableData[] variableDataArray = variable.GetVariableDataArray();
            for (int i = 0; i < variableDataArray.Length; i++)
            {
                string pointName = !string.IsNullOrEmpty(fullName)
                    ? fullName + "." + VariableSvc.GetElementName(ref variable, m, i)
                    : VariableSvc.GetElementName(ref variable, m, i);
                this.DataHistory.RemovePoint(pointName);
            }
        }
        private long GetUniqueId(ref Variable variable, short elementIndex)
        {
            long uniqueId = -1;
            if (variable.State != null)
            {
                //loop through all connected variables and find the first unique id
                foreach (long vId in variable.State.ConnectedVariableGroup)
                {
                    // Connected variables share one history point. The first id found in the group
                    // is reused, and the mapping for this variable and element is cached. -1 means
                    // no point exists yet.
                    uniqueId = this.DataHistory.GetUniqueId(vId, elementIndex);
                    if (uniqueId != -1)
                    {
                        Tuple<long, short> tuple = Tuple.Create(variable.ObjectId, elementIndex);
                        this.DataHistory.CachedConnectedVariableUniqueIdMap.TryAdd(tuple, uniqueId);
                        break;
                    }
                }
            }
            else
            {
                uniqueId = this.DataHistory.GetUniqueId(variable.ObjectId, elementIndex);
            }

            return uniqueId;
        }

        private void AddPoint(ref Variable variable, ModelKernel mk, int variableIndex, string name, short elementIndex)
        {
            long uniqueId = GetUniqueId(ref variable, elementIndex);

            // A new point is created only when none exists for this variable or its connected
            // group, so repeated calls add no duplicates. Its id comes from the simulation's
            // object counter.
            if (uniqueId == -1)
            {
                uniqueId = this.simulation.GetNextObjectCount();
                this.DataHistory.AddPoint(new NewPoint(mk, variableIndex, elementIndex, name, variable.ObjectId, uniqueId));
            }
        }

        /// <summary>
        /// The add point (only used for time series points).
        /// </summary>
        /// <param name="varName">The var name.</param>
        /// <param name="param">The param.</param>
        /// <param name="m">The m.</param>
        /// <param name="index">The index.</param>
        private void AddPoint(string varName, IParameterInstance param, ModelKernel m, int index)
        {
            var _param = (ISimObject)param;
            long uniqueId = this.DataHistory.GetUniqueId(_param.ObjectId, (short)index);
            // A parameter point is added only when none exists for it yet. The variable index of
            // -1 marks it as a parameter point.
            if (uniqueId == -1)
            {
                //we don't want to add duplicated points
                uniqueId = this.simulation.GetNextObjectCount();
                this.DataHistory.AddPoint(new NewPoint(m, -1, (short)index, varName, _param.ObjectId, uniqueId, param));
            }
        }

        /// <summary>
        /// Adds the variables for model with favorite flag on to the points.
        /// </summary>
        /// <param name="model">The m.</param>
        private void AddPointsForFavoriteVariables(IModelBase model)
        {
            var m = ModelExtensionHelper.GetModelKernel(model);
            for (int i = 0; i < m.VariableCount; i++)
            {
                ref Variable variable = ref m.Variables.A[i];

                // Also, if the variable is an ArrayVariable but has zero array elements defined, we can't add it to the history list 
                // this is because defining the array elements is delayed compared to construction time
                if (variable.IsFavorite && !variable.IsArrayVariableWithNoElements)
                {
                    AddPointToDataHistory(m, i, ref variable);
                }
            }
        }

        /// <summary>
        /// The add points.
        /// </summary>
        /// <param name="models">The models.</param>
        private void AddPointsFromModel(IEnumerable<IModelBase> models)
        {
            foreach (IModelBase model in models)
            {
                this.AddPointsFromModel(model);
            }
        }

        /// <summary>
        /// Remove points from mode.
        /// </summary>
        /// <param name="model">The model.</param>
        private void RemovePointsFromModel(IModelBase model)
        {
            this.RemovePointsForFavoriteVariables(model);
            this.RemovePointsFromModel(model.GetModels());
            this.RemovePointsFromModel(model.GetPorts());
        }

        /// <summary>
        /// Removes the history points for variables with favorite flag on.
        /// </summary>
        /// <param name="model">The model.</param>
        private void RemovePointsForFavoriteVariables(IModelBase model)
        {
            var m = ModelExtensionHelper.GetModelKernel(model);
            for (int i = 0; i < m.VariableCount; i++)
            {
                ref Variable variable = ref m.Variables.A[i];
                // Also, if the variable is an ArrayVariable but has zero array elements defined, we can't remove it from the history list 
                // this is because defining the array elements is delayed compared to construction time
                if (variable.IsFavorite && !variable.IsArrayVariableWithNoElements)
                {
                    RemovePointFromDataHistory(m, ref variable);
                }
            }
        }

        /// <summary>
        /// The remove points from.
        /// </summary>
        /// <param name="models">The models.</param>
        private void RemovePointsFromModel(IEnumerable<IModelBase> models)
        {
            foreach (IModelBase model in models)
            {
                this.RemovePointsFromModel(model);
            }
        }

        public void ActOnSimulationModeChanged()
        {
            // History is rebuilt from scratch on every mode change, which discards collected
            // samples.
            this.DataHistory.Clear();
            this.AddPointsForFavoriteVariablesInSimulation();
            this.AddPointsFromTrend();
        }

        public void AddPointsFromTrend()
        {
            foreach (Trend trend in this.simulation.MainFlowsheet.Trends)
            {
                foreach (TrendTimeSeries timeSeries in trend.TrendTimeSeriesCollection)
                {
                    this.AddTimeSeriesPoint(timeSeries);
                }
            }
        }

        public void ActOnSimObjectStaleStateChanged(ISimObject simObject, string arrayElementName)
        {
            foreach (Trend trend in this.simulation.MainFlowsheet.Trends)
            {
                // The trend series name is built as Owner.Name, or Owner.Name[element] for an
                // array element, and must match the form trends use.
                string name = string.IsNullOrEmpty(arrayElementName) ? (simObject.Owner.Name + "." + simObject.Name) : (simObject.Owner.Name + "." + simObject.Name + "[" + arrayElementName + "]");
                TrendTimeSeries tsPoint = (TrendTimeSeries)trend.FindPointSeries(name);
                if (tsPoint != null)
                {
                    this.AddTimeSeriesPoint(tsPoint);
                }
            }
        }
        [MustUseReturnValue]
        public Task<Saved> ActOnSwitchingFromDynamicMode()
        {
            Task<Saved> saver = Task.FromResult(Saved.No);
            // Switching out of Dynamic Mode, Stop the clock to make sure the clock is not ticking when switching
            if (this.simulation.CurrentDynamicsMode == DynamicsMode.DynamicsStarted)
            {
                this.simulation.CurrentDynamicsMode = DynamicsMode.DynamicsRunning;
                saver = this.ClockStop();
            }

            return saver;
        }
        [MustUseReturnValue]
        internal Task<Saved> OnRunFor(double span, Func<bool> isPaused)
        {
            if (this.simulation.CurrentSimulationMode != SimulationMode.Dynamics)
            {
                return Task.FromResult(Saved.No);
            }

            this.InitializeDynamicRun();

            var saver = this.RunDynamicsFor(span, isPaused);

            // The mode returns to running whether the span completed or the loop broke early.
            this.simulation.CurrentDynamicsMode = DynamicsMode.DynamicsRunning;

            return saver;
        }

        private void InitializeDynamicRun()
        {
            int nPulls = 0;
            // Polls every 200 ms, up to 10 times (about 2 s at most), until the reset pulled
            // revision catches up with the time series reset revision. After that it proceeds
            // whether or not they match.
            while (this.simulation.ResetPulledRevision != this.simulation.TimeSeriesResetRevision && nPulls < 10)
            {
                Thread.Sleep(200);
                nPulls++;
            }

            // When the revisions already matched, waits one extra 200 ms anyway.
            if (nPulls == 0) //never triggered a time series data pull
            {
                Thread.Sleep(200); //just to grab some extra...
            }

            // StepCount restarts at zero, so the first steps of this run may overwrite the return
            // value changed flag.
            this.simulation.StepCount = 0;
            this.simulation.ForceMode(DynamicsMode.DynamicsStarted);

            this.simulation.Revision++;
            SampleInitialStateData();
        }

        [MustUseReturnValue]
        public Task<Saved> RunDynamicsFor(double span, Func<bool> isPaused)
        {
            double elapsed = 0;
            // The time step is read once, so a change made during this run does not take effect
            // until the next run. RunATimestep re-reads it on every step instead.
            double value = this.simulation.TimeStep;
            Task<Saved> saver = Task.FromResult(Saved.No);
            // The tolerance absorbs floating-point drift in the summed steps. For example, a span
            // of 1.0 with steps of 0.1 sums to 0.9999999999999999 after ten steps. The difference
            // of about 1e-16 is below 1e-6, so no eleventh step is taken. Because whole steps are
            // taken, the last one can overshoot the span when it is not a multiple of the step.
            while (span - elapsed > Epsilon)
            {
                // check for paused/resume or mode change, which will cancel this run
                if (isPaused() || this.simulation.CurrentDynamicsMode != DynamicsMode.DynamicsStarted)
                {
                    break;
                }

                double nxtValue = this.simulation.Time.Value + value;
                elapsed += value;
                // Each step's save task is chained, so the returned task covers every save
                // triggered during the run.
                saver = saver.With(this.UpdateClock(nxtValue));
                this.TickCount += 1;
                Thread.Yield();
            }

            return saver;
        }
        [MustUseReturnValue]
        internal Task<Saved> OnRunUntil(double until, IScenarioCondition scenarioCondition, Func<bool> isPaused)
        {
            Task<Saved> result = Task.FromResult(Saved.No);
            if (this.simulation.CurrentSimulationMode != SimulationMode.Dynamics)
            {
                return result;
            }

            this.InitializeDynamicRun();

            result = this.RunDynamicsUntil(until, scenarioCondition, isPaused);
            // The mode returns to running however the loop ended.
            this.simulation.CurrentDynamicsMode = DynamicsMode.DynamicsRunning;

            return result;
        }

        [MustUseReturnValue]
        private Task<Saved> RunDynamicsUntil(double until, IScenarioCondition scenarioCondition, Func<bool> isPaused)
        {
            Task<Saved> result = Task.FromResult(Saved.No);
            if (scenarioCondition != null)
            {
                // The condition is evaluated before each step, so a condition already true takes
                // no step at all. This loop has no time limit; it ends only when the condition
                // holds, the run is paused, or the mode changes.
                while (!scenarioCondition.Function(scenarioCondition.VariablesMap))
                {
                    bool breaking = this.RunATimestep(isPaused, ref result);
                    if (breaking)
                    {
                        break;
                    }
                }
            }
            else
            {
                // Stops once time is within Epsilon of the target. The last step may overshoot the
                // target by up to one time step.
                while (until - this.simulation.Time.Value > Epsilon)
                {
                    bool breaking = this.RunATimestep(isPaused, ref result);
                    if (breaking)
                    {
                        break;
                    }
                }
            }

            return result;
        }

        private bool RunATimestep(Func<bool> isPaused, ref Task<Saved> result)
        {
            // check for paused/resume or mode change, which will cancel this run
            if (isPaused() || this.simulation.CurrentDynamicsMode != DynamicsMode.DynamicsStarted)
            {
                // Returning true tells the caller to leave its loop; no step was taken.
                return true;
            }

            double dtValue = this.simulation.TimeStep;
            double nxtValue = this.simulation.Time.Value + dtValue;
            result = result.With(this.UpdateClock(nxtValue));
            TickCount += 1;
            Thread.Yield();
            return false;
        }
    }
}
