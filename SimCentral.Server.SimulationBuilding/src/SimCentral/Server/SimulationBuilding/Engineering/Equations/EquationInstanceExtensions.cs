/*
 * Adds a Totalize extension that hands an equation instance to the main flowsheet for totalizing,
 * but only when its base equation lists totalized variable names.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Equations
{
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    /// <summary>
    /// Defines the <see cref="EquationInstanceExtensions" />
    /// </summary>
    public static class EquationInstanceExtensions
    {
        /// <summary>Create totalized variable.</summary>
        public static void Totalize(this EquationInstance equationInstance)
        {
            // A null base equation or null name list skips totalizing; the top object must be an
            // ISimulation, otherwise the cast throws.
            if (equationInstance.BaseEquation?.TotalizedVariableNames != null)
            {
                ((ISimulation)equationInstance.TopObject).MainFlowsheet.TotalizeModelEquations(equationInstance);
            }
        }
    }
}
