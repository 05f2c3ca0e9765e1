/*
 * Wraps asynchronous work as a WPF command that refuses to run again while its work is running and
 * takes its availability from an asynchronous predicate. CanExecute answers at once with the
 * predicate's result when it has already finished, otherwise with the cached lastCanExecute, and a
 * continuation later updates the cache. ExecuteAsync sets isExecuting and raises CanExecuteChanged
 * before and after the work, so bound controls disable and then re-enable, and every raise goes
 * through the dispatcher.
 */
namespace Ixvoto.Utilities.ViewModel.Async
{
    using System;
    using System.Threading.Tasks;
    using SimCentral.Client.Utilities;

    /// <summary>
    /// A command that runs asynchronous work and cannot be run again while the work runs. Whether
    /// it can run is asked of an asynchronous predicate: a result that is not ready yet is reported
    /// when it comes, through CanExecuteChanged, which is always raised on the dispatcher's thread.
    /// </summary>
    public class AsyncRelayCommand : IAsyncCommand
    {
        private readonly IDispatcherInvoke dispatcher;
        private readonly Func<Task> execute;
        private readonly Func<Task<bool>> canExecute;
        /// <summary>
        /// Starts true, so a command whose first predicate is still pending shows as enabled.
        /// </summary>
        private bool lastCanExecute = true;
        private bool isExecuting;

        public AsyncRelayCommand(IDispatcherInvoke dispatcher, Func<Task> execute, Func<Task<bool>> canExecute = null)
        {
            this.dispatcher = dispatcher ?? throw new ArgumentNullException(nameof(dispatcher));
            this.execute = execute ?? throw new ArgumentNullException(nameof(execute));
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            if (isExecuting)
            {
                return false;
            }

            if (canExecute == null)
            {
                return true;
            }

            var result = canExecute();
            if (result.IsCompleted)
            {
                // A faulted or canceled predicate counts as false; for example, a predicate that
                // throws leaves Status Faulted, so the command is disabled.
                lastCanExecute = result.Status == TaskStatus.RanToCompletion && result.Result;
                return lastCanExecute;
            }

            result.ContinueWith(
                task =>
                {
                    var value = task.Status == TaskStatus.RanToCompletion && task.Result;
                    // Raising only when the value flips keeps the requery from looping: the event
                    // makes WPF call CanExecute again, which starts a new predicate whose equal
                    // result raises nothing.
                    if (value != lastCanExecute)
                    {
                        lastCanExecute = value;
                        RaiseCanExecuteChanged();
                    }
                },
                TaskScheduler.Default);
            return lastCanExecute;
        }

        public async void Execute(object parameter)
        {
            await ExecuteAsync(parameter);
        }

        public async Task ExecuteAsync(object parameter)
        {
            if (isExecuting)
            {
                return;
            }

            isExecuting = true;
            RaiseCanExecuteChanged();
            try
            {
                await execute();
            }
            finally
            {
                // The finally block clears the flag even when the work throws, so a failed run
                // still re-enables the command.
                isExecuting = false;
                RaiseCanExecuteChanged();
            }
        }

        public void RaiseCanExecuteChanged()
        {
            dispatcher.Execute(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
        }
    }
}
