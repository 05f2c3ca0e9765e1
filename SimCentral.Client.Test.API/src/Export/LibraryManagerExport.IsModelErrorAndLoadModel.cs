/*
 * Wraps IsModelError and two LoadModel overloads for scripting, with compiler warnings suppressed
 * across the file. Each method logs the command name, builds an ExpandoObject request and awaits
 * the LibraryManager helper. Both LoadModel overloads call the same helper method but send
 * different members: modelName in one, and fluidName plus blendName in the other. String replies
 * starting with "$EXCEPTION" or "$TIMEOUT" become exceptions, and the reply is converted to bool
 * on return inside the try.
 */
#pragma warning disable

using SimCentral.Client.Test.API.Manager;
using SimCentral.Client.Interface;
using System;
using SimCentral.Scripting.Interface;
using System.Dynamic;

namespace SimCentral.Client.Test.API.Export
{
	public partial class LibraryManagerExport : ILibraryManager, IAutomationManager
	{
		async public System.Threading.Tasks.Task<bool> IsModelError(string libName, string modelName, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: IsModelError";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic request = new ExpandoObject();
			request.libName = libName;
			request.modelName = modelName;
			// Zero means the timeout was not given and selects ApiOptions.Timeout. Any other
			// value, negative included, is sent as it is.
			request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic result = null;
			try
			{
				string exMsg;
				result = (await (SystemHelper.Instance.Value.GeHelper<LibraryManager>().IsModelError(request)));
				// exMsg is assigned inside the condition, so it holds the reply only when the
				// reply is a string. The prefix test ignores case under the current culture.
				if ((result is string) && (((exMsg = result as string).StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))))
					throw new InvalidOperationException(exMsg);
				if ((result is string) && ((exMsg = result as string).StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase)))
					throw new TimeoutException(exMsg);
				// The conversion to bool happens here, within the try. A string reply without a
				// marker therefore fails binding, and the catch rethrows its text as an
				// InvalidOperationException.
				return result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new InvalidOperationException(result); }
		}
		async public System.Threading.Tasks.Task<bool> LoadModel(string libName, string modelName, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: LoadModel";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic request = new ExpandoObject();
			request.libName = libName;
			request.modelName = modelName;
			request.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic result = null;
			try
			{
				string exMsg;
				result = (await (SystemHelper.Instance.Value.GeHelper<LibraryManager>().LoadModel(request)));
				if ((result is string) && (((exMsg = result as string).StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))))
					throw new InvalidOperationException(exMsg);
				if ((result is string) && ((exMsg = result as string).StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase)))
					throw new TimeoutException(exMsg);
				return result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new InvalidOperationException(result); }
		}
		/// <summary>
		/// timeOut has no default here, so callers must pass a fourth argument. That also keeps
		/// calls to this overload apart from the (libName, modelName, int) one.
		/// </summary>
		async public System.Threading.Tasks.Task<bool> LoadModel(string libName, string fluidName, string blendName, object timeOut)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: LoadModel";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic request = new ExpandoObject();
			request.libName = libName;
			request.fluidName = fluidName;
			request.blendName = blendName;
			// Only null selects the configured timeout. The expression is typed object, so a boxed
			// value passes through unchanged.
			request.timeOut = timeOut == null ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic result = null;
			try
			{
				string exMsg;
				result = (await (SystemHelper.Instance.Value.GeHelper<LibraryManager>().LoadModel(request)));
				if ((result is string) && (((exMsg = result as string).StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))))
					throw new InvalidOperationException(exMsg);
				if ((result is string) && ((exMsg = result as string).StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase)))
					throw new TimeoutException(exMsg);
				return result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string) { throw new InvalidOperationException(result); }
		}
	}
}
#pragma warning restore
