// Stand-in for the Connect Account Management REST API (/am/v1/): accounts (list with filters and
// paging, get, icon, create, update, delete) and regions, over an in-memory store. Every request
// needs a bearer token that the identity provider reports active (token introspection with this
// API's own client credentials).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace ConnectStubs
{
    public class AccountManagementApi : HttpStub
    {
        private const string BasePath = "/am/v1/";
        private readonly HttpClient _http = new HttpClient();
        private readonly string _authority;
        private readonly string _clientId;
        private readonly string _clientSecret;
        private readonly List<JObject> _accounts = new List<JObject>();
        private readonly Dictionary<string, byte[]> _icons = new Dictionary<string, byte[]>();
        private readonly List<JObject> _regions = new List<JObject>();

        public AccountManagementApi(string authority, string clientId, string clientSecret, int port = 0) : base(port)
        {
            _authority = authority;
            _clientId = clientId;
            _clientSecret = clientSecret;
        }

        public Uri BaseAddress => new Uri(Root + BasePath);

        public void AddRegion(string label, string value, string legacyValue)
        {
            lock (_regions)
            {
                _regions.Add(new JObject { ["label"] = label, ["value"] = value, ["legacyValue"] = legacyValue });
            }
        }

        public string AddAccount(string name)
        {
            var id = Guid.NewGuid().ToString();
            lock (_accounts)
            {
                _accounts.Add(new JObject { ["id"] = id, ["name"] = name, ["type"] = "Corporate", ["enabled"] = true, ["status"] = "Active" });
            }

            return id;
        }

        public void SetIcon(string accountId, byte[] image)
        {
            lock (_accounts)
            {
                _icons[accountId] = image;
            }
        }

        protected override async Task HandleAsync(HttpListenerContext context)
        {
            var request = context.Request;
            var response = context.Response;
            var path = request.Url.AbsolutePath;
            if (!path.StartsWith(BasePath, StringComparison.Ordinal))
            {
                Problem(response, 404, "No such resource");
                return;
            }
            if (!await IsAuthorizedAsync(request.Headers["Authorization"]))
            {
                Problem(response, 401, "A valid bearer token is required");
                return;
            }

            var segments = path.Substring(BasePath.Length).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            lock (_accounts)
            {
                switch (request.HttpMethod + " " + (segments.Length > 0 ? segments[0] : string.Empty) + "/" + segments.Length)
                {
                    case "GET regions/1":
                        lock (_regions)
                        {
                            SendJson(response, 200, new JArray(_regions));
                        }
                        return;
                    case "GET accounts/1":
                        List(request, response);
                        return;
                    case "POST accounts/1":
                        Create(JObject.Parse(ReadBody(request)), response);
                        return;
                }

                var account = segments.Length > 1 && segments[0] == "accounts" ? _accounts.FirstOrDefault(a => (string)a["id"] == segments[1]) : null;
                if (account == null)
                {
                    Problem(response, 404, segments.Length > 1 ? $"Account '{segments[1]}' not found" : "No such resource");
                    return;
                }
                switch (request.HttpMethod + " " + segments.Length)
                {
                    case "GET 2":
                        SendJson(response, 200, account);
                        return;
                    case "GET 3" when segments[2] == "icon":
                        if (_icons.TryGetValue(segments[1], out var icon))
                        {
                            Send(response, 200, "text/plain", Convert.ToBase64String(icon));
                        }
                        else
                        {
                            Problem(response, 404, $"Account '{segments[1]}' has no icon");
                        }
                        return;
                    case "PUT 2":
                        foreach (var property in JObject.Parse(ReadBody(request)).Properties().Where(p => p.Value.Type != JTokenType.Null && p.Name != "id"))
                        {
                            account[property.Name] = property.Value;
                        }
                        SendJson(response, 200, account);
                        return;
                    case "DELETE 2":
                        _accounts.Remove(account);
                        _icons.Remove(segments[1]);
                        Send(response, 204, null, null);
                        return;
                    default:
                        Problem(response, 405, "Method not allowed");
                        return;
                }
            }
        }

        private void List(HttpListenerRequest request, HttpListenerResponse response)
        {
            var query = request.QueryString;
            IEnumerable<JObject> found = _accounts;
            foreach (var field in new[] { "connection", "name", "number", "globalCompanyId", "manager" })
            {
                if (query[field] != null)
                {
                    found = found.Where(a => string.Equals((string)a[field], query[field], StringComparison.OrdinalIgnoreCase));
                }
            }
            if (query["domain"] != null)
            {
                found = found.Where(a => a["domains"] is JArray domains && domains.Any(d => string.Equals((string)d, query["domain"], StringComparison.OrdinalIgnoreCase)));
            }
            if (query["ids"] != null)
            {
                var ids = query["ids"].Split(',');
                found = found.Where(a => ids.Contains((string)a["id"]));
            }
            if (query["includePersonal"] == "false")
            {
                found = found.Where(a => (string)a["type"] != "MyWork");
            }

            var all = found.ToList();
            var start = int.TryParse(query["nextToken"], out var offset) ? offset : 0;
            var limit = int.TryParse(query["limit"], out var size) ? size : all.Count;
            var page = all.Skip(start).Take(limit).ToList();
            var reply = new JObject { ["_embedded"] = new JObject { ["doc:accounts"] = new JArray(page) } };
            if (start + page.Count < all.Count)
            {
                reply["nextToken"] = (start + page.Count).ToString();
            }
            SendJson(response, 200, reply);
        }

        private void Create(JObject account, HttpListenerResponse response)
        {
            if (string.IsNullOrWhiteSpace((string)account["name"]))
            {
                Problem(response, 400, "An account needs a name");
                return;
            }
            account["id"] = Guid.NewGuid().ToString();
            _accounts.Add(account);
            SendJson(response, 201, account);
        }

        private async Task<bool> IsAuthorizedAsync(string authorization)
        {
            if (authorization == null || !authorization.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }
            var discovery = JObject.Parse(await _http.GetStringAsync(_authority + "/.well-known/openid-configuration"));
            using (var introspection = new HttpRequestMessage(HttpMethod.Post, (string)discovery["introspection_endpoint"]))
            {
                introspection.Headers.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.UTF8.GetBytes(_clientId + ":" + _clientSecret)));
                introspection.Content = new FormUrlEncodedContent(new Dictionary<string, string> { ["token"] = authorization.Substring(7) });
                using (var reply = await _http.SendAsync(introspection))
                {
                    return reply.IsSuccessStatusCode && (bool?)JObject.Parse(await reply.Content.ReadAsStringAsync())["active"] == true;
                }
            }
        }

        private static void Problem(HttpListenerResponse response, int status, string detail)
        {
            Send(response, status, "application/problem+json", new JObject { ["status"] = status, ["title"] = ((HttpStatusCode)status).ToString(), ["detail"] = detail }.ToString());
        }
    }
}
