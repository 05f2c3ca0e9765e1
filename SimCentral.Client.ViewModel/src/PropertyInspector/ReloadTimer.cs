namespace SimCentral.Client.ViewModel.PropertyInspector
{
    using System;
    using System.Timers;

    using SimCentral.Client.Utilities;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;

    /// <summary>
    /// Reload the data--throttled so the reload doesn't happen too often
    /// </summary>
    public class ReloadTimer
    {
        /// <summary>
        /// When we want to queue a reload the timer is started with this interval:
        /// each time the event is triggered we check to see whether to stop throttling
        /// the reload
        /// </summary>
        internal const int MinimumInterval = 1000;

        /// <summary>
        /// Manages whether to reload
        /// </summary>
        private readonly System.Timers.Timer timer;

        /// <summary>
        /// Handle the timer being triggered by doing a reload
        /// </summary>
        private readonly Action reloadAction;

        /// <summary>
        /// Marshal to UI thread
        /// </summary>
        private readonly IDispatcherInvoke dispatcher;

        /// <summary>
        /// Where we are reloading or not
        /// </summary>
        private ReloadState state;

        /// <summary>
        /// To synchronise the state transitions.
        /// </summary>
        private readonly object stateLocker = new object();

        public ReloadTimer(Action reloadAction, IDispatcherInvoke dispatcher)
        {
            this.reloadAction = reloadAction;
            this.dispatcher = dispatcher;

            // Single-shot timer. It is started only by ResetTimer and fires once, MinimumInterval
            // milliseconds later.
            this.timer = new System.Timers.Timer(MinimumInterval);
            this.timer.Elapsed += this.Elapsed;
            this.timer.AutoReset = false;
            this.timer.Enabled = false;

            this.state = ReloadState.NotReloading;
        }

        /// <summary>
        /// Called when the timer is triggered, or when we have waited long enough to see if a reload triggers after the timer
        /// If we triggered the timer, we do a reload.  If we weren't expecting it, the reload has already been done
        /// </summary>
        private void Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (stateLocker)
            {
                if (this.state == ReloadState.Disposed)
                {
                    return;
                }

                if (this.state != ReloadState.ReloadingRequested)
                {
                    // Firing in any state other than requested or disposed breaks the state
                    // machine, so it is treated as an error.
                    throw new InvalidOperationException();
                }

                this.state = ReloadState.Reloading;
            }

            // The reload runs outside the lock so that Queue calls made during it are not blocked.
            // Those calls mark the state ReReloadingRequested.
            try
            {
                this.dispatcher.Execute(this.reloadAction);
            }
            finally
            {
                lock (stateLocker)
                {
                    // A request made during the reload schedules exactly one more reload, however many
                    // requests came in.
                    if (this.state == ReloadState.ReReloadingRequested)
                    {
                        ResetTimer();
                        this.state = ReloadState.ReloadingRequested; //reset the timer so we go back and redo the reloading
                    }
                    else if (this.state != ReloadState.Disposed)
                    {
                        this.state = ReloadState.NotReloading;
                    }
                }
            }
        }

        /// <summary>
        /// Queue a reload to complete in the future.  If we already have a queued reload, then don't do anything: the reload will fetch the latest data
        /// </summary>
        public void Queue()
        {
            lock (stateLocker)
            {
                switch (this.state)
                {
                    case ReloadState.Disposed:
                        {
                            LogUtilities.LogWarning("Queuing on dispose timer");
                            break;
                        }
                    case ReloadState.NotReloading:
                        {
                            ResetTimer();
                            this.state = ReloadState.ReloadingRequested;
                            break;
                        }
                    case ReloadState.ReloadingRequested:
                        {
                            //ignore
                            break;
                        }
                    case ReloadState.Reloading:
                        {
                            //if we are currently reloading, then we need to requeue the reload now so we use the latest data we have from the server
                            this.state = ReloadState.ReReloadingRequested;
                            break;
                        }
                    case ReloadState.ReReloadingRequested:
                        {
                            //ignore
                            break;
                        }
                }
            }
        }

        public void Cleanup()
        {
            lock (stateLocker)
            {
                state = ReloadState.Disposed;
                // After this, the Disposed state makes Elapsed and Queue do nothing apart from
                // logging.
                timer.Dispose();
            }
        }

        private void ResetTimer()
        {
            this.timer.Interval = MinimumInterval;
            this.timer.Enabled = true;
        }

        private enum ReloadState
        {
            NotReloading,
            ReloadingRequested,
            Reloading,
            ReReloadingRequested,
            Disposed
        };
    }
}
