/*
 * Export handler for BVLE diagram objects. It names the object type it serves and supplies the
 * diagrams of the simulation's main flowsheet. The export itself is left to the generic
 * thermo-diagram base class, and the handler is registered with MEF as a shared
 * IExportSimObjectCmdHandler.
 */
#region Using directives

using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.Interfaces;
using JetBrains.Annotations;

#endregion

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// Export Handler for BVLE Diagram SimObject
    /// </summary>
    [Export(typeof(IExportSimObjectCmdHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportBVLEDiagramCmdHandler : ExportThermoDiagramAsExcel<IBVLEDiagram>
    {
        public override string ObjectType => SimObjectTypeStrings.BVLEDiagram;

        protected override IEnumerable<IBVLEDiagram> GetSimObjects(ISimulation simulation)
        {
            // The cast reaches the internal flowsheet list. A simulation that does not implement
            // ISimulationInternal makes it throw InvalidCastException.
            return ((ISimulationInternal)simulation).MainIFlowsheet.BVLEDiagrams;
        }
    }
}
