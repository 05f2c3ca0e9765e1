namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using Melnovo.Connect.Sdk.Authentication;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Windows.Threading;

    /// <summary>
    /// Login dialog factory.
    /// </summary>
    /// <seealso cref="ILoginDialogFactory" />
    public class LoginDialogFactory : ILoginDialogFactory
    {
        /// <summary>
        /// The dispatcher creation timeout.
        /// </summary>
        private const int DispatcherCreationTimeout = 5000;

        /// <summary>
        /// The dispatcher.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogFactory" /> class.
        /// </summary>
        /// <param name="dispatcher">The dispatcher.</param>
        public LoginDialogFactory(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        /// <summary>
        /// Create an asynchronous operation.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <returns>Task.</returns>
        public async Task<ILoginDialog> CreateAsync(LoginDialogOptions options)
        {
            // The 5000 ms limit bounds the wait below and aborts the queued dispatcher
            // operation if it has not run by then.
            using (var cts = new CancellationTokenSource(DispatcherCreationTimeout))
            {
                // The dialog is built on the dispatcher's thread so that its window belongs to
                // that thread's message loop.
                var operation = _dispatcher.BeginInvoke(new System.Func<ILoginDialog>(() =>
                {
                    return new LoginDialog(options, new System.Net.Http.HttpClient());
                }));

                return await Task.Run(async () =>
                {
                    var completed = await Task.WhenAny(operation.Task, Task.Delay(Timeout.Infinite, cts.Token));
                    if (completed != operation.Task)
                    {
                        operation.Abort();
                        cts.Token.ThrowIfCancellationRequested();
                    }

                    await operation.Task;
                    return (ILoginDialog)operation.Result;
                }, cts.Token);
            }
        }
    }
}
