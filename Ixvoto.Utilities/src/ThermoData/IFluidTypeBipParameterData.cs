using System.Collections.Generic;

namespace Ixvoto.Utilities.ThermoData
{
    /// <summary>
    /// Binary interaction parameters of one component pair, with a tooltip for each.
    /// </summary>
    public interface IFluidTypeBipParameterData
    {
        IReadOnlyList<double> ParameterValues { get; }
        IReadOnlyList<string> ParameterTooltips { get; }
    }
}
