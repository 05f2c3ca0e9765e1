/*
 * Sets tag values in a simulation's tag collection, through either the direct-access path or the
 * client tag collection service limited by a timeout.
 */
using SimCentral.Client.DataServices;
using SimCentral.Client.Scripting.Common;
using SimCentral.Client.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;

using Ixvoto.Utilities;
using SimCentral.Logger;

namespace SimCentral.Client.Test.API.Manager
{
	[ExportManager("TagCollection", "")]
	public partial class TagCollectionManager : IHelper
	{
		[ExportMethod]
		public async Task<object> SetTagValueAsync(dynamic input)
		{
			string simulationName = (string)input.simulationName;
			string tagCollectionName = (string)input.tagCollectionName;
			string tagValuesStr = (string)input.tagMappingData;
			ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
			int timeout = apiOptions.Timeout.Value;
			// Client access is used only when UseClientAccess names "SetTagValue", in any letter
			// case; otherwise the direct path handles the request.
			if (!StringUtilities.Contains(apiOptions.UseClientAccess, "SetTagValue", StringComparison.OrdinalIgnoreCase))
			{
				return await SetTagValue_DirectAccess(input);
			}

			Func<object> setTagValue = () =>
			{
				string res = TagCollectionService.Instance.SetTagValue(simulationName, tagCollectionName, tagValuesStr, "default");
				// The reply is trimmed and lowercased first, so " Success " gives true and any
				// other text gives false.
				if (res.ToLower().Trim().Equals("success"))
				{
					return true;
				}
				else
				{
					return false;
				}
			};
			// Runs the service call through Waiter.ExecuteTask with the timeout from the filtered
			// options.
			return await Waiter.ExecuteTask(setTagValue, timeout, null);
		}
	}
}
