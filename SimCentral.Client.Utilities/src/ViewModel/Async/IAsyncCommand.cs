namespace Ixvoto.Utilities.ViewModel.Async
{
    using System.Threading.Tasks;
    using System.Windows.Input;

    /// <summary>
    /// A command whose work runs asynchronously.
    /// </summary>
    public interface IAsyncCommand : ICommand
    {
        /// <summary>
        /// Runs the command's work; the task ends when the work has ended.
        /// </summary>
        Task ExecuteAsync(object parameter);
    }
}
