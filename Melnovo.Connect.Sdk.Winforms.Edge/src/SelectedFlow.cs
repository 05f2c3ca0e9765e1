namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using Microsoft.Web.WebView2.WinForms;
    using IdentityModel.OidcClient;
    using Melnovo.Connect.Sdk.Authentication;

    /// <summary>
    /// Selected flow.
    /// </summary>
    /// <seealso cref="IDisposable" />
    internal sealed class SelectedFlow : IDisposable
    {
        /// <summary>
        /// The semaphore current flow.
        /// </summary>
        private SemaphoreSlim _semaphoreCurrentFlow = new SemaphoreSlim(1, 1);

        /// <summary>
        /// The cancellation token source.
        /// </summary>
        public CancellationTokenSource CancellationTokenSource;

        /// <summary>
        /// Gets the flow.
        /// </summary>
        /// <value>
        /// The flow.
        /// </value>
        public Flow.IFlow Flow { get; private set; }

        /// <summary>
        /// Gets the result.
        /// </summary>
        /// <value>
        /// The result.
        /// </value>
        public Waitable<LoginDialogResult> Result { get; private set; }

        /// <summary>
        /// Select flow as an asynchronous operation.
        /// </summary>
        /// <param name="flow">The flow.</param>
        /// <returns>Task&lt;Cleanup&gt;.</returns>
        public async Task<Cleanup> SelectFlowAsync(Flow.IFlow flow)
        {
            // Held until the returned Cleanup is disposed; each selection creates a fresh
            // cancellation source and result.
            await _semaphoreCurrentFlow.WaitAsync();
            this.CancellationTokenSource = new CancellationTokenSource();
            this.Flow = flow;
            this.Result = new Waitable<LoginDialogResult>();

            // Disposing clears the flow state and then frees the slot for the next flow.
            return new Cleanup(() =>
            {
                this.Flow = null;
                this.CancellationTokenSource?.Dispose();
                this.CancellationTokenSource = null;
                this.Result = null;
                _semaphoreCurrentFlow.Release();
            });
        }

        /// <summary>
        /// Execute as an asynchronous operation.
        /// </summary>
        /// <param name="oidcClient">The oidc client.</param>
        /// <param name="webView">The webview.</param>
        /// <returns>Task.</returns>
        public async Task ExecuteAsync(OidcClient oidcClient, WebView2 webView)
        {
            try
            {
                var result = await this.Flow.ExecuteAsync(oidcClient, webView, this.CancellationTokenSource.Token);
                this.Result.SetValue(result);
            }
            catch (OperationCanceledException)
            {
                // ignore;
            }
            catch (Exception e)
            {
                this.Result?.SetValue(new LoginDialogResult(e));
            }
        }

        /// <summary>
        /// Cancels this instance.
        /// </summary>
        public void Cancel()
        {
            // Skips cancelling when a result is already set, so it is never set twice.
            if (this.Result.IsCompleted)
            {
                return;
            }

            // The cancellation result is set before the token is cancelled, so the waiting caller
            // wakes with a cancellation error.
            this.Result.SetValue(new LoginDialogResult(new LoginException("Authentication operation cancelled.")));
            this.CancellationTokenSource.Cancel();
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        public void Dispose()
        {
            _semaphoreCurrentFlow.Dispose();
            this.CancellationTokenSource?.Dispose();
        }
    }
}
