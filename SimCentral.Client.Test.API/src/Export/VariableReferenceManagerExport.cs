namespace SimCentral.Client.Test.API.Export
{
    using System;
    using System.CodeDom.Compiler;
    using System.Diagnostics.CodeAnalysis;
    using System.Runtime.CompilerServices;
    using Ixvoto.Utilities.Logging;
    using SimCentral.Scripting.Interface;

    [System.CodeDom.Compiler.GeneratedCodeAttribute("Exporter", "1")]
    public class VariableReferenceManagerExport : IAutomationManager, IVariableReferenceManager
    {

        public async System.Threading.Tasks.Task<object> CheckVariableReferences(string simulation, string[] variableReferences, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: CheckVariableReferences";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic rtVal = null;
            
            dynamic jsonargObject = new System.Dynamic.ExpandoObject();
            jsonargObject.simulation = simulation;
            jsonargObject.variableReferences = variableReferences;
            jsonargObject.timeOut = (timeOut == 0) ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            try
            {
                rtVal = await SystemHelper.Instance.Value.GeHelper<SimCentral.Client.Test.API.Manager.VariableReferenceManager>().CheckVariableReferences(jsonargObject);

                if (rtVal is string && ((string)rtVal).StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new InvalidOperationException(rtVal);
                }

                if (rtVal is string && ((string)rtVal).StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                {
                    throw new TimeoutException(rtVal);
                }

                return rtVal;
            }
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException rbe) when (rtVal is string)
            {
                // This is an attempt to make the error easier to track...
                throw new InvalidOperationException(rtVal);
            }
        }
    }
}
