/*
 * Event arguments that carry a simulation name as a settable string.
 */
using System;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    public class SimClosedEventArg : EventArgs
    {
        public string SimulationName { get; set; }
    }
}
