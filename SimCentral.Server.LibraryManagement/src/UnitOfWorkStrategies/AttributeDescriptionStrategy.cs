using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.UnitOfWorkStrategies
{
	using NextGenServices.Contract.ISimSessionService.Messages;
	using SimCentral.Server.Shared;

	/// <summary>
	/// Provides <see cref="IUnitOfWorkStrategy{T}"/> implementation for descripotion of attribute, this class will then set description of each attirbute based on dirty Item Description
	/// </summary>
	public class AttributeDescriptionStrategy : IUnitOfWorkStrategy<ISimObject>
	{
		/// <inheritdoc/>
		public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
		{
			//For library item description is not used anywhere
			return false;
		}

		/// <inheritdoc/>
		public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
		{
			// A dirty item naming no existing child is ignored rather than reported.
			if (simObject.TryGetChildByName(dirtyItemMsg.Name, out ISimObject childSimObject))
			{
				// The indexer throws if the message carries no "Description" string.
				childSimObject.Description = dirtyItemMsg.Strings["Description"];

				work.AddDirtyItem(childSimObject);
				// The revision is bumped after queuing the child as dirty, so the queued object
				// carries the new revision.
				childSimObject.Revision += 1;
			}

			// Always false, whether or not a child matched.
			return false;
		}
	}
}
