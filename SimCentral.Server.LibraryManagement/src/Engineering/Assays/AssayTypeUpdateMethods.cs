/*
 * Applies a unit-of-work message to an assay type, covering its fluid components and its three
 * distillation row lists (temperature, gravity and molecular weight). The message's lists are
 * handled in a fixed order: new items, then dirty items, then removed items. Distillation rows are
 * ordered by SequenceId. Editing, sorting or removing a row renumbers and revalidates the affected
 * rows and their neighbours. Each regenerated row is appended to work.DirtyItems, so the same
 * UnitOfWorkMsg carries the server-side results back to the caller. If any list was handled, the
 * assay's data is regenerated, its own message is appended and the blend check runs.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.LibraryManagement.Engineering.Assays
{
    /// <summary>
    /// Holds no state of its own. Everything it changes lives in the IAssayType passed in and in
    /// the UnitOfWorkMsg, whose NewItems and DirtyItems arrays are replaced rather than edited in
    /// place.
    /// </summary>
    public static class AssayTypeUpdateMethods
    {
        /// <summary>
        /// Entry point. A null assay or a null work makes this a no-op. Each non-null list is
        /// handled even when it is empty. The follow-up work runs once at the end, not once per
        /// list.
        /// </summary>
        public static void UpdateFromUnitOfWork(IAssayType assay, UnitOfWorkMsg work)
        {
            if(assay != null)
            {
                // The snapshot lets the final check tell whether any of the three lists was
                // present, without keeping a separate flag.
                var revisionBefore = assay.Revision;
                
                if(work?.NewItems != null)
                {
                    UpdateNewItems(assay, work);
                    
                    // The revision is bumped once per list, not once per item. An empty but
                    // non-null NewItems array still counts. For example, a message with all three
                    // lists present raises Revision by 3.
                    assay.Revision++;
                }
                
                // This runs after the new-item step, so the names and values just set on new rows
                // can already be looked up here.
                if(work?.DirtyItems != null)
                {
                    UpdateDirtyItems(assay, work);
                    
                    assay.Revision++;
                }
                
                // Removal runs last. The renumbering messages it appends to DirtyItems are
                // therefore never fed back through UpdateDirtyItems in this call.
                if(work?.RemovedItems != null)
                {
                    UpdateRemovedItems(assay, work);
                    
                    assay.Revision++;
                }
                
                // Only reached with a non-null work, because the revision can only rise inside the
                // work?. guarded blocks. This makes the AddDirtyItemMessage call below safe from a
                // null work.
                if(assay.Revision > revisionBefore)
                {
                    // The data is regenerated before the assay's message is built, so that message
                    // reflects the regenerated state. The blend validation is keyed by the assay's
                    // PrimaryKey and runs after both.
                    assay.GenerateAssayDataBasedOnValidItemMessage();

                    AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(assay));

                    AssayTypeManager.ValidateBlendAssay(assay.PrimaryKey);
                }
            }
        }

        /// <summary>
        /// Creates one assay object per incoming new item and rebuilds work.NewItems from the
        /// created objects. The caller therefore gets back messages describing the server-side
        /// objects rather than its own requests.
        /// </summary>
        private static void UpdateNewItems(IAssayType assayType, UnitOfWorkMsg work)
        {
            // Sized to the incoming count. The fluid-component handler adds its own entries to
            // this list, so the final count can differ from the input.
            var newItems = new List<ItemMsg>(work.NewItems.Length);

            foreach (ItemMsg itemMessage in work.NewItems)
            {
                switch (itemMessage.ItemType)
                {
                    case "FluidComponent":
                        // Fluid components are delegated whole. That handler receives newItems and
                        // is responsible for adding any resulting message itself.
                        FluidComponentBaseUpdateMethods.AddNewFluidComponent(assayType, newItems, itemMessage);
                        break;
                        
                    case "DistillationTemperature":
                        var temperature = assayType.AddDistillationTemperature();
                        // The new row gets a generated name. Copying it onto the incoming message
                        // lets the name fallback in GetSimObjectByIdOrName find this row when the
                        // message's ObjectId does not resolve.
                        itemMessage.Name = temperature.Name; // sync names
                        
                        // Without Doubles the row keeps whatever values AddDistillationTemperature
                        // gave it. With Doubles, the temperature and percent distilled are copied
                        // in, with NaN meaning unset.
                        if (itemMessage.Doubles != null)
                        {
                            AddDistillationTemperature(assayType, work, itemMessage);
                        }
                        // Generated after the values are applied, so the returned message carries
                        // them.
                        newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(temperature));
                        break;
                        
                    case "DistillationGravity":
                        var gravity = assayType.AddDistillationGravity();
                        itemMessage.Name = gravity.Name;
                        
                        if (itemMessage.Doubles != null)
                        {
                            AddDistillationGravity(assayType, work, itemMessage);
                        }
                        newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(gravity));
                        break;
                        
                    case "DistillationMolecularWeight":
                        var molecularWeight = assayType.AddDistillationMolecularWeight();
                        itemMessage.Name = molecularWeight.Name;
                        
                        if (itemMessage.Doubles != null)
                        {
                            AddDistillationMolecularWeight(assayType, work, itemMessage);
                        }
                        newItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(molecularWeight));
                        break;
                        
                    default:
                        // Throwing here leaves work.NewItems unreplaced and Revision unchanged.
                        // Rows already added for earlier entries in this loop stay on the assay,
                        // because nothing here removes them.
                        throw new ArgumentException("Unknown item type");
                }
            }
            // Every entry that reached the switch without throwing contributes exactly what its
            // handler added to newItems.
            work.NewItems = newItems.ToArray(); // sync item id
        }

        /// <summary>
        /// A foreach over an array evaluates work.DirtyItems once. Messages that handlers append
        /// while the loop runs go into a new array and are not visited by this loop.
        /// </summary>
        private static void UpdateDirtyItems(IAssayType assayType, UnitOfWorkMsg work)
        {
            foreach (ItemMsg itemMessage in work.DirtyItems)
            {
                switch (itemMessage.ItemType)
                {
                    case "FluidComponent":
                        // Fluid components are found by name only. A dirty message naming a
                        // component that does not exist is silently skipped, unlike unknown item
                        // types, which throw.
                        if (assayType.TryGetSimObject(itemMessage.Name, out var fluidComponent))
                        {
                            FluidComponentBaseUpdateMethods.UpdateFromUnitOfWorkDirtyItem(assayType, fluidComponent, itemMessage);
                        }
                        break;
                        
                    case "AssayType":
                        // A dirty "AssayType" message is treated as a sort request for one of the
                        // distillation lists, not as an edit of the assay itself.
                        SortDistillationItemsAndAddItemMessages(itemMessage, assayType, work);
                        break;
                        
                    case "DistillationTemperature":
                        UpdateDistillationTemperature(assayType, work, itemMessage);
                        break;
                        
                    case "DistillationGravity":
                        UpdateDistillationGravity(assayType, work, itemMessage);
                        break;
                        
                    case "DistillationMolecularWeight":
                        UpdateDistillationMolecularWeight(assayType, work, itemMessage);
                        break;
                        
                    default:
                        throw new ArgumentException("Unknown item type");
                }
            }
        }

        /// <summary>
        /// Does nothing when the message names no recognised sort key. Otherwise it renumbers the
        /// chosen list and then validates every row in it. Every row is appended to DirtyItems,
        /// even rows whose SequenceId did not change.
        /// </summary>
        private static void SortDistillationItemsAndAddItemMessages(ItemMsg itemMsg, IAssayType assayType, UnitOfWorkMsg work)
        {
            var distillationItems = GetDistillationItems(itemMsg, assayType);

            if (distillationItems != null)
            {
                UpdateSequenceIdsOfDistillationItems(distillationItems);

                ValidateDistillationItemsAndAddItemMessages(distillationItems, work);
            }
        }

        /// <summary>
        /// Only the presence of a key matters; its bool value is never read. If several keys are
        /// present, the first match in the order temperatures, gravities, molecular weights wins,
        /// so one message sorts at most one list.
        /// </summary>
        private static IEnumerable<IDistillation> GetDistillationItems(ItemMsg itemMsg, IAssayType assayType)
        {
            if (itemMsg.Bools.ContainsKey("SortDistillationTemperatures"))
            {
                return assayType.Temperatures;
            }

            if (itemMsg.Bools.ContainsKey("SortDistillationGravities"))
            {
                return assayType.Gravities;
            }

            if (itemMsg.Bools.ContainsKey("SortDistillationMolecularWeights"))
            {
                return assayType.MolecularWeights;
            }

            return null;
        }

        /// <summary>
        /// Rows with a PercentDistilled come first, numbered from 1 in ascending percent order.
        /// Rows without one follow in their existing enumeration order. For example, percents 30,
        /// none, 10 and 50 become SequenceIds 2, 4, 1 and 3.
        /// </summary>
        private static void UpdateSequenceIdsOfDistillationItems(IEnumerable<IDistillation> distillations)
        {
            var distillationsWithPercentDistilled = distillations.Where(b => b.PercentDistilled.HasValue).OrderBy(b => b.PercentDistilled);

            var distillationsWithoutPercentDistilled = distillations.Where(b => !b.PercentDistilled.HasValue);

            // Both queries are lazy and are re-run by each Skip, ElementAt and Count call. This is
            // consistent only because changing SequenceId affects neither the filter nor the sort
            // key. LINQ OrderBy is stable, so rows with equal percentages keep their source order.
            for (int i = 0; distillationsWithPercentDistilled.Skip(i).Any(); i++)
            {
                distillationsWithPercentDistilled.ElementAt(i).SequenceId = i + 1;
            }

            for (int i = 0; distillationsWithoutPercentDistilled.Skip(i).Any(); i++)
            {
                // The offset is the count of rows that have a percentage. With three such rows,
                // the first row without one gets 3 + 0 + 1 = 4.
                distillationsWithoutPercentDistilled.ElementAt(i).SequenceId = (distillationsWithPercentDistilled.Count() + i) + 1;
            }
        }

        /// <summary>
        /// Validation runs before each message is generated, so every appended message carries the
        /// row's freshly computed error state.
        /// </summary>
        private static void ValidateDistillationItemsAndAddItemMessages(IEnumerable<IDistillation> distillations, UnitOfWorkMsg work)
        {
            foreach (var distillation in distillations)
            {
                distillation.ValidateError();

                AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(distillation));
            } 
        }

        /// <summary>
        /// The steps run in this order: set the value, revalidate the value neighbours, then set
        /// the percentage and revalidate the percentage neighbours. The row's own message is
        /// appended last, after its neighbours' messages, so it reflects every change made above.
        /// </summary>
        private static void UpdateDistillationMolecularWeight(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var distillationMolecularWeight = (IDistillationMolecularWeight)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            if (itemMsg.Doubles.TryGetValue("MolecularWeight", out var molecularWeight))
            {
                // NaN is how a message clears a value. It is stored as null so that HasValue
                // checks elsewhere treat the row as empty.
                distillationMolecularWeight.MolecularWeight = !double.IsNaN(molecularWeight) ? molecularWeight : null;

                // Neighbours are looked up by this row's current SequenceId, among rows whose
                // MolecularWeight is set.
                ValidateMolecularWeight(distillationMolecularWeight, assayType, work);
            }

            UpdatePercentDistilled(itemMsg, distillationMolecularWeight, assayType.MolecularWeights, work);

            AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(distillationMolecularWeight));
        }

        /// <summary>
        /// This follows the same steps as the molecular weight update, applied to Gravity and the
        /// assay's Gravities list.
        /// </summary>
        private static void UpdateDistillationGravity(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var distillationGravity = (IDistillationGravity)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            if (itemMsg.Doubles.TryGetValue("Gravity", out var gravity))
            {
                distillationGravity.Gravity = !double.IsNaN(gravity) ? gravity : null;

                ValidateGravity(distillationGravity, assayType, work);
            }

            UpdatePercentDistilled(itemMsg, distillationGravity, assayType.Gravities, work);

            AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(distillationGravity));
        }

        /// <summary>
        /// This follows the same steps as the molecular weight update, applied to Temperature and
        /// the assay's Temperatures list.
        /// </summary>
        private static void UpdateDistillationTemperature(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var distillationTemperature = (IDistillationTemperature)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            if (itemMsg.Doubles.TryGetValue("Temperature", out var temperature))
            {
                distillationTemperature.Temperature = !double.IsNaN(temperature) ? temperature : null;
                
                ValidateTemperature(distillationTemperature, assayType, work);
            }

            UpdatePercentDistilled(itemMsg, distillationTemperature, assayType.Temperatures, work);

            AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(distillationTemperature));
        }

        /// <summary>
        /// Used only for freshly created rows. It copies the value and the percentage, with NaN
        /// meaning unset, but does no neighbour validation and appends no dirty message. The caller
        /// builds the row's message itself.
        /// </summary>
        private static void AddDistillationMolecularWeight(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var distillationMolecularWeight = (IDistillationMolecularWeight)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            if (itemMsg.Doubles.TryGetValue("MolecularWeight", out var molecularWeight))
            {
                distillationMolecularWeight.MolecularWeight = !double.IsNaN(molecularWeight) ? molecularWeight : null;
            }

            if (itemMsg.Doubles.TryGetValue("PercentDistilled", out var percentDistilled))
            {
                distillationMolecularWeight.PercentDistilled = !double.IsNaN(percentDistilled) ? percentDistilled : null;
            }
        }

        /// <summary>
        /// This is the gravity form of the new-row value copy: Gravity and PercentDistilled, with
        /// no validation.
        /// </summary>
        private static void AddDistillationGravity(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var distillationGravity = (IDistillationGravity)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            if (itemMsg.Doubles.TryGetValue("Gravity", out var gravity))
            {
                distillationGravity.Gravity = !double.IsNaN(gravity) ? gravity : null;
            }

            if (itemMsg.Doubles.TryGetValue("PercentDistilled", out var percentDistilled))
            {
                distillationGravity.PercentDistilled = !double.IsNaN(percentDistilled) ? percentDistilled : null;
            }
        }

        /// <summary>
        /// This is the temperature form of the new-row value copy: Temperature and
        /// PercentDistilled, with no validation.
        /// </summary>
        private static void AddDistillationTemperature(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var distillationTemperature = (IDistillationTemperature)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            if (itemMsg.Doubles.TryGetValue("Temperature", out var temperature))
            {
                distillationTemperature.Temperature = !double.IsNaN(temperature) ? temperature : null;
            }

            if (itemMsg.Doubles.TryGetValue("PercentDistilled", out var percentDistilled))
            {
                distillationTemperature.PercentDistilled = !double.IsNaN(percentDistilled) ? percentDistilled : null;
            }
        }

        /// <summary>
        /// Revalidates the nearest rows on either side that still hold a temperature, and appends
        /// their messages.
        /// </summary>
        private static void ValidateTemperature(IDistillationTemperature distillationTemperature, IAssayType assayType, UnitOfWorkMsg work)
        {
            // Ordering by SequenceId descending makes FirstOrDefault pick the closest lower row.
            // For example, with rows 1 to 4 where row 3 has no temperature, editing row 4 picks
            // row 2. If there is no earlier row, the result is null and the helper skips it.
            var previousTemperature = assayType.Temperatures.OrderByDescending(b => b.SequenceId).FirstOrDefault(b => b.Temperature.HasValue && b.SequenceId < distillationTemperature.SequenceId);

            ValidateAndAddDistillationDirtyItemMessage(work, previousTemperature);

            var nextTemperature = assayType.Temperatures.OrderBy(b => b.SequenceId).FirstOrDefault(b => b.Temperature.HasValue && b.SequenceId > distillationTemperature.SequenceId);

            if (nextTemperature != null)
            {
                // The match is by name, ignoring case, against the current DirtyItems, which may
                // already include messages appended earlier in this unit of work.
                var item = work.DirtyItems.FirstOrDefault(item => string.Equals(item.Name, nextTemperature.Name, StringComparison.OrdinalIgnoreCase));

                // The next row may be cleared (NaN) later in this same batch but not yet
                // processed. Clearing it now, with default meaning null, keeps the validation
                // below from judging it by its stale value.
                if (item != null && item.Doubles != null && item.Doubles.TryGetValue("Temperature", out var nextValue) && double.IsNaN(nextValue))
                {
                    nextTemperature.Temperature = default;
                }
            }

            ValidateAndAddDistillationDirtyItemMessage(work, nextTemperature);
        }
        
        /// <summary>
        /// Gravity form of ValidateTemperature: it finds the nearest rows with a Gravity value and
        /// applies the same same-batch NaN clearing to the next one.
        /// </summary>
        private static void ValidateGravity(IDistillationGravity distillationGravity, IAssayType assayType, UnitOfWorkMsg work)
        {
            var previousGravity = assayType.Gravities.OrderByDescending(b => b.SequenceId)   
                .FirstOrDefault(b => b.Gravity.HasValue && b.SequenceId < distillationGravity.SequenceId);

            ValidateAndAddDistillationDirtyItemMessage(work, previousGravity);

            var nextGravity = assayType.Gravities.OrderBy(b => b.SequenceId)
                .FirstOrDefault(b => b.Gravity.HasValue && b.SequenceId > distillationGravity.SequenceId);

            if (nextGravity != null)
            {
                var item = work.DirtyItems.FirstOrDefault(item => string.Equals(item.Name, nextGravity.Name, StringComparison.OrdinalIgnoreCase));

                if (item != null && item.Doubles != null && item.Doubles.TryGetValue("Gravity", out var nextValue) && double.IsNaN(nextValue))
                {
                    nextGravity.Gravity = default;
                }
            }

            ValidateAndAddDistillationDirtyItemMessage(work, nextGravity);
        }
        
        /// <summary>
        /// Molecular weight form of ValidateTemperature, keyed on MolecularWeight.HasValue.
        /// </summary>
        private static void ValidateMolecularWeight(IDistillationMolecularWeight distillationMolecularWeight, IAssayType assayType, UnitOfWorkMsg work)
        {
            var previousMolecularWeight = assayType.MolecularWeights.OrderByDescending(b => b.SequenceId)
                .FirstOrDefault(b => b.MolecularWeight.HasValue && b.SequenceId < distillationMolecularWeight.SequenceId);

            ValidateAndAddDistillationDirtyItemMessage(work, previousMolecularWeight);

            var nextMolecularWeight = assayType.MolecularWeights.OrderBy(b => b.SequenceId)
                .FirstOrDefault(b => b.MolecularWeight.HasValue && b.SequenceId > distillationMolecularWeight.SequenceId);

            if (nextMolecularWeight != null)
            {
                var item = work.DirtyItems.FirstOrDefault(item => string.Equals(item.Name, nextMolecularWeight.Name, StringComparison.OrdinalIgnoreCase));

                if (item != null && item.Doubles != null && item.Doubles.TryGetValue("MolecularWeight", out var nextValue) && double.IsNaN(nextValue))
                {
                    nextMolecularWeight.MolecularWeight = default;
                }
            }

            ValidateAndAddDistillationDirtyItemMessage(work, nextMolecularWeight);
        }

        /// <summary>
        /// Only acts when the message carries a PercentDistilled entry. NaN clears the percentage,
        /// and the neighbours are then checked against the list passed in.
        /// </summary>
        private static void UpdatePercentDistilled(ItemMsg itemMsg, IDistillation distillation, IEnumerable<IDistillation> distillations, UnitOfWorkMsg work)
        {
            if (itemMsg.Doubles.TryGetValue("PercentDistilled", out var percentDistilled))
            {
                distillation.PercentDistilled = !double.IsNaN(percentDistilled) ? percentDistilled : null;

                ValidatePercentDistilled(distillation, distillations, work);
            }
        }

        /// <summary>
        /// Neighbours here are the nearest rows by SequenceId that have a PercentDistilled,
        /// whichever value fields they hold.
        /// </summary>
        private static void ValidatePercentDistilled(
            IDistillation distillation,
            IEnumerable<IDistillation> distillationItems,
            UnitOfWorkMsg work)
        {
            var previousDistillation = distillationItems.OrderByDescending(b => b.SequenceId)
                .FirstOrDefault(b => b.PercentDistilled.HasValue && b.SequenceId < distillation.SequenceId);

            ValidateAndAddDistillationDirtyItemMessage(work, previousDistillation);

            var nextDistillation = distillationItems.OrderBy(b => b.SequenceId)
                .FirstOrDefault(b => b.PercentDistilled.HasValue && b.SequenceId > distillation.SequenceId);

            if (nextDistillation != null)
            {
                var item = work.DirtyItems.FirstOrDefault(item => string.Equals(item.Name, nextDistillation.Name, StringComparison.OrdinalIgnoreCase));

                if (item != null && item.Doubles != null && item.Doubles.TryGetValue("PercentDistilled", out var nextValue) && double.IsNaN(nextValue))
                {
                    // Unlike the value validators, this stores NaN rather than null. A NaN still
                    // counts as HasValue, so the row keeps a percentage for ValidateError to
                    // examine until its own dirty message is processed.
                    nextDistillation.PercentDistilled = double.NaN; // to be validated
                }
            }

            ValidateAndAddDistillationDirtyItemMessage(work, nextDistillation);
        }

        /// <summary>
        /// A null row, meaning no neighbour exists, is ignored. Messages are appended without
        /// de-duplication, so one row may appear in DirtyItems several times, and later copies
        /// reflect later state.
        /// </summary>
        private static void ValidateAndAddDistillationDirtyItemMessage(UnitOfWorkMsg work, IDistillation distillation)
        {
            if (distillation != null)
            {
                distillation.ValidateError();

                AddDirtyItemMessage(work, GenerateItemMsgVisitor.GenerateItemMsg(distillation));
            }
        }

        /// <summary>
        /// Dispatches each removal by item type. An unknown type throws, and rows removed earlier
        /// in the loop stay removed.
        /// </summary>
        private static void UpdateRemovedItems(IAssayType assayType, UnitOfWorkMsg work)
        {
            foreach (ItemMsg itemMessage in work.RemovedItems)
            {
                switch (itemMessage.ItemType)
                {
                    case "FluidComponent":
                        FluidComponentBaseUpdateMethods.RemoveFluidComponent(assayType, itemMessage);
                        break;
                    case "DistillationTemperature":
                        RemoveDistillationTemperature(assayType, work, itemMessage);
                        break;
                    case "DistillationGravity":
                        RemoveDistillationGravity(assayType, work, itemMessage);
                        break;
                    case "DistillationMolecularWeight":
                        RemoveDistillationMolecularWeight(assayType, work, itemMessage);
                        break;
                    default:
                        throw new ArgumentException("Unknown item type");
                }
            }
        }

        /// <summary>
        /// The steps run in this order: capture the neighbours, shift the later SequenceIds down,
        /// remove the row, then revalidate the neighbours.
        /// </summary>
        private static void RemoveDistillationMolecularWeight(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var molecularWeight = (IDistillationMolecularWeight)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            // The neighbours must be found before renumbering. Afterwards, the row just above
            // would have the removed row's SequenceId, and the strict greater-than test would skip
            // it.
            var (previousDistillation, nextDistillation) = GetPreviousAndNextDistillations(molecularWeight, assayType.MolecularWeights);

            // Renumbering appends the shifted rows to work.DirtyItems. Neighbour messages added
            // below are appended after them.
            UpdateSequenceIdsForRemainingMolecularWeights(assayType, molecularWeight, work);

            // The row's own SequenceId is never decremented, so it can be removed after the
            // renumbering without affecting the shifted rows.
            assayType.RemoveDistillationMolecularWeight(molecularWeight);

            ValidateAndAddDistillationDirtyItemMessage(work, previousDistillation);

            ValidateAndAddDistillationDirtyItemMessage(work, nextDistillation);
        }

        /// <summary>
        /// Gravity removal follows the same sequence as the molecular weight removal, using the
        /// Gravities list.
        /// </summary>
        private static void RemoveDistillationGravity(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var gravity = (IDistillationGravity)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            var (previousDistillation, nextDistillation) = GetPreviousAndNextDistillations(gravity, assayType.Gravities);

            UpdateSequenceIdsForRemainingGravities(assayType, gravity, work);

            assayType.RemoveDistillationGravity(gravity);

            ValidateAndAddDistillationDirtyItemMessage(work, previousDistillation);

            ValidateAndAddDistillationDirtyItemMessage(work, nextDistillation);
        }

        /// <summary>
        /// Temperature removal follows the same sequence, ending in a helper that revalidates both
        /// neighbours.
        /// </summary>
        private static void RemoveDistillationTemperature(IAssayType assayType, UnitOfWorkMsg work, ItemMsg itemMsg)
        {
            var temperature = (IDistillationTemperature)
                assayType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);

            var (previousDistillation, nextDistillation) = GetPreviousAndNextDistillations(temperature, assayType.Temperatures);

            UpdateSequenceIdsForRemainingTemperatures(assayType, temperature, work);

            assayType.RemoveDistillationTemperature(temperature);

            // The neighbours are validated and appended only after the removal and renumbering, so
            // their messages carry the new SequenceIds.
            ValidateRecordsAndAddDistillationDirtyItemMessage(work, previousDistillation, nextDistillation);
        }
        
        /// <summary>
        /// Equivalent to calling ValidateAndAddDistillationDirtyItemMessage for the previous row
        /// and then the next row. Either may be null.
        /// </summary>
        private static void ValidateRecordsAndAddDistillationDirtyItemMessage(
            UnitOfWorkMsg work,
            IDistillation previousDistillation,
            IDistillation nextDistillation)
        {
            ValidateAndAddDistillationDirtyItemMessage(work, previousDistillation);
            ValidateAndAddDistillationDirtyItemMessage(work, nextDistillation);
        }

        /// <summary>
        /// Returns the closest rows below and above by SequenceId that have a PercentDistilled.
        /// Either may be null. Rows whose percentage is unset are skipped even when they sit
        /// directly next to the given row.
        /// </summary>
        private static (IDistillation previousDistillation, IDistillation nextDistillation) GetPreviousAndNextDistillations(IDistillation distillationItem, IEnumerable<IDistillation> distillations)
        {
            var  previousDistillation = distillations.OrderByDescending(b => b.SequenceId)
                .FirstOrDefault(b => b.PercentDistilled.HasValue && b.SequenceId < distillationItem.SequenceId);

            var nextDistillation = distillations.OrderBy(b => b.SequenceId)
                .FirstOrDefault(b => b.PercentDistilled.HasValue && b.SequenceId > distillationItem.SequenceId);

            return (previousDistillation, nextDistillation);
        }

        /// <summary>
        /// Closes the gap left by the removed row. Example: removing id 2 from ids 1 to 4 turns 3
        /// and 4 into 2 and 3. These two rows are appended to the dirty list.
        /// </summary>
        private static void UpdateSequenceIdsForRemainingTemperatures(IAssayType assayType, IDistillationTemperature temperature, UnitOfWorkMsg work)
        {
            // ToList materialises the filtered and sorted rows before any SequenceId is
            // decremented. The removed row itself is excluded, because its id is not greater than
            // itself.
            var temperatures = assayType.Temperatures.Where(b => b.SequenceId > temperature.SequenceId).OrderBy(item => item.SequenceId).ToList();

            var dirtyItems = new List<ItemMsg>(temperatures.Count);

            foreach (var item in temperatures)
            {
                item.SequenceId--;

                dirtyItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(item));
            }

            // The renumbered rows are appended in ascending order after any messages already
            // present. A null DirtyItems simply becomes the new list.
            work.DirtyItems = work.DirtyItems == null ? dirtyItems.ToArray() : work.DirtyItems.Concat(dirtyItems).ToArray();
        }
        
        /// <summary>
        /// Gravity form of the renumbering: every later row drops by one, and each one gets a
        /// regenerated dirty message.
        /// </summary>
        private static void UpdateSequenceIdsForRemainingGravities(IAssayType assayType, IDistillationGravity gravity, UnitOfWorkMsg work)
        {
            var gravities = assayType.Gravities.Where(b => b.SequenceId > gravity.SequenceId).OrderBy(item => item.SequenceId).ToList();

            var dirtyItems = new List<ItemMsg>(gravities.Count);

            foreach (var item in gravities)
            {
                item.SequenceId--;

                dirtyItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(item));
            }

            work.DirtyItems = work.DirtyItems == null ? dirtyItems.ToArray() : work.DirtyItems.Concat(dirtyItems).ToArray();
        }
        
        /// <summary>
        /// Molecular weight form of the same gap-closing renumbering.
        /// </summary>
        private static void UpdateSequenceIdsForRemainingMolecularWeights(IAssayType assayType, IDistillationMolecularWeight molecularWeight, UnitOfWorkMsg work)
        {
            var molecularWeights = assayType.MolecularWeights.Where(b => b.SequenceId > molecularWeight.SequenceId).OrderBy(item => item.SequenceId).ToList();
            
            var dirtyItems = new List<ItemMsg>(molecularWeights.Count);

            foreach (var item in molecularWeights)
            {
                item.SequenceId--;

                dirtyItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(item));
            }

            work.DirtyItems = work.DirtyItems == null ? dirtyItems.ToArray() : work.DirtyItems.Concat(dirtyItems).ToArray();
        }

        /// <summary>
        /// The ObjectId handle is tried first. The name lookup is used when the handle is unknown
        /// or maps to null. The name lookup's return value is ignored, so the result is whatever it
        /// leaves in simObject.
        /// </summary>
        private static ISimObject GetSimObjectByIdOrName(this IAssayType assayType, long objectId, string name)
        {
            if (!assayType.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out var simObject) || simObject == null)
            {
                assayType.TryGetSimObject(name, out simObject);
            }
            return simObject;
        }

        /// <summary>
        /// Appends by building a new array instead of changing the existing one. Any loop already
        /// iterating the old array is unaffected, and a null DirtyItems becomes a one-element
        /// array.
        /// </summary>
        private static void AddDirtyItemMessage(UnitOfWorkMsg work, ItemMsg newItemMessage)
        {
            work.DirtyItems = work.DirtyItems == null
                ? new[] { newItemMessage }
                : new List<ItemMsg>(work.DirtyItems) { newItemMessage }.ToArray();
        }
    }
}
