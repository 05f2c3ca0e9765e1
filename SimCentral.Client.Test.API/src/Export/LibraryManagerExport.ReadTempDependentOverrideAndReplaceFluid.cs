/*
 * Two scripting entry points that log the call name, pack their arguments into a dynamic
 * ExpandoObject, and await the matching method on the LibraryManager helper. Each one then
 * converts the helper's dynamic reply. A string reply starting with "$EXCEPTION" or "$TIMEOUT"
 * (ignoring case) becomes an InvalidOperationException or a TimeoutException. Any other reply is
 * converted to the declared return type.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Test.API.Utilities;
using SimCentral.Scripting.Interface;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Export
{
	public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
	{
		public async Task<object[]> ReadTempDependentOverride(string libName, string fluidName, string propertyName, string componentName, string[] attributes, object timeOut)
		{
			// The call name is stored in shared diagnostic state and also logged.
			DiagSupport.LastApiMethodMessage = "Scripting: ReadTempDependentOverride";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic invokeArg = new ExpandoObject();
			invokeArg.libName = libName;
			invokeArg.fluidName = fluidName;
			invokeArg.propertyName = propertyName;
			invokeArg.componentName = componentName;
			invokeArg.attributes = attributes;
			invokeArg.timeOut = timeOut;
			dynamic returnObject = await SystemHelper.Instance.Value.GeHelper<LibraryManager>().ReadTempDependentOverride(invokeArg);
			string text;
			try
			{
				// The "$EXCEPTION" check runs before the "$TIMEOUT" check, so the first matching
				// prefix decides which exception is thrown.
				if ((text = (returnObject as string)) != null && text.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new InvalidOperationException(text);
				}
				if (text != null && text.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new TimeoutException(text);
				}
				// A string starting with "[" is parsed as a JSON array and each element is
				// returned as a JToken; for example, "[1,\"a\"]" gives two tokens.
				if (text != null && text.StartsWith("[", StringComparison.CurrentCultureIgnoreCase))
				{
					JArray a = (JArray)JsonConvert.DeserializeObject(text);
					return a.Select<JToken, object>((JToken _) => _).ToArray();
				}
				// Any other reply is expected to be an enumerable of objects.
				return ((IEnumerable<object>)returnObject).ToArray();
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (returnObject is string)
			{
				// A binder failure on a string reply surfaces as an InvalidOperationException
				// whose message is the raw reply text.
				throw new InvalidOperationException(returnObject);
			}
		}
		public async Task<bool> ReplaceFluid(string libName, string oldFluidName, string newFluidName, int timeOut)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: ReplaceFluid";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic invokeArg = new ExpandoObject();
			invokeArg.libName = libName;
			invokeArg.oldFluidName = oldFluidName;
			invokeArg.newFluidName = newFluidName;
			invokeArg.timeOut = timeOut;
			dynamic returnObject = await SystemHelper.Instance.Value.GeHelper<LibraryManager>().ReplaceFluid(invokeArg);
			string text;
			try
			{
				if ((text = (returnObject as string)) != null && text.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new InvalidOperationException(text);
				}
				if (text != null && text.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
				{
					throw new TimeoutException(text);
				}
				// A non-string reply is expected to be a boolean; a string reply here fails the
				// dynamic conversion and is handled below.
				return (bool)returnObject;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (returnObject is string)
			{
				throw new InvalidOperationException(returnObject);
			}
		}
	}
}
