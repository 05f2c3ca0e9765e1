namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    using System.Linq;
    using System.Collections.Generic;
    using Interfaces;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering.Visitors;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Methods to handle the updates of Blend after recieving the Unit Of Work.
    /// </summary>
    public static class BlendUpdateMethods
    {
        /// <summary>
        /// Updates the blend from the unit of work.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="work">The work.</param>
        public static void UpdateFromUnitOfWork(IBlend blend, UnitOfWorkMsg work)
        {
            if (blend != null)
            {
                // Only one kind of change is applied per call, in the order removed, new, dirty; a
                // message carrying several kinds has the later ones ignored.
                if (work?.RemovedItems != null)
                {
                    UpdateRemovedItems(blend, work);
                    // Each applied change bumps the blend revision exactly once, whatever the
                    // number of items.
                    blend.Revision++;
                    return;
                }

                if (work?.NewItems != null)
                {
                    UpdateNewItems(blend, work);
                    blend.Revision++;
                    return;
                }

                if (work?.DirtyItems != null)
                {
                    UpdateDirtyItems(blend, work);
                    blend.Revision++;
                }
            }
        }

        /// <summary>
        /// Update Dirty Items.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="work">The work.</param>
        private static void UpdateDirtyItems(IBlend blend, UnitOfWorkMsg work)
        {
            // A cut set already chosen on the blend is kept; only an empty one is filled from the
            // assay.
            void SetDefaultCutSetFromAssay(IBlend blendLocal, IBlendAssay blendAssayObject)
            {
                if (blendLocal.CutSetType == null && blendAssayObject.AssayType != null)
                {
                    //Set default cutset to the selected assay
                    blendLocal.CutSetTypeStr = blendAssayObject.AssayType.CutSetTypeStr;
                }
            }

            foreach (ItemMsg item in work.DirtyItems)
            {
                // Dirty items naming an assay that is no longer in the blend are skipped without
                // error.
                if (item.ItemType == typeof(BlendAssay).Name
                    && blend.BlendAssays.TryGetSimObject(item.Name, out IBlendAssay blendAssayObject))
                {
                    // NEED TO BE CAREFUL IF BLENDS ASSAYS USE OTHER TYPES OTHER THAN IBASEFLUIDTYPE
                    var blendAssaysWithDuplicateAssayTypes = CollectBlendAssaysWithDuplicateAssays(
                        blend,
                        blendAssayObject,
                        item);

                    // The duplicate search must run before loading, because it needs the old type
                    // string to find assays that stop being duplicates once this one changes.
                    LoadFromItemMsgVisitor.LoadFrom(blendAssayObject, item);

                    blendAssayObject.Revision++;

                    // The returned message carries the new revision so the client can match it to
                    // the server state.
                    item.ObjectRevision = blendAssayObject.Revision;

                    SetDefaultCutSetFromAssay(blend, blendAssayObject);

                    // need to add all blend assays to work load that have duplicates
                    foreach (var assay in blendAssaysWithDuplicateAssayTypes.Distinct())
                    {
                        // Distinct is needed because an assay matching both the old and new type
                        // string is collected twice.
                        work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(assay));
                    }

                    // need to add stream that owns blend to work load, it's blender stream
                    work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg((IFluidType)blend.Owner));
                }
            }

            // The blend is always sent back, even when no item in the message was an assay.
            work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(blend));
        }

        /// <summary>
        /// Collects the BlendAssays with duplicate BlendAssays.
        /// If any strings changed on Dirty Msg they were stored and is updated in Visitor.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="blendAssay">The blend assay.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <returns>
        /// An enumerable of IBlendAssay.
        /// </returns>
        private static IEnumerable<IBlendAssay> CollectBlendAssaysWithDuplicateAssays(
            IBlend blend,
            IBlendAssay blendAssay,
            ItemMsg itemMsg)
        {
            var result = new List<IBlendAssay>();

            if (itemMsg.Strings != null)
            {
                foreach (string key in itemMsg.Strings.Keys)
                {
                    var value = itemMsg.Strings[key];
                    if (key == "AssayTypeStr")
                    {
                        // Matches on the old string catch assays whose duplicate state clears,
                        // those on the new string catch assays that become duplicates; the type
                        // string is set between the two lookups so the edited assay is caught by
                        // the second one.
                        AddMatchingBlendAssays(blend, result, blendAssay.AssayTypeStr);
                        blendAssay.AssayTypeStr = value;
                        AddMatchingBlendAssays(blend, result, value);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Adds any matching BlendAssays to the list given.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="duplicateBlendAssays">The duplicate blend assays.</param>
        /// <param name="value">Matching value for BlendAssays.</param>
        private static void AddMatchingBlendAssays(
            IBlend blend,
            List<IBlendAssay> duplicateBlendAssays,
            string value)
        {
            // The comparison ignores case, unlike the reference match used for Status, so an assay
            // can be resent without its status changing.
            var found = blend.BlendAssays.Where(
                    b => b.AssayType != null &&
                         b.AssayTypeStr.Equals(value, System.StringComparison.OrdinalIgnoreCase))
                .ToList();

            if (found != null)
            {
                duplicateBlendAssays.AddRange(found);
            }
        }

        /// <summary>
        /// Update New Items.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="work">The work.</param>
        private static void UpdateNewItems(IBlend blend, UnitOfWorkMsg work)
        {
            // Incoming new-item messages are replaced with ones for the assays actually created,
            // so the client receives server-assigned names; non-assay entries are dropped.
            List<ItemMsg> newItems = new List<ItemMsg>(work.NewItems.Length);

            foreach (ItemMsg item in work.NewItems)
            {
                if (item.ItemType == typeof(BlendAssay).Name)
                {
                    // The incoming message content is not used; each assay entry just adds a
                    // default assay.
                    AddNewBlendAssay(blend, newItems);
                }
            }

            work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(blend));

            work.NewItems = newItems.ToArray();
        }

        /// <summary>
        /// Update Removed Items.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="work">The work.</param>
        private static void UpdateRemovedItems(IBlend blend, UnitOfWorkMsg work)
        {
            foreach (ItemMsg itemMsg in work.RemovedItems)
            {
                if (itemMsg.ItemType == typeof(BlendAssay).Name)
                {
                    RemoveBlendAssay(blend, itemMsg, work);
                }
            }

            work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(blend));
        }

        /// <summary>
        /// Removes Blend assay from blend collection.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="itemMsg">The item message.</param>
        /// <param name="work">The Unit of Work.</param>
        private static void RemoveBlendAssay(
            IBlend blend,
            ItemMsg itemMsg,
            UnitOfWorkMsg work)
        {
            if (blend.BlendAssays.TryGetSimObject(itemMsg.Name, out IBlendAssay blendAssay))
            {
                // Renumbering happens before removal while the removed assay's SequenceId is still
                // in use. Example: removing id 2 from ids 1 to 4 turns 3 and 4 into 2 and 3.
                UpdateSequenceIdsForRemainingBlendAssays(blend, blendAssay, work);
                blend.RemoveBlendAssay(blendAssay);

                var duplicateBlendAssays = new List<IBlendAssay>();
                // After removal, assays still sharing the removed assay's type string are resent,
                // since one of them may no longer be a duplicate.
                AddMatchingBlendAssays(blend, duplicateBlendAssays, blendAssay.AssayTypeStr);

                foreach (var assay in duplicateBlendAssays)
                {
                    work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(assay));
                }

                // need to add stream that owns blend to work load, it's blender stream
                work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg((IFluidType)blend.Owner));
            }
        }

        /// <summary>
        /// Add New BlendAssay to SDK Blend Assay collection.
        /// </summary>
        /// <param name="blend">The blend.</param>
        /// <param name="newItems">   The new items reference. </param>
        private static void AddNewBlendAssay(IBlend blend, List<ItemMsg> newItems)
        {
            IBlendAssay blendAssay = blend.AddBlendAssay();

            newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(blendAssay));
        }

        /// <summary>
        /// Recalculates sequence ids for remaining Blend Assays when a BlendAssay is removed from the blend.
        /// </summary>
        /// <param name="blend">The Blend.</param>
        /// <param name="blendAssay">The BlendAssay that was removed.</param>
        /// <param name="work">The Unit of Work.</param>
        private static void UpdateSequenceIdsForRemainingBlendAssays(
            IBlend blend,
            IBlendAssay blendAssay,
            UnitOfWorkMsg work)
        {
            // Update sequence ids for remaining items
            // in order to preserve the original order as shown in the list
            foreach (IBlendAssay item in blend.BlendAssays
                .Where(b => b.SequenceId > blendAssay.SequenceId)
                .OrderBy(item => item.SequenceId)
                .ToList())
            {
                // Going up in id order keeps each decrement from landing on an id not yet moved,
                // so no two assays ever share an id.
                item.SequenceId--;
                work.AddDirtyItem(GenerateItemMsgVisitor.GenerateItemMsg(item));
            }
        }
    }
}
