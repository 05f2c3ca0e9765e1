/*
 * Reads simulation, tag collection and tag names from a dynamic input and returns the tag's
 * average value, using the client-access path under a timeout when the filtered API options name
 * GetAverageValue, and the direct-access path otherwise.
 */
using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using DataAndIBrowse.NuGet;
using Ixvoto.Data;
using Ixvoto.Utilities;
using Newtonsoft.Json;
using SimCentral.Client.DataConnector.Model;
using SimCentral.Client.Test.API.Extensions;
using SimCentral.Scripting.Interface;

namespace SimCentral.Client.Test.API.Manager
{
	public partial class TagCollectionManager : IHelper
	{
		public async Task<object> GetAverageValue(dynamic input)
		{
			string simulationName = (string)input.simulationName;
			string tagCollectionName = (string)input.tagCollectionName;
			string tagName = (string)input.tagName;
			ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
			int timeout = apiOptions.Timeout.Value;
			if (StringUtilities.Contains(apiOptions.UseClientAccess, "GetAverageValue", StringComparison.OrdinalIgnoreCase))
			{
				// The lambda captures the already-cast names, so the client-access call never
				// touches the dynamic input.
				Func<object> func = () => GetAverageValue_ClientAccess(simulationName, tagCollectionName, tagName);
				return await Waiter.ExecuteTask(func, timeout, null);
			}
			// The direct path receives the whole original input rather than the extracted names
			// and filtered options.
			return await GetAverageValue_DirectAccess(input);
		}
	}
}
