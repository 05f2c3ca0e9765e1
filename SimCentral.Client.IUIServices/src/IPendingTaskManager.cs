using System.Threading.Tasks;

namespace SimCentral.Client.IUIServices
{
    /// <summary>
    /// Keep track of the pending tasks inside pending task notifier, so we can let user know once all tasks is completed.
    /// </summary>
    public interface IPendingTaskManager
    {
        /// <summary>
        /// Append a new pending task 
        /// </summary>
        /// <param name="text">pending task text</param>
        /// <param name="pendingTask">pending task</param>
        /// <param name="requireExplicitRemoval">whether the pending task needs explicitly remove or not</param>
        Task AppendPendingTask(string text, Task pendingTask, bool requireExplicitRemoval);

        /// <summary>
        /// Check if the pending task is close. If no opened, it will be popped up.
        /// </summary>
        void RequestNotifyingUser();
    }
}
