/*
 * Narrows a model's children to those whose item type is named in a browse filter. Filter fetches
 * the children and returns them whole when there are no filters or no parsed filter value;
 * otherwise the parsed element goes to FetchSimObjectsMatchingFilterCriteria, which hands its
 * first Equal value to ApplyFilterCriteria to build the result.
 */
using System;using System.Collections.Generic;using System.Linq;using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3;using SimCentral.Server.SimulationBuilding.Interfaces;using SimCentral.Server.Shared;using SimCentral.Server.SimulationBuilding;



namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
	[System.CLSCompliant(false)]
	public class BrowseHierachiesModelBrowseFilterWrapper : IBrowseHierachiesBrowseFilterWrapper<ISimObject>
	{
		/// <summary>
		/// The model whose children are filtered, fixed for the wrapper's lifetime.
		/// </summary>
		private readonly IModelBase parent;

		public BrowseHierachiesModelBrowseFilterWrapper(IModelBase parent)
		{
			this.parent = parent;
		}

		[System.CLSCompliant(false)]
		public IReadOnlyList<ISimObject> Filter(BrowseFilter browseFilter)
		{
			var children = ModelExtensionHelper.GetChildrenList(parent);

			if (NoFilters(browseFilter)) return children;

			// With filters present but no ItemType filter, Parse returns an empty element and the
			// children are not narrowed.
			var filterElement = BrowseHierachiesFilterInfoParser.Parse(browseFilter);
			if (filterElement.FilterValue == null) return children;

			return FetchSimObjectsMatchingFilterCriteria(
				filterElement,
				children);
		}

		private static bool NoFilters(BrowseFilter browseFilter)
		{
			var filters = browseFilter.Filters;

			// A null and an empty Filters collection both count as no filter.
			return filters == null || filters.Count == 0;
		}

		private static IReadOnlyList<ISimObject> FetchSimObjectsMatchingFilterCriteria(
			BrowseFilterElement filterElement, IEnumerable<ISimObject> childrensList)
		{
			var simObjects = new List<ISimObject>();

			// Only the first Equal value is used and other operators are ignored; with no usable
			// Equal value the result is empty rather than all children.
			var filterValue = filterElement.FilterValue.FirstOrDefault(v => v.Operator == BrowseFilterOperator.Equal);
			if (filterValue != null && filterValue.Value != null && filterValue.Value.Count > 0)
			{
				ApplyFilterCriteria(filterValue, childrensList, ref simObjects);
			}

			return simObjects;
		}

		private static void ApplyFilterCriteria(BrowseFilterValue filterValue, IEnumerable<ISimObject> childrensList, ref List<ISimObject> simObjects)
		{
			var filterStrings = BrowseHierachiesFilterInfoParser.ReadFilterValue(filterValue);
	
			// Used as a set of wanted types, with each key equal to its value.
			var itemTypes = new System.Collections.Generic.SortedList<SimObject.ItemTypes, SimObject.ItemTypes>();
			foreach (var filterString in filterStrings)
			{
				if (Enum.TryParse(filterString, out SimObject.ItemTypes itemType))
				{
					// A type string given twice is kept only once.
					// Strings that do not parse as an item type are skipped.
					itemTypes[itemType] = itemType;
				}
			}
			
			// Connection models are left out even when their item type matches.
			simObjects.AddRange(
				childrensList.Where(c => itemTypes.ContainsKey(c.ItemType) && !(c is IConnectionModel)).ToList());
		}
	}
}
