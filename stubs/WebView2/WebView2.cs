// Stand-in for the Edge WebView2 WinForms control (Microsoft.Web.WebView2.WinForms.WebView2), whose
// runtime exists only on Windows. It is a plain browser: it loads pages over HTTP(S), follows
// redirects itself (raising NavigationStarting for each address, which a handler may cancel),
// keeps cookies per user data folder and shows the text of the page it ends on. It runs no
// scripts and renders no HTML.
using System;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.Web.WebView2.Core;

namespace Microsoft.Web.WebView2.WinForms
{
    public class WebView2 : Control
    {
        private readonly TextBox _page = new TextBox { Multiline = true, ReadOnly = true, Dock = DockStyle.Fill, ScrollBars = ScrollBars.Vertical };
        private Uri _source;

        public WebView2()
        {
            Controls.Add(_page);
        }

        public event EventHandler<CoreWebView2NavigationStartingEventArgs> NavigationStarting;

        public event EventHandler<CoreWebView2NavigationCompletedEventArgs> NavigationCompleted;

        /// <summary>
        /// Null until EnsureCoreWebView2Async has run.
        /// </summary>
        public CoreWebView2 CoreWebView2 { get; private set; }

        /// <summary>
        /// The address of the page shown; setting it starts a navigation.
        /// </summary>
        public Uri Source
        {
            get => _source;
            set => _ = NavigateAsync(value);
        }

        public Task EnsureCoreWebView2Async(CoreWebView2Environment environment = null)
        {
            CoreWebView2 = CoreWebView2 ?? new CoreWebView2(environment ?? new CoreWebView2Environment(null));
            return Task.CompletedTask;
        }

        private async Task NavigateAsync(Uri uri)
        {
            var http = CoreWebView2?.Environment.Http ?? throw new InvalidOperationException("CoreWebView2 is not initialized");
            for (var hops = 0; hops < 20; hops++)
            {
                var starting = new CoreWebView2NavigationStartingEventArgs(uri.AbsoluteUri);
                NavigationStarting?.Invoke(this, starting);
                if (starting.Cancel)
                {
                    return;
                }

                HttpResponseMessage response;
                try
                {
                    response = await http.GetAsync(uri);
                }
                catch (HttpRequestException e)
                {
                    Show(uri, e.Message, false);
                    return;
                }

                using (response)
                {
                    var status = (int)response.StatusCode;
                    if (status >= 300 && status < 400 && response.Headers.Location != null)
                    {
                        uri = new Uri(uri, response.Headers.Location);
                        continue;
                    }

                    Show(uri, await response.Content.ReadAsStringAsync(), response.IsSuccessStatusCode);
                    return;
                }
            }
        }

        private void Show(Uri uri, string text, bool success)
        {
            _source = uri;
            _page.Text = text;
            NavigationCompleted?.Invoke(this, new CoreWebView2NavigationCompletedEventArgs(success));
        }
    }
}
