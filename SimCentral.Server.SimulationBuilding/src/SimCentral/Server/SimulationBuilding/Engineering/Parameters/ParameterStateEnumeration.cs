namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using System;
    using SimCentral.Server.SimulationBuilding.Engineering.Model;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Linq;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using LibraryManagementInterfaces = SimCentral.Server.LibraryManagement.Interfaces;
    using LibraryManagementParameters = SimCentral.Server.LibraryManagement.Engineering.Parameters;
    using SimCentralShared = SimCentral.Server.Shared;
    using SimCentralSolverInterfaces = SimCentral.Server.Solver.Interfaces;
    using SimulationBuildingInterfaces = SimCentral.Server.SimulationBuilding.Interfaces;
    using SolutionEngine = SolutionEngine.Factory.SolutionEngineFactory;

    /// <summary>
    /// Defines an enumeration parameter state object.
    /// </summary>
    public partial class ParameterStateEnumeration : ParameterArrayItemSupport, SimulationBuildingInterfaces.IParameterState, LibraryManagementInterfaces.ISimObjectInConditionExpressions
    {
        /// <summary>
        /// Define the parent of this parameter.
        /// </summary>
        private readonly Parameter parent;

        /// <summary>
        /// Define the solver parameter.
        /// </summary>
        [NonSerialized]
        private readonly SimCentralSolverInterfaces.ISolnVariable solverParameter;

        /// <summary>
        /// Define the set of enumeration values.
        /// </summary>
        private readonly HashSet<string> enumValues = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Define the units of measure.
        /// </summary>
        private readonly SimulationBuildingInterfaces.ISwitchableValue<string> unitsOfMeasure = new SwitchableValue<string>(string.Empty);

        /// <summary>
        /// Define the string value of a <see cref="ParameterStateEnumeration"/> which can be set by a user in a model, equation, etc.
        /// </summary>
        private string instanceValue = string.Empty;

        /// <summary>Define the string value of a <see cref="ParameterStateEnumeration"/> in a library item.</summary>
        private string defaultValue = string.Empty;

        /// <summary>
        /// Define the parameter enumeration values.
        /// </summary>
        private string parameterEnumValues;

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStateEnumeration"/> class.
        /// </summary>
        /// <param name="parent">The parameter that owns this state.</param>
        public ParameterStateEnumeration(Parameter parent)
            : base(parent)
        {
            // The base constructor has already received parent, so this check runs after it. Later
            // steps need a non-null parent: the enumeration-list setter reads parent.Template, and
            // the solver variable is built from the parent's name and primary key.
            if (parent == null)
            {
                throw new ArgumentException("Parent shall not be null.");
            }

            this.parent = parent;

            // The state starts unset, so InstanceStringValue and InstanceValue report defaultValue
            // until a value is assigned.
            this.IsSetByUser = false;

            // This goes through the property setter, not the field. An empty string splits into
            // one empty entry, so the choice set holds "". IsValueInRange treats that as having no
            // constraint. The setter also forces a component-list refresh, which needs parent to
            // be assigned first.
            this.ParameterEnumValues = string.Empty;

            // Create the default solver parameter for this state.
            this.solverParameter = this.CreateSolverParameter(string.Empty);

            // Badge handling is wired last, after every value it may read has been set.
            this.SetupStateAndBadgeColorManager(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStateEnumeration"/> class during simulation building.
        /// </summary>
        /// <param name="parent">The parent parameter of this state.</param>
        /// <param name="source">The state to duplicate during simulation building.</param>
        public ParameterStateEnumeration(Parameter parent, ParameterStateEnumeration source)
            : base(parent)
        {
            if (parent == null)
            {
                throw new ArgumentException("Parent shall not be null.");
            }

            this.parent = parent;

            // Assigning the list runs the forced component-list refresh. If the template names a
            // CompList, the copied list is replaced by the current fluid's component names.
            this.ParameterEnumValues = source.ParameterEnumValues;

            // The in-range flag is copied so that TestEqual on the new state picks the same value
            // (instance or default) as on the source.
            this.IsUserSpecifiedValueInRange = source.IsUserSpecifiedValueInRange;

            // The solver variable is seeded with the source's instance value, not its default, so
            // the solver keeps seeing the value that was last entered.
            this.solverParameter = this.CreateSolverParameter(source.instanceValue);

            // Default values will be taken on creation from library or if implementation changed.
            // Elsewise the already set values will be maintained.
            if (parent.Implementation == source.parent.Implementation)
            {
                // With the same implementation, the default, the entered value and the user flag
                // all carry over unchanged.
                this.defaultValue = source.defaultValue;
                this.instanceValue = source.instanceValue;
                this.IsSetByUser = source.IsSetByUser;
            }
            else
            {
                // With a different implementation, the source's entered value becomes the new
                // default and the user flag is cleared. For example, source default "A" and user
                // value "B" give default "B", IsSetByUser false, and InstanceStringValue "B".
                this.IsSetByUser = false;
                this.IsMaxSetByUser = false;
                this.IsMinSetByUser = false;
                this.defaultValue = source.instanceValue;
                this.instanceValue = source.instanceValue;
            }

            // InvariantType is copied whichever branch was taken.
            this.InvariantType = source.InvariantType;

            this.SetupStateAndBadgeColorManager(this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStateEnumeration"/> class during simulation building.
        /// </summary>
        /// <param name="parent">The parent parameter of this state.</param>
        /// <param name="source">The state to duplicate during simulation building.</param>
        public ParameterStateEnumeration(Parameter parent, LibraryManagementParameters.ParameterStateEnumeration source)
            : base(parent)
        {
            if (parent == null)
            {
                throw new ArgumentException("Parent shall not be null.");
            }

            this.parent = parent;

            // Assigning the list runs the forced component-list refresh, just as in the
            // instance-copy constructor.
            this.ParameterEnumValues = source.ParameterEnumValues;

            // The solver variable is seeded with the library state's instance value.
            this.solverParameter = this.CreateSolverParameter(source.instanceValue);

            // Default values will be taken on creation from library or if implementation changed.
            // Elsewise the already set values will be maintained.
            if (parent.Implementation.ToString() == source.parent.Implementation.ToString())
            {
                this.defaultValue = source.defaultValue;
                this.instanceValue = source.instanceValue;
                this.IsSetByUser = source.IsSetByUser;

                this.InvariantType = source.InvariantType;
            }
            else
            {
                this.IsSetByUser = false;
                this.IsMaxSetByUser = false;
                this.IsMinSetByUser = false;
                // The library's instance value becomes both the default and the current value, and
                // no user, minimum or maximum edit is carried over.
                this.defaultValue = source.instanceValue;
                this.instanceValue = source.instanceValue;

                this.InvariantType = source.InvariantType;
            }

            this.SetupStateAndBadgeColorManager(this);
        }

        /// <summary>
        /// Gets the singular parameter that owns this state.
        /// </summary>
        public SimulationBuildingInterfaces.IParameterInstance Owner => (SimulationBuildingInterfaces.IParameterInstance)this.Parent;

        /// <summary>
        /// Gets or sets a value indicating whether this parameter state allows editing of the minimum and/or maximum values.
        /// </summary>
        public bool AllowMinMaxEdit { get => false; set {   } }

        /// <summary>
        /// Gets or sets a value indicating whether UOM edits are allowed.
        /// </summary>
        public bool AllowUomEdit { get => false;set {    } }

        /// <summary>
        /// Gets or sets the value of the default maximum value available on this state.
        /// This is called by <see cref="IsMinMaxInvalid"/> for checking reasonableness.
        /// </summary>
        public object DefaultMaxValue { get => string.Empty; set {    } }

        /// <summary>
        /// Gets or sets the value of the default minimum value available on this state.
        /// This is called by <see cref="IsMinMaxInvalid"/> for checking reasonableness.
        /// </summary>
        public object DefaultMinValue { get => string.Empty; set {   } }

        /// <summary>
        /// Gets or sets the value of the default value available on this state.
        /// </summary>
        public object DefaultValue
        {
            get => this.defaultValue;
            set
            {
                // The cast throws InvalidCastException for a non-string value.
                this.defaultValue = (string)value;
                // A new default flows into instanceValue only while the user has not set a value,
                // so a user entry survives library updates.
                if (!this.IsSetByUser)
                {
                    this.instanceValue = this.defaultValue;
                    this.solverParameter.ParameterEnumValue = this.instanceValue;
                }

                // The badge is refreshed after either field may have changed.
                this.UpdateBadgeColor();
            }
        }

        /// <summary>
        /// Gets the blank fluid class.
        /// </summary>
        public string FluidClass => string.Empty;

        /// <summary>Gets the blank fluid type.</summary>
        public LibraryManagementInterfaces.IFluidType GetFluidType => null;

        /// <summary>
        /// Gets the value of the parameter value expressed as a string (used for Textbox bindings).
        /// </summary>
        public string InstanceStringValue => !this.IsSetByUser ? this.defaultValue : this.instanceValue;

        /// <summary>
        /// Gets or sets the value of the instance value available on this state.
        /// This may come from the library (default) or from the model (instance).
        /// </summary>
        public object InstanceValue
        {
            get => this.InstanceStringValue;
            set
            {
                string actualInstanceValue = string.Empty;

                // A null or non-string value becomes the empty string.
                if (value != null)
                {
                    actualInstanceValue = value as string ?? string.Empty;
                }

                // An empty value clears IsSetByUser, so reads fall back to the default. Assigning
                // "" therefore reverts to the library value rather than storing a blank choice.
                this.IsSetByUser = actualInstanceValue.Length > 0;
                this.instanceValue = actualInstanceValue;

                // The solver variable is kept in step with the effective value, which is the
                // default when the entered value is "".
                this.solverParameter.ParameterEnumValue = this.InstanceStringValue;

                this.UpdateBadgeColor();
            }
        }

        /// <summary>
        /// Gets the metric unit of measure.
        /// </summary>
        public string InternalUnit => string.Empty;

        /// <summary>
        /// Gets or sets the tool tip for invalid min max. This is always an empty string for this state.
        /// </summary>
        public string InvalidMinMaxTooltip { get => string.Empty; set {  } }

        /// <summary>
        /// Gets or sets a value indicating whether the max has been set by the user or is empty.
        /// This is required to make working with the <see cref="MaxValue"/> property easy.
        /// </summary>
        public bool IsMaxSetByUser { get => false; set {    } }

        /// <summary>
        /// Gets or sets a value indicating whether the min and/or max values applied in this state are inconsistent with their default values.
        /// This could trigger a warning for usage.
        /// </summary>
        public bool IsMinMaxInvalid { get => false; set {    } }

        /// <summary>
        /// Gets or sets a value indicating whether the min has been set by the user or is empty.
        /// This is required to make working with the <see cref="MinValue"/> property easy.
        /// </summary>
        public bool IsMinSetByUser
        {
            get => false;
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets a local bool indicating whether the instance value is in range, per defaults 
        /// like min and max in the library element, or more complex rules (ParameterExpressions or Bounds).
        /// When this is set properly it modifies the IsMinMaxInvalid on performance so there is a
        /// reason to track it in the state.
        /// </summary>
        public bool IsUserSpecifiedValueInRange { get; set; }

        /// <summary>
        /// Gets or sets the value of the default maximum value available on this state.
        /// </summary>
        public object MaxValue { get => string.Empty; set {   } }

        /// <summary>
        /// Gets or sets the value of the default minimum value available on this state.
        /// </summary>
        public object MinValue { get => string.Empty; set {   } }

        /// <summary>
        /// Gets the data type of the parameter.
        /// This is used to determine the layout and what columns to use in the dynamic grid.
        /// A state within this container can decide which parameter data type they support.
        /// </summary>
        public SimulationBuildingInterfaces.ParameterDataType ParameterDataType => SimulationBuildingInterfaces.ParameterDataType.Enumeration;

        /// <summary>
        /// Gets or sets the enumeration values for the parameter.
        /// </summary>
        public string ParameterEnumValues
        {
            get => this.parameterEnumValues;
            set
            {
                // The raw text is kept as given, while enumValues holds the trimmed entries.
                this.parameterEnumValues = value;

                this.enumValues.Clear();

                // The list is comma-separated and each entry is trimmed. For example, "Water,
                // Methane ,Water" yields {"Water","Methane"}, because the set ignores case and
                // drops duplicates. A null value throws on Split.
                foreach (string typeName in value.Split(','))
                {
                    this.enumValues.Add(typeName.Trim());
                }

                // The forced refresh runs after every assignment. When the template references a
                // CompList, it overwrites both parameterEnumValues and enumValues with fluid
                // component names.
                this.ProcessOnFluidTypeChange(true);
            }
        }

        /// <summary>
        /// Gets or sets the type of the parameter.
        /// </summary>
        public string ParameterType { get => "Enumeration"; set {   } }

        /// <summary>
        /// Gets a parameter specified for the solver state.
        /// </summary>
        public SimCentralSolverInterfaces.ISolnVariable SolverParameter => this.solverParameter;

        /// <summary>
        /// Gets the units of measure for this state.
        /// </summary>
        public SimulationBuildingInterfaces.ISwitchableValue<string> UnitsOfMeasure => this.unitsOfMeasure;

        /// <summary>
        /// Gets or sets the Type of associated Invariant, if an expression is used to determine value.
        /// This is managed by the IsInvariant value which is set elsewhere.
        /// </summary>
        public LibraryManagementInterfaces.InvariantType InvariantType { get; set; }

        /// <summary>
        /// Gets or sets the CurrentFluidTypeInValues.
        /// </summary>
        public LibraryManagementInterfaces.IFluidType CurrentFluidTypeInValues { get; set; }

        /// <summary>
        /// Gets or sets the CurrentFluidTypeInValuesRevision.
        /// </summary>
        private int CurrentFluidTypeInValuesRevision { get; set; }

        /// <summary>
        /// Gets the fully qualifed enumeration value.
        /// </summary>
        /// <param name="value">The enumeration value.</param>
        /// <returns>A fully qualified string value.</returns>
        public string GetFullQualifiedValue(string value)
        {
            return value;
        }

        /// <summary>
        /// Resets this state to a 'defaults' configuration.
        /// </summary>
        public void AssignParameterTypeDefaults()
        {
            // The user flag is cleared before the values are blanked, so reads return the empty
            // default.
            this.IsSetByUser = false;
            this.instanceValue = string.Empty;
            this.defaultValue = string.Empty;
            // This goes through the setter, leaving one empty choice and triggering the forced
            // component-list refresh.
            this.ParameterEnumValues = string.Empty;
            this.UnitsOfMeasure.Reset(string.Empty);
        }

        /// <summary>
        /// Compiles the updates from the specified state into the current state.
        /// </summary>
        /// <param name="state">State providing updates.</param>
        public void CompileUpdates(LibraryManagementInterfaces.ILmParameterState state)
        {
            var castState = (LibraryManagementParameters.ParameterStateEnumeration)state;

            // DefaultValue is set before the list. A value the user has set therefore survives,
            // and otherwise the library's current value becomes the effective value.
            this.DefaultValue = castState.InstanceStringValue;
            this.ParameterEnumValues = castState.ParameterEnumValues;
        }

        /// <summary>
        /// Checks if the instanceValue or defaultValue has changed.
        /// </summary>
        /// <returns>True if the value has not changed.</returns>
        public bool IsValueInDefault()
        {
            // This compares the raw fields, case-sensitively and ordinally. Two null fields count
            // as equal.
            if (this.instanceValue == null)
            {
                return this.defaultValue == null;
            }

            return this.instanceValue.Equals(this.defaultValue, StringComparison.Ordinal);
        }

        /// <summary>
        /// Checks if the instanceValue or defaultValue has changed.
        /// </summary>
        /// <returns>True if the value has not changed.</returns>
        public bool IsInstanceValueAtDefault()
        {
            // InstanceValue returns the default whenever IsSetByUser is false, so this returns
            // true for any state without a user entry, whatever instanceValue holds.
            if (this.InstanceValue == null)
            {
                return this.defaultValue == null;
            }

            return this.InstanceValue.Equals(this.defaultValue);
        }

        /// <summary>
        /// Determines if value, min, or max are outside what is defined to be in range
        /// (i.e. they do not equal the original default / library values). This is
        /// intended to be a quick test for outside/inside.
        /// </summary>
        /// <returns>Returns if all values are the default parameter values.</returns>
        public bool IsValueInRange()
        {
            // The value counts as in range when it is empty, when there are no choices, or when
            // every choice is empty. Otherwise it must be one of the choices, ignoring case. For
            // example, choices "Water,Methane" with value "water" give true, and "Steam" gives
            // false.
            bool result = string.IsNullOrEmpty(this.instanceValue) || this.enumValues.Count == 0 || this.enumValues.All(string.IsNullOrEmpty) ? true : this.enumValues.Contains(this.instanceValue);

            // Under global tracking, a non-empty value against a list of only empty choices counts
            // as out of range instead of unconstrained.
            if (((SimulationBuildingInterfaces.ITrackable)this.Owner).IsTrackingGlobal)
            {
                if (this.enumValues.All(string.IsNullOrEmpty) && !string.IsNullOrEmpty(this.instanceValue))
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Loads an xml element from disk into the specified state type.
        /// </summary>
        /// <param name="element">The xml element.</param>
        /// <param name="xmlValue">The xml value.</param>
        /// <param name="ns">The XML namespace to use.</param>
        /// <param name="xmlMaxValue">The XML max value.</param>
        /// <param name="xmlMinValue">The XML min value.</param>
        /// <param name="isSimulation">A value indicating whether the model is in simulation mode.</param>
        /// <returns>The object state.</returns>
        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
        {
            // When a Values element exists, its Value children are joined with commas and pass
            // through the setter. A value containing a comma therefore becomes two choices.
            var xValues = element.Element(ns + "Values");
            if (xValues != null)
            {
                var enumValues = (from modelXElement in xValues.Elements(ns + "Value")
                                  select modelXElement.Value).ToList();

                // The setter also runs the forced CompList refresh, which may replace the loaded
                // list.
                this.ParameterEnumValues = string.Join(",", enumValues);
            }

            // The explicit string conversion of XElement yields null for a missing element, and a
            // missing element is mapped to "".
            var returnValue = (string)xmlValue;
            if (returnValue == null)
            {
                returnValue = string.Empty;
            }

            // Any present value element, even an empty one, marks the state as user-set.
            this.IsSetByUser = xmlValue != null;

            return returnValue;
        }

        /// <summary>
        /// Creates the solver parameter for enumerated parameter state.
        /// </summary>
        /// <param name="value">string value to create the particular solver parameter</param>
        /// <returns>The solver parameter.</returns>
        private SimCentralSolverInterfaces.ISolnVariable CreateSolverParameter(string value)
        {
            // The solver variable is identified by the parent's flattened name and starts with the
            // given value.
            SimCentralSolverInterfaces.ISolnVariable result = SolutionEngine.Instance.GetSolnVariable(this.parent.FlattenName(), value);

            result.IsParameterType = true;
            result.ParameterDataType = "Enumeration";
            // The primary key is cast to NameKey, so a parent whose key is another type throws
            // InvalidCastException here.
            result.PrimaryKey = ((SimCentralShared.NameKey)this.parent.PrimaryKey).FullName;

            return result;
        }

        /// <summary>
        /// Loads the specified xml element values into the specified type.
        /// </summary>
        /// <param name="xmlValue">The xml value.</param>
        /// <param name="xmlMaxValue">The XML max value.</param>
        /// <param name="xmlMinValue">The XML min value.</param>
        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
        {
            // not supported
        }

        /// <summary>
        /// Loads the specified xml element values into the specified type.
        /// </summary>
        /// <param name="value">The xml value.</param>
        /// <param name="max">The XML max value.</param>
        /// <param name="min">The XML min value.</param>
        public void LoadRealMinMaxValue(double? value, double? max, double? min)
        {
            // not supported
        }

        /// <summary>
        /// Called to remove specific object elements when deleted.
        /// </summary>
        public void PreDelete()
        {
            // not supported
        }

        /// <summary>
        /// Called when the parent or one of it's sub-items is renamed.
        /// </summary>
        /// <param name="originator">The object requesting the rename.</param>
        public void ProcessRename(SimCentralShared.ISimObject originator)
        {
        }

        /// <summary>
        /// Sets the instance value of the parameters.
        /// </summary>
        /// <param name="value">The new instance value.</param>
        public void SetInstanceValue(object value)
        {
            // The InstanceValue setter already sets IsSetByUser, and the next line sets it again
            // from the same emptiness test. A non-string value throws InvalidCastException on the
            // cast.
            this.InstanceValue = (string)value;
            this.IsSetByUser = !string.IsNullOrEmpty((string)value);
        }

        /// <summary>
        /// Called when a fluidType changes to update the state data related to fluidTypes.
        /// </summary>
        public override void ProcessOnFluidTypeChange()
        {
            // A plain fluid-type change is not forced, so the list is rebuilt only if the fluid or
            // its revision differs.
            this.ProcessOnFluidTypeChange(false);
        }

        /// <summary>
        /// Called when a fluidType changes to update the state data related to fluidTypes.
        /// </summary>
        /// <param name="forceUpdate">forced update requested.</param>
        private void ProcessOnFluidTypeChange(bool forceUpdate)
        {
            // Without a template there is no CompList reference, and the current choices are left
            // as they are.
            if (this.parent.Template == null)
            {
                return;
            }

            // The CompList reference is read from the template's list, not from this state's own
            // list.
            var fullListOfCompListNames = this.parent.Template.ParameterEnumValues;

            // Only looking for CompList here so that means the listed parameter enum values should be empty at this point,
            // and the enum variant parameter should be filled in with an entry of type CompList.
            if (!StringUtilities.Contains(fullListOfCompListNames, ".CompList", StringComparison.OrdinalIgnoreCase))
            {
                return;
            }

            // Assume only 1 CompList is present in the string
            var fullCompListName = fullListOfCompListNames.Split(',').FirstOrDefault(a => a.EndsWith(".CompList", StringComparison.OrdinalIgnoreCase));

            if (fullCompListName == null)
            {
                return; //--------------------------------------------------- Early Exit -------------------
            }

            // Parse off the specific string to use to find the corresponding base intentionally ignoring the case of the suffix.
            var parameterFullChildName = fullCompListName.Substring(0, fullCompListName.IndexOf(".CompList", StringComparison.OrdinalIgnoreCase));

            // Get the modelBase as a starting point to search from.
            SimulationBuildingInterfaces.IModelBase modelBase = (SimulationBuildingInterfaces.IModelBase)this.parent.Owner;

            LibraryManagementInterfaces.IFluidType fluidTypeParameter = null;

            // Find the specific child parameter from the modelBase
            if (((SimCentralShared.ISimObject)modelBase).TryGetChildByName(parameterFullChildName, out SimCentralShared.ISimObject childParameter))
            {
                // Make sure it is a fluid type and get the instance value
                // Don't rely on type as checking for data type has a proper enumeration.
                if (childParameter is Parameter parameter && parameter.ParameterDataType == SimulationBuildingInterfaces.ParameterDataType.FluidType)
                {
                    // The fluid type is looked up by the child's current instance value. A
                    // non-string value gives null here.
                    var specifisFluidType = parameter.InstanceValue as string;

                    fluidTypeParameter = modelBase.FindFluidType(specifisFluidType);
                }
            }

            // A null fluid type is still passed on, so losing the fluid clears the choice list
            // when it differs from the one in use.
            this.UpdateParameterEnumValuesBasedOnCompList(forceUpdate, fluidTypeParameter);
        }

        /// <summary>
        /// Performs updates based on the given fluid type and whether a forced update should be done.
        /// </summary>
        /// <param name="forceUpdate">Flag to indicate a forced update regardless of fluid type.</param>
        /// <param name="fluidType">The new fluid type.</param>
        private void UpdateParameterEnumValuesBasedOnCompList(bool forceUpdate, LibraryManagementInterfaces.IFluidType fluidType)
        {
            // The list is rebuilt only when forced, when the fluid type is a different object, or
            // when the same fluid's revision has moved. This avoids redundant rebuilds and
            // revision bumps on every notification.
            if (forceUpdate || this.CurrentFluidTypeInValues != fluidType || (fluidType != null && this.CurrentFluidTypeInValuesRevision != ((SimCentralShared.ISimObject)fluidType).Revision))
            {
                // Clear out the current enumerated values to be composed from the fluid type in play.
                this.parameterEnumValues = string.Empty;
                this.enumValues.Clear();
                // The fluid (possibly null) is recorded even when no names follow, so the next
                // unforced call with the same fluid does nothing.
                this.CurrentFluidTypeInValues = fluidType;

                if (fluidType != null)
                {
                    // The revision is recorded so that later edits to the same fluid object still
                    // trigger a rebuild.
                    this.CurrentFluidTypeInValuesRevision = ((SimCentralShared.ISimObject)fluidType).Revision;

                    // Names are comma-joined with no trailing comma. For example, components Water
                    // and Methane give "Water,Methane", and a fluid with no components gives ""
                    // with an empty set.
                    int numberOfComponents = ((LibraryManagementInterfaces.IFluidComponentBase)fluidType).ComponentNames.Count;
                    var currentComponentNumber = 1;
                    foreach (string name in ((LibraryManagementInterfaces.IFluidComponentBase)fluidType).ComponentNames)
                    {
                        this.parameterEnumValues += name;
                        if (currentComponentNumber < numberOfComponents)
                        {
                            this.parameterEnumValues += ",";
                        }

                        currentComponentNumber++;
                        // Names are added untrimmed, unlike entries that come through the setter.
                        this.enumValues.Add(name);
                    }
                }

                // Perform updates as needed
                this.UpdateBadgeColor();
                // The parent's revision is bumped so that observers see the new choice list.
                this.parent.Revision++;
            }
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation</returns>
        public bool TestEqual(string expression, string obj)
        {
            // After a rebuild the comparison ignores case. An out-of-range entry is ignored in
            // favour of the library default. For example, default "Water" with user value "Steam"
            // out of range gives true for "Water".
            return string.Equals(this.IsUserSpecifiedValueInRange ? this.InstanceStringValue : (string)this.DefaultValue, obj, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestEqual(string expression, double obj)
        {
            // Enumeration states support only string comparison. Every numeric or boolean overload
            // throws ArgumentException.
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestGreaterThan(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestGreaterThan(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestLessThan(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestLessThan(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestNotEqual(string expression, string obj)
        {
            // An unknown choice is only logged. The comparison still runs and returns true, since
            // it cannot equal the effective value unless it differs only by case.
            if (!this.enumValues.Contains(obj))
            {
                LogUtilities.LogWarning("Enumeration {0} not found in parameter {1}".FormatWith(obj, this.parent.Name));
            }

            // The comparison uses the effective value, ignoring case and without regard to
            // IsUserSpecifiedValueInRange, unlike TestEqual.
            return !string.Equals(this.InstanceStringValue, obj, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestNotEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestNotEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Evaluates the passed in value against the parameters  constraints to determine whether the
        /// constraints are not violated.
        /// </summary>
        /// <param name="expression">The expression triggering this test.</param>
        /// <param name="obj">The value to be checked.</param>
        /// <returns>The result of the evaluation.</returns>
        public bool TestNotEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Gets the integer value of the parameter.
        /// </summary>
        /// <returns>The integer value of the parameter.</returns>
        public int GetIntValue()
        {
            // An enumeration has no integer form, so this always throws.
            throw new ArgumentException("Parameter must be a integer");
        }

        // Only equality is defined for these values; ordering and boolean tests are not (as for the library's parameter states).
        public bool TestGreaterThan(string expression, string obj) => throw new NotSupportedException();

        public bool TestGreaterThanOrEqual(string expression, string obj) => throw new NotSupportedException();

        public bool TestLessThan(string expression, string obj) => throw new NotSupportedException();

        public bool TestLessThanOrEqual(string expression, string obj) => throw new NotSupportedException();

        public bool TestBoolean(string expression) => throw new NotSupportedException();

        /// <summary>An enumeration's value is its choice, the same wherever the model stands.</summary>
        public string GetLocalValue() => System.Convert.ToString(this.InstanceValue, System.Globalization.CultureInfo.InvariantCulture);
    }
}
