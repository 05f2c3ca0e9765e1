using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.UnitOfWorkStrategies
{
	using NextGenServices.Contract.ISimSessionService.Messages;
	using SimCentral.Server.Shared;

	/// <summary>
	/// Provides <see cref="IUnitOfWorkStrategy{T}"/> implementation for the UnitOfWork that contains a FluidType ItemMsg with ItemMsg data attribute in JSON format.
	/// </summary>
	public class FluidTypeMethodDataJsonStrategy : IUnitOfWorkStrategy<ISimObject>
	{
		/// <inheritdoc/>
		public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
		{
			// Edits to this attribute never trigger a new analysis and solve.
			return false;
		}

		/// <inheritdoc/>
		public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
		{
			// Nothing is applied to the sim object here; the call always reports false.
			return false;
		}
	}
}
