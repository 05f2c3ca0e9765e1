using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Thermo.External.Interfaces;
using System;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Library helper interface for managing lifetime of IThermoData objects.
    /// </summary>
    public interface IThermoDataHelper : IDisposable
    {
        /// <summary>
        /// Get an externally callable object for the purpose of thermodynamic properties calculations.
        /// </summary>
        IThermoData GetThermoData(IFluidType fluidType);
    }
}
