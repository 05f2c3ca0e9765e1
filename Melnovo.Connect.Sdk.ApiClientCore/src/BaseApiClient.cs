/*
 * Shared base for the service API clients, sending authenticated HTTP requests and turning
 * responses into typed objects, JSON trees, strings or streams. Every public-facing helper funnels
 * into RequestAsync. RequestAsync fetches a bearer token from the connection, adds an optional
 * X-Account header and JSON body, and sends through the shared HttpClient. A non-success status
 * becomes a ConnectSdkHttpException instead of a returned response. Paging and batching helpers
 * build query strings on top of the GET helpers and read HAL-style "_embedded" arrays.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Text;
using System.Threading.Tasks;
using Melnovo.Connect.Sdk.Authentication;
using Melnovo.Connect.Sdk.Core;
using Newtonsoft.Json.Linq;

namespace Melnovo.Connect.Sdk.ApiClientCore
{
    public abstract class BaseApiClient
    {
        private readonly IConnection _connection;
        private readonly HttpClient _httpClient;
        private readonly IConnectLogger _logger;

        /// <summary>
        /// Upper bound on values per batched request; for example 60 ids give three requests of 25,
        /// 25 and 10 values.
        /// </summary>
        protected const int MaxIds = 25;

        protected IConnection Connection => _connection;
        protected HttpClient HttpClient => _httpClient;
        protected IConnectLogger Logger => _logger;

        protected BaseApiClient(IConnection connection, HttpClient httpClient, IConnectLogger logger)
        {
            _connection = connection;
            _httpClient = httpClient;
            _logger = logger;
        }

        /// <summary>
        /// Helper method to batch requests using the specified maxIds.
        /// </summary>
        /// <param name="values">The values used to batch on.</param>
        /// <param name="path">Uri path</param>
        /// <param name="paramName">The name of the query parameter to batch</param>
        /// <param name="queryFunc">The func getter used to call the GetAsync method.</param>
        protected async Task<IEnumerable<T>> BatchQuery<T>(IEnumerable<string> values, string path, string paramName, Func<string, Task<IEnumerable<T>>> queryFunc)
        {
            // A null list still makes exactly one request, with null passed as the parameter
            // value.
            if (values == null)
            {
                path = UriHelper.SetQueryParam(path, paramName, (string)null);

                return await queryFunc(path);
            }

            // Each batch from the value list becomes its own path, with the parameter set to that
            // batch's values.
            var requests = values.Batch(MaxIds).Select(x => UriHelper.SetQueryParam(path, paramName, x)).ToList();

            // All requests are started before any is awaited, so the batches run at the same time.
            // An empty list starts none and yields an empty result.
            var requestTasks = requests.Select(x => queryFunc(x)).ToList();

            // If any batch fails, WhenAll rethrows and the results of the other batches are
            // dropped.
            await Task.WhenAll(requestTasks);

            // Result does not block here because every task has finished. Items come out in batch
            // order.
            return requestTasks.SelectMany(x => x.Result).ToList();
        }

        /// <summary>
        /// Limit and nextToken are only added when set. A response with no nextToken gives a null
        /// NextToken, which marks the last page.
        /// </summary>
        protected async Task<PagedQueryResponse<T>> QueryAsyncWithEmbeddedResponseAndPaging<T>(string path, string embedded, Paging paging, string account = null)
        {
            if (paging.Limit != null)
                path = UriHelper.SetQueryParam(path, "limit", paging.Limit.ToString());

            if (paging.NextToken != null)
                path = UriHelper.SetQueryParam(path, "nextToken", paging.NextToken);

            var jRoot = await GetAsJObjectAsync(path, account);

            return new PagedQueryResponse<T>
            {
                NextToken = jRoot.GetNextToken(),
                Items = jRoot.GetEmbedded(embedded)?.Select(x => ConnectJsonConvert.DeserializeObject<T>(x.ToString())) ?? Enumerable.Empty<T>()
            };
        }

        protected async Task<IEnumerable<T>> QueryAsyncWithEmbeddedResponse<T>(string path, string embedded, string account = null)
        {
            var result = await GetAsJObjectAsync(path, account);

            return result.GetEmbedded(embedded)?.Select(x => ConnectJsonConvert.DeserializeObject<T>(x.ToString())) ?? Enumerable.Empty<T>();
        }

        /// <summary>
        /// Calls the get method asynchronously
        /// </summary>
        /// <param name="path">Api endpoint</param>
        protected async Task<T> GetAsync<T>(string path, string account = null)
        {
            return ConnectJsonConvert.DeserializeObject<T>(await GetAsStringAsync(path, account));
        }

        /// <summary>
        /// Calls the get method asynchronously and converts the returned string into a Json Object
        /// </summary>
        /// <param name="path">Api endpoint</param>
        protected async Task<JObject> GetAsJObjectAsync(string path, string account = null)
        {
            // The response is disposed as soon as its body has been parsed.
            using (var response = await GetAsync(path, account))
            {
                return await response.Content.ReadAsJObjectAsync();
            }
        }

        /// <summary>
        /// Calls the get method asynchronously and converts the returned string into a Stream
        /// </summary>
        /// <param name="path">Api endpoint</param>
        protected async Task<Stream> GetAsStreamAsync(string path, string account = null)
        {
            using (var response = await GetAsync(path, account))
            {
                var resultAsString = await response.Content.ReadAsStringAsync();
                // The body is read as base64 text and decoded into memory, so the stream stays
                // usable after the response is disposed.
                return new MemoryStream(Convert.FromBase64String(resultAsString));
            }
        }

        /// <summary>
        /// Calls the get method asynchronously and converts the returned string into the generic value
        /// </summary>
        /// <param name="path">Api endpoint</param>
        protected async Task<string> GetAsStringAsync(string path, string account = null, IConnection connection = null)
        {
            // A non-null connection replaces the client's own connection as the token source for
            // this call only.
            using (var response = await GetAsync(path, account, connection))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }

        /// <summary>
        /// Calls the get method asynchronously and returns the http response object
        /// </summary>
        /// <param name="path">Api endpoint</param>
        protected async Task<HttpResponseMessage> GetAsync(string path, string account = null, IConnection connection = null)
        {
            return await RequestAsync(HttpMethod.Get, path, null, account, connection);
        }

        protected async Task<T> PostAsync<T>(string path, string json, string account = null)
        {
            return ConnectJsonConvert.DeserializeObject<T>(await PostAsync(path, json, account));
        }

        protected async Task<string> PostAsync(string path, string json, string account = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            // Post is the only verb whose helper passes a cancellation token down to the send.
            using (var response = await RequestAsync(HttpMethod.Post, path, json, account, null, cancellationToken))
            {
                return await response.Content.ReadAsStringAsync();
            }
        }

        protected async Task DeleteAsync(string path, string account = null)
        {
            // The body is ignored. A failure status already throws inside RequestAsync, so
            // returning normally means success.
            using (var response = await RequestAsync(HttpMethod.Delete, path, null, account))
            {
            }
        }

        protected async Task DeleteAsync(string path, string json, string account = null)
        {
            using (var response = await RequestAsync(HttpMethod.Delete, path, json, account))
            {
            }
        }

        protected async Task<T> PutAsync<T>(string path, string json, string account = null)
        {
            using (var response = await PutAsync(path, json, account).ConfigureAwait(false))
            {
                return ConnectJsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
        }

        protected async Task<HttpResponseMessage> PutAsync(string path, string json, string account = null)
        {
            return await RequestAsync(HttpMethod.Put, path, json, account);
        }

        /// <summary>
        /// On success the response is returned undisposed and the caller owns it. On failure it is
        /// disposed here before the exception is thrown.
        /// </summary>
        private async Task<HttpResponseMessage> RequestAsync(HttpMethod method, string path, string json, string account, IConnection connection = null, CancellationToken cancellationToken = default(CancellationToken))
        {
            Logger.LogInformation(method.Method + " " + path);
            using (var request = new HttpRequestMessage(method, path))
            {
                Logger.LogDebug("Add authorization header for " + path);
                // Add synchrounously instead of through the constructor to avoid unwrapping the Task that forces a task switch to the threadpool
                await AddAuthorizationHeaderAsync(request, connection);

                // Blank or whitespace accounts send no X-Account header.
                if (!string.IsNullOrWhiteSpace(account))
                {
                    Logger.LogDebug("Adding X-Account header " + account);

                    request.Headers.Add("X-Account", account);
                }

                // A blank or whitespace body sends no content, so DELETE and PUT calls with empty
                // json carry no body.
                if (!string.IsNullOrWhiteSpace(json))
                {
                    Logger.LogDebug("Adding request body");
                    request.Content = new StringContent(json, Encoding.UTF8, "application/json");
                }

                Logger.LogDebug($"Sending {method} request to {path}");
                var response = await HttpClient.SendAsync(request, cancellationToken);

                // Only 2xx statuses pass. Anything else, for example 404, becomes a
                // ConnectSdkHttpException holding the status and body text.
                if (response.IsSuccessStatusCode)
                {
                    Logger.LogInformation("Successfully got results from " + path);
                    return response;
                }

                var exp = await MakeHttpResponseException(response, cancellationToken);
                response.Dispose();

                Logger.LogError(exp, $"Failed to send {method} request to {path}");
                throw exp;
            }
        }

        /// <summary>
        /// A token is requested for every request, so any refresh depends on the connection's
        /// GetAccessTokenAsync.
        /// </summary>
        protected async Task AddAuthorizationHeaderAsync(HttpRequestMessage request, IConnection connection = null)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }
            var headers = request.Headers;
            var token = await (connection ?? Connection).GetAccessTokenAsync();
            headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
        }

        private async Task<ConnectSdkHttpException> MakeHttpResponseException(HttpResponseMessage response, CancellationToken cancellationToken = default(CancellationToken))
        {
            var message = response.ReasonPhrase;
            // An unknown content length (null) also passes this check, so the body is read
            // whenever its length is not known to be zero.
            if (response.Content != null && response.Content.Headers?.ContentLength != 0)
            {
                try
                {
                    message = await response.Content.ReadAsStringAsync();
                    // Make sure it's nice
                    if (response.Content.Headers?.ContentType?.MediaType == "application/json" ||
                        response.Content.Headers?.ContentType?.MediaType == "application/problem+json")
                    {
                        message = JToken.Parse(message).ToString();
                    }
                }
                catch (Exception any)
                {
                    Logger.LogError(any, "Failed to read body for error response");
                    message = response.ReasonPhrase;
                }
            }

            return new ConnectSdkHttpException(message, response.StatusCode);
        }
    }
}
