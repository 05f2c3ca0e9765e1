/*
 * Enumerates simulation propagation states: None, CompUpdate and three compile variants.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public enum SimPropagationState
    {
        None,
        CompUpdate,
        CompileEqns,
        Compile,
        CompileAfterFluidReferenceUpdate
    }
}
