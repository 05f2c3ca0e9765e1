// Stand-in for the Microsoft.Web.WebView2.Core types that the login dialog uses (see WebView2.cs).
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace Microsoft.Web.WebView2.Core
{
    /// <summary>
    /// A browser profile: the cookies of one user data folder, kept for the life of the process.
    /// </summary>
    public class CoreWebView2Environment
    {
        private static readonly Dictionary<string, HttpClient> Profiles = new Dictionary<string, HttpClient>();

        internal CoreWebView2Environment(string userDataFolder)
        {
            lock (Profiles)
            {
                var key = userDataFolder ?? string.Empty;
                if (!Profiles.TryGetValue(key, out var http))
                {
                    http = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false, CookieContainer = new CookieContainer() });
                    Profiles[key] = http;
                }
                Http = http;
            }
        }

        internal HttpClient Http { get; }

        public static System.Threading.Tasks.Task<CoreWebView2Environment> CreateAsync(string browserExecutableFolder = null, string userDataFolder = null, CoreWebView2EnvironmentOptions options = null)
        {
            return System.Threading.Tasks.Task.FromResult(new CoreWebView2Environment(userDataFolder));
        }
    }

    /// <summary>
    /// Accepted and not used: the stand-in has no browser process to pass them to.
    /// </summary>
    public class CoreWebView2EnvironmentOptions
    {
        public CoreWebView2EnvironmentOptions(string additionalBrowserArguments = null, string language = null, string targetCompatibleBrowserVersion = null, bool allowSingleSignOnUsingOSPrimaryAccount = false, object customSchemeRegistrations = null)
        {
        }
    }

    public class CoreWebView2
    {
        internal CoreWebView2(CoreWebView2Environment environment)
        {
            Environment = environment;
        }

        internal CoreWebView2Environment Environment { get; }

        /// <summary>
        /// Never raised: the stand-in does not do TLS client authentication.
        /// </summary>
        public event EventHandler<CoreWebView2ClientCertificateRequestedEventArgs> ClientCertificateRequested
        {
            add { }
            remove { }
        }
    }

    public class CoreWebView2NavigationStartingEventArgs : EventArgs
    {
        internal CoreWebView2NavigationStartingEventArgs(string uri)
        {
            Uri = uri;
        }

        public string Uri { get; }

        public bool Cancel { get; set; }
    }

    public class CoreWebView2NavigationCompletedEventArgs : EventArgs
    {
        internal CoreWebView2NavigationCompletedEventArgs(bool isSuccess)
        {
            IsSuccess = isSuccess;
        }

        public bool IsSuccess { get; }
    }

    public enum CoreWebView2ClientCertificateKind
    {
        SmartCard,
        Pin,
        Other
    }

    public class CoreWebView2ClientCertificate
    {
        public string DisplayName { get; }

        public string Issuer { get; }

        public CoreWebView2ClientCertificateKind Kind { get; }

        public string Subject { get; }
    }

    public class CoreWebView2Deferral : IDisposable
    {
        public void Dispose()
        {
        }
    }

    public class CoreWebView2ClientCertificateRequestedEventArgs : EventArgs
    {
        public string Host { get; }

        public IReadOnlyList<CoreWebView2ClientCertificate> MutuallyTrustedCertificates { get; } = new List<CoreWebView2ClientCertificate>();

        public CoreWebView2ClientCertificate SelectedCertificate { get; set; }

        public bool Handled { get; set; }

        public CoreWebView2Deferral GetDeferral() => new CoreWebView2Deferral();
    }
}
