/*
 * Updates one tag named by a dynamic input, choosing a timed client-access path or a direct-access
 * path from the filtered API options.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using SimCentral.Scripting.Interface;
namespace SimCentral.Client.Test.API.Manager  
{
	[ExportManager("TagCollection")]    
	public partial class TagCollectionManager : IHelper
	{
		async Task<object> IHelper.GetResultData(object input)
		{
			// Members are bound at run time, so a missing field fails only when it is read.
			dynamic temp = input;
			string simulationName = (string)temp.simulationName;
			string tagCollectionName = (string)temp.tagCollectionName;
			string tagFullName = (string)temp.tagFullName;
			ApiOptions apiOptions = ApiOptionsSupport.Filter(temp.apiOptions);
			int timeout = apiOptions.Timeout.Value;
			if (apiOptions.UseClientAccess.Contains("UpdateTagByTagFullName", StringComparison.OrdinalIgnoreCase))
			{
				return await Waiter.ExecuteTask(()=>UpdateTagByTagFullName_NoDirectAccess(simulationName, tagCollectionName, tagFullName), timeout);
			}
			else
			{
				// Direct access gets the whole input, not the extracted names.
				return await UpdateTagByTagFullName_DirectAccess(temp);
			}
		}
	}
}
