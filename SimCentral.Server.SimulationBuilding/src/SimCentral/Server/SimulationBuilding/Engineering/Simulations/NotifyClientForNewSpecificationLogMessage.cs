/*
 * Holds one settable Boolean saying whether the client may be notified of new specification log
 * messages.
 */
using System;


namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public class NotifyClientForNewSpecificationLogMessage : INotifyClientForNewSpecificationLogMessage
    {
        public Boolean CanNotifyClient { get; set; }
    }
}
