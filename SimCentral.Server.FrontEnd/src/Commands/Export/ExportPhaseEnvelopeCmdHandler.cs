/*
 * Export handler for phase envelope objects, registered with MEF as a shared
 * IExportSimObjectCmdHandler. It only names its object type and hands the base thermo-diagram
 * exporter the envelopes of the main flowsheet. The export format is whatever the base class
 * produces.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using JetBrains.Annotations;

#endregion

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// Export Handler for Phase Envelope SimObject
    /// </summary>
    [Export(typeof(IExportSimObjectCmdHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportPhaseEnvelopeCmdHandler : ExportThermoDiagramAsExcel<IPhaseEnvelope>
    {
        public override string ObjectType => SimObjectTypeStrings.PhaseEnvelope;

        protected override IEnumerable<IPhaseEnvelope> GetSimObjects(ISimulation simulation)
        {
            // Requires the simulation to implement ISimulationInternal; otherwise the cast throws
            // InvalidCastException.
            return ((ISimulationInternal)simulation).MainIFlowsheet.PhaseEnvelopes;
        }
    }
}
