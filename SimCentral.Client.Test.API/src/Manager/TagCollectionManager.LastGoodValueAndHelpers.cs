namespace SimCentral.Client.Test.API.Manager
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using NextGenServices.Proxy.ISimSessionService;
    using SimCentral.Client.DataConnector.Model;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.DataServices;
    using SimCentral.Client.DataServices.DataAccess;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Scripting.Interface;

    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Set LastGoodValue of the tag collection.
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="tagCollectionName">Name of the tag collection</param>
        /// <param name="tagMappingData">input string with dictionary of tagName, lastGoodValue like {'tagName':'lastGoodValue'}</param>
        /// <param name="apiOptions">Object with following optional fields: Timeout (for the operation to complete)</param>
        /// <returns>return true if LastGoodValue was set with the tagName</returns>
        [ExportMethod("Set LastGoodValue of the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("tagMappingData: string", "input string with dictionary of tagName, lastGoodValue like {'tagName':'lastGoodValue'}")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if LastGoodValue was set with the tagName.")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> SetLastGoodValue(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string tagMappingData = (string)input.tagMappingData;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            // Reading .Value throws if Filter leaves Timeout without a value. This method relies
            // on Filter always filling it in.
            int timeout = apiOptions.Timeout.Value;

            // The order of parameters must match the remote SetLastGoodValue signature, because
            // they are passed by position.
            object[] parameters = new object[] { simulationName, tagCollectionName, tagMappingData };
            // The mapping string goes through unparsed. Any check of its dictionary format happens
            // on the remote side.
            Response response = await HelperDirectAccess.Execute("ITagCollectionManager", "SetLastGoodValue", parameters, clientDataAccess, timeout);

            // True only when the remote state is Executed. Any other state, however it came about,
            // gives false, and no error detail is passed back.
            return response.State == SimSessionService.StatusMsg.State.Executed;
        }

        /// <summary>
        /// Does the same work as SetLastGoodValue but is not marked for export, so it calls the
        /// same remote operation under a separate name.
        /// </summary>
        public async Task<object> SetLastGoodValue_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            string tagMappingData = (string)input.tagMappingData;
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            object[] parameters = new object[] { simulationName, tagCollectionName, tagMappingData };
            Response response = await HelperDirectAccess.Execute(
               "ITagCollectionManager",
               "SetLastGoodValue",
               parameters,
               clientDataAccess,
               timeout);

            return response.State == SimSessionService.StatusMsg.State.Executed;
        }


        /// <summary>
        /// Get LastGoodValue of the tag collection.
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="tagCollectionName">Name of the tag collection</param>
        /// <param name="tagNames">input with array of tagNames</param>
        /// <param name="apiOptions">Object with following optional fields: Timeout (for the operation to complete)</param>
        /// <returns>array of lastGoodValue</returns>
        [ExportMethod("Get LastGoodValue of the tag collection.")]
        [MethodParameter("simulationName: string", "simulationName")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("tagNames: string[]", "input with array of tagNames")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("string[]", "array of lastGoodValue")]
        [MethodExample("\r\n[[[examplefile]]]\r\n")]
        public async Task<object> GetLastGoodValue(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            var tagNames = ConvertTo<string>(input.tagNames);
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            var parameters = new object[] { simulationName, tagCollectionName, tagNames };
            Response responseValue = await HelperDirectAccess.Execute("ITagCollectionManager", "GetLastGoodValue", parameters, clientDataAccess, timeout);

            // Null covers both a non-Executed state and an Executed state with a null or empty
            // payload, so callers cannot tell "failed" from "nothing returned". A non-empty
            // payload must be a JSON array of strings, or deserialization throws.
            return responseValue.State == SimSessionService.StatusMsg.State.Executed && !string.IsNullOrEmpty(responseValue.Value)
                ? Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(responseValue.Value)
                : null;
        }

        /// <summary>
        /// Does the same work as GetLastGoodValue but is not marked for export.
        /// </summary>
        public async Task<object> GetLastGoodValue_DirectAccess(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            var tagNames = ConvertTo<string>(input.tagNames);
            ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            var parameters = new object[] { simulationName, tagCollectionName, tagNames };
            Response responseValue = await HelperDirectAccess.Execute("ITagCollectionManager", "GetLastGoodValue", parameters, clientDataAccess, timeout);

            return responseValue.State == SimSessionService.StatusMsg.State.Executed && !string.IsNullOrEmpty(responseValue.Value)
                ? Newtonsoft.Json.JsonConvert.DeserializeObject<string[]>(responseValue.Value)
                : null;
        }

        public static string GetVarDisplayValue(ITagMapping tagMapping)
        {
            // Both a missing reference object and a missing server value give the fixed text "N/A"
            // instead of a converted number.
            if (tagMapping.ReferenceObject == null || tagMapping.ServerValue == null)
            {
                return "N/A";
            }
            else
            {
                var uomConverter = tagMapping.UomConverter();

                // Converts the raw server value from its internal units into the units set for
                // display, for the object's type.
                return uomConverter.Convert(
                        tagMapping.ReferenceObject.ServerObjectDisplayUnits,
                        tagMapping.ReferenceObject.ServerObjectInternalUnits,
                        tagMapping.ReferenceObject.ServerObjectType,
                        (double)tagMapping.ServerValue)
                    .ToString(CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Retrieves instance of tag collection using simulation and tag collection name
        /// </summary>
        /// <param name="simulationName">name of simulation</param>
        /// <param name="tagCollectionName">name of tag collection</param>
        /// <param name="simulation">simulation of tag collection</param>
        /// <returns> instance of tag collection</returns>
        private ITagCollection GetTagCollection(string simulationName, string tagCollectionName, out ISimulation simulation)
        {
            // Simulation names match without regard to case. If two open simulations differ only
            // in case, the first one listed wins.
            simulation = this.clientDataModel.OpenSims.FirstOrDefault(sim => string.Equals(sim.Name, simulationName, StringComparison.OrdinalIgnoreCase));
            if (simulation == null)
            {
                // The second argument of ArgumentException is the parameter name. Here it carries
                // the name that was asked for.
                throw new ArgumentException("simulation doesn't exists", simulationName);
            }

            var simTagCollections = TagCollectionsAddInHelper.GetSimulationTagCollections(simulation);

            // Collection names also match without regard to case, and the first match wins.
            ITagCollection tagCollection = simTagCollections.TagCollections.FirstOrDefault(e => string.Equals(e.Name, tagCollectionName, StringComparison.OrdinalIgnoreCase));
            if (tagCollection == null)
            {
                throw new ArgumentException("No tagCollection with such name exists", tagCollectionName);
            }

            return tagCollection;
        }

        /// <summary>
        /// Returns the quality from the passed string
        /// </summary>
        /// <param name="tagQuality">string value</param>
        /// <returns>quality</returns>
        private static Ixvoto.Utilities.Utilities.Quality GetQuality(string tagQuality)
        {
            // Any text other than "Good" or "Bad" gives Uncertain, in any casing, and so does
            // null.
            Ixvoto.Utilities.Utilities.Quality quality = Ixvoto.Utilities.Utilities.Quality.Uncertain;
            if ("Good".Equals(tagQuality, StringComparison.OrdinalIgnoreCase))
            {
                quality = Ixvoto.Utilities.Utilities.Quality.Good;
            }
            else if ("Bad".Equals(tagQuality, StringComparison.OrdinalIgnoreCase))
            {
                quality = Ixvoto.Utilities.Utilities.Quality.Bad;
            }

            return quality;
        }

        /// <summary>
        /// Gets the default tag value if value is null
        /// </summary>
        /// <param name="value">input creat tag value</param>
        /// <returns>value as string or an empty string</returns>
        private static string GetDefaultBlankIfValueNull(double? value)
        {
            // NaN is treated like a missing value, so both give an empty string. The NaN check
            // runs only after HasValue is confirmed, because the || short-circuits.
            if (!value.HasValue || double.IsNaN(Convert.ToDouble(value, CultureInfo.InvariantCulture)))
            {
                return string.Empty;
            }
            else
            {
                // The value is formatted with the current culture, not the invariant one. For
                // example, 1.5 becomes "1,5" under a comma-decimal culture, so the text may not
                // parse back under InvariantCulture.
                return Convert.ToString(value, CultureInfo.CurrentCulture);
            }
        }

        /// <summary>
        /// Gets the default bad quality option name if its value is empty
        /// </summary>
        /// <param name="value">input create tag bad quality option</param>
        /// <returns>bad quality option as string or default - "Use Last Good Value"</returns>
        private static string GetDefaultValueIfBadQualityOptionsIsBlank(string value)
        {
            // Both null and the empty string fall back to the default option.
            if (string.IsNullOrEmpty(value))
            {
                return "Use Last Good Value";
            }
            else
            {
                return value;
            }
        }
    }
}
