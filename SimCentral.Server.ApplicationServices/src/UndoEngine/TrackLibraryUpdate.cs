/*
 * Decides when an edit to a library or a user-defined model should wipe a simulation's undo/redo
 * history, and whether a model type still exists. TrackLibraryUpdateForUndoRedoStack clears both
 * stacks only when there is history and IsValidLibraryUpdateForTracking accepts the unit of work.
 * That check matches namespace plus key against a pattern and looks up a validator by item type.
 * It then requires no new items, and either only removed items or only dirty items with no
 * "Validation" string. IsModelTypeDeleted routes by the key's namespace to a global library lookup
 * or to the simulation's own libraries.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class TrackLibraryUpdate
    {
        private readonly ISimulation simulation;

        /// <summary>
        /// The "^" anchors only the Lib: branch, so the Sim: branch may match anywhere. Input is
        /// Namespace concatenated with NameKey, e.g. "Lib:Core" + "Pump" gives "Lib:CorePump".
        /// </summary>
        public const string TrackLibraryUpdateRegularExpression = @"^Lib:[\w\-\s]*|Sim:[\w\-\s]*\.Models";

        /// <summary>
        /// Keyed by each support object's ItemType, so ToDictionary throws during static
        /// initialization if two share one.
        /// </summary>
        private static readonly IDictionary<string, IUndoRedoUnitOfWorkSupport> UndoRedoItemType;

        static TrackLibraryUpdate()
        {
            UndoRedoItemType = (new[]
            {
                (IUndoRedoUnitOfWorkSupport)new LibrarySupportUndoRedo(),
                (IUndoRedoUnitOfWorkSupport)new LibrariesSupportUndoRedo(),
                (IUndoRedoUnitOfWorkSupport)new ModelSupportUndoRedo()
            }).ToDictionary(b => b.ItemType);
        }

        public TrackLibraryUpdate(ISimulation simulation)
        {
            this.simulation = simulation;
        }

        public bool IsModelTypeDeleted(string modelType)
        {
            if (string.IsNullOrWhiteSpace(modelType))
            {
                // Blank input is reported as not deleted instead of failing.
                return false;
            }

            var modelNameKey = new NameKey(modelType);

            switch (modelNameKey.keyNamespace)
            {
                case NamespaceKey.KeyNamespace.LIBRARY:
                    // FirstName selects the library and LastName the model inside it.
                    return !ModelLibraryExists(modelNameKey);
                case NamespaceKey.KeyNamespace.SIMULATION:
                    // Only the last name is searched, and a match in any of the simulation's
                    // libraries counts.
                    return !SimulationLibraryExists(modelNameKey.LastName);
                default:
                    // Any other namespace throws rather than guessing.
                    throw new NotImplementedException(string.Format(
                        CultureInfo.CurrentCulture,
                        "Namespace '{0}' does not implemented for IsModelTypeDeleted() method",
                        modelNameKey.Namespace));
            }
        }

        public void TrackLibraryUpdateForUndoRedoStack(UnitOfWorkMsg work)
        {
            // With both stacks empty there is nothing to clear, so the validity check is skipped.
            var currentUndoState = simulation.SimulationUndoRedo.UndoStack.Count > 0
                                   || simulation.SimulationUndoRedo.RedoStack.Count > 0;
            if (currentUndoState && IsValidLibraryUpdateForTracking(work))
            {
                simulation.SimulationUndoRedo.ClearAllUndoRedoStack();
            }
        }

        private static bool IsDirtyItemForLibraryEdit(IEnumerable<ItemMsg> dirtyItems)
        {
            // Items whose Strings is null are skipped. One item carrying a "Validation" key makes
            // a dirty-only unit of work ineligible.
            return dirtyItems.Any(item => item.Strings != null && item.Strings.ContainsKey("Validation"));
        }

        public static bool IsValidLibraryUpdateForTracking(UnitOfWorkMsg work)
        {
            // Check for library edit:
            //  1. for library edit, work.Namespace would be "Lib:LibraryName", work.NameKey would be "ModelName"
            //  2. for user defined model update, namespace that starts with "Sim:[SimName]", works in the same way
            var libraryEditCheckRegex = new Regex(TrackLibraryUpdateRegularExpression,
                                                  RegexOptions.IgnoreCase);

            // Short-circuiting matters: null work stops before Namespace is read, and undoRedo is
            // used only after TryGetValue succeeds.
            var isValidLibraryUpdateForTracking =
                work != null && libraryEditCheckRegex.IsMatch(work.Namespace + work.NameKey)
                && UndoRedoItemType.TryGetValue(work.ItemType, out var undoRedo)
                && undoRedo.ValidateUow(work)
                && !UndoEngineUtilities.HasNewItems(work)
                && (UndoEngineUtilities.HasOnlyRemovedItems(work)
                    || (work.HasOnlyDirtyItems() && !IsDirtyItemForLibraryEdit(work.DirtyItems)));
            return isValidLibraryUpdateForTracking;
        }

        private static bool ModelLibraryExists(NameKey nameKey)
        {
            var library = LibManager.FetchLibrary(nameKey.FirstName);
            return (library != null) && library.IsChildExists(nameKey.LastName);
        }

        private bool SimulationLibraryExists(string name)
        {
            // A null simulation counts as not existing, so IsModelTypeDeleted then returns true.
            return (simulation != null) && simulation.Libraries.Any(library => library.IsChildExists(name));
        }
    }
}
