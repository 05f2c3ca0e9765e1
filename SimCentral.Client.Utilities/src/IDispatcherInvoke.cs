namespace SimCentral.Client.Utilities
{
    using System;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// Runs an action on the thread that owns the client's objects (the UI thread in the desktop
    /// client, the calling thread when it runs headless).
    /// </summary>
    public interface IDispatcherInvoke
    {
        void Execute(Action action);

        void Execute(Action action, DispatcherPriority dispatcherPriority);

        Task ExecuteAsync(Action action);
    }
}
