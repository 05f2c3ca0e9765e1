using System;
using System.Dynamic;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using SimCentral.Scripting.Interface;


namespace SimCentral.Client.Test.API.Export
{
	[System.CodeDom.Compiler.GeneratedCode("Exporter", "1")]
    public class FlowsheetManagerExport : IFlowsheetManager, IAutomationManager
	{

		public async Task<string> AddFlowsheet(string simulationName, object x, object y, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: AddFlowsheet";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic arguments = new ExpandoObject();
			arguments.simulationName = simulationName;
			arguments.x = x;
			arguments.y = y;
			arguments.timeOut = (timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut);
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<Manager.FlowsheetManager>().AddFlowsheet(arguments);
				string val = result as string;
				if (val != null)
				{
					if (val.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(val);
					if (val.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(val);
				}

				return (string)result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}

		public async Task<bool> RemoveFlowsheet(string simulationName, string subFlowsheetName, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: RemoveFlowsheet";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic arguments = new ExpandoObject();
			arguments.simulationName = simulationName;
			arguments.subFlowsheetName = subFlowsheetName;
			arguments.timeOut = (timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut);
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<Manager.FlowsheetManager>().RemoveFlowsheet(arguments);
				string val = result as string;
				if (val != null)
				{
					if (val.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(val);
					if (val.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(val);
				}

				return (bool)result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}

		public async Task<bool> RenameFlowsheet(string simulationName, string flowsheetName, string newName, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: RenameFlowsheet";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic arguments = new ExpandoObject();
			arguments.simulationName = simulationName;
			arguments.flowsheetName = flowsheetName;
			arguments.newName = newName;
			arguments.timeOut = (timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut);
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<Manager.FlowsheetManager>().RenameFlowsheet(arguments);
				string val = result as string;
				if (val != null)
				{
					if (val.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(val);
					if (val.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(val);
				}

				return (bool)result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}

		public async Task<bool> RemoveEquation(string simulationName, string equationName, int timeOut = 0)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: RemoveEquation";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic arguments = new ExpandoObject();
			arguments.simulationName = simulationName;
			arguments.equationName = equationName;
			arguments.timeOut = (timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut);
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<Manager.FlowsheetManager>().RemoveEquation(arguments);
				string val = result as string;
				if (val != null)
				{
					if (val.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(val);
					if (val.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(val);
				}

				return (bool)result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}

		public async Task<string> CreateEquation(string simulationName, string name, string formula, object apiOptions = null)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: CreateEquation";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic arguments = new ExpandoObject();
			arguments.simulationName = simulationName;
			arguments.name = name;
			arguments.formula = formula;
			arguments.apiOptions = apiOptions;
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<Manager.FlowsheetManager>().CreateEquation(arguments);
				string val = result as string;
				if (val != null)
				{
					if (val.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(val);
					if (val.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(val);
				}

				return (string)result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}

		public async Task<bool> SetEquationActiveInMode(string simulationName, string name, string simMode, bool isActive, object apiOptions = null)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: SetEquationActiveInMode";
			LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
			dynamic arguments = new ExpandoObject();
			arguments.simulationName = simulationName;
			arguments.name = name;
			arguments.simMode = simMode;
			arguments.isActive = isActive;
			arguments.apiOptions = apiOptions;
			dynamic result = null;
			try
			{
				result = await SystemHelper.Instance.Value.GeHelper<Manager.FlowsheetManager>().SetEquationActiveInMode(arguments);
				string val = result as string;
				if (val != null)
				{
					if (val.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(val);
					if (val.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new TimeoutException(val);
				}

				return (bool)result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (result is string)
			{
				throw new InvalidOperationException(result);
			}
		}

	}
}
