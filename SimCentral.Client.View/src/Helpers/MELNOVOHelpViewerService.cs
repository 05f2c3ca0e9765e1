using System;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using Microsoft.Web.WebView2.Core;
using Microsoft.Web.WebView2.Wpf;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.View.HelpAbout;

namespace SimCentral.Client.View.Helpers
{
    /// <summary>
    /// The client's help (<see cref="IHelpService"/>): the help window (<see cref="HelpWindow"/>),
    /// where the help folder is served under a host name of its own, opened at its index page and
    /// at the topic asked for (a topic id such as "#3111" after the index page; an object's topic is
    /// the one its type's <see cref="HelpReferenceMappingAttribute"/> names, else the index).
    /// </summary>
    [Export(typeof(IHelpService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MELNOVOHelpViewerService : IHelpService
    {
        public const string HelpHostName = "simcentral.help";

        public const string HelpFullHostName = "https://" + HelpHostName + "/";

        public const string HelpIndexFile = "index.html";

        private readonly IServiceProvider serviceProvider;

        [ImportingConstructor]
        public MELNOVOHelpViewerService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Kept for the Help menu's offline/online switch (the user's HelpMode preference); the
        /// tree names no online help address, so both open the installed help.
        /// </summary>
        public bool IsHelpModeOffline { get; set; } = true;

        public void LaunchHelp(string context)
        {
            var window = serviceProvider.GetService<HelpWindow>();
            window.Show();
            window.Activate();
            Navigate(window.HelpWebView, GetHelpAddress(context));
        }

        public void LaunchHelp(ISimObject simObject)
        {
            LaunchHelp(GetTopicId(simObject));
        }

        private static Uri GetHelpAddress(string context)
        {
            return new Uri(HelpFullHostName + HelpIndexFile + context);
        }

        private static string GetTopicId(ISimObject simObject)
        {
            var mapping = simObject?.GetType().GetCustomAttributes(typeof(HelpReferenceMappingAttribute), true)
                .Cast<HelpReferenceMappingAttribute>().FirstOrDefault();
            return mapping?.TopicId ?? string.Empty;
        }

        private static void Navigate(WebView2 webView, Uri address)
        {
            if (webView.CoreWebView2 != null)
            {
                CoreWebView2Extension.NavigateTo(webView, address);
                return;
            }

            // The window's browser is still starting: it opens the index page, then the topic.
            EventHandler<CoreWebView2NavigationCompletedEventArgs> opened = null;
            opened = (sender, e) =>
            {
                webView.NavigationCompleted -= opened;
                CoreWebView2Extension.NavigateTo(webView, address);
            };
            webView.NavigationCompleted += opened;
        }
    }
}
