/*
 * Exposes a single accessor that yields a ModelKernel to its callers.
 */
namespace NewCode
{
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    public interface IModelKernelProvider
    {
        ModelKernel GetModelKernel();
    }
}
