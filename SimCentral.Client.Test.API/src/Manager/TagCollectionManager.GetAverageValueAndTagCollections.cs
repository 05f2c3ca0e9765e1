/*
 * Provides script-callable queries for a simulation's tag collections: checking a collection's
 * historian provider, reading a tag's value, timestamp and quality, listing all collections, and
 * reading one collection. The exported methods await a matching _FileSystemAccess method on this
 * class. The _DirectAccess variants send the request through HelperDirectAccess.Execute, passing
 * an interface name, a method name, positional parameters, this.clientDataAccess and a timeout
 * taken from the filtered apiOptions. On both paths a Response is used only when its State is
 * Success and its Value is non-empty JSON; otherwise the method returns null. JSON rows are read
 * by fixed keys and mapped into ExternalType.Vtq or ExternalType.TagCollection objects.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using Newtonsoft.Json;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.Configuration;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// Class for gets.
    /// </summary>
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Checks whether a tag collection uses the given external historian system (direct access).
        /// </summary>
        /// <param name="input">Object in the script.</param>
        /// <returns>
        /// The <see cref="Task"/> with output.
        /// </returns>
        public async Task<object> IsExternalHistorianSystemSet_DirectAccess(dynamic input)
        {
            // Assigning the dynamic input members to typed locals converts them at runtime. A
            // script value that cannot convert to string fails here rather than later.
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string systemName = input.systemName;
            // Filter normalises the script's options object. The timeout is then cast to int
            // before it goes to the direct call.
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout.Value;

            // making the call using HelperDirectAccess
            object[] objectParameters =
            {
                simulationName,
                tagCollectionName,
            };

            // Note that we are making a direct data access call.
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagCollection", objectParameters, this.clientDataAccess, timeout);
            Response response = result;

            // Since the ResultStatus has a json serializable we can either transform it here as a dynamic as the script
            if (response.State == SimSessionService.StatusMsg.State.Success && !string.IsNullOrEmpty(response.Value))
            {
                // The collection comes back as a flat string-to-string map. If the "Provider" key
                // is absent, the indexer throws KeyNotFoundException instead of returning null.
                IDictionary<string, string> responseLine = JsonConvert.DeserializeObject<Dictionary<string, string>>(response.Value);

                string tagCollectionSystem = responseLine["Provider"];
                // The comparison is ordinal and case-sensitive, so a provider "Abc" checked
                // against "ABC" gives false. The result is returned as a boxed bool.
                return tagCollectionSystem.Equals(systemName, StringComparison.Ordinal);
            }

            // Returning null separates a failed or empty response from a provider that simply
            // doesn't match.
            return null;
        }

        /// <summary>
        /// Gets the tagcollection vtq (value timestamp quality).
        /// </summary>
        /// <param name="input">The input object.</param>
        /// <returns>
        /// the tag vtq.
        /// </returns>
        [ExportMethod("Get avg value of tag")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("tagName: string", "tagName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodRemarks("DateTime parameters are in UTC and formated as string.")]
        [MethodReturn("{value: any, timestamp: string, quality: string}", "tag data")]
        [MethodExample(
            @"
[[[examplefile]]]
")]
        public async Task<object> GetAverageValue(dynamic input)
        {
            // Because input is dynamic, this call is bound at runtime and the awaited result is
            // converted to Response.
            Response responseFS = await this.GetAverageValue_FileSystemAccess(input);

            // The null check runs first, so a missing response skips the State and Value checks
            // and falls through to the final return null.
            if (responseFS != null && responseFS.State == SimSessionService.StatusMsg.State.Success && !string.IsNullOrEmpty(responseFS.Value))
            {
                // The value is a JSON array of rows. Each row's values are objects, so each field
                // is turned into text with Convert.ToString under the invariant culture.
                IList<Dictionary<string, object>> responseLines = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(responseFS.Value);
                foreach (var responseLine in responseLines)
                {
                    var tagFullName = Convert.ToString(responseLine["TagFullName"], CultureInfo.InvariantCulture);
                    var tagName = Convert.ToString(responseLine["TagName"], CultureInfo.InvariantCulture);
                    // A row matches when either its full name or its short name equals the
                    // requested tag name, ignoring case. The first matching row in array order is
                    // returned and the rest are not examined.
                    if (tagFullName.Equals(input.tagName, StringComparison.OrdinalIgnoreCase) || tagName.Equals(input.tagName, StringComparison.OrdinalIgnoreCase))
                    {
                        var tagValueAsString = Convert.ToString(responseLine["TagValue"], CultureInfo.InvariantCulture);
                        double tagValue;
                        // The parse result is ignored. A value that is not a number, or that is
                        // null, leaves tagValue at 0 instead of raising an error.
                        double.TryParse(tagValueAsString, out tagValue);

                        // Timestamp and quality are passed through as the row's text, with no date
                        // parsing or quality mapping.
                        var tagRetVal = new ExternalType.Vtq
                        {
                            value = tagValue,
                            timestamp = Convert.ToString(responseLine["TimeStamp"], CultureInfo.InvariantCulture),
                            quality = Convert.ToString(responseLine["TagQuality"], CultureInfo.InvariantCulture),
                        };
                        return tagRetVal;
                    }
                }
            }

            // Reached when the response failed or was empty, or when no row matched the tag name.
            return null;
        }

        /// <summary>
        /// Gets the average value of a tag (direct access).
        /// </summary>
        /// <param name="input">Object in the script.</param>
        /// <returns>
        /// The <see cref="Task"/> with output.
        /// </returns>
        public async Task<object> GetAverageValue_DirectAccess(dynamic input)
        {
            // The same three names as the file-system path are read here, but only the simulation
            // and collection names go into the request. The tag name is used locally for matching.
            string simulationName = input.simulationName;
            string tagCollectionName = input.tagCollectionName;
            string tagName = input.tagName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // The timeout is cast to int, as in the other direct calls.
            int timeout = (int)apiOptions.Timeout.Value;

            // making the call using HelperDirectAccess
            object[] objectParameters =
            {
                simulationName,
                tagCollectionName
            };

            // Note that we are making a direct data access call.
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagMappings", objectParameters, this.clientDataAccess, timeout);
            // The awaited response is used as it is, with no null check before State is read.
            Response response = result;

            // Since the ResultStatus has a json serializable we can either transform it here as a dynamic as the script
            if (response.State == SimSessionService.StatusMsg.State.Success && !string.IsNullOrEmpty(response.Value))
            {
                // The mappings response is parsed as a list of rows and searched in order for the
                // requested tag.
                IList<Dictionary<string, object>> responseLines = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(response.Value);
                foreach (var responseLine in responseLines)
                {
                    var tagFullName = Convert.ToString(responseLine["TagFullName"], CultureInfo.InvariantCulture);
                    var tagName_ = Convert.ToString(responseLine["TagName"], CultureInfo.InvariantCulture);
                    // tagName_ holds the row's short name, while tagName is the name the script
                    // asked for. Either the full name or the short name may match, ignoring case.
                    if (tagFullName.Equals(tagName, StringComparison.OrdinalIgnoreCase) || tagName_.Equals(tagName, StringComparison.OrdinalIgnoreCase))
                    {
                        var tagValueAsString = Convert.ToString(responseLine["TagValue"], CultureInfo.InvariantCulture);
                        // As on the file-system path, text that fails to parse yields 0.
                        double.TryParse(tagValueAsString, out double tagValue);

                        var ret = new ExternalType.Vtq
                        {
                            value = tagValue,
                            timestamp = Convert.ToString(responseLine["TimeStamp"], CultureInfo.InvariantCulture),
                            quality = Convert.ToString(responseLine["TagQuality"], CultureInfo.InvariantCulture),
                        };
                        // The first matching mapping wins, so duplicate names later in the list
                        // are never returned.
                        return ret;
                    }
                }
            }

            // A null return covers a failed call, an empty value, or no matching mapping.
            return null;
        }

        /// <summary>
        /// Gets the tag collections.
        /// </summary>
        /// <param name="input">The input object.</param>
        /// <returns>a list of tagcollections.</returns>
        [ExportMethod("Get tagCollections for a specific simulation")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{name: string, description: string, provider: string, server: string, tagCollectionCheckStatus: string}[]", "return an array of tagCollections name and other information")]
        [MethodExample(
            @"
[[[examplefile]]]
")]
        public async Task<object> GetTagCollections(dynamic input)
        {
            // The listing is produced by the file-system method and then mapped below.
            Response responseFS = await this.GetTagCollections_FileSystemAccess(input);

            if (responseFS != null && responseFS.State == SimSessionService.StatusMsg.State.Success && !string.IsNullOrEmpty(responseFS.Value))
            {
                IList<Dictionary<string, object>> responseLines = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(responseFS.Value);
                // The array is sized to the row count up front, and counter fills it in row order.
                // The result therefore has the same length and order as the JSON array, and an
                // empty array yields an empty result.
                var tagCollectionList = new ExternalType.TagCollection[responseLines.Count];
                var counter = 0;
                foreach (var responseLine in responseLines)
                {
                    // An empty Provider becomes "None" and an empty check status becomes
                    // "TagCheckPending" before Enum.Parse. Each parsed value is turned back into
                    // its enum name. Enum.Parse is case-sensitive and throws ArgumentException on
                    // an unknown name. A numeric string such as "1" parses to the member with that
                    // value and is returned as that member's name.
                    ExternalType.TagCollection tagCollection = new ExternalType.TagCollection
                    {
                        name = Convert.ToString(responseLine["Name"], CultureInfo.InvariantCulture),
                        description = Convert.ToString(responseLine["Description"], CultureInfo.InvariantCulture),
                        provider = ((Ixvoto.Utilities.Utilities.ExternalHistorianProviders)Enum.Parse(typeof(Ixvoto.Utilities.Utilities.ExternalHistorianProviders), Convert.ToString(responseLine["Provider"].ToString() == string.Empty ? "None" : responseLine["Provider"], CultureInfo.InvariantCulture))).ToString(),
                        server = Convert.ToString(responseLine["Server"], CultureInfo.InvariantCulture),
                        tagCollectionCheckStatus = ((Ixvoto.Utilities.Utilities.TagMappingStatus)Enum.Parse(typeof(Ixvoto.Utilities.Utilities.TagMappingStatus), Convert.ToString(responseLine["TagCollectionCheckStatus"].ToString() == string.Empty ? "TagCheckPending" : responseLine["TagCollectionCheckStatus"], CultureInfo.InvariantCulture))).ToString(),
                    };

                    // The post-increment writes the current slot and then advances, so rows 0..n-1
                    // fill slots 0..n-1.
                    tagCollectionList[counter++] = tagCollection;
                }

                // The typed array is returned as object for the script layer.
                return tagCollectionList;
            }

            // A failed or empty response gives null, not an empty array.
            return null;
        }

        /// <summary>
        /// Executes the GetTagCollections (direct accesss - C# method without file or DNA)
        /// </summary>
        /// <param name="input">Object in the script.</param>
        /// <returns>
        /// The <see cref="Task"/> with output.
        /// </returns>
        public async Task<object> GetTagCollections_DirectAccess(dynamic input)
        {
            // Only the simulation name is sent, since the request covers every collection of that
            // simulation.
            string simulationName = input.simulationName;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = (int)apiOptions.Timeout.Value;

            // making the call using HelperDirectAccess
            object[] objectParameters =
            {
                simulationName,
            };

            // Note that we are making a direct data access call.
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagCollections", objectParameters, this.clientDataAccess, timeout);
            // State is read directly on the awaited response, with no null check.
            Response response = result;

            // Since the ResultStatus has a json serializable we can either transform it here as a dynamic as the script
            if (response.State == SimSessionService.StatusMsg.State.Success && !string.IsNullOrEmpty(response.Value))
            {
                // Rows have the same shape as on the file-system path and are mapped the same way.
                IList<Dictionary<string, object>> responseLines = JsonConvert.DeserializeObject<List<Dictionary<string, object>>>(response.Value);
                var tagCollectionList = new ExternalType.TagCollection[responseLines.Count];
                var counter = 0;
                foreach (var responseLine in responseLines)
                {
                    // Here IsNullOrEmpty is applied to the converted text. A JSON null and an
                    // empty string both fall back to "None" or "TagCheckPending" before
                    // Enum.Parse.
                    ExternalType.TagCollection tagCollection = new ExternalType.TagCollection
                    {
                        name = Convert.ToString(responseLine["Name"], CultureInfo.InvariantCulture),
                        description = Convert.ToString(responseLine["Description"], CultureInfo.InvariantCulture),
                        provider = ((Ixvoto.Utilities.Utilities.ExternalHistorianProviders)Enum.Parse(typeof(Ixvoto.Utilities.Utilities.ExternalHistorianProviders), string.IsNullOrEmpty(Convert.ToString(responseLine["Provider"], CultureInfo.InvariantCulture)) ? "None" : Convert.ToString(responseLine["Provider"], CultureInfo.InvariantCulture))).ToString(),
                        server = Convert.ToString(responseLine["Server"], CultureInfo.InvariantCulture),
                        tagCollectionCheckStatus = ((Ixvoto.Utilities.Utilities.TagMappingStatus)Enum.Parse(typeof(Ixvoto.Utilities.Utilities.TagMappingStatus), string.IsNullOrEmpty(Convert.ToString(responseLine["TagCollectionCheckStatus"], CultureInfo.InvariantCulture)) ? "TagCheckPending" : Convert.ToString(responseLine["TagCollectionCheckStatus"], CultureInfo.InvariantCulture))).ToString(),
                    };

                    // The counter keeps the output in the same order as the response rows.
                    tagCollectionList[counter++] = tagCollection;
                }

                // The array length equals the number of rows received.
                return tagCollectionList;
            }

            // A null return means the call failed or returned nothing.
            return null;
        }

        /// <summary>
        /// Gets the tagcollection info.
        /// </summary>
        /// <param name="input">The input object.</param>
        /// <returns>
        /// the tagcollection info.
        /// </returns>
        [ExportMethod("Get tagCollection info for a specific tagCollection of a specific simulation")]
        [MethodParameter("simulationName: string", "simulation name ")]
        [MethodParameter("tagCollectionName: string", "tagCollection name")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{name: string, description: string}", "return tagCollection information")]
        [MethodExample(
            @"
[[[examplefile]]]
")]
        public async Task<object> GetTagCollection(dynamic input)
        {
            // A single collection is read through the file-system method and mapped below.
            Response responseFS = await this.GetTagCollection_FileSystemAccess(input);

            if (responseFS != null && responseFS.State == SimSessionService.StatusMsg.State.Success && !string.IsNullOrEmpty(responseFS.Value))
            {
                // The value is one JSON object parsed as a string-to-string map. Name, description
                // and server are copied as they are, and any missing key throws
                // KeyNotFoundException.
                Dictionary<string, string> responseLine = JsonConvert.DeserializeObject<Dictionary<string, string>>(responseFS.Value);

                // The same fallbacks as the listing apply: an empty provider becomes "None" and an
                // empty status becomes "TagCheckPending". Enum.Parse then turns each into an enum
                // member and back into its name, throwing on names outside the enum.
                ExternalType.TagCollection tagCollection = new ExternalType.TagCollection
                {
                    name = responseLine["Name"],
                    description = responseLine["Description"],
                    provider = ((Ixvoto.Utilities.Utilities.ExternalHistorianProviders)Enum.Parse(typeof(Ixvoto.Utilities.Utilities.ExternalHistorianProviders), Convert.ToString(responseLine["Provider"] == string.Empty ? "None" : responseLine["Provider"], CultureInfo.InvariantCulture))).ToString(),
                    server = responseLine["Server"],
                    tagCollectionCheckStatus = ((Ixvoto.Utilities.Utilities.TagMappingStatus)Enum.Parse(typeof(Ixvoto.Utilities.Utilities.TagMappingStatus), Convert.ToString(responseLine["TagCollectionCheckStatus"] == string.Empty ? "TagCheckPending" : responseLine["TagCollectionCheckStatus"], CultureInfo.InvariantCulture))).ToString(),
                };

                // The object carries provider, server and check status as well as the name and
                // description listed in the return attribute.
                return tagCollection;
            }

            // Null signals a failed or empty response.
            return null;
        }
    }
}
