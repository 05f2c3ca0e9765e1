/*
 * Holds one property group's definitions together with fluid-type binary parameter data, keyed by
 * string. The data comes wrapped in a FluidTypeBipData.
 */
using System.Collections.Generic;
using Ixvoto.Utilities.ThermoData;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public class FluidTypePropertyBipData : IFluidTypePropertyBipData
    {
        public FluidTypePropertyBipData(string group, IReadOnlyList<PropertyDefinition> propertyList, IReadOnlyDictionary<string, FluidTypeBinaryParameterInfo> binaryParameterInfoData)
        {
            // Only the dictionary is checked here; group and propertyList are stored as given.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(binaryParameterInfoData, nameof(binaryParameterInfoData), string.Empty);
            // The dictionary is handed to FluidTypeBipData at construction.
            this.BinaryParameterInfoData = new FluidTypeBipData(binaryParameterInfoData);
            this.Group = group;
            this.PropertyList = propertyList;
        }

        public FluidTypeBipData BinaryParameterInfoData { get; }
        public string Group { get; }
        public IReadOnlyList<IPropertyDefinition> PropertyList { get; }
    }
}
