/*
 * Extension helpers that attach an in-progress context to a simulation on first request and send
 * an item message to clients. Both notify methods stamp the message with the simulation's id,
 * name, item type and current revision. They wrap it as the only dirty item of a Sim-namespace
 * unit-of-work message and hand that to SimManager.Communication.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;


    public static class SimulationExtensionHelper
    {
        /// <summary>
        /// Returns the attached context, creating and attaching one the first time.
        /// </summary>
        public static IInProgressContext GetInProgressContext(this ISimulationInternal _this)
        {
            var inProgress = _this.GetExtension<IInProgressContext>();
            if (inProgress == null)
            {
                inProgress = new InProgressContext();
                _this.AddExtension(inProgress);
            }

            return inProgress;
        }
        
        /// <summary>
        /// Sends to all clients; NotifyClientExt sends the same message to one session only.
        /// </summary>
        internal static void NotifyClientsExt(this ISimulation simulation, ItemMsg itemMsg)
        {
            // set the revision and objectid.
            itemMsg.ObjectId = simulation.ObjectId;
            itemMsg.Name = simulation.Name;
            itemMsg.ItemType = simulation.ItemTypeString;
            itemMsg.ObjectRevision = simulation.Revision;

            UnitOfWorkMsg uowMsg = CreateUnitOfWorkMsg(itemMsg);

            simulation.SimManager.Communication.NotifyClients(null, uowMsg);
        }
        
        internal static void NotifyClientExt(this ISimulation simulation, ItemMsg itemMsg, int sessionId)
        {
            // set the revision and objectid.
            itemMsg.ObjectId = simulation.ObjectId;
            itemMsg.Name = simulation.Name;
            itemMsg.ItemType = simulation.ItemTypeString;
            itemMsg.ObjectRevision = simulation.Revision;

            UnitOfWorkMsg uowMsg = CreateUnitOfWorkMsg(itemMsg);

            simulation.SimManager.Communication.NotifyClient(sessionId, null, uowMsg);
        }
        
        /// <summary>
        /// ItemType is "Simulations" (nameof(Simulation) plus "s") and NameKey is empty.
        /// </summary>
        internal static UnitOfWorkMsg CreateUnitOfWorkMsg(ItemMsg dirtyItem)
        {
            var unitOfWorkMsg = new UnitOfWorkMsg
            {
                Namespace = NamespaceKey.NamespacePrefix.Sim,
                NameKey = "",
                ItemType = nameof(Simulation) + "s",
                DirtyItems = new[] { dirtyItem }
            };

            return unitOfWorkMsg;
        }
    }
}
