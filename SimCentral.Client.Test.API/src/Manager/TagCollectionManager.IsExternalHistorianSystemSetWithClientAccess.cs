using Ixvoto.Utilities;
using Newtonsoft.Json;
using SimCentral.Client.ApiHub;
using SimCentral.Scripting.Interface;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Manager
{
	/// <summary>
	/// C# Script for invoking SimCentral API implementations on tag collections.
	/// </summary>
	[ExportManager("TagCollection", "")]
    public partial class TagCollectionManager : IHelper
    {
		/// <summary>
		/// Invokes the SimCentral API that checks whether an external historian system is set.
		/// </summary>
		/// <param name="input">
		/// The input data provided to the C# function on the ExecuteManagerFunction command.
		/// 
		/// mandatory properties :
		/// simulationName
		/// tagCollectionName
		/// systemName
		/// 
		/// Property Name  	: simulationName
		/// Property Type	: string
		/// 
		/// Property Name  	: tagCollectionName
		/// Property Type	: string
		/// 
		/// Property Name  	: systemName
		/// Property Type	: string
		/// 
		/// Property Name  	: apiOptions
		/// Property Type	: SimCentral.Scripting.Interface.ApiOptions
		/// </param>
		public async Task<object> Invoke(dynamic input)
        {
            var simulationName = (string)input.simulationName;
            var tagCollectionName = (string)input.tagCollectionName;
            var systemName = (string)input.systemName;

			// Add support for filter
			ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);

			// Timeout must be set on this path, because reading Value on an empty nullable throws
			// InvalidOperationException instead of falling back to no limit.
			int clientWcfProxyTimeout = apiOptions.Timeout.Value;
			// Only options that name this API in UseClientAccess, in any letter case, take the
			// timed client path; everything else goes to direct access.
			if (StringUtilities.Contains(apiOptions.UseClientAccess, "IsExternalHistorianSystemSet", StringComparison.OrdinalIgnoreCase))
			{
				// The same timeout value that was read above bounds the wait.
				return await Waiter.ExecuteTask(() => IsExternalHistorianSystemSet(simulationName, tagCollectionName, systemName), clientWcfProxyTimeout, null);
			}
			else
			{
				// The raw input is forwarded, so the direct-access path re-reads the names and
				// filters the options itself.
				return await IsExternalHistorianSystemSet_DirectAccess(input);
			}
        }
    }
}
