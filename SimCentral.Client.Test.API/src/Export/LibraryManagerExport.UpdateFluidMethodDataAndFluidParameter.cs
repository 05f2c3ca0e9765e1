/*
 * Sends fluid updates for a library to the LibraryManager test helper through explicit
 * ILibraryManager members, and turns the helper's error strings into exceptions. Each method logs
 * its call name, packs its arguments into one dynamic object, awaits the helper, and checks a
 * string reply for an error prefix. Warning 0108 (a member hiding an inherited one) is turned off
 * for the whole class.
 */
#pragma warning disable 0108
namespace SimCentral.Client.Test.API.Export
{
	public partial class LibraryManagerExport : SimCentral.Scripting.Interface.ILibraryManager, SimCentral.Scripting.Interface.IAutomationManager
	{
		async System.Threading.Tasks.Task<object> SimCentral.Scripting.Interface.ILibraryManager.UpdateFluidMethodData(string libName, string fluidName, string parameterName, string parameterValue, object apiOptions)
		{
			// Shared static value, overwritten by every scripting call before it is logged.
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateFluidMethodData";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			// The helper gets a single dynamic bag whose member names match this method's
			// parameters.
			dynamic opt = new System.Dynamic.ExpandoObject();
			opt.libName = libName;
			opt.fluidName = fluidName;
			opt.parameterName = parameterName;
			opt.parameterValue = parameterValue;
			opt.apiOptions = apiOptions;
			dynamic ret = null;
			try
			{
				// The call is bound at runtime; if that binding fails, ret is still null, so the
				// catch filter is false and the exception propagates.
				ret = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateFluidMethodData(opt);
				if (ret is string)
				{
					var str = ret as string;
					// Prefix test ignores case, so "$timeout ..." raises TimeoutException; any
					// other string is returned as a normal result.
					if (str.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
						throw new System.InvalidOperationException(str);
					else if (str.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
						throw new System.TimeoutException(str);
				}
				return ret;

			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
			 when (ret is string) { throw new System.InvalidOperationException(ret); }
		}
		async System.Threading.Tasks.Task<bool> SimCentral.Scripting.Interface.ILibraryManager.UpdateFluidParameter(string libName, string modelName, string parameterName, string parameterValue, int timeOut)
		{
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateFluidParameter";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			dynamic opt = new System.Dynamic.ExpandoObject();
			opt.libName = libName;
			opt.modelName = modelName;
			opt.parameterName = parameterName;
			opt.parameterValue = parameterValue;
			opt.timeOut = timeOut;
			dynamic ret = null;
			try
			{
				ret = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.LibraryManager>().UpdateFluidParameter(opt);
				if (ret is string)
				{
					var str = ret as string;
					if (str.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
						throw new System.InvalidOperationException(str);
					else if (str.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
						throw new System.TimeoutException(str);
				}
				// A string without either prefix, such as "done", cannot be cast to bool, so the
				// binder throws and the catch rethrows it as InvalidOperationException carrying
				// that string.
				return (bool)ret;

			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
			 when (ret is string) { throw new System.InvalidOperationException(ret); }
		}
	}
}
#pragma warning restore 0108
