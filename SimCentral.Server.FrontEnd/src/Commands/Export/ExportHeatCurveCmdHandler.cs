/*
 * Export handler for heat curve objects that, unlike the plain thermo-diagram handlers, lets the
 * caller choose the output format. GetSimObjects supplies the curves of the main flowsheet.
 * GetExport reads an optional ExportFormat entry and produces either an Excel file or DAT data
 * straight from the curve, deferring to the base export in every other case.
 */
#region Using directives
using System.Collections.Generic;
using System.ComponentModel.Composition;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using System.IO;
using JetBrains.Annotations;

#endregion

namespace SimCentral.Server.FrontEnd.Commands.Export
{
    /// <summary>
    /// Export Handler for Heat Curve SimObject
    /// </summary>
    [Export(typeof(IExportSimObjectCmdHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ExportHeatCurveCmdHandler : ExportThermoDiagramAsExcel<IHeatCurve>
    {
        public override string ObjectType => SimObjectTypeStrings.HeatCurve;

        protected override IEnumerable<IHeatCurve> GetSimObjects(ISimulation simulation)
        {
            return ((ISimulationInternal)simulation).MainIFlowsheet.HeatCurves;
        }

        protected override Stream GetExport(IHeatCurve diagram, IReadOnlyDictionary<string, string> options) 
        {
            if (options != null && options.TryGetValue("ExportFormat", out var exportFormat))
            {
                // Matching is case-insensitive, so "dat", "Dat" and "DAT" all reach
                // GenerateDatFormat. Any other value, such as "csv", falls back to the base
                // export, as does a null options map or a missing key.
                switch (exportFormat.ToUpperInvariant())
                {
                    case "EXCEL":
                        return diagram.GenerateExcelFile();
                    case "DAT":
                        return diagram.GenerateDatFormat();
                    default:
                        return base.GetExport(diagram, options);
                }
            }

            return base.GetExport(diagram, options);
        }
    }
}
