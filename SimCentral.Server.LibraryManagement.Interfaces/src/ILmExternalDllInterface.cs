using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Interfaces
{
    /// <summary>
    /// Provides an additional property: the fluid type
    /// </summary>
    public interface ILmExternalDllInterface : IExternalDllInterface, ISimObject
    {
        /// <summary>
        /// Fluid type used by the external DLL.
        /// </summary>
        IFluidType FluidType { get; set; }
    }
}
