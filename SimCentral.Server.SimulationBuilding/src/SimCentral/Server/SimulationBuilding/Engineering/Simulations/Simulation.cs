/*
 * Handles snapshot renaming and lookup for a simulation, applies unit-of-work messages (new,
 * removed and dirty items) to its children, decides whether the simulation counts as modified, and
 * pushes display units from the current slate onto variables, parameters and variable references.
 * Dirty items are found through PrimaryKeyDictionary, loaded from their messages, optionally
 * renamed, given a new revision, and any snapshot work is chained into one Task<Saved>. A snapshot
 * rename is validated first, then the old snapshot is deleted and a new one is built from it, with
 * history remapped and scenarios reparsed. For unit updates, GetCurrentSlate picks either the
 * repository slate or the simulation slate, and GetDisplayUnits looks up the unit for each
 * variable or parameter type in that slate.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    #region Using directives
    using System;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using System.Threading.Tasks;
    using global::SimCentral.Server.HistorianProvider.Interfaces;
    using global::SimCentral.Server.LibraryManagement.Engineering;
    using global::SimCentral.Server.LibraryManagement.Interfaces;
    using global::SimCentral.Server.LibraryManagement.Shared.Uom;
    using global::SimCentral.Server.Repository.Interfaces;
    using global::SimCentral.Server.Shared;
    using global::SimCentral.Server.SimulationBuilding.Interfaces;
    using global::SimCentral.Server.Solver.Interfaces;
    using Graphical;
    using Ixvoto.Math;
    using Ixvoto.RuleEngine;
    using Ixvoto.RuleEngine.Rules;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Saving;
    using JetBrains.Annotations;
    using Models;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Newtonsoft.Json;
    using Parameters;
    using Snapshots;
    using SolutionEngine;
    using Visitors;
    #endregion
    public partial class Simulation : SimObject, ISimulationProperties, ISystemModeParameter, ISimulation, ISimulationInternal, ISimulationSlate, ISimulationScenario
    {
        #region Methods
        #region ISimulationRead Members
        /// <summary>
        /// Renames the Snapshot of this Simulation that goes with the given old name.
        /// </summary>
        /// <param name="oldName">The current name.</param>
        /// <param name="newName">The new name.</param>
        /// <exception cref="RulesValidationException">Validation fails on the name</exception>
        Snapshot RenameSnapshot(string oldName, string newName)
        {
            // Super validation
            this.RenameSnapshotValidation(oldName, newName);

            // The old snapshot is removed first and then handed to the new Snapshot constructor,
            // so the new one is built from it under newName; history keyed by the old ObjectId is
            // then remapped to the new snapshot's ObjectId.
            Snapshot oldSnap = this.DeleteSnapshots(oldName, false, false);
            Snapshot newSnap = new Snapshot(this, newName, oldSnap);
            this.Snapshots.Add(newSnap);
            this.SimulationDynamic.RemapHistory(oldSnap.ObjectId, newSnap.ObjectId);

            // Moves the remembered last saved or reverted snapshot name from the old name to the
            // new one, so it keeps pointing at the renamed snapshot.
            this.SetLastSavedOrRevertedModeSpecificSnapshotName(oldName, newName);

            // The Name of this snapshot has changed but the variable references has not
            this.ParseScenarios(false);
            // The caller (Rename, used for dirty items) replaces its child with this returned
            // object, so the revision bump and later snapshot updates apply to the new instance.
            return newSnap;
        }

        /// <summary>
        /// Throws when either name is null or blank. If no snapshot matches oldName, null is passed
        /// on, and ValidateNameRule then does no checks because null is not a Snapshot.
        /// </summary>
        private void RenameSnapshotValidation(string oldName, string newName)
        {
            if (string.IsNullOrWhiteSpace(oldName) || string.IsNullOrWhiteSpace(newName))
            {
                throw new RulesValidationException("Snapshot cannot be empty");
            }

            // GDWEB-625 check for the old existence first
            Snapshot oldLocationSnapshot = this.FindSnapshot(oldName);
            this.ValidateAutoSnapNameRules(newName, oldLocationSnapshot);
            this.ValidateNameRule(newName, oldLocationSnapshot);
        }

        /// <summary>
        /// Checks run only when oldChild is a Snapshot. The renamed flag compares names
        /// case-insensitively, so a case-only rename such as "Base" to "BASE" passes the duplicate
        /// check even though SnapshotExists finds the snapshot itself.
        /// </summary>
        private void ValidateNameRule(string newName, ISimObject oldChild)
        {
            if (oldChild is Snapshot)
            {
                bool renamed = newName.Equals(oldChild.Name, StringComparison.OrdinalIgnoreCase);
                if (this.SnapshotExists(newName) && !renamed)
                {
                    throw new RulesValidationException("'{0}' is already a snapshot in this simulation".FormatWith(newName));
                }

                // After the uniqueness check, the name must also pass the collection naming rule
                // from the manager's NamingRuleFactory.
                RuleValidator.ValidateNameRule(this.SimManager.NamingRuleFactory.SimulationChildCollectionNamingRule(), newName);
            }
        }
        /// <summary>
        /// Any non-blank text from the rule's validation result counts as errors and is thrown as a
        /// RulesValidationException; blank text means the name passed.
        /// </summary>
        private static void ValidateNameRule(TextRule rule, string input)
        {
            var errors = rule.Validate(input).ToString();
            if (!string.IsNullOrWhiteSpace(errors))
            {
                throw new RulesValidationException(errors);
            }
        }

        /// <summary>
        /// Matches case-insensitively and returns the first match, or null when no snapshot has
        /// that name.
        /// </summary>
        public Snapshot FindSnapshot(string name)
        {
            return this.Snapshots.FirstOrDefault(item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Returns true only when a snapshot was found. The out value is null otherwise.
        /// </summary>
        public bool TryFindSnapshot(string name, out ISnapshot snapshot)
        {
            snapshot = this.FindSnapshot(name);
            return snapshot != null;
        }

        /// <summary>
        /// Uses the same case-insensitive comparison as FindSnapshot, so "base" and "Base" count as
        /// the same snapshot.
        /// </summary>
        bool SnapshotExists(string name)
        {
            return this.Snapshots.Any(item => item.Name.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion
        #region Additional Test Helpers

        /// <summary>
        /// The slate owner comes from the message's "SetSlateOwner" string. Both the owner and
        /// stringSlate must be non-empty, otherwise nothing changes. When both are set, updateCount
        /// is returned one higher, for example 3 becomes 4, so the caller can count applied
        /// changes.
        /// </summary>
        public int UpdateSlate(ItemMsg message, int updateCount, string stringSlate)
        {
            var slateOwner = message.Strings["SetSlateOwner"];
            if (!string.IsNullOrEmpty(stringSlate) && !string.IsNullOrEmpty(slateOwner))
            {
                string currentSlateName = stringSlate;
                this.CurrentSlateOwnerName = slateOwner;
                this.CurrentSlateName = currentSlateName;
                updateCount++;
            }

            return updateCount;
        }

        /// <summary>
        /// A null list means all variable references of the main flowsheet. No unit is set here:
        /// each reference only gets its Revision increased.
        /// </summary>
        internal void UpdateVariableRefsDisplayUnit(IList<VariableReference> variableRefs)
        {
            if (variableRefs == null)
            {
                variableRefs = this.MainFlowsheet.VariableReferences;
            }

            GetSlateValueForVarRef(variableRefs);
        }

        private static void GetSlateValueForVarRef(IEnumerable<VariableReference> variableRefs)
        {
            foreach (VariableReference eachVarRef in variableRefs)
            {
                eachVarRef.Revision++;
            }
        }

        /// <summary>
        /// Each variable reference in the main flowsheet is matched by its short name against the
        /// unit-tracking variables of variableType. Every match gets the new unit.
        /// </summary>
        public void UpdateVariableRefsDisplayUnit(string variableType, string unit, WorkInProgress updates = null)
        {
            List<IVariableInstance> variables = this.GetUomTrackingVariablesOfType(variableType).ToList();

            // Check each variable reference on this model  
            foreach (VariableReference variableRef in this.GetVariableReferences())
            {
                string longName = GetLongName(variableRef);
                // The short name is the long name with everything up to and including the first
                // '.' removed. For example, "Pump1.Flow" gives "Flow" and "A.B.C" gives "B.C".
                // With no dot, IndexOf gives -1, plus 1 is 0, so the name is unchanged.
                string shortName = GetShortName(longName);

                UpdateDisplayUnit(unit, updates, variables, variableRef, shortName);
            }
        }

        private IList<VariableReference> GetVariableReferences()
        {
            return this.MainFlowsheet.VariableReferences;
        }

        private static string GetLongName(VariableReference varRef)
        {
            return varRef.GetSValue("Name");
        }

        private static string GetShortName(string longName)
        {
            return longName.Remove(0, longName.IndexOf('.') + 1);
        }

        private static void UpdateDisplayUnit(string unit, WorkInProgress updates, IEnumerable<IVariableInstance> variables, VariableReference varRef, string shortName)
        {
            foreach (IVariableInstance variable in variables)
            {
                // The match is case-insensitive on PrimaryKey.Name. If several variables share
                // that name, the reference is updated and its revision is bumped once per match.
                if (shortName.Equals(variable.PrimaryKey.Name, StringComparison.OrdinalIgnoreCase))
                {
                    varRef.VarRefDisplayUnit = unit;
                    // updates is optional. When it is null, no dirty tracking happens but the unit
                    // and revision still change.
                    updates?.AddDirtyItem(varRef);
                    varRef.Revision++;
                }
            }
        }

        #region ISimulationInternal members
        /// <summary>
        /// Only removed items of type "Snapshot" are handled. The lookup uses exact, case-sensitive
        /// name equality, unlike FindSnapshot. When no snapshot matches, RemoveSnapshot throws
        /// KeyNotFoundException.
        /// </summary>
        public void UpdateFromUnitOfWorkRemovedItems(UnitOfWorkMsg work)
        {
            foreach (var itemMsg in work.RemovedItems)
            {
                if (itemMsg.ItemType == "Snapshot")
                {
                    var snap = this.Snapshots.FirstOrDefault(item => item.Name == itemMsg.Name);
                    this.RemoveSnapshot(itemMsg, snap, true);
                }
            }
        }

        private void RemoveSnapshot(ItemMsg itemMsg, Snapshot snap, bool validateScenarios = false)
        {
            if (snap == null)
            {
                throw new KeyNotFoundException("Simulation ({0}) doesn't have an existing snapshot".FormatWith(this.Name));
            }

            // The snapshot's version is checked against the message's revision before any
            // references are removed.
            snap.CheckVersionNumbers(itemMsg.ObjectRevision);
            // deleteTempFile keeps its default of true here, so history is removed and PreDelete
            // runs. Scenarios are reparsed when the caller passes true, as
            // UpdateFromUnitOfWorkRemovedItems does.
            this.RemoveSnapshotReferences(snap, validateScenarios: validateScenarios);

            // Clears the remembered last saved or reverted snapshot name for the removed snapshot.
            this.SetLastSavedOrRevertedModeSpecificSnapshotName(snap.Name, string.Empty);
        }

        /// <summary>
        /// The snapshot leaves the collection and the key dictionary before scenarios are reparsed,
        /// so the reparse no longer sees it.
        /// </summary>
        private void RemoveSnapshotReferences(Snapshot snap, bool deleteTempFile = true, bool validateScenarios = false)
        {
            this.Snapshots.Remove(snap);
            this.PrimaryKeyDictionary.RemoveItem(snap);
            if (validateScenarios)
            {
                this.ParseScenarios(false);
            }

            if (deleteTempFile)
            {
                this.SimulationDynamic.RemoveHistory(snap.ObjectId);
                snap.PreDelete();
            }
        }

        /// <summary>
        /// Only items of type "Snapshot" are created. The returned messages describe the created
        /// objects.
        /// </summary>
        public void UpdateFromUnitOfWorkNewItems(UnitOfWorkMsg work)
        {
            List<ItemMsg> returnItems = new List<ItemMsg>();

            foreach (var itemMsg in work.NewItems)
            {
                if (itemMsg.ItemType == "Snapshot")
                {
                    ISimObject snap = this.CreateSnapshot(itemMsg);
                    returnItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(snap));

                    //Keep track of whenever a snapshot is created, since it will then be loaded into the GD
                    this.LastSavedOrRevertedSnapshotName = snap.Name;
                }
            }

            // NewItems is replaced by the generated messages, so non-snapshot new items are no
            // longer in work.NewItems afterwards.
            work.NewItems = returnItems.ToArray();
        }


        [MustUseReturnValue]
        public Task<Saved> UpdateFromUnitOfWorkDirtyItems(UnitOfWorkMsg work)
        {
            // Starts from a completed task. Each snapshot's save task is chained on with With, and
            // the combined task is returned.
            Task<Saved> doneEnough = Task.FromResult(Saved.Done);

            // counter goes up for every dirty item, including unmatched ones, so it stays equal to
            // the item's index in work.DirtyItems. UpdateSnapshot writes back to that index.
            int counter = 0;
            PrimaryKey namespaceKey = new PrimaryKey(work.Namespace, work.NameKey);

            foreach (ItemMsg itemMsg in work.DirtyItems)
            {
                var pk = new PrimaryKey(namespaceKey, itemMsg.Name);
                // The child is looked up by namespace, name key and item name. Items with no
                // matching child are skipped without error.
                this.PrimaryKeyDictionary.TryGetValueFromName(pk, out ISimObject child);
                if (child != null)
                {
                    LoadFromItemMsgVisitor.LoadFrom(-1, child, itemMsg);
                    if (itemMsg.Strings != null)
                    {
                        this.UpdatePreferences(itemMsg);
                        // Preferences and renames are applied only when the message has Strings.
                        // child is reassigned because a rename can return a different object.
                        child = this.Rename(itemMsg, child);
                    }

                    child.Revision++;
                    // The new revision is written back into the message so the sender receives it.
                    itemMsg.ObjectRevision = child.Revision;

                    doneEnough = doneEnough.With(UpdateSnapshot(work, child, counter, itemMsg));
                }

                counter++;
            }

            return doneEnough;
        }

        [MustUseReturnValue]
        private static Task<Saved> UpdateSnapshot(UnitOfWorkMsg work, ISimObject child, int index, ItemMsg itemMsg)
        {
            Task<Saved> saved = Task.FromResult(Saved.Done);
            var snapshot = child as Snapshot;
            if (snapshot != null)
            {
                // The snapshot takes the message by ref and may replace it, so the result is
                // stored back into the same slot of work.DirtyItems.
                saved = saved.With(snapshot.UpdateFromUnitOfWorkDirtyItems(ref itemMsg));
                work.DirtyItems[index] = itemMsg;
            }

            return saved;
        }

        /// <summary>
        /// Each of the four canvas preferences is optional and applied only when its key is
        /// present. bool.Parse throws FormatException for any value other than "true" or "false",
        /// in any letter case.
        /// </summary>
        private void UpdatePreferences(ItemMsg itemMsg)
        {
            var mainCanvas = (IFlowsheet)this.MainFlowsheet;
            if (itemMsg.Strings.TryGetValue("GD:ParentCanvas:ShowConnectorLabel", out string showConnectorLabelPreference))
            {
                mainCanvas.ShowConnectorLabel = bool.Parse(showConnectorLabelPreference);
            }

            if (itemMsg.Strings.TryGetValue("GD:ParentCanvas:ShowModelLabel", out string showModelLabelPreference))
            {
                mainCanvas.ShowModelLabel = bool.Parse(showModelLabelPreference);
            }

            if (itemMsg.Strings.TryGetValue("GD:ParentCanvas:IsLabelPositionLocked", out string lockLabelPreference))
            {
                mainCanvas.IsLabelPositionLocked = bool.Parse(lockLabelPreference);
            }

            if (itemMsg.Strings.TryGetValue("GD:ParentCanvas:AvoidObstacles", out string avoidObstaclePreference))
            {
                mainCanvas.AvoidObstacles = bool.Parse(avoidObstaclePreference);
            }
        }

        private ISimObject Rename(ItemMsg itemMsg, ISimObject child)
        {
            // "Rename" takes precedence over "Name". If neither key exists, the child is returned
            // unchanged.
            if (itemMsg.Strings.TryGetValue("Rename", out string newName)
                || itemMsg.Strings.TryGetValue("Name", out newName))
            {
                // Snapshot renames skip CheckValidName and rely on RenameSnapshot's own validation
                // instead.
                if (child is Snapshot && itemMsg.ItemType == "Snapshot")
                {
                    return this.RenameSnapshot(child.Name, newName);
                }
                else if (this.CheckValidName(newName, child))
                {
                    var model = child as ModelBase;
                    // A valid name leads to a rename only for a ModelBase child with item type
                    // "Model". RenameFlowsheet's result becomes the child, and ModelType is copied
                    // from the model as it was before the rename.
                    if (model != null && itemMsg.ItemType == "Model")
                    {
                        child = this.RenameFlowsheet(newName);
                        itemMsg.ModelType = model.ModelType;
                    }
                }
                else
                {
                    // An invalid name is recorded as an error message on the simulation before the
                    // exception is thrown.
                    var error = "The {0} name is invalid, sent {1} in simulation {2}".FormatWith(itemMsg.ItemType, newName, this.Name);
                    this.AddErrorMessage(error);
                    throw new ArgumentException(error);
                }
            }

            return child;
        }

        /// <summary>
        /// Returns false for a blank name, for the main flowsheet's current name (case-sensitive),
        /// or for an existing library key. ModelBase.ValidateNameRule may also throw for the name.
        /// </summary>
        private bool CheckValidName(string newName, ISimObject child)
        {
            if (string.IsNullOrWhiteSpace(newName))
            {
                return false;
            }

            // ReSharper disable once PossibleNullReferenceException
            if (this.MainFlowsheet.Name == newName)
            {
                return false;
            }

            ModelBase.ValidateNameRule(newName, child);

            return !this.libraries.ContainsKey(newName);
        }

        /// <summary>
        /// A null work leaves IsModified unchanged. Otherwise the flag is worked out in stages, and
        /// later stages override earlier ones.
        /// </summary>
        public void SetSimulationModifiedDate(UnitOfWorkMsg work)
        {
            if (work != null)
            {
                bool isSimModified = false;

                bool isDirty = CheckDirty(work);

                // Any non-null NewItems or RemovedItems array, or dirty changes, marks the
                // simulation modified as a starting point.
                if ((work.NewItems != null || work.RemovedItems != null) || isDirty)
                {
                    isSimModified = true;
                }

                if (work.RemovedItems != null && work.Namespace == NamespaceKey.NamespacePrefix.Lib)
                {
                    // For library-namespace removals this overrides the earlier result: the
                    // simulation is modified only if no removed item is a Model.
                    isSimModified = work.RemovedItems.All(item => item.ItemType != "Model");
                }

                // Model work is decided by the model-specific check. Library work in the library
                // namespace is always reported as not modified.
                if (work.ItemType == "Model")
                {
                    isSimModified = this.SetSimulationModifiedDateForModel(work, isSimModified);
                }
                else if (work.ItemType == "Library" && work.Namespace == NamespaceKey.NamespacePrefix.Lib)
                {
                    isSimModified = false;
                }

                this.IsModified = isSimModified;
            }
        }

        /// <summary>
        /// Dirty means DirtyItems exists and no item carries a "Validation" string. For example,
        /// two dirty items where one has "Validation" give false. In the library namespace, a Model
        /// item with a "Rename" string also makes the result false.
        /// </summary>
        private static bool CheckDirty(UnitOfWorkMsg work)
        {
            bool isDirty = false;
            if (work.DirtyItems != null)
            {
                isDirty = !work.DirtyItems.Any(item => item.Strings != null && item.Strings.ContainsKey("Validation"));
                if (work.Namespace == NamespaceKey.NamespacePrefix.Lib)
                {
                    isDirty = isDirty &&
                              !work.DirtyItems.Any(
                                  item =>
                                      item.Strings != null && item.Strings.ContainsKey("Rename") &&
                                      item.ItemType == "Model");
                }
            }

            return isDirty;
        }

        /// <summary>
        /// If the model is found: new items mean modified; a DefaultValue change counts only if the
        /// variable is UsingValue; a Fixed change counts only if the variable is not
        /// IsSpecifiedOverridden; otherwise the incoming value is kept. A missing model whose key
        /// is still in the dictionary is treated as a delete and counts as modified; anything else
        /// is not modified.
        /// </summary>
        private bool SetSimulationModifiedDateForModel(UnitOfWorkMsg work, bool isSimModified)
        {
            PrimaryKey key = new PrimaryKey(work.Namespace, work.NameKey);
            ModelBase model = this.GetModelInstance(key);
            if (model != null)
            {
                if (work.NewItems != null)
                {
                    isSimModified = true;
                }
                else if (work.DirtyItems != null)
                {
                    // The value change is checked before the fixed change, so when both are
                    // present only the DefaultValue item decides.
                    ItemMsg valueMsg = GetValueToBeUpdated(work);
                    ItemMsg fixedMsg = GetFixedToBeUpdated(work);

                    if (valueMsg != null)
                    {
                        isSimModified = model.TryGetSimObjectRecursive<IVariableInstance>(model.VariableDictionary,
                                            valueMsg.Name, out IVariableInstance variableInstance) && variableInstance.UsingValue;
                    }
                    else if (fixedMsg != null)
                    {
                        isSimModified = model.TryGetSimObjectRecursive<IVariableInstance>(model.VariableDictionary,
                                            fixedMsg.Name, out IVariableInstance variableInstance) &&
                                        !variableInstance.IsSpecifiedOverridden;
                    }
                }
            }
            else if (this.PrimaryKeyDictionary.ContainsName(key)) //delete
            {
                isSimModified = true;
            }
            else
            {
                isSimModified = false;
            }

            return isSimModified;
        }

        /// <summary>
        /// Only the main flowsheet's immediate submodels are searched, matched on
        /// ModelTypePrimaryKey. Nested models are not found.
        /// </summary>
        private ModelBase GetModelInstance(PrimaryKey key)
        {
            return this.MainFlowsheet.ImmediateSubmodels.FirstOrDefault(e=>key.Equals(e.ModelTypePrimaryKey));
        }

        private static ItemMsg GetFixedToBeUpdated(UnitOfWorkMsg work)
        {
            return work.DirtyItems.FirstOrDefault(item => item.Bools != null && item.Bools.ContainsKey("Fixed"));
        }

        private static ItemMsg GetValueToBeUpdated(UnitOfWorkMsg work)
        {
            return work.DirtyItems.FirstOrDefault(item => item.Doubles != null && item.Doubles.ContainsKey("DefaultValue"));
        }
        #endregion

        /// <summary>
        /// Updates the variables display unit.
        /// </summary>
        /// <param name="variables">The variables.</param>
        public void UpdateVariablesDisplayUnit(IList<IVariableInstance> variables)
        {
            var repositorySlate = this.GetCurrentSlate(out Slate simSlate);
            // When neither slate is available, the current slate name falls back to DefaultSlate.
            // GetDisplayUnits then returns each variable's internal unit unchanged.
            if (repositorySlate == null && simSlate == null)
            {
                this.currentSlateName = DefaultSlate;
            }

            if (variables == null)
            {
                variables = this.MainFlowsheet.VariablesRecursive;
            }

            // Display units are set first, only for variables without a user-set unit. Default
            // units are then refreshed for every variable in the main flowsheet, whatever list was
            // passed in.
            SetVariable(variables, repositorySlate, simSlate);
            this.UpdateVariableDefaultUnitFromSlate(simSlate, repositorySlate);
        }

        private static void SetVariable(IList<IVariableInstance> variables, UomSlate repositorySlate, Slate simSlate)
        {
            // Only variables whose unit was not set by the user get a new display unit and
            // revision.
            foreach (var variable in GetUomVar(variables))
            {
                string displayUnits = GetDisplayUnits(repositorySlate, simSlate, variable.VarType, variable.InternalUnit);

                variable.DisplayUnits = displayUnits;
                variable.UpdateRevision();
            }
        }

        /// <summary>
        /// Gets the variables whose units are not set by the user.
        /// </summary>
        private static IEnumerable<IVariableInstance> GetUomVar(IList<IVariableInstance> variables)
        {
            // Variables with a user-chosen unit keep their display unit.
            return variables.Where(v=>!v.IsUomSetByUser);
        }

        private void UpdateVariableDefaultUnitFromSlate(Slate simSlate, UomSlate repositorySlate)
        {
            // The passed list is not used here: all recursive variables of the main flowsheet get
            // their default unit refreshed, and only changed ones get a new revision.
            var variables = this.MainFlowsheet.VariablesRecursive;
            foreach (var variable in variables)
            {
                string displayUnits = GetDisplayUnits(repositorySlate, simSlate, variable.VarType, variable.InternalUnit);

                if (variable.DefaultUnit != displayUnits)
                {
                    variable.DefaultUnit = displayUnits;
                    variable.UpdateRevision();
                }
            }
        }

        /// <summary>
        /// The repository slate is used when the owner is DefaultUomSlate. Otherwise the
        /// simulation's current slate is used, and the other out value stays null.
        /// </summary>
        private UomSlate GetCurrentSlate(out Slate simSlate)
        {
            UomSlate repositorySlate = null;
            simSlate = null;
            if (this.CurrentSlateOwnerName == DefaultUomSlate)
            {
                repositorySlate = this.GetUomSlate;
            }
            else
            {
                simSlate = this.CurrentSlate;
            }

            return repositorySlate;
        }

        /// <summary>
        /// Updates the parameters display unit.
        /// </summary>
        /// <param name="parameters">The parameters.</param>
        public void UpdateParametersDisplayUnit(IList<IParameterInstance> parameters)
        {
            // Unlike the variable version, no fallback to DefaultSlate happens here when both
            // slates are null.
            var repositorySlate = this.GetCurrentSlate(out Slate simSlate);

            if (parameters == null)
            {
                parameters = this.MainFlowsheet.ParametersRecursive;
            }

            // runtime attributes
            UpdateParameterDefaultAttribute(parameters, simSlate, repositorySlate);

            // design attributes
            this.UpdateParameterDefaultUnitFromSlate(simSlate, repositorySlate);
        }

        /// <summary>
        /// Runtime units are rewritten only for parameters that pass GetFilteredParameters, and
        /// each of those gets a new revision even when the unit is unchanged.
        /// </summary>
        private static void UpdateParameterDefaultAttribute(IEnumerable<IParameterInstance> parameters, Slate simSlate, UomSlate repositorySlate)
        {
            var filteredParameters = GetFilteredParameters(parameters);
            foreach (var parameter in filteredParameters)
            {
                UpdateParameterUom(simSlate, repositorySlate, parameter);
            }
        }

        private static IEnumerable<IParameterInstance> GetFilteredParameters(IEnumerable<IParameterInstance> parameters)
        {
            // Parameters are skipped when their UnitsOfMeasure uses an explicit value or when the
            // user set their unit.
            return parameters.Where(param=>!param.UnitsOfMeasure.UseTheValue && !param.IsUomSetByUser);
        }

        private static void UpdateParameterUom(Slate simSlate, UomSlate repositorySlate, IParameterInstance parameter)
        {
            string displayUnits = GetDisplayUnits(repositorySlate, simSlate, parameter.ParameterType, parameter.InternalUnit);

            parameter.UnitsOfMeasure.TheDefault = displayUnits;
            parameter.Revision++;
        }

        /// <summary>
        /// Runs over all recursive parameters of the main flowsheet, not only the passed ones.
        /// Revision rises only when DefaultUnit actually changes.
        /// </summary>
        private void UpdateParameterDefaultUnitFromSlate(Slate simSlate, UomSlate repositorySlate)
        {
            var parameters = this.MainFlowsheet.ParametersRecursive;
            foreach (var parameter in parameters)
            {
                string displayUnits = GetDisplayUnits(repositorySlate, simSlate, parameter.ParameterType, parameter.InternalUnit);

                if (parameter.DefaultUnit != displayUnits)
                {
                    parameter.DefaultUnit = displayUnits;
                    parameter.Revision++;
                }
            }
        }

        /// <summary>
        /// The simulation slate is applied first and the repository slate second, so the repository
        /// slate wins when both are set. With no slate, the internal unit is returned as given; for
        /// example, internal unit "K" with both slates null gives "K".
        /// </summary>
        private static string GetDisplayUnits(UomSlate repositorySlate, Slate simSlate, string variableType, string variableInternalUnit)
        {
            if (simSlate != null)
            {
                variableInternalUnit = simSlate.VariableTypes.FirstOrDefault(var => var.Key == variableType).Value;
            }

            if (repositorySlate != null)
            {
                variableInternalUnit = repositorySlate.VariableTypes.FirstOrDefault(var => var.Key == variableType).Value;
            }

            return variableInternalUnit;
        }

        /// <summary>
        /// Sets both DisplayUnits and DefaultUnit to the given unit for every unit-tracking
        /// variable of the type, with no check of IsUomSetByUser.
        /// </summary>
        public void UpdateVariablesDisplayUnit(string variableType, string unit)
        {
            foreach (var variable in this.GetUomTrackingVariablesOfType(variableType))
            {
                variable.DisplayUnits = variable.DefaultUnit = unit;
                variable.UpdateRevision();
            }
        }
        #endregion
        #endregion
    }
}
