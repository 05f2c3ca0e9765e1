/*
 * Copies plot references by filtering the input to references of type T, gathering their distinct
 * owning plots, passing those owners to the injected copier, and then appending each reference's
 * graphical data to the same container, so the owners are written before the reference data.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.CopyPaste;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends
{
	public abstract class PlotReferenceCopyCollection<T, TU>
		: ISimObjectCopyCollection
		where T : GraphicalContainer, IPlotReference
		where TU : IPlot
	{
		private readonly ISimObjectCopyCollection ownerCopier;

		protected PlotReferenceCopyCollection(ISimObjectCopyCollection ownerCopier)
		{
			this.ownerCopier = ownerCopier;
		}

		public void CopyCollection(IEnumerable<ISimObject> references, XContainer copiedElement)
		{
			var plotLogItems = references.OfType<T>().ToArray();
			var owners = GetReferenceOwners(plotLogItems);

			//Copy the equipment in the plot reference (for symbols)
			ownerCopier.CopyCollection(owners.Cast<ISimObject>(), copiedElement);

			//Copy graphical representation
			foreach (T plotReference in plotLogItems)
			{
				// Items in the input that are not T were dropped at the filter and get no
				// graphical data.
				GraphicalDataImportExportMethods.AssemblePlotReferencesGraphicData(plotReference, ModelCopyPasteMethods.Ns, copiedElement);
			}
		}

		private static IEnumerable<TU> GetReferenceOwners(IReadOnlyCollection<T> references)
		{
			var owners = new List<TU>();
			foreach (T reference in references)
			{
				// Each reference's Owner must be a TU or the cast throws; a plot that owns several
				// selected references is added only once, in first-seen order.
				if (!owners.Contains((TU) reference.Owner))
					owners.Add((TU) reference.Owner);
			}
			return owners;
		}
	}
}
