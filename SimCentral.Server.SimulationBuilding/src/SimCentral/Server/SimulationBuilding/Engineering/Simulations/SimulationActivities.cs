/*
 * Keeps per-simulation counts of nested compile and solve activities and turns them into
 * cancellation tokens, status snapshots and a test completion signal. Callers report entry and
 * exit through SetSimulationActivities with +1 or -1. Under activitiesLock, HandleIncrement moves
 * each count, creates a token source when a count rises from 0 to 1 and drops it when the count
 * returns to 0. Every such call also bumps simulation.Revision, which GetSimulationActivities
 * compares with the revision it last read to decide whether to rebuild its snapshot.
 * SimulationActivitiesHelper attaches one instance per simulation as an extension on first
 * request.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    using System.Threading;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.Shared;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;

    public class SimulationActivities : ISimulationActivities
    {
        private readonly ISimulation simulation;
        /// <summary>
        /// Open compile activities: +1 on entry, -1 on exit; after each SetSimulationActivities
        /// call a negative value is reset to 0.
        /// </summary>
        private int compilerNesting;
        private int solverNesting;
        /// <summary>
        /// Diagnostic timing blocks, opened only while diagnostic flags are on and the matching
        /// token exists, and disposed once that token is cleared.
        /// </summary>
        private IDisposable compilingMeasurement;
        private IDisposable solvingMeasurement;
        private int lastReadSimRevision;
        
        /// <summary>
        /// Incremented on every SetSimulationActivities call, even one with no increments, and once
        /// when the helper creates an instance.
        /// </summary>
        public int Heartbeat { get; set; }
        public int TotalNotifications { get; set; }

        private object simulationActivities = new Dictionary<string, object>();
        private readonly object activitiesLock = new object();
        /// <summary>
        /// Completed and replaced each time a reported change leaves both counts at zero; see
        /// NextSolveCompletionForTest.
        /// </summary>
        private TaskCompletionSource<bool> nextSolveForTest = new TaskCompletionSource<bool>();

        public SimulationActivities(ISimulation simulation)
        {
            this.simulation = simulation;
        }

        public IReadOnlyDictionary<string, object> GetSimulationActivities()
        {
            lock (activitiesLock)         // keep counters and revision consistent with the writer
            {
                // Example: revision 7 was last read; SetSimulationActivities(solverIncrement: 1)
                // raises it to 8, so this read rebuilds the snapshot with Solving = 0.5 and
                // records 8.
                if (lastReadSimRevision != simulation.Revision)
                {
                    simulationActivities = new Dictionary<string, object>
                    {
                        ["Compiling"] = compilerNesting > 0 ? 0.5  /* anything over 0 indicates sim compile in progress */ : 0,
                        ["Solving"] = solverNesting > 0 ? 0.5 /* anything over 0 indicates sim solve in progress */ : 0,
                        ["Revision"] = simulation.Revision
                    };

                    lastReadSimRevision = simulation.Revision;
                }

                return (dynamic)simulationActivities;
            }
        }

        /// <summary>
        /// Determine if simulation is compiling or solving
        /// </summary>
        /// <returns></returns>
        public bool IsCompilingOrSolving()
        {
            lock (activitiesLock)         // prevent an intermediate active state on another thread
            {
                if (compilerNesting > 0 || solverNesting > 0)
                {
                    return true;
                }
                
                // Negative counts are only reported here; ReportNestingProblem is what resets
                // them.
                if (compilerNesting < 0 || solverNesting < 0)
                {
                    LogicWarning(StringUtilities.FormatWith("IsCompilingOrSolving - nesting error: {0}", FormatNesting()));
                }

                // With both counts at zero the solve lock should be free; holding it is warned
                // about, but the result stays false.
                if (IsSolveLockEntered())
                {
                    LogicWarning("IsCompilingOrSolving - locked when nesting = 0");
                }

                return false;
            }
        }

        /// <summary>
        /// Tells whether any thread holds the analyze/solve lock: true if the current thread does,
        /// otherwise probes by trying to take it without waiting and releasing it at once.
        /// </summary>
        private bool IsSolveLockEntered()
        {
            if (simulation?.SimulationLock?.AnalyzeSolveLock == null)
            {
                return false;
            }

            // Checked first because Monitor is reentrant: for the owning thread TryEnter would
            // succeed and the probe would wrongly report the lock as free.
            if (Monitor.IsEntered(simulation.SimulationLock.AnalyzeSolveLock))
            {
                return true;
            }

            bool lockTaken = false;

            try
            {
                lockTaken = Monitor.TryEnter(simulation.SimulationLock.AnalyzeSolveLock, 0);
            }
            finally
            {
                if (lockTaken)
                {
                    Monitor.Exit(simulation.SimulationLock.AnalyzeSolveLock);
                }
            }

            return !lockTaken;
        }

        /// <summary>
        /// Each increment should be +1 (enter) or -1 (exit); a null increment leaves that count
        /// alone, and both may be given in one call.
        /// </summary>
        public void SetSimulationActivities([CanBeNull] int? compilingIncrement = null, [CanBeNull] int? solverIncrement = null)
        {
            lock (activitiesLock)         // prevent an intermediate active state on another thread
            {
                Heartbeat++;

                if (compilingIncrement.HasValue)
                {
                    (compilerNesting, CompilingActivityToken, _) = HandleIncrement(CompilingActivityToken, compilerNesting, compilingIncrement.Value);

                    if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
                    {
                        if (CompilingActivityToken == null && compilingMeasurement != null)
                        {
                            compilingMeasurement?.Dispose();
                            compilingMeasurement = null;
                        }
                        if (CompilingActivityToken != null && compilingMeasurement == null)
                        {
                            compilingMeasurement = LogUtilities.DiagSolver.Measure.Block(null, "⚙️SimulationActivity.Compiling");
                        }
                    }
                }

                if (solverIncrement.HasValue)
                {
                    (solverNesting, SolvingActivityToken, _) = HandleIncrement(SolvingActivityToken, solverNesting, solverIncrement.Value);

                    if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
                    {
                        if (SolvingActivityToken == null && solvingMeasurement != null)
                        {
                            solvingMeasurement?.Dispose();
                            solvingMeasurement = null;
                        }
                        if (SolvingActivityToken != null && solvingMeasurement == null)
                        {
                            solvingMeasurement = LogUtilities.DiagSolver.Measure.Block(null, "🍕SimulationActivity.Solving");
                        }
                    }
                }

                LogErrorOnSolverNesting();

                // Example: compile 0, solve 1, call with solverIncrement -1: solve becomes 0, both
                // are zero and the test task completes. A -1 with solve already at 0 gives -1
                // here, so there is no completion, and the count is reset afterwards.
                if ((compilingIncrement.HasValue || solverIncrement.HasValue) && compilerNesting == 0 && solverNesting == 0) // this means one was 1 and other was 0 before, so it was a finish
                {
                    nextSolveForTest?.SetResult(true);
                    // A fresh source makes later awaits of NextSolveCompletionForTest wait for the
                    // next finish.
                    nextSolveForTest = new TaskCompletionSource<bool>();
                }

                simulation.Revision++;
                ReportNestingProblem();
            }
        }
        
        private void LogErrorOnSolverNesting()
        {
            // Warns when no solve is counted yet the solve lock is held, adding the member, file
            // and line carried by the lock object to help locate the holder.
            if (solverNesting == 0 && IsSolveLockEntered())
            {
                string formatted = string.Empty;

                var analyzeSolvLock = simulation.SimulationLock.AnalyzeSolveLock;

                if (analyzeSolvLock != null)
                {
                    formatted = StringUtilities.FormatWith("  @{0}: {1}:{2}",
                        analyzeSolvLock.MemberName ?? string.Empty,
                        analyzeSolvLock.FilePath ?? string.Empty,
                        analyzeSolvLock.LineNumber);
                }

                LogicWarning("Solver lock still active even though solver is inactive." + formatted);
            }
        }

        /// <summary>
        /// Resets negative counts to 0 after the completion check has already run, so an unbalanced
        /// exit neither stays negative nor completes the test task.
        /// </summary>
        private void ReportNestingProblem()
        {
            if (compilerNesting < 0)
            {
                compilerNesting = 0;
                LogUtilities.LogDebug("SetSimulationActivities - compiler nesting error: {0}", compilerNesting);
            }

            if (solverNesting < 0)
            {
                solverNesting = 0;
                LogUtilities.LogDebug("SetSimulationActivities - solver nesting error: {0}", solverNesting);

                if (IsSolveLockEntered() && SolvingActivityToken == null)
                {
                    LogUtilities.LogDebug("SimulationActivities - SolvingActivityToken == null - IsSolveLockEntered");
                }
            }
        }

        /// <summary>
        /// Applies one increment and returns the new count, the updated token and an Entered/Exited
        /// label that callers discard. Example: count 1 with +1 gives 2 and keeps the token; count
        /// 1 with -1 gives 0 and clears it.
        /// </summary>
        private (int, ICancellationTokenSource, string) HandleIncrement(ICancellationTokenSource activityToken, int nesting, int increment)
        {
            // Other values are still added: +2 from 0 gives 2, which skips the count == 1 check,
            // so no token is created.
            if (increment != 1 && increment != -1)
            {
                LogicWarning("Invalid increment value");
            }

            TotalNotifications++;
            nesting += increment;           // + compiler or - compiler
            string compSolveEntryExit = string.Empty;
            
            if (nesting == 1 && increment == 1)
            {
                // enter activity
                if (activityToken != null)
                {
                    LogicWarning("Activity already entered");
                }

                compSolveEntryExit = "Entered";
                // Replaces any existing token with a new source built from the simulation.
                activityToken = new ScCancellationTokenSource(simulation);
            }

            if (nesting == 0)
            {
                // exit activity
                if (activityToken == null)
                {
                    LogicWarning("Activity already exited");
                }

                compSolveEntryExit = "Exited";
                activityToken = null;
            }

            return (nesting, activityToken, compSolveEntryExit);
        }

        private static void LogicWarning(string msg)
        {
            LogUtilities.LogWarning(msg);
        }

        public Task NextSolveCompletionForTest => nextSolveForTest.Task;

        /// <summary>
        /// Null while no activity of that kind is open; SetSimulationActivities sets and clears
        /// them through HandleIncrement.
        /// </summary>
        public ICancellationTokenSource CompilingActivityToken { get; set; }
        public ICancellationTokenSource SolvingActivityToken { get; set; }

        /// <summary>
        /// Cancel the compiling and/or solving activities.
        /// </summary>
        public void Cancel()
        {
            CompilingActivityToken?.Cancel();
            SolvingActivityToken?.Cancel();
        }

        /// <summary>
        /// Also reports cancellation once the simulation is closing, even with no activity open.
        /// </summary>
        public bool IsCancellationRequested => 
            simulation?.IsClosing == true || CompilingActivityToken?.IsCancellationRequested == true || SolvingActivityToken?.IsCancellationRequested == true;

        private string FormatNesting(int? cnOverride = null, int? snOverride = null) => StringUtilities.FormatWith("{0}|{1}",
            cnOverride ?? compilerNesting,
            snOverride ?? solverNesting);
    }

    /// <summary>
    /// Lazily creates and attaches one SimulationActivities per simulation; a new instance starts
    /// with Heartbeat 1.
    /// </summary>
    public static class SimulationActivitiesHelper
    {
        public static ISimulationActivities SimulationActivities(this ISimulation _this)
        {
            var simActivities = _this.GetExtension<ISimulationActivities>();
            if (simActivities == null)
            {
                simActivities = new SimulationActivities(_this);
                simActivities.Heartbeat++;
                _this.AddExtension(simActivities);
            }

            return simActivities;
        }
    }
}
