/*
 * Carries a print-settings change from a unit-of-work message to the simulation. PrintData copies
 * optional keys out of the message's string, double and bool dictionaries. PrintDataRunner is
 * registered as the runner for that payload type. It finds the simulation by name and applies
 * every setting that was sent to the matching flowsheet's print info. It then increments the
 * simulation revision and saves.
 */
using System;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UoWProcessor.Extensibility;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;
using SimCentral.Server.SimulationBuilding.Print;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.FrontEnd.Entities.Print.UOW
{
    public class PrintData : BaseSimulationData
    {
        public string FlowSheetName { get; set; }
        public string PageSize { get; set; }
        /// <summary>
        /// Not nullable: an absent PageScale stays 0, which the runner treats as not sent.
        /// </summary>
        public double PageScale { get; set; }
        /// <summary>
        /// Nullable, like the two flags below, so a flag absent from the message stays null and is
        /// left alone, while an explicit false is still applied.
        /// </summary>
        public bool? IsLandscapeOrientation { get; set; }
        public bool? ShowPageBreak { get; set; }
        public bool? IsSinglePage { get; set; }

        public PrintData(ItemMsg itemMsg)
        {
            // A null message yields an object with every setting unset. Each dictionary is also
            // checked for null, and a missing key leaves its property at its default.
            if (itemMsg != null)
            {
                if (itemMsg.Strings != null && itemMsg.Strings.Any())
                {
                    if (itemMsg.Strings.TryGetValue("FlowSheetName", out var flowSheetName))
                    {
                        this.FlowSheetName = flowSheetName;
                    }

                    if (itemMsg.Strings.TryGetValue("PageSize", out var pageSize))
                    {
                        this.PageSize = pageSize;
                    }
                }

                if (itemMsg.Doubles != null && itemMsg.Doubles.Any())
                {
                    if (itemMsg.Doubles.TryGetValue("PageScale", out var pageScale))
                    {
                        this.PageScale = pageScale;
                    }
                }

                if (itemMsg.Bools != null && itemMsg.Bools.Any())
                {
                    if (itemMsg.Bools.TryGetValue("IsLandscapeOrientation", out var isLandscapeOrientation))
                    {
                        this.IsLandscapeOrientation = isLandscapeOrientation;
                    }

                    if (itemMsg.Bools.TryGetValue("ShowPageBreak", out var showPageBreak))
                    {
                        this.ShowPageBreak = showPageBreak;
                    }

                    if (itemMsg.Bools.TryGetValue("IsSinglePage", out var isSinglePage))
                    {
                        this.IsSinglePage = isSinglePage;
                    }
                }
            }
        }
    }

    [ExportUOWPayloadRunnerAttribute(typeof(PrintData))]
    public class PrintDataRunner : UOWPayloadRunner<PrintData>
    {
        protected override System.Threading.Tasks.Task<Ixvoto.Utilities.Saving.Saved> ProcessUnitOfWork(UnitOfWorkMsg work, Int32 sessionId, ISimulationManager simulationManager, PrintData parseData, Boolean canTrackUndoRedo = false)
        {
            //Get the simulation
            var simulation = simulationManager.FindSimulation(parseData.SimulationName);
            // The simulation named in the payload must exist, because the result of the lookup is
            // used directly.
            UpdatePrintInfo(parseData, simulation);

            // Revision is incremented after the print info changes and before the save, so the
            // saved state carries the new revision.
            simulation.Revision++;
            return ((ISimulationInternal)simulation).Save(false);
        }

        private void UpdatePrintInfo(PrintData parseData, ISimulation simulation)
        {
            //try to find the print info of the correct flowsheet
            IPrintInfo printInfo;
            // An empty FlowSheetName targets the main flowsheet, matching how PrintSerializer maps
            // a missing attribute.
            if (!string.IsNullOrEmpty(parseData.FlowSheetName))
            {
                var flowSheet = ((ISimulationInternal)simulation).MainIFlowsheet.GetFlowsheet(parseData.FlowSheetName);
                printInfo = PrintInfoHelper.GetPrintInfo(flowSheet);
            }
            else
            {
                printInfo = PrintInfoHelper.GetPrintInfo(simulation.MainFlowsheet);
            }

            if (parseData != null)
            {
                if (!string.IsNullOrEmpty(parseData.PageSize))
                {
                    printInfo.PageSize = parseData.PageSize;
                }
                // 0 means not sent, so this path cannot set a scale of 0. For example, PageScale
                // 75 is applied, while an absent scale is not.
                if (parseData.PageScale != 0)
                {
                    printInfo.PageScale = parseData.PageScale;
                }
                // Only flags present in the message are applied. A message carrying just
                // ShowPageBreak=false clears the page break and leaves orientation and page mode
                // as they were.
                if (parseData.IsLandscapeOrientation.HasValue)
                {
                    printInfo.IsLandscapeOrientation = parseData.IsLandscapeOrientation.Value;
                }
                if (parseData.ShowPageBreak.HasValue)
                {
                    printInfo.ShowPageBreak = parseData.ShowPageBreak.Value;
                }
                if (parseData.IsSinglePage.HasValue)
                {
                    printInfo.IsSinglePage = parseData.IsSinglePage.Value;
                }
            }
        }
    }
}
