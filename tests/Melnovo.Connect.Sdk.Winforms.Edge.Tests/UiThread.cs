/*
 * Starts a dedicated STA thread with a WinForms message loop, runs the work there, and completes
 * the returned task with the work's outcome before ending the loop.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace Melnovo.Connect.Sdk.Winforms.Edge.Tests
{
    /// <summary>
    /// Runs work as a WinForms program does: on an STA thread whose message loop resumes its awaits.
    /// </summary>
    internal static class UiThread
    {
        public static Task Run(Func<Task> work)
        {
            var done = new TaskCompletionSource<bool>();
            var thread = new Thread(() =>
            {
                // The context is set before work is called, so every await inside it resumes on
                // this thread through the message loop.
                SynchronizationContext.SetSynchronizationContext(new WindowsFormsSynchronizationContext());
                work().ContinueWith(t =>
                {
                    // Passing on the inner exceptions lets the caller see the original exceptions
                    // and not an AggregateException wrapper.
                    if (t.IsFaulted) done.SetException(t.Exception.InnerExceptions); else done.SetResult(true);
                    // ExitThread ends the message loop, so Application.Run returns and the thread
                    // finishes.
                    Application.ExitThread();
                }, TaskScheduler.FromCurrentSynchronizationContext());
                // Application.Run blocks and pumps messages, which is what drives both the awaits
                // and the continuation.
                Application.Run();
            });
            // The apartment state can only be set before the thread starts.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            return done.Task;
        }
    }
}
