/*
 * Helpers that read paging fields out of a parsed response. GetEmbedded picks the "doc:"-prefixed
 * array under "_embedded", GetItems reads the "items" array, and GetNextToken reads "nextToken".
 */
using System;
using Newtonsoft.Json.Linq;

namespace Melnovo.Connect.Sdk.ApiClientCore
{
    public static class JTokenExtensions
    {
        public static JArray GetEmbedded(this JToken jToken, string name)
        {
            if (jToken == null)
                throw new ArgumentNullException(nameof(jToken));

            // A token found under the name that is not an array yields null rather than throwing.
            return jToken.SelectToken("_embedded")
                .SelectToken($"doc:{name}") as JArray;
        }

        public static JArray GetItems(this JToken jToken, string name)
        {
            if (jToken == null)
                throw new ArgumentNullException(nameof(jToken));

            return jToken.SelectToken("items") as JArray;
        }

        public static string GetNextToken(this JToken jToken)
        {
            if (jToken == null)
                throw new ArgumentNullException(nameof(jToken));

            var nextToken = jToken.SelectToken("nextToken");

            if (nextToken == null)
            {
                return null;
            }

            // For a string value ToString returns the raw text without quotes, which can be passed
            // straight back as a query value.
            return nextToken.ToString();
        }
    }
}
