/*
 * Manages how a fluid type's display items, published control values and component subsets are
 * kept current and pushed to a connected session. A change of thermo type sends the session three
 * updates in order: all display items removed, all display items added, and then the fluid type
 * and its fluid components marked dirty. Published control values are stored by name, and some
 * names switch visibility flags or rebuild the method section. The solids, Henry, ions and
 * solvents component dictionaries are built on first read and then cached. Reference tracking,
 * data extensions and child lookup are passed on to helper objects held by the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.Shared;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Interfaces;
using System.Linq.Expressions;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using static SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport;

namespace SimCentral.Server.LibraryManagement.Engineering.Fluids
{
    public partial class FluidType : FluidComponentBase, IFluidType
    {
        /// <summary>
        /// Builds a two-state enumeration parameter named after the item's VarName and adds it to
        /// the dictionary under that same name. Any positive NumericValue maps to "On"; zero or a
        /// negative value maps to "Off". For example, 0.5 gives "On" and 0 gives "Off".
        /// </summary>
        private static void AddCheckOrRadioKey(ParameterDictionary dict, IFluidDisplayItem item)
        {
            var p = SimCentral.Server.LibraryManagement.Engineering.Parameters.LmParameterShared.CreateLmParameter(null, item.VarName);
            p.ParameterDataType = LmParameterDataType.Enumeration;
            p.ParameterType = "Enumeration";
            p.ParameterEnumValues = "On,Off";
            p.InstanceValue = item.NumericValue > 0 ? "On" : "Off";
            dict.Add(item.VarName, p);
        }

        public override ISimObject CopyItem(ISimObject parent, string newName)
        {
            // The copy is made by the FluidType constructor that takes the source object, placed
            // under the given parent with the new name.
            return new FluidType(parent, newName, this);
        }

        /// <see cref="ISimObject.Compile"/>
        public static WorkInProgress Compile(WorkInProgress work)
        {
            // Nothing is added to the work; the same instance goes back to the caller unchanged.
            return work;
        }


        public override bool TryGetChildByName(string childName, out ISimObject child)
        {
            // Only the children collection is searched; the component and display item
            // dictionaries are not part of this lookup.
            return children.TryGetSimObject(childName, out child);
        }

        /// <see cref="ISimObjectBaseVisitor.Accept"/>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            // The base visit runs first, and the fluid-type-specific visit runs after it on the
            // same visitor.
            base.Accept(visitor);
            VisitFluidType(visitor as SimCentral.Server.LibraryManagement.Engineering.Visitors.ILmSimObjectVisitor);
        }

        /// <see cref="ILmSimObjectVisitable.VisitFluidType"/>
        public void VisitFluidType(ILmSimObjectVisitor visitor)
        {
            visitor.VisitFluidType(this);
        }


        /// <summary>
        /// Does nothing when the new value equals the current ThermoType. Otherwise the order
        /// matters: removals are sent while the old type is still set, then the type changes, then
        /// additions and dirty updates are sent.
        /// </summary>
        public void ProcessFluidClassChange(string messageValue)
        {
            if (ThermoType != messageValue)
            {
                // Without a session service there is no client to notify, so only the ThermoType
                // assignment below takes effect.
                if (SimObject.SessionService != null) //skip if we aren't running in the NG environment
                {
                    // Removal is sent only if at least one of the seven display item dictionaries
                    // holds an item; an empty fluid type sends no removal update.
                    if (ParameterDisplayItemDictionary.Count > 0 || StartingValueDisplayItemDictionary.Count > 0 || MethodDisplayItemDictionary.Count > 0 || EquilibriumMethodDisplayItemDictionary.Count > 0 || PropertyMethodDisplayItemDictionary.Count > 0 || TransportDisplayItemDictionary.Count > 0 || ModelDisplayItemDictionary.Count > 0)
                    {
                        ProcessDisplayItemRemoval();
                    }
                }
                // The assignment runs inside a SuppressUOW scope that covers only this one set.
                using (new SuppressUOW(this))
                {
                    ThermoType = messageValue;
                }
                if (SimObject.SessionService != null) //skip if we aren't running in the NG environment
                {
                    // The count check runs again after the assignment, so the decision to send
                    // additions rests on the dictionaries as they stand once the new type is set.
                    if (ParameterDisplayItemDictionary.Count > 0 || StartingValueDisplayItemDictionary.Count > 0 || MethodDisplayItemDictionary.Count > 0 || EquilibriumMethodDisplayItemDictionary.Count > 0 || PropertyMethodDisplayItemDictionary.Count > 0 || TransportDisplayItemDictionary.Count > 0 || ModelDisplayItemDictionary.Count > 0)
                    {
                        ProcessDisplayItemAddition();
                    }
                    // A single update carries the fluid type and every fluid component as dirty
                    // items, so the client refreshes each component against the new class.
                    var work = new WorkInProgress();
                    work.AddDirtyItem(this);
                    //When changing the thermoType, we'll send an additional update for the 
                    //fluidComponents - they will all be dependent on the fluid class (like
                    //a radio button or enumeration) and may be able to change colors
                    foreach (var fc in fluidComponentDictionary.CloneValues())
                    {
                        work.AddDirtyItem(fc);
                    }
                    SimObject.SessionService.SendUpdate(work);
                }
            }
        }

        /// <summary>
        /// Gathers every item of all seven display item dictionaries into one WorkInProgress and
        /// sends it as a single removal update. The method uses SessionService directly, so callers
        /// must check that it is set, as ProcessFluidClassChange does.
        /// </summary>
        internal void ProcessDisplayItemRemoval()
        {
            WorkInProgress work = new WorkInProgress();
            foreach (IFluidDisplayItem item in ParameterDisplayItemDictionary)
            {
                work.AddRemovedItem(item);
            }

            foreach (IFluidDisplayItem item in StartingValueDisplayItemDictionary)
            {
                work.AddRemovedItem(item);
            }

            foreach (IFluidDisplayItem item in MethodDisplayItemDictionary)
            {
                work.AddRemovedItem(item);
            }

            foreach (IFluidDisplayItem item in EquilibriumMethodDisplayItemDictionary)
            {
                work.AddRemovedItem(item);
            }

            foreach (IFluidDisplayItem item in PropertyMethodDisplayItemDictionary)
            {
                work.AddRemovedItem(item);
            }

            foreach (IFluidDisplayItem item in TransportDisplayItemDictionary)
            {
                work.AddRemovedItem(item);
            }

            foreach (IFluidDisplayItem item in ModelDisplayItemDictionary)
            {
                work.AddRemovedItem(item);
            }
            SimObject.SessionService.SendUpdate(work);
        }

        /// <summary>
        /// Mirrors ProcessDisplayItemRemoval, going through the dictionaries in the same order and
        /// marking each item as new in a single update. It also needs SessionService to be set.
        /// </summary>
        internal void ProcessDisplayItemAddition()
        {
            WorkInProgress work = new WorkInProgress();
            foreach (IFluidDisplayItem item in ParameterDisplayItemDictionary)
            {
                work.AddNewItem(item);
            }

            foreach (IFluidDisplayItem item in StartingValueDisplayItemDictionary)
            {
                work.AddNewItem(item);
            }

            foreach (IFluidDisplayItem item in MethodDisplayItemDictionary)
            {
                work.AddNewItem(item);
            }

            foreach (IFluidDisplayItem item in EquilibriumMethodDisplayItemDictionary)
            {
                work.AddNewItem(item);
            }
            foreach (IFluidDisplayItem item in PropertyMethodDisplayItemDictionary)
            {
                work.AddNewItem(item);
            }

            foreach (IFluidDisplayItem item in TransportDisplayItemDictionary)
            {
                work.AddNewItem(item);
            }

            foreach (IFluidDisplayItem item in ModelDisplayItemDictionary)
            {
                work.AddNewItem(item);
            }

            SimObject.SessionService.SendUpdate(work);
        }

        /// <summary>
        /// The creating and validating flags stop this method from running while the object is
        /// being built, and from running again inside itself if checking an item leads back here.
        /// Model display items are not checked here; ValidateDisplayItemsForCopyOperation handles
        /// them.
        /// </summary>
        public void ValidateDisplayItems()
        {
            if (!creating && !validating)
            {
                validating = true;
                try
                {
                    // The key dictionary is built once per pass, so every item in all six
                    // dictionaries is checked against the same set of keys.
                    ParameterDictionary dict = BuildKeyDictionary();

                    foreach (IFluidDisplayItem item in ParameterDisplayItemDictionary)
                    {
                        ValidateDisplayItem(item, dict);
                    }
                    foreach (IFluidDisplayItem item in StartingValueDisplayItemDictionary)
                    {
                        ValidateDisplayItem(item, dict);
                    }
                    foreach (IFluidDisplayItem item in MethodDisplayItemDictionary)
                    {
                        ValidateDisplayItem(item, dict);
                    }
                    foreach (IFluidDisplayItem item in EquilibriumMethodDisplayItemDictionary)
                    {
                        ValidateDisplayItem(item, dict);
                    }
                    foreach (IFluidDisplayItem item in PropertyMethodDisplayItemDictionary)
                    {
                        ValidateDisplayItem(item, dict);
                    }
                    foreach (IFluidDisplayItem item in TransportDisplayItemDictionary)
                    {
                        ValidateDisplayItem(item, dict);
                    }
                }
                finally
                {
                    // The flag is reset in a finally block, so a check that throws does not stop
                    // later calls from running.
                    validating = false;
                }
            }
        }

        /// <summary>
        /// Runs the normal validation first, then asks each model display item to check its
        /// associated model types. Model items get only this check, not ValidateConditions.
        /// </summary>
        private void ValidateDisplayItemsForCopyOperation()
        {
            ValidateDisplayItems();
            foreach (IFluidDisplayItem item in ModelDisplayItemDictionary)
            {
                item.ValidateAssociatedModelTypes();
            }
        }

        /// <summary>
        /// An update goes to the client only when ValidateConditions returns true, unit-of-work
        /// updates are not suppressed and a session service is set; each such item gets an update
        /// of its own.
        /// </summary>
        private void ValidateDisplayItem(IFluidDisplayItem item, ParameterDictionary dict)
        {
            if (item.ValidateConditions(dict))
            {
                if (!suppressUOW && SimObject.SessionService != null)
                {
                    WorkInProgress work = new WorkInProgress();
                    work.AddDirtyItem(item);
                    SimObject.SessionService.SendUpdate(work);
                }
            }
        }

        /// <summary>
        /// Returns null for a name that was never published. It also returns null when the name was
        /// published with a null number, so the two cases cannot be told apart here.
        /// </summary>
        public double? PublishedValue(string name)
        {
            Tuple<FluidDisplayItemTemplateControlType, double?, string> value;
            if (!publishedValueDictionary.TryGetValue(name, out value))
            {
                return null;
            }
            return value.Item2;
        }

        /// <summary>
        /// Gives the text part of the published entry, or null for an unknown name.
        /// </summary>
        public string PublishedText(string name)
        {
            Tuple<FluidDisplayItemTemplateControlType, double?, string> value;
            if (!publishedValueDictionary.TryGetValue(name, out value))
            {
                return null;
            }
            return value.Item3;
        }

        /// <summary>
        /// Only the six listed control types are recorded; a publish with any other control type is
        /// ignored. A new name is always stored and handled. A known name is stored and handled
        /// again only when its number or text differs, so publishing "Henrys" with 1 twice fires
        /// once, and a later 0 fires again.
        /// </summary>
        public void Publish(string name, FluidDisplayItemTemplateControlType control, double? numericValue, string keyValue)
        {
            if (control == FluidDisplayItemTemplateControlType.OnOffSwitch
                || control == FluidDisplayItemTemplateControlType.RadioButton
                || control == FluidDisplayItemTemplateControlType.ComboBox
                || control == FluidDisplayItemTemplateControlType.CheckBox
                || control == FluidDisplayItemTemplateControlType.TextBox
                || control == FluidDisplayItemTemplateControlType.ProductTable)
            {
                if (!publishedValueDictionary.ContainsKey(name))
                {
                    AddToPublishedDictionaries(name, control, numericValue, keyValue);
                    ProcessPublishedEvent(name);
                }
                else
                {
                    // The comparison uses nullable semantics: a stored null number against a new 0
                    // counts as a change. A change of control type alone, with the same number and
                    // text, updates nothing.
                    if (PublishedValue(name) != numericValue || PublishedText(name) != keyValue)
                    {
                        AddToPublishedDictionaries(name, control, numericValue, keyValue);
                        ProcessPublishedEvent(name);
                    }
                }
            }
        }

        /// <summary>
        /// The full tuple is always overwritten. Switches and check boxes also store their number
        /// in the condition dictionary, with null stored as 0. Radio buttons and product tables
        /// store their text there. Combo boxes and text boxes are kept only in the value
        /// dictionary.
        /// </summary>
        private void AddToPublishedDictionaries(string name, FluidDisplayItemTemplateControlType control, double? numericValue, string keyValue)
        {
            publishedValueDictionary[name] = Tuple.Create(control, numericValue, keyValue);
            if (control == FluidDisplayItemTemplateControlType.OnOffSwitch || control == FluidDisplayItemTemplateControlType.CheckBox)
            {
                PublishedConditionDictionary[name] = (numericValue ?? 0);
            }
            else if (control == FluidDisplayItemTemplateControlType.RadioButton || control == FluidDisplayItemTemplateControlType.ProductTable)
            {
                PublishedConditionDictionary[name] = keyValue;
            }
        }

        /// <summary>
        /// Names are matched without regard to case, and only the first matching branch runs. A
        /// null published number compared with "&gt; 0" gives false, so the related visibility
        /// turns off.
        /// </summary>
        private void ProcessPublishedEvent(string name)
        {
            if (String.Equals(name, "Henrys", StringComparison.OrdinalIgnoreCase))
            {
                HenrySoluteVisibility = PublishedValue("Henrys") > 0;
            }
            else if (String.Equals(name, "HenryActivityOnByDefault", StringComparison.OrdinalIgnoreCase) && MethodDisplayItemDictionary?.FirstOrDefault(t => String.Equals(t.Name, "System", StringComparison.Ordinal))?.TextValue.Equals("Electrolyte NRTL",StringComparison.Ordinal)==true)
            {
                // "HenryActivityOnByDefault" sets the Henry activity visibility only when the
                // method item named "System" has the text "Electrolyte NRTL"; a positive value
                // shows it.
                HenryActivityVisibility = PublishedValue("HenryActivityOnByDefault") > 0;
            }
            else if (String.Equals(name, "HenryActivityOffByDefault", StringComparison.OrdinalIgnoreCase) && MethodDisplayItemDictionary?.FirstOrDefault(t => String.Equals(t.Name, "System", StringComparison.Ordinal))?.TextValue.Equals("Non-Random Two-Liquid (NRTL)", StringComparison.Ordinal) == true)
            {
                // "HenryActivityOffByDefault" works the same way, but only when the System method
                // text is "Non-Random Two-Liquid (NRTL)".
                HenryActivityVisibility = PublishedValue("HenryActivityOffByDefault") > 0;
            }
            else if ((String.Equals(name, "HenryActivityOnByDefault", StringComparison.OrdinalIgnoreCase) || String.Equals(name, "HenryActivityOffByDefault", StringComparison.OrdinalIgnoreCase))
                && MethodDisplayItemDictionary?.FirstOrDefault(t => String.Equals(t.Name, "System", StringComparison.Ordinal))?.TextValue.Equals("Electrolyte NRTL", StringComparison.Ordinal) != true
                && MethodDisplayItemDictionary?.FirstOrDefault(t => String.Equals(t.Name, "System", StringComparison.Ordinal))?.TextValue.Equals("Non-Random Two-Liquid (NRTL)", StringComparison.Ordinal) != true)
            {
                // Reached for either Henry activity name when the System text is anything else. It
                // is also reached when there is no System item or no method dictionary, because
                // the null-conditional chain then gives null, which is not true.
                HenryActivityVisibility = false;
            }
            else if (String.Equals(name, "Phase", StringComparison.OrdinalIgnoreCase))
            {
                // The key component visibility is on only for the exact, case-sensitive text
                // "VLLE"; "vlle" or a null text turns it off.
                KeyComponentVisibility = "VLLE".Equals(PublishedText("Phase"), StringComparison.Ordinal);
            }
            else if (String.Equals(name, "HRoute", StringComparison.OrdinalIgnoreCase))
            {
                // A "Custom" enthalpy route turns on the route and its three reference and
                // phase-change inputs together; any other text hides all four.
                EnthalpyRouteVisibility = "Custom".Equals(PublishedText("HRoute"), StringComparison.Ordinal);
                RefTVisibility = EnthalpyRouteVisibility;
                RefHVisibility = EnthalpyRouteVisibility;
                PhaseChangeTVisibility = EnthalpyRouteVisibility;
            }
            else if (!string.IsNullOrEmpty(PublishedText("Phase")) && string.Equals(name, "System", StringComparison.OrdinalIgnoreCase))
            {
                // A change to "System" rebuilds the method data section only after a non-empty
                // "Phase" text has been published; before that the change is just stored.
                SetupMethodDataSection();
            }
            else if (String.Equals(name, "HasSolids", StringComparison.OrdinalIgnoreCase))
            {
                // Solids visibility follows whether the published "HasSolids" number is positive.
                SolidVisibility = PublishedValue("HasSolids") > 0;
            }
        }

        /// <summary>
        /// Read-only view taken straight from the dataExtension helper.
        /// </summary>
        public IReadOnlyDictionary<Type, Object> DataExtensions
        {
            get
            {
                return dataExtension.DataExtensions;
            }
        }

        /// <summary>
        /// Read-only view of the helper's extensions keyed by name.
        /// </summary>
        public IReadOnlyDictionary<string, Object> NamedDataExtensions
        {
            get
            {
                return dataExtension.NamedDataExtensions;
            }
        }

        /// <see cref="IFluidType.SolidsFluidComponentDictionary"/>
        public ILmReadOnlySimObjectDictionary<IFluidComponent> SolidsFluidComponentDictionary
        {
            get
            {
                // The stale flag is checked only while the cache is empty. Once a value is cached,
                // it is returned as-is until the cache field is cleared.
                if (solidsFluidComponentDictionaryCache == null)
                {
                    if (staleFluidComponents)
                    {
                        // With stale components, the reduced collections are rebuilt first, so the
                        // solids subset comes from the fresh reduced set.
                        BuildReducedComponentsCollections();
                        PopulateSolidsComponents(reducedFluidComponentDictionary);
                    }
                    else if (solidsFluidComponentDictionary == null)
                    {
                        // If the subset was never filled, it is built from the reduced dictionary
                        // when one exists, and otherwise from the full component dictionary.
                        PopulateSolidsComponents(reducedFluidComponentDictionary ?? fluidComponentDictionary);
                    }
                    solidsFluidComponentDictionaryCache = solidsFluidComponentDictionary;
                }
                return solidsFluidComponentDictionaryCache;
            }
        }

        /// <see cref="IFluidType.HenryFluidComponentDictionary"/>
        public ILmReadOnlySimObjectDictionary<IFluidComponent> HenryFluidComponentDictionary
        {
            get
            {
                // Uses the same lazy caching scheme as the solids dictionary, applied to the Henry
                // components.
                if (henryFluidComponentDictionaryCache == null)
                {
                    if (staleFluidComponents)
                    {
                        BuildReducedComponentsCollections();
                        PopulateHenryComponents(reducedFluidComponentDictionary);
                    }
                    else if (henryFluidComponentDictionary == null)
                    {
                        PopulateHenryComponents(reducedFluidComponentDictionary ?? fluidComponentDictionary);
                    }
                    henryFluidComponentDictionaryCache = henryFluidComponentDictionary;
                }
                return henryFluidComponentDictionaryCache;
            }
        }
        /// <see cref="IFluidType.IonsFluidComponentDictionary"/>
        public ILmReadOnlySimObjectDictionary<IFluidComponent> IonsFluidComponentDictionary
        {
            get
            {
                // Uses the same lazy caching scheme, applied to the ion components.
                if (ionsFluidComponentDictionaryCache == null)
                {
                    if (staleFluidComponents)
                    {
                        BuildReducedComponentsCollections();
                        PopulateIonsComponents(reducedFluidComponentDictionary);
                    }
                    else if (ionsFluidComponentDictionary == null)
                    {
                        PopulateIonsComponents(reducedFluidComponentDictionary ?? fluidComponentDictionary);
                    }
                    ionsFluidComponentDictionaryCache = ionsFluidComponentDictionary;
                }
                return ionsFluidComponentDictionaryCache;
            }
        }

        public ILmReadOnlySimObjectDictionary<IFluidComponent> SolventsFluidComponentDictionary
        {
            get
            {
                // Uses the same lazy caching scheme, applied to the solvent components.
                if (solventsFluidComponentDictionaryCache == null)
                {
                    if (staleFluidComponents)
                    {
                        BuildReducedComponentsCollections();
                        PopulateSolventsComponents(reducedFluidComponentDictionary);
                    }
                    else if (solventsFluidComponentDictionary == null)
                    {
                        PopulateSolventsComponents(reducedFluidComponentDictionary ?? fluidComponentDictionary);
                    }
                    solventsFluidComponentDictionaryCache = solventsFluidComponentDictionary;
                }
                return solventsFluidComponentDictionaryCache;
            }
        }

        /// <see cref="IFluidType.IsSubsetOrSuperSet(IFluidType)"/>
        public bool IsSubsetOrSuperSet(IFluidType another)
        {
            // Returns true for the same object, for a null argument, or when either name set
            // contains the other. For example, {A,B} against {B} gives true, but {A,B} against
            // {B,C} gives false.
            return ReferenceEquals(this, another) || (another == null
                || this.ComponentNames.IsSupersetOf(another.ComponentNames)
                || this.ComponentNames.IsSubsetOf(another.ComponentNames));
        }

        /// <see cref="IFluidType.EqualsOrHasSameComponentNamesAs(IFluidType)"/>
        public bool EqualsOrHasSameComponentNamesAs(IFluidType another)
        {
            // Unlike IsSubsetOrSuperSet, a null argument gives false. The name sets must hold
            // exactly the same names, in any order.
            return ReferenceEquals(this, another) || (another != null && this.ComponentNames.SetEquals(another.ComponentNames));
        }

        public override void ProcessRename(ISimObject originator)
        {
            // The base rename runs first, then each model display item and each blend is told
            // about the same originator.
            base.ProcessRename(originator);
            foreach (var item in modelDisplayItemDictionary)
            {
                item.ProcessRename(originator);
            }
            foreach (var i in Blends)
            {
                i.ProcessRename(originator);
            }
        }

        /// <see cref="ISimulationReferenceSupport"/>
        public void AddExtension<T>(T dataExtension) where T : class
        {
            this.dataExtension.AddExtension(dataExtension);
        }

        /// <see cref="ISimulationReferenceSupport"/>
        public T GetExtension<T>() where T : class
        {
            return dataExtension.GetExtension<T>();
        }

        /// <see cref="ISimulationReferenceSupport"/>
        public void SetMethodDisplayItemDictionaryValue(string itemKey, string value)
        {
            // The item is looked up by key and its text is set. An ObjectUpdate for the reference
            // information is then sent through simulationReferenceSupport.
            methodDisplayItemDictionary[itemKey].TextValue = value;
            simulationReferenceSupport.UpdateReference(SimulationReferenceSupport.PropagationReason.ObjectUpdate, SimulationReferenceSupport.PropagationTarget.ReferenceInformation);
        }

        /// <see cref="ISimulationReferenceSupport"/>
        public void SetMethodDisplayItemDictionaryValue(string itemKey, double value)
        {
            // Same as the text overload, but it sets the numeric value of the method item.
            methodDisplayItemDictionary[itemKey].NumericValue = value;
            simulationReferenceSupport.UpdateReference(SimulationReferenceSupport.PropagationReason.ObjectUpdate, SimulationReferenceSupport.PropagationTarget.ReferenceInformation);
        }

        /// <see cref="ISimulationReferenceSupport"/>
        public void SetEquilibriumMethodDisplayItemDictionaryValue(string itemKey, double value)
        {
            // Sets the numeric value on the equilibrium method item, then sends the same
            // ObjectUpdate for the reference information.
            equilibriumMethodDisplayItemDictionary[itemKey].NumericValue = value;
            simulationReferenceSupport.UpdateReference(SimulationReferenceSupport.PropagationReason.ObjectUpdate, SimulationReferenceSupport.PropagationTarget.ReferenceInformation);
        }
        /// <see cref="ISimulationReferenceSupport"/>
        public void AddReferencedBy(long simId, long modelInstanceId, short index)
        {
            // The simulation id, model instance id and index together identify the reference being
            // added.
            simulationReferenceSupport.AddReferencedBy(simId, modelInstanceId, index);
        }

        /// <see cref="ISimulationReferenceSupport"/>
        public void RemoveReferencedBy(long simId, long modelInstanceId, short index)
        {
            // Removes the reference that matches the same three values used when it was added.
            simulationReferenceSupport.RemoveReferencedBy(simId, modelInstanceId, index);
        }

        /// <see cref="ISimulationReferenceSupport"/>
        public void UpdateReference(PropagationReason reason, PropagationTarget targetType, long objectId = -1)
        {
            // The index mapping is cleared before the update is passed on, and the old reduced
            // components are cleared after it. An objectId of -1 is used when the caller gives
            // none.
            IndexMapping = null;
            simulationReferenceSupport.UpdateReference(reason, targetType, objectId);
            OldReducedComponents?.Clear();
        }
    }
}
