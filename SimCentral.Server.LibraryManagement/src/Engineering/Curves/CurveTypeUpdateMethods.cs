/*
 * Applies one client unit-of-work message to a curve type model, handling removed items first,
 * then new items, then dirty items. After each non-null section the model's revision goes up by
 * one and a model-compile reference update is sent to its children. Each section also rewrites the
 * message's own item arrays, so the message goes back carrying the server's results: generated
 * table messages, cleared curve-set parameters, or rescaled points. Earlier sections can replace
 * or extend DirtyItems, which the later dirty section then loads. Objects are found by handle
 * first and by name second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using System.Globalization;

namespace SimCentral.Server.LibraryManagement.Engineering.Curves
{
    public static class CurveTypeUpdateMethods
    {
        /// <summary>
        /// Bools key that asks for a row to be inserted at a position instead of appended. It is
        /// also copied onto the echoed table message.
        /// </summary>
        private const string InsertRowItemMsgKey = "InsertRow";

        /// <summary>
        /// A null message does nothing. The three sections run in a fixed order and each depends on
        /// the one before it. Removals and new items may set work.DirtyItems, and the dirty section
        /// afterwards loads whatever array is there at that point. For example, adding a parametric
        /// variable puts one message per curve set into DirtyItems, and the dirty section then
        /// stores the 1.0 parameter on each set.
        /// </summary>
        public static void UpdateFromUnitOfWork(ICurveType curveType, UnitOfWorkMsg work)
        {
            // Only the first dirty item is examined, and only for the presence of the
            // IsBeingLoaded key; the key's value is not read.
            bool IsCurveTypeTableItemBeingLoaded(UnitOfWorkMsg unitOfWork)
            {
                return unitOfWork.DirtyItems != null &&
                       unitOfWork.DirtyItems.Length > 0 &&
                       unitOfWork.DirtyItems[0].ItemType == nameof(CurveTypeTable) &&
                       unitOfWork.DirtyItems[0].Bools != null &&
                       unitOfWork.DirtyItems[0].Bools.ContainsKey(nameof(MessagesBuilder.IsBeingLoaded));
            }

            if (work != null && work.RemovedItems != null)
            {
                // Called only in the removal path, and before any item is removed.
                curveType.StopIntegratingTopObject();
                UpdateRemovedItems(curveType, work);
                curveType.Revision++;
                curveType.UpdateReference(SimulationReferenceSupport.PropagationReason.ModelCompile, SimulationReferenceSupport.PropagationTarget.Children, curveType.ObjectId);
            }

            // UpdateNewItems replaces NewItems with the server-generated messages. It can also
            // replace DirtyItems, and the section below loads the replacement.
            if (work != null && work.NewItems != null)
            {
                UpdateNewItems(curveType, work);
                curveType.Revision++;
                curveType.UpdateReference(SimulationReferenceSupport.PropagationReason.ModelCompile, SimulationReferenceSupport.PropagationTarget.Children, curveType.ObjectId);
            }

            if (work != null && work.DirtyItems != null)
            {
                UpdateDirtyItems(curveType, work);
                curveType.Revision++; 

                // The revision has already been incremented by this point, so a table message
                // flagged as loading still bumps Revision but skips the reference propagation.
                if (IsCurveTypeTableItemBeingLoaded(work))
                {
                    return;
                }

                curveType.UpdateReference(SimulationReferenceSupport.PropagationReason.ModelCompile, SimulationReferenceSupport.PropagationTarget.Children, curveType.ObjectId);
            }
        }

        /// <summary>
        /// The foreach reads the array that DirtyItems held when the loop started. Messages
        /// appended below for renamed parametric variables are therefore not loaded here; they only
        /// travel back to the client.
        /// </summary>
        private static void UpdateDirtyItems(ICurveType curveType, UnitOfWorkMsg work)
        {
            foreach (ItemMsg itemMsg in work.DirtyItems)
            {
                // Items that match neither a handle nor a name are skipped without error.
                ISimObject simObject = curveType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);
                if (simObject == null)
                {
                    continue;
                }

                // The copy is rebuilt from the current work.DirtyItems on every pass. Messages
                // appended by an earlier rename in the same loop are therefore kept when a later
                // rename replaces the array again.
                List<ItemMsg> dirtyItems = work.DirtyItems.ToList();
                // Captured before the update below, because a rename changes simObject.Name and
                // the old name is still needed as the parameter key in each curve set.
                string previousName = simObject.Name;  // convenience local variable
                CurveTypeVariable curveVariable = simObject as CurveTypeVariable; // for a dependent curve variable to work the parametric curve variable must be renamed before it is used.
                UpdateFromUnitOfWorkDirtyItem(curveType, simObject, itemMsg);

                // Only a parametric variable that carries a "Rename" string triggers this. Each
                // curve set's parameter moves from the old key to the new one and keeps its value.
                // For example, renaming "P1" (value 2.5) to "P2" gives every set a clear message
                // {P1: ""}, removes P1, sets P2 = 2.5, and appends the set's full message.
                if (curveVariable?.CurveVariableType == CurveVariableType.Parametric && itemMsg.Strings != null && itemMsg.Strings.TryGetValue("Rename", out string newName))
                {
                    foreach (var curveSet in curveType.CurveSetDictionary)
                    {
                        // Read before RemoveParameter runs, because after removal the old key no
                        // longer holds the value.
                        double value = curveSet.Parameters[previousName];

                        // to clear the old parameter we need to submit an empty ItemMsg for this curveset moving forward
                        ItemMsg clearParameterItemMsg = GenerateItemMsgVisitor.CreateEmptyItemMsg(curveSet);
                        // send null value when clearing the parameters
                        clearParameterItemMsg.Strings = new Dictionary<string, string>{{previousName, string.Empty}};
                        curveSet.RemoveParameter(previousName);
                        dirtyItems.Add(clearParameterItemMsg);

                        // with the old parameter clean out no issues should arise
                        curveSet.SetParameters(newName, value);

                        // now generate a proper ItemMsg for transport
                        dirtyItems.Add(GenerateItemMsgVisitor.GenerateItemMsg(curveSet));
                    }

                    // The message's array is replaced with the extended copy, which holds the
                    // original items plus the clear and full messages for every curve set.
                    work.DirtyItems = dirtyItems.ToArray();
                }
            }
        }

        /// <summary>
        /// Rebuilds NewItems from scratch. Only curve variables, tables and curve sets are handled.
        /// Any other item type hits the default branch and is left out of the echoed NewItems. Each
        /// handled item contributes its own generated message plus any tables it causes to be
        /// created.
        /// </summary>
        private static void UpdateNewItems(ICurveType curveType, UnitOfWorkMsg work)
        {
            List<ItemMsg> result = new List<ItemMsg>();
            foreach (ItemMsg itemMsg in work.NewItems)
            {
                string itemType = itemMsg.ItemType;
                switch (itemType)
                {
                    case nameof(CurveTypeVariable):
                        // Creates the variable and rewrites the incoming message with the server's
                        // id, name and revision before loading the rest of it.
                        ICurveTypeVariable curveVariable = ProcessNewItemMsgForCurveTypeVariable(curveType, itemMsg);
                        result.Add(curveVariable.GenerateItemMsg());

                        // create a table row when dependent curve is created
                        if (curveVariable.CurveVariableType == CurveVariableType.Dependent)
                        {
                            // DefaultIfEmpty(null) makes the loop run once with a null set when no
                            // curve sets exist, which creates a single table not bound to any set.
                            // With three curve sets, three tables are created, one per set.
                            foreach (ICurveTypeCurveSet existingCurveSet in curveType.CurveSetDictionary.DefaultIfEmpty(null))
                            {
                                // The lookup uses the server-assigned name, which can differ from
                                // the requested name.
                                ICurveTypeTable curveTable = curveType.CreateAndAddCurveTable(curveType.DependentVariablesDictionary[curveVariable.Name], existingCurveSet);
                                result.Add(curveTable.GenerateItemMsg());
                            }
                        }

                        // A new parametric variable gets value 1.0 in every existing curve set.
                        // The full messages carrying that double replace DirtyItems, and the dirty
                        // section of UpdateFromUnitOfWork then loads them.
                        if (curveVariable.CurveVariableType == CurveVariableType.Parametric)
                        {
                            List<ItemMsg> dirtyItems = new List<ItemMsg>();
                            foreach (ICurveTypeCurveSet child in curveType.CurveSetDictionary)
                            {
                                ItemMsg curveSetUpdateMsg = GenerateItemMsgVisitor.GenerateItemMsg(child);
                                curveSetUpdateMsg.AddDouble(curveVariable.Name, 1.0);
                                dirtyItems.Add(curveSetUpdateMsg);
                            }

                            if (!dirtyItems.Any())
                            {
                                // When no curve set exists, DirtyItems is left as it was instead
                                // of being replaced by an empty array.
                                continue;   //No curveset exists, so we do not need work.DirtyItems and avoid IndexOutOfRangeException
                            }

                            work.DirtyItems = dirtyItems.ToArray();
                        }

                        break;

                    case nameof(CurveTypeTable):
                        // prime the data depending on the situation to create objects here.
                        ProcessNewItemsForCurveTypeTableOrTableRows(curveType, itemMsg, result);
                        break;

                    case nameof(CurveTypeCurveSet):
                        // Every parametric variable starts at this value on the new set, the same
                        // default used when a parametric variable is added to existing sets.
                        const double defaultCurveSetValue = 1.0;
                        ICurveTypeCurveSet curveSet = ProcessNewItemMsgForCurveTypeCurveSet(curveType, itemMsg);
                        foreach (var parVar in curveType.ParametricVariableDictionary)
                        {
                            curveSet.SetParameters(parVar.Name, defaultCurveSetValue);
                        }

                        result.Add(curveSet.GenerateItemMsg());
                    
                        // There should be just one curve set besides the model so that the dependent variable table is set to that curveset at creation.
                        // Else (on creation) for user to select which curve set uses which table
                        if (curveType.CurveSetDictionary.Count == 1)
                        {
                            // ToList takes a snapshot first, because the loop removes objects from
                            // and adds them back to the model that CurveTables enumerates.
                            var list = new List<ItemMsg>();
                            // All should have a row and column
                            foreach (ICurveTypeTable curveTable in curveType.CurveTables.ToList())
                            {
                                // remove table in model
                                curveType.RemoveSimObject(curveTable);
                                // update table
                                curveTable.AddCurveSet(curveSet);
                                // add table back to model.
                                curveType.AddSimObject(curveTable);
                                // update table on client.
                                ItemMsg newTableItemMsg = curveTable.GenerateItemMsg();
                                list.Add(newTableItemMsg);
                            }

                            // The rebound tables' messages replace DirtyItems rather than being
                            // appended to it.
                            work.DirtyItems = list.ToArray();
                        }
                        else
                        {
                            // With two or more sets, the new set gets one fresh table per
                            // dependent variable. For example, two dependent variables give two
                            // tables, both added to NewItems.
                            foreach (ICurveTypeVariable dependentVariable in curveType.DependentVariablesDictionary)
                            {
                                ICurveTypeTable curveTable = curveType.CreateAndAddCurveTable(dependentVariable, curveSet);
                                result.Add(curveTable.GenerateItemMsg());
                            }
                        }

                        break;
                    default:
                        continue;
                }
            }

            work.NewItems = result.ToArray();
        }

        /// <summary>
        /// Handles two kinds of table message. A "Dependent" string creates a new table for that
        /// dependent variable, and Doubles add or insert rows in the table the message's id or name
        /// refers to. Whichever table ends up in hand is echoed, with its Doubles adjusted so the
        /// client does not receive values it already holds.
        /// </summary>
        private static void ProcessNewItemsForCurveTypeTableOrTableRows(ICurveType curveType, ItemMsg itemMsg, List<ItemMsg> newItems)
        {
            ICurveTypeTable curveTable = null;

            /** Continue ONLY if a new table should be created.
             */
            bool wasAdded = ProcessNewItemMsgForCurveTableCreation(curveType, itemMsg, ref curveTable);

            /** If (NON-INITIAL) just move to the Creation of the table
             * With the added ability of changing the table heights to variable height, We can now add rows to a table normally.
             */
            curveTable = ProcessNewItemMsgForCurveTableRows(curveType, itemMsg, curveTable);

            // Null when neither creation nor row processing produced a table, or when the row
            // lookup failed; in that case nothing is echoed for this message.
            if (curveTable != null)
            {
                // CurveTypeTable->P&IDModel that needs update => add to UnitOfWork
                // Add any new curve tables
                ItemMsg generateItemMsg = curveTable.GenerateItemMsg();
                newItems.Add(generateItemMsg);

                if (itemMsg.Bools != null)
                {
                    // TryGetValue always assigns insert, so it is false when the key is absent and
                    // the check below stays well defined.
                    if (itemMsg.Bools.TryGetValue(InsertRowItemMsgKey, out bool insert))
                    {
                        generateItemMsg.AddBool(InsertRowItemMsgKey, insert);
                    }

                    // The generated message holds every row of the table. For an inserted
                    // TableItem row, the echo keeps only the incoming Doubles instead.
                    if (itemMsg.Bools.ContainsKey(nameof(MessagesBuilder.TableItem)) && insert)
                    {
                        // This is because (as a result of UpdateCurveTableRow) We are also returning rows with the new row. We don't want this
                        newItems[newItems.Count - 1].Doubles = itemMsg.Doubles;
                    }
                }

                // Clears the last message, which is the generated table message added above.
                if (wasAdded)
                {
                    // As the curve table is created knowing the x and y values, there is no need to send it to the client (as we already have it)
                    newItems[newItems.Count - 1].Doubles = null;
                }
            }
        }

        /// <summary>
        /// Creation happens only when Strings contains "Dependent". curveSet is never assigned, so
        /// the new table is not bound to a curve set. The dependent variable name must exist in
        /// DependentVariablesDictionary.
        /// </summary>
        private static bool ProcessNewItemMsgForCurveTableCreation(ICurveType curveType, ItemMsg itemMsg, ref ICurveTypeTable curveTable)
        {
            bool result = false;
            if (itemMsg.Strings != null)
            {
                ICurveTypeCurveSet curveSet = null;
                if (itemMsg.Strings.TryGetValue("Dependent", out string dependentVariableName))
                {
                    curveTable = curveType.CreateAndAddCurveTable(curveType.DependentVariablesDictionary[dependentVariableName], curveSet);
                    result = true;
                }
            }

            return result;
        }

        private static ICurveTypeVariable ProcessNewItemMsgForCurveTypeVariable(ICurveType curveType, ItemMsg itemMsg)
        {
            ICurveTypeVariable curveTypeVariable;
            // Strings must be non-null. When "Type" is missing, type stays null, so every value
            // other than "Parametric" creates a dependent variable.
            itemMsg.Strings.TryGetValue("Type", out string type);
            if (type == nameof(CurveVariableType.Parametric))
            {
                curveTypeVariable = curveType.AddParametricCurveVariable(itemMsg.Name);
            }
            else
            {
                curveTypeVariable = curveType.AddDependentCurveVariable(itemMsg.Name);
            }

            // The echoed message carries the server's id, its possibly altered name and its
            // revision; LoadFrom then reads the remaining properties from the same message.
            itemMsg.ObjectId = curveTypeVariable.ObjectId;
            itemMsg.Name = curveTypeVariable.Name; // BadNameCheck
            itemMsg.ObjectRevision = curveTypeVariable.Revision;
            curveTypeVariable.LoadFrom(itemMsg);
            return curveTypeVariable;
        }

        /// <summary>
        /// Doubles keys are integer flat indices: key 2k is the x value of row k and key 2k+1 its y
        /// value. Entries are taken in pairs after a numeric sort, so the dictionary must hold an
        /// even number of entries. Without Doubles, the table passed in is returned unchanged.
        /// </summary>
        private static ICurveTypeTable ProcessNewItemMsgForCurveTableRows(ICurveType curveType, ItemMsg itemMsg, ICurveTypeTable curveTable)
        {
            if (itemMsg.Doubles != null)
            {
                //Parse curve objectId and gets CurveTable from it
                curveTable = (CurveTypeTable) curveType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);
                if (curveTable == null)
                {
                    return null;
                }

                // Decide whether to insert or add. 
                bool insertRow = itemMsg.Bools != null && itemMsg.Bools.TryGetValue(InsertRowItemMsgKey, out bool insert) && insert;

                // Calling values here as a list, so we can sort them to enable easy access to all pairs of values for insertion, if required. The Dictionary type does not inherently support sorting. 
                var doubles = itemMsg.Doubles.OrderBy(element => int.Parse(element.Key, System.Globalization.CultureInfo.InvariantCulture)).ToList();

                if (insertRow)
                {
                    for (int i = 0; i < doubles.Count; i += 2)
                    {
                        // The row index comes from the x key. For example, keys "4" and "5" with
                        // values 1.5 and 3.0 insert the pair (1.5, 3.0) as row 2.
                        int rowNumber = int.Parse(doubles[i].Key, CultureInfo.InvariantCulture) / 2;
                        curveTable.InsertCurveTableRow(rowNumber, doubles[i].Value, doubles[i + 1].Value);
                    }
                }
                else
                {
                    for (int i = 0; i < doubles.Count; i += 2)
                    {
                        // When appending, the keys only fix the order; rows go to the end in
                        // ascending key order.
                        curveTable.AddCurveTableRow(doubles[i].Value, doubles[i + 1].Value);
                    }
                }
            }

            return curveTable;
        }

        /// <summary>
        /// Creates the set under the requested name and writes the server's id, name and revision
        /// back into the message before loading the rest of it.
        /// </summary>
        private static ICurveTypeCurveSet ProcessNewItemMsgForCurveTypeCurveSet(ICurveType curveType, ItemMsg itemMsg)
        {
            ICurveTypeCurveSet curveSet = curveType.AddCurveSet(itemMsg.Name);
            itemMsg.ObjectId = curveSet.ObjectId;
            itemMsg.Name = curveSet.Name; // BadNameCheck
            itemMsg.ObjectRevision = curveSet.Revision;
            curveSet.LoadFrom(itemMsg);
            return curveSet;
        }

        /// <summary>
        /// Iterates the array present at the start; messages appended to RemovedItems below are not
        /// processed themselves. Each removal of a dependent variable or curve set also removes its
        /// tables and reports them back to the client. Removing the last curve set instead rebinds
        /// its tables and reports them as dirty.
        /// </summary>
        private static void UpdateRemovedItems(ICurveType curveType, UnitOfWorkMsg work)
        {
            foreach (ItemMsg itemMsg in work.RemovedItems)
            {
                ISimObject currentSimObject = curveType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name);
                if (currentSimObject == null)
                {
                    continue;
                }
               
                // The object is checked against the revision the client sent before anything is
                // removed.
                currentSimObject.CheckVersionNumbers(itemMsg.ObjectRevision);
                // Table messages either remove the whole table or only some of its rows; other
                // item types are removed outright below.
                if (itemMsg.ItemType == nameof(CurveTypeTable))
                {
                    RemoveCurveTableOrCurveTableRows(curveType, itemMsg, currentSimObject);
                }
                else
                {
                    curveType.RemoveSimObject(currentSimObject);
                    // Tables tied to the removed dependent variable or curve set are already out
                    // of the model when this returns.
                    var affectedTables = RemoveRelatedCurveTableIfRemovedSimObjectIsDependentVariable(curveType, currentSimObject).ToList();

                    // If 'currentSimObject' is the last CurveSet, then update the CurveTable to use the underlying 'Model' curveset.
                    if (currentSimObject is CurveTypeCurveSet curveSet && curveType.CurveSetDictionary.Count == 0)
                    {
                        List<ItemMsg> dirtyItems = new List<ItemMsg>(affectedTables.Count);
                        foreach (ICurveTypeTable curveTable in affectedTables)
                        {
                            // Reset the CurveTable to the underlying model items.                             
                            curveTable.RemoveCurveSet(curveSet);
                            curveType.AddSimObject(curveTable);
                            ItemMsg newTableItemMsg = curveTable.GenerateItemMsg();
                            dirtyItems.Add(newTableItemMsg);
                        }

                        work.DirtyItems = dirtyItems.ToArray();
                    }
                    else
                    {
                        List<ItemMsg> removedItems = new List<ItemMsg>(affectedTables.Count);
                        // Built from the current RemovedItems, so table messages added for an
                        // earlier removal in this loop are carried forward.
                        removedItems.AddRange(work.RemovedItems);
                        foreach (ICurveTypeTable curveTable in affectedTables)
                        {
                            ItemMsg newTableItemMsg = GenerateItemMsgForRemovedCurveTable(curveTable);
                            removedItems.Add(newTableItemMsg);
                        }

                        work.RemovedItems = removedItems.ToArray();
                    }

                    // Clear messages for a removed parametric variable are appended to any
                    // existing DirtyItems, and the dirty section of UpdateFromUnitOfWork loads
                    // them afterwards.
                    var dirtyCurvesetItems = UpdateRelatedCurvesetsFromRemovedParametricVariable(curveType, currentSimObject);
                    if (dirtyCurvesetItems.Any())
                    {
                        List<ItemMsg> dirtyMessageItems = new List<ItemMsg>();
                        dirtyMessageItems.AddRange(work.DirtyItems ?? Array.Empty<ItemMsg>());
                        dirtyMessageItems.AddRange(dirtyCurvesetItems);
                        work.DirtyItems = dirtyMessageItems.ToArray();
                    }
                }
            }
        }

        /// <summary>
        /// Marks the table message with "RemoveTable", the same key
        /// RemoveCurveTableOrCurveTableRows checks to delete a whole table.
        /// </summary>
        private static ItemMsg GenerateItemMsgForRemovedCurveTable(ICurveTypeTable curveTable)
        {
            ItemMsg newTableItemMsg = curveTable.GenerateItemMsg();
            if (newTableItemMsg.Bools == null)
            {
                newTableItemMsg.Bools = new Dictionary<string, bool>();
            }

            newTableItemMsg.Bools.Add("RemoveTable", true);
            return newTableItemMsg;
        }

        /// <summary>
        /// Without Bools nothing happens. A "RemoveTable" key deletes the whole table, whatever its
        /// value. Otherwise every Bools key is a row index, so every key must parse as an integer.
        /// For example, {"0": true, "3": true} removes rows 0 and 3.
        /// </summary>
        private static void RemoveCurveTableOrCurveTableRows(ICurveType curveType, ItemMsg itemMsg, ISimObject simObject)
        {
            if (itemMsg.Bools == null)
            {
                return;
            }

            var curveTable = simObject as CurveTypeTable;

            if (itemMsg.Bools.ContainsKey("RemoveTable"))
            {
                curveType.RemoveSimObject(curveTable);
            }
            else
            {
                // The Select is lazy, so keys are parsed only when RemoveCurveTableRows enumerates
                // them.
                var dict = itemMsg.Bools.Keys.Select(key => int.Parse(key, CultureInfo.InvariantCulture));
                curveTable?.RemoveCurveTableRows(dict);
            }
        }

        /// <summary>
        /// A dependent variable matches tables by DependentVariableName, and a curve set matches
        /// tables by the name of their CurveSet, both compared ordinally. Any other object matches
        /// nothing. Matched tables are removed from the model and returned so the caller can report
        /// them.
        /// </summary>
        private static IEnumerable<ICurveTypeTable> RemoveRelatedCurveTableIfRemovedSimObjectIsDependentVariable(ICurveType curveType, ISimObject removedSimObject)
        {
            List<ICurveTypeTable> curveTypeTables = new List<ICurveTypeTable>();
            if (removedSimObject is CurveTypeVariable dependentVariable && dependentVariable.CurveVariableType == CurveVariableType.Dependent)
            {
                curveTypeTables = curveType.CurveTables.Where(e => e.DependentVariableName.Equals(removedSimObject.Name, StringComparison.Ordinal)).ToList();
            }
            else if (removedSimObject is CurveTypeCurveSet)
            {
                curveTypeTables = curveType.CurveTables.Where(e => e.CurveSet.Name.Equals(removedSimObject.Name, StringComparison.Ordinal)).ToList();
            }

            foreach (ICurveTypeTable cTable in curveTypeTables)
            {
                curveType.RemoveSimObject(cTable);
            }

            return curveTypeTables;
        }

        /// <summary>
        /// Applies only to a parametric variable, and only while curve sets exist. The parameter is
        /// removed from every set, and a clear message with that name mapped to an empty string is
        /// produced for each set.
        /// </summary>
        private static List<ItemMsg> UpdateRelatedCurvesetsFromRemovedParametricVariable(ICurveType curveType, ISimObject removedSimObject)
        {
            List<ItemMsg> updatedItems = new List<ItemMsg>();
            CurveTypeVariable var = removedSimObject as CurveTypeVariable;
            if (var?.CurveVariableType == CurveVariableType.Parametric && curveType.CurveSetDictionary.Count > 0)
            {
                foreach (ICurveTypeCurveSet curveSet in curveType.CurveSetDictionary)
                {
                    curveSet.RemoveParameter(var.Name);
                    ItemMsg clearParameterItemMsg = GenerateItemMsgVisitor.CreateEmptyItemMsg(curveSet);
                    clearParameterItemMsg.Strings = new Dictionary<string, string> { { var.Name, string.Empty } };
                    updatedItems.Add(clearParameterItemMsg);
                }
            }

            return updatedItems;
        }

        /// <summary>
        /// Loads the message into the object, then applies a rename and variable-unit information,
        /// graphical doubles, and type-specific table or curve-set changes. Finally it bumps the
        /// object's revision and copies the new value back into the message for the client.
        /// </summary>
        private static void UpdateFromUnitOfWorkDirtyItem(ICurveType curveType, ISimObject child, ItemMsg itemMsg)
        {
            child.LoadFrom(itemMsg);

            if (itemMsg.Strings != null)
            {
                // The result of RenameChild replaces child, so the steps that follow work on the
                // renamed object.
                child = UpdateFromUnitOfWorkDirtyItemStrings(curveType, child, itemMsg);
            }

            if (itemMsg.Doubles != null)
            {
                // Doubles go to the graphical update only when the object is an LmGraphicalObject;
                // the table and curve-set cases below still read them.
                LmGraphicalObject graphicalChild = child as LmGraphicalObject;
                if (graphicalChild != null)
                {
                    graphicalChild.UpdateDoubles(itemMsg.Doubles);
                }
            }

            string itemType = itemMsg.ItemType;
            switch (itemType)
            {
                case nameof(CurveTypeTable):
                    // Looked up again by id first, so the lookup still succeeds after a rename in
                    // this same message.
                    CurveTypeTable curveTable = curveType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name) as CurveTypeTable;
                    if (curveTable != null)
                    {
                        // Different scenario happens when the dirty message contains doubles, 
                        // because the doubles are used to modify the CurveTypeTable CurveItems

                        if (itemMsg.Doubles != null)
                        {
                            foreach (var doubleItem in itemMsg.Doubles)
                            {
                                // Each key is parsed as an integer cell index with the invariant
                                // culture.
                                curveTable.UpdateCurveTableCell(int.Parse(doubleItem.Key, CultureInfo.InvariantCulture), doubleItem.Value);
                            }
                        }

                        if (itemMsg.Strings != null)
                        {
                            if (itemMsg.Strings.TryGetValue("CurveBackgroundImage", out string imageLink))
                            {
                                curveTable.CurveBackgroundImage = imageLink;
                            }

                            // Axis limits are applied before the clip rectangle position and size.
                            UpdateCurveTableAxesMinMaxFromItemMsg(itemMsg, curveTable);
                            UpdateClipRectangleCoordinates(itemMsg, curveTable);
                        }
                    }

                    break;
                case nameof(CurveTypeCurveSet):
                    CurveTypeCurveSet curveSet = curveType.GetSimObjectByIdOrName(itemMsg.ObjectId, itemMsg.Name) as CurveTypeCurveSet;
                    // A curve-set message without Doubles changes nothing here beyond LoadFrom and
                    // the revision bump.
                    if (curveSet == null || itemMsg.Doubles == null)
                    {
                        break;
                    }

                    {
                        foreach (var doubleItem in itemMsg.Doubles)
                        {
                            curveSet.SetParameters(doubleItem.Key, doubleItem.Value);
                        }
                    }

                    break;
            }

            // The client reads the new revision from the echoed message.
            child.Revision++;
            itemMsg.ObjectRevision = child.Revision;
        }

        /// <summary>
        /// The current limits for each axis are captured before any new ones are set. A tuple stays
        /// null when the message did not touch that axis, and that axis is then not rescaled.
        /// Stored limits that are empty fall back to the data's min and max.
        /// </summary>
        private static void UpdateCurveTableAxesMinMaxFromItemMsg(ItemMsg itemMsg, CurveTypeTable curveTable)
        {
            // Check here if clip rectangle values are going to change.
            string originalXmin = XAxisMinLimit(curveTable);
            string originalXmax = XAxisMaxLimit(curveTable);

            bool minMaxEdited = SetCurveTableXAxisLimits(itemMsg, curveTable);
            Tuple<string, string> xLimits = minMaxEdited ? new Tuple<string, string>(originalXmin, originalXmax) : null;

            // originalXmin and originalXmax are reused here to hold the previous y limits.
            originalXmin = YAxisMinLimit(curveTable);
            originalXmax = YAxisMaxLimit(curveTable);
            minMaxEdited = SetCurveTableYAxisLimits(itemMsg, curveTable);
            Tuple<string, string> yLimits = minMaxEdited ? new Tuple<string, string>(originalXmin, originalXmax) : null;

            RescaleCurveDataAndAddDirtyDataToItemMsg(itemMsg, curveTable, xLimits, yLimits);
        }

        private static bool SetCurveTableXAxisLimits(ItemMsg itemMsg, CurveTypeTable curveTable)
        {
            bool minMaxEdited = false;
            if (itemMsg.Strings.TryGetValue("ClipRectangleMinX", out string minX))
            {
                curveTable.ClipRectangleMinX = minX;
                minMaxEdited = true;
            }

            if (itemMsg.Strings.TryGetValue("ClipRectangleMaxX", out string maxX))
            {
                curveTable.ClipRectangleMaxX = maxX;
                minMaxEdited = true;
            }

            return minMaxEdited;
        }

        private static bool SetCurveTableYAxisLimits(ItemMsg itemMsg, CurveTypeTable curveTable)
        {
            bool minMaxEdited = false;
            if (itemMsg.Strings.TryGetValue("ClipRectangleMinY", out string minY))
            {
                curveTable.ClipRectangleMinY = minY;
                minMaxEdited = true;
            }

            if (itemMsg.Strings.TryGetValue("ClipRectangleMaxY", out string maxY))
            {
                curveTable.ClipRectangleMaxY = maxY;
                minMaxEdited = true;
            }

            return minMaxEdited;
        }

        /// <summary>
        /// Rescales the stored points on each axis whose limits changed. If either axis changed, it
        /// adds the dependent variable name and every row to the message. For example, rows (1,10)
        /// and (2,20) are written as "0":1, "1":10, "2":2, "3":20.
        /// </summary>
        private static void RescaleCurveDataAndAddDirtyDataToItemMsg(ItemMsg itemMsg, CurveTypeTable curveTable, Tuple<string, string> previousXAxixLimits, Tuple<string, string> previousYAxisLimits)
        {
            if (previousXAxixLimits != null)
            {
                RescaleCurveData(curveTable, previousXAxixLimits, XAxisLimits(curveTable), true);
            }

            if (previousYAxisLimits != null)
            {
                RescaleCurveData(curveTable, previousYAxisLimits, YAxisLimits(curveTable), false);
            }

            if (previousXAxixLimits != null || previousYAxisLimits != null)
            {
                // add dirty CurveTable info ItemMsg to be sent back to all clients
                itemMsg.AddString("Dependent", curveTable.DependentVariableName);

                // n is always 2*i, so row i's x value goes under key 2i and its y value under key
                // 2i+1, matching the numbering that rows arrive with.
                int i = 0, n = 0;
                while (i < curveTable.CurveTableItems.Count)
                {
                    itemMsg.AddDouble(n.ToString(CultureInfo.InvariantCulture), curveTable.CurveTableItems[i].Item1);
                    itemMsg.AddDouble((n + 1).ToString(CultureInfo.InvariantCulture), curveTable.CurveTableItems[i].Item2);
                    i++;
                    n = i * 2;
                }
            }
        }

        /// <summary>
        /// Computed after the new limits are set, so it returns the post-edit range used as the
        /// rescale target.
        /// </summary>
        private static Tuple<string, string> XAxisLimits(CurveTypeTable curveTable)
        {
            string xMin = XAxisMinLimit(curveTable);
            string xMax = XAxisMaxLimit(curveTable);
            return new Tuple<string, string>(xMin, xMax);
        }

        /// <summary>
        /// When the stored limit is null or empty, it falls back to the largest x value; with no
        /// rows, the stored value is returned as it is.
        /// </summary>
        private static string XAxisMaxLimit(CurveTypeTable curveTable)
        {
            string xMax = curveTable.ClipRectangleMaxX;
            if (string.IsNullOrEmpty(xMax) && curveTable.CurveTableItems.Count > 0)
            {
                xMax = curveTable.CurveTableItems.Select(row => row.Item1).Max().ToString(CultureInfo.InvariantCulture);
            }

            return xMax;
        }

        /// <summary>
        /// Same fallback as XAxisMaxLimit but takes the smallest x value.
        /// </summary>
        private static string XAxisMinLimit(CurveTypeTable curveTable)
        {
            string xMin = curveTable.ClipRectangleMinX;
            if (string.IsNullOrEmpty(xMin) && curveTable.CurveTableItems.Count > 0)
            {
                xMin = curveTable.CurveTableItems.Select(row => row.Item1).Min().ToString(CultureInfo.InvariantCulture);
            }

            return xMin;
        }

        /// <summary>
        /// Same fallback using the largest y value.
        /// </summary>
        private static string YAxisMaxLimit(CurveTypeTable curveTable)
        {
            string yMax = curveTable.ClipRectangleMaxY;
            if (string.IsNullOrEmpty(yMax) && curveTable.CurveTableItems.Count > 0)
            {
                yMax = curveTable.CurveTableItems.Select(row => row.Item2).Max().ToString(CultureInfo.InvariantCulture);
            }

            return yMax;
        }

        /// <summary>
        /// Same fallback using the smallest y value.
        /// </summary>
        private static string YAxisMinLimit(CurveTypeTable curveTable)
        {
            string yMin = curveTable.ClipRectangleMinY;
            if (string.IsNullOrEmpty(yMin) && curveTable.CurveTableItems.Count > 0)
            {
                yMin = curveTable.CurveTableItems.Select(row => row.Item2).Min().ToString(CultureInfo.InvariantCulture);
            }

            return yMin;
        }

        /// <summary>
        /// Repeats the fallbacks of YAxisMinLimit and YAxisMaxLimit inline; a change to one should
        /// be made in both.
        /// </summary>
        private static Tuple<string, string> YAxisLimits(CurveTypeTable curveTable)
        {
            string yMin = curveTable.ClipRectangleMinY;
            if (string.IsNullOrEmpty(yMin) && curveTable.CurveTableItems.Count > 0)
            {
                yMin = curveTable.CurveTableItems.Select(row => row.Item2).Min().ToString(CultureInfo.InvariantCulture);
            }

            string yMax = curveTable.ClipRectangleMaxY;
            if (string.IsNullOrEmpty(yMax) && curveTable.CurveTableItems.Count > 0)
            {
                yMax = curveTable.CurveTableItems.Select(row => row.Item2).Max().ToString(CultureInfo.InvariantCulture);
            }

            return new Tuple<string, string>(yMin, yMax);
        }

        /// <summary>
        /// Maps one axis of every row linearly from the previous range onto the new one. Limits
        /// that fail to parse count as 0.0, and reversed ranges are swapped into ascending order. A
        /// previous range of zero width returns without changes, which avoids a division by zero.
        /// Each row is written back with its other coordinate unchanged.
        /// </summary>
        private static void RescaleCurveData(CurveTypeTable curveTypeTable, Tuple<string, string> previousRange, Tuple<string, string> newRange, bool xAxis)
        {
            double newMin = double.TryParse(newRange.Item1, NumberStyles.Float, CultureInfo.InvariantCulture, out double op1) ? op1 : 0.0;
            double newMax = double.TryParse(newRange.Item2, NumberStyles.Float, CultureInfo.InvariantCulture, out double op2) ? op2 : 0.0;
            double prevMin = double.TryParse(previousRange.Item1, NumberStyles.Float, CultureInfo.InvariantCulture, out double op3) ? op3 : 0.0;
            double prevMax = double.TryParse(previousRange.Item2, NumberStyles.Float, CultureInfo.InvariantCulture, out double op4) ? op4 : 0.0;

            if (newMin > newMax)
            {
                Swap(ref newMin, ref newMax);
            }

            if (prevMin > prevMax)
            {
                Swap(ref prevMin, ref prevMax);
            }

            double slopeNew = (newMax - newMin);
            double slopePrev = (prevMax - prevMin);

            if (Math.Abs(slopePrev) <= double.Epsilon)
            {
                return;    // Shouldn't be possible
            }

            for (int i = 0; i < curveTypeTable.CurveTableItems.Count; i++)
            {
                double newX = curveTypeTable.CurveTableItems[i].Item1;
                double newY = curveTypeTable.CurveTableItems[i].Item2;

                double previous = xAxis ? newX : newY;
                // For example, a previous range [0, 10] and a new range [0, 20] move x = 5 to 0 +
                // (20 / 10) * (5 - 0) = 10.
                double newValue = newMin + (slopeNew / slopePrev) * (previous - prevMin);
                if (xAxis)
                {
                    newX = newValue;
                }
                else
                {
                    newY = newValue;
                }

                curveTypeTable.UpdateCurveTableRow(i, newX, newY); // update the server-side LM
            }
        }

        private static void Swap(ref double d1, ref double d2)
        {
            double temp = d1;
            d1 = d2;
            d2 = temp;
        }

        /// <summary>
        /// Only keys that are present and non-empty are applied; missing ones leave the stored
        /// value unchanged.
        /// </summary>
        private static void UpdateClipRectangleCoordinates(ItemMsg itemMsg, CurveTypeTable curveTable)
        {
            if (itemMsg.Strings != null)
            {
                if (itemMsg.Strings.TryGetValue("ClipRectangleLocationX", out string x) && !string.IsNullOrEmpty(x))
                {
                    curveTable.ClipRectangleLocationX = x;
                }

                if (itemMsg.Strings.TryGetValue("ClipRectangleLocationY", out string y) && !string.IsNullOrEmpty(y))
                {
                    curveTable.ClipRectangleLocationY = y;
                }

                if (itemMsg.Strings.TryGetValue("ClipRectangleWidth", out string width) && !string.IsNullOrEmpty(width))
                {
                    curveTable.ClipRectangleWidth = width;
                }

                if (itemMsg.Strings.TryGetValue("ClipRectangleHeight", out string height) && !string.IsNullOrEmpty(height))
                {
                    curveTable.ClipRectangleHeight = height;
                }
            }
        }

        /// <summary>
        /// A rename runs first, so the unit details below are read from the renamed object. When a
        /// "ServerVarType" key is present on a curve variable, its units, tooltip and error flag
        /// are added to the message for the client.
        /// </summary>
        private static ISimObject UpdateFromUnitOfWorkDirtyItemStrings(ICurveType curveType, ISimObject child, ItemMsg itemMsg)
        {
            if (itemMsg.Strings.TryGetValue("Rename", out string newName))
            {
                child = UpdateFromUnitOfWorkDirtyItemRename(curveType, itemMsg, newName);
            }

            if (child != null && itemMsg.Strings.ContainsKey("ServerVarType"))
            {
                CurveTypeVariable curveTypeVar = child as CurveTypeVariable;
                if (curveTypeVar != null)
                {
                    itemMsg.AddString("ServerDisplayUnits", curveTypeVar.DisplayUnits);
                    itemMsg.AddString("InternalUnit", curveTypeVar.InternalUnit);
                    itemMsg.AddString("VarTypeStatusToolTip", curveTypeVar.VarTypeStatusToolTip);
                    itemMsg.AddBool("VarTypeError", curveTypeVar.VarTypeError);
                }
            }

            return child;
        }

        private static ISimObject UpdateFromUnitOfWorkDirtyItemRename(ICurveType curveType, ItemMsg itemMsg, string newName)
        {
            // The child is found by the message's Name, which is still the old name here, and the
            // object is renamed to newName.
            return curveType.RenameChild(itemMsg.Name, newName);
        }

        /// <summary>
        /// Tries the primary-key handle first. It falls back to the name when the handle is unknown
        /// or maps to null, and returns null when neither matches.
        /// </summary>
        private static ISimObject GetSimObjectByIdOrName(this ICurveType curveType, long objectId, string name)
        {
            if (!curveType.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out ISimObject result) || result == null)
            {
                curveType.TryGetSimObject(name, out result);
            }

            return result;
        }
    }
}
