/*
 * Declares binary-parameter data for a fluid type: the parameter info, its group name and a
 * read-only list of property definitions.
 */
using System.Collections.Generic;
using Ixvoto.Utilities.ThermoData;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface IFluidTypePropertyBipData
    {
        FluidTypeBipData BinaryParameterInfoData { get; }

        string Group { get; }

        IReadOnlyList<IPropertyDefinition> PropertyList { get; }
    }
}
