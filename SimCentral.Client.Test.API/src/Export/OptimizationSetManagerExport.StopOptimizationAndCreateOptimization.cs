/*
 * Exposes two scripting calls, stopping an optimization and creating one, that share one flow.
 * Each records its name in DiagSupport.LastApiMethodMessage and logs it, packs its arguments into
 * an ExpandoObject, and awaits the matching method on the OptimizationSetHelper obtained through
 * SystemHelper. A string result starting with "$EXCEPTION" or "$TIMEOUT" (case-insensitive)
 * becomes an InvalidOperationException or a TimeoutException. Any other result is converted to
 * bool.
 */
using System;
using System.CodeDom.Compiler;
using System.ComponentModel.Composition;
using System.Dynamic;
using System.Threading.Tasks;
using System.Windows;

using Ixvoto.OpenLiveData;
using Ixvoto.Utilities.Logging;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.Test.API.Manager;
using SimCentral.OpenLiveData.WPF;
using SimCentral.Scripting.Interface;
using SimCentral.Utils;

namespace SimCentral.Client.Test.API.Export
{
public partial class OptimizationSetManagerExport : IOptimizationSetManager, IAutomationManager
{
	/// <summary>
	/// Explicit interface implementation, so it can be called only through an
	/// IOptimizationSetManager reference.
	/// </summary>
	async Task<bool> IOptimizationSetManager.StopOptimization(string simulationName, string optimizationSetName, dynamic apiOptions = null)
	{
		DiagSupport.LastApiMethodMessage = "Scripting: StopOptimization";
		LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
		// The helper receives all arguments as named members of one dynamic object.
		dynamic paramsObj = new ExpandoObject();
		paramsObj.simulationName = simulationName;
		paramsObj.optimizationSetName = optimizationSetName;
		paramsObj.apiOptions = apiOptions;
		dynamic __returnValue__ = null;
		try
		{
			__returnValue__ = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().StopOptimization(paramsObj);
			if (__returnValue__ is string __message__)
			{
				if (__message__.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new InvalidOperationException(__message__);
				if (__message__.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new TimeoutException(__message__);
			}
			// The dynamic result is converted to bool at run time. A string that matches neither
			// prefix, such as "done", fails this conversion with a RuntimeBinderException.
			return __returnValue__;
		}
		catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (__returnValue__ is string)
		{
			// Reports the helper's string as the error instead of the binder failure. The filter
			// lets binder errors on non-string results propagate unchanged.
			throw new InvalidOperationException(__returnValue__);
		}
	}

	/// <summary>
	/// Public, unlike StopOptimization, but follows the same steps with six arguments.
	/// </summary>
	public async Task<bool> CreateOptimization(string simulationName, string optimizationSetName, string optimizationSetDescription, string optimizationSetGoal, string optimizationSetFunction, dynamic apiOptions = null)
	{
		DiagSupport.LastApiMethodMessage = "Scripting: CreateOptimization";
		LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);
		dynamic paramsObj = new ExpandoObject();
		paramsObj.simulationName = simulationName;
		paramsObj.optimizationSetName = optimizationSetName;
		paramsObj.optimizationSetDescription = optimizationSetDescription;
		paramsObj.optimizationSetGoal = optimizationSetGoal;
		paramsObj.optimizationSetFunction = optimizationSetFunction;
		paramsObj.apiOptions = apiOptions;
		dynamic __returnValue__ = null;
		try
		{
			__returnValue__ = await SystemHelper.Instance.Value.GeHelper<OptimizationSetHelper>().CreateOptimization(paramsObj);
			if (__returnValue__ is string __message__)
			{
				if (__message__.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase)) throw new InvalidOperationException(__message__);
				if (__message__.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase)) throw new TimeoutException(__message__);
			}
			// A string matching neither prefix ends in the catch below, as it does in
			// StopOptimization.
			return __returnValue__;
		}
		catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (__returnValue__ is string)
		{
			throw new InvalidOperationException(__returnValue__);
		}
	}


} // OptimizationSetManagerExport

} // namespace SimCentral.Client.Test.API.Export
