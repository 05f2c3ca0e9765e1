/*
 * Declares handlers for the four item lists of a unit-of-work message (clean, dirty, new and
 * removed), and for each typed value set of a dirty item: booleans, doubles, ints and strings.
 */
using Sim = NextGenServices.Proxy.ISimSessionService.SimSessionService;

namespace SimCentral.Client.DataServices.DataMarshaling
{
    public interface IMarshaler
    {
        void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg);
        void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg);
        void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg);
        void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg);

        void ProcessUnitOfWorkCleanItems(Messages.ItemMsg[] items);

        void ProcessUnitOfWorkDirtyItems(Messages.ItemMsg[] items);

        void ProcessUnitOfWorkNewItems(Messages.ItemMsg[] items);

        void ProcessUnitOfWorkRemovedItems(Messages.ItemMsg[] items);
    }
}
