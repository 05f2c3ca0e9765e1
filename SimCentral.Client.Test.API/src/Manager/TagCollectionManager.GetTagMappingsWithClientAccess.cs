using System;
using System.ComponentModel.Composition;
using System.Threading;
using System.Threading.Tasks;
using Ixvoto.Mosaic.DataServices;
using Ixvoto.Mosaic.Server;
using Ixvoto.Managers;
using Ixvoto.ProcessData;
using Ixvoto.Utilities;
using Ixvoto.IDataAndIBrowse;


namespace SimCentral.Client.Test.API.Manager
{
    [ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
        /// <summary>
        /// Extract the simulation name, the tag collection name and the ApiOptions from the input.
        /// If the caller has specified UseClientAccess = GetTagMappings, get the tag collection within the configured timeout.
        /// Otherwise, use the GetTagMappings_DirectAccess function.
        /// </summary>
        public async Task<object> ExecuteAsync(dynamic input)
        {
            string simulationName = (string)input.simulationName;
            string tagCollectionName = (string)input.tagCollectionName;

            // The options go through ApiOptionsSupport.Filter before use, and Timeout and
            // UseClientAccess are read from the filtered result, not from the raw input.
            SimCentral.Scripting.Interface.ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
            int timeout = apiOptions.Timeout.Value;

            // GetTagMappings will be the new attribute, check it first.
            if (apiOptions.UseClientAccess.Contains("GetTagMappings", StringComparison.OrdinalIgnoreCase))
            {
                // The collection fetch runs through Waiter.ExecuteTask, which is given the timeout
                // taken from the options.
                object dataResult = await Waiter.ExecuteTask(() => AccessResource_GetTagCollection(simulationName, tagCollectionName), timeout);
                return dataResult;
            }

            // This path is taken whenever UseClientAccess does not contain GetTagMappings,
            // ignoring case, and it receives the whole dynamic input.
            return await GetTagMappings_DirectAccess(input);
        }
    }
}
