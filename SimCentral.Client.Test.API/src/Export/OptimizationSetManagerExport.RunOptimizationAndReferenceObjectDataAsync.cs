/*
 * Forwards scripting requests about an optimization set to the OptimizationSetHelper obtained
 * through SystemHelper, packing the simulation name, optimization set name and options into an
 * ExpandoObject with dynamic members. Each method first records its name in
 * DiagSupport.LastApiMethodMessage and logs it. It then awaits the helper and turns a string reply
 * beginning with "$EXCEPTION" or "$TIMEOUT" into an InvalidOperationException or TimeoutException
 * carrying the whole reply.
 */
using System;
using System.Threading.Tasks;
using System.CodeDom.Compiler;
using SimCentral.Scripting.Interface;


namespace SimCentral.Client.Test.API.Export
{
	public partial class OptimizationSetManagerExport : IOptimizationSetManager, IAutomationManager
	{
		public async Task<bool> RunOptimizationAsync(string simulationName, string optimizationSetName, object apiOptions)
		{
			// Set before the helper call, so the recorded message names this call even if the call
			// fails.
			DiagSupport.LastApiMethodMessage = "Scripting: RunOptimization";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

			dynamic val = new System.Dynamic.ExpandoObject();
			val.simulationName = simulationName;
			val.optimizationSetName = optimizationSetName;
			val.apiOptions = apiOptions;
			// Declared outside the try so the catch filter can inspect the reply.
			dynamic resultString = null;
			try
			{
                resultString = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().RunOptimization(val);
				string resultString2 = resultString as string;
				if (null != resultString2)
				{
                    // Case-insensitive prefix test: a reply such as "$exception..." still throws.
                    if (resultString2.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(resultString2);

                    if (resultString2.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new System.TimeoutException(resultString2);
				}
				// The dynamic reply is converted to bool at run time; a string that matched
				// neither prefix fails that conversion with a RuntimeBinderException.
				return resultString;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultString is string)
			{
				// Reports such a non-boolean string reply as an InvalidOperationException with the
				// reply as its message.
				throw new InvalidOperationException(resultString);
			}
		}

		public async Task<object> GetOptimizerVariablesWithReferenceObjectDataAsync(string simulationName, string optimizationSetName, object apiOptions)
		{
			DiagSupport.LastApiMethodMessage = "Scripting: GetOptimizerVariablesWithReferenceObjectData";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

			dynamic val = new System.Dynamic.ExpandoObject();
			val.simulationName = simulationName;
			val.optimizationSetName = optimizationSetName;
			val.apiOptions = apiOptions;
			dynamic resultString = null;
			try
			{
                resultString = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().GetOptimizerVariablesWithReferenceObjectData(val);
				string resultString2 = resultString as string;
				if (null != resultString2)
				{
                    // Same prefix checks as in RunOptimizationAsync.
                    if (resultString2.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new InvalidOperationException(resultString2);

                    if (resultString2.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new System.TimeoutException(resultString2);
				}
				// Returned as object, so any reply that passed the prefix checks goes back
				// unchanged, strings included.
				return resultString;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (resultString is string)
			{
				throw new InvalidOperationException(resultString);
			}
		}
	}
}
