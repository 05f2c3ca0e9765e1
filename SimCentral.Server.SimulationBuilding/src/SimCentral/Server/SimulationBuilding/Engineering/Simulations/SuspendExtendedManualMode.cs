/*
 * Scope that suspends extended manual mode for its lifetime. When suspending, it first discards
 * the analyzer results and the analyzable model.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;

    public sealed class SuspendExtendedManualMode : IDisposable
    {
        private ISimulation simulation;

        public SuspendExtendedManualMode(ISimulation simulation)
        {
            this.simulation = simulation;
            // Suspension happens only when extended manual mode is on and solve-on-sufficiency is
            // disabled.
            if (simulation.IsExtendedManualMode && simulation.IsSolveOnSufficiencyDisabled)
            {
                this.simulation.SolnSimulation.AnalyzerResults = null;
                this.simulation.SolnSimulation.Analyzable = null;
                this.simulation.SuspendExtendedManualMode(true);
            }
        }

        public void Dispose()
        {
            // Called on every disposal, even when the constructor did not suspend.
            this.simulation.SuspendExtendedManualMode(false);
        }
    }
}
