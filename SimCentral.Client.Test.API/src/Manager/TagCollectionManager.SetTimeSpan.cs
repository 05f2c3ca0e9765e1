/*
 * Sets a tag collection's time span by reading a dynamic input and always delegating the work to
 * SetTimeSpan_DirectAccess, either through Waiter with a timeout or awaited directly.
 */
using System.Threading.Tasks;
using Database.IO.File.Helper;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Telemetry;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataConnector.Model;
using SimCentral.Client.Entities.Model.Edges;
using SimCentral.Client.Entities.Model.Import;
using SimCentral.Scripting.Interface;
using SimCentral.Diagnostics;
using System;
using System.ComponentModel.Composition;

namespace SimCentral.Client.Test.API.Manager
{
	[ExportManager("TagCollection", "")]
	public partial class TagCollectionManager : IHelper
	{

		public async Task<object> SetTimeSpan(dynamic input)
		{
			string simulationName = input.simulationName;
			string tagCollectionName = input.tagCollectionName;
			string timeSpan = input.timeSpan;

			ApiOptions apiOptions = ApiOptionsSupport.Filter(input.apiOptions);
			int timeoutMs = (int)apiOptions.Timeout;
			// A case-insensitive match on "SetTimeSpan" in UseClientAccess selects the Waiter
			// path, otherwise the call is awaited with no timeout applied.
			if (StringUtilities.Contains(apiOptions.UseClientAccess, "SetTimeSpan", StringComparison.OrdinalIgnoreCase))
			{
				// The delegate blocks on Result, so Waiter gets the finished object, with
				// timeoutMs passed along.
				return await Waiter.ExecuteTask(() => SetTimeSpan_DirectAccess(input).Result, timeoutMs, null);
			}
			else
			{
				return await SetTimeSpan_DirectAccess(input);
			}
			
		}
	}
}
