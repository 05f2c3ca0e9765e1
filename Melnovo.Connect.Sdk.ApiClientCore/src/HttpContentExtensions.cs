/*
 * Reads HTTP content as text and parses it into a JSON object. JObject.Parse throws on bodies that
 * are not a single JSON object, such as arrays.
 */
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Melnovo.Connect.Sdk.ApiClientCore
{
    internal static class HttpContentExtensions
    {
        public static async Task<JObject> ReadAsJObjectAsync(this HttpContent content)
        {
            var response = await content.ReadAsStringAsync();
            return JObject.Parse(response);
        }
    }
}
