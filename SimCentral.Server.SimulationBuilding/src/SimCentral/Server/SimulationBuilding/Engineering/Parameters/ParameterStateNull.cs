namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using System;
    using SimCentral.Server.SimulationBuilding.Engineering.Model;
    using System.Diagnostics.CodeAnalysis;
    using System.Xml.Linq;

    using SimCentral.Server.Shared;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// Defines the <see cref="ParameterStateNull"/> class which is a state object 
    /// used for parameter instances whose instantiated type no longer exists.
    /// </summary>
    public class ParameterStateNull : ArrayItemSupport, IParameterState, ISimObjectInConditionExpressions
    {
        #region Public properties

        /// <summary>
        /// Returns true if an error is present
        /// </summary>
        public bool HasError { get; set; }

        /// <summary>
        /// Dummy bool for model type change, never needed for fatal param
        /// </summary>
        [ExcludeFromCodeCoverage]
        public bool ModelTypeChanged { get; set; }

        /// <summary>
        /// Get owner parameter instance.
        /// </summary>
        public IParameterInstance Owner
        {
            get { return (IParameterInstance)this.Parent; }
        }

        /// <summary>
        /// Gets or sets a flag indicating the max can be modified.
        /// </summary>
        public bool AllowMinMaxEdit { get; set; }

        /// <summary>
        /// Gets or sets a flag indicating the uom can be changed.
        /// </summary>
        public bool AllowUomEdit { get; set; }

        /// <summary>
        /// Gets or sets the default maximum value.
        /// </summary>
        public object DefaultMaxValue { get; set; }

        /// <summary>
        /// Gets or sets the default minimum value.
        /// </summary>
        public object DefaultMinValue { get; set; }

        /// <summary>
        /// Gets or sets the default value
        /// </summary>
        public object DefaultValue { get; set; }

        /// <summary>
        /// Gets the FluidClass associated with this parameter, if any.
        /// </summary>
        public string FluidClass
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Get the fluid type object.
        /// </summary>
        public IFluidType GetFluidType
        {
            get { return null; }
        }

        /// <summary>
        /// Gets or sets the instanced value.
        /// </summary>
        public object InstanceValue { get; set; }

        /// <summary>
        /// Gets the internal unit name.
        /// </summary>
        public string InternalUnit
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Gets or sets tooltip for invalid min/max.
        /// </summary>
        public string InvalidMinMaxTooltip { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the maximum value was set by the user.
        /// </summary>
        public bool IsMaxSetByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether min/max values are invalid.
        /// </summary>
        public bool IsMinMaxInvalid { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the minimum value was set by the user.
        /// </summary>
        public bool IsMinSetByUser { get; set; }

        /// <summary>
        /// Gets or sets whether the current value is set by the user.
        /// </summary>
        public bool IsSetByUser { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the user specified value is 
        /// within the min/max bounds.
        /// </summary>
        public bool IsUserSpecifiedValueInRange { get; set; }

        /// <summary>
        /// Gets or sets the maximum value.
        /// </summary>
        public object MaxValue { get; set; }

        /// <summary>
        /// Gets or sets the minimum value.
        /// </summary>
        public object MinValue { get; set; }

        /// <summary>
        /// Gets data type of parameter.
        /// </summary>
        public ParameterDataType ParameterDataType
        {
            get { return ParameterDataType.Fatal; }
        }

        /// <summary>
        /// Gets or sets the enum values of this ParameterState.
        /// </summary>
        /// <remarks>
        /// The list of enum values is a pipe-delimited string starting and ending with a vertical bar.
        /// If ParameterType is not Enum, assigned strings are ignored.
        /// </remarks>
        public string ParameterEnumValues { get; set; }

        /// <summary>
        /// Gets or sets the ParameterType of this ParameterState.
        /// </summary>
        public string ParameterType
        {
            get { return "Error"; }
            set { }
        }

        /// <summary>
        /// Gets the solver parameter.
        /// </summary>
        public ISolnVariable SolverParameter
        {
            // No solver variable exists for this state; callers receive null.
            get { return null; }
        }

        /// <summary>
        /// Gets the units of measure.
        /// </summary>
        public ISwitchableValue<string> UnitsOfMeasure
        {
            get { return this.unitsOfMeasure; }
        }

        /// <summary>
        /// Gets or sets the InvariantType
        /// </summary>
        public InvariantType InvariantType
        {
            get { return InvariantType.None; }

            set { }
        }

        /// <summary>
        /// Gets or sets the badge color.
        /// </summary>
        public string BadgeColor { get; set; }

        #endregion

        #region Private data

        /// <summary>
        /// Unit of measure.
        /// </summary>
        private readonly ISwitchableValue<string> unitsOfMeasure = 
            new SwitchableValue<string>(string.Empty);

        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="ParameterStateNull"/> class.
        /// This constructor creates a shell that is used when a recursive definition is encountered.
        /// </summary>
        public ParameterStateNull()
        {
            // The placeholder shows no badge colour and always reports its value as in range.
            this.BadgeColor = "Transparent";
            this.IsUserSpecifiedValueInRange = true;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Get the local value converted to the proper form for use in a model.
        /// </summary>
        /// <returns>Local value.</returns>
        public string GetLocalValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get fully qualified currently list value.
        /// </summary>
        /// <param name="value">Current value from list.</param>
        /// <returns>Value fully qualified with all prefixes.</returns>
        public string GetFullQualifiedValue(string value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Assigns the data type default values
        /// </summary>
        public void AssignParameterTypeDefaults()
        {
        }

        /// <summary>
        /// Compile updates into parameter parent
        /// </summary>
        /// <param name="state">parameter to compile updates from</param>
        public void CompileUpdates(ILmParameterState state)
        {
        }

        /// <summary>
        /// Returns whether the instance value is the same as the default value.
        /// </summary>
        /// <returns>True if both are the same</returns>
        public bool IsValueInDefault()
        {
            // Always reports being at default, so the placeholder never appears as modified.
            return true;
        }

        /// <summary>
        /// Test whether the state is in a default state
        /// </summary>
        /// <returns>True if the state is at default</returns>
        public bool IsInstanceValueAtDefault()
        {
            return true;
        }

        /// <summary>
        /// Test whether the instance value is in range specified by IsMinMaxInvalid.
        /// </summary>
        /// <returns>True if it's in range.</returns>
        public bool IsValueInRange()
        {
            // Always true, so the placeholder never flags a range error.
            return true;
        }

        /// <summary>
        /// Loads a Parameter from an Xml element.
        /// Data type specific
        /// </summary>
        /// <param name="element">The root Xml element.</param>
        /// <param name="xmlValue">The Xml Value element containing the Parameter data.</param>
        /// <param name="ns">Namespace to use for loading.</param>
        /// <param name="xmlMaxValue">The Xml MaxValue element containing the Parameter data.</param>
        /// <param name="xmlMinValue">The Xml MinValue element containing the Parameter data.</param>
        /// <param name="isSimulation">Flag indicating if this is being loaded for simulation file or for library file</param>
        /// <returns>value to set; null if no value</returns>
        public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation) => null;

        /// <summary>
        /// Assigns a value associated with this parameter state.  Only for integer types,
        /// it will also assign the min/max - typically used in XML loading.
        /// </summary>
        /// <param name="xmlValue"> value to be assigned to this.</param>
        /// <param name="xmlMaxValue">Max value to be assigned to this.</param>
        /// <param name="xmlMinValue">Min value to be assigned to this.</param>
        public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
        {
        }

        /// <summary>
        /// Assigns a value associated with this parameter state.  Only for real types,
        /// it will also assign the min/max - typically used in XML loading.
        /// </summary>
        /// <param name="value"> value to be assigned to this.</param>
        /// <param name="max">Max value to be assigned to this.</param>
        /// <param name="min">Min value to be assigned to this.</param>
        public void LoadRealMinMaxValue(double? value, double? max, double? min)
        {
        }

        /// <summary>
        /// Called by the parent Parameter when it will be deleted
        /// </summary>
        public void PreDelete()
        {
        }

        /// <summary>
        /// Called by the parent Parameter when it has been renamed.
        /// </summary>
        /// <param name="originator"> calling parameter.</param>
        public void ProcessRename(ISimObject originator)
        {
        }

        /// <summary>
        /// Changes the value associated with this parameter state.  Does nothing for this state.
        /// </summary>
        /// <param name="value">value to be assigned to this.</param>
        public void SetInstanceValue(object value)
        {
        }

        /// <summary>
        /// Updates the badge color for the param.
        /// </summary>
        public void UpdateBadgeColor()
        {
        }

        /// <summary>
        /// Test the enumeration for equivalence.
        /// </summary>
        /// <param name="expression">String that is ignored -logic may be used for filtering strings.</param>
        /// <param name="obj">string that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be either an enum , fluid type or a string.</exception>
        public bool TestEqual(string expression, string obj)
        {
            throw new ArgumentException("Parameter must be either an enum , fluid type or a string");
        }

        /// <summary>
        /// Test the real number for equivalence.
        /// </summary>
        /// <param name="expression">String which is ignored through this logic.</param>
        /// <param name="obj">double that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real.</exception>
        public bool TestEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Test the integer for equivalence.
        /// </summary>
        /// <param name="expression">String which is ignored through this logic.</param>
        /// <param name="obj">integer that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real or an integer.</exception>
        public bool TestEqual(string expression, int obj)
        {
            // Unlike the integer state, the int comparisons here also throw.
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test the boolean for equivalence.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">boolean that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real or an integer.</exception>
        public bool TestEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test the enumeration for greater than.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">string that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.NotImplementedException">Always thrown.</exception>
        public bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Test the real number for greater than.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">real number that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real.</exception>
        public bool TestGreaterThan(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Test the integer for greater than.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">integer that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real or an integer.</exception>
        public bool TestGreaterThan(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test the enumeration for greater than or equal.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">string that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.NotImplementedException">Always thrown.</exception>
        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Test the real number for greater than or equal.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">real number that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real.</exception>
        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Test the integer for greater than or equal.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">integer that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real or an integer.</exception>
        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test the enumeration for less than.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">string that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.NotImplementedException">Always thrown.</exception>
        public bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Test the real number for less than.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">real number that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real.</exception>
        public bool TestLessThan(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Test the integer for less than.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">integer that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real or an integer.</exception>
        public bool TestLessThan(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test the enumeration for less than or equal.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">string that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.NotImplementedException">Always thrown.</exception>
        public bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Test the real number for less than or equal.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">real number that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real.</exception>
        public bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Test the integer for less than or equal.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">integer that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real or an integer.</exception>
        public bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test the enumeration for non-equivalence.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">string that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be either an enum , fluid type or a string.</exception>
        public bool TestNotEqual(string expression, string obj)
        {
            throw new ArgumentException("Parameter must be either an enum, fluid type or a string");
        }

        /// <summary>
        /// Test the real number for non-equivalence.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">real number that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real.</exception>
        public bool TestNotEqual(string expression, double obj)
        {
            throw new ArgumentException("Parameter must be a real");
        }

        /// <summary>
        /// Test the integer for non-equivalence.
        /// </summary>
        /// <param name="expression">Ignored string -logic may be used for filtering strings.</param>
        /// <param name="obj">integer that this is compared to.</param>
        /// <returns>Never returns.</returns>
        /// <exception cref="System.ArgumentException">Always thrown. Parameter must be a real or an integer.</exception>
        public bool TestNotEqual(string expression, int obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test the boolean for non-equivalence.
        /// </summary>
        /// <param name="expression">Ignored string.</param>
        /// <param name="obj">boolean to test against.</param>
        /// <returns>Never returns.</returns>
        public bool TestNotEqual(string expression, bool obj)
        {
            throw new ArgumentException("Parameter must be a real or an integer");
        }

        /// <summary>
        /// Test boolean expression.
        /// </summary>
        /// <param name="expression">Ignored string</param>
        /// <returns>Never returns.</returns>
        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Get the integer value.
        /// </summary>
        /// <returns>Never returns.</returns>
        public int GetIntValue()
        {
            // Throws, so integer reads from this placeholder always fail.
            throw new ArgumentException("Parameter must be a integer");
        }
        #endregion

        public void UpdateIfAssociatedModelTypeIsChanged()
        {
        }
        
        public void ProcessOnFluidTypeChange()
        {

        }
    }
}
