/*
 * Base for grid copy/paste processors. Initialize stores the unit of work and looks up its
 * simulation, and later calls read that state. ParseUnitOfWork turns the first dirty item's
 * strings and bools into a CopyPasteData. ProcessCopy splits the selected names and hands them to
 * the subclass's ExtractCopyData. ProcessPaste runs the subclass's PasteData under a lock. For
 * simulation-scoped items it also holds the simulation locker and triggers analyze, solve and
 * save.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Utilities;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.ApplicationServices.CopyPasteProcessor {
    public abstract class CopyPasteProcessor : ICopyPasteProcessor {
        /// <summary>
        /// Static, so a single lock serializes pastes across every processor instance of every
        /// subclass.
        /// </summary>
        private static readonly object CommandLock = new object();
        private UnitOfWorkMsg unitOfWorkMsg;
        private ISimulationManager simulationManager;
        private ISimulationInternal simulation;

        /// <summary>
        /// Invariant culture keeps the text the same in every locale, for example "1.5E+35" instead
        /// of a comma-decimal form.
        /// </summary>
        protected static readonly string DoubleStrMask = DoubleMask.ToString(CultureInfo.InvariantCulture);
        protected static readonly string IntStrMask = IntMask.ToString(CultureInfo.InvariantCulture);
        protected static readonly string StrMask = "protected";
        protected const double DoubleMask = 1.5e+35;
        protected const int IntMask = 2111111111;

        /// <summary>
        /// Receives the raw comma-separated names and the pasted text keyed by format.
        /// </summary>
        internal abstract void PasteData(string selectedSimObjectNames, IReadOnlyDictionary<PasteFormat, string> pastedValues);
        internal abstract string ExtractCopyData(string[] simObjectNamesCollection, bool copyValuesOnly, string[] extraFields = null);

        protected CopyPasteProcessor(ISimulationManager simulationManager) {
            this.simulationManager = simulationManager;
        }

        /// <summary>
        /// A subclass that does not override this only matches an empty type string.
        /// </summary>
        public virtual string ProcessorType => string.Empty;
        public UnitOfWorkMsg UnitOfWorkMsg => unitOfWorkMsg;
        public ISimulationInternal Simulation => simulation;
        public ISimulationManager SimulationManager => simulationManager;

        [MustUseReturnValue]
        public KeyValuePair<string, string> ProcessCopy(ICopyPasteData copyData) {
            copyData.ThrowIfNullArgument(nameof(copyData));
            copyData.SelectedSimObjectNames.ThrowIfStringNullOrEmptyArgument(nameof(copyData.SelectedSimObjectNames));

            // There is no trimming, so "A, B" yields "A" and " B".
            var simObjectNames = copyData.SelectedSimObjectNames.Split(',');

            var val = ExtractCopyData(simObjectNames, copyData.CopyValuesOnly, copyData.ExtraFields);

            return new KeyValuePair<string, string>("CSV", val);
        }

        [MustUseReturnValue]
        public Task<AnalyzeAndSolveResult> ProcessPaste(ICopyPasteData pasteData) {
            // Pastes that are not simulation-scoped return this completed result unchanged.
            var analyzeAndSolveResult = AnalyzeAndSolveResult.CompletedTask;

            lock (CommandLock) {
                // Only simulation-scoped pastes lock the simulation and re-solve (the simulation's,
                // or its main flowsheet's, whose grid the client pastes records through); other
                // pastes just write the data.
                if (UnitOfWorkMsg.ItemType == "Simulation" || UnitOfWorkMsg.ItemType == "Model") {
                    // The locker is disposed only after both the paste and the analyze/save
                    // trigger have run inside it.
                    using (new SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder.RequiredSimLocker(simulation, false)) {
                        PasteData(pasteData.SelectedSimObjectNames, pasteData.PastedValues);
                        analyzeAndSolveResult = analyzeAndSolveResult.With(TriggerSaveAnalyzeAndSolve(simulation));
                    }
                }
                else {
                    PasteData(pasteData.SelectedSimObjectNames, pasteData.PastedValues);
                }
            }

            return analyzeAndSolveResult;
        }

        /// <summary>
        /// Stops integration, marks the solution as needing flattening and analysis, then analyzes
        /// and solves before saving. It returns the save task. The cast throws InvalidCastException
        /// if the object does not implement ISimulation.
        /// </summary>
        protected static Task<Saved> TriggerSaveAnalyzeAndSolve(ISimulationInternal simulationInternal) {
            var simulation = (ISimulation)simulationInternal;

            simulation.StopIntegrating();

            simulation.SolnSimulation.NeedsFlattening = true;
            simulation.SolnSimulation.NeedsAnalyzing = true;

            simulation.AnalyzeAndSolveSimulation();
            return simulation.Save(true);
        }

        public ICopyPasteData ParseUnitOfWork(UnitOfWorkMsg work) {
            // The checks short-circuit left to right, so a null or empty DirtyItems is never
            // indexed. Without SelectedSimObjectNames, null is returned.
            if (work.DirtyItems == null || work.DirtyItems.Length == 0 || work.DirtyItems[0].Strings == null || !work.DirtyItems[0].Strings.ContainsKey("SelectedSimObjectNames")) {
                return null;
            }

            var copyPasteData = new CopyPasteData();

            var workDirtyItems = work.DirtyItems[0].Strings;
            copyPasteData.SelectedSimObjectNames = workDirtyItems["SelectedSimObjectNames"];

            // Copy requests carry no pasted values, so PastedValues keeps its default here.
            if (work.DirtyItems[0].Strings.TryGetValue("PastedValuesCSV", out var inputPastedValues)) {
                copyPasteData.PastedValues = new Dictionary<PasteFormat, string> {{ PasteFormat.CSV, inputPastedValues } };
            }

            // Bools may be null. A missing flag leaves CopyPasteData's default in place.
            if (work.DirtyItems[0].Bools != null && work.DirtyItems[0].Bools.TryGetValue("CopyValuesOnly", out var inputCopyValuesOnly)) {
                copyPasteData.CopyValuesOnly = inputCopyValuesOnly;
            }

            // An empty array rather than null is handed on when no extra fields are sent.
            if (work.DirtyItems[0].Strings.TryGetValue("ExtraFields", out var copyExtraFields))
                copyPasteData.ExtraFields = copyExtraFields.Split(',');
            else
                copyPasteData.ExtraFields = Array.Empty<string>();

            return copyPasteData;
        }

        /// <summary>
        /// Must run before ProcessPaste, GetLibrary or CompileLibraryAndUpdateSimulation, which all
        /// read the stored message and simulation. Each call overwrites the previous state.
        /// </summary>
        public void Initialize(UnitOfWorkMsg work) {
            unitOfWorkMsg = work;
            simulation = GetSimulation();
        }

        /// <summary>
        /// A three-part key names a simulation and a library within it. For example,
        /// ["S1","LibA",x] returns S1's LibA only when the current simulation is S1 and holds LibA;
        /// otherwise it returns null. Any other length fetches the library named by the first
        /// element through LibManager.
        /// </summary>
        public ILibrary GetLibrary(IReadOnlyList<string> typeValue) {
            if (typeValue.Count == 3) {
                var simName = typeValue[0];
                var simExists = simulation.Name == simName && ((ISimulation)simulation).Libraries.Any(b => b.Name.Equals(typeValue[1], StringComparison.Ordinal));
                return !simExists ? null : ((ISimulation)simulation).GetLibrary(typeValue[1]);
            }
            return LibManager.FetchLibrary(typeValue[0]);
        }

        /// <summary>
        /// Compiles the library and propagates the reference change. It then updates the current
        /// simulation, or every simulation when Initialize found none.
        /// </summary>
        public void CompileLibraryAndUpdateSimulation(IFluidType fluidType) {
            var workInProgress = new WorkInProgress();

            var systemNameKey = new PrimaryKey(UnitOfWorkMsg.Namespace, UnitOfWorkMsg.NameKey);
            LibraryFile.CompileLibrary(UnitOfWorkMsg, systemNameKey, fluidType, workInProgress);
            fluidType.UpdateReference(LibraryManagement.Interfaces.SimulationReferenceSupport.PropagationReason.ReferenceableChanged, LibraryManagement.Interfaces.SimulationReferenceSupport.PropagationTarget.Library, fluidType.ObjectId);

            if (Simulation != null) {
                SimulationManager.UpdateSimulationAfterLibraryChange(workInProgress, UnitOfWorkMsg, Simulation, true);
            }
            else {
                SimulationManager.UpdateAllSimulationAfterLibraryChange(0, workInProgress, UnitOfWorkMsg, false, true);
            }
        }

        /// <summary>
        /// Only the FirstName part of the key built from Namespace and NameKey is used to find the
        /// simulation.
        /// </summary>
        private ISimulationInternal GetSimulation() {
            var systemName = new PrimaryKey(UnitOfWorkMsg.Namespace, UnitOfWorkMsg.NameKey).FirstName;
            return simulationManager.FindSimulation(systemName);
        }
    }
}
