/*
 * Wraps three IdentityModel HttpClient calls (discovery, client credentials token and user info)
 * behind one helper that turns failures into OidcProtocolException. Each public method passes a
 * lambda and two messages to OidcProtocolRequest, which awaits the call, rejects a null response
 * and rejects any response whose IsError is set. Otherwise the typed response is returned
 * unchanged.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel.Client;

namespace Melnovo.Connect.Sdk.Authentication
{
    public class OidcProtocolHandler
    {
        private readonly HttpClient _httpClient;
        public OidcProtocolHandler(HttpClient httpClient)
        {
            _httpClient = httpClient;
        }

        public async Task<DiscoveryDocumentResponse> GetDiscoveryDocumentAsync(string authority, bool validateEndpoints)
        {
            // The request is disposed when the method exits, so the call has to be awaited inside
            // this scope rather than returned as an unawaited task.
            using var request = new DiscoveryDocumentRequest
            {
                Address = authority,
                Policy = new DiscoveryPolicy
                {
                    ValidateEndpoints = validateEndpoints
                }
            };
            return await OidcProtocolRequest(
                () => _httpClient.GetDiscoveryDocumentAsync(request),
                "Null response when retrieving OIDC Discovery Document",
                "Error retrieving the OIDC Discovery Document");
        }

        public async Task<TokenResponse> RequestClientCredentialsTokenAsync(ClientCredentialsTokenRequest request) =>
            await OidcProtocolRequest(
                () => _httpClient.RequestClientCredentialsTokenAsync(request),
                "Null response when retrieving OIDC Token using Client Credentials",
                "Error retrieving the OIDC Token using Client Credentials");

        public async Task<UserInfoResponse> GetUserInfoAsync(UserInfoRequest request) =>
            await OidcProtocolRequest(
                () => _httpClient.GetUserInfoAsync(request),
                "Null response when retrieving User Info",
                "Failed to load the users profile.");

        private static async Task<T> OidcProtocolRequest<T>(Func<Task<T>> request, string nullMessage, string errorMessage) where T : ProtocolResponse
        {
            var response = await request.Invoke();

            if (response == null) throw new OidcProtocolException(nullMessage);

            // The inner exception is the response's captured exception, which can be null when the
            // error came back from the server rather than from a throw.
            if (response.IsError) throw new OidcProtocolException(errorMessage, response.Exception);

            return response;
        }
    }
}
