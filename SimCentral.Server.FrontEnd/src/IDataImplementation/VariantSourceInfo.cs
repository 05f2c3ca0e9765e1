/*
 * Mutable holder that carries one simulation through the IVariantSourceInfo contract.
 */
namespace SimCentral.Server.FrontEnd.IDataImplementation
{
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
 
    internal class VariantSourceInfo : IVariantSourceInfo
    {
        public ISimulation Simulation { get; set; }
    }
}
