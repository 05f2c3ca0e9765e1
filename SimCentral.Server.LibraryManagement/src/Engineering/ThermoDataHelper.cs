using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Gets a fluid type's data from the thermo engine for the thermo data editor. The engine's
    /// data access is native and not part of this tree, so no fluid has thermo data here: the
    /// helper gives null, which its callers take as "no thermo data for this fluid type".
    /// </summary>
    public sealed class ThermoDataHelper : IThermoDataHelper
    {
        public IThermoData GetThermoData(IFluidType fluidType) => null;

        public void Dispose()
        {
        }

        /// <summary>
        /// The thermo data kept for a fluid type (as its extension); out of date once the fluid type
        /// has changed since.
        /// </summary>
        public sealed class FluidTypeCache
        {
            private readonly int revision;

            public FluidTypeCache(IFluidType fluidType)
            {
                revision = fluidType.Revision;
            }

            public bool IsOutDated(IFluidType fluidType) => fluidType.Revision != revision;
        }
    }
}
