using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using NextGenServices.Proxy.ISimSessionService;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// User editable modeling equations. 
    /// </summary>
    public class Equation : GraphicalObject, IEquation, IDataPointsEntity
    {
        private static readonly Marshaler Marshaler = new Marshaler(typeof(Equation));
        private string formula = null;
        private string[] variableNames;
        private readonly ObservableCollection<IEquationElement> equationElements = new ObservableCollection<IEquationElement>();
        private readonly ObservableCollection<IVariable> variables = new ObservableCollection<IVariable>();
        private readonly IErrorInfoCollection errorList = new ErrorInfoCollection();
        private bool error;
        private string tooltip;
        private string conditionName;
        private string errorType;
        private string compList;
        private string startIteratorExpression;
        private string endIteratorExpression;
        private bool isCompList;

        /// <summary>
        /// create an equation in a simulation object.
        /// </summary>
        /// <param name="owner">Owner of equation.</param>
        /// <param name="name">Name of equation.</param>
        public Equation(IModel owner, string name)
            : base(owner, name, "Equation")
        {
        }

        /// <summary>
        /// create an equation in a simulation object.
        /// </summary>
        /// <param name="owner">Owner of equation.</param>
        /// <param name="item">ItemMsg from simulation.</param>
        public Equation(IModel owner, Messages.ItemMsg item)
            : base(owner, item, "Equation")
        {
            AssertUtilities.IsNotNull(item);
        }

        /// <summary>
        /// Gets and sets the equation formula.
        /// </summary>
        [MarshalKey]
        public string Formula
        {
            get
            {
                return formula ?? string.Empty;
            }

            set
            {
                SetProperty(ref formula, value, "Formula");
            }
        }

        /// <summary>
        /// Gets and sets the equation Start Iterator Expression.
        /// </summary>
        [MarshalKey]
        public string StartIteratorExpression
        {
            get
            {
                return startIteratorExpression;
            }

            set
            {
                SetProperty(ref startIteratorExpression, value, "StartIteratorExpression");
            }
        }

        /// <summary>
        /// Gets and sets the equation End Iterator Expression.
        /// </summary>
        [MarshalKey]
        public string EndIteratorExpression
        {
            get
            {
                return endIteratorExpression;
            }

            set
            {
                SetProperty(ref endIteratorExpression, value, "EndIteratorExpression");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the equation has an error.
        /// </summary>
        public bool IsError => Error;

        [MarshalKey]
        public bool Error
        {
            get
            {
                return error;
            }

            set
            {
                // Notifies under both "Error" and "IsError", so bindings may use either name.
                if (SetProperty(ref error, value, "Error"))
                {
                    OnPropertyChanged("IsError");
                }
            }
        }

        /// <summary>
        /// Gets a description of the equation errors. If there is not error, gets the set description.
        /// </summary>
        /// <value>
        /// Tooltip String.
        /// </value>
        [MarshalKey]
        public string ToolTip
        {
            get
            {
                // A null or empty server tooltip shows this default text instead.
                if (tooltip.IsNullOrEmpty())
                {
                    return "This equation is part of a square system.";
                }

                return tooltip;
            }

            set
            {
                SetProperty(ref tooltip, value, "ToolTip");
            }
        }

        /// <summary>
        /// Gets a value indicating whether the equation can be edited.
        /// </summary>
        public override bool Editable
        {
            get
            {
                // With no owner the equation counts as editable; otherwise it follows the owner.
                return Owner == null || Owner.Editable;
            }
        }

        /// <summary>
        /// Gets a value indicating whether the equation is read-only.
        /// </summary>
        public bool GuiReadOnlyObjectName
        {
            get
            {
                // if equation is not a part of a model (part of a flowsheet), readonly should be false
                return Owner.ModelType != null;
            }
        }

        /// <summary>
        /// The server reads a change of a library model's equation (the model editor's) in the model's unit of work,
        /// the equation being its dirty item; elsewhere an equation keys its own.
        /// </summary>
        public override Messages.UnitOfWorkMsg CreateUowMsg() => Owner?.Owner is ILibrary ? CreateUowMsg(Owner) : base.CreateUowMsg();

        /// <summary>
        /// Get/Set the name of variables in the variables array
        /// </summary>
        public string[] VariableNames
        {
            get
            {
                return variableNames;
            }

            set
            {
                SetProperty(ref variableNames, value, "VariableNames");
            }
        }

        /// <summary>
        /// Gets the variables on which this equation depends.
        /// </summary>
        public ObservableCollection<IVariable> Variables
        {
            get
            {
                return variables;
            }
        }

        /// <summary>
        /// Gets and sets the ConditionName
        /// </summary>
        [MarshalKey]
        public string ConditionName
        {
            get
            {
                return conditionName;
            }

            set
            {
                SetProperty(ref conditionName, value, "ConditionName");
            }
        }

        /// <summary>
        /// Gets the ErrorType, type is defined in NextGenServices.Proxy.ISimSessionService.SimSessionService.ErrorNumber
        /// </summary>
        [MarshalKey("EquationErrorType")]
        public string ErrorType
        {
            get
            {
                return errorType;
            }

            set
            {
                SetProperty(ref errorType, value, "ErrorType");
            }
        }

        /// <summary>
        /// Gets all the equation elements for this equation.
        /// </summary>
        /// 
        public ObservableCollection<IEquationElement> EquationElements { get { return equationElements; } }

        /// <summary>
        /// Gets the element at the specified index.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <returns>Element from element collection.</returns>
        public IEquationElement this[int index]
        {
            get
            {
                if (index >= 0 && index < equationElements.Count)
                {
                    return equationElements[index];
                }

                return null;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is a composition list equation.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is comp list equation; otherwise, <c>false</c>.
        /// </value>
        public bool IsCompList
        {
            get { return isCompList; }
            set
            {
                // Only a real change counts; turning the flag off clears CompList, and the
                // CompList setter then raises the CompList notification.
                if (SetProperty(ref isCompList, value, "IsCompList"))
                {
                    if (value == false)
                    {
                        CompList = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gets and sets the CompList(compoment lists).
        /// </summary>
        [MarshalKey]
        public string CompList
        {
            get
            {
                return compList;
            }
            set
            {
                // Comparing first means an unchanged string raises no notifications and leaves the
                // elements alone, which also stops the loop with IsCompList, whose setter assigns
                // null here.
                if (compList != value)
                {
                    compList = value;
                    
                    // A null comp list clears the comp-list flag without touching the elements, so
                    // elements from the previous list stay in the collection.
                    if (compList == null)
                    {
                        SetProperty(ref isCompList, false, "IsCompList");
                        OnPropertyChanged("CompList");
                        return;
                    }

                    // Removal runs before addition so that stale elements are gone before new ones
                    // take Count as their starting index; the final renumbering then fixes any
                    // gaps left by removals.
                    var list = GetComponents;
                    var changed = RemoveEquationsFromEquationElements(list, false);
                    changed = AddEquationsToEquationElements(list, changed);

                    if (changed)
                    {
                        int index = 0;
                        // Renumbers each element to its position in the new comp list, e.g. "B,A"
                        // after "A,B" gives B index 0 and A index 1. Single throws if a name
                        // appears twice in the list, so a comp list with duplicate names fails
                        // here.
                        foreach (var equationElement in list.Select(compName => EquationElements.Single(v => v.Name == compName)))
                        {
                            equationElement.Index = index++;
                        }
                    }

                    SetProperty(ref isCompList, true, "IsCompList");
                    OnPropertyChanged("CompList");
                }
            }
        }

        /// <summary>
        /// Adds Equations to equations collection
        /// </summary>
        private bool AddEquationsToEquationElements(IEnumerable<string> compNames, bool changed)
        {
            foreach (var compName in compNames)
            {
                if (!EquationElements.Any(element => element.Name == compName))
                {
                    // add the equation element reference
                    var index = EquationElements.Count;
                    EquationElements.Add(new EquationElement(this, index, compName));
                    changed = true;
                }
            }            
            return changed;
        }

        /// <summary>
        /// Removes the EquationElements from equation. (We are removing equation elements for cases where we are creating 
        /// composition list that are shorter than the prior composition list.)
        /// </summary>
        private bool RemoveEquationsFromEquationElements(List<string> compNames, bool changed)
        {
            // Iterates over a copy because elements are removed from the live collection inside
            // the loop.
            foreach (var equationElement in EquationElements.ToList())
            {
                if (!compNames.Any(name => name == equationElement.Name))
                {
                    // Remove the equation element reference
                    int index = EquationElements.IndexOf(equationElement);
                    EquationElements.RemoveAt(index);
                    changed = true;
                }
            }
            return changed;
        }

        /// <summary>
        /// Gets the equation errors.
        /// </summary>
        /// <value>
        /// The errors.
        /// </value>
        public IErrorInfoCollection ErrorList
        {
            get { return this.errorList; }
        }

        /// <summary>
        /// Updates the errors from comfirmation.
        /// </summary>
        /// <param name="errorInfo">The error information.</param>
        [CLSCompliant(false)]
        public void UpdateErrors(IErrorInfo<ModelErrorType> errorInfo)
        {
            if (errorInfo == null)
            {
                return;
            }

            // Any error type other than Valid sets the error flag; the error type string keeps the
            // enum name.
            this.Error = (errorInfo.ErrorType) != ModelErrorType.Valid;
            this.ErrorType = errorInfo.ErrorType.ToString();
            this.ToolTip = errorInfo.Tooltip;
            this.ErrorList.ProcessUpdate(errorInfo);
            // Raised again explicitly so bindings refresh even when the type string did not
            // change.
            OnPropertyChanged("ErrorType");
        }

        /// <summary>
        /// Gets a collection of element names.
        /// </summary>
        [MarshalKey]
        public List<string> GetComponents
        {
            get
            {
                var components = new List<string>();
                if (!string.IsNullOrEmpty(this.CompList))
                {
                    // Splits on commas only, with no trimming, so "A, B" yields the names "A" and
                    // " B"; an empty or null comp list gives an empty list.
                    components.AddRange(this.CompList.Split(',').ToList());
                }
                return components;
            }
        }


        #region Private Methods

        /// <summary>
        /// Processes the DirtyItemMsg Booleans
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
        {
            // Only keys marked with MarshalKey are copied from the message.
            Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
        }

        /// <summary>
        /// Processes the DirtyItemMsg Doubles
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
        {
            // No Marshaler.ProcessDoubles since no doubles to process for equations.
            throw new DoesNotExecuteException("this simulation object subclass does not process these types");
        }

        /// <summary>
        /// Processes the DirtyItemMsg Integers
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
        {
            base.ProcessDirtyItemMsgInts(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
        }

        /// <summary>
        /// Method to process dirty item message strings
        /// </summary>
        /// <param name="itemMsg">The item MSG.</param>
        public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
        {
            // Base string processing runs first, so the keyed properties and the elements are
            // applied over the base state.
            ProcessDirtyItemMsgStringsWithPropagationToBase(itemMsg);
            Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);

            ProcessDirtyItemMsgStringForEquationElements(itemMsg);
        }

        /// <summary>
        /// Processes the dirty item MSG values strings for equation elements.
        /// </summary>
        private void ProcessDirtyItemMsgStringForEquationElements(Messages.ItemMsg item)
        {
            // Element strings are processed only for objects in the simulation namespace, and only
            // for comp-list equations.
            if (!PrimaryKeyInfo.InSimulationNamespace || equationElements == null)
            {
                return;
            }

            // if the element is not a comp list do nothing
            if (!IsCompList)
            {
                return;
            }

            // Add a list
            if (this.compList != null)
            {
                var nameStringList = GetComponents;
                for (int index = 0; index < nameStringList.Count; index++)
                {
                    var attributeName = nameStringList[index];
                    var element = equationElements.FirstOrDefault(e => e.Name == attributeName);
                    if (element != null)
                    {
                        ProcessStrings(item, attributeName, equationElements.IndexOf(element));
                    }
                }
            }
        }

        /// <summary>
        /// This method fills data into the equation element.
        /// </summary>
        private void ProcessStrings(Messages.ItemMsg item, string name, int index)
        {
            // Keys are formatted with the current culture, so they must match the server's
            // attribute names exactly, e.g. "BadgeColor[A]".
            var attributeName = string.Format(CultureInfo.CurrentCulture, "BadgeColor[{0}]", name);

            string property;
            if (item.Strings.TryGetValue(attributeName, out property))
            {
                BadgeColor badgeColor;
                if (Enum.TryParse(property, out badgeColor))
                {
                    // The index is the element's position in the collection, found by name by the
                    // caller, so the collection order need not match the comp-list order.
                    equationElements[index].BadgeColor = badgeColor;
                }
            }

            string attributeNameforSquareEquationName;
            // for composition list equation, base the name on the index of the list
            if (Owner is IFlowsheet)
            {
                attributeNameforSquareEquationName = equationElements[index].EquationElementName;
            }
            else
            {
                attributeNameforSquareEquationName = string.Format(CultureInfo.CurrentCulture, "{0}.{1}", Owner.Name, equationElements[index].EquationElementName);
            }

            attributeName = string.Format(CultureInfo.CurrentCulture, "Formula[{0}]", attributeNameforSquareEquationName);
            string formulaString;
            if (item.Strings.TryGetValue(attributeName, out formulaString))
            {
                equationElements[index].Formula = formulaString;
            }

            attributeName = string.Format(CultureInfo.CurrentCulture, "EquationElementErrorType[{0}]", attributeNameforSquareEquationName);
            string errorTypeString;
            if (item.Strings.TryGetValue(attributeName, out errorTypeString))
            {
                equationElements[index].ErrorType = errorTypeString;
            }

            attributeName = string.Format(CultureInfo.CurrentCulture, "ToolTip[{0}]", attributeNameforSquareEquationName);
            string toolTipString;
            if (item.Strings.TryGetValue(attributeName, out toolTipString))
            {
                equationElements[index].ToolTip = toolTipString;
            }

            if (equationElements[index].ErrorList.ProcessUpdate(item))
            {
                // The cast result is not checked, so every element must implement
                // IInternalEquationElement or this line throws.
                var internalEquationElement = equationElements[index] as IInternalEquationElement;
                internalEquationElement.OnPropertyChanged("ErrorList");
            }
        }

        /// <summary>
        /// Gets a reference to the owner collection.
        /// </summary>
        public override ISimObjectCollection OwnerCollection
        {
            // Asserts the owner is a Model and casts to it; an equation owned by any other kind of
            // object fails here, so the owner collection is only reachable through a Model.
            get
            {
                AssertUtilities.IsKindOf(this.Owner, typeof(Model));
                return ((Model)this.Owner).Equations;
            }
        }


        /// <summary>
        /// Processes item msg's in list in order that they appear.
        /// </summary>
        /// <param name="items">An array of item messages.</param>
        public override void ProcessUnitOfWorkCleanItems(Messages.ItemMsg[] items)
        {
            base.ProcessUnitOfWorkCleanItems(items);
            // A clean unit of work is a full snapshot, so the variable list is rebuilt from
            // scratch rather than merged.
            variables.Clear();
            foreach (var item in items)
            {
                //Reattaches variables to each equation
                if (item.ItemType == "Variable")
                {
                    var execSys = this.Owner as Model;
                    if (execSys != null)
                    {
                        // Reuses the simulation's existing variable instance when one has the same
                        // ObjectId, so the equation and the simulation share one object; a new
                        // Variable is created only when none is found.
                        IVariable variable = execSys.Sim.AllVariablesInSimulation.FirstOrDefault(x => x.ObjectId == item.ObjectId);
                        if (variable != null)
                        {
                            variable.ProcessDirtyItemMsg(item);
                            variables.Add(variable);
                        }
                        else
                        {
                            variable = new Variable(this, item);
                            variable.ProcessDirtyItemMsg(item);
                            variables.Add(variable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to process new item messages
        /// </summary>
        /// <param name="items">An array of item messages.</param>
        public override void ProcessUnitOfWorkNewItems(Messages.ItemMsg[] items)
        {
            base.ProcessUnitOfWorkNewItems(items);
            foreach (var item in items)
            {
                // Process new Item Message for variables on equations
                if (item.ItemType == "Variable")
                {
                    // Variables are attached only when the owner is a Model; under any other
                    // owner, variable items are ignored.
                    var model = Owner as Model;
                    if (model != null)
                    {
                        IVariable variable = model.Sim.AllVariablesInSimulation.FirstOrDefault(x => x.ObjectId == item.ObjectId);
                        if (variable != null)
                        {
                            variable.ProcessDirtyItemMsg(item);
                            variables.Add(variable);
                        }
                        else
                        {
                            variable = new Variable(this, item);
                            variable.ProcessDirtyItemMsg(item);
                            variables.Add(variable);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Method to process dirty item messages
        /// </summary>
        /// <param name="items">An array of item messages.</param>
        public override void ProcessUnitOfWorkDirtyItems(Messages.ItemMsg[] items)
        {
            base.ProcessUnitOfWorkDirtyItems(items);
            foreach (var item in items)
            {
                // Dirty and removed items are matched by Name, not ObjectId, so two variables with
                // the same name resolve to the first match.
                IVariable variable = variables.FirstOrDefault(x => x.Name == item.Name);
                variable?.ProcessDirtyItemMsg(item);
            }
        }

        /// <summary>
        /// Method to process Removed Item messages
        /// </summary>
        /// <param name="items">An array of item messages.</param>
        public override void ProcessUnitOfWorkRemovedItems(Messages.ItemMsg[] items)
        {
            base.ProcessUnitOfWorkRemovedItems(items);
            foreach (var item in items)
            {
                IVariable variable = variables.FirstOrDefault(x => x.Name == item.Name);

                if (variable != null)
                {
                    variables.Remove(variable);
                }
            }
        }

        /// <summary>
        /// Pre-delete the specified item.  This gets called just prior to removing the sim object from the simulation.
        /// Good to do  cleanup in here.
        /// </summary>
        public override void PreDelete()
        {
            // If there is only a partial containment made of child simulation
            // objects, this object should clean up the objects that it
            // contains, so do that here.
            PreDeleteVariables();
            // Elements are pre-deleted before the error list is cleared, for the data-binding
            // reason noted below.
            PreDeleteEquationElements();

            // NOTE the following code is after predeleting the equation elements
            // this is because we have data binding between equation element and SimObjects
            // we need to keep the SimObject to unsubscribe data binding properly
            errorList.Clear();
        }

        /// <summary>
        /// This method performs the pre-delete on any variables added to this equation.
        /// </summary>
        private void PreDeleteVariables()
        {
            foreach (var iVariable in variables)
            {
                iVariable.PreDelete();
            }

            variables.Clear();
        }

        /// <summary>
        /// This method performs the pre-delete on equation elements in this equation.
        /// </summary>
        private void PreDeleteEquationElements()
        {
            foreach (var equationElement in equationElements)
            {
                var internalEquationElement = equationElement as IInternalEquationElement;
                // Assumes every element implements IInternalEquationElement; the cast result is
                // not checked.
                internalEquationElement.PreDelete();
            }
            equationElements.Clear();
        }
        #endregion

        #region IDataPointsEntity Implementations
        /// <summary>
        /// Gets/sets IData
        /// </summary>
        public long ObjectKey { get; set; }

        /// <summary>
        /// Processes response from invocation request call for IData properties.
        /// </summary>
        /// <param name="entity">Json response</param>
        public void ProcessEntity(EntityParser entity)
        {
            // No ERROR Processing
            Marshaler.UnmarshalIDataProperties(entity, this);
        }

        ///<Summary>
        ///Register for IData
        ///</Summary>
        public void RegisterIDataPropertiesForElement()
        {
            foreach (var element in this.EquationElements)
            {
                // Subscribing Errors.Errors in JSON Format as parameter  
                Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValuesForArrays(ObjectId, this, EngType, element.Name, IDataKey.Errors, false);
            }
        }

        /// <summary>
        /// Update Error from data point update
        /// </summary>
        /// <param name="runtimeData">ErrorInfo returned for IData</param>
        public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
        {
            // Check Error Key
            if (runtimeData.Value != null && runtimeData.AttributeKey == IDataKey.Errors )
            {
                IErrorInfo<ModelErrorType> errorInfo = EntityParser.GetErrorInfo<ModelErrorType>(runtimeData.Value as string);
                // An element key routes the error to the matching equation element; without one,
                // the error applies to the equation itself.
                if (!string.IsNullOrWhiteSpace(runtimeData.ElementKey))
                {
                    UpdateEquationElementError(runtimeData, errorInfo);
                }
                else
                {
                    UpdateErrors(errorInfo);
                }
            }
        }

        /// <summary>
        /// Update Equation Element Error
        /// </summary>
        /// <param name="runtimeData">RuntimeData Error Information</param>
        /// <param name="errorInfo">IErrorInfo model error type</param>
        private void UpdateEquationElementError(RuntimeData<object> runtimeData, IErrorInfo<ModelErrorType> errorInfo)
        {
            // No element with that name is a silent no-op, which covers elements removed by a
            // comp-list change.
            var equationElement = EquationElements.FirstOrDefault(t => t.Name == runtimeData.ElementKey);
            var internalEquationElement = equationElement as IInternalEquationElement;
            if (internalEquationElement != null)
            {
                internalEquationElement.UpdateErrors(errorInfo);
            }
        }

        /// <summary>
        /// Subscribe all the id data points 
        /// </summary>
        public void SubscribeIDataPoints()
        {
            // Subscribing Errors.Errors in JSON Format as parameter
            Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(ObjectId, this, EngType, IDataKey.Errors, true);
            Sim.ContainerMonitoring.DataModelAttributes.MonitorObjectValues(0, true);
        }

        /// <summary>
        /// UnSubscribe all the subscribed id data points.
        /// </summary>
        public void UnSubscribeIDataPoints()
        {
            Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(ObjectId);
        }
        #endregion IDataPointsEntity Implementaitons
    }
}
