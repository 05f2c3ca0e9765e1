/*
 * Logs the call, then sends the fluid rename to the LibraryManager helper as a dynamic parameter
 * bag and maps the reply. Strings starting with $EXCEPTION or $TIMEOUT become exceptions, and any
 * other reply is converted to the returned bool.
 */
using System;
using System.CodeDom.Compiler;
using SimCentral.Scripting.Interface;
using System.Runtime.CompilerServices;
using SimCentral.Client.Test.API.Manager;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Linq.Expressions;
using LogUtilities = Ixvoto.Utilities.Logging.LogUtilities;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using System.Dynamic;
using ExpandoObject = System.Dynamic.ExpandoObject;

namespace SimCentral.Client.Test.API.Export {
	public partial class LibraryManagerExport : ILibraryManager, IAutomationManager {
		
		 public  async Task<bool> RenameFluid(string libName, string oldFluidName, string newFluidName, int timeOut = 0) { 
			DiagSupport.LastApiMethodMessage = "Scripting: RenameFluid";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

			dynamic __params = new ExpandoObject();
			__params.libName = libName;
			__params.oldFluidName = oldFluidName;
			__params.newFluidName = newFluidName;
			// A timeOut of 0 selects the configured ApiOptions.Timeout; any other value, including
			// a negative one, is passed through unchanged.
			__params.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : (int?)timeOut;

			dynamic result = null;
			try {
				result = await SystemHelper.Instance.Value.GeHelper<LibraryManager>().RenameFluid(__params);

				string message = result as string;
				if (message != null) {
					// The marker checks ignore case, so lower-case markers also throw, and the
					// full reply becomes the exception message.
					if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) {
						throw new InvalidOperationException(message);
					}
					if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) {
						throw new TimeoutException(message);
					}
				}

				// The dynamic result is converted to bool at runtime, so a string reply without
				// either marker fails here with RuntimeBinderException.
				return result;
			}
			catch (RuntimeBinderException) when (result is string) {
				throw new InvalidOperationException(result);
			}

		}

	}
}
