// Stand-in for JwtHandlerIdentityTokenValidator of the package IdentityModel.OidcClient.IdentityTokenValidator
// (not served here): checks an identity token's RS256 signature against the provider's key set,
// its issuer, its audience (the client id) and its lifetime, with System.IdentityModel.Tokens.Jwt.
using System;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using IdentityModel.OidcClient.Results;
using Microsoft.IdentityModel.Tokens;

namespace IdentityModel.OidcClient
{
    public class JwtHandlerIdentityTokenValidator : IIdentityTokenValidator
    {
        public Task<IdentityTokenValidationResult> ValidateAsync(string identityToken, OidcClientOptions options, CancellationToken cancellationToken = default)
        {
            var handler = new JwtSecurityTokenHandler();
            // Claims keep the names the provider gave them (sub, email, ...).
            handler.InboundClaimTypeMap.Clear();
            var parameters = new TokenValidationParameters
            {
                ValidIssuer = options.ProviderInformation.IssuerName,
                ValidateIssuer = options.Policy.ValidateTokenIssuerName,
                ValidAudience = options.ClientId,
                IssuerSigningKeys = options.ProviderInformation.KeySet.Keys.Select(key => new JsonWebKey { Kty = key.Kty, Kid = key.Kid, Alg = key.Alg, N = key.N, E = key.E }),
                ValidAlgorithms = options.Policy.ValidSignatureAlgorithms,
                ClockSkew = options.ClockSkew,
                NameClaimType = JwtClaimTypes.Name,
                RoleClaimType = JwtClaimTypes.Role
            };

            try
            {
                var user = handler.ValidateToken(identityToken, parameters, out var token);
                return Task.FromResult(new IdentityTokenValidationResult { User = user, SignatureAlgorithm = ((JwtSecurityToken)token).Header.Alg });
            }
            catch (Exception e) when (e is SecurityTokenException || e is ArgumentException)
            {
                return Task.FromResult(new IdentityTokenValidationResult { Error = e.Message });
            }
        }
    }
}
