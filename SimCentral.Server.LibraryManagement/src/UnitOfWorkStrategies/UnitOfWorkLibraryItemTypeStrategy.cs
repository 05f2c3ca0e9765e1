using System.Collections.Generic;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.UnitOfWorkStrategies
{
	using System;
	using System.Collections.Generic;
	using NextGenServices.Contract.ISimSessionService.Messages;
	using SimCentral.Server.Shared;

	/// <summary>
	/// Provides <see cref="IUnitOfWorkStrategy{T}"/> implementation for the Unit Of Work that contains a FluidType ItemMsg.
	/// </summary>
	public static class UnitOfWorkLibraryItemTypeStrategy
	{
		/// <summary>
		/// Item types match case-insensitively, so "fluidtype" and "FluidType" select the same
		/// strategy.
		/// </summary>
		private static readonly IReadOnlyDictionary<string, IUnitOfWorkStrategy<ISimObject>> SupportedLibraryItemTypeStrategies =
		   new Dictionary<string, IUnitOfWorkStrategy<ISimObject>>(StringComparer.OrdinalIgnoreCase)
		   {
			   {"FluidType", new ModelAndFluidItemTypeStrategy()}
		   };

		/// <summary>
		/// Determines whether a Unit Of Work will require a new analysis and solve from the provided changes.
		/// </summary>
		/// <param name="unitOfWork">The <see cref="UnitOfWorkMsg"/> to analyze.</param>
		/// <param name="dirtyItemMsg">The <see cref="ItemMsg"/> that contains the modification information for a Model-based ItemMsg update.</param>
		/// <returns>
		/// <see langword="true"/> if the Unit of Work will require a new analysis and solve; <see langword="false"/> otherwise.
		/// </returns>
		public static bool IsAnalyzeAndSolveRequired(UnitOfWorkMsg unitOfWork, ItemMsg dirtyItemMsg)
		{
			// Only a unit of work holding nothing but dirty items, with a registered item type,
			// may skip the full solve.
			if (UnitOfWorkValidator.HasOnlyDirtyItems(unitOfWork) &&
			    SupportedLibraryItemTypeStrategies.TryGetValue(dirtyItemMsg.ItemType, out IUnitOfWorkStrategy<ISimObject> unitOfWorkStrategy))
			{
				// For "FluidType" the answer comes from the per-attribute strategies.
				return unitOfWorkStrategy.IsAnalyzeAndSolveRequired(dirtyItemMsg);
			}

			// presume we do need full analyze and solve
			return true;
		}
	}
}
