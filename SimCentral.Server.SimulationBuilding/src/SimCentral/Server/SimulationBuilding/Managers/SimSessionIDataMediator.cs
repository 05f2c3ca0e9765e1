/*
 * A static event hub for simulation closure. OnSimulationClosed raises SimulationClosed with the
 * sender and the simulation name wrapped in SimClosedEventArg. GetNumberOfHandlers counts the
 * current subscribers and returns 0 when there are none.
 */
using System;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    public static class SimSessionIDataMediator
    {
        public static event EventHandler<SimClosedEventArg> SimulationClosed;

        public static int GetNumberOfHandlers()
        {
            var result = 0;
            if (SimulationClosed != null)
            {
                result = SimulationClosed.GetInvocationList().Length;
            }

            return result;
        }

        public static void OnSimulationClosed(object sender, string simulationName)
        {
            // The delegate is copied to a local before the null check. An unsubscribe on another
            // thread between the check and the call therefore cannot leave a null to invoke.
            var handler = SimulationClosed;
            if (handler != null)
            {
                LogUtilities.LogDebug("//Conn SimSessionIDataMediator OnSimulationClosed");
                var eventArg = new SimClosedEventArg {SimulationName = simulationName };
                handler(sender, eventArg);
            }
        }
    }
}
