using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Utilities;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;

namespace SimCentral.Client.View.Helpers
{
    /// <summary>
    /// Sets up the client's WebView2 controls step by step: each step takes the control and hands it
    /// on (null once a step could not be done), so the steps chain.
    /// </summary>
    public static class CoreWebView2Extension
    {
        /// <summary>
        /// Starts the control's browser with its own user data folder
        /// (%LOCALAPPDATA%\<paramref name="profilesFolder"/>\<paramref name="key"/>) and then runs
        /// <paramref name="configure"/> on it.
        /// </summary>
        public static async Task Configure(WebView2 webView, Action<WebView2> configure, string profilesFolder, string key)
        {
            webView.ThrowIfNullArgument(nameof(webView));
            var userDataFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), profilesFolder, key);
            var environment = await CoreWebView2Environment.CreateAsync(null, userDataFolder).ConfigureAwait(true);
            await webView.EnsureCoreWebView2Async(environment).ConfigureAwait(true);
            configure?.Invoke(webView);
        }

        public static WebView2 DisableStatusBar(WebView2 webView)
        {
            if (webView?.CoreWebView2 == null)
            {
                return null;
            }

            webView.CoreWebView2.Settings.IsStatusBarEnabled = false;
            return webView;
        }

        public static WebView2 DisableDevTools(WebView2 webView)
        {
            if (webView?.CoreWebView2 == null)
            {
                return null;
            }

            webView.CoreWebView2.Settings.AreDevToolsEnabled = false;
            return webView;
        }

        /// <summary>Leaves in the context menu only the items whose names are allowed.</summary>
        public static WebView2 FilterContextMenu(WebView2 webView, ISet<string> allowedItems)
        {
            if (webView?.CoreWebView2 == null)
            {
                return null;
            }

            webView.CoreWebView2.ContextMenuRequested += (sender, args) =>
            {
                foreach (var item in args.MenuItems.Where(item => !allowedItems.Contains(item.Name)).ToList())
                {
                    args.MenuItems.Remove(item);
                }
            };
            return webView;
        }

        /// <summary>Serves <paramref name="folder"/> under the host name; null when the folder does not exist.</summary>
        public static WebView2 SetVirtualHostNameToFolderMapping(WebView2 webView, string hostName, string folder)
        {
            if (webView?.CoreWebView2 == null || !Directory.Exists(folder))
            {
                return null;
            }

            webView.CoreWebView2.SetVirtualHostNameToFolderMapping(hostName, folder, CoreWebView2HostResourceAccessKind.Allow);
            return webView;
        }

        /// <summary>Opens the address in the control the chain handed on (nothing when a step failed).</summary>
        public static void NavigateTo(WebView2 webView, Uri address)
        {
            webView?.CoreWebView2?.Navigate(address.AbsoluteUri);
        }
    }
}
