/*
 * Shows a modal wait window on a separate STA thread, with the wait cursor forced, from
 * construction until Dispose; Dispose restores the cursor and closes the window on its own thread,
 * and the sync lock settles which of the two runs first.
 */
using System;
using System.Threading;
using SimCentral.Client.Shell.Controls;

namespace SimCentral.Client.Shell.Base.View
{
    public class WaitTimerService : IDisposable
    {
        private readonly Thread threadWaitSplash;

        private bool disposed;

        private WaitWindow waitWindow;

        private bool windowCreated;

        private readonly object sync = new object();

        public WaitTimerService()
        {
            System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

            threadWaitSplash = new Thread(WaitThreadProc);
            // WPF windows need an STA thread, and ShowDialog runs that thread's message loop.
            threadWaitSplash.SetApartmentState(ApartmentState.STA);
            threadWaitSplash.Start();
        }

        private void WaitThreadProc()
        {
            try
            {
                lock (sync)
                {
                    // If Dispose already ran, no window is created, so it cannot stay open.
                    if (disposed)
                    {
                        return;
                    }
                    waitWindow = new WaitWindow();
                    windowCreated = true;
                }
                waitWindow.ShowDialog();
            }
            catch
            {
                // ignored
            }
        }

        ~WaitTimerService()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Finalizer calls pass false and return here.
            if (disposed || !disposing)
            {
                return;
            }

            System.Windows.Input.Mouse.OverrideCursor = null;
            bool created;
            lock (sync)
            {
                created = windowCreated;
                disposed = true;
            }
            if (created)
            {
                // Invoke runs the close on the window's thread; closing ends ShowDialog, and Join
                // then waits at most 500 ms.
                waitWindow.Dispatcher.Invoke(() => { waitWindow.DispatcherTimer.Stop(); waitWindow.Close(); });
                threadWaitSplash.Join(500);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
    }
}
