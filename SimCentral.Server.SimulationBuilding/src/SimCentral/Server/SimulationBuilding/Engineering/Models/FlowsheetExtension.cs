using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Logging.Measure;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.CopyPaste;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using IFlowsheet = SimCentral.Server.SimulationBuilding.Interfaces.IFlowsheet;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Methods to extend IFlowsheet for simulation processing
    /// </summary>
    public static class FlowsheetExtension
    {
        /// <summary>
        /// Copy Selected Items
        /// </summary>
        /// <param name="flowsheet"> the current flowsheet </param>
        /// <param name="simObjectKeys"> the sim object keys </param>
        /// <returns>return string member </returns>
        public static string CopySelectedItems(this IInternalFlowsheet flowsheet, IEnumerable<string> simObjectKeys)
        {
            // The whole copy, including the lock and the XML build, is timed as one block in the
            // diagnostic time report.
            using (LogUtilities.DiagTimeReport.Measure.Block("Copy Simulation", "CopySelectedItems"))
            {
                var simulation = (ISimulation)flowsheet.TopObject;
                // The flag is raised before the lock is taken and cleared after it is released. If
                // CopySimObjectsToXml throws, nothing resets it, so it stays true.
                simulation.GetInProgressContext().IsCopyOrPasteInProgress = true;

                string result;
                // A read-only lock is enough because copying only reads the selected objects into
                // XML and never changes the flowsheet.
                using (new Simulations.SimulationBuilder.RequiredSimLocker(simulation, isReadLock: true))
                {
                    result = ModelCopyPasteMethods.CopySimObjectsToXml(flowsheet, simObjectKeys);
                }

                simulation.GetInProgressContext().IsCopyOrPasteInProgress = false;

                return result;
            }
        }

        /// <summary>
        /// Copy the input simObjects and paste to output XML
        /// </summary>
        /// <param name="flowsheet">the current selected flowsheet</param>
        /// <param name="sessionId">the user session id</param>
        /// <param name="pasteSource">paste source as string (XML)</param>
        /// <param name="position">position of new sim object</param>
        /// <param name="flowSheetCopyPaste">flowsheet copy paste</param>
        /// <param name="isPartialPaste">true if the paste is being undone with partial paste</param>
        /// <returns>list of isim objects</returns>
        public static IReadOnlyList<ISimObject> PasteCopiedItems(
            this IInternalFlowsheet flowsheet,
            int sessionId,
            string pasteSource,
            GraphicalProperties position,
            IFlowSheetCopyPaste flowSheetCopyPaste,
            bool isPartialPaste = false)
        {
            // A null paste source is logged as length -1, so an absent source can be told apart
            // from an empty one.
            LogUtilities.DiagServerCmdLogging.LogInfo("PasteSource length: {0:n0}", pasteSource?.Length ?? -1);

            IReadOnlyList<ISimObject> result;
            using (LogUtilities.DiagServerCmdLogging.Measure.Block("Paste", "PasteCopiedItems"))
            {
                // Only the Paste call is timed. Adding points to history afterwards is outside the
                // measured block.
                result = flowSheetCopyPaste.Paste(sessionId, pasteSource, position, isPartialPaste);
            }

            // A null result skips both the count log and the history update, and the null is
            // returned to the caller unchanged.
            if (result != null)
            {
                LogUtilities.DiagServerCmdLogging.WriteLine("Paste object count: {0:n0}", result.Count);

                flowsheet.AddFavoritesToHistory(result);
            }

            return result;
        }

        /// <summary>
        /// Add Favorites To History
        /// </summary>
        /// <param name="flowsheet">add favourites to history</param>
        /// <param name="pastedSimObjects">list of pasted sim objects </param>
        public static void AddFavoritesToHistory(this IInternalFlowsheet flowsheet, IReadOnlyList<ISimObject> pastedSimObjects)
        {
            // The history update goes through the top-level simulation, not the flowsheet itself.
            var simulation = (ISimulation)flowsheet.TopObject;
            foreach (var simObject in pastedSimObjects)
            {
                // Only pasted models contribute points. Other pasted objects, such as connectors
                // or graphics, are skipped.
                if (simObject is IModelBase model)
                {
                    simulation.SimulationDynamic.AddPointsFromModel(model);
                }
            }
        }
    }
}
