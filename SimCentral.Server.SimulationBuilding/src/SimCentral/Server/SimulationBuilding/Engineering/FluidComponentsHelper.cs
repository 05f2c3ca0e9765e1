using NewCode;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering
{
    /// <summary>
    /// Fluid component helper class
    /// </summary>
    public static class FluidComponentsHelper
    {
        /// <summary>
        /// Parse the array index type from raw dimension string, stripping off portions of dimension string corresponding to any component sets
        /// </summary>
        /// <param name="dimension">The dimension string.  This may include component sets.</param>
        /// <param name="pName">The portion of the dimension string without the component sets</param>
        /// <returns>The array index type corresponding to the component set included in the dimension string.</returns>
        internal static ArrayIndexType ParseArrayIndexType(string dimension, out string pName)
        {
            pName = string.Empty;
            ArrayIndexType arrayIndexType = ArrayIndexType.Undefined;

            // A dot at position 0 is treated the same as no dot, so the result stays Undefined
            // with an empty pName.
            var startPosition = dimension.IndexOf('.');
            if (startPosition > 0)
            {
                for (int i = 0, n = DimensionConstants.ComponentSets.Length; i < n; i++)
                {
                    // The search starts at the first dot, and the first matching set in
                    // ComponentSets order wins, so that array's order sets the precedence when one
                    // set name contains another.
                    var position = dimension.IndexOf(DimensionConstants.ComponentSets[i], startPosition, StringComparison.OrdinalIgnoreCase);
                    if (position > 0)
                    {
                        // ComponentSets and FluidComponentSets.ArrayIndexTypes must stay aligned
                        // index for index.
                        arrayIndexType = FluidComponentSets.ArrayIndexTypes[i];
                        // pName keeps everything before the matched set name, including the dot,
                        // so "x.Solids" gives "x.".
                        pName = dimension.Substring(0, position);
                        break;
                    }
                }
            }

            return arrayIndexType;
        }

        /// <summary>
        /// Gets the list of fluid components for the passed in fluid type
        /// </summary>
        internal static ILmReadOnlySimObjectDictionary<IFluidComponent> GetFluidComponents(
            this IFluidType fluidType, 
            ArrayIndexType arrayIndexType)
        {
            switch (arrayIndexType)
            {
                case ArrayIndexType.FluidSolids:
                    return fluidType.SolidsFluidComponentDictionary;
                case ArrayIndexType.FluidIons:
                    return fluidType.IonsFluidComponentDictionary;
                case ArrayIndexType.FluidHenry:
                    return fluidType.HenryFluidComponentDictionary;
                case ArrayIndexType.FluidSolvents:
                    return fluidType.SolventsFluidComponentDictionary;
                // Undefined, Fluid and any other value fall back to the full component dictionary.
                default:
                    return fluidType.FluidComponentDictionary;
            }
        }

        internal static void GetVariableIndexMapping(
            this IFluidType fluidType,
            IFluidType oldFluidType,
            ArrayIndexType arrayIndexType,
            out List<(int OldIndex, int NewIndex)> indexMapping,
            out List<(string Name, int OldIndex)> excludedComponents,
            out List<(string Name, int NewIndex)> includedComponents)
        {
            // The cache is used only for the whole-fluid array and only when all three cached
            // lists exist; subset arrays are recomputed on every call.
            if ((arrayIndexType == ArrayIndexType.Fluid)
                && (fluidType.IndexMapping != null)
                && (fluidType.ExcludedComponentsCache != null)
                && (fluidType.IncludedComponentsCache != null))
            {
                indexMapping = fluidType.IndexMapping;
                excludedComponents = fluidType.ExcludedComponentsCache;
                includedComponents = fluidType.IncludedComponentsCache;
                return;
            }

            GetNewAndOldReducedComponentList(fluidType, oldFluidType, arrayIndexType, out var newReducedComponentList, out var oldReducedComponentsBasedOnArrayType);

            excludedComponents = new List<(string, int)>(oldReducedComponentsBasedOnArrayType.Count);
            indexMapping = new List<(int, int)>(oldReducedComponentsBasedOnArrayType.Count);
            includedComponents = new List<(string, int)>(newReducedComponentList.Count);

            for (int i = 0; i < newReducedComponentList.Count; i++)
            {
                // New components are those whose names are absent from the old list under an
                // ordinal match, and each is recorded with its position in the new
                // sequence-ordered list.
                if (!oldReducedComponentsBasedOnArrayType.Contains(newReducedComponentList[i], StringComparer.Ordinal))
                {
                    includedComponents.Add((newReducedComponentList[i], i));
                }
            }

            //Only some fluid types have component orders. due to sorting by sequence id
            var hasComponentOrder = (fluidType == oldFluidType
                                     && oldFluidType.ComponentOrders?.Count > 0
                                     && oldFluidType.ComponentOrders.Count == oldReducedComponentsBasedOnArrayType.Count);

            for (var i = 0; i < oldReducedComponentsBasedOnArrayType.Count; i++)
            {
                // The result is -1 when the old component no longer appears in the new list.
                var index = newReducedComponentList.FindIndex(a => a.Equals(oldReducedComponentsBasedOnArrayType[i], StringComparison.Ordinal));

                //In the previous version the old and new components can differ in ordering.
                var oldIndex = hasComponentOrder ? oldFluidType.ComponentOrders[i] : i;
                // The mapping has one entry per old component, including removed ones with
                // NewIndex -1, so callers must skip negatives.
                indexMapping.Add((oldIndex, index));

                // A component missing from the new list counts as excluded only if the fluid type
                // still knows it. A component deleted outright is mapped to -1 but never listed as
                // excluded.
                if (index < 0 && fluidType.AllFluidComponentDictionary.Names.Contains(oldReducedComponentsBasedOnArrayType[i], StringComparer.Ordinal))
                {
                    excludedComponents.Add((oldReducedComponentsBasedOnArrayType[i], oldIndex));
                }
            }

            if (arrayIndexType == ArrayIndexType.Fluid)
            {
                fluidType.IndexMapping = indexMapping;
                fluidType.ExcludedComponentsCache = excludedComponents;
                fluidType.IncludedComponentsCache = includedComponents;
                // The stored orders are the new positions of the old components; with old [A,B,C]
                // and new [C,A], they become [1,-1,0]. This feeds the next same-type call, which
                // reads them as old indexes.
                fluidType.ComponentOrders = indexMapping.Count > 0 ? indexMapping.Select(a => a.NewIndex).ToList() : null;
            }
        }

        /// <summary>
        /// gets the list of fluid components for the fluid type or just the array type if componentSetName is passed.
        /// </summary>
        private static void GetNewAndOldReducedComponentList(
            IFluidType fluidType,
            IFluidType oldFluidType,
            ArrayIndexType arrayIndexType,
            out List<string> newReducedComponentList,
            out List<string> oldReducedComponentsBasedOnArrayType)
        {
            var fluidComponentDictionary = GetFluidComponents(fluidType, arrayIndexType);

            newReducedComponentList = fluidComponentDictionary
                .OrderBy(a => a.SequenceId)
                .Select(a => a.Name)
                .ToList();

            List<IFluidComponent> oldReducedComponents = new List<IFluidComponent>();

            // For the same fluid type, the old list is the reduced list saved earlier if it has
            // entries. Otherwise it is the current dictionary in its stored order, not sorted by
            // SequenceId.
            if (fluidType == oldFluidType)
            {
                if (fluidType.OldReducedComponents != null
                    && fluidType.OldReducedComponents.Any())
                {
                    oldReducedComponents = fluidType.OldReducedComponents;
                }
                else
                {
                    oldReducedComponents = fluidComponentDictionary.ToList();
                }
            }
            else
            {
                oldReducedComponents = GetFluidComponents(oldFluidType, arrayIndexType).OrderBy(a => a.SequenceId).ToList();
            }

            // Names are filtered by the component flags rather than taken from the subset
            // dictionary, so the old list follows the same membership rules as
            // GetOrderedFluidComponentNames.
            oldReducedComponentsBasedOnArrayType = oldReducedComponents != null ? GetUpdatedComponentListBasedOnArrayType(arrayIndexType, oldReducedComponents) : new List<string>();
        }

        /// <summary>
        /// Gets updated components for passed in array index type
        /// </summary>
        public static List<string> GetUpdatedComponentListBasedOnArrayType(ArrayIndexType arrayIndexType, List<IFluidComponent> fluidComponentList)
        {
            List<string> list = null;

            switch (arrayIndexType)
            {
                case ArrayIndexType.FluidSolids:
                    list = fluidComponentList.Where(a => a.Solid).Select(a => a.Name).ToList();
                    break;
                case ArrayIndexType.FluidIons:
                    list = fluidComponentList.Where(a => a.Charge != null).Select(a => a.Name).ToList();
                    break;
                case ArrayIndexType.FluidHenry:
                    list = fluidComponentList.Where(a => a.HenrysSolute).Select(a => a.Name).ToList();
                    break;
                case ArrayIndexType.FluidSolvents:
                    // Solvents are whatever is neither solid, Henry solute nor charged; a
                    // component can fall into several of the other sets at once.
                    list = fluidComponentList.Where(a => !a.Solid && !a.HenrysSolute && a.Charge == null).Select(a => a.Name).ToList();
                    break;
                default:
                    list = fluidComponentList.Select(a => a.Name).ToList();
                    break;
            }

            return list;
        }

        /// <summary>
        /// GetComponentAtIndex
        /// </summary>
        internal static string GetComponentAtIndex(
            int index,
            ILmReadOnlySimObjectDictionary<IFluidComponent> comps,
            bool fluidHasBeenReorder
            )
        {
            // The bound is checked against the whole dictionary, but the reordered path indexes a
            // filtered list of included components. An index that passes this check can still
            // throw from the list indexer.
            if (index < 0 || index >= comps.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            if (fluidHasBeenReorder)
            {
                return comps.Where(a => a.Included).OrderBy(a => a.SequenceId).ToList()[index].Name;
            }
            else
            {
                return comps[index].Name;
            }
        }

        /// <summary>
        /// Gets the component at give index from the comps collection.
        /// If fluidHasBeenReordered to true than the component at reordered index is retrieved.
        /// </summary>
        internal static string GetComponentAtIndex(
            string pName,
            int index,
            ILmReadOnlySimObjectDictionary<IFluidComponent> comps,
            bool fluidHasBeenReorder
            )
        {
            if (index < 0 || index >= comps.Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            if (fluidHasBeenReorder)
            {
                // The result has the form pName[name], such as "x.[Water]" when pName carries a
                // trailing dot.
                return pName + "[" + comps.Where(a => a.Included).OrderBy(a => a.SequenceId).ToList()[index].Name + "]";
            }
            else
            {
                return pName + "[" + comps[index].Name + "]";
            }
        }

        /// <summary>
        /// Gets the index of a given component
        /// </summary>
        internal static int GetComponentIndex(string index, ILmReadOnlySimObjectDictionary<IFluidComponent> comps, bool fluidHasBeenReorder)
        {
            // The lookup is by component name despite the parameter name; -1 signals no match.
            if (!comps.TryGetSimObject(index, out var comp))// There maybe no match
            {
                return -1;
            }

            if (fluidHasBeenReorder)
            {

                // Like GetComponentAtIndex, this ordering filters on Included, so the two
                // positions agree.
                var processComps = comps.Where(a => a.Included)
                    .OrderBy(a => a.SequenceId).ToList();
                return processComps.IndexOf(comp);
            }
            else
            {
                return comps.IndexOf(comp);
            }
        }

        /// <summary>
        /// Returns fluidtype collections corresponding to index position.
        /// </summary>
        /// <param name="position">Corresponds to Fluid, Solids, Ions, Henry & Solvents array.</param>
        /// <param name="fluidTypeInstance">Fluid type instance.</param>
        /// <returns>fluid component collections corresponding to index position</returns>
        internal static IEnumerable<IFluidComponent> GetFluidComponents(int position, FluidType fluidTypeInstance)
        {
            // Positions outside 0 to 4 return the full dictionary, unordered.
            IEnumerable<IFluidComponent> fluidComponents = fluidTypeInstance.FluidComponentDictionary;

            switch (position)
            {
                //all fluidComponent
                case 0:
                    fluidComponents = fluidTypeInstance.FluidComponentDictionary;
                    break;
                //solids tab in the component set.
                case 1:
                    fluidComponents = fluidTypeInstance.FluidComponentDictionary.Where(a => a.Solid);
                    break;
                // get ions component
                case 2:
                    fluidComponents = fluidTypeInstance.FluidComponentDictionary.Where(a => a.Charge != null);
                    break;
                // get non volatile solute component
                case 3:
                    fluidComponents = fluidTypeInstance.FluidComponentDictionary.Where(a => a.HenrysSolute);
                    break;
                // get the solvents component
                case 4:
                    fluidComponents = fluidTypeInstance.FluidComponentDictionary.Where(a => !a.Solid && !a.HenrysSolute && a.Charge == null);
                    break;
            }

            return fluidComponents;
        }

        /// <summary>
        /// Gets the ordered fluid component based on component set index position.
        /// </summary>
        /// <param name="fluidTypeInstance">The fluid type component.</param>
        /// <param name="componentSetType">The index position based on which ordered fluid component list is returned.</param>
        /// <returns>ordered fluid component.</returns>
        internal static IOrderedEnumerable<IFluidComponent> GetOrderedFluidComponentNames(this IFluidType fluidTypeInstance, SimulationBuilding.Interfaces.ComponentSetType componentSetType)
        {
            switch (componentSetType)
            {
                case Interfaces.ComponentSetType.SolidTab:
                    // Sorting by SequenceId gives a stable positional order for the set's array.
                    return fluidTypeInstance.FluidComponentDictionary.Where(a => a.Solid).OrderBy(a => a.SequenceId);
                case Interfaces.ComponentSetType.IonTab:
                    return fluidTypeInstance.FluidComponentDictionary.Where(a => a.Charge != null).OrderBy(a => a.SequenceId);
                case Interfaces.ComponentSetType.NonVolatileTab:
                    return fluidTypeInstance.FluidComponentDictionary.Where(a => a.HenrysSolute).OrderBy(a => a.SequenceId);
                case Interfaces.ComponentSetType.SolventTab:
                    return fluidTypeInstance.FluidComponentDictionary.Where(a => !a.Solid && a.Charge == null && !a.HenrysSolute).OrderBy(a => a.SequenceId);
                default:
                    return fluidTypeInstance.FluidComponentDictionary.OrderBy(a => a.SequenceId);
            }
        }
    }
}
