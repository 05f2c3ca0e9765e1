using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Thermo.External.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering
{
    /// <summary>
    /// Gets an assay's processing from the thermo engine. The engine's data access is native and
    /// not part of this tree, so the helper gives null, which its callers take as "the engine
    /// interface cannot be got".
    /// </summary>
    public sealed class AssayDataHelper : IAssayDataHelper
    {
        public IThermoAssayData GetThermoAssayData(IAssayType assayType) => null;

        public void Dispose()
        {
        }
    }
}
