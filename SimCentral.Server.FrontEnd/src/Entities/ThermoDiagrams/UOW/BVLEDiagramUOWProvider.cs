/*
 * Turns a unit-of-work message for the "BVLEDiagram" item type into a payload for a runner. A new
 * item becomes AddBVLEDiagramData carrying graphical properties, and a dirty item becomes
 * ChangeBVLEDiagramData. Both paths take the simulation name from NameKey and read only the first
 * entry of their item list.
 */
namespace SimCentral.Server.FrontEnd.Entities.ThermoDiagrams.UOW
{
	using System.Collections.Concurrent;
	using System.ComponentModel.Composition;

	using NextGenServices.Contract.ISimSessionService.Messages;

	using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
	using SimCentral.Server.LibraryManagement.Interfaces;
	using SimCentral.Server.SimulationBuilding.Interfaces;

	using static SimCentral.Server.ApplicationServices.UoWProcessor.UpdateUoWProcessor;

	/// <summary>
	/// The <see cref="BVLEDiagramUOWProvider"/> parses new and dirty units of work.
	/// </summary>
	[Export(typeof(IUOWProvider))]
	[PartCreationPolicy(CreationPolicy.Shared)]
	public class BVLEDiagramUOWProvider : ThermoDiagramUOWProvider
	{
		/// <inheritdoc cref="IUOWProvider.ItemType" />
		public override string ItemType => "BVLEDiagram";

		/// <inheritdoc cref="ThermoDiagramUOWProvider.ParseNewItem"/>
		public override IBaseSimulationData ParseNewItem(UnitOfWorkMsg work)
		{
			// Only the text before the first dot is kept, so "Sim1.Diagram2" yields "Sim1"; a key
			// with no dot is used whole.
			var simulationName = work.NameKey.Split('.')[0];
			var newItem = new AddBVLEDiagramData(simulationName);
			newItem.ParseGraphicalProperties(work.NewItems[0]);

			return newItem;
		}

		/// <inheritdoc cref="ThermoDiagramUOWProvider.ParseDirtyItem"/>
		public override IBaseSimulationData ParseDirtyItem(UnitOfWorkMsg work)
		{
			var simulationName = work.NameKey.Split('.')[0];
			var curveName = work.DirtyItems[0].Name;
			var changeData = new ChangeBVLEDiagramData(simulationName, curveName, work.DirtyItems[0]);

			// When ProcessStringsFromDirtyItems returns false, the provider returns null instead
			// of the change payload.
			return ProcessStringsFromDirtyItems(work, changeData) ? changeData : null;
		}
	}
}
