namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using IdentityModel.OidcClient.Browser;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.WinForms;

    /// <summary>
    /// Runs the authorize request in the dialog's web view: the navigation to the redirect uri is
    /// cancelled and its address becomes the result.
    /// </summary>
    internal class WebBrowser : IBrowser
    {
        private readonly WebView2 _webView;

        public WebBrowser(WebView2 webView)
        {
            _webView = webView;
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, CancellationToken cancellationToken = default)
        {
            var result = new TaskCompletionSource<BrowserResult>();
            EventHandler<CoreWebView2NavigationStartingEventArgs> handler = null;
            handler = (sender, e) =>
            {
                if (e.Uri.StartsWith(options.EndUrl, StringComparison.OrdinalIgnoreCase))
                {
                    e.Cancel = true;
                    _webView.NavigationStarting -= handler;
                    result.TrySetResult(new BrowserResult { ResultType = BrowserResultType.Success, Response = e.Uri });
                }
            };
            cancellationToken.Register(() => result.TrySetCanceled());

            // The web view belongs to the dialog's thread.
            _webView.Invoke(new Action(() =>
            {
                _webView.NavigationStarting += handler;
                _webView.Source = new Uri(options.StartUrl);
            }));

            return result.Task;
        }
    }
}
