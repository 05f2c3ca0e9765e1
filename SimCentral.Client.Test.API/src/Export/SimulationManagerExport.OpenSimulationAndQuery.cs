/*
 * Passes scripting requests to open a simulation or run queries on to the SimulationManager helper
 * from SystemHelper, and turns its marker strings into exceptions. Each method stores its name in
 * DiagSupport and logs it, then packs its arguments into an ExpandoObject before the awaited call.
 * A result string starting with "$EXCEPTION" or "$TIMEOUT", in any case, becomes an
 * InvalidOperationException or a TimeoutException. Any other result is returned.
 */
using System;
using System.Dynamic;
using System.Threading.Tasks;
using Microsoft.CSharp.RuntimeBinder;
using Ixvoto.Utilities.Logging;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;


namespace SimCentral.Client.Test.API.Export
{
	
	public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
	{
		public async Task<bool> OpenSimulation(string simulationName, int timeOut=0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: OpenSimulation";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic apiArgs;
			apiArgs = new ExpandoObject();
			apiArgs.simulationName = simulationName;
			// Zero means the configured default: if ApiOptions.Timeout were 30000, timeOut 0 sends
			// 30000, while 5000 sends 5000. Negative values pass through unchanged.
			apiArgs.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic apiMethodResult = null;
			try
			{
				// Because apiArgs is dynamic, this call is bound at runtime and its result is
				// dynamic too.
				apiMethodResult = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().OpenSimulation(apiArgs);
				var apiStringResult = apiMethodResult as string;
				if (apiStringResult != null)
				{
					if (apiStringResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new InvalidOperationException(apiStringResult);
					if (apiStringResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new TimeoutException(apiStringResult);
				}
				// The dynamic result is converted to bool at runtime. A string without a marker
				// cannot convert, so it raises RuntimeBinderException, which the filter below
				// catches.
				return apiMethodResult;
			}
			catch (RuntimeBinderException) when (apiMethodResult is string) 
			{
				// The returned text becomes the exception message, so the caller sees the helper's
				// text rather than a binding error.
				throw new InvalidOperationException(apiMethodResult);
			}
		}
		/// <summary>
		/// Queries one resource, filtered by the given child types, within an area.
		/// </summary>
		public async Task<object> Query(string area, object resource, object[] childTypes, int timeOut=0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: Query";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic apiArgs;
			apiArgs = new ExpandoObject();
			apiArgs.area = area;
			apiArgs.resource = resource;
			apiArgs.childTypes = childTypes;
			apiArgs.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic apiMethodResult = null;
			try
			{
				apiMethodResult = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().Query(apiArgs);
				var apiStringResult = apiMethodResult as string;
				if (apiStringResult != null)
				{
					if (apiStringResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new InvalidOperationException(apiStringResult);
					if (apiStringResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new TimeoutException(apiStringResult);
				}
				// Casting to object needs no conversion, so a string without a marker is returned
				// unchanged.
				return (object)apiMethodResult;
			}
			catch (RuntimeBinderException) when (apiMethodResult is string) 
			{
				throw new InvalidOperationException(apiMethodResult);
			}
		}
		/// <summary>
		/// Sends a batch of queries for one area in a single call, with the same timeout and marker
		/// handling.
		/// </summary>
		public async Task<object> Query(string area, object[] queries, int timeOut=0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: Query";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic apiArgs;
			apiArgs = new ExpandoObject();
			apiArgs.area = area;
			apiArgs.queries = queries;
			apiArgs.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic apiMethodResult = null;
			try
			{
				apiMethodResult = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().Query(apiArgs);
				var apiStringResult = apiMethodResult as string;
				if (apiStringResult != null)
				{
					if (apiStringResult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new InvalidOperationException(apiStringResult);
					if (apiStringResult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new TimeoutException(apiStringResult);
				}
				return (object)apiMethodResult;
			}
			catch (RuntimeBinderException) when (apiMethodResult is string) 
			{
				throw new InvalidOperationException(apiMethodResult);
			}
		}
	}
}
