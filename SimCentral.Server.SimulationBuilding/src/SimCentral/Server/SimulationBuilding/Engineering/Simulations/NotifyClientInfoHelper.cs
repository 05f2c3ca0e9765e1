/*
 * Hands out one notification flag object per simulation. It reuses the one already stored as a
 * simulation extension, or else creates one, adds it as an extension and returns it.
 */
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public static class NotifyClientInfoHelper
    {
        public static INotifyClientForNewSpecificationLogMessage GetNotifyClientInfo(this ISimulation _this)
        {
            var notifyClientInfo = _this.GetExtension<INotifyClientForNewSpecificationLogMessage>();

            if (notifyClientInfo == null)
            {
                // A newly created flag starts false, so no client notification happens until a
                // caller turns it on.
                notifyClientInfo = new NotifyClientForNewSpecificationLogMessage
                {
                    CanNotifyClient = false
                };

                _this.AddExtension(notifyClientInfo);
            }

            return notifyClientInfo;
        }
    }
}
