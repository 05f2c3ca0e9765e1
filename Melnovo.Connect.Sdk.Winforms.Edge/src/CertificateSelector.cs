/*
 * Lets a user pick the client certificate that a WebView2 page asks for during a TLS handshake.
 * Setup attaches one handler to the browser's ClientCertificateRequested event. The handler defers
 * the request and finishes it later on the current synchronization context. With no mutually
 * trusted certificate it answers with none, with one it picks that one, and with more it asks the
 * user in a dialog.
 */
namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading;
    using Microsoft.Web.WebView2.WinForms;
    using Microsoft.Web.WebView2.Core;

    public class CertificateSelector : ICertificateSelector
    {
        /// <summary>
        /// Set after the first Setup, so later calls on this instance add no handler, whatever
        /// browser they pass.
        /// </summary>
        private bool _isCustomClientCertificateSelectionDialog = false;

        public void Setup(WebView2 browser)
        {
            if (browser == null)
            {
                throw new ArgumentNullException(nameof(browser));
            }

            if (!_isCustomClientCertificateSelectionDialog)
            {
                browser.CoreWebView2.ClientCertificateRequested += (sender, args) =>
                {
                    var deferral = args.GetDeferral();
                    // The deferral lets the event return now and the request complete inside the
                    // posted callback; disposing it in the using block completes it.
                    SynchronizationContext.Current.Post(_ =>
                    {
                        using (deferral)
                        {
                            var mutualCertificates = args.MutuallyTrustedCertificates;

                            if (mutualCertificates.Count == 0)
                            {
                                // Handled with no SelectedCertificate answers the server with no
                                // certificate.
                                args.Handled = true;
                                return;
                            }

                            if (mutualCertificates.Count == 1)
                            {
                                args.SelectedCertificate = mutualCertificates.LastOrDefault();
                                args.Handled = true;
                                return;
                            }

                            // Each row is DisplayName, Issuer, Kind and Subject joined by commas,
                            // in the same order as mutualCertificates.
                            var certificateSelectorDialog = new CertificateSelectorDialog
                            {
                                Host = args.Host,
                                Certificates = mutualCertificates.Select(e => $"{e.DisplayName},{e.Issuer},{e.Kind.ToString()},{e.Subject}").ToList()
                            };
                            certificateSelectorDialog.ShowDialog();

                            // Result is read as a position in mutualCertificates, so a choice of 2
                            // selects the third certificate.
                            args.SelectedCertificate = mutualCertificates[certificateSelectorDialog.Result];
                            certificateSelectorDialog.Dispose();
                            args.Handled = true;
                        }
                    }, null);
                };

                this._isCustomClientCertificateSelectionDialog = true;
            }
        }
    }
}
