/*
 * Turns a client's browse filter into the values and filter objects that browsing needs. Parse
 * picks one entity attribute filter by name, and the ReadFilterValue overloads read its values as
 * strings. ParseFilter walks a filter expression tree. It returns null for the "Entities" data
 * type. Otherwise it dispatches on the attribute name either to a registered provider or to one of
 * three simulation paths (flat view name, name, key). Each simulation path casts the helper to
 * ISimManagerHelper, looks the simulation up and, only if found, builds a SimulationFilterInfo
 * through ParseSimulationFilter. Unknown attributes and missing simulations both give null.
 */
namespace SimCentral.Server.FrontEnd.IBrowseImplementation
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
    using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Common.Collections;

    internal static class BrowseHierachiesFilterInfoParser
    {
        /// <summary>
        /// The providers of the filters that name no simulation, by the attribute the client's
        /// filter names: the slate and template repository, and the databanks.
        /// </summary>
        private static IDictionary<string, IFilterInfoProvider> filterInfoProviders = new Dictionary<string, IFilterInfoProvider>(StringComparer.Ordinal)
        {
            { "SlateName", new RepositoryFilterInfoProvider() },
            { "Databank", new Entities.Databanks.DatabankFilterInfoProvider() },
        };
        /// <summary>
        /// Every SimulationFilterInfo that ParseSimulationFilter builds comes from this replaceable
        /// factory, so swapping it changes the objects ParseFilter returns.
        /// </summary>
        internal static Func<SimulationFilterInfo> SimulationFilterInfoFactory = () => new SimulationFilterInfo();

        public static BrowseFilterElement Parse(BrowseFilter browseFilter)
        {
            // "ItemType" is the attribute read when the caller names none.
            return Parse(browseFilter, "ItemType");
        }

        public static BrowseFilterElement Parse(BrowseFilter browseFilter, string filterName)
        {
            // The name match ignores case, the first match wins, and filters whose value list is
            // null or empty are never chosen; Filters itself must be non-null.
            var hierachiesTypeFilter = browseFilter.Filters.FirstOrDefault(f => f.AppliesTo == FilterType.Entity
                                                                                && f.Type == ElementType.Attribute
                                                                                && !string.IsNullOrWhiteSpace(f.Name)
                                                                                && f.Name.Equals(filterName, StringComparison.OrdinalIgnoreCase)
                                                                                && f.FilterValue != null
                                                                                && f.FilterValue.Count > 0);
            if (hierachiesTypeFilter == null)
            {
                // Gives an empty element rather than null, so callers test its FilterValue instead
                // of the element.
                return new BrowseFilterElement();
            }

            return hierachiesTypeFilter;
        }

        public static string ReadFilterValue(BrowseFilterElement browseFilterElement, BrowseFilterOperator filterOperator, int index)
        {
            var filterValue = string.Empty;
            // First throws when no value group has this operator, and only the first such group is
            // read.
            var browseFilterValue = browseFilterElement.FilterValue.First(v => v.Operator == filterOperator);
            var values = browseFilterValue.Value;
            if (values != null && values.Count > 0)
            {
                // An index past the end of the values throws rather than giving an empty string.
                filterValue = ReadFilterValue(browseFilterValue, index);
            }
            return filterValue;
        }

        public static string[] ReadFilterValue(BrowseFilterValue filterValue)
        {
            return filterValue.Value.Select(v => v.Item.ToString()).ToArray();
        }

        public static string ReadFilterValue(BrowseFilterValue filterValue, int index)
        {
            var filterValues = filterValue.Value.Select(v => v.Item.ToString()).ToArray();

            // An empty list gives an empty string for any index; otherwise the index must lie
            // within the list.
            if (filterValues.Length == 0)
            {
                return string.Empty;
            }
            return filterValues[index];
        }

        public static IFilterInfo ParseFilter(FilterExpression filterCriteria, StringCollection propertiesToInclude, IHelper helper)
        {
            IFilterInfo filterInfo = null;
            // The tree is read as ((attribute criterion, data type criterion), values): the root's
            // left pair names the filter and its type, and the root's right operand carries the
            // object key and related data.
            var filterExpression = filterCriteria.FilterElementLeftOperand;
            var filterType = filterExpression.FilterElementLeftOperand;
            var filterTypeData = filterExpression.FilterElementRightOperand;
            // The "Entities" data type ends parsing before any provider or simulation lookup.
            if (GetStringValue(filterTypeData) == "Entities")
            {
                return null;
            }
            var filterValues = filterCriteria.FilterElementRightOperand;
            var filterAttribute = filterType.FilterData.Name;
            // Provider keys and the attribute names below compare ordinally and case-sensitively,
            // unlike the name match in Parse.
            if (filterInfoProviders.ContainsKey(filterAttribute))
            {
                filterInfo = filterInfoProviders[filterAttribute].GetFilterInfo(propertiesToInclude, helper, filterType, filterTypeData, filterValues);
            }
            else if (filterAttribute.Equals("FlatViewSimName", StringComparison.Ordinal))
            {
                // Arguments go in a different order here than on the other paths, and filterValues
                // may be replaced by its left operand.
                filterInfo = GetFlatViewFilterInfo(propertiesToInclude, helper, filterType, ref filterValues, filterTypeData);
            }
            else if (filterAttribute.Equals("SimName", StringComparison.Ordinal))
            {
                filterInfo = GetSimNameFilterInfo(propertiesToInclude, helper, filterType, filterTypeData, filterValues);
            }
            else if (filterAttribute.Equals("SimKey", StringComparison.Ordinal))
            {
                filterInfo = GetSimKeyFilterInfo(propertiesToInclude, helper, filterType, filterTypeData, filterValues);
            }
            return filterInfo;
        }

        private static SimulationFilterInfo GetSimKeyFilterInfo(StringCollection propertiesToInclude, IHelper helper, FilterExpression simCriteria, FilterExpression dataTypeCriteria, FilterExpression objectKeyCriteria)
        {
            // A criterion without FilterData yields -1, which is still passed to FindSimulation.
            var simKey = GetLongValue(simCriteria);
            // The helper must implement ISimManagerHelper or the cast throws, and a simulation
            // that is not found leaves the result null.
            var simulation = ((ISimManagerHelper)helper).FindSimulation(simKey);
            SimulationFilterInfo simInfo = null;
            if (simulation != null)
            {
                ParseSimulationFilter(dataTypeCriteria, objectKeyCriteria, propertiesToInclude, simKey, out simInfo);
            }
            return simInfo;
        }

        private static SimulationFilterInfo GetSimNameFilterInfo(StringCollection propertiesToInclude, IHelper helper, FilterExpression simCriteria, FilterExpression dataTypeCriteria, FilterExpression objectKeyCriteria)
        {
            var simName = GetStringValue(simCriteria);
            SimulationFilterInfo simInfo = null;
            if (((ISimManagerHelper)helper).TryFindingSimulation(simName, out var simulation))
            {
                // The found simulation's ObjectId, not its name, becomes the Key.
                ParseSimulationFilter(dataTypeCriteria, objectKeyCriteria, propertiesToInclude, simulation.ObjectId, out simInfo);
            }

            return simInfo;
        }

        private static SimulationFilterInfo GetFlatViewFilterInfo(StringCollection propertiesToInclude, IHelper helper, FilterExpression simCriteria, ref FilterExpression objectKeyCriteria, FilterExpression dataTypeCriteria)
        {
            var simName = GetStringValue(simCriteria);
            SimulationFilterInfo simInfo = null;
            if (((ISimManagerHelper)helper).TryFindingSimulation(simName, out var sim))
            {
                // For the flat view, the value expression's right operand is the element name and
                // its left operand is the object key criterion, whose own right operand may carry
                // a dependency data type.
                var elementNameCriteria = objectKeyCriteria.FilterElementRightOperand;
                objectKeyCriteria = objectKeyCriteria.FilterElementLeftOperand;
                ParseSimulationFilter(dataTypeCriteria, objectKeyCriteria, elementNameCriteria, propertiesToInclude, sim.ObjectId, out simInfo);
            }
            return simInfo;
        }

        private static void ParseSimulationFilter(FilterExpression dataTypeCriteria, FilterExpression objectKeyCriteria, FilterExpression elementNameCriteria, StringCollection propertiesToInclude, long simKey, out SimulationFilterInfo simulationFilterInfo)
        {
            ParseSimulationFilter(dataTypeCriteria, objectKeyCriteria, propertiesToInclude, simKey, out simulationFilterInfo);
            // ElementName is set after the shared parse, and it is null when that value's Item is
            // null.
            simulationFilterInfo.ElementName = GetStringValue(elementNameCriteria);
        }

        private static void ParseSimulationFilter(FilterExpression dataTypeCriteria, FilterExpression objectKeyCriteria, StringCollection propertiesToInclude, long simKey, out SimulationFilterInfo simulationFilterInfo)
        {
            var dataType = GetStringValue(dataTypeCriteria);
            // -1 means no object key, so ObjectKey then keeps whatever the factory gave it.
            var objectKey = GetLongValue(objectKeyCriteria);
            simulationFilterInfo = SimulationFilterInfoFactory();
            simulationFilterInfo.Key = simKey;
            simulationFilterInfo.DataType = dataType;
            // Paging is on only for exactly "ModelHierarchyMainFlowSheet", and dataType must be
            // non-null to reach this comparison.
            simulationFilterInfo.IsPaging = dataType.Equals("ModelHierarchyMainFlowSheet", StringComparison.Ordinal);
            if (objectKey != -1)
            {
                simulationFilterInfo.ObjectKey = objectKey;
            }

            simulationFilterInfo = GetDependencyDataType(simulationFilterInfo, objectKeyCriteria);

            // Properties are appended to the collection the factory supplies, so that collection
            // must already exist.
            foreach (var propertyToInclude in propertiesToInclude)
            {
                simulationFilterInfo.PropertiesToInclude.Add(propertyToInclude);
            }
        }

        private static SimulationFilterInfo GetDependencyDataType(SimulationFilterInfo simulationFilterInfo, FilterExpression objectKeyCriteria)
        {
            // A missing right operand or an empty string leaves DependencyDataType as it was.
            if (objectKeyCriteria.FilterElementRightOperand != null)
            {
                var dependencyDataType = GetStringValue(objectKeyCriteria.FilterElementRightOperand);
                if (!string.IsNullOrEmpty(dependencyDataType))
                {
                    simulationFilterInfo.DependencyDataType = dependencyDataType;
                }
            }
            return simulationFilterInfo;
        }

        private static long GetLongValue(FilterExpression simCriteria)
        {
            if (simCriteria.FilterData == null)
            {
                return -1;
            }

            // Only the first value is read, converted with GetLong.
            return simCriteria.FilterData.FilterValue.Value[0].GetLong();
        }

        private static string GetStringValue(FilterExpression simCriteria)
        {
            // Only the first value is used, and a null Item gives null without calling GetString.
            var value = simCriteria.FilterData.FilterValue.Value[0];
            if (value.Item == null)
            {
                return null;
            }

            return value.GetString();
        }
    }
}
