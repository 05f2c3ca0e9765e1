namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// Interface for fluid type provider as a NOT singleton.
    /// </summary>
    public interface IFluidTypeProvider
    {
        /// <summary>
        /// Gets or sets the instance value.
        /// </summary>
        string InstanceValue { get; set; }

        /// <summary>
        /// Gets the <see cref="IFluidType"/>.
        /// </summary>
        IFluidType FluidType { get; }
    }
}
