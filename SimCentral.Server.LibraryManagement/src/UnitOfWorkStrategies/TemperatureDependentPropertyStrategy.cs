/*
 * Handles the TemperatureDependentProperty attribute without doing anything: it asks for no
 * analysis or solve and changes nothing.
 */
using System.Diagnostics.CodeAnalysis;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.UnitOfWorkStrategies
{
	using System.Diagnostics.CodeAnalysis;
	using NextGenServices.Contract.ISimSessionService.Messages;
	using SimCentral.Server.Shared;

	/// <summary>
	/// The strategy to process a TemperatureDependentProperty.
	/// </summary>
	public class TemperatureDependentPropertyStrategy : IUnitOfWorkStrategy<ISimObject>
	{
		/// <inheritdoc/>
		public bool IsAnalyzeAndSolveRequired(ItemMsg dirtyItemMsg)
		{
			// This attribute by itself never asks for a new analysis and solve.
			return false;
		}

		/// <inheritdoc/>
		public bool ProcessDirtyItem(ISimObject simObject, WorkInProgress work, ItemMsg dirtyItemMsg)
		{
			// Leaves both simObject and work untouched.
			return false;
		}
	}
}
