/*
 * Routes one unit-of-work message to library, simulation, unit-of-measure, filter or role
 * handling, depending on the namespace of the primary key, and chains the resulting save tasks
 * with Saved.With. For library names, renames are applied first and collected into a
 * WorkInProgress. LibManager is then updated, removed libraries are dropped from open simulations,
 * clients are notified and each simulation's undo/redo stack records the work. For library
 * handles, static LibManager state (SimulationLibrary, SourceSimulationLibrary and the
 * being-modified flag) is set before LibManager.UpdateLibrary and the flag is reset afterwards.
 * The affected simulations are then saved, reanalyzed or have their revision raised. Simulation
 * renames, unit-of-measure updates and flowsheet variable additions with a reference, which
 * temporarily rewrites this.work.NewItems and DirtyItems, are handled here as well.
 */
namespace SimCentral.Server.ApplicationServices.UoWProcessor
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using System.Threading.Tasks;
    
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Saving;
    
    using JetBrains.Annotations;
    
    using MoreLinq;
    
    using NextGenServices.Contract.ISimSessionService.Messages;
    
    using SimCentral.Server.ApplicationServices.Filters;
    using SimCentral.Server.ApplicationServices.UserRole;
    using SimCentral.Server.LibraryManagement.Engineering;
    using SimCentral.Server.LibraryManagement.Engineering.Utilities;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.Repository.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Managers;
    using SimCentral.Server.SimulationBuilding.UnitOfWorkStrategies;
    
    public partial class UpdateUoWProcessor : IUpdateUoWProcessor
    {
        /// <summary>
        /// Tests the namespace predicates in a fixed order, and the first match wins, so a key
        /// reporting several namespaces is treated as library before simulation, and so on. The
        /// filter and role branches run synchronously and add nothing to the result, so the result
        /// stays the completed Saved.NoFile task. That is also the result when no namespace
        /// matches.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ExecuteNameTask()
        {
            var saved = Task.FromResult(Saved.NoFile);
            if (this.primaryKey.InLibraryNamespace)
            {
                saved = this.ExecuteTaskForLibraryName();
            }
            else if (this.primaryKey.InSimulationNamespace)
            {
                saved = this.ExecuteTaskForSimulationName();
            }
            else if (this.primaryKey.InUomNamespace)
            {
                saved = this.ExecuteTaskForUom();
            }
            else if (this.primaryKey.InFilterNamespace)
            {
                this.ExecuteTaskForFilter();
            }
            else if (this.primaryKey.InRoleNamespace)
            {
                this.ExecuteTaskForRole();
            }

            return saved;
        }

        /// <summary>
        /// Returns the "Rename" string of a dirty item whose ItemType is "Library", and an empty
        /// string for any other item type, for null Strings or for a missing key. Only a non-empty
        /// name is passed to the library naming rule; an empty result skips validation.
        /// </summary>
        private string LibraryNewName(ItemMsg dirtyItem)
        {
            var libName = string.Empty;
            if (dirtyItem.ItemType == "Library")
            {
                if (dirtyItem.Strings != null)
                {
                    string newLibName;
                    if (dirtyItem.Strings.TryGetValue("Rename", out newLibName))
                    {
                        libName = newLibName;
                    }
                }
            }

            if (!string.IsNullOrEmpty(libName))
            {
                this.simulationManager.NamingRuleFactory.GetLibraryNameRule().ValidateNameRule(libName);
            }

            return libName;
        }

        /// <summary>
        /// An empty OriginalKey takes the name path, and any other value goes to
        /// ExecuteTaskForLibraryHandle. On the name path the order matters: renames fill libUpdates
        /// before LibManager.UpdateFromUnitOfWork receives it, and removed libraries are detached
        /// before clients are told about the work.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ExecuteTaskForLibraryName()
        {
            Task<Saved> saved;
            if (string.IsNullOrEmpty(this.primaryKey.OriginalKey))
            {
                var libUpdates = new WorkInProgress();
                bool isLibraryRename;
                saved = this.RenameLibrary(libUpdates, out isLibraryRename);
                LibManager.UpdateFromUnitOfWork(this.sessionId, this.work, libUpdates);
                saved = saved.With(this.ProcessRemovedLibraryFromSimulation());
                // Clients first get the original work, then the rename results collected in
                // libUpdates are sent as a separate update.
                this.GetSessionService().NotifyClients(null, this.work);
                this.GetSessionService().SendUpdate(libUpdates);

                // Runs after all library changes have been applied, so every open simulation's
                // undo/redo stack records the finished work.
                this.UpdateUndoRedoStackForAllSimulation();
            }
            else
            {
                saved = this.ExecuteTaskForLibraryHandle();
            }
            
            return saved;
        }

        /// <summary>
        /// Each entry in Simulations is a tuple whose Item1 is cast to ISimulation. The
        /// null-conditional call skips simulations whose SimulationUndoRedo is null.
        /// </summary>
        private void UpdateUndoRedoStackForAllSimulation()
        {
            foreach (var simSet in this.simulationManager.Simulations)
            {
                ((ISimulation)simSet.Item1).SimulationUndoRedo?.TrackLibraryUpdateForUndoRedoStack(this.work);
            }
        }

        /// <summary>
        /// Only removed items whose ItemType is "Library" are processed, each by name. A null
        /// RemovedItems list yields Saved.NoFile, and each library's task is chained onto the
        /// previous ones.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ProcessRemovedLibraryFromSimulation()
        {
            var saved = Task.FromResult(Saved.NoFile);
            if (this.work.RemovedItems != null)
            {
                foreach (var removedLibItem in
                         this.work.RemovedItems.Where(removedItem => removedItem.ItemType == "Library"))
                {
                    saved = saved.With(
                                this.RemoveLibraryFromOpenSimulations(removedLibItem.Name));
                }
            }

            return saved;
        }

        /// <summary>
        /// Only simulations that list libraries explicitly (IsAllLibraryReferenced false) and name
        /// this library are changed. The name is removed, then AssociateLibraryNames persists the
        /// shortened list and its task is chained. Simulations that reference all libraries are
        /// left as they are.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> RemoveLibraryFromOpenSimulations(string libraryName)
        {
            var saved = Task.FromResult(Saved.NoFile);
            foreach (var simSet in this.simulationManager.Simulations)
            {
                if (!((ISimulationInternal)simSet.Item1).IsAllLibraryReferenced
                    && simSet.Item1.AssociatedLibraryNames.Contains(libraryName))
                {
                    simSet.Item1.AssociatedLibraryNames.Remove(libraryName);
                    saved = saved.With(((ISimulationInternal)simSet.Item1).AssociateLibraryNames());
                }
            }

            return saved;
        }

        /// <summary>
        /// For simulations with an explicit library list containing the old name, the old name is
        /// removed before the new one is added, and the list is persisted. Separately, any
        /// simulation whose LibrariesInUse already contains the new name gets UpdateMissingTypes,
        /// whether or not it references all libraries.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> RenameLibraryForOpenSimulations(string oldLibraryName, string newLibraryName)
        {
            var saved = Task.FromResult(Saved.NoFile);
            foreach (var simSet in this.simulationManager.Simulations)
            {
                if (!((ISimulationInternal)simSet.Item1).IsAllLibraryReferenced
                    && simSet.Item1.AssociatedLibraryNames.Contains(oldLibraryName))
                {
                    simSet.Item1.AssociatedLibraryNames.Remove(oldLibraryName);
                    simSet.Item1.AssociatedLibraryNames.Add(newLibraryName);
                    saved = saved.With(((ISimulationInternal)simSet.Item1).AssociateLibraryNames());
                }

                if (simSet.Item1.LibrariesInUse.Contains(newLibraryName))
                {
                    ((ISimulation)simSet.Item1).UpdateMissingTypes();
                }
            }

            return saved;
        }

        /// <summary>
        /// A null DirtyItems array returns Saved.NoFile with isLibraryRename false. Otherwise the
        /// flag is set to true even when no dirty item carries a "Rename" key.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> RenameLibrary(WorkInProgress libUpdates, out bool isLibraryRename)
        {
            var saved = Task.FromResult(Saved.NoFile);
            isLibraryRename = false;

            if (this.work.DirtyItems == null)
            {
                return saved;
            }

            saved = this.RenameLibWithDirtyItems(libUpdates);
            isLibraryRename = true;

            return saved;
        }

        /// <summary>
        /// Dirty items are renamed one at a time in message order, and each item's save task is
        /// chained onto the result.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> RenameLibWithDirtyItems(WorkInProgress libUpdates)
        {
            var saved = Task.FromResult(Saved.NoFile);
            foreach (var itemMsg in this.DirtyItemsWithRename())
            {
                saved = saved.With(this.RenameLibActual(libUpdates, itemMsg));
            }

            return saved;
        }

        /// <summary>
        /// The new name is validated and checked against existing simulations before LibManager
        /// renames anything, so a rejected name throws before this item changes. Items earlier in
        /// the same loop have already been renamed by then. Open simulations are updated using the
        /// item's current Name as the old name.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> RenameLibActual(WorkInProgress libUpdates, ItemMsg itemMsg)
        {
            var libName = this.HandleHasSimulation(itemMsg);
            LibManager.RenameLibrary(this.sessionId, itemMsg.Name, libName, libUpdates);
            return this.RenameLibraryForOpenSimulations(itemMsg.Name, libName);
        }

        /// <summary>
        /// Lazily filters for library items that have a Strings map with a "Rename" key. The caller
        /// must ensure DirtyItems is not null, which RenameLibrary does before calling it.
        /// </summary>
        private IEnumerable<ItemMsg> DirtyItemsWithRename()
        {
            return
                this.work.DirtyItems.Where(
                    itemMsg =>
                    itemMsg.ItemType == "Library" && itemMsg.Strings != null && itemMsg.Strings.ContainsKey("Rename"));
        }

        /// <summary>
        /// Combines the naming-rule validation in LibraryNewName with a check that no simulation
        /// already has the requested name. A clash raises ArgumentException with the name in its
        /// message.
        /// </summary>
        private string HandleHasSimulation(ItemMsg dirtyItem)
        {
            var libName = this.LibraryNewName(dirtyItem);
            if (this.simulationManager.HasSimulation(libName))
            {
                throw new ArgumentException(
                    "There is already a library or simulation with the name {0}. Please select another name.".FormatWith(
                        libName));
            }

            return libName;
        }

        /// <summary>
        /// Clearing SimulationLibrary first stops a library set by an earlier message from carrying
        /// over when this work is not in the Sim namespace. The finally block resets the
        /// being-modified flag even if UpdateLibrary throws.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ExecuteTaskForLibraryHandle()
        {
            var saved = Task.FromResult(Saved.NoFile);
            try
            {
                LibManager.SimulationLibrary = null;
                this.SetSimulationAndSourceSimulationLibraryOnLibManager();

                // Work = in-progress records that we collected in this transaction; used in Unit of Work processing.
                var libWork = LibManager.UpdateLibrary(this.sessionId, this.work);

                // A null result from UpdateLibrary means nothing is saved, analyzed or sent to
                // clients.
                if (libWork != null)
                {
                    // An icon reorder or a curve type table load only saves the simulation.
                    // Otherwise, work whose messages all need a compile is either analyzed and
                    // solved or just saved.
                    if (UnitOfWorkValidator.IsModelIconReorderUpdateInLib(this.work) 
                        || IsCurveTypeTableItemBeingLoaded(this.work))
                    {
                        saved = this.SaveSimulation();
                    }
                    else if (!UnitOfWorkValidator.HasMsgThatDoesNotRequireCompile(this.work))
                    {
                        if (UnitOfWorkStrategy.IsAnalyzeAndSolveRequired(this.work))
                        {
                            // A handle in the simulation namespace limits the update to the one
                            // simulation named by the first segment of the work's NameKey.
                            // Otherwise every simulation in the session is updated after the
                            // library change.
                            if (this.handleKey.InSimulationNamespace)
                            {
                                var simulation = this.FindSimulation(this.ExtractSimulationNameFromWorkItem());
                                saved = this.simulationManager.UpdateSimulationAfterLibraryChange(
                                    libWork,
                                    this.work,
                                    simulation,
                                    true);
                            }
                            else
                            {
                                saved = this.simulationManager.UpdateAllSimulationAfterLibraryChange(
                                    this.sessionId,
                                    libWork,
                                    this.work,
                                    false,
                                    true);
                            }

                            // Runs only after the analyze-and-solve step, so fluid type flags are
                            // cleared once the simulations have been updated.
                            ResetFluidTypeDirtyFlag(this.work);
                        }
                        else
                        {
                            // Without analyze-and-solve, only the simulation-namespace case saves
                            // anything here; a library-namespace handle produces no save task in
                            // this branch.
                            if (this.handleKey.InSimulationNamespace)
                            {
                                saved = this.FindSimulation(this.ExtractSimulationNameFromWorkItem()).Save(true);
                            }
                        }

                        // IF: This occurs if just the "Description" property is modified for a Library of 1 item.
                        if (this.handleKey.InLibraryNamespace 
                            && ((this.work.DirtyItems?.Length == 1 
                            && this.work.DirtyItems[0].Strings != null 
                            && this.work.DirtyItems[0].Strings.ContainsKey(Description))
                            || (this.work.DirtyItems?.Length > 1 
                            && this.work.DirtyItems[0].Ints != null 
                            && this.work.DirtyItems[0].Ints.ContainsKey("SequenceId"))))
                        {
                           // Besides the single Description edit, the condition also matches
                           // several dirty items whose first item carries a "SequenceId" int. For
                           // every open simulation, Revision is then raised by one, for example
                           // from 7 to 8. A null DirtyItems makes both length tests false.
                           this.simulationManager.Simulations.ForEach(simSet =>
                            {
                               ISimulation sim = (ISimulation)simSet.Item1;
                               int rev = sim.Revision;
                               sim.Revision = rev + 1;
                            });
                        }
                    }

                    // Send UpdateMsg msg.
                    this.GetSessionService().SendUpdate(libWork);
                }
            }
            finally
            {
               // Reset in finally because SetSimLibrary may set this flag before UpdateLibrary
               // runs.
               LibManager.IsSimulationLibraryBeingModifed = false;
            }

            return saved;
        }

        /// <summary>
        /// Only the first dirty item is inspected. The result is true when that item is a
        /// "CurveTypeTable" whose Bools map has an "IsBeingLoaded" key, whatever the key's value.
        /// </summary>
        private static bool IsCurveTypeTableItemBeingLoaded(UnitOfWorkMsg unitOfWork)
        {
            return
                unitOfWork.DirtyItems != null
                        && unitOfWork.DirtyItems[0].ItemType == "CurveTypeTable"
                        && unitOfWork.DirtyItems[0].Bools != null
                        && unitOfWork.DirtyItems[0].Bools.ContainsKey("IsBeingLoaded");
        }

        /// <summary>
        /// Reset FluidType IsDirty/IsStale flags, only if FluidType dataType property is set in the message.
        /// </summary>
        /// <param name="unitOfWork">Current unit of work.</param>
        private static void ResetFluidTypeDirtyFlag(UnitOfWorkMsg unitOfWork)
        {
            // The fluid type is looked up by name key within the library found from the work's
            // namespace and top object id. If the lookup fails or the object is not an IFluidType,
            // nothing is cleared.
            if (SimManager.IsItemTypeChange(unitOfWork, FluidTypeParameterDataType))
            {
                var library = SimManager.FindLibrary(unitOfWork.Namespace, unitOfWork.TopObjectId);
                var namekey = new PrimaryKey(unitOfWork.Namespace, unitOfWork.NameKey);
                ISimObject fluidType;
                library.PrimaryKeyDictionary.TryGetValueFromName(namekey, out fluidType);
                (fluidType as IFluidType)?.ClearAllDirtyFlag();
            }
        }

        /// <summary>
        /// Saves only when the work is in the Sim namespace and the simulation named by the first
        /// NameKey segment is found. Otherwise it returns Saved.NoFile. This path calls Save with
        /// false, while the handle path calls Save with true.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> SaveSimulation()
        {
            var saved = Task.FromResult(Saved.NoFile);

            if (this.work.Namespace != NamespaceKey.NamespacePrefix.Sim)
            {
                return saved;
            }

            var simulation = this.FindSimulation(this.ExtractSimulationNameFromWorkItem());
            if (simulation == null)
            {
                return saved;
            }

            saved = simulation.Save(false);

            return saved;
        }

        /// <summary>
        /// Sets the static LibManager context that UpdateLibrary uses for this work. In the Sim
        /// namespace, the first level of the handle's NameKey names the simulation, and its
        /// "Models" library becomes SimulationLibrary. SourceSimulationLibrary is reset on every
        /// call and set only for a single new Library item.
        /// </summary>
        public void SetSimulationAndSourceSimulationLibraryOnLibManager()
        {
            // For the simulation library.       
            if (this.work.Namespace == NamespaceKey.NamespacePrefix.Sim)
            {
                this.SetSimLibrary(this.handleKey.NameKey.OriginalLevels[0], "Models");
            }

            // For source simulation library. If a single new library is added whose model type
            // refers to another simulation, that simulation's library is the source library.
            LibManager.SourceSimulationLibrary = null;
            if (this.work.NewItems != null && this.work.ItemType != null 
                && this.work.ItemType == "Library" && this.work.NewItems.Length == 1)
            {
                if (this.work.NewItems[0].ModelType != null)
                {
                    // Example: "Sim.PipeAndValveFlow:Models._Chemical...".
                    var modelType = this.work.NewItems[0].ModelType.Split(new[] { ':', '.' });

                    // Splitting the example on ':' and '.' gives "Sim", "PipeAndValveFlow",
                    // "Models", "_Chemical", and so on. So index 1 is taken as the simulation name
                    // and index 2 as the library name.
                    if (modelType[0] == "Sim")
                    {
                        var refSimulation = this.simulationManager.FindSimulation(modelType[1]);
                        if (refSimulation != null)
                        {
                            // Stays null when the referenced simulation is not open. The as-cast
                            // also leaves it null when the fetched library is not a Library.
                            LibManager.SourceSimulationLibrary =
                                ((ISimulationInternal)refSimulation).FetchLibrary(modelType[2]) as Library;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// When the simulation is not found, SimulationLibrary is left unchanged, which is null
        /// when called from the handle path, and the being-modified flag stays false.
        /// </summary>
        private void SetSimLibrary(string simName, string libraryName)
        {
            // Set the simulation library, up the namespace, if the work item is in the Sim namespace.
            // This will ensure that we check the proper "Other Library" items.
            var simulation = this.simulationManager.FindSimulation(simName);
            if (simulation != null)
            {
                LibManager.SimulationLibrary = ((ISimulationInternal)simulation).FetchLibrary(libraryName) as Library;
                
                LibManager.IsSimulationLibraryBeingModifed = true;
                
            }
        }

        /// <summary>
        /// With no OriginalKey, the work is either a simulation rename or a general simulation
        /// update, and clients are notified afterwards. With an OriginalKey, UpdateSimulation runs
        /// with the processor's undo/redo tracking setting, and no notification is sent from here.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ExecuteTaskForSimulationName()
        {
            Task<Saved> saved;
            if (string.IsNullOrEmpty(this.primaryKey.OriginalKey))
            {
                // no "OriginalKey".
                saved = this.IsRenameSimulationCommand() 
                            ? this.ExecuteTaskRenameSim()
                            : this.simulationManager.UpdateFromUnitOfWork(this.sessionId, this.work);

                this.GetSessionService().NotifyClients(null, this.work);
            }
            else
            {
                saved = this.simulationManager.UpdateSimulation(this.sessionId, this.work, this.canTrackUndoRedo);
            }

            return saved;
        }

        [MustUseReturnValue]
        private Task<Saved> ExecuteTaskRenameSim()
        {
            // Indexing the first dirty item relies on IsRenameSimulationCommand having confirmed
            // at least one exists.
            var dirtyItemMsg = this.work.DirtyItems[0];
            var saved = Task.FromResult(Saved.NoFile);
            var simName = this.GetSimulationNewName(dirtyItemMsg);
            if (string.IsNullOrEmpty(simName))
            {
                // The actual name was not provided. This check is done because the NamingRule requires the name
                // to be unique and if this field is empty, then the error would read: 
                // "There is already a library or simulation with the name ...". Please select another name.
                // It will be pretty clear that the sim name is empty.
                return saved;
            }

            // An open simulation, found by ObjectId, is renamed in memory. Otherwise the stored
            // simulation is renamed in the repository and its properties are moved to the new
            // name.
            var simulation = this.simulationManager.FindSimulation(dirtyItemMsg.ObjectId);
            if (simulation != null)
            {
                saved = this.ExecuteTaskRenameSimAdd(simulation, simName, dirtyItemMsg);
            }
            else
            {
                var simulationName = dirtyItemMsg.Name;
                // An identical name changes nothing. A case-only change, such as "Plant" to
                // "plant", skips the existing-name check because the target matches the current
                // name ignoring case, but it is still renamed in both repositories.
                if (!simulationName.Equals(simName, StringComparison.Ordinal))
                {
                    if (!simulationName.Equals(simName, StringComparison.OrdinalIgnoreCase))
                    {
                        this.simulationManager.ValidateForExistingSimName(simName);
                    }

                    this.simulationRepository.Rename(simulationName, simName);
                    this.simulationManager.SimulationPropertiesRepository.Move(simulationName, simName);
                }
            }

            return saved;
        }

        [MustUseReturnValue]
        private Task<Saved> ExecuteTaskRenameSimAdd(
            ISimulation simulation,
            string newName,
            ItemMsg dirtyItemMsg)
        {
            // The modified flag and the undo/redo stacks are cleared before Rename. Afterwards the
            // simulation's Modified value is added to the dirty item's Strings as
            // invariant-culture text; a null Strings skips this.
            var internalSimulation = (ISimulationInternal)simulation;
            internalSimulation.IsModified = false;
            internalSimulation.ClearUndoRedoStacks();
            var saved = internalSimulation.Rename(this.sessionId, newName);
            var strings = dirtyItemMsg.Strings;
            strings?.Add("Modified", internalSimulation.Modified.ToString(CultureInfo.InvariantCulture));
            return saved;
        }

        /// <summary>
        /// Only the first dirty item decides: it must be a "Simulation" whose Strings map has a
        /// "Rename" key.
        /// </summary>
        private bool IsRenameSimulationCommand()
        {
            return this.work.DirtyItems != null && this.work.DirtyItems.Length > 0
                   && this.work.DirtyItems[0].ItemType == "Simulation"
                   && this.work.DirtyItems[0].Strings != null
                   && this.work.DirtyItems[0].Strings.ContainsKey("Rename");
        }

        /// <summary>
        /// Mirrors LibraryNewName for items of type "Simulation". It returns the "Rename" value or
        /// an empty string, and only a non-empty name is checked against the simulation naming
        /// rule.
        /// </summary>
        private string GetSimulationNewName(ItemMsg dirtyItem)
        {
            var simulationName = string.Empty;
            if (dirtyItem.ItemType == "Simulation")
            {
                if (dirtyItem.Strings != null)
                {
                    if (dirtyItem.Strings.ContainsKey("Rename"))
                    {
                        simulationName = dirtyItem.Strings["Rename"];
                    }
                }
            }

            if (!string.IsNullOrEmpty(simulationName))
            {
                this.simulationManager.NamingRuleFactory.GetSimulationNameRule().ValidateNameRule(simulationName);
            }

            return simulationName;
        }

        [MustUseReturnValue]
        private Task<Saved> ExecuteTaskForSimulationHandle()
        {
            // Just update the simulation.
            var saved = this.simulationManager.UpdateSimulation(this.sessionId, this.work, this.canTrackUndoRedo);
            
            return saved;
        }

        /// <summary>
        /// Only a change without an OriginalKey is processed. The unit-of-measure manager is
        /// resolved from the dependency container, clients are notified, and then simulations are
        /// updated from the same work.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> ExecuteTaskForUom()
        {
            var saved = Task.FromResult(Saved.NoFile);
            if (string.IsNullOrEmpty(this.primaryKey.OriginalKey))
            {
                DependencyContainer.ServiceProvider.GetService<IUomManager>(DependencyContainer.ServiceProvider.Instance).UpdateFromUnitOfWork(this.work);

                this.GetSessionService().NotifyClients(null, this.work);
                saved = this.UpdateVariableUomWithUomSlate();
            }

            return saved;
        }

        [MustUseReturnValue]
        private Task<Saved> UpdateVariableUomWithUomSlate()
        {
            var dirtyItemsMsg = this.work.DirtyItems;
            if (dirtyItemsMsg == null || dirtyItemsMsg.Length == 0)
            {
                return Task.FromResult(Saved.NoFile);
            }

            // If no values are set, or only strings including the Description, then skip -- we don't need to save the simulation.
            if ((dirtyItemsMsg[0].Strings == null || dirtyItemsMsg[0].Strings.ContainsKey(Description))
                && dirtyItemsMsg[0].Doubles == null)
            {
                return Task.FromResult(Saved.NoFile);
            }

            return this.simulationManager.UpdateUomSimulation(this.sessionId, this.work);
        }

        /// <summary>
        /// Only changes without an OriginalKey reach the static FilterManager and the client
        /// notification.
        /// </summary>
        private void ExecuteTaskForFilter()
        {
            if (string.IsNullOrEmpty(this.primaryKey.OriginalKey))
            {
                FilterManager.UpdateFromUnitOfWork(this.work);
                this.GetSessionService().NotifyClients(null, this.work);
            }
        }

        /// <summary>
        /// Unlike the filter path, both branches notify clients: an empty OriginalKey goes through
        /// UpdateFromUnitOfWork, and any other value goes through UpdateRole.
        /// </summary>
        private void ExecuteTaskForRole()
        {
            if (string.IsNullOrEmpty(this.primaryKey.OriginalKey))
            {
                this.roleManager.UpdateFromUnitOfWork(work);
            }
            else
            {
                this.roleManager.UpdateRole(work);
            }

            this.GetSessionService().NotifyClients(null, this.work);
        }

        /// <summary>
        /// With the Conditional attribute, calls are compiled away unless VERBOSE is defined, and
        /// the debug-level check adds a runtime gate. Name keys have no handles, so a fixed
        /// "[0000,0000]" keeps the layout of the handle overload.
        /// </summary>
        [Conditional("VERBOSE")]
        private void LogExecuteTask(NameKey nameKey)
        {
            if (LogUtilities.IsDebugEnabled)
            {
                LogUtilities.LogDebug(
                    "{0}: Execute() {1}[0000,0000] {2}".FormatWith(this.GetType(), nameKey.Namespace, nameKey));
            }
        }

        [Conditional("VERBOSE")]
        private void LogExecuteTask(HandleKey objectHandleKey)
        {
            if (LogUtilities.IsDebugEnabled)
            {
                // Dumping the data on the form nnnn, where appropriate
                var topHandle = objectHandleKey.TopHandle.ToString("X4", CultureInfo.InvariantCulture);
                var handle = objectHandleKey.Handle.ToString("X4", CultureInfo.InvariantCulture);
                LogUtilities.LogDebug(
                    "{0}: Execute() {1}[{2},{3}] {4}".FormatWith(
                        this.GetType(),
                        objectHandleKey.Namespace,
                        topHandle,
                        handle,
                        objectHandleKey.NameKey));
            }
        }

        /// <summary>
        /// Get the SessionService implementation that was provided.
        /// </summary>
        /// <returns>
        /// The Session service.
        /// </returns>
        private ICommunication GetSessionService()
        {
            return this.simulationManager.Communication;
        }

        /// <summary>
        /// Applies the static extraction to this processor's current work.
        /// </summary>
        private string ExtractSimulationNameFromWorkItem()
        {
            return ExtractSimulationNameFromWorkItem(this.work);
        }

        /// <summary>
        /// Gets the simulation name from the UnitOfWork NameKey, where the NameKey is something like "MySim.FlowSheet.subunit"
        /// </summary>
        public static string ExtractSimulationNameFromWorkItem(UnitOfWorkMsg work)
        {
            // For "MySim.FlowSheet.subunit", the first dot is at index 5, so "MySim" is returned.
            // A NameKey with no dot is returned whole.
            var index = work.NameKey.IndexOf('.');
            if (index >= 0)
            {
                return work.NameKey.Substring(0, index);
            }

            return work.NameKey;
        }

        /// <summary>Add flow sheet variable strategy.</summary>
        private MessageType ParseAddFlowsheetVariableData(out IBaseSimulationData result)
        {
            // Only a first new item of type "Variable" or "Parameter" yields
            // AddFlowsheetVariableOrParameter. Any other type returns Unknown with a null result.
            result = null;
            var messageType = MessageType.Unknown;
            if (this.work.NewItems[0].ItemType == "Variable" || this.work.NewItems[0].ItemType == "Parameter")
            {
                var simulationName = this.ExtractSimulationNameFromWorkItem();
                messageType = MessageType.AddFlowsheetVariableOrParameter;
                if (this.work.NewItems.Length > 1)
                {
                    // The second new item is parsed as a variable reference. Its data then goes
                    // into the AddFlowsheetVariableData built below, which replaces result. With a
                    // reference present, VarType is taken from the first entry of the first item's
                    // Strings rather than from a named key.
                    ParseAddingVariableReferenceMessage(this.work.NewItems[1], out result);
                    var addVariableReferenceData = (AddVariableReferenceData)result;
                    
                    // the name will be updated later by the VariableReference creation.
                    var styleColorLabelAttribute = new ChangeGraphicalAttributeData
                    {
                        PropertyType = "StyleColorLabel"
                    };
                    // "@Temp" and the empty strings set the label's initial properties;
                    // AddFlowsheetVariableOrParameterWithReference later overwrites "Name" with
                    // the name of the added item.
                    styleColorLabelAttribute.StringProperties.Add("Name", "@Temp");
                    styleColorLabelAttribute.StringProperties.Add("VarRefDisplayUnit", "");
                    styleColorLabelAttribute.StringProperties.Add("VarRefUnit", "");
                    styleColorLabelAttribute.StringProperties.Add("IsUserOverrides", "");
                    var layoutChangeGraphicalAttributeData =
                        new LayoutChangeGraphicalAttributeData(simulationName);
                    layoutChangeGraphicalAttributeData.LayoutChangeGraphicalData.Add(styleColorLabelAttribute);
                    result = new AddFlowsheetVariableData
                                 {
                                     SimulationName = simulationName,
                                     VarType = this.work.NewItems[0].Strings.First().Value,
                                     VariableReferenceData = addVariableReferenceData,
                                     VariableReferenceNameChangeData =
                                         layoutChangeGraphicalAttributeData
                                 };
                }
                else
                {
                    // Without a reference, VarType comes from the "VarType" key for a variable and
                    // from "ServerParameterType" for a parameter.
                    result = new AddFlowsheetVariableData
                                 {
                                     SimulationName = simulationName,
                                     VarType =
                                         this.work.NewItems[0].ItemType == "Variable"
                                             ? this.work.NewItems[0].Strings["VarType"]
                                             : this.work.NewItems[0].Strings["ServerParameterType"]
                                 };
                }
            }

            return messageType;
        }

        /// <summary>
        /// Dispatches on how many new items the work holds: more than one means a variable
        /// reference follows the variable or parameter.
        /// </summary>
        [MustUseReturnValue]
        private Task<Saved> AddFlowsheetVariableOrParameter(AddFlowsheetVariableData addFlowsheetVariableData)
        {
            var saved = Task.FromResult(Saved.NoFile);

            if (this.work.NewItems.Length > 1)
            {
                saved = this.AddFlowsheetVariableOrParameterWithReference(addFlowsheetVariableData);
            }
            else
            {
                saved = this.AddFlowsheetVariableOrParameterWithoutReference(addFlowsheetVariableData);
            }

            return saved;
        }

        [MustUseReturnValue]
        private Task<Saved> AddFlowsheetVariableOrParameterWithReference(
            AddFlowsheetVariableData addFlowsheetVariableData)
        {
            var saved = Task.FromResult(Saved.NoFile);

            // Nothing is added unless the named simulation is open. The work is rewritten in
            // stages: first only the variable is added, then the saved reference item is restored
            // and added, and finally the work is turned into a dirty item for the graphical
            // change. Each stage's task is chained onto the result.
            if (this.simulationManager.FindSimulation(addFlowsheetVariableData.SimulationName) != null)
            {
                // Save the reference information and set the work for adding the variable/parameter.
                var workForReference = new[] { new ItemMsg(this.work.NewItems[1]) };
                this.work.NewItems = new[] { this.work.NewItems[0] };

                saved = this.AddFlowsheetVariableOrParameterWithoutReference(addFlowsheetVariableData);

                // Read after the add, so the label's "Name" holds whatever name the first new item
                // carries at that point, replacing "@Temp".
                var tempName = this.work.NewItems[0].Name;
                var layoutChangeGraphicalAttributeData = addFlowsheetVariableData.VariableReferenceNameChangeData;
                layoutChangeGraphicalAttributeData.LayoutChangeGraphicalData[0].StringProperties["Name"] = tempName;

                this.work.NewItems = workForReference;
                var autoVariableReferenceData = addFlowsheetVariableData.VariableReferenceData;
                
                // IF: Do not fail, try for the most complete solution -- in this case resuling in an error message.
                saved = saved.With(this.AddVariableReference(autoVariableReferenceData));
                
                // Change the graphic attribute. Change graphical attribute data has the InstanceName the same as the
                // work.NewItems[0]. update them with the new name.
                layoutChangeGraphicalAttributeData.LayoutChangeGraphicalData[0].InstanceName =
                    this.work.NewItems[0].Name;

                // Change the message to a dirty item.
                this.work.DirtyItems = new[] { new ItemMsg(this.work.NewItems[0]) };
                this.work.NewItems = null;
                this.work.DirtyItems[0].Strings["Name"] = tempName; // Reset the original name

                // Move the grapic attribute on the server.
                return saved.With(this.ChangeVariableReferenceGraphicalAttribute(layoutChangeGraphicalAttributeData));
            }

            return saved;
        }
    }
}
