/*
 * Bundles, under one group name, a list of thermo properties with their data. AggregatedThermoData
 * adds a column layout and per-item property data, and AggregatedBipThermoData adds
 * binary-parameter info keyed by string. Both constructors store the given references without
 * checks, so null arguments are kept as they are.
 */
using Ixvoto.Utilities.ThermoData;
using System.Collections.Generic;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    public class AggregatedThermoData<T, TV>
            where T : ThermoProperty
            where TV : IThermoPropertyData
    {
        /// <summary>
        /// The lists are stored as given, not copied, so changes made to the underlying collections
        /// through other references show up here.
        /// </summary>
        public AggregatedThermoData(string group,
            IReadOnlyList<T> propertyList,
            IReadOnlyList<PropertyColumnData> compDataTableFormat,
            IReadOnlyList<TV> thermoPropertyData)
        {
            Group = group;
            PropertyList = propertyList;
            CompDataTableFormat = compDataTableFormat;
            ThermoPropertyData = thermoPropertyData;
        }

        public string Group { get; }
        public IReadOnlyList<T> PropertyList { get; }
        public IReadOnlyList<PropertyColumnData> CompDataTableFormat { get; }
        public IReadOnlyList<TV> ThermoPropertyData { get; }
    }


    public class AggregatedBipThermoData<T> where T : ThermoProperty
    {
        public AggregatedBipThermoData(string group, IReadOnlyList<T> propertyList, IReadOnlyDictionary<string, FluidTypeBinaryParameterInfo> binaryParameterInfoData)
        {
            Group = group;
            PropertyList = propertyList;
            BinaryParameterInfoData = binaryParameterInfoData;
        }

        public string Group { get; }
        public IReadOnlyList<T> PropertyList { get; }
        public IReadOnlyDictionary<string, FluidTypeBinaryParameterInfo> BinaryParameterInfoData { get; }
    }
}
