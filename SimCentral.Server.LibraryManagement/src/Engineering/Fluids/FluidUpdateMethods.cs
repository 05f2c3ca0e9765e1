/*
 * Applies a client unit of work (removed, new and dirty item messages) to a fluid type model. It
 * also rewrites the message lists with server-generated item messages that go back to the client.
 * UpdateFromUnitOfWork handles removals, then new items, then dirty items. Each helper reads and
 * may overwrite the lists on the same UnitOfWorkMsg, so a later step can see what an earlier one
 * wrote. Dirty items are routed by item type and by keys in the first dirty item's Ints, Strings,
 * Doubles and Bools. The routes cover components, blends, assay processing, binary interaction
 * parameter overrides, temperature-dependent overrides and constant-property overrides. After each
 * list is applied, the fluid's reference propagation is triggered with a reason that matches the
 * change.
 */
namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    using Interfaces;
    using JetBrains.Annotations;
    using NextGenServices.Contract.ISimSessionService;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Thermo.External.Interfaces;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.ThermoData;
    using Ixvoto.Utilities.Utilities;
    using Newtonsoft.Json;
    using Utilities;

    /// <summary>
    /// Provides interface methods update the objects from the client
    /// </summary>
    public static class FluidUpdateMethods
    {
        /// <summary>
        /// Entry point. A null fluid does nothing. Each non-null list raises fluid.Revision by one,
        /// so a unit carrying all three lists raises it by three. The order matters: the removal
        /// step can write work.DirtyItems (blend sequence messages or a temperature-property
        /// refresh), and the dirty block below then processes those messages. Assay processing
        /// inside the dirty block overwrites NewItems and RemovedItems after both were handled
        /// above, so those lists only go back to the client.
        /// </summary>
        public static void UpdateFromUnitOfWork(IFluidType fluid, UnitOfWorkMsg work)
        {
            if (fluid != null)
            {
                if (work?.RemovedItems != null)
                {
                    fluid.Revision++;
                    fluid.StopIntegratingTopObject();
                    UpdateRemovedItems(fluid, work);
                    // Propagation after a removal runs only when a FluidComponent item was
                    // removed, and it touches flags only. Removing only blends triggers nothing
                    // here.
                    if (IsAnyItemMessageWithFluidComponent(work.RemovedItems))
                    {
                        fluid.UpdateReference(
                            SimulationReferenceSupport.PropagationReason.FluidComponentRemoved,
                            SimulationReferenceSupport.PropagationTarget.FlagsOnly,
                            fluid.ObjectId
                        );
                    }
                }

                if (work?.NewItems != null)
                {
                    fluid.Revision++;
                    UpdateNewItems(fluid, work);
                    // This tests work.NewItems after UpdateNewItems has replaced it, so it checks
                    // the server-generated messages rather than the client's originals.
                    if (IsAnyItemMessageWithFluidComponent(work.NewItems))
                    {
                        fluid.UpdateReference(
                            SimulationReferenceSupport.PropagationReason.FluidComponentAdded,
                            SimulationReferenceSupport.PropagationTarget.FlagsOnly,
                            fluid.ObjectId
                        );
                    }
                }

                if (work?.DirtyItems != null)
                {
                    fluid.Revision++;
                    UpdateDirtyItems(fluid, work);

                    // Propagation is decided from the first dirty item only, read after
                    // UpdateDirtyItems, which may have appended to or replaced the array. For a
                    // Blend item, propagation is skipped unless the item requested assay
                    // processing, so a plain blend edit does not propagate.
                    var skipPropagate = false;
                    if (String.Equals(work.DirtyItems[0].ItemType, "Blend", StringComparison.OrdinalIgnoreCase))
                    {
                        if (work.DirtyItems[0].Strings == null || !work.DirtyItems[0].Strings.ContainsKey("ProcessAssay"))
                        {
                            skipPropagate = true;
                        }
                    }
                    else if (work.DirtyItems[0].Bools != null)
                    {
                        // TryGetValue writes false when "Expand" is absent, so a missing key keeps
                        // propagation on. Expand = true suppresses it.
                        work.DirtyItems[0].Bools.TryGetValue("Expand", out skipPropagate);
                        // The "Reorder" flag is planted on the first dirty item by
                        // SendReorderMessage during UpdateDirtyItems whenever any dirty item
                        // carries a SequenceId. A reorder gets its own propagation reason and
                        // replaces the generic data-changed propagation.
                        if (work.DirtyItems[0].Bools.TryGetValue("Reorder", out var reorder) && reorder)
                        {
                            fluid.ComponentsHaveBeenReordered = true;
                            fluid.UpdateReference(
                                SimulationReferenceSupport.PropagationReason.FluidComponentReordered,
                                SimulationReferenceSupport.PropagationTarget.FlagsAndVars,
                                fluid.ObjectId
                            );
                            skipPropagate = true;
                        }
                    }

                    if (!skipPropagate)
                    {
                        fluid.UpdateReference(
                            SimulationReferenceSupport.PropagationReason.FluidComponentDataChanged,
                            SimulationReferenceSupport.PropagationTarget.FlagsAndVars,
                            fluid.ObjectId
                        );
                    }
                }
            }
        }

        /// <summary> If any messages have "FluidComponent" as their type. </summary>
        private static bool IsAnyItemMessageWithFluidComponent(ItemMsg[] itemMessages)
        {
            // The match ignores case, and an empty array yields false.
            return itemMessages.Any(b => b.ItemType.Equals("FluidComponent", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Apply changes to the model known as New Items.
        /// </summary>
        /// <param name="fluidType">The fluip typoe to be passed in.</param>
        /// <param name="work">The work to apply.</param>
        private static void UpdateNewItems(IFluidType fluidType, UnitOfWorkMsg work)
        {
            // typically new items would be new UserComponent or Assay items that we have to assign a
            // CasId and create to add to our model. Once created, we simply have to overwrite our
            // work with the complete item message with the CasId.
            var newItems = new List<ItemMsg>();

            // The switch matches ItemType case-sensitively. Item types other than "FluidComponent"
            // and "Blend" add nothing to newItems, so they are dropped when the array is replaced
            // below.
            foreach (var itemMsg in work.NewItems)
            {
                switch (itemMsg.ItemType)
                {
                    case "FluidComponent":
                        FluidComponentBaseUpdateMethods.AddNewFluidComponent(fluidType, newItems, itemMsg);
                        break;

                    case "Blend":
                        AddNewBlend(fluidType, newItems, itemMsg);
                        break;
                }
            }

            // Replaces the client's new-item messages with the complete server-built ones, which
            // carry the identities assigned during creation.
            work.NewItems = newItems.ToArray();
        }

        private static void AddNewBlend(IFluidType fluidType, List<ItemMsg> newItems, ItemMsg itemMsg)
        {
            // The blend takes the client's "Name" when Strings has one; otherwise it gets a unique
            // name generated from "Blend".
            if (itemMsg.Strings == null || !itemMsg.Strings.TryGetValue("Name", out var name))
            {
                name = fluidType.UniqueName("Blend");
            }

            var blend = fluidType.AddBlend(name);
            // The created blend's id, name and revision are copied onto the incoming message
            // before its other fields are loaded into the blend, so the message and the blend
            // agree on identity.
            itemMsg.ObjectId = blend.ObjectId;
            itemMsg.Name = blend.Name;
            itemMsg.ObjectRevision = blend.Revision;
            LoadFromItemMsgVisitor.LoadFrom(blend, itemMsg);
            // A blend assay is added after loading, and the reply message is generated from the
            // blend afterwards, so it includes that assay.
            blend.AddBlendAssay();
            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(blend));
        }

        /// <summary>
        /// This recalculates the sequenceId for remaining blends
        /// </summary>
        /// <param name="fluid">The Fluid type.</param>
        /// <param name="blend">blend object whose sequenceId will be shuffled among other blends</param>
        /// <param name="revisedBlends">List of blends whose sequence will be changed</param>
        private static void UpdateSequenceIdsForRemainingBlends(IFluidType fluid, IBlend blend, HashSet<IBlend> revisedBlends)
        {
            // Every blend above the removed one moves down one place. Example: blends at 1, 2, 3
            // and 4, removing 2, leaves 3→2 and 4→3. The removed blend's own SequenceId is left
            // alone. ToList fixes the selection before the loop changes the SequenceId values that
            // the filter reads.
            foreach (var blendObj in fluid.Blends
                .Where(b => b.SequenceId > blend.SequenceId)
                .OrderBy(item => item.SequenceId)
                .ToList())
            {
                blendObj.SequenceId -= 1;
                revisedBlends.Add(blendObj);
            }
        }

        /// <summary>
        /// This creates ItemMsg for the changed sequence Ids
        /// </summary>
        /// <param name="work">UnitOfWorkMsg</param>
        /// <param name="revisedBlends">list of blend whose sequenceIds have changes</param>
        private static void AddDirtyItemMessagesForRevisedBlends(UnitOfWorkMsg work, HashSet<IBlend> revisedBlends)
        {
            if (revisedBlends.Count > 0)
            {
                // Replaces any existing DirtyItems with one message per shifted blend, in the
                // HashSet's enumeration order.
                work.DirtyItems = new ItemMsg[revisedBlends.Count];
                for (var i = 0; i < revisedBlends.Count; i++)
                {
                    work.DirtyItems[i] = GenerateItemMsgVisitor.GenerateItemMsg(revisedBlends.ElementAt(i));
                }
            }
        }

        /// <summary>
        /// This method is used to update the client with respect to removed items.
        /// </summary>
        private static void UpdateRemovedItems(IFluidType fluidType, UnitOfWorkMsg work)
        {
            var removedBlends = false;
            var revisedBlends = new HashSet<IBlend>();
            foreach (var itemMsg in work.RemovedItems)
            {
                // Only items typed exactly "Blend" (case-sensitive) that resolve by name are
                // treated as blend removals.
                if (itemMsg.ItemType.Equals("Blend", StringComparison.Ordinal) &&
                    fluidType.TryGetSimObject(itemMsg.Name, out var removedSimObject))
                {
                    if (removedSimObject is IBlend blend)
                    {
                        // A blend shifted by an earlier removal in the same unit is dropped from
                        // the revised set, so no dirty message is sent for a deleted blend.
                        // Example: removing blends 2 then 3 first yields {3→2, 4→3}; removing the
                        // former 3 (now at 2) leaves {4}, which moves to 2.
                        revisedBlends.Remove(blend);
                        UpdateSequenceIdsForRemainingBlends(fluidType, blend, revisedBlends);
                        fluidType.RemoveBlend(blend);
                        removedBlends = true;
                    }
                }
            }

            // Component removal runs only when this unit removed no blend at all.
            if (removedBlends)
            {
                // creates ItemMsg for sending the sequenceId changes to the client
                AddDirtyItemMessagesForRevisedBlends(work, revisedBlends);
            }
            else
            {
                var removedFluidComponentNames = FluidComponentBaseUpdateMethods.UpdateRemovedComponents(fluidType, work);
                // Only the first removed component name drives the override cleanup below.
                var compName = removedFluidComponentNames.FirstOrDefault();
                // Both refreshes must run before the override data is removed below, because they
                // check whether ready overrides exist for this component.
                RefreshTempDepProprList(fluidType, work, "TemperatureDependentProperty", compName);
                RefreshTempDepProprList(fluidType, work, "ConstantProperty", compName);
                if (!string.IsNullOrEmpty(compName))
                {
                    // The component's entries are purged from every overridden and user-default
                    // property store, and the pair data that involves it is removed from the
                    // binary parameter overrides.
                    fluidType.OverriddenTempDepData.RemoveComponent(compName);
                    fluidType.OverriddenConstantData.RemoveComponent(compName);
                    fluidType.OverriddenBipData.RemovePairData(compName);
                    fluidType.UserComponentDefaultTempDepData.RemoveComponent(compName);
                    fluidType.UserComponentDefaultConstantData.RemoveComponent(compName);
                }
            }
        }

        internal static void RefreshTempDepProprList(IFluidType fluidType, UnitOfWorkMsg work, string group, string compName)
        {
            // The Ints value is 0 for the temperature-dependent group and 1 for any other group
            // name.
            var key = group.Equals("TemperatureDependentProperty", StringComparison.Ordinal) ? 0 : 1;
            var tempDepProprExists = group.Equals("TemperatureDependentProperty", StringComparison.Ordinal) ? fluidType.OverriddenTempDepData.GetOverriddenDataForComponent(compName).Any(b => b.IsReady)
                : fluidType.OverriddenConstantData.GetOverriddenDataForComponent(compName).Any(b => b.IsReady);
            // The refresh runs only when a component name is known and at least one ready override
            // exists for it in the chosen group.
            if (!string.IsNullOrEmpty(compName) && tempDepProprExists)
            {
                // DirtyItems is replaced with a single fluid-type message whose temporary Ints ask
                // for the group's property JSON. Ints is reset to null afterwards, which lets the
                // assertion pass when the second group is refreshed in the same removal.
                AssertUtilities.IsTrue(work.DirtyItems?[0].Ints == null, "work.DirtyItems == null");
                work.DirtyItems = new ItemMsg[1];
                work.DirtyItems[0] = GenerateItemMsgVisitor.CreateEmptyItemMsg(fluidType);
                work.DirtyItems[0].Ints = new Dictionary<string, int> { { group, key }, { "QueryTypeProperties", 0 } };
                FluidTypeManager.UpdateFluidTypeTempPropertyJSON(work, fluidType);
                work.DirtyItems[0].Ints = null;
            }
        }

        /// <summary>
        /// Extension lookup by handle. The id must be positive, and an unknown handle returns null.
        /// </summary>
        public static ISimObject GetSimObject([NotNull] this ISimObject model, long objectId)
        {
            AssertUtilities.IsTrue(objectId > 0);
            return model.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out var simObject) ? simObject : null;
        }

        /// <summary>
        /// Update the fluidType to apply work performed by the client.
        /// </summary>
        private static void UpdateDirtyItems(IFluidType fluidType, UnitOfWorkMsg work)
        {
            AssertUtilities.IsNotNull(work.DirtyItems, "work.DirtyItems != null");
            foreach (var itemMsg in work.DirtyItems)
            {
                // Any item other than a FluidType or Blend that resolves by name goes to the
                // component updater, and continue skips the checks below for it.
                if (itemMsg.ItemType != "FluidType" && itemMsg.ItemType != "Blend" && fluidType.TryGetSimObject(itemMsg.Name, out var simObject))
                {
                    FluidComponentBaseUpdateMethods.UpdateFromUnitOfWorkDirtyItem(fluidType, simObject, itemMsg);
                    continue;
                }

                // An assay request ends the whole method through return at the end of this block.
                // Remaining dirty items are not visited, and the post-loop reorder, inclusion,
                // parameter and property steps do not run.
                if (itemMsg.Strings != null &&
                    itemMsg.Strings.Count > 0 &&
                    itemMsg.Strings.TryGetValue("ProcessAssay", out var assayCutSetName))
                {
                    bool blendAlreadyProcessed = false;
                    // When Bools is null, the flag stays false.
                    itemMsg.Bools?.TryGetValue("BlendAlreadyProcessed", out blendAlreadyProcessed);
                    ProcessAssay(fluidType, work, itemMsg, assayCutSetName, blendAlreadyProcessed);
                    // The revision bump goes to the named blend or, failing that, the first blend.
                    // It is copied onto the message so the client sees the new revision.
                    var blend = fluidType.TryGetSimObject(itemMsg.Name, out var objBlend) ?
                                objBlend : fluidType.Blends.FirstOrDefault();
                    if (blend != null)
                    {
                        blend.Revision++;
                        itemMsg.ObjectRevision = blend.Revision;
                    }

                    return;
                }

                // A Blend item that resolves by name gets a load, an optional rename and an
                // optional assay run.
                if (itemMsg.ItemType == "Blend" &&
                    fluidType.TryGetSimObject(itemMsg.Name, out var blendObject))
                {
                    UpdateFromUnitOfWorkDirtyItemForBlends(fluidType, work, itemMsg, blendObject);
                }
            }

            // The post-loop steps run in this order: flag reordering, add the all-included
            // message, fix up the parameter overrides, then either the temperature-dependent or
            // the constant-property update. The constant update runs only when the first dirty
            // item has no TemperatureDependentProperty key.
            SendReorderMessage(work);

            UpdateAllComponentIncludedMessage(fluidType, work);

            UpdateOverriddenBipParameter(fluidType, work);
            if (!UpdateOverriddenTempDepPropr(fluidType, work))
            {
                UpdateOverriddenConstantProperty(fluidType, work);
            }

            // Vapor phase method changes are detected by an exact, case-sensitive name match and
            // rebuild the method data section.
            if (work.DirtyItems != null && work.DirtyItems.Any(b => b.Name != null && b.Name.Equals("VaporPhaseMethod")))
            {
                fluidType.SetupMethodDataSection();
            }
        }

        /// <summary>
        /// Carry out assay processing.
        /// </summary>
        /// <param name="fluidType">The FluidType.</param>
        /// <param name="work">The unit of work.</param>
        /// <param name="assayCutSetName">The assay and cut set name.</param>
        private static void ProcessAssay(IFluidType fluidType, UnitOfWorkMsg work, ItemMsg dirtyItem, string assayCutSetName, bool blendAlreadyProcessed = false)
        {
            // Collects the components added, removed and changed during processing. These become
            // the unit's reply lists below.
            var workInProgress = new WorkInProgress();
            // An empty payload reprocesses the existing blend identified by the item's ObjectId
            // instead of creating a blend.
            if (string.IsNullOrEmpty(assayCutSetName))
            {
                var blend = (IBlend)fluidType.GetChildByHandle(dirtyItem.ObjectId);
                if (blend != null)
                {
                    // Pseudo components are generated only when the blend has an assay whose
                    // Status is true. The fluid's revision and the blend's cut set signature are
                    // then updated.
                    var assay = blend.BlendAssays.FirstOrDefault(b => b.Status);
                    if (assay != null)
                    {
                        fluidType.AddPseudoComponentsFromBlend(blend, workInProgress, blendAlreadyProcessed);
                        fluidType.Revision++;
                        blend.CutSetSignature = blend.Signature;
                    }

                    // Assay signatures are refreshed for every blend assay that has an assay type,
                    // whether or not processing ran.
                    var assTypes = blend.BlendAssays.Where(b => b.AssayType != null);
                    foreach (var assTyp in assTypes)
                    {
                        assTyp.AssaySignature = assTyp.AssayType.Signature;
                    }

                    work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(blend));
                    work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(fluidType));
                }
            }
            else
            {
                // A non-empty payload is JSON holding an assay name and a cut set name, and it is
                // processed into a newly created blend.
                var strings = JsonConvert.DeserializeObject<AssayProcessingPayLoad>(assayCutSetName);
                ProcessAssayForBlend(fluidType, strings.AssayName, strings.CutSetName, workInProgress);
            }

            // NewItems and RemovedItems are overwritten wholesale with the added and removed
            // components. Anything the client sent in them is replaced.
            work.NewItems = workInProgress.AddedItems.Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();

            // put the pc removed list in the unit of work
            work.RemovedItems = workInProgress.RemovedItems.Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();

            // put the pc update number list too. It can be used to help to avoid showing wrongly messages
            var dirtyItemMsgs = workInProgress.DirtyItems.Values.Select(GenerateItemMsgVisitor.GenerateItemMsg).ToArray();
            // Changed components are appended to the dirty items rather than replacing them.
            if (!CollectionUtilities.IsNullOrEmpty(dirtyItemMsgs))
            {
                foreach (var itemMsg in dirtyItemMsgs)
                {
                    work.AddDirtyItem(itemMsg);
                }
            }
        }

        /// <summary>
        /// Returns whether pseudo components changed. It returns false when either name is empty or
        /// when the cut set name does not resolve.
        /// </summary>
        internal static bool ProcessAssayForBlend(IFluidType fluidType, string assayName, string cutSetName, WorkInProgress compsModified)
        {
            var dataChanged = false;
            if (string.IsNullOrEmpty(assayName) ||
                string.IsNullOrEmpty(cutSetName))
            {
                return dataChanged;
            }

            //Add a new Blend item to the fluidtype.
            var name = fluidType.UniqueName("Blend");
            fluidType.AddBlend(name);
            // The last blend in Blends is taken as the one just added.
            var fluidBlend = fluidType.Blends.LastOrDefault();
            if (fluidBlend != null)
            {
                //based on the UoW data - set the Assay name and Cutset name to blend for processing.
                fluidBlend.CutSetTypeStr = cutSetName;
                // Setting CutSetTypeStr is expected to resolve CutSetType. A null result stops
                // processing before any assay is attached.
                if (fluidBlend.CutSetType == null)
                {
                    //assay or cutset name not valid => do not process any assay.
                    return false;
                }

                fluidBlend.AddBlendAssay().AssayTypeStr = assayName;
                // dataChanged comes from pseudo-component generation, and the fluid revision is
                // raised either way once the blend exists.
                dataChanged = fluidType.AddPseudoComponentsFromBlend(fluidBlend, compsModified);
                fluidType.Revision++;
            }

            return dataChanged;
        }

        private static void UpdateFromUnitOfWorkDirtyItemForBlends(IFluidType fluidType, UnitOfWorkMsg work, ItemMsg itemMsg, ISimObject blendObject)
        {
            // Fields are loaded before the rename. The rename can return a different object, and
            // that object is used for the rest of the method.
            LoadFromItemMsgVisitor.LoadFrom(blendObject, itemMsg);
            if (itemMsg.Strings != null && itemMsg.Strings.TryGetValue("Rename", out var rename))
            {
                blendObject = fluidType.UpdateFromUnitOfWorkDirtyItemRename(blendObject, itemMsg, rename);
            }

            // With an assay request the blend is processed, with blendAlreadyProcessed left false;
            // otherwise the blend's message is added as a dirty item.
            if (itemMsg.Strings != null && itemMsg.Strings.TryGetValue("ProcessAssay", out var assayCutSetName))
            {
                ProcessAssay(fluidType, work, itemMsg, assayCutSetName);
            }
            else
            {
                work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(blendObject));
            }

            // The revision is raised after either path and echoed on the incoming message.
            blendObject.Revision++;
            itemMsg.ObjectRevision = blendObject.Revision;
        }

        /// <summary>
        /// If any dirty item has a "SequenceId" entry in its Ints,
        /// Send reorder message to the client.
        /// </summary>
        internal static void SendReorderMessage(UnitOfWorkMsg work)
        {
            // Check if it is a component re-ording unit of work
            if (work.DirtyItems.Any(b => b.Ints?.Any(__ => __.Key.Equals("SequenceId", StringComparison.OrdinalIgnoreCase)) ?? false))
            {
                // The flag goes on the first dirty item, not necessarily the one holding
                // SequenceId, because UpdateFromUnitOfWork inspects only DirtyItems[0].
                if (work.DirtyItems[0].Bools == null)
                {
                    work.DirtyItems[0].Bools = new Dictionary<string, bool>();
                }

                work.DirtyItems[0].Bools["Reorder"] = true;
            }
        }

        private static IList<string> GetComponentNamesList(IList<ItemMsg> reorderedItems)
        {
            // Names are ordered by their "SequenceId" value. Example: A=2, B=0, C=1 gives [B, C,
            // A].
            var itemMsg = reorderedItems.OrderBy(b => b.Ints["SequenceId"]).ToList();
            var temp = new List<string>();
            foreach (var item in itemMsg)
            {
                temp.Add(item.Name);
            }

            return temp;
        }

        /// <summary>
        /// 1. If the data is reordered, then this method will reorder the overridden bip data in the same order as reorder components list.
        /// 2. If the 1st dirty item string contains UpdateBipCellValue, value to be update in overridden bip data.
        /// </summary>
        internal static void UpdateOverriddenBipParameter(IFluidType fluidType, UnitOfWorkMsg work)
        {
            // A reorder rearranges the overridden parameter data to match the new component order.
            var reorderedItems = work.DirtyItems.Where(b => b.Ints?.Any(__ => __.Key.Equals("SequenceId", StringComparison.OrdinalIgnoreCase)) ?? false).ToList();
            if (reorderedItems.Count > 0)
            {
                fluidType.OverriddenBipData.RefreshOveriddenBipDataForCompReorder(GetComponentNamesList(reorderedItems));
            }

            // The request is detected on any dirty item, but its values are read from the first
            // one, and the assertions require all four keys there.
            if (work.DirtyItems.Any(b => b.Strings?.ContainsKey("UpdateBipCellValue") ?? false))
            {
                var dataInput = work.DirtyItems[0].Strings;
                AssertUtilities.IsTrue(dataInput.ContainsKey("UpdateBipCellValue"));
                AssertUtilities.IsTrue(dataInput.ContainsKey("MethodName"));
                AssertUtilities.IsTrue(dataInput.ContainsKey("ComponentPairKey"));
                AssertUtilities.IsTrue(dataInput.ContainsKey("BipParameterName"));

                var methodName = dataInput["MethodName"];
                var componentPairKey = dataInput["ComponentPairKey"];
                // The column header is normalized: Greek symbols become English, and the
                // unit-of-measure text is stripped.
                var bipParameterName = ThermoDataColumnHeaderTranslator.TranslateUomTextToUomLessText(
                    ThermoDataColumnHeaderTranslator.TranslateGreekToEngSymbol(dataInput["BipParameterName"]));
                // An empty value removes the override. For alpha methods, the alpha-form
                // parameters may then be cleared as well.
                if (string.IsNullOrEmpty(dataInput["UpdateBipCellValue"]))
                {
                    fluidType.OverriddenBipData.RemoveBip(methodName, componentPairKey, bipParameterName);
                    if (methodName.Contains("_Alpha", StringComparison.OrdinalIgnoreCase))
                    {
                        CheckAndRemoveAlphaFormFromBipData(fluidType, methodName, componentPairKey);
                    }
                }
                else
                {
                    // A value that fails to parse or fails validation makes no change.
                    if (double.TryParse(dataInput["UpdateBipCellValue"], out var val) && BipValueValidator.ValueIsValid(methodName, bipParameterName, val))
                    {
                        fluidType.OverriddenBipData.OverrideBip(methodName, componentPairKey, bipParameterName, val);
                        if (methodName.Contains("_Alpha", StringComparison.OrdinalIgnoreCase))
                        {
                            UpdateBipDataForAlphaForm(fluidType, methodName, componentPairKey);
                        }
                    }
                }
            }
            else if (work.DirtyItems.Any(item => item.Name == "AlphaSelection" || item.Name == "vAlphaSelection") &&
                                         !string.IsNullOrEmpty(fluidType.FluidTypeBipDataJson))
            {
                // When the alpha selection changes and stored parameter JSON exists, every pair
                // under every method key containing "_Alpha" is checked for alpha-form removal.
                var fluidTypeBipData = JsonConvert.DeserializeObject<FluidTypeBipData>(fluidType.FluidTypeBipDataJson);
                foreach (var bipDataForMethod in fluidTypeBipData.BinaryParameterInfoData)
                {
                    if (bipDataForMethod.Key.Contains("_Alpha", StringComparison.OrdinalIgnoreCase))
                    {
                        foreach (var item in bipDataForMethod.Value.BipComponentsPairData)
                        {
                            CheckAndRemoveAlphaFormFromBipData(fluidType, bipDataForMethod.Key, item.Key);
                        }
                    }
                }
            }
        }

        private static void UpdateBipDataForAlphaForm(IFluidType fluidType, string methodName, string componentPairKey)
        {
            // Maps the four alpha-form parameters to value columns. For PSRK_Alpha (start 2, skip
            // at 3) the indices are 2, 4, 5 and 6. For other methods (start 0, skip at 1) they are
            // 0, 2, 3 and 4.
            var isPSRK = methodName.Equals("PSRK_Alpha", StringComparison.OrdinalIgnoreCase);
            var alphaFormBips = new List<string> { "Alpha Form", "c1", "c2", "c3" };
            var eqNoInterval = isPSRK ? 3 : 1;
            var eqNo = isPSRK ? 2 : 0;
            var parameterValueIndex = eqNo;
            var thermoHelper = new ThermoDataHelper();
            var thermoData = thermoHelper.GetThermoData(fluidType);
            var fluidTypeBipDataForAllMethods = fluidType.GetBinaryParameterInfo(methodName, thermoData);
            foreach (var parameter in alphaFormBips)
            {
                if (eqNo >= eqNoInterval)
                {
                    parameterValueIndex = eqNo + 1;
                }

                // Alpha-form overrides whose computed tooltip does not say "Set by User" are
                // removed for this pair.
                if (!fluidTypeBipDataForAllMethods[methodName].BipComponentsPairData[componentPairKey].ParameterTooltips[parameterValueIndex].Contains("Set by User"))
                {
                    fluidType.OverriddenBipData.RemoveBip(methodName, componentPairKey, parameter);
                }

                eqNo++;
            }

            // For the first overridden record matching the pair (ignoring case), any of the four
            // alpha-form parameters it lacks is added back with its computed value.
            foreach (var fluidTypeOverriddenBipDataForMethod in fluidType.OverriddenBipData.GetMethodData(methodName))
            {
                if (fluidTypeOverriddenBipDataForMethod.ComponentPairKey.Equals(componentPairKey, StringComparison.OrdinalIgnoreCase))
                {
                    eqNo = isPSRK ? 2 : 0;
                    parameterValueIndex = eqNo;
                    foreach (var parameter in alphaFormBips)
                    {
                        if (eqNo >= eqNoInterval)
                        {
                            parameterValueIndex = eqNo + 1;
                        }

                        if (!fluidTypeOverriddenBipDataForMethod.ParameterNames.Contains(parameter))
                        {
                            fluidTypeOverriddenBipDataForMethod.ParameterNames.Add(parameter);
                            fluidTypeOverriddenBipDataForMethod[parameter] = fluidTypeBipDataForAllMethods[methodName].BipComponentsPairData[componentPairKey].ParameterValues[parameterValueIndex];
                        }

                        eqNo++;
                    }

                    break;
                }
            }
        }

        private static void CheckAndRemoveAlphaFormFromBipData(IFluidType fluidType, string methodName, string componentPairKey)
        {
            var overriddenBipDataForAllMethods = fluidType.OverriddenBipData.GetMethodData(methodName);
            var thermoHelper = new ThermoDataHelper();
            var thermoData = thermoHelper.GetThermoData(fluidType);
            var fluidTypeBipDataForAllMethods = fluidType.GetBinaryParameterInfo(methodName, thermoData);
            var alphaFormBips = new List<string> { "Alpha Form", "c1", "c2", "c3" };
            foreach (var overriddenBipDataForMethod in overriddenBipDataForAllMethods)
            {
                if (overriddenBipDataForMethod.ComponentPairKey.Equals(componentPairKey, StringComparison.OrdinalIgnoreCase))
                {
                    // If any parameter of the pair is marked "Set by User", all of its overrides
                    // are kept. Otherwise every overridden alpha-form parameter is removed. Only
                    // the first matching record is handled.
                    if (fluidTypeBipDataForAllMethods[methodName].BipComponentsPairData[componentPairKey].ParameterTooltips.Any(item => item.Contains("Set by User")))
                    {
                        break;
                    }

                    foreach (var parameter in alphaFormBips)
                    {
                        if (overriddenBipDataForMethod.ParameterNames.Contains(parameter))
                        {
                            fluidType.OverriddenBipData.RemoveBip(methodName, componentPairKey, parameter);
                        }
                    }

                    break;
                }
            }
        }

        internal static CorrProperty? GetCorrProperty(UnitOfWorkMsg work)
        {
            CorrProperty? corrProperty = null;
            // Returns null when there are no dirty items, when the first has no Ints, or when it
            // has no TemperatureDependentProperty key. The int is cast straight to the enum.
            if (work.DirtyItems?.Length > 0 && work.DirtyItems[0].Ints != null && work.DirtyItems[0].Ints.TryGetValue("TemperatureDependentProperty", out var temperatureDependentProperty))
            {
                corrProperty = (CorrProperty)temperatureDependentProperty;
            }

            return corrProperty;
        }

        internal static bool UpdateOverriddenTempDepPropr(IFluidType fluidType, UnitOfWorkMsg work)
        {
            // Returns true whenever the property key exists, even when CompName is missing, so the
            // caller skips the constant-property path.
            var corrPropery = GetCorrProperty(work);
            if (corrPropery.HasValue)
            {
                var property = corrPropery.Value;
                if (work.DirtyItems[0].Strings != null && work.DirtyItems[0].Strings.TryGetValue("CompName", out var value))
                {
                    // The override is applied first, then any clear requested in the same message,
                    // and finally the property JSON is rebuilt.
                    OverridePureCompData(fluidType, work, property, value);
                    ClearOverridePureCompData(fluidType, work, property, value);
                    FluidTypeManager.UpdateFluidTypeTempPropertyJSON(work, fluidType);
                }
            }

            return corrPropery != null;
        }

        internal static bool UpdateOverriddenConstantProperty(IFluidType fluidType, UnitOfWorkMsg work)
        {
            // Returns true whenever a ConstantProperty key exists on the first dirty item.
            var constantProperty = GetConstantProperty(work);
            if (constantProperty.HasValue)
            {
                var property = constantProperty.Value;
                if (work.DirtyItems[0].Strings != null && work.DirtyItems[0].Strings.TryGetValue("CompName", out var value))
                {
                    // BasicProps edits go to the component's summary fields instead of the
                    // constant data store.
                    if (property == ConstantPropertyType.BasicProps)
                    {
                        UpdateSummaryConstantProperty(fluidType, work, value);
                    }
                    else
                    {
                        OverrideConstantData(fluidType, work, property, value);
                        ClearOverridePureCompData(fluidType, work, property, value);
                    }

                    FluidTypeManager.UpdateFluidTypeTempPropertyJSON(work, fluidType);
                }
            }

            return constantProperty != null;
        }

        private static void UpdateSummaryConstantProperty(IFluidType fluidType, UnitOfWorkMsg work, string compName)
        {
            AssertUtilities.IsNotNull(work.DirtyItems);
            AssertUtilities.IsTrue(work.DirtyItems.Any());

            if (work.DirtyItems[0].Strings != null)
            {
                // First needs a component with this name (case ignored) and throws when none
                // exists.
                var item = fluidType.AllFluidComponentDictionary.First(b => b.Name.Equals(compName, StringComparison.OrdinalIgnoreCase));

                // Only one field is applied per message, in the order FullName, CASNo, Formula.
                // Only a FullName change emits a dirty message and raises the component's
                // revision.
                if (work.DirtyItems[0].Strings.TryGetValue("FullName", out var fullName))
                {
                    item.FullName = fullName ?? string.Empty;
                    work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(item));
                    item.Revision++;
                }
                else if (work.DirtyItems[0].Strings.TryGetValue("CASNo", out var casNo))
                {
                    item.CasNum = casNo ?? string.Empty;
                }
                else if (work.DirtyItems[0].Strings.TryGetValue("Formula", out var simpleFormula))
                {
                    item.Formula = simpleFormula ?? string.Empty;
                }
            }
        }

        internal static ConstantPropertyType? GetConstantProperty(UnitOfWorkMsg work)
        {
            ConstantPropertyType? constantProperty = null;
            if (work.DirtyItems?.Length > 0 && work.DirtyItems[0].Ints != null && work.DirtyItems[0].Ints.TryGetValue("ConstantProperty", out var constantProp))
            {
                constantProperty = (ConstantPropertyType)constantProp;
            }

            return constantProperty;
        }

        private static void OverridePureCompData(IFluidType fluidType, UnitOfWorkMsg work, CorrProperty corrProperty, string value)
        {
            AssertUtilities.IsNotNull(work.DirtyItems);
            AssertUtilities.IsTrue(work.DirtyItems.Any());

            // kept equation number as nullable so in case of the query failing, it here can take default type as input
            var defaultEqNumber = fluidType.OverriddenTempDepData.GetLatest(corrProperty, value)?.Equation;
            // Setting an equation marks it as user-set without comparing it to shipped data.
            if (work.DirtyItems[0].Ints != null && work.DirtyItems[0].Ints.TryGetValue("Equation", out var equationNumber))
            {
                // The below will always set the EqStatus to true even if the data is the same as the default
                // shipping data as we are only calling this method when the data has changed. If we are to compare 
                // the value with the shipped data we will need the Shipped value of "property" passed in. which is
                // not free. The current code is more performant because we do NOT query the database for the shipped
                // value of this property.
                var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, equationNumber, value);
                item.Equation = equationNumber;
                item.EqStatus = true;
            }

            // Strings is non-null here because the caller already read CompName from it.
            // Enum.Parse throws on a name that is not in LogForm.
            if (work.DirtyItems[0].Strings.TryGetValue("Log", out var logs))
            {
                var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                item.Log = (LogForm)Enum.Parse(typeof(LogForm), logs);
                item.LogStatus = true;
            }

            // Without Doubles there is no numeric edit to apply.
            if (work.DirtyItems[0].Doubles == null)
            {
                return;
            }

            // At most one numeric field is applied per message, in the order TC, TMin, TMax, then
            // coefficient.
            if (work.DirtyItems[0].Doubles.TryGetValue("TC", out var valTc))
            {
                var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                item.TC = valTc;
                item.TcStatus = true;
            }
            else if (work.DirtyItems[0].Doubles.TryGetValue("TMin", out var valTmin))
            {
                var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                item.TMin = valTmin;
                item.TminStatus = true;
            }
            else if (work.DirtyItems[0].Doubles.TryGetValue("TMax", out var valTmax))
            {
                var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                item.TMax = valTmax;
                item.TmaxStatus = true;
            }
            else
            {
                // The first Doubles key names the coefficient. A negative index means the name is
                // not a coefficient, and nothing changes.
                var firstCoeff = work.DirtyItems[0].Doubles.Keys.FirstOrDefault();
                var index = fluidType.GetOverridenCoeffIndex(firstCoeff);
                if (index >= 0)
                {
                    var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                    item.Coeffs[index] = work.DirtyItems[0].Doubles[firstCoeff];
                    item.CoeffStatus[index] = true;
                }
            }
        }

        private static void ClearOverridePureCompData(IFluidType fluidType, UnitOfWorkMsg work, CorrProperty corrProperty, string value)
        {
            AssertUtilities.IsNotNull(work.DirtyItems);
            AssertUtilities.IsTrue(work.DirtyItems.Any());

            // kept equation number as nullable so in case of the query failing, it here can take default type as input
            var defaultEqNumber = fluidType.OverriddenTempDepData.GetLatest(corrProperty, value)?.Equation;
            if (work.DirtyItems[0].Strings != null)
            {
                // An "EquNumbers" key clears the equation regardless of the chain below. The chain
                // clears at most one further field.
                if (work.DirtyItems[0].Strings.ContainsKey("EquNumbers"))
                {
                    var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                    item.Equation = null;
                    item.EqStatus = false;
                }

                if (work.DirtyItems[0].Strings.ContainsKey("TC"))
                {
                    var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                    item.TC = null;
                    item.TcStatus = false;
                }
                else if (work.DirtyItems[0].Strings.ContainsKey("TMin"))
                {
                    var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                    item.TMin = null;
                    item.TminStatus = false;
                }
                else if (work.DirtyItems[0].Strings.ContainsKey("TMax"))
                {
                    var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                    item.TMax = null;
                    item.TmaxStatus = false;
                }
                else if (work.DirtyItems[0].Strings.ContainsKey("LogsDesc"))
                {
                    var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                    item.Log = null;
                    item.LogStatus = false;
                }
                else if (work.DirtyItems[0].Strings.ContainsKey("Equation"))
                {
                    var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                    item.Equation = null;
                    item.EqStatus = false;
                }
                else
                {
                    // The coefficient to clear is the last string key other than CompName.
                    var firstCoeff = work.DirtyItems[0].Strings.Keys.LastOrDefault(b => !b.Equals("CompName", StringComparison.Ordinal));
                    var index = fluidType.GetOverridenCoeffIndex(firstCoeff);
                    if (index >= 0)
                    {
                        var item = fluidType.OverriddenTempDepData.GetOrAdd(corrProperty, defaultEqNumber, value);
                        // The status is cleared only when a stored coefficient was actually
                        // removed.
                        if (item.Coeffs.Remove(index))
                        {
                            item.CoeffStatus[index] = false;
                        }
                    }
                }
            }
        }

        private static void OverrideConstantData(IFluidType fluidType, UnitOfWorkMsg work, ConstantPropertyType constantProperty, string value)
        {
            AssertUtilities.IsNotNull(work.DirtyItems);
            AssertUtilities.IsTrue(work.DirtyItems.Any());

            if (work.DirtyItems[0].Doubles != null)
            {
                // The first Doubles key selects the constant slot. A key with no slot makes no
                // change.
                var firstCoeff = work.DirtyItems[0].Doubles.Keys.FirstOrDefault();
                if (FluidTypeMethodDataUtils.GetDataIndexForConstantData(firstCoeff, out var constantIndex))
                {
                    firstCoeff.ThrowIfNullArgument("key");
                    // GetOrAdd creates the component's record if it is missing before the slot is
                    // written.
                    fluidType.OverriddenConstantData.GetOrAdd(constantProperty, value).Data[constantIndex] = work.DirtyItems[0].Doubles[firstCoeff];
                }
            }
        }

        private static void ClearOverridePureCompData(IFluidType fluidType, UnitOfWorkMsg work, ConstantPropertyType constantProperty, string value)
        {
            // The slot to clear comes from the last string key other than CompName, and an
            // unmapped key makes no change.
            var lastCoeff = work.DirtyItems[0].Strings.Keys.LastOrDefault(b => !b.Equals("CompName", StringComparison.Ordinal));
            if (FluidTypeMethodDataUtils.GetDataIndexForConstantData(lastCoeff, out var constantIndex))
            {
                _ = fluidType.OverriddenConstantData.GetOrAdd(constantProperty, value).Data.Remove(constantIndex);
            }
        }

        private static void UpdateAllComponentIncludedMessage(IFluidType fluidType, UnitOfWorkMsg work)
        {
            // Fires when a dirty item toggled a component's inclusion, unless that item already
            // carries the aggregate AllComponentsIncluded flag.
            if (work.DirtyItems.Any(b => (b.Bools?.ContainsKey("Included") ?? false) && !b.Bools.ContainsKey("AllComponentsIncluded")))
            {
                var fluidTypeItemMsg = GenerateItemMsgVisitor.CreateEmptyItemMsg(fluidType);
                // A known aggregate is sent as a bool. When the fluid has no value, an empty
                // AllComponentsIncludedString is sent instead.
                if (fluidType.AllComponentsIncluded.HasValue)
                {
                    fluidTypeItemMsg.Bools = new Dictionary<string, bool>
                    {
                        { "AllComponentsIncluded", fluidType.AllComponentsIncluded.Value },
                    };
                }
                else
                {
                    fluidTypeItemMsg.Strings = new Dictionary<string, string>
                    {
                        { "AllComponentsIncludedString", string.Empty },
                    };
                }

                work.AddDirtyItem(fluidTypeItemMsg);
            }
        }
    }
}
