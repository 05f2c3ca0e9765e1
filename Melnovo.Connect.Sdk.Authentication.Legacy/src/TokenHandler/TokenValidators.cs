/*
 * Checks an access token. The factory builds an identity wrapper on the configured authority with
 * the scope and its secret. It returns the JWT validator when the JWT handler can parse the
 * token's form, and the introspection validator otherwise. Both validators return
 * AuthenticationData: on success it holds the token and its expiry in local time; on failure
 * Success is false and it carries a message. The JWT validator also takes the scope as the
 * expected audience.
 */
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication.Legacy.Settings;
using Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers;
using Microsoft.IdentityModel.Tokens;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.TokenHandler
{
    /// <summary>
    /// A JWT is checked locally against the provider's signing keys; any other token is a
    /// reference token and goes to the provider's introspection endpoint.
    /// </summary>
    public class TokenHandlerFactory : ITokenHandlerFactory
    {
        private readonly ISettingsHandler _settingsHandler;

        public TokenHandlerFactory(ISettingsHandler settingsHandler)
        {
            _settingsHandler = settingsHandler;
        }

        public ITokenValidator Create(string accessToken, string scope, string scopeSecret)
        {
            // The authority is read from the settings on every Create, so a refreshed setting
            // applies to the next token.
            var identity = new IdentityWrapper(_settingsHandler.Setting.Authority, scope, scopeSecret);
            // CanReadToken looks only at the token's form, not its signature or claims, so a
            // malformed JWT still goes to the JWT validator and fails there.
            return new JwtSecurityTokenHandler().CanReadToken(accessToken)
                ? new JwtTokenValidator(identity)
                : (ITokenValidator)new IntrospectionTokenValidator(identity);
        }
    }

    /// <summary>
    /// Valid when signed by the provider, issued by it, meant for the scope and not expired.
    /// </summary>
    public class JwtTokenValidator : ITokenValidator
    {
        private readonly IIdentityWrapper _identity;

        public JwtTokenValidator(IIdentityWrapper identity)
        {
            _identity = identity;
        }

        public async Task<AuthenticationData> ValidateToken(string token, string scope, string scopeSecret)
        {
            // Discovery and key retrieval happen outside the try, so network or protocol errors
            // propagate instead of becoming a failed result.
            var disco = await _identity.GetDiscoveryDocumentAsync();
            // Lifetime checking is left at the TokenValidationParameters default, which is on, so
            // an expired token throws a SecurityTokenException.
            var parameters = new TokenValidationParameters
            {
                ValidIssuer = disco.Issuer,
                ValidAudience = scope,
                IssuerSigningKeys = await _identity.GetSigningKeys()
            };

            try
            {
                // The "exp" claim keeps its short name because the wrapper clears the inbound
                // claim map. A valid token without "exp" makes First throw
                // InvalidOperationException, which is not caught here.
                var exp = _identity.ValidateJwtToken(token, parameters).First(c => c.Type == "exp").Value;
                return new AuthenticationData
                {
                    AccessToken = token,
                    AccessTokenExpiresAt = DateTimeOffset.FromUnixTimeSeconds(long.Parse(exp)).LocalDateTime,
                    Success = true
                };
            }
            catch (SecurityTokenException e)
            {
                // Only SecurityTokenException and its subclasses, such as bad signature, wrong
                // issuer or audience, or expiry, are turned into Success false.
                return new AuthenticationData { Success = false, ErrorMessage = e.Message };
            }
        }
    }

    /// <summary>
    /// Valid while the provider reports the token active.
    /// </summary>
    public class IntrospectionTokenValidator : ITokenValidator
    {
        private readonly IIdentityWrapper _identity;

        public IntrospectionTokenValidator(IIdentityWrapper identity)
        {
            _identity = identity;
        }

        public async Task<AuthenticationData> ValidateToken(string token, string scope, string scopeSecret)
        {
            // An error reply from the provider throws OidcProtocolException. An inactive token is
            // not an error and yields Success false.
            var details = await _identity.IntrospectAsync(token);
            return details.IsActive
                ? new AuthenticationData { AccessToken = token, AccessTokenExpiresAt = details.ExpiresAt, Success = true }
                : new AuthenticationData { Success = false, ErrorMessage = "The token is not active" };
        }
    }
}
