/*
 * Extends the client callback handler so test code can block a thread until the server reports
 * back. Three waiting mechanisms share the instance. Two startup events are set by the first fetch
 * in the "Lib:" and "Sim:" namespaces. A queue of events guarded by queueLock lets Block(action,
 * …) callers wait; undo/redo, import, delete and library callbacks signal the queue head. A
 * per-flowsheet event map is set by SignalModelLoaded. Only the head of the queue is ever
 * signalled, and an exception recorded against an event is rethrown to its waiter.
 */
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;

namespace SimCentral.Client.Test.API
{
    public class BlockableClientCallbacks : ClientCallbacks, IBlockableClientCallbacks
    {
        /// <summary>
        /// Static cache of the startup wait timeout in milliseconds, shared by all instances. The
        /// value -1 means it has not been read yet, and GetSystemLoadLocksTimeoutValue fills it on
        /// first use.
        /// </summary>
        private static int systemLoadLocksTimeout = -1;

        // 2: Lib:, Sim:
        private const int SystemLocksCount = 2;

        private readonly object queueLock = new ();
        /// <summary>
        /// Read and changed only under queueLock. Waiters enqueue themselves and remove themselves,
        /// while callbacks only Set the head entry.
        /// </summary>
        private readonly Queue<ManualResetEventSlim> blockedEventsQueue = new ();
        /// <summary>
        /// Holds the exception recorded against an event by SignalBlockedCallback(Exception). Block
        /// rethrows it after its wait ends.
        /// </summary>
        private readonly IDictionary<ManualResetEventSlim, Exception> blockedEventsExecutionException = new Dictionary<ManualResetEventSlim, Exception>();
        /// <summary>
        /// Keyed by a simulation's main flowsheet. Block(simulation, …) and SignalModelLoaded lock
        /// the dictionary itself.
        /// </summary>
        private readonly IDictionary<IFlowsheet, ManualResetEventSlim> flowsheetLoadEvents = new Dictionary<IFlowsheet, ManualResetEventSlim>();
        /// <summary>
        /// Index 0 is "Lib:" and index 1 is "Sim:", matching lockIndex in OnFetchUnitOfWork and the
        /// loop in Block().
        /// </summary>
        private readonly ManualResetEventSlim[] systemloadLocks = new ManualResetEventSlim[SystemLocksCount];

        public BlockableClientCallbacks(IClientDataModel clientDataModel) 
            : base(clientDataModel)
        {
          
            this.systemloadLocks[0] = new ManualResetEventSlim(initialState: false); // Lib
            this.systemloadLocks[1] = new ManualResetEventSlim(initialState: false); // Sim
        }

        /// <summary>
        /// For "Lib:" work, this first tries to release the head waiter by exact message id. If
        /// that waiter does not match but the work adds or removes items, the head is released
        /// anyway.
        /// </summary>
        public override void OnCallbackUnitOfWork(SimSessionService.UnitOfWorkMsg work)
        {
            base.OnCallbackUnitOfWork(work);

            if (work.Namespace == "Lib:")
            {
                if (SignalBlockedCallback(work.MessageId))
                {
                    return;
                }

                // handle callbacks from library objects 
                if (work.NewItems != null || work.RemovedItems != null)
                {
                    SignalBlockedCallback(executionException: null);
                }
            }
        }

        // Handle fetches of basic client side objects, like simulations and libraries
        public override void OnFetchUnitOfWork(SimSessionService.UnitOfWorkMsg work)
        {
            base.OnFetchUnitOfWork(work);

            // The first fetch in each namespace only sets its startup event and returns. For
            // example, the first "Sim:" fetch sets systemloadLocks[1], and later "Sim:" fetches do
            // nothing here.
            if (work.Namespace == "Lib:" || work.Namespace == "Sim:")
            {
                var lockIndex = work.Namespace == "Lib:" ? 0 : 1;
                if (!this.systemloadLocks[lockIndex].IsSet)
                {
                    this.systemloadLocks[lockIndex].Set();
                    return;
                }
            }

            // handle callbacks from library objects 
            if (work.Namespace == "Lib:")
            {
                // signaling cases like if attempt to open non exist simulation
                this.SignalBlockedCallback(work.ObjectId);
            }
        }
          

        /// <summary>
        /// A finished undo/redo releases whichever waiter is at the head of the queue.
        /// </summary>
        public override void OnUpdateUndoRedo(int handle)
        {
            base.OnUpdateUndoRedo(handle);

            this.SignalBlockedCallback(executionException: null);
        }

        /// <summary>
        /// When libraries are missing, the head waiter is released with an ArgumentException that
        /// Block rethrows. Otherwise the open simulation whose name matches case-insensitively
        /// becomes active before the waiter is released.
        /// </summary>
        public override ISimulation OnImportSim(SimSessionService.ImportSimulationMsg msg)
        {
            var simulation = base.OnImportSim(msg);

            if (msg != null &&  !string.IsNullOrEmpty(msg.MissingLibraryNames))
            {
                this.SignalBlockedCallback(new ArgumentException($"Simulation cannot be loaded due to missing libraries : {msg.MissingLibraryNames}"));
            }
            else
            {
                // update query cache according to added simulation
                this.clientDataModel.ActiveSimulation = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, msg.Name, StringComparison.OrdinalIgnoreCase));
                this.SignalBlockedCallback(executionException: null);
            }

            return simulation;
        }

        public override void OnDeleteSim(string name)
        {
            base.OnDeleteSim(name);
            this.SignalBlockedCallback(executionException: null);
        }

        /// <summary>
        /// Reads SC_SystemLoadLocksTimeoutValue from the process environment once and caches it. A
        /// missing, non-numeric or negative value falls back to 200000. For example, "-5" parses
        /// but is below zero, so the value becomes 200000.
        /// </summary>
        public static int GetSystemLoadLocksTimeoutValue()
        {
            if (systemLoadLocksTimeout >= 0)
            {
                return systemLoadLocksTimeout;
            }

            ISystemEnvironment env = new SystemEnvironment();
            var innerTimeout = env.GetEnvironmentVariable("SC_SystemLoadLocksTimeoutValue", EnvironmentVariableTarget.Process);
            if (innerTimeout == null || !int.TryParse(innerTimeout, out systemLoadLocksTimeout) || systemLoadLocksTimeout < 0)
            {
                systemLoadLocksTimeout = 200000;
            }

            return systemLoadLocksTimeout;
        }

        /// <summary>
        /// Blocks client thread until all Simulation and Library sockets are set.
        /// </summary>
        public void Block()
        {
            // Each unset startup event gets the full timeout on its own, so the worst case is
            // about twice that value. An event already set is skipped.
            for (int i = 0; i < SystemLocksCount; i++)
            {
                if (!this.systemloadLocks[i].IsSet)
                {
                    var systemLoadLocksTimeoutValue = GetSystemLoadLocksTimeoutValue();
                    if (!this.systemloadLocks[i].Wait(systemLoadLocksTimeoutValue)) 
                    {
                        throw new TimeoutException($"Block: this.systemloadLocks[i].  timeout: {systemLoadLocksTimeoutValue}.  {i} of {SystemLocksCount}");
                    }
                }
            }
        }

        /// <summary>
        /// The action runs under queueLock, so deciding to wait and enqueueing happen before any
        /// callback can signal. If the action returns false, nothing waits. A timed-out wait
        /// continues the same way as a signalled one.
        /// </summary>
        public void Block(Func<bool> action, int timeout, long messageId = 0L)
        {
            var useQueue = false;
            ManualResetEventSlim mutex = null;

            lock (this.queueLock)
            {
                useQueue = action.Invoke();

                if (useQueue)
                {
                    // The event carries messageId so SignalBlockedCallback(long) can match it.
                    // That overload casts the head to UoWManualResetEvent, so queued events must
                    // be of this type.
                    mutex = new UoWManualResetEvent(messageId, false);
                    this.blockedEventsQueue.Enqueue(mutex);
                }
            }

            if (useQueue)
            {
                mutex.Wait(timeout);

                // dequeue before throw an exception
                lock (this.queueLock)
                {
                    // Removes only this waiter's event wherever it sits in the queue, and the
                    // others keep their order. The removal is needed after a timeout, when the
                    // event may not be at the head.
                    var remaining = this.blockedEventsQueue.Where(e => e != mutex).ToList();
                    this.blockedEventsQueue.Clear();
                    remaining.ForEach(this.blockedEventsQueue.Enqueue);
                }

                // Disposed only after removal under the lock, so no later signal can peek it.
                mutex.Dispose();

                if (this.blockedEventsExecutionException.ContainsKey(mutex))
                {
                    throw this.blockedEventsExecutionException[mutex];
                }
            }
        }

        /// <summary>
        /// Returns at once if the flowsheet's load was already signalled. Otherwise it registers or
        /// reuses an unset event and waits up to timeout.
        /// </summary>
        public void Block(ISimulation simulation, int timeout)
        {
            ManualResetEventSlim waitEvent;
            lock (this.flowsheetLoadEvents)
            {
                if (this.flowsheetLoadEvents.TryGetValue(simulation.MainFlowsheet, out waitEvent))
                {
                    if (waitEvent.IsSet)
                    {
                        return;
                    }
                }
                else
                {
                    waitEvent = new ManualResetEventSlim(false);
                    this.flowsheetLoadEvents[simulation.MainFlowsheet] = waitEvent;
                }

                waitEvent.Reset();
            }

            waitEvent.Wait(timeout);
            // Clearing the event after the wait makes the next Block for this flowsheet wait for a
            // new load signal.
            waitEvent.Reset();
        }

        [ExcludeFromCodeCoverage]
        public void Reset(ISimulation simulation)
        {
            // Disposes and drops the flowsheet's event so the next Block starts with a fresh one.
            if (this.flowsheetLoadEvents.ContainsKey(simulation.MainFlowsheet))
            {
                this.flowsheetLoadEvents[simulation.MainFlowsheet].Dispose();
                this.flowsheetLoadEvents.Remove(simulation.MainFlowsheet);
            }
        }

        /// <summary>
        /// A Flowsheet Model load event is triggered possibly before or after
        /// a Simulation open event is triggered .. Manage this order change 
        /// in event here.
        /// </summary>
        /// <param name="model"> The Model that was loaded</param>
        public override void SignalModelLoaded(IModel model)
        {
            // If a Block is already waiting, its event is set. If the model arrives first, an
            // already-set event is stored so a later Block returns immediately.
            if (model is IFlowsheet flowsheet)
            {
                lock (this.flowsheetLoadEvents)
                {
                    if (this.flowsheetLoadEvents.ContainsKey(flowsheet))
                    {
                        this.flowsheetLoadEvents[flowsheet].Set();
                    }
                    else
                    {
                        this.flowsheetLoadEvents[flowsheet] = new ManualResetEventSlim(true);
                    }
                }
            }
        }

        /// <summary>
        /// Sets the head event without dequeueing it, and the waiter removes itself. The exception
        /// is stored before Set so the woken waiter finds it. With an empty queue, this does
        /// nothing.
        /// </summary>
        private void SignalBlockedCallback(Exception executionException = null)
        {
            lock (this.queueLock)
            {
                if (this.blockedEventsQueue.Any())
                {
                    var mutex = this.blockedEventsQueue.Peek();
                    if (executionException != null)
                    {
                        this.blockedEventsExecutionException[mutex] = executionException;
                    }

                    mutex.Set();
                }
            }
        }

        /// <summary>
        /// Signals by exact signature.
        /// </summary>
        /// <param name="messageId">The Message Id.</param>
        private bool SignalBlockedCallback(long messageId)
        {
            // Returns true only when the head event carries exactly this message id. A matching
            // entry further back is not signalled.
            lock (this.queueLock)
            {
                if (this.blockedEventsQueue.Any())
                {
                    var mutex = (UoWManualResetEvent)this.blockedEventsQueue.Peek();
                    if (mutex.MessageId == messageId)
                    {
                        mutex.Set();
                        return true;
                    }
                }
            }

            return false;
        }
        

        /// <summary>
        /// Drops the closed simulation's flowsheet entry so a later load of that flowsheet starts
        /// without an earlier signal.
        /// </summary>
        public override ISimulation OnCloseSim(string closeResult)
        {
            var sim = base.OnCloseSim(closeResult);
            if (sim != null)
            {
                this.flowsheetLoadEvents.Remove(sim.MainFlowsheet);
            }

            return sim;
        }
    }
}
