/*
 * Exposes two scripting calls. Each packs its arguments into a dynamic object, forwards it to the
 * TagCollectionManager helper, and turns a string result beginning with $EXCEPTION or $TIMEOUT
 * into a thrown exception. Both methods first store their name in DiagSupport.LastApiMethodMessage
 * and log it, so that field holds the most recently started call.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;

using Ixvoto.Utilities.Logging;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Test.API.Manager;

namespace SimCentral.Client.Test.API.Export
{
    public partial class TagCollectionManagerExport
    {
		public virtual async Task<string> GetAFRoot(string simulationName, string tagCollectionName, object apiOptions)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: GetAFRoot";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			// The helper receives the arguments as one dynamic object, so each parameter becomes a
			// named property on it.
			dynamic args = new ExpandoObject();
			args.simulationName = simulationName;
			args.tagCollectionName = tagCollectionName;
			args.apiOptions = apiOptions;
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().GetAFRoot(args);
				string message = result as string;
				if (message != null)
				{
					// Prefix matching ignores case under the current culture, so "$exception..."
					// also throws; a string starting with neither prefix is returned normally.
					if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new InvalidOperationException(message);
					}
					if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new TimeoutException(message);
					}
				}
				return result;
			}
			catch (RuntimeBinderException) when (result is string)
			{
				// A binder failure after a string result was stored is rethrown with that string
				// as the message.
				throw new InvalidOperationException(result);
			}
		}

		public virtual async Task<object> GetAverageValue(string simulationName, string tagCollectionName, string tagName, object apiOptions)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: GetAverageValue";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic args = new ExpandoObject();
			args.simulationName = simulationName;
			args.tagCollectionName = tagCollectionName;
			args.tagName = tagName;
			args.apiOptions = apiOptions;
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<TagCollectionManager>().GetAverageValue(args);
				string message = result as string;
				if (message != null)
				{
					if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new InvalidOperationException(message);
					}
					if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
					{
						throw new TimeoutException(message);
					}
				}
				// Any non-string result is returned as is, without prefix checks.
				return result;
			}
			catch (RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}
	}
}
