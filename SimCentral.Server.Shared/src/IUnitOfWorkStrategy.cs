using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.Shared
{
    /// <summary>
    /// Applies one kind of change (an attribute or an item type) of a unit of work to a sim object.
    /// </summary>
    public interface IUnitOfWorkStrategy<in T>
    {
        bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg);

        bool ProcessDirtyItem(T simObject, WorkInProgress work, ItemMsg dirtyItemMsg);
    }
}
