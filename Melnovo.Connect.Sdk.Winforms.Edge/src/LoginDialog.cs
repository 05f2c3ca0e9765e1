/*
 * Runs login and logout flows in a WebView2 hosted by a modal form. A public call goes to
 * ExecuteFlowAsync, which takes the single flow slot in SelectedFlow, shows the form and waits for
 * that slot's result. The form's Shown handler builds a fresh WebView and an OidcClient around it,
 * runs the flow, stores its result and sets DialogResult to close the form. Closing calls Cancel,
 * which stores a cancellation error only if no result is set yet. Errors thrown in the event
 * handlers become error results too. ExecuteFlowAsync then throws LoginException for an error or
 * returns the token.
 */
namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;
    using System.Threading.Tasks;
    using System.Linq;
    using System.Collections.Generic;
    using System.Net.Http;
    using System.Windows.Forms;
    using Microsoft.Web.WebView2.Core;
    using Microsoft.Web.WebView2.WinForms;
    using Melnovo.Connect.Sdk.Authentication;
    using IdentityModel.OidcClient;
    using Flow;
    using IdentityModel.OidcClient.Browser;
    using IdentityModel.Client;
    using System.Windows.Threading;

    /// <summary>
    /// LoginDialog.
    /// </summary>
    /// <seealso cref="Form" />
    /// <seealso cref="ILoginDialog" />
    public class LoginDialog : Form, ILoginDialog
    {
        private readonly LoginDialogOptions _options;

        private readonly IWin32Window _owner;

        /// <summary>
        /// Stays null unless UseDispatcher is set. When it is set, it holds the dispatcher of the
        /// thread that built the dialog. LoginDialogFactory builds the dialog through its own
        /// dispatcher's BeginInvoke, so that thread is the factory's dispatcher thread.
        /// </summary>
        private readonly Dispatcher _dispatcher;

        private WebView2 _webView;

        /// <summary>
        /// Shared by the public calls and the form event handlers: it holds the current flow, its
        /// cancellation source and its result.
        /// </summary>
        private readonly SelectedFlow _selectedFlow = new SelectedFlow();

        private System.ComponentModel.IContainer components;

        /// <summary>
        /// A white panel with the image and label, placed inside BrowserContainer over the browser;
        /// BrowserVisible hides or shows it.
        /// </summary>
        private Panel HideBrowserPanel;

        private Panel BrowserContainer;

        private Panel TraceContainer;

        private TextBox TraceText;

        private PictureBox MelnovoImage;

        private Label label1;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialog" /> class.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="httpClient">The HTTP client.</param>
        public LoginDialog(LoginDialogOptions options, HttpClient httpClient)
            : this(options, httpClient, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialog" /> class.
        /// </summary>
        /// <param name="options">The options.</param>
        /// <param name="owner">The owner.</param>
        public LoginDialog(LoginDialogOptions options, HttpClient httpClient, IWin32Window owner)
        {
            // Creates the controls before the constructor reads or resizes them below.
            InitializeComponent();
            _options = options;
            _owner = owner;
            // Throws before the dialog is used when Authority, ClientId or the redirect URI is
            // blank, or when Scopes lack openid or offline_access.
            _options.Validate();

            if (_options.UseDispatcher)
            {
                _dispatcher = Dispatcher.CurrentDispatcher;
            }

            MelnovoImage.SizeMode = PictureBoxSizeMode.StretchImage;

            if (_options.ShowTrace)
            {
                TraceContainer.Visible = true;
                // The form grows by the trace panel's width and the browser container docks left,
                // so the browser keeps its width and the trace text sits beside it.
                this.Size = new System.Drawing.Size(this.Size.Width + TraceContainer.Width, this.Size.Height);
                BrowserContainer.Dock = DockStyle.Left;
            }
        }

        private enum LoginDialogFlow
        {
            None,
            Login,
            Logout,
        }

        /// <summary>
        /// Gets or sets a value indicating whether [browser visible].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [browser visible]; otherwise, <c>false</c>.
        /// </value>
        private bool BrowserVisible
        {
            get
            {
                // Inverted: the browser counts as visible when the cover panel is hidden; the
                // WebView itself stays shown underneath.
                return !HideBrowserPanel.Visible;
            }

            set
            {
                HideBrowserPanel.Visible = !value;
            }
        }

        /// <summary>
        /// Releases the unmanaged resources used by the Control and its child controls and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">true to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                components?.Dispose();
                // Releases the flow slot's semaphore and any cancellation source still held.
                _selectedFlow.Dispose();
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Open as an asynchronous operation.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task<ConnectionToken> OpenAsync()
        {
            return await this.OpenAsync(new LoginDialogOpenOptions());
        }

        /// <summary>
        /// Open as an asynchronous operation.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task<ConnectionToken> OpenAsync(bool prompt)
        {
            var options = new LoginDialogOpenOptions
            {
                Prompt = prompt,
            };

            return await this.OpenAsync(options);
        }

        /// <summary>
        /// Open as an asynchronous operation.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task<ConnectionToken> OpenAsync(bool prompt, DiscoveryDocumentResponse disco)
        {
            var options = new LoginDialogOpenOptions
            {
                Prompt = prompt,
                Disco = disco,
            };

            return await this.OpenAsync(options);
        }

        /// <summary>
        /// Open as an asynchronous operation.
        /// </summary>
        /// <returns>Task.</returns>
        public async Task<ConnectionToken> OpenAsync(LoginDialogOpenOptions openOptions = null)
        {
            // A null argument becomes default options, so LoginFlow always gets an instance.
            openOptions = openOptions ?? new LoginDialogOpenOptions();

            var flow = new Flow.LoginFlow(_options, openOptions);
            return await this.ExecuteFlowAsync(flow);
        }

        /// <summary>
        /// Logout as an asynchronous operation.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <returns>Task.</returns>
        public async Task LogoutAsync(IUserConnection connection)
        {
            await this.LogoutAsync(connection, false);
        }

        /// <summary>
        /// Logout as an asynchronous operation.
        /// </summary>
        /// <param name="connection">The connection.</param>
        /// <param name="confirm">if set to <c>true</c> [confirm].</param>
        /// <returns>Task.</returns>
        public async Task LogoutAsync(IUserConnection connection, bool confirm)
        {

            var endSessionUrl = await connection.GetEndSessionUrlAsync(confirm);
            // Null entries are dropped; a null end-session URL with an AdditionalLogoutUri set
            // gives a single tab.
            var tabs = new List<Uri> { endSessionUrl, _options.AdditionalLogoutUri }.Where(x => x != null);

            // When both are null no form is shown and the call returns at once.
            if (tabs.Any())
            {
                var flow = new Flow.LogoutFlow(_options, tabs);
                await this.ExecuteFlowAsync(flow);
            }
        }

        private async void WebView_Navigated(object sender, CoreWebView2NavigationCompletedEventArgs e)
        {
            await CatchExceptionsAsync(() =>
            { 
                var webview = (WebView2)sender;          

                // Trace lines are recorded even when ShowTrace is off; the text box is simply not
                // shown.
                this.AddTrace($"Navigated to: {webview.Source.AbsoluteUri}");

                if (!this.BrowserVisible)
                {
                    // The first completed navigation uncovers the browser, which ExecuteFlowAsync
                    // covered before showing the form.
                    this.BrowserVisible = true;
                }

                return Task.CompletedTask;
            });
        }

        private async void DialogShown(object sender, EventArgs e)
        {
            await CatchExceptionsAsync(async () =>
            {
                try
                {
                    // A new WebView is created each time the form is shown; the WebView setter
                    // adds it to the container and hooks NavigationCompleted.
                    this.WebView = await CreateWebViewAsync(_options);
                    var oidcClient = CreateOidcClient(this.WebView, _options);

                    if (_selectedFlow.Flow != null)
                    {
                        await _selectedFlow.ExecuteAsync(oidcClient, this.WebView);
                    }

                    // Setting DialogResult closes the modal form and fires DialogClosing. Because
                    // the flow's result is already stored, Cancel returns without changing it.
                    this.DialogResult = DialogResult.OK;
                }
                finally
                {
                    // Runs whether the flow succeeded or threw, removing and disposing the view so
                    // the next showing starts with a new one.
                    this.WebView = null;
                }
            });
        }

        private async void DialogClosing(object sender, FormClosingEventArgs e)
        {
            await CatchExceptionsAsync(() =>
            {
                this.Visible = false;
                // When the user closes the form before the flow ends, Cancel stores a cancellation
                // error and cancels the token, so the flow stops and the wait in ExecuteFlowAsync
                // ends.
                _selectedFlow.Cancel();
                return Task.CompletedTask;
            });
        }

        private void AddTrace(string txt)
        {
            this.TraceText.Text += $"{txt}{Environment.NewLine}";
            // Moves the caret to the end and scrolls there, so the newest line stays in view.
            this.TraceText.SelectionStart = this.TraceText.Text.Length;
            this.TraceText.ScrollToCaret();
        }

        /// <summary>
        /// Wraps the async void handlers so an exception does not escape them. It becomes the error
        /// result of the active flow (skipped when no flow holds a result), and DialogResult Cancel
        /// closes the form.
        /// </summary>
        private async Task CatchExceptionsAsync(Func<Task> action)
        {
            try
            {
                await action.Invoke();
            }
            catch (Exception e)
            {
                _selectedFlow.Result?.SetValue(new LoginDialogResult(e));
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Dispatches to UI thread.
        /// </summary>
        /// <param name="action">The action.</param>
        private void DispatchToUIThread(Action action)
        {
            if (_dispatcher == null)
            {
                // With no dispatcher, the form is shown on the calling thread.
                action.Invoke();
            }
            else
            {
                // The Delegate overload: Mono's WindowsBase has no Invoke(Action).
                _dispatcher.Invoke((Delegate)action);
            }
        }

        /// <summary>
        /// Execute flow as an asynchronous operation.
        /// </summary>
        /// <param name="flow">The flow.</param>
        /// <returns>Task.</returns>
        private async Task<ConnectionToken> ExecuteFlowAsync(Flow.IFlow flow)
        {
            // SelectFlowAsync waits on a one-slot semaphore, so overlapping calls on one dialog
            // run one after another. Disposing the returned Cleanup clears the flow and result and
            // frees the slot.
            using (await _selectedFlow.SelectFlowAsync(flow))
            {
                this.BrowserVisible = false;
                // ShowDialog is modal, so this returns only after the form closes; the flow runs
                // meanwhile from the Shown handler.
                this.DispatchToUIThread(ShowDialogOptionalOwner);
                // Filled by the flow, by Cancel on close, or by CatchExceptionsAsync.
                var result = await _selectedFlow.Result.WaitForValue();
                // Covers the browser again so the next showing starts hidden until its first
                // navigation.
                this.BrowserVisible = false;

                if (result.IsError)
                {
                    throw new LoginException(result.Error.Message, result.Error);
                }

                return result.Token;
            }
        }

        /// <summary>
        /// Shows the optional owned dialog.
        /// </summary>
        private void ShowDialogOptionalOwner()
        {
            // WinForms throws when ShowDialog is called on a form that is already visible, so a
            // visible form is left as it is.
            if (this.Visible)
            {
                return;
            }

            if (_owner == null)
            {
                this.ShowDialog();
            }
            else
            {
                this.ShowDialog(_owner);
            }
        }

        private WebView2 WebView
        {
            get { return _webView; }
            set
            {
                if (_webView != null)
                {
                    // The old view is taken out of the container and disposed before the new one
                    // is attached, so at most one view is hosted.
                    this.BrowserContainer.Controls.Remove(_webView);
                    _webView.Dispose();
                    _webView.NavigationCompleted -= this.WebView_Navigated;
                    _webView = null;
                }

                _webView = value;

                if (_webView != null)
                {
                    this.BrowserContainer.Controls.Add(_webView);
                    _webView.NavigationCompleted += this.WebView_Navigated;
                    _webView.Show();
                }
            }
        }

        private static async Task<WebView2> CreateWebViewAsync(LoginDialogOptions options)
        {
            var browser = new WebView2
            {
                TabIndex = 0,
                Dock = DockStyle.Fill,
                Margin = new Padding(2),
                MinimumSize = new System.Drawing.Size(20, 20),
            };

            if (browser.CoreWebView2 == null)
            {
                // The user data folder is LocalApplicationData\.melnovo\webview2\ plus ClientId,
                // or "connect" when per-client data is off. For ClientId "abc" it ends in
                // webview2\abc, so each client keeps its own cookies and sessions.
                var appData = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), ".melnovo", "webview2", options.UseClientSpecificUserData ? options.ClientId : "connect");
                // A null browser folder uses the installed WebView2 runtime; only the OS primary
                // account single sign-on flag is passed, the other options stay null.
                var env = await CoreWebView2Environment.CreateAsync(null, appData, new CoreWebView2EnvironmentOptions(null, null, null, options.AllowSingleSignOnUsingOSPrimaryAccount, null));
                await browser.EnsureCoreWebView2Async(env);
            }

            // Runs after CoreWebView2 is initialized, since the selector subscribes to one of its
            // events.
            options.ClientCertificateSelector?.Setup(browser);

            return browser;
        }

        private static OidcClient CreateOidcClient(WebView2 webview, LoginDialogOptions options)
        {
            // Scopes are joined with spaces, for example openid and offline_access give "openid
            // offline_access". The WebBrowser wrapper lets OidcClient drive the embedded view.
            return new OidcClient(
                new OidcClientOptions
                {
                    Authority = options.Authority,
                    ClientId = options.ClientId,
                    ClientSecret = options.ClientSecret,
                    Scope = string.Join(" ", options.Scopes),
                    RedirectUri = options.RedirectUriStr,
                    FilterClaims = false,
                    IdentityTokenValidator = new JwtHandlerIdentityTokenValidator(),
                    StateLength = 32,
                    Browser = new WebBrowser(webview),
                });
        }

        /// <summary>
        /// Builds the layout from the form's resources and wires Shown and FormClosing, the two
        /// events that drive every flow.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(LoginDialog));
            this.HideBrowserPanel = new Panel();
            this.label1 = new Label();
            this.MelnovoImage = new PictureBox();
            this.BrowserContainer = new Panel();
            this.TraceContainer = new Panel();
            this.TraceText = new TextBox();
            this.HideBrowserPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)this.MelnovoImage).BeginInit();
            this.BrowserContainer.SuspendLayout();
            this.TraceContainer.SuspendLayout();
            this.SuspendLayout();

            // HideBrowserPanel
            this.HideBrowserPanel.BackColor = System.Drawing.Color.White;
            this.HideBrowserPanel.Controls.Add(this.label1);
            this.HideBrowserPanel.Controls.Add(this.MelnovoImage);
            resources.ApplyResources(this.HideBrowserPanel, "HideBrowserPanel");
            this.HideBrowserPanel.Name = "HideBrowserPanel";

            // label1
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";

            // MelnovoImage
            resources.ApplyResources(this.MelnovoImage, "MelnovoImage");
            this.MelnovoImage.Name = "MelnovoImage";
            this.MelnovoImage.TabStop = false;

            // BrowserContainer
            this.BrowserContainer.Controls.Add(this.HideBrowserPanel);
            resources.ApplyResources(this.BrowserContainer, "BrowserContainer");
            this.BrowserContainer.Name = "BrowserContainer";

            // TraceContainer
            this.TraceContainer.Controls.Add(this.TraceText);
            resources.ApplyResources(this.TraceContainer, "TraceContainer");
            this.TraceContainer.Name = "TraceContainer";

            // TraceText
            this.TraceText.BackColor = System.Drawing.Color.Black;
            resources.ApplyResources(this.TraceText, "TraceText");
            this.TraceText.ForeColor = System.Drawing.Color.Lime;
            this.TraceText.Name = "TraceText";
            this.TraceText.ReadOnly = true;

            // LoginDialog
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.FromArgb(238, 240, 242);
            this.Controls.Add(this.TraceContainer);
            this.Controls.Add(this.BrowserContainer);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "LoginDialog";
            this.FormClosing += this.DialogClosing;
            this.Shown += this.DialogShown;
            this.HideBrowserPanel.ResumeLayout(false);
            this.HideBrowserPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)this.MelnovoImage).EndInit();
            this.BrowserContainer.ResumeLayout(false);
            this.TraceContainer.ResumeLayout(false);
            this.TraceContainer.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
