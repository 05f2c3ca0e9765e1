using System.Collections.Generic;

namespace SimCentral.Thermo.External.Interfaces
{
    /// <summary>
    /// The thermo data editor's lookup tables (Thermo's <c>ThermoMethodConstants.Constants</c>).
    /// </summary>
    public interface IThermoMethodConstants
    {
        /// <summary>By correlation number: whether the heat capacity correlation has an enthalpy form, and its coefficient multipliers.</summary>
        IReadOnlyDictionary<int, (bool, double[])> CpCoefsToHCoefsMapping { get; }

        /// <summary>The prefix of the unit-of-measure names of each correlation property.</summary>
        IReadOnlyDictionary<CorrProperty, string> PrefixToTemperatureDependentPropertyUOM { get; }
    }
}
