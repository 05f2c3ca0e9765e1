/*
 * Routes copy and paste requests to processors whose type string matches the request. Processors
 * are lazy imports, so one is only built when its Value is first read. A copy runs every processor
 * whose type equals the first dirty item's CopyType. A paste runs only the first processor
 * matching GridType. Each run calls Initialize before ParseUnitOfWork.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor {
    [Export(typeof(ICopyPasteManager))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class CopyPasteManager : ICopyPasteManager {
        private readonly IEnumerable<Lazy<ICopyPasteProcessor>> copyPasteProcessors;

        [ImportingConstructor]
        public CopyPasteManager([ImportMany] IEnumerable<Lazy<ICopyPasteProcessor>> processors) {
            copyPasteProcessors = processors;
        }

        public Dictionary<string, string> GetCopiedData(UnitOfWorkMsg work) {
            work.ThrowIfNullArgument(nameof(work));

            var copiedData = new Dictionary<string, string>();

            foreach (var processor in copyPasteProcessors) {
                // The comparison is ordinal and so case-sensitive: "henry" would not select the
                // "Henry" processor. Reading ProcessorType here builds every processor.
                if (work.DirtyItems[0].Strings["CopyType"].Equals(processor.Value.ProcessorType, StringComparison.Ordinal)) {
                    processor.Value.Initialize(work);
                    var copyPasteData = processor.Value.ParseUnitOfWork(work);
                    var copiedResult = processor.Value.ProcessCopy(copyPasteData);

                    // Empty results are dropped. Add throws if two matching processors return the
                    // same key.
                    if (!string.IsNullOrEmpty(copiedResult.Key) && !string.IsNullOrEmpty(copiedResult.Value)) {
                        copiedData.Add(copiedResult.Key, copiedResult.Value);
                    }
                }
            }

            return copiedData;
        }

        public Task<AnalyzeAndSolveResult> PasteData(UnitOfWorkMsg work, ISimulationInternal simulation) {
            work.ThrowIfNullArgument(nameof(work));

            // Without a GridType nothing is pasted, and the already-completed result is returned.
            if (!work.DirtyItems[0].Strings.TryGetValue("GridType", out var gridType)) {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            var processor = copyPasteProcessors.FirstOrDefault(b => b.Value.ProcessorType.Equals(gridType, StringComparison.Ordinal));

            if (processor == null) {
                return AnalyzeAndSolveResult.CompletedTask;
            }

            processor.Value.Initialize(work);
            var pasteData = processor.Value.ParseUnitOfWork(work);
            return processor.Value.ProcessPaste(pasteData);
        }
    }
}
