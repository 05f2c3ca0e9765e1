/*
 * Two scripting entry points that create optimization sets through OptimizationSetHelper. Each one
 * stores and logs its API name, packs its arguments into an ExpandoObject and awaits the helper. A
 * string result starting with "$EXCEPTION" or "$TIMEOUT" becomes an exception, and any other
 * result is returned through dynamic conversion to bool.
 */
namespace SimCentral.Client.Test.API.Export
{
	
	public partial class OptimizationSetManagerExport
		: SimCentral.Scripting.Interface.IOptimizationSetManager,
			SimCentral.Scripting.Interface.IAutomationManager
	{
		/// <summary>
		/// This is an explicit interface implementation, so it can only be called through an
		/// IOptimizationSetManager reference.
		/// </summary>
		async System.Threading.Tasks.Task<bool> SimCentral.Scripting.Interface.IOptimizationSetManager.CreateOptimizationSet(
			string simulationName,
			string optimizationSetName,
			string optimizationSetDescription,
			dynamic apiOptions)
		{
			// The name is recorded before the helper runs, so a failure still leaves this call as
			// the last one logged.
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CreateOptimizationSet";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			
			dynamic scriptingArgs = new System.Dynamic.ExpandoObject();
			scriptingArgs.simulationName = simulationName;
			scriptingArgs.optimizationSetName = optimizationSetName;
			scriptingArgs.optimizationSetDescription = optimizationSetDescription;
			// A null apiOptions is still stored, so the member is always present for the helper.
			scriptingArgs.apiOptions = apiOptions;
			
			// It is declared outside the try block so the catch filter can read it.
			dynamic id = null;
			try
			{
				id = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CreateOptimizationSet(scriptingArgs);

				if(id is string errMsg)
				{
					// Only a case-insensitive prefix counts, so "$timeout: 30s" throws a
					// TimeoutException, but the same marker later in the text does not.
					if (errMsg.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.InvalidOperationException(errMsg);
					}
					else if (errMsg.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.TimeoutException(errMsg);
					}
				}
			
				// If the string matched neither marker, converting it to bool throws a
				// RuntimeBinderException.
				return id;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
				when (id is string)
			{
				// The text of that unconvertible string becomes the error message. Other binder
				// failures pass through unchanged.
				throw new System.InvalidOperationException(id);
			}
		}
		/// <summary>
		/// This is public and runs the same flow, sending variable in place of a description.
		/// </summary>
		public async System.Threading.Tasks.Task<bool> CreateOptimizationSetAsVariable(
			string simulationName,
			string optimizationSetName,
			string variable,
			dynamic apiOptions)
		{
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: CreateOptimizationSetAsVariable";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);
			
			dynamic scriptingArgs = new System.Dynamic.ExpandoObject();
			scriptingArgs.simulationName = simulationName;
			scriptingArgs.optimizationSetName = optimizationSetName;
			scriptingArgs.variable = variable;
			scriptingArgs.apiOptions = apiOptions;
			
			dynamic id = null;
			try
			{
				id = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.OptimizationSetHelper>().CreateOptimizationSetAsVariable(scriptingArgs);

				if(id is string errMsg)
				{
					if (errMsg.StartsWith("$EXCEPTION", System.StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.InvalidOperationException(errMsg);
					}
					else if (errMsg.StartsWith("$TIMEOUT", System.StringComparison.CurrentCultureIgnoreCase))
					{
						throw new System.TimeoutException(errMsg);
					}
				}
			
				return id;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException)
				when (id is string)
			{
				throw new System.InvalidOperationException(id);
			}
		}
	}
}
