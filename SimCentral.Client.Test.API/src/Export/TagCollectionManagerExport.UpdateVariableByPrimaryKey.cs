namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.Runtime.CompilerServices;
    using SimCentral.Scripting.Interface;
    using SimCentral.Client.Test.API.Manager;
    using Ixvoto.Utilities.Logging;
    using System.Dynamic;
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Exporter", "1")]
    public partial class TagCollectionManagerExport : SimCentral.Scripting.Interface.ITagCollectionManager, SimCentral.Scripting.Interface.IAutomationManager
    {
        /// <summary>
        /// This method is used to update the values of the existing tag collection populated from the custom tag mapping. VarParamName is optional and evaluates which values are to be updated (based on the varParamName specified - Source tags, Destination tags, All).
        /// </summary>
		public async System.Threading.Tasks.Task<System.Boolean> UpdateVariableByPrimaryKey(System.String simulationName, System.String tagCollectionName, System.Object tagMappingId, System.String varParamName, System.Object apiOptions)
		{
			SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage = "Scripting: UpdateVariableByPrimaryKey";
			Ixvoto.Utilities.Logging.LogUtilities.DiagScripting.LogInfo(SimCentral.Scripting.Interface.DiagSupport.LastApiMethodMessage);

			dynamic __parameters = new System.Dynamic.ExpandoObject();
			__parameters.simulationName = simulationName;
			__parameters.tagCollectionName = tagCollectionName;
			__parameters.tagMappingId = tagMappingId;
			__parameters.varParamName = varParamName;
			__parameters.apiOptions = apiOptions;
			dynamic __result = null;
			try
			{
				__result = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.TagCollectionManager>().UpdateVariableByPrimaryKey(__parameters);

				if (__result is string)
				{
					var __exceptionresult = __result as string; 
					if (__exceptionresult.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
						throw new System.InvalidOperationException(__exceptionresult);
					else if (__exceptionresult.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
						throw new System.TimeoutException(__exceptionresult);
				}
				return __result;
			}
			catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (__result is string)
			{
				throw new System.InvalidOperationException(__result);
			}
		}
    }
}
