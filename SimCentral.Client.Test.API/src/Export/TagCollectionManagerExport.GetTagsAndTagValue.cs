/*
 * Script-facing tag calls that pack their arguments into a dynamic expando object, forward it to
 * the TagCollectionManager helper from SystemHelper, and turn its reply into a result or an
 * exception. Each call first stores its name in DiagSupport.LastApiMethodMessage and logs it. A
 * string reply starting with "$EXCEPTION" becomes InvalidOperationException, and one starting with
 * "$TIMEOUT" becomes TimeoutException, ignoring case.
 */
namespace SimCentral.Client.Test.API.Export
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Threading.Tasks;
	using SimCentral.Scripting.Interface;
	using SimCentral.Client.Test.API.Manager;
	using NextGenServices.Proxy;

	public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager
	{
        #region methods

        /// <see cref="ITagCollectionManager"/>
		public async Task<object> GetTags(string simulationName, string tagCollectionName, object apiOptions)
		{
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetTags";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			dynamic obj = new System.Dynamic.ExpandoObject();
			obj.simulationName = simulationName;
			obj.tagCollectionName = tagCollectionName;
			obj.apiOptions = apiOptions;
			dynamic result = null;
			try
			{
				// The helper reply is dynamic; anything that is not a marked error string is
				// returned to the script unchanged.
				result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().GetTags(obj);
				if (result is string resStr)
				{
					if (resStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new InvalidOperationException(resStr);
					}

					if (resStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new TimeoutException(resStr);
					}

				}

				return result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				// Reached only when binding failed while the reply was a string; that text becomes
				// the exception message.
				throw new InvalidOperationException(result);
			}
		}

        /// <see cref="ITagCollectionManager"/>
		public async Task<string[]> GetTagValue(string simulationName, string tagCollectionName, string[] tagNames, object apiOptions)
		{
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: GetTagValue";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			dynamic obj = new System.Dynamic.ExpandoObject();
			obj.simulationName = simulationName;
			obj.tagCollectionName = tagCollectionName;
			obj.tagNames = tagNames;
			obj.apiOptions = apiOptions;
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().GetTagValue(obj);
				if (result is string resStr)
				{
					if (resStr.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new InvalidOperationException(resStr);
					}

					if (resStr.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new TimeoutException(resStr);
					}

					// A string starting with "[" is read as a JSON array and each token is cast to
					// string, so "[\"1.5\",\"on\"]" yields {"1.5", "on"}.
					if (resStr.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
					{
						var json = Newtonsoft.Json.JsonConvert.DeserializeObject(resStr);
						return ((Newtonsoft.Json.Linq.JArray)json).Select(d => (string) d).ToArray();
					}
				}

				// Other replies must convert to IEnumerable<string>. A plain string such as "no
				// tag" does not, so the dynamic cast throws RuntimeBinderException and the catch
				// below rethrows that text as InvalidOperationException.
				return ((IEnumerable<string>)result).ToArray();
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}
		#endregion
	}
}
