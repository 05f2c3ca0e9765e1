/*
 * Exposes tag-mapping operations of the tag collection manager to scripts. Each method reads named
 * fields from a dynamic input, resolves a timeout from the optional apiOptions, and passes the
 * arguments as a positional object array to the "ITagCollectionManager" service through
 * HelperDirectAccess.Execute, using the clientDataAccess member. The update method reduces the
 * response to whether its state is OK. The read methods deserialize the JSON response into
 * string-keyed dictionaries and copy selected keys into TagMapping objects. They return null when
 * the state is not OK or the value is empty.
 */
using static SimCentral.Client.Test.API.ExternalType;
using SimCentral.Scripting.Interface;
using System;
using SimCentral.Scripting;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.Utilities;
using Newtonsoft.Json;
using System.Globalization;
using Ixvoto.Utilities;

namespace SimCentral.Client.Test.API.Manager
{
    /// <summary>
    /// tag collection client manager
    /// </summary>
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        #region IHelper
        /// <summary>
        /// Any response state other than OK gives false, so this result cannot tell different
        /// failure causes apart.
        /// </summary>
        [ExportMethod("updates a tag mapping with a variable or parameter")]
        [MethodParameter("simulationName: string", "simulationName")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName")]
        [MethodParameter("tagMappingId: number", "tagMappingId ")]
        [MethodParameter("varParamName: string", "variable or parameter name ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("boolean", "return true if tagMapping variable/parameter is updated.")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> UpdateVariableByPrimaryKey(dynamic input)
        {
            // These explicit casts are bound at run time, so a field whose value cannot convert to
            // the target type fails here, before any remote call is made.
            string simulationName      = (string)input.simulationName;
            string tagCollectionName   = (string)input.tagCollectionName;
            // A script number that reaches here as a double is truncated by the explicit cast, so
            // 3.9 becomes mapping id 3.
            int tagMappingId           = (int)input.tagMappingId;
            string varParamName        = (string)input.varParamName;
            // Timeout is read through .Value, so this line needs Filter to return options with a
            // Timeout set; a null Timeout throws InvalidOperationException.
            int timeout                = ((ApiOptions)ApiOptionsSupport.Filter(input.apiOptions)).Timeout.Value;

            // The array is positional: its order is the argument order handed to the named remote
            // operation.
            object[] p = new object[] { simulationName, tagCollectionName, tagMappingId, varParamName };
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "UpdateVariableByPrimaryKey", p, clientDataAccess, timeout);

            return result.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.OK;
        }
        #endregion

        #region IHelper_DirectAccess
        [ExportMethod("Gets tag mappings")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{tagMappingId: number, status: string, errorMessage: string, tagName: string, varName: string, varUOM: string}[]", "array of tags mappings")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetTagMappings(dynamic input)
        {
            string simulationName      = (string)input.simulationName;
            string tagCollectionName   = (string)input.tagCollectionName;
            int timeout                = ((ApiOptions)ApiOptionsSupport.Filter(input.apiOptions)).Timeout.Value;

            object[] p = new object[] { simulationName, tagCollectionName };
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagMappings", p, clientDataAccess, timeout);

            // A failed call and an empty or null value both give null rather than an empty array.
            // A successful reply of "[]" is a non-empty string, so it yields a zero-length array.
            if (result.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.OK && !string.IsNullOrEmpty(result.Value))
            {
                // load the collection
                var list = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(result.Value);
                // The array is sized from the deserialized list, and i advances once per item, so
                // each row fills exactly one slot in order.
                var tagMappings = new TagMapping[list.Count];
                int i = 0;
                foreach (var item in list)
                {
                    // Each key is read with the dictionary indexer, so a row missing any of these
                    // keys throws KeyNotFoundException. Json.NET gives whole numbers as long, and
                    // Convert.ToInt32 narrows them with an overflow check. The status integer is
                    // cast to the enum before ToString, so a defined value prints its member name,
                    // while an undefined value such as 7 prints "7".
                    tagMappings[i] = new TagMapping()
                    {
                        tagMappingId = Convert.ToInt32(item["TagMappingId"], CultureInfo.InvariantCulture),
                        status = ((Ixvoto.Utilities.Utilities.TagMappingStatus)Convert.ToInt32(item["TagMappingStatus"], CultureInfo.InvariantCulture)).ToString(),
                        errorMessage = Convert.ToString(item["ErrorMessage"], CultureInfo.InvariantCulture),
                        tagName = Convert.ToString(item["TagFullName"], CultureInfo.InvariantCulture),
                        varName = Convert.ToString(item["VariablePrimaryKey"], CultureInfo.InvariantCulture),
                        varUOM = Convert.ToString(item["VarUOM"], CultureInfo.InvariantCulture)
                    };
                    ++i;
                }
                return tagMappings;
            }
            return null;

        }

        /// <summary>
        /// This method has no export attributes. It sends the same request and builds the same six
        /// fields as GetTagMappings, using an early return and an indexed loop in place of the
        /// nested block and foreach.
        /// </summary>
        public async Task<object> GetTagMappings_DirectAccess(dynamic input)
        {
            string simulationName      = (string)input.simulationName;
            string tagCollectionName   = (string)input.tagCollectionName;
            int timeout                = ((ApiOptions)ApiOptionsSupport.Filter(input.apiOptions)).Timeout.Value;

            object[] p = new object[] { simulationName, tagCollectionName };
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagMappings", p, clientDataAccess, timeout);

            // This is the inverse of the success test in GetTagMappings, so the same replies
            // produce null here.
            if (result.State != NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.OK || string.IsNullOrEmpty(result.Value))
            {
                return null;
            }

            // load the collection
            var rows = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(result.Value);
            var mappings = new TagMapping[rows.Count];
            // Here the loop index itself serves as the array slot, which keeps mappings in the
            // same order as the JSON rows.
            for (int index = 0; index < rows.Count; index++)
            {
                var row = rows[index];
                var mapping = new TagMapping();
                mapping.tagMappingId = Convert.ToInt32(row["TagMappingId"], CultureInfo.InvariantCulture);
                mapping.status = ((Ixvoto.Utilities.Utilities.TagMappingStatus)Convert.ToInt32(row["TagMappingStatus"], CultureInfo.InvariantCulture)).ToString();
                mapping.errorMessage = Convert.ToString(row["ErrorMessage"], CultureInfo.InvariantCulture);
                mapping.tagName = Convert.ToString(row["TagFullName"], CultureInfo.InvariantCulture);
                mapping.varName = Convert.ToString(row["VariablePrimaryKey"], CultureInfo.InvariantCulture);
                mapping.varUOM = Convert.ToString(row["VarUOM"], CultureInfo.InvariantCulture);
                mappings[index] = mapping;
            }
            return mappings;
        }
        #endregion
        #region IHelper_DirectAccess
        /// <summary>
        /// This method calls the "GetTagMappingsValues" operation. It fills quality, tagValue and
        /// varValue instead of status and errorMessage, so those two fields keep their default
        /// values on the returned objects.
        /// </summary>
        [ExportMethod("Gets tag mappings values")]
        [MethodParameter("simulationName: string", "simulationName ")]
        [MethodParameter("tagCollectionName: string", "tagCollectionName ")]
        [MethodParameter("apiOptions: any", "Object with following optional fields: Timeout (for the operation to complete)")]
        [MethodReturn("{tagMappingId: number, quality: string, tagName: string, tagValue: string, varName: string, varValue: string, varUOM: string}[]", "array of tag mappings values")]
        [MethodExample(@"
[[[examplefile]]]
")]
        public async Task<object> GetTagMappingsValues(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;
            int timeout = ((ApiOptions)ApiOptionsSupport.Filter(input.apiOptions)).Timeout.Value;

            object[] p = new object[] { simulationName, tagCollectionName };
            Response result = await HelperDirectAccess.Execute("ITagCollectionManager", "GetTagMappingsValues", p, clientDataAccess, timeout);

            if (result.State == NextGenServices.Contract.ISimSessionService.Messages.StatusMsg.State.OK && !string.IsNullOrEmpty(result.Value))
            {
                // load the collection
                var list = JsonConvert.DeserializeObject<IList<Dictionary<string, object>>>(result.Value);
                var tagMappingValues = new TagMapping[list.Count];
                int i = 0;
                foreach (var item in list)
                {
                    // Values are kept as strings formatted with the invariant culture. A tag value
                    // that deserializes as the double 1.5 therefore becomes "1.5", whatever the
                    // decimal separator of the machine's culture. A JSON null passed to
                    // Convert.ToString becomes an empty string, not null.
                    tagMappingValues[i] = new TagMapping()
                    {
                        tagMappingId = Convert.ToInt32(item["TagMappingId"], CultureInfo.InvariantCulture),
                        quality = Convert.ToString(item["TagQuality"], CultureInfo.InvariantCulture),
                        tagName = Convert.ToString(item["TagFullName"], CultureInfo.InvariantCulture),
                        tagValue = Convert.ToString(item["TagValue"], CultureInfo.InvariantCulture),
                        varName = Convert.ToString(item["VariablePrimaryKey"], CultureInfo.InvariantCulture),
                        varValue = Convert.ToString(item["VarValue"], CultureInfo.InvariantCulture),
                        varUOM = Convert.ToString(item["VarUOM"], CultureInfo.InvariantCulture)
                    };
                    ++i;
                }
                return tagMappingValues;
            }
            // A non-OK state or an empty value reaches this line, so callers get null here, as
            // they do from GetTagMappings.
            return null;

        }
        #endregion
    }
}
