/*
 * Builds the extra front-channel parameters of an OIDC login from the dialog options and the
 * per-open options, runs the login through the given OidcClient, and wraps either the tokens or
 * the error in a LoginDialogResult. Flags from both sources are joined with OR, so either one can
 * turn on prompt, prompt context or forced hints. The account and solution hints come from the
 * open options whenever those are not null.
 */
namespace Melnovo.Connect.Sdk.Winforms.Edge.Flow
{
    using System.Threading;
    using System.Threading.Tasks;
    using IdentityModel.Client;
    using IdentityModel.OidcClient;
    using Melnovo.Connect.Sdk.Authentication;
    using Microsoft.Web.WebView2.WinForms;

    /// <summary>
    /// Signs in with the authorization code flow; the hints of the open options win over those of
    /// the dialog options.
    /// </summary>
    internal class LoginFlow : IFlow
    {
        private readonly LoginDialogOptions _options;
        private readonly LoginDialogOpenOptions _openOptions;

        public LoginFlow(LoginDialogOptions options, LoginDialogOpenOptions openOptions)
        {
            _options = options;
            _openOptions = openOptions;
        }

        public async Task<LoginDialogResult> ExecuteAsync(OidcClient oidcClient, WebView2 webView, CancellationToken cancellationToken)
        {
            // The entries below are added on top of whatever Extra already supplies.
            var parameters = _options.Extra == null ? new Parameters() : Parameters.FromObject(_options.Extra);
            if (_openOptions.Prompt || _options.AlwaysSignIn)
            {
                // Prompt on the open options or AlwaysSignIn on the dialog options each add
                // prompt=login.
                parameters.Add("prompt", "login");
            }
            if (_openOptions.PromptContext || _options.PromptContext)
            {
                parameters.Add("prompt_context", "true");
            }
            if (_openOptions.ForceHints || _options.ForceHints)
            {
                parameters.Add("force_hints", "true");
            }
            // The login hint and the connection come only from the dialog options.
            AddIfSet(parameters, "login_hint", _options.LoginHint);
            AddIfSet(parameters, "connection", _options.Connection);
            // ?? falls back only on null, so an empty or blank open hint still wins and is then
            // dropped by AddIfSet, and no account_hint is sent at all.
            AddIfSet(parameters, "account_hint", _openOptions.AccountHint ?? _options.AccountHint);
            AddIfSet(parameters, "solution_hint", _openOptions.SolutionHint ?? _options.SolutionHint);

            var result = await oidcClient.LoginAsync(new LoginRequest { FrontChannelExtraParameters = parameters }, cancellationToken);
            if (result.IsError)
            {
                // A failed login comes back as a result carrying the exception; it is not thrown.
                return new LoginDialogResult(new LoginException(result.Error));
            }

            // The access token's expiry is converted to local time.
            return new LoginDialogResult(new ConnectionToken
            {
                AccessToken = result.AccessToken,
                RefreshToken = result.RefreshToken,
                IdentityToken = result.IdentityToken,
                ExpiresAt = result.AccessTokenExpiration.LocalDateTime
            });
        }

        private static void AddIfSet(Parameters parameters, string name, string value)
        {
            // Null, empty and whitespace values are skipped.
            if (!string.IsNullOrWhiteSpace(value))
            {
                parameters.Add(name, value);
            }
        }
    }
}
