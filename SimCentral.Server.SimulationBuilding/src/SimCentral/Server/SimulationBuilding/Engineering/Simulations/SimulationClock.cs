/*
 * Drives a simulation's dynamics on its own thread until stopped or paused. Start sets running
 * and, if no loop thread exists, starts one that repeatedly calls OnTimerEventRunDynamics with the
 * current wait token and counts ticks. The loop ends once running is cleared or the thread field
 * no longer points at it. Stop clears both and returns the save task from OnTimerStop, Pause
 * clears running and cancels the current wait, and SingleStep runs one step on a temporary thread
 * and waits for it. threadOperation guards changes to running and thread, and
 * cancellationTokenOperation guards replacing the token source.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using JetBrains.Annotations;

using SimCentral.Server.SimulationBuilding.Interfaces;

using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Tasks;
using static Ixvoto.Utilities.Logging.Stopwatches;
using Index = Ixvoto.Utilities.Logging.Stopwatches.Index;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public sealed class SimulationClock : IDisposable
    {
        #region Private Members

        private readonly ISimulation simulation;
        /// <summary>
        /// Identifies the live loop: a loop thread keeps running only while this field still refers
        /// to it.
        /// </summary>
        private volatile Thread thread;
        private volatile bool running;
        private readonly object cancellationTokenOperation = new object();
        private readonly object threadOperation = new object();
        /// <summary>
        /// Source of the token passed to each dynamics tick; CancelCurrentDynamicsWait swaps in a
        /// new one.
        /// </summary>
        private CancellationTokenSource waitCancellationTokenSource;

        #endregion

        internal SimulationClock(ISimulation simulation)
        {
            this.simulation = simulation;
            TickCount = 0;
            waitCancellationTokenSource = new CancellationTokenSource();
        }

        #region Public Methods

        public bool Running => running;

        /// <summary>
        /// A token read before a cancel stays cancelled; read this again afterwards to get the
        /// replacement.
        /// </summary>
        public CancellationToken CurrentCancellationToken
        {
            get
            {
                lock (cancellationTokenOperation)
                {
                    return waitCancellationTokenSource.Token;
                }
            }
        }

        public int TickCount { get; set; }

        /// <summary>
        /// If a loop thread already exists, only running is set; a loop that is just leaving
        /// restarts itself at the end of ActionRunDynamics.
        /// </summary>
        public void Start()
        {
            lock (threadOperation)
            {
                running = true;

                if (thread == null)
                {
                    thread = new Thread(ActionRunDynamics)
                    {
                        Name = "Sim Clock"
                    };

                    thread.Start();
                }
            }
        }

        /// <summary>
        /// Runs only when no loop thread exists, and blocks the caller until the single step
        /// finishes.
        /// </summary>
        public void SingleStep()
        {
            if (thread == null)
            {
                thread = new Thread(ActionSingleStep)
                {
                    Name = "Sim Clock - Single Step"
                };

                thread.Start();
                thread.Join();
                thread = null;
            }
        }

        /// <summary>
        /// Does not wait for the loop, which leaves at its next check. OnTimerStop runs only if a
        /// loop thread was registered; otherwise the already completed default task is returned.
        /// </summary>
        [MustUseReturnValue]
        public Task<Saved> Stop()
        {
            var result = Task.FromResult(default(Saved));
            var stopped = false;
            lock (threadOperation)
            {
                running = false;
                if (thread != null)
                {
                    thread = null;
                    stopped = true;
                }
            }

            if (stopped)
            {
                result = result.With(simulation.SimulationDynamic.OnTimerStop());
            }

            return result;
        }

        /// <summary>
        /// Leaves the thread field set; the loop leaves after its current tick, and because running
        /// is false it clears the field without restarting.
        /// </summary>
        public void Pause()
        {
            running = false;
            
            CancelCurrentDynamicsWait();
        }

        #endregion

        #region Private Methods

        private void ActionRunDynamics()
        {
            var startTime = simulation.Time.Value;
            var saveTask = Task.FromResult(default(Saved));

            ResetPerformanceCalculations();

            try
            {
                using (LogUtilities.DiagSolver.RunStopwatch(StopTimerIndex.AllDynamicResultsProcessed))
                {
                    simulation.SimulationDynamic.SampleInitialStateData();

                    // Checked each tick; after Stop the second test fails, and after Pause the
                    // first.
                    while (running && thread == Thread.CurrentThread)
                    {
                        // The token field is read on each tick, so after a cancel the next tick
                        // gets the fresh token.
                        saveTask = saveTask.With(simulation.SimulationDynamic.OnTimerEventRunDynamics(waitCancellationTokenSource.Token));
                        TickCount++;

                        // Fast time runs ticks back to back; otherwise the thread yields between
                        // them.
                        if (!simulation.IsFastTime)
                        {
                            Thread.Yield();
                        }
                    }
                }
            }
            catch (ThreadAbortException ex)
            {
                LogUtilities.WriteLine(ex.ToString());
            }
            catch (Exception exc)
            {
                LogUtilities.WriteLine(exc.ToString());
                // Only the registered thread clears running, so a failing old loop cannot stop a
                // newer one.
                lock (threadOperation)
                {
                    if (thread == Thread.CurrentThread)
                    {
                        running = false;
                    }
                }
            }

            // Runs after every exit from the loop, including after an exception.
            WritePerformanceReport(startTime, simulation.Time.Value, simulation.IsFastTime);

            lock (threadOperation)
            {
                if (thread == Thread.CurrentThread)
                {
                    thread = null;
                    // A Start that arrived after the loop left its while still saw this thread, so
                    // the loop is started again here.
                    if (running)
                    {
                        Start();
                    }
                }
            }
        }

        private static void WritePerformanceReport(double startTime, double endTime, bool isFastTime)
        {
            var headerReport = MeasureSolverReport.DynamicHeaderReport(startTime, endTime, isFastTime);
            if (headerReport.Length > 0)
            {
                LogUtilities.WriteLine(headerReport);
                LogUtilities.WriteLine(MeasureSolverReport.GenericPerformanceReport());
                LogUtilities.WriteLine(PerfHistogram.Report());
            }
        }

        /// <summary>
        /// Clears the histogram and solver timers when diagnostics are on, so the report covers
        /// only this run.
        /// </summary>
        private static void ResetPerformanceCalculations()
        {
            if (LogUtilities.DiagSolver.IsDiagnosticFlagsOn)
            {
                // when the simulation clock is starting, but not during steady state searching, clear the AllDynamicResultsProcessed counters.
                PerfHistogram.Clear();
                Index.ResetStaticTimersForSolverReport();
            }
        }

        /// <summary>
        /// Marks the dynamics as single-stepping for the duration of one blocking step.
        /// </summary>
        private void ActionSingleStep()
        {
            simulation.SimulationDynamic.SingleStepExecute = true;
            TaskHelper.WaitInfinite(simulation.SimulationDynamic.OnTimerEventSingleStep());
            simulation.SimulationDynamic.SingleStepExecute = false;
            TickCount++;
            Thread.Yield();
        }

        public void CancelCurrentDynamicsWait()
        {
            lock (cancellationTokenOperation)
            {
                waitCancellationTokenSource.Cancel();
                waitCancellationTokenSource = new CancellationTokenSource(); // ugh but it can only be canceled once
            }
        }

        #endregion

        #region IDisposable

        /// <summary>
        /// Disposes only the token source; it neither stops nor waits for the loop thread.
        /// </summary>
        [SuppressMessage("Microsoft.Security", "CA2213:DisposableFieldsShouldBeDisposed", MessageId = "waitCancellationTokenSource", Justification = "Peer review")]
        public void Dispose()
        {
            lock (cancellationTokenOperation)
            {
                waitCancellationTokenSource.Dispose();
            }
        }

        #endregion
    }
}
