/*
 * Runs a simulation mode update through the scripting API. It logs the call and packs the name,
 * the mode and an effective timeout into a dynamic object. It then awaits SimulationManager's
 * UpdateSimulationMode with that object and turns marker strings in the reply into exceptions.
 */
using Ixvoto.Utilities.Logging;
using SimCentral.Client.Test.API.Manager;
using SimCentral.Scripting.Interface;
using System;
using System.Threading.Tasks;

namespace SimCentral.Client.Test.API.Export
{   
    public partial class SimulationManagerExport : ISimulationManager, IAutomationManager
    {
        public async Task<bool> UpdateSimulationModeAsync(string simulationName, string mode, int timeOut = 0)
        {
            DiagSupport.LastApiMethodMessage = "Scripting: UpdateSimulationMode";
            LogUtilities.DiagScripting.LogInfo(DiagSupport.LastApiMethodMessage);

            dynamic timeOutHandle= new System.Dynamic.ExpandoObject();
            timeOutHandle.simulationName = simulationName;
            timeOutHandle.mode = mode;
            // A timeOut of 0 selects the configured ApiOptions.Timeout, so 0 gives the default
            // while 5000 stays 5000.
            timeOutHandle.timeOut = timeOut == 0 ? SystemHelper.Instance.Value.ApiOptions.Timeout : timeOut;

            // Declared outside the try so the catch filter can inspect the reply.
            dynamic r = null;
            try
            {
                r = await SystemHelper.Instance.Value.GeHelper<SimulationManager>().UpdateSimulationMode(timeOutHandle);
                
                string returnedObjectString = r as string;
                if(returnedObjectString != null)
                {
                    // Case-insensitive prefix checks turn a reply such as "$exception..." or
                    // "$TIMEOUT..." into an exception that carries the whole reply as its message.
                    if (returnedObjectString.StartsWith("$EXCEPTION", StringComparison.CurrentCultureIgnoreCase))
                       throw new  InvalidOperationException(returnedObjectString);
                    else if (returnedObjectString.StartsWith("$TIMEOUT", StringComparison.CurrentCultureIgnoreCase))
                        throw new TimeoutException(returnedObjectString);
                }

                // The dynamic reply is converted to bool at runtime.
                return r;
            }
            // This is returned when either:
            // a) the returned value cannot be cast to the return type. /unlikely
            // b) the return value was null
            catch (Microsoft.CSharp.RuntimeBinder.RuntimeBinderException) when (r is string)
            {
                throw new System.InvalidOperationException(r);
            }
        }
    }
}
