/*
 * Calls the identity provider for the token validators. Each public call first fetches the
 * discovery document from the authority through the protocol handler. It then uses the issuer, the
 * introspection endpoint, the userinfo endpoint or the key-set URI from that document. One
 * HttpClient per wrapper serves both direct requests and the protocol handler. The factory makes a
 * new wrapper for each token it checks.
 */
using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using IdentityModel.Client;
using Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers.Models;
using Microsoft.IdentityModel.Tokens;

namespace Melnovo.Connect.Sdk.Authentication.Legacy.Wrappers
{
    /// <summary>
    /// Calls the identity provider at the authority; introspection authenticates as the API scope
    /// with its secret.
    /// </summary>
    public class IdentityWrapper : IIdentityWrapper
    {
        /// <summary>
        /// Shared with the protocol handler built in the constructor, so all requests of one
        /// wrapper go through this client.
        /// </summary>
        private readonly HttpClient _httpClient = new HttpClient();
        private readonly OidcProtocolHandler _protocol;
        private readonly string _authority;
        private readonly string _scope;
        private readonly string _scopeSecret;

        public IdentityWrapper(string authority, string scope, string scopeSecret)
        {
            _authority = authority;
            _scope = scope;
            _scopeSecret = scopeSecret;
            _protocol = new OidcProtocolHandler(_httpClient);
        }

        public async Task<DiscoveryDocumentDetails> GetDiscoveryDocumentAsync()
        {
            var disco = await DiscoverAsync();
            return new DiscoveryDocumentDetails { Issuer = disco.Issuer };
        }

        public async Task<IntrospectDetails> IntrospectAsync(string token)
        {
            var disco = await DiscoverAsync();
            // The API authenticates at the introspection endpoint with its own scope name and
            // secret as client credentials. A null token throws only after discovery has run, and
            // the request is disposed when the method ends.
            using var request = new TokenIntrospectionRequest
            {
                Address = disco.IntrospectionEndpoint,
                ClientId = _scope,
                ClientSecret = _scopeSecret,
                Token = token ?? throw new ArgumentNullException(nameof(token))
            };
            var response = await _httpClient.IntrospectTokenAsync(request);
            // Only a failed call throws, carrying the HTTP status. A successful reply for an
            // inactive token returns IsActive false.
            if (response.IsError)
            {
                throw new OidcProtocolException("Token introspection failed: " + response.Error, response.HttpStatusCode);
            }

            // "exp" is seconds since the Unix epoch and becomes local time; when the claim is
            // absent, ExpiresAt stays null.
            var exp = response.Claims.FirstOrDefault(c => c.Type == "exp")?.Value;
            return new IntrospectDetails
            {
                IsActive = response.IsActive,
                ExpiresAt = exp == null ? (DateTime?)null : DateTimeOffset.FromUnixTimeSeconds(long.Parse(exp)).LocalDateTime
            };
        }

        public async Task<UserInfoDetails> GetUserInfoAsync(string token)
        {
            var disco = await DiscoverAsync();
            using var request = new UserInfoRequest { Address = disco.UserInfoEndpoint, Token = token };
            return new UserInfoDetails { Claims = (await _protocol.GetUserInfoAsync(request)).Claims };
        }

        public async Task<ICollection<SecurityKey>> GetSigningKeys()
        {
            var disco = await DiscoverAsync();
            // Downloads the JSON Web Key Set from the discovered URI and keeps the keys usable for
            // signature checks.
            return new JsonWebKeySet(await _httpClient.GetStringAsync(disco.JwksUri)).GetSigningKeys();
        }

        public IEnumerable<Claim> ValidateJwtToken(string token, TokenValidationParameters validationParameters)
        {
            var handler = new JwtSecurityTokenHandler();
            // Clearing the map keeps short claim names such as "exp" and "sub" unchanged; the JWT
            // validator relies on this when it looks up "exp".
            handler.InboundClaimTypeMap.Clear();
            return handler.ValidateToken(token, validationParameters, out _).Claims;
        }

        /// <summary>
        /// Every caller re-runs discovery, so one JWT check queries the document twice: once for
        /// the issuer and once for the keys.
        /// </summary>
        private Task<DiscoveryDocumentResponse> DiscoverAsync() => _protocol.GetDiscoveryDocumentAsync(_authority, true);
    }
}
