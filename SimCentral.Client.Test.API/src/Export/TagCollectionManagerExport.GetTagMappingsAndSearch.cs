using SimCentral.Scripting.Interface;
using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.CodeDom.Compiler;

namespace SimCentral.Client.Test.API.Export
{
	/// <summary>
	/// Script functions with TagCollectionManager ITagCollection interface
	/// </summary>
	public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
	{
        /// <summary>
        /// Get tag mappings
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="tagCollectionName">Tag Collection name</param>
        /// <param name="apiOptions">Where results are placed</param>
        /// <returns>Task object</returns>
        public async Task<dynamic> GetTagMappings(string simulationName, string tagCollectionName, dynamic apiOptions)
        {
			dynamic response = null;
            dynamic options = new System.Dynamic.ExpandoObject();
            DiagSupport.LastApiMethodMessage = "Scripting: GetTagMappings";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            options.simulationName = simulationName;
            options.tagCollectionName = tagCollectionName;
            options.apiOptions = apiOptions;
            try
            {
                // Call original function
                response = await SystemHelper.Instance.Value.GeHelper<Manager.TagCollectionManager>().GetTagMappings(options);
                string sResponse = response as string;
                if (sResponse != null)
                {
                    if (sResponse.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Throw exception if response is an exception string
                        throw new System.InvalidOperationException(sResponse);
                    }
                    else if (sResponse.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Throw exception if response is a timeout string
                        throw new System.TimeoutException(sResponse);
                    }
                }
                return response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (response is string)
            {
                throw new System.InvalidOperationException(response);
            }
        }
        /// <summary>
        /// Get tag mappings values
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="tagCollectionName">Tag Collection name</param>
        /// <param name="apiOptions">Where results are placed</param>
        /// <returns>Task object</returns>
        public async Task<dynamic> GetTagMappingsValues(string simulationName, string tagCollectionName, dynamic apiOptions)
        {
			dynamic response = null;
            dynamic options = new System.Dynamic.ExpandoObject();
            DiagSupport.LastApiMethodMessage = "Scripting: GetTagMappingsValues";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            options.simulationName = simulationName;
            options.tagCollectionName = tagCollectionName;
            options.apiOptions = apiOptions;
            try
            {
                // Call original function
                response = await SystemHelper.Instance.Value.GeHelper<Manager.TagCollectionManager>().GetTagMappingsValues(options);
                string sResponse = response as string;
                if (sResponse != null)
                {
                    if (sResponse.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Throw exception if response is an exception string
                        throw new System.InvalidOperationException(sResponse);
                    }
                    else if (sResponse.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                    {
                        // Throw exception if response is a timeout string
                        throw new System.TimeoutException(sResponse);
                    }
                }
                return response;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (response is string)
            {
                throw new System.InvalidOperationException(response);
            }
        }
        /// <summary>
        /// Search tag mappings
        /// </summary>
        /// <param name="simulationName">Name of the simulation</param>
        /// <param name="tagCollectionName">Tag Collection name</param>
        /// <param name="tagNames">Array of tags to search for</param>
        /// <param name="apiOptions">Where results are placed</param>
        /// <returns>Task object</returns>
        public async Task<string[]> Search(string simulationName, string tagCollectionName, string[] tagNames, dynamic apiOptions)
        {
			dynamic response = null;
            dynamic options = new System.Dynamic.ExpandoObject();
            DiagSupport.LastApiMethodMessage = "Scripting: Search";
            Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            options.simulationName = simulationName;
            options.tagCollectionName = tagCollectionName;
            options.tagNames = tagNames;
            options.apiOptions = apiOptions;
            // Call original function
			response = await SystemHelper.Instance.Value.GeHelper<Manager.TagCollectionManager>().Search(options);
			return response;
        }
    }
}
