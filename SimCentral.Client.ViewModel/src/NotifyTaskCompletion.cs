namespace SimCentral.Client.ViewModel
{
    using System;
    using System.ComponentModel;
    using System.Threading.Tasks;

    /// <summary>
    /// A task a view binds to: its result once it has completed (the default until then), and
    /// whether it is still running, completed or failed; the properties are raised when it
    /// completes.
    /// </summary>
    public class NotifyTaskCompletion<TResult> : INotifyPropertyChanged
    {
        public NotifyTaskCompletion(Task<TResult> task)
        {
            this.Task = task;
            if (!task.IsCompleted)
            {
                this.WatchTaskAsync(task);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public Task<TResult> Task { get; }

        public TResult Result => this.Task.Status == TaskStatus.RanToCompletion ? this.Task.Result : default(TResult);

        public bool IsNotCompleted => !this.Task.IsCompleted;

        public bool IsSuccessfullyCompleted => this.Task.Status == TaskStatus.RanToCompletion;

        public bool IsFaulted => this.Task.IsFaulted;

        public string ErrorMessage => this.Task.Exception?.InnerException?.Message;

        private async void WatchTaskAsync(Task task)
        {
            try
            {
                await task.ConfigureAwait(true);
            }
            catch (Exception)
            {
                // The failure is reported through IsFaulted and ErrorMessage.
            }

            var handler = this.PropertyChanged;
            if (handler == null)
            {
                return;
            }

            foreach (var name in new[] { nameof(this.IsNotCompleted), nameof(this.IsSuccessfullyCompleted), nameof(this.IsFaulted), nameof(this.ErrorMessage), nameof(this.Result) })
            {
                handler(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
