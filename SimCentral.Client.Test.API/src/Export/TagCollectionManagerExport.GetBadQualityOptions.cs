/*
 * Forwards a bad-quality-options query for the given tags to the helper's TagCollectionManager,
 * after logging the call, and turns its dynamic reply into a string array or an exception.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Scripting.Interface;
using SimCentral.Scripting.Interface.Manager;

namespace SimCentral.Client.Test.API.Export
{
	public partial class TagCollectionManagerExport : ITagCollectionManager, IAutomationManager
	{
		public async Task<string[]> GetBadQualityOptions(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions)
		{
			 DiagSupport.LastApiMethodMessage = "Scripting: GetBadQualityOptions";
			  Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			  // The arguments travel as one dynamic object whose property names match the
			  // parameter names.
			  dynamic ____exp_params = new System.Dynamic.ExpandoObject();
			  ____exp_params.simulationName = simulationName;
			  ____exp_params.tagCollectionName = tagCollectionName;
			  ____exp_params.tagNames = tagNames;
			  ____exp_params.apiOptions = apiOptions;
			  dynamic __exp_res = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().GetBadQualityOptions(____exp_params);
			  // Error and timeout markers arrive as plain strings, matched case-insensitively;
			  // they are checked before the JSON test, so a marker is never parsed.
			  if (__exp_res is string)
			  {
				 if (((string) __exp_res).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
					throw new InvalidOperationException((string) __exp_res);
				 if (((string) __exp_res).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
					throw new TimeoutException((string) __exp_res);
			  }
			   // A string starting with "[" is read as a JSON array, e.g. "[\"A\",\"B\"]" becomes
			   // {"A","B"}.
			   if (__exp_res is string && ((string) __exp_res).StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
			   {
				  var ____s = (JArray) JsonConvert.DeserializeObject((string) __exp_res);
				  return ____s.Select(d => (string) d).ToArray();
			   }
			   // Any other reply must convert to a string sequence; a leftover string fails that
			   // cast, and its text is rethrown as InvalidOperationException.
			   try
			   {
				  return ((IEnumerable<string>) __exp_res).ToArray();
			   }
			   catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
			   when (__exp_res is string)
			   {
				  throw new InvalidOperationException((string) __exp_res);
			   }
		}
	}
}
