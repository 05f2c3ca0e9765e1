using System;
using System.ComponentModel.Composition;
using System.Threading.Tasks;

using System.CodeDom.Compiler;

using Microsoft.CSharp.RuntimeBinder;
using SimCentral.Metadata;
using SimCentral.NGS.Model;
using SimCentral.Scripting.Interface;
using SimCentral.Client.Test.API.Manager;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Client.Test.API.Export
{
	[GeneratedCode("Exporter", "1")]
	public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
	{
		public async Task<bool> TriggerManualSolvePartialWait(string simulationName, object solveActivityLevel, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: TriggerManualSolvePartialWait";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic parms = new System.Dynamic.ExpandoObject();
			parms.simulationName = simulationName;
			parms.solveActivityLevel = solveActivityLevel;
			parms.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().TriggerManualSolvePartialWait(parms);
				string message = result as string;
				if (message != null)
				{
					if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(message);
					if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(message);
				}
				return result;
			}
			catch (RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}

		public async Task<bool> TriggerStopSolve(string simulationName, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: TriggerStopSolve";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic parms = new System.Dynamic.ExpandoObject();
			parms.simulationName = simulationName;
			parms.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().TriggerStopSolve(parms);
				string message = result as string;
				if (message != null)
				{
					if (message.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(message);
					if (message.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(message);
				}
				return result;
			}
			catch (RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}
	}
}
