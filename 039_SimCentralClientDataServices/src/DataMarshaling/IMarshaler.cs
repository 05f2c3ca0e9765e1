using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataMarshaling
{
    public interface IMarshaler
    {
        /// <summary>
        /// Applies each typed value map of a dirty item to the client model.
        /// </summary>
        void ProcessDirtyItemMsgBooleans(Sim.ItemMsg itemMsg);
        void ProcessDirtyItemMsgDoubles(Sim.ItemMsg itemMsg);
        void ProcessDirtyItemMsgInts(Sim.ItemMsg itemMsg);
        void ProcessDirtyItemMsgStrings(Sim.ItemMsg itemMsg);

        /// <summary>
        /// Each method handles one item list of a unit of work, namely clean, dirty, new or
        /// removed.
        /// </summary>
        void ProcessUnitOfWorkCleanItems(Sim.ItemMsg[] items);

        void ProcessUnitOfWorkDirtyItems(Sim.ItemMsg[] items);

        void ProcessUnitOfWorkNewItems(Sim.ItemMsg[] items);

        void ProcessUnitOfWorkRemovedItems(Sim.ItemMsg[] items);
    }
}
