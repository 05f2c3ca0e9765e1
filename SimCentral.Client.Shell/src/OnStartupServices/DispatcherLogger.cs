/*
 * Watches the WPF dispatcher of the running application. With dispatcher diagnostics on, it times
 * each busy period from the first started operation until the dispatcher goes idle. With debug
 * logging on, it counts posted operations that have not yet completed or aborted, and LogContext
 * writes that count when an exception's context is logged.
 */
namespace SimCentral.Client.Shell.OnStartupServices
{
    using System;
    using System.ComponentModel.Composition;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using System.Windows;
    using Ixvoto.Utilities.Logging;
    using System.Windows.Threading;
    using System.Threading;

    [Export]
    [Export(typeof(IExceptionContextLogger))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [OnStartupService]
    public sealed class DispatcherLogger : IDisposable, IExceptionContextLogger
    {
        /// <summary>
        /// Open while the dispatcher is busy and null when it is idle.
        /// </summary>
        private IDisposable measurementBlock = null;
        /// <summary>
        /// Changed with Interlocked because operations may be posted from other threads.
        /// </summary>
        private int pendingOperationCount = 0;
        private readonly Dispatcher currentDispatcher;

        [ImportingConstructor]
        public DispatcherLogger()
        {
            // Requires Application.Current, so this part must be created after the WPF application
            // exists.
            currentDispatcher = Application.Current.Dispatcher;
            if (LogUtilities.DiagWpfDispatcher.IsDiagnosticFlagsOn)
            {
                currentDispatcher.Hooks.OperationStarted += OperationIsStarted;
                currentDispatcher.Hooks.DispatcherInactive += LastOperationIsDone;
            }

            if (LogUtilities.IsDebugEnabled)
            {
                currentDispatcher.Hooks.OperationPosted += OperationPosted;
            }
        }

        private void OperationDone(object sender, EventArgs e)
        {
            Interlocked.Decrement(ref pendingOperationCount);
        }

        private void OperationPosted(object sender, DispatcherHookEventArgs e)
        {
            // Either Aborted or Completed decrements the count, so every posted operation is
            // counted down once, whichever way it ends.
            e.Operation.Aborted += OperationDone;
            e.Operation.Completed += OperationDone;
            Interlocked.Increment(ref pendingOperationCount);
        }

        private void OperationIsStarted(object sender, DispatcherHookEventArgs e)
        {
            // Only the first started operation opens a block; later ones in the same busy period
            // reuse it until LastOperationIsDone closes it.
            if (measurementBlock == null)
            {
                measurementBlock = LogUtilities.DiagWpfDispatcher.Measure.Block(null, "MainDispatcher");
            }
        }

        private void LastOperationIsDone(object sender, EventArgs e)
        {
            measurementBlock?.Dispose();
            measurementBlock = null;
        }

        public void Dispose()
        {
            // Removing handlers that were never added is harmless, so all three are detached
            // whichever flags were on.
            if (currentDispatcher != null)
            {
                currentDispatcher.Hooks.DispatcherInactive -= LastOperationIsDone;
                currentDispatcher.Hooks.OperationStarted -= OperationIsStarted;
                currentDispatcher.Hooks.OperationPosted -= OperationPosted;
            }
        }

        public void LogContext(Exception exception)
        {
            // The count is only maintained when debug logging is enabled, so nothing is written
            // otherwise.
            if (!LogUtilities.IsDebugEnabled)
            {
                return;
            }

            LogUtilities.LogInfo("Dispatcher State");
            LogUtilities.LogSeparatorLine();
            LogUtilities.WriteLine("Pending Operation {0}:", pendingOperationCount);
        }
    }
}
