namespace SimCentral.Server.ApplicationServices.UndoEngine.Assemblers
{
    using System.Linq;
    using Ixvoto.Utilities;
    using NewCode;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Assembalar to track undo record change for update UOM change
    /// </summary>
    public class UpdateUomCommandAssembler : UndoRedoAssembler
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateUomCommandAssembler"/> class.
        /// </summary>
        /// <param name="simObject"> The modified sim object.</param>
        /// <param name="uow">The Unit of work message </param>
        public UpdateUomCommandAssembler(ISimObject simObject, UnitOfWorkMsg uow)
            : base(simObject, uow)
        {
            AssertUtilities.IsNotNull(uow);
        }

        /// <inheritdoc/>
        public override Changeset TrackBeforeChanges(ISimulation simulation)
        {
            Changeset diffChangeSet = new Changeset();

            // Only the first dirty item is recorded, so the guard both skips the empty case and
            // means any further dirty items in the unit of work get no old value captured.
            if (UnitOfWork.DirtyItems != null && UnitOfWork.DirtyItems.Length > 0 && ParentObject is IModelBase)
            {
                // At this point we have not yet updated the model, so the diff changeset contains the values in the dirty item
                diffChangeSet = this.UpdateChangesetWithOldKey(simulation);
            }

            return diffChangeSet;
        }

        /// <inheritdoc/>
        public override void TrackBeforeUndo(Changeset changeset, ISimulation simulation)
        {
            // For redo, we need to pass in the 'new' work to undo
            if (!changeset.UnitOfWorkMsgPair.ContainsKey("New"))
            {
                // The "New" entry is added only once, so a changeset that is undone and redone
                // several times keeps the first captured new work instead of growing duplicates.
                UnitOfWorkMsg newWork = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
                // The new work shares the same dirty item array as the live unit of work rather
                // than a copy, so later edits to that array also show up in the redo data.
                newWork.DirtyItems = UnitOfWork.DirtyItems;
                changeset.UnitOfWorkMsgPair.Add("New", newWork);
            }
        }

        /// <summary>
        /// Update changeset with old item properties.
        /// </summary>
        /// <param name="simulation">Simulation to be called.</param>
        /// <returns>Updated changeset with old item properties.</returns>
        private Changeset UpdateChangesetWithOldKey(ISimulation simulation)
        {
            Changeset herOriginalChangeSet = new Changeset();

            UnitOfWorkMsg herUnitOfWorkMsg = UndoEngineUtilities.CreateUowMsgHeader(UnitOfWork);
            // A fresh item message is built from the first dirty item so the old values can be
            // written onto it without changing the incoming unit of work.
            ItemMsg itemMsg = UndoEngineUtilities.CreateItemMessage(UnitOfWork.DirtyItems.First());
            herUnitOfWorkMsg.AddDirtyItem(itemMsg);
            // This runs before the model is updated, so the units read from the simulation here
            // are still the old ones that undo must restore.
            this.UpdateChangesetWithUomProperties(herUnitOfWorkMsg, herOriginalChangeSet, simulation);
            herOriginalChangeSet.UnitOfWorkMsgPair.Add("Old", herUnitOfWorkMsg);

            return herOriginalChangeSet;
        }

        /// <summary>
        /// Update old changeset properties using the dirty information.
        /// </summary>
        /// <param name="uow">The new unit of work.</param>
        /// <param name="changeset">The changeset contains the old items.</param>
        /// <param name="simulation">simulation contains the item models</param>
        private void UpdateChangesetWithUomProperties(UnitOfWorkMsg uow, Changeset changeset, ISimulation simulation)
        {
            ItemMsg herItemMsg = GetDirtyItem(uow);
            this.SetDisplayUnits(simulation, changeset, herItemMsg);
            // The current slate name is stored with the changeset so undo can return to the slate
            // the change was made on.
            UpdateCurrentSlateNameChangeset(changeset, ((ISimulationInternal)simulation).CurrentSlateName);
        }

        /// <summary>
        /// Set item UOM properties using the new msg.
        /// </summary>
        /// <param name="simulation">Simulation contains the item models.</param>
        /// <param name="changeset">Changeset will contains the old Uom property.</param>
        /// <param name="newItem">The new item msg will contains the new Uom property.</param>
        private void SetDisplayUnits(ISimulation simulation, Changeset changeset, ItemMsg newItem)
        {
            // Any other item type records no unit values, but the slate name is still added and
            // the "Old" entry is still stored.
            switch (newItem.ItemType)
            {
                case "Variable":
                    SetVariableUom(simulation, newItem);
                    break;
                case "Parameter":
                    SetParameterUom(simulation, newItem);
                    break;
                case "VariableReference":
                    this.SetVariableReferenceUom(simulation, changeset, newItem);
                    break;
            }
        }

        /// <summary>
        /// Set variable reference UOM using the new msg.
        /// </summary>
        /// <param name="simulation">Simulation contains the item models.</param>
        /// <param name="changeset">Changeset will contains the old Uom property.</param>
        /// <param name="newItem">The new item msg will contains the new variable reference Uom.</param>
        private void SetVariableReferenceUom(ISimulation simulation, Changeset changeset, ItemMsg newItem)
        {
            ISimObject simObject;
            // If the handle does not resolve, or resolves to something other than a variable
            // reference, nothing is recorded for it.
            if (((ISimObject)simulation).PrimaryKeyDictionary.TryGetValueFromHandle(ProxyObjectId.GetIdFromProxyId(newItem.ObjectId), out simObject))
            {
                if (simObject is VariableReference variableReference)
                {
                    // The old units are read from the model's strings dictionary, which throws if
                    // the "VarRefDisplayUnit" key is absent.
                    this.UpdateVariableReferenceDisplayUnitsDirtyItem(newItem, variableReference.StringsDictionary["VarRefDisplayUnit"]);
                    UpdateVariableReferenceIsUserOverridesChangeset(newItem, changeset, variableReference.IsUserOverrides);
                }
            }
        }

        /// <summary>
        /// Set item parameter using the new msg.
        /// </summary>
        /// <param name="simulation">Simulation contains the item models.</param>
        /// <param name="newItem">The new item msg will contains the new parameter Uom.</param>
        private static void SetParameterUom(ISimulation simulation, ItemMsg newItem)
        {
            IParameterInstance parameter;
            // A found entry whose value is null is treated the same as a missing key and records
            // nothing.
            if (((ISimulationInternal)simulation).PrimaryKeyParameterDictionary.TryGetValue(ProxyObjectId.GetIdFromProxyId(newItem.ObjectId), out parameter) && parameter != null)
            {
                IParameterInstance parameterInstanceItem = parameter;

                UpdateDisplayUnitsDirtyItem(newItem, parameterInstanceItem.DisplayUnits);
                UpdateDisplayUnitsDirtyItem(newItem, parameterInstanceItem.IsUomSetByUser);
            }
        }

        /// <summary>
        /// Set item variable using the new msg.
        /// </summary>
        /// <param name="simulation">Simulation contains the item models.</param>
        /// <param name="newItem">The new item msg will contains the new variable Uom.</param>
        private static void SetVariableUom(ISimulation simulation, ItemMsg newItem)
        {
            if (((ISimulationInternal)simulation).PrimaryKeyVariableDictionary.TryGetValue(ProxyObjectId.GetIdFromProxyId(newItem.ObjectId), out (ISimObject, int) variable))
            {
                // The dictionary value pairs the owning kernel object with an index, and the
                // wrapper reads the variable's units through that pair.
                VariableWrapper variableWrapper = new VariableWrapper((ModelKernel)variable.Item1, variable.Item2);

                UpdateDisplayUnitsDirtyItem(newItem, variableWrapper.DisplayUnits);
                // Both the old units and the old user-set flag go on the same item, so undo
                // restores whether the unit was picked by the user as well as which unit it was.
                UpdateDisplayUnitsDirtyItem(newItem, variableWrapper.IsUomSetByUser);
            }
        }

        /// <summary>
        /// Get dirty items for the updaing UOM.
        /// </summary>
        /// <param name="uow">The unit of work to be used.</param>
        /// <returns>The dirty item for uom update.</returns>
        private static ItemMsg GetDirtyItem(UnitOfWorkMsg uow)
        {
            return uow.DirtyItems.First();
        }

        /// <summary>
        /// Add new display unit value for the dirty item.
        /// </summary>
        /// <param name="item">Dirty item for uom updat.</param>
        /// <param name="displayUnits">The new display units to be used.</param>
        private static void UpdateDisplayUnitsDirtyItem(ItemMsg item, string displayUnits)
        {
            // This property will never be found in the model and is there just for object compare, we don't want false dirty from commitChanges
            item.AddString("ServerDisplayUnits", displayUnits);
        }

        /// <summary>
        /// Add new display unit value for the dirty item.
        /// </summary>
        /// <param name="item">Dirty item for uom updat.</param>
        /// <param name="isUomSetByUser">The new display true or false.</param>
        private static void UpdateDisplayUnitsDirtyItem(ItemMsg item, bool isUomSetByUser)
        {
            // The parameter and variable paths both call this, so the bool overload is picked by
            // argument type and not by the method name.
            item.AddBool("IsUomSetByUser", isUomSetByUser);
        }

        /// <summary>
        /// Add current slate name for slate undo.
        /// </summary>
        /// <param name="changeset">The changeset to be updated.</param>
        /// <param name="slateName">The new slate name.</param>
        private static void UpdateCurrentSlateNameChangeset(Changeset changeset, string slateName)
        {
            // PropertyPair.Add is called once per changeset, so calling this twice on the same
            // changeset would try to add a duplicate key.
            changeset.PropertyPair.Add("CurrentSlateName", slateName);
        }

        /// <summary>
        /// Update variable reference dirty item.
        /// </summary>
        /// <param name="item">The item to be updated.</param>
        /// <param name="displayUnits">The new display units to be used.</param>
        private void UpdateVariableReferenceDisplayUnitsDirtyItem(ItemMsg item, string displayUnits)
        {
            AssertUtilities.AreEqual(item.ItemType, "VariableReference");

            // The name is copied from the incoming dirty item because the rebuilt item otherwise
            // lacks the name the variable reference is matched on.
            item.AddString("Name", this.UnitOfWork.DirtyItems.First().Strings["Name"]);
            item.AddString("VarRefDisplayUnit", displayUnits);
            // Display unit and unit are set to the same old value so that both are put back
            // together on undo.
            item.AddString("VarRefUnit", displayUnits);
        }

        /// <summary>
        /// UpdateVariableReferenceIsUserOverridesChangeset.
        /// </summary>
        /// <param name="item"> item.</param>
        /// <param name="changeset"> changeset.</param>
        /// <param name="isUserOverrides"> isUserOverrides true or false.</param>
        private static void UpdateVariableReferenceIsUserOverridesChangeset(ItemMsg item, Changeset changeset, bool isUserOverrides)
        {
            AssertUtilities.AreEqual(item.ItemType, "VariableReference");
            // True is stored as "Yes" and false as an empty string, matching the string form this
            // item uses rather than a bool.
            item.AddString("IsUserOverrides", isUserOverrides ? "Yes" : string.Empty);
            // The bool is also kept on the changeset under a separate key, so undo can read it
            // without parsing the item's string.
            changeset.PropertyPair.Add("UnitsOfMeasureUseTheValue", isUserOverrides);
        }
    }
}
