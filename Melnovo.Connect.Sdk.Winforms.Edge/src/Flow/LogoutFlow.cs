/*
 * Navigates the dialog's web view through the logout addresses in order and returns an empty
 * LoginDialogResult once all are done. For each address a completion source is tied to
 * NavigationCompleted, and the flow waits for that or the timeout, whichever comes first.
 */
namespace Melnovo.Connect.Sdk.Winforms.Edge.Flow
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using IdentityModel.OidcClient;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.WinForms;

    /// <summary>
    /// Loads each logout address in turn, moving on when its page has loaded or after ten seconds.
    /// </summary>
    internal class LogoutFlow : IFlow
    {
        private static readonly TimeSpan PageTimeout = TimeSpan.FromSeconds(10);
        private readonly IEnumerable<Uri> _urls;

        public LogoutFlow(LoginDialogOptions options, IEnumerable<Uri> urls)
        {
            _urls = urls;
        }

        public async Task<LoginDialogResult> ExecuteAsync(OidcClient oidcClient, WebView2 webView, CancellationToken cancellationToken)
        {
            foreach (var url in _urls)
            {
                var loaded = new TaskCompletionSource<bool>();
                // Success and failure both count as loaded; TrySetResult ignores any further
                // completion events.
                EventHandler<CoreWebView2NavigationCompletedEventArgs> handler = (sender, e) => loaded.TrySetResult(e.IsSuccess);
                // Subscribed before Source is set so that a fast completion is not missed.
                webView.NavigationCompleted += handler;
                try
                {
                    webView.Source = url;
                    // Cancellation ends the delay, and the next line turns it into an
                    // OperationCanceledException.
                    await Task.WhenAny(loaded.Task, Task.Delay(PageTimeout, cancellationToken));
                    cancellationToken.ThrowIfCancellationRequested();
                }
                finally
                {
                    // Removed in finally so that one address's handler never completes the wait
                    // for the next.
                    webView.NavigationCompleted -= handler;
                }
            }

            return new LoginDialogResult();
        }
    }
}
