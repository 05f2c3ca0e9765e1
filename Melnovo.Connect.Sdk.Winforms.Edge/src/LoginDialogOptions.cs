namespace Melnovo.Connect.Sdk.Winforms.Edge
{
    using System;
    using System.Linq;
    using System.Reflection;
    using Melnovo.Connect.Sdk.Authentication;

    /// <summary>
    /// Login dialog options.
    /// </summary>
    public class LoginDialogOptions : AuthenticationOptions, ILoginDialogOptions
    {
        /// <summary>
        /// The redirect uri.
        /// </summary>
        private string _redirectUri;

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogOptions" /> class.
        /// </summary>
        public LoginDialogOptions()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LoginDialogOptions" /> class.
        /// </summary>
        /// <param name="options">The options.</param>
        public LoginDialogOptions(AuthenticationOptions options) : this()
        {
            // Copies every public instance property of the given options onto this one by
            // reflection, so the source must have a runtime type whose properties all exist and
            // are settable here.
            foreach (var prop in options.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.SetProperty | BindingFlags.GetProperty).ToArray())
            {
                prop.SetValue(this, prop.GetValue(options));
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether [use client specific user data].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use client specific user data]; otherwise, <c>false</c>.
        /// </value>
        public bool UseClientSpecificUserData { get; set; } = true;

        /// <summary>
        /// Gets or sets the response type.
        /// </summary>
        /// <value>
        /// The response type.
        /// </value>
        public string ResponseType { get; set; } = "code id_token";

        /// <summary>
        /// Automates from environment.
        /// </summary>
        public void AutomateFromEnvironment()
        {
            // Each hint is read from an environment variable; a missing, empty or whitespace value
            // becomes null.
            this.LoginHint = GetFromEnvironment("MELNOVO_CONNECT_AUTO_USERNAME");
            this.AccountHint = GetFromEnvironment("MELNOVO_CONNECT_AUTO_ACCOUNT");
            this.SolutionHint = GetFromEnvironment("MELNOVO_CONNECT_AUTO_SOLUTION");
            this.Connection = GetFromEnvironment("MELNOVO_CONNECT_AUTO_CONNECTION");
            // ForceHints turns on when any of the login, account or solution hints is set; the
            // connection value alone does not turn it on.
            ForceHints = new[] { LoginHint, AccountHint, SolutionHint }.Any(s => !string.IsNullOrWhiteSpace(s));

            string GetFromEnvironment(string environmentVariable)
            {
                var envvalue = Environment.GetEnvironmentVariable(environmentVariable);
                if (string.IsNullOrWhiteSpace(envvalue))
                {
                    return null;
                }

                return envvalue;
            }
        }

        /// <summary>
        /// Gets or sets the redirect uri.
        /// </summary>
        /// <value>
        /// The redirect uri.
        /// </value>
        public Uri RedirectUri
        {
            get
            {
                // Builds a new Uri from the stored string on every read.
                return _redirectUri == null ? null : new Uri(_redirectUri);
            }

            set
            {
                // The Uri and string properties share one backing field, so setting either one
                // replaces the other.
                _redirectUri = value?.ToString();
            }
        }

        /// <summary>
        /// Gets or sets the redirect uri.
        /// </summary>
        /// <value>
        /// The redirect uri.
        /// </value>
        public string RedirectUriStr
        {
            get
            {
                return _redirectUri;
            }

            set
            {
                _redirectUri = value;
            }
        }

        /// <summary>
        /// Gets or sets the extra.
        /// </summary>
        /// <value>
        /// The extra.
        /// </value>
        public object Extra { get; set; }

        /// <summary>
        /// Gets or sets the login hint.
        /// </summary>
        /// <value>
        /// The login hint.
        /// </value>
        public string LoginHint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [force hints].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [force hints]; otherwise, <c>false</c>.
        /// </value>
        public bool ForceHints { get; set; }

        /// <summary>
        /// Gets or sets the account hint.
        /// </summary>
        /// <value>
        /// The account hint.
        /// </value>
        public string AccountHint { get; set; }

        /// <summary>
        /// Gets or sets the solution hint.
        /// </summary>
        /// <value>
        /// The solution hint.
        /// </value>
        public string SolutionHint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [prompt context].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [prompt context]; otherwise, <c>false</c>.
        /// </value>
        public bool PromptContext { get; set; }

        /// <summary>
        /// Gets or sets the connection.
        /// </summary>
        /// <value>
        /// The connection.
        /// </value>
        public string Connection { get; set; }

        /// <summary>
        /// Gets or sets the additional logout URI.
        /// </summary>
        /// <value>
        /// The additional logout URI.
        /// </value>
        public Uri AdditionalLogoutUri { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [use dispatcher].
        /// </summary>
        /// <value>
        ///   <c>true</c> if [use dispatcher]; otherwise, <c>false</c>.
        /// </value>
        public bool UseDispatcher { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [always sign in].
        /// </summary>
        /// <value>
        /// <c>true</c> if [always sign in]; otherwise, <c>false</c>.
        /// </value>
        public bool AlwaysSignIn { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [show trace].
        /// </summary>
        /// <value>
        /// <c>true</c> if [show trace]; otherwise, <c>false</c>.
        /// </value>
        public bool ShowTrace { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether [allow sso using os primary account].
        /// </summary>
        /// <value>
        /// <c>true</c> if [allow sso using os primary account]; otherwise, <c>false</c>.
        /// </value>
        public bool AllowSingleSignOnUsingOSPrimaryAccount { get; set; }

        /// <summary>
        /// Gets or sets the client certificate selector.
        /// </summary>
        /// <value>
        /// The client certificate selector.
        /// </value>
        public ICertificateSelector ClientCertificateSelector { get; set; }

        /// <summary>
        /// Validates this instance.
        /// </summary>
        /// <exception cref="System.ArgumentException">Authority</exception>
        /// <exception cref="System.ArgumentException">ClientId</exception>
        /// <exception cref="System.Exception">
        /// RedirectUri must be set
        /// or
        /// Scopes must contain at a minimum: openid offline_access
        /// </exception>
        public void Validate()
        {
            // Authority, client id and redirect uri must be non-blank, and the scopes must include
            // both openid and offline_access; the first rule that fails throws.
            if (string.IsNullOrWhiteSpace(this.Authority))
            {
                throw new ArgumentException(nameof(Authority));
            }

            if (string.IsNullOrWhiteSpace(this.ClientId))
            {
                throw new ArgumentException(nameof(ClientId));
            }

            if (string.IsNullOrWhiteSpace(this.RedirectUriStr))
            {
                throw new Exception("RedirectUri must be set");
            }

            if (!this.Scopes.Contains("openid") || !this.Scopes.Contains("offline_access"))
            {
                throw new Exception("Scopes must contain at a minimum: openid offline_access");
            }
        }
    }
}
