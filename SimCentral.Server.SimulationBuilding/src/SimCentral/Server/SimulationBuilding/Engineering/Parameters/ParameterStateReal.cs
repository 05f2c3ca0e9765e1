using System;
using System.Xml.Linq;
using Ixvoto.Utilities;
using Ixvoto.RuleEngine;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.SimulationBuilding.Engineering.Model;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.Shared;
using LmParameterStateReal = SimCentral.Server.LibraryManagement.Engineering.Parameters.ParameterStateReal;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
  /// <summary>
  /// Contains the parameter chosen and its value
  /// </summary>
  public class ParameterStateReal : ParameterArrayItemSupport,
    IParameterState, ISimObjectInConditionExpressions
  {
    /// <summary>
    /// Default max value of the parameter for booleans if no other values can be defined
    /// </summary>
    private double defaultMaxValue;
    /// <summary>
    /// Default min value of the parameter for booleans if no other values can be defined
    /// </summary>
    private double defaultMinValue;
    /// <summary>
    /// Default value
    /// </summary>
    private double defaultValue;
    /// <summary>
    /// IParameterInstance value
    /// </summary>
    private double instanceValue;
    /// <summary>
    /// Maximum value for a real number may return double.InfinityVal
    /// </summary>
    private double maxValue;
    /// <summary>
    /// Minimum value for a real number may return double.NegativeInfinityVal
    /// </summary>
    private double minValue;
    /// <summary>
    /// Type of parameter
    /// </summary>
    private string parameterType;
    /// <summary>
    /// parameter assigned to the parameter state, this is used by the 
    /// solver mainly for calculations
    /// </summary>
    [NonSerialized]
    private ISolnVariable solverParameter;
    /// <summary>
    /// The unit of measure
    /// </summary>
    private readonly ISwitchableValue<string> unitsOfMeasure = new SwitchableValue<string>(String.Empty);

    private readonly Parameter parent;

    /// <summary>
    /// Redefined constructor
    /// </summary>
    /// <param name="parent">
    /// Parent of this parameter
    /// </param>
    public ParameterStateReal(Parameter parent) : base(parent)
    {
      if (parent == null)
      {
        throw new ArgumentException("Parent shall not be null.");
      }
      this.parent = parent;
      this.parameterType = String.Empty;
      // The solver variable is created before ParameterType and DisplayUnits are assigned, because
      // the ParameterType setter and AssignParameterTypeDefaults write to it.
      this.solverParameter = this.CreateSolverParameter(0);
      this.DisplayUnits = String.Empty;
      this.defaultValue = 0;
      this.defaultMinValue = 0;
      this.defaultMaxValue = 0;
      this.maxValue = 0;
      this.minValue = 0;
      this.AllowUomEdit = false;
      this.AllowMinMaxEdit = false;
      this.IsSetByUser = false;
      this.IsMaxSetByUser = false;
      this.IsMinSetByUser = false;
      this.IsMinMaxInvalid = false;
      this.InvalidMinMaxTooltip = string.Empty;
      this.SetupStateAndBadgeColorManager(this);
    }

    /// <summary>
    /// Copy constructor from a previous object
    /// </summary>
    /// <param name="source">
    /// Source object to copy from
    /// </param>
    public ParameterStateReal(Parameter parent, ParameterStateReal source) : base(parent)
    {
      if (parent == null)
      {
        throw new ArgumentException("Parent shall not be null.");
      }
      this.parent = parent;
      // The solver variable is created before ParameterType is copied, because the ParameterType
      // setter writes its data type and resets values through AssignParameterTypeDefaults.
      this.solverParameter = this.CreateSolverParameter(0);
      // Setting ParameterType resets the default, min and max values to the variable type
      // defaults, so the value copies below must come after this line or they would be
      // overwritten.
      this.ParameterType = source.parameterType;
      this.unitsOfMeasure.CopyFromSource(source.UnitsOfMeasure);
      this.AllowUomEdit = source.AllowUomEdit;
      this.AllowMinMaxEdit = source.AllowMinMaxEdit;
      // When both parents share the same implementation, the source's user flags and values are
      // carried over as they are. Otherwise the source's current values become this object's
      // defaults and nothing counts as set by the user.
      if (parent.Implementation == source.parent.Implementation)
      {
        this.IsSetByUser = source.IsSetByUser;
        this.defaultValue = source.defaultValue;
        this.defaultMinValue = source.defaultMinValue;
        this.defaultMaxValue = source.defaultMaxValue;
        // When the source value was never set by the user, its default is taken, so a stale
        // instance value does not reach the solver.
        double tmpValue = IsSetByUser ? source.instanceValue : source.defaultValue;
        this.instanceValue = tmpValue;
        this.solverParameter.Value = tmpValue;
        this.minValue = source.minValue;
        this.maxValue = source.maxValue;
        IsMaxSetByUser = source.IsMaxSetByUser;
        IsMinSetByUser = source.IsMinSetByUser;
      }
      else
      { // inheriting from a template or object
        this.IsSetByUser = false;
        this.IsMaxSetByUser = false;
        this.IsMinSetByUser = false;
        // The inherited instance value becomes the default, so IsValueInDefault and
        // IsInstanceValueAtDefault report true straight after inheriting.
        this.defaultValue = source.instanceValue;
        this.defaultMinValue = source.minValue;
        this.minValue = source.minValue;
        this.maxValue = source.maxValue;
        this.defaultMaxValue = source.maxValue;
        this.instanceValue = source.instanceValue;
        this.solverParameter.Value = source.instanceValue;
      }
      this.InvariantType = source.InvariantType;
      this.IsMinMaxInvalid = source.IsMinMaxInvalid;
      this.InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
      // The validation runs after the min and max copies, so a min greater than max that was
      // inherited is flagged again against this parent's implementation.
      this.ValidateParameterMinMax();
      this.SetupStateAndBadgeColorManager(this);
    }

    public ParameterStateReal(Parameter parent, LmParameterStateReal source) : base(parent)
    {
      if (parent == null)
      {
        throw new ArgumentException("Parent shall not be null.");
      }
      this.parent = parent;
      this.solverParameter = this.CreateSolverParameter(0);
      this.ParameterType = source.parameterType;
      this.unitsOfMeasure.CopyFromSource(source.UnitsOfMeasure);
      this.AllowUomEdit = source.AllowUomEdit;
      this.AllowMinMaxEdit = source.AllowMinMaxEdit;
      // The two implementation values belong to different types, so they are compared by their
      // string names instead of directly.
      if (parent.Implementation.ToString() == source.parent.Implementation.ToString())
      {
        this.IsSetByUser = source.IsSetByUser;
        this.defaultValue = source.defaultValue;
        this.defaultMinValue = source.defaultMinValue;
        this.defaultMaxValue = source.defaultMaxValue;
        double tmpValue = this.IsSetByUser ? source.instanceValue : source.defaultValue;
        this.instanceValue = tmpValue;
        this.solverParameter.Value = tmpValue;
        this.minValue = source.minValue;
        this.maxValue = source.maxValue;
        this.IsMaxSetByUser = source.IsMaxSetByUser;
        this.IsMinSetByUser = source.IsMinSetByUser;
      }
      else
      { // inheriting from a template or object
        this.IsSetByUser = false;
        this.IsMaxSetByUser = false;
        this.IsMinSetByUser = false;
        this.defaultValue = source.instanceValue;
        this.defaultMinValue = source.minValue;
        this.minValue = source.minValue;
        this.maxValue = source.maxValue;
        this.defaultMaxValue = source.maxValue;
        this.instanceValue = source.instanceValue;
        this.solverParameter.Value = source.instanceValue;
      }
      this.InvariantType = source.InvariantType;
      this.IsMinMaxInvalid = source.IsMinMaxInvalid;
      this.InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
      this.ValidateParameterMinMax();
      this.SetupStateAndBadgeColorManager(this);
    }

    /// <summary>
    /// Gets the IParameterInstance that owns the state
    /// </summary>
    public IParameterInstance Owner
    {
      get { return (IParameterInstance)this.Parent; }
    }

    /// <summary>
    /// Gets or sets whether the min and max values can be edited.
    /// </summary>
    public bool AllowMinMaxEdit { get; set; }

    /// <summary>
    /// Gets or sets the boolean to allow the IParameterInstance to change UOMs
    /// </summary>
    public bool AllowUomEdit { get; set; }

    /// <summary>
    /// Gets or sets the default maximum value of the parameter state for booleans
    /// Must be a Double or nn integer
    /// </summary>
    public object DefaultMaxValue
    {
      get { return this.defaultMaxValue; }

      set
      {
        // Only a boxed double or int is accepted. Any other boxed type, such as float or long,
        // makes both casts null and the setter throws.
        double? dblDefaultMaxValue = value as double? ?? value as int?;
        if (!dblDefaultMaxValue.HasValue)
        {
          throw new ArgumentException("Value must be a double or an initeger");
        }
        else
        {
          this.defaultMaxValue = dblDefaultMaxValue.Value;
          // A max that the user has set is kept; only the default-backed max follows the new
          // default.
          if (!this.IsMaxSetByUser)
          {
            this.maxValue = dblDefaultMaxValue.Value;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the default minimum value of the parameter state for booleans
    /// Must be a Double or nn integer
    /// </summary>
    public object DefaultMinValue
    {
      get { return this.defaultMinValue; }

      set
      {
        double? dblDefaultMinValue = value as double? ?? value as int?;
        if (!dblDefaultMinValue.HasValue)
        {
          throw new ArgumentException("Value must be a double or an initeger");
        }
        else
        {
          this.defaultMinValue = dblDefaultMinValue.Value;
          // A min that the user has set is kept; only the default-backed min follows the new
          // default.
          if (!this.IsMinSetByUser)
          {
            this.minValue = dblDefaultMinValue.Value;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets DefaultValue.
    /// </summary>
    public object DefaultValue
    {
      get { return this.defaultValue; }

      set
      {
        double? dblDefaultValue = value as double? ?? value as int?;
        if (!dblDefaultValue.HasValue)
        {
          throw new ArgumentException("Value must be a double or an initeger");
        }
        this.defaultValue = dblDefaultValue.Value;
        // When the user has not set a value, the instance value and the solver follow the new
        // default, so the solver always sees the effective value.
        if (!IsSetByUser)
        {
          this.instanceValue = dblDefaultValue.Value;
          this.solverParameter.Value = dblDefaultValue.Value;
        }
        this.UpdateBadgeColor();
      }
    }

    /// <summary>
    /// Gets the display unit of measure
    /// </summary>
    /// <returns>
    /// The unit of measure
    /// </returns>
    public string DisplayUnits
    {
      get { return this.unitsOfMeasure.Value; }

      set
      {
        // A null value is ignored, and so is a value that is equal under ordinal comparison, so
        // the switchable value is only written when the unit actually changes.
        if (value != null && this.unitsOfMeasure.Value != null && !this.unitsOfMeasure.Value.Equals(value, StringComparison.Ordinal))
        {
          this.unitsOfMeasure.Value = value;
        }
      }
    }

    public string FluidClass { get { return string.Empty; } }

    public IFluidType GetFluidType
    {
      get { return null; }
    }

    public double InstanceDoubleValue
    {
      // The effective value: the user value when one is set, otherwise the default.
      get { return this.IsSetByUser ? this.instanceValue : this.defaultValue; }
    }

    /// <summary>
    /// Gets or sets InstanceValue.
    /// </summary>
    public object InstanceValue
    {
      get { return this.InstanceDoubleValue; }

      set
      {
        //if the value is empty, reset to default.
        this.IsSetByUser = !String.IsNullOrEmpty(value.ToString());
        double tmpValue = this.defaultValue;
        if (IsSetByUser)
        {
          // When the text does not parse, the value falls back to the default and is not user set.
          if (!Double.TryParse(value.ToString(), out tmpValue))
          {
            tmpValue = this.defaultValue;
            this.IsSetByUser = false;
          }
        }
        this.instanceValue = tmpValue;
        this.solverParameter.Value = tmpValue;
        this.UpdateBadgeColor();
      }
    }

    /// <summary>
    /// Gets the Units of Measure
    /// </summary>
    /// <returns>
    /// The Units of measure to be used for display
    /// </returns>
    public string InternalUnit
    {
      get
      {
        VariableType varType = SystemVariableTypes.GetVariableTypeObject(parameterType);
        if (varType == null)
        {
          return null;
        }
        return varType.InternalUnit;
      }
    }

    /// <summary>
    /// Gets or sets InvalidMinMaxTooltip.
    /// </summary>
    public string InvalidMinMaxTooltip { get; set; }

    /// <summary>
    /// Gets whether or not the maximum value has been set by the user
    /// </summary>
    /// <returns>
    /// True if the max value is set by the user and false otherwise
    /// </returns>
    public bool IsMaxSetByUser { get; set; }

    /// <summary>
    /// Gets or sets whether a parameter has valid min max values.
    /// </summary>
    public bool IsMinMaxInvalid { get; set; }

    /// <summary>
    /// Gets whether or not the minimum value has been set by the user
    /// </summary>
    /// <returns>
    /// True if the min value is set by the user and false otherwise
    /// </returns>
    public bool IsMinSetByUser { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether IsUserSpecifiedValueInRange.
    /// </summary>
    public bool IsUserSpecifiedValueInRange { get; set; }

    /// <summary>
    /// Gets or sets the maximum value of the parameter state
    /// </summary>
    public object MaxValue
    {
      // When the max is not set by the user, the boxed default max is returned, so the getter
      // returns an object whatever the case.
      get { return this.IsMaxSetByUser ? this.maxValue : this.DefaultMaxValue; }

      set
      {
        // An empty string clears the user flag, and any value that is not a number falls back to
        // the default max. Unlike MinValue, the flag is set before the comparison.
        this.IsMaxSetByUser = !value.Equals(string.Empty);
        double altMaxValue = value as double? ?? value as int? ?? this.defaultMaxValue;
        // IsCloseTo skips assignment and validation for values that are nearly equal, so only a
        // real change triggers ValidateParameterMinMax.
        if (!this.maxValue.IsCloseTo(altMaxValue))
        {
          this.maxValue = altMaxValue;
          this.ValidateParameterMinMax();
        }
        this.UpdateBadgeColor();
      }
    }

    /// <summary>
    /// Gets or sets the minimum value of the parameter state
    /// </summary>
    public object MinValue
    {
      get { return this.IsMinSetByUser ? this.minValue : this.DefaultMinValue; }

      set
      {
        double altMinValue = value as double? ?? value as int? ?? this.defaultMinValue;
        if (!this.minValue.IsCloseTo(altMinValue))
        {
          this.minValue = altMinValue;
          this.ValidateParameterMinMax();
        }
        // The flag is updated after validation here, the reverse of the order in MaxValue.
        this.IsMinSetByUser = !value.Equals(string.Empty);
        this.UpdateBadgeColor();
      }
    }

    /// <summary>
    /// Gets the data type of the parameter state, such as Boolean, DateTime, and Numeric
    /// </summary>
    /// <returns>
    /// The data type of the parameter state
    /// </returns>
    public ParameterDataType ParameterDataType
    {
      get { return ParameterDataType.Real; }
    }

    /// <summary>
    /// Gets or sets the string of enum values.
    /// </summary>
    public string ParameterEnumValues
    {
      get { return String.Empty; }

      set { }
    }

    /// <summary>
    /// Gets or sets the parameter type
    /// </summary>
    /// <value>
    /// The parameter type
    /// </value>
    public string ParameterType
    {
      get { return this.parameterType; }

      set
      {
        this.parameterType = value;
        // The solver variable's data type follows the parameter type. The defaults are then reset,
        // which sets the instance value to 0 unless the user has set it.
        this.solverParameter.ParameterDataType = value;
        this.AssignParameterTypeDefaults();
      }
    }

    public bool IsDeleted { get; set; }

    public ISolnVariable SolverParameter
    {
      get { return this.solverParameter; }
    }

    /// <summary>
    /// Gets the selected unit of measure
    /// </summary>
    public ISwitchableValue<string> UnitsOfMeasure
    {
      get { return this.unitsOfMeasure; }
    }

    public InvariantType InvariantType { get; set; }

    public string GetLocalValue()
    {
      throw new NotImplementedException();
    }

    public string GetFullQualifiedValue(string value)
    {
      return value;
    }

    /// <summary>
    ///  Function used to initialize a variable after a new parameter is chosen.
    /// </summary>
    public void AssignParameterTypeDefaults()
    {
      // A value that the user has set survives a change of type; only the default-backed value is
      // zeroed.
      if (!this.IsSetByUser)
      {
        this.instanceValue = 0;
        this.solverParameter.Value = 0;
      }

      this.defaultValue = 0;
      this.defaultMinValue = 0;
      this.defaultMaxValue = 0;
      this.minValue = 0;
      this.maxValue = 0;

      // The values are zeroed first, so a variable type missing Min, Max or Default leaves those
      // fields at 0 and not at the previous type's values.
      this.AssignVarTypeDefaults();

      // UOM edit is disabled only when the type name equals "Real", the name of this state's data
      // type.
      this.AllowUomEdit = !ParameterDataType.ToString().Equals(this.parameterType);
      this.AllowMinMaxEdit = true;
    }

    public void CompileUpdates(ILmParameterState state)
    {
      var realState = (LmParameterStateReal)state;
      // The ParameterType setter already resets the defaults and sets the solver data type. The
      // library min and max are then applied as defaults, which do not move a min or max that the
      // user has set.
      this.ParameterType = realState.parameterType;
      this.solverParameter.ParameterDataType = realState.parameterType;
      this.DefaultMinValue = realState.minValue;
      this.DefaultMaxValue = realState.maxValue;
    }

    /// <summary>
    /// Determines if the instance value of the parameter is the same as the default value
    /// </summary>
    /// <returns>
    /// True if the Instance value of the parameter is equal to the default value and false otherwise.
    /// </returns>
    public bool IsValueInDefault()
    {
      // This compares the raw instance field even when the user has not set a value.
      // IsInstanceValueAtDefault compares the effective value.
      return this.instanceValue.IsCloseTo(this.defaultValue);
    }

    /// <summary>
    /// Check if the parameter value is the same as its default value
    /// </summary>
    /// <returns>
    /// Bool of whether it is the same
    /// </returns>
    public bool IsInstanceValueAtDefault()
    {
      return this.InstanceDoubleValue.IsCloseTo(this.defaultValue);
    }

    /// <summary>
    /// Function to determine if the instance value of the parameter is between the user supplied min and max of the parameter
    /// </summary>
    /// <returns>
    /// True if the instance value of the parameter is between the user minimum and maximum values and false otherwise
    /// </returns>
    public bool IsValueInRange()
    {
      // When min is greater than or equal to max, including both left at 0, no range is enforced
      // and every value counts as in range.
      return this.minValue >= this.maxValue || (this.InstanceDoubleValue >= this.minValue && this.InstanceDoubleValue <= this.maxValue);
    }

    /// <summary>
    /// Load this class from the supplied Xml.
    /// </summary>
    /// <param name="element">
    /// The element that represents a Parameter.
    /// </param>
    /// <param name="xmlValue">
    /// The element that represents a RuleValue.
    /// </param>
    /// <param name="ns">
    /// The namespace to use to find the elements.
    /// </param>
    /// <param name="xmlMaxValue">
    /// XML data/value for maximum value.
    /// </param>
    /// <param name="xmlMinValue">
    /// XML data/value for minimum value.
    /// </param>
    /// <param name="isSimulation">
    /// Whether it is loading a simulation model.
    /// </param>
    /// <returns>
    /// The parameterized value.
    /// </returns>
    public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns,
      XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
    {
      return isSimulation ?
        this.LoadFromXmlForSimulationParameterDataTypeReal(xmlValue, xmlMaxValue, xmlMinValue) :
        this.LoadFromXmlParameterDataTypeReal(xmlValue, xmlMaxValue, xmlMinValue);
    }

    public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
    {
      // left empty
    }

    public void LoadRealMinMaxValue(double? value, double? max, double? min)
    {
      if (value.HasValue)
      {
        // When the unit of measure is switched on, the value is converted from the internal unit
        // to the display unit. Otherwise it is kept as stored.
        var outValue = CommonUtilities.SafeConvertType(value.Value, this.defaultValue);
        if (this.unitsOfMeasure.UseTheValue)
        {
          outValue = UomConverter.Convert(InternalUnit, DisplayUnits, value.Value, parameterType);
        }
        // SetInstanceValue sets IsSetByUser from the value, and the next line forces it to true.
        this.SetInstanceValue(outValue);
        this.IsSetByUser = true;
      }

      if (max.HasValue)
      {
        // Min and max are always converted to display units, even when the instance value is not.
        var maxOutValue = UomConverter.Convert(InternalUnit, DisplayUnits, max.Value, parameterType);
        this.maxValue = maxOutValue;
        this.IsMaxSetByUser = true;
      }
      if (min.HasValue)
      {
        var minOutValue = UomConverter.Convert(InternalUnit, DisplayUnits, min.Value, parameterType);
        this.minValue = minOutValue;
        this.IsMinSetByUser = true;
      }
    }

    public void PreDelete()
    {
      // After this call the solver variable is null, so setters that write to it, such as
      // InstanceValue, would throw.
      this.solverParameter = null;
      this.IsDeleted = true;
    }

    public void ProcessRename(ISimObject originator)
    {
      var existingValue = this.solverParameter.Value;
      // A new solver variable is made so that it picks up the renamed parent's flattened name and
      // key, and the current value is carried over.
      this.solverParameter = this.CreateSolverParameter(existingValue);
    }

    /// <summary>
    /// Set the instance value for use in exclusion lists
    /// </summary>
    public void SetInstanceValue(object value)
    {
      double? dblValue = value as double? ?? value as int?;

      // A value that is not a double or int falls back to the default. The InstanceValue setter
      // then sets IsSetByUser, and the next line overrides it.
      this.InstanceValue = dblValue ?? this.defaultValue;
      // IsSetByUser is true for every value except an empty string, even a non-numeric one that
      // fell back to the default.
      this.IsSetByUser = !value.Equals(string.Empty);
    }

    /// <summary>
    /// Function to determine if the expression is equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// String representing an enum or a fluid type
    /// </param>
    /// <returns>
    /// True if the parameter value is equal to the obj string
    /// </returns>
    public bool TestEqual(string expression, string obj)
    {
      throw new ArgumentException("Parameter must be either an enum , fluid type or a string");
    }

    /// <summary>
    /// Function to determine if the expression is equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// Double representing a Real or TBool
    /// </param>
    /// <returns>
    /// True if the parameter value is equal to the obj double
    /// </returns>
    public bool TestEqual(string expression, double obj)
    {
      // Equality uses IsCloseTo, so nearly equal real values match. The ordering tests use plain
      // comparisons.
      return this.InstanceDoubleValue.IsCloseTo(obj);
    }

    /// <summary>
    /// Function to determine if the expression is equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// Integer representing an Expressions
    /// </param>
    /// <returns>
    /// True if the parameter value is equal to the obj integer value
    /// </returns>
    public bool TestEqual(string expression, int obj)
    {
      return this.InstanceDoubleValue.IsCloseTo(obj);
    }

    /// <summary>
    /// Function to determine if the expression is equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// Bool representing an Expressions
    /// </param>
    /// <returns>
    /// True if the parameter value is equal to the obj double
    /// </returns>
    public bool TestEqual(string expression, bool obj)
    {
      throw new ArgumentException("Parameter must be real");
    }

    /// <summary>
    /// Function to determine if the expression is greater than the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// String representing an enum or a fluid type
    /// </param>
    /// <returns>
    /// True if the parameter value is greater than the obj string
    /// </returns>
    public bool TestGreaterThan(string expression, string obj)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Function to determine if the expression is greater than the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// Double representing a Real
    /// </param>
    /// <returns>
    /// True if the parameter value is greater than the obj double
    /// </returns>
    public bool TestGreaterThan(string expression, double obj)
    {
      return this.InstanceDoubleValue > obj;
    }

    /// <summary>
    /// Function to determine if the expression is greater than the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// Integer representing an integer or TInteger
    /// </param>
    /// <returns>
    /// True if the parameter value is greater than obj integer value
    /// </returns>
    public bool TestGreaterThan(string expression, int obj)
    {
      return this.InstanceDoubleValue > obj;
    }

    /// <summary>
    /// Function to determine if the expression is greater than or equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// String representing an enum or a fluid type
    /// </param>
    /// <returns>
    /// True if the parameter value is greater than the obj string
    /// </returns>
    public bool TestGreaterThanOrEqual(string expression, string obj)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Function to determine if the expression is greater than or equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// double representing a Real
    /// </param>
    /// <returns>
    /// True if the parameter value is greater than the obj double
    /// </returns>
    public bool TestGreaterThanOrEqual(string expression, double obj)
    {
      return this.InstanceDoubleValue >= obj;
    }

    /// <summary>
    /// Function to determine if the expression is greater than or equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// int representing an integer or TInteger
    /// </param>
    /// <returns>
    /// True if the parameter value is greater than the obj integer
    /// </returns>
    public bool TestGreaterThanOrEqual(string expression, int obj)
    {
      return this.InstanceDoubleValue >= obj;
    }

    /// <summary>
    /// Function to determine if the expression is less than the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// String representing an enum or a fluid type
    /// </param>
    /// <returns>
    /// True if the parameter value is less than the obj string
    /// </returns>
    public bool TestLessThan(string expression, string obj)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Function to determine if the expression is less than the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// double representing a Real
    /// </param>
    /// <returns>
    /// True if the parameter value is less than the obj double
    /// </returns>
    public bool TestLessThan(string expression, double obj)
    {
      return this.InstanceDoubleValue < obj;
    }

    /// <summary>
    /// Function to determine if the expression is less than the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// integer representing an integer or TInteger
    /// </param>
    /// <returns>
    /// True if the parameter value is less than the obj integer value
    /// </returns>
    public bool TestLessThan(string expression, int obj)
    {
      return this.InstanceDoubleValue < obj;
    }

    /// <summary>
    /// Function to determine if the expression is less than or equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// String representing an enum or a fluid type
    /// </param>
    /// <returns>
    /// True if the parameter value is less than the obj string
    /// </returns>
    public bool TestLessThanOrEqual(string expression, string obj)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Function to determine if the expression is less than or equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// double representing a Real
    /// </param>
    /// <returns>
    /// True if the parameter value is less than the obj double
    /// </returns>
    public bool TestLessThanOrEqual(string expression, double obj)
    {
      return this.InstanceDoubleValue <= obj;
    }

    /// <summary>
    /// Function to determine if the expression is less than or equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// int representing an integer or TInteger
    /// </param>
    /// <returns>
    /// True if the parameter value is less than the obj integer
    /// </returns>
    public bool TestLessThanOrEqual(string expression, int obj)
    {
      return this.InstanceDoubleValue <= obj;
    }

    /// <summary>
    /// Function to determine if the expression is not equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// String representing an enum or a fluid type
    /// </param>
    /// <returns>
    /// True if the parameter value is not equal to the obj string
    /// </returns>
    public bool TestNotEqual(string expression, string obj)
    {
      throw new ArgumentException("Parameter must be either an enum, fluid type or a string");
    }

    /// <summary>
    /// Function to determine if the expression is not equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// double representing a Real or TBool
    /// </param>
    /// <returns>
    /// True if the parameter value is not equal to the obj double
    /// </returns>
    public bool TestNotEqual(string expression, double obj)
    {
      return !this.InstanceDoubleValue.IsCloseTo(obj);
    }

    /// <summary>
    /// Function to determine if the expression is not equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// integer representing an integer or TInteger
    /// </param>
    /// <returns>
    /// True if the parameter value is not equal to the obj integer value
    /// </returns>
    public bool TestNotEqual(string expression, int obj)
    {
      return !this.InstanceDoubleValue.IsCloseTo(obj);
    }

    /// <summary>
    /// Function to determine if the expression is not equal to the value of the parameter
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <param name="obj">
    /// Bool representing an integer or TInteger
    /// </param>
    /// <returns>
    /// True if the parameter value is not equal to the obj double
    /// </returns>
    public bool TestNotEqual(string expression, bool obj)
    {
      throw new ArgumentException("Parameter must be real");
    }

    /// <summary>
    /// Function to test if a parameter is a boolean, it can also return true if the instance value is not zero.
    /// </summary>
    /// <param name="expression">
    /// IExpression to evaluate
    /// </param>
    /// <returns>
    /// True if the integer value of the instance is equal to true
    /// </returns>
    public bool TestBoolean(string expression)
    {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Get the Integer value of a parameter of type enum.
    /// </summary>
    /// <returns>
    /// The integer value of the enum
    /// </returns>
    public int GetIntValue()
    {
      throw new ArgumentException("Parameter must be a integer");
    }

    /// <summary>
    /// Validate whether a parameter has valid min max.
    /// </summary>
    internal void ValidateParameterMinMax()
    {
      // Nothing is checked until a parameter type is assigned.
      if (!string.IsNullOrWhiteSpace(this.parameterType))
      {
        // The parent's error message and the min/max flag are cleared before each check, so a
        // range that has been corrected drops the error.
        this.SetErrorDefaults();
        if (this.minValue > this.maxValue)
        {
          // Only flowsheet implementations are flagged. For other implementations a min greater
          // than max stays silent, and IsValueInRange treats it as no range.
          switch (this.parent.Implementation)
          {
            case ModelImplementationType.FlowsheetInArray:
            case ModelImplementationType.FlowsheetNotInArray:
              this.IsMinMaxInvalid = true;
              this.InvalidMinMaxTooltip = "Min > Max: no range limits will be applied";
              break;
          }
        }
      }
    }

    /// <summary>
    /// Sets variable data type units, min, and max defaults
    /// </summary>
    private void AssignVarTypeDefaults()
    {
      VariableType objVarType;
      bool found;

      if (!string.IsNullOrEmpty(this.parameterType) && SystemVariableTypes.VariableTypes != null)
      {
        found = SystemVariableTypes.VariableTypes.TryGetValue(this.parameterType, out objVarType);
        if (found)
        {
          // The type name is known but maps to no object, so every value and the display unit are
          // cleared.
          if (objVarType != null)
          {
            this.SetVariableTypeUnitsMinMaxDefault(objVarType);
          }
          else
          {
            this.defaultValue = 0;
            this.defaultMinValue = 0;
            this.defaultMaxValue = 0;
            this.instanceValue = 0;
            this.solverParameter.Value = 0;
            this.maxValue = 0;
            this.minValue = 0;
            this.DisplayUnits = string.Empty;
          }
        }
      }
    }

    private ISolnVariable CreateSolverParameter(double value)
    {
      // The solver variable is keyed by the parent's flattened name and full primary key. The cast
      // needs the parent's key to be a NameKey.
      var tmpVar = SolutionEngine.Factory.SolutionEngineFactory.Instance.GetSolnVariable(this.parent.FlattenName(), value);
      tmpVar.IsParameterType = true;
      tmpVar.ParameterDataType = "Real";
      tmpVar.PrimaryKey = ((NameKey)this.parent.PrimaryKey).FullName;
      return tmpVar;
    }

    private double GetMinMaxDefault(string variableField)
    {
      var outinfo = 0.0;
      VariableType objVariableType = SystemVariableTypes.GetVariableTypeObject(this.parameterType);
      if (objVariableType != null)
      {
        switch (variableField)
        {
          case "Max":
            if (objVariableType.Max.HasValue)
            {
              // The MaxValue setter marks the max as user set, so the flag is cleared straight
              // after.
              MaxValue = objVariableType.Max.Value;
              this.IsMaxSetByUser = false;
              outinfo = objVariableType.Max.Value;
            }
            break;
          case "Min":
            if (objVariableType.Min.HasValue)
            {
              // The MinValue setter marks the min as user set, so the flag is cleared straight
              // after.
              MinValue = objVariableType.Min.Value;
              this.IsMinSetByUser = false;
              outinfo = objVariableType.Min.Value;
            }
            break;
        }
      }
      // This returns 0 when the type is unknown or has no bound for the field asked for.
      return outinfo;
    }

    private double? LoadFromXmlForSimulationParameterDataTypeReal(XElement xmlValue, XElement xmlMaxValue, XElement xmlMinValue)
    {
      double? value;
      // Read in instance values
      if (xmlValue != null)
      {
        var outValue = CommonUtilities.SafeConvertType(xmlValue.Value, this.defaultValue);
        if (this.unitsOfMeasure.UseTheValue)
        {
          // The element's text is converted from the internal unit to the display unit. The
          // explicit double cast throws FormatException when the text is not numeric, even though
          // SafeConvertType on the line above would not.
          outValue = UomConverter.Convert(InternalUnit, DisplayUnits, (double)xmlValue, parameterType);
        }
        value = outValue;
        this.IsSetByUser = true;
      }
      else
      {
        // A null result tells the caller there is no stored instance value.
        value = null;
      }

      if (xmlMaxValue != null)
      {
        var maxOutValue = UomConverter.Convert(InternalUnit, DisplayUnits, (double)xmlMaxValue, parameterType);
        this.maxValue = maxOutValue;
        this.IsMaxSetByUser = true;
      }
      if (xmlMinValue != null)
      {
        var minOutValue = UomConverter.Convert(InternalUnit, DisplayUnits, (double)xmlMinValue, parameterType);
        this.minValue = minOutValue;
        this.IsMinSetByUser = true;
      }
      return value;
    }

    private double? LoadFromXmlParameterDataTypeReal(XElement xmlValue, XElement xmlMaxValue, XElement xmlMinValue)
    {
      if (xmlMaxValue != null)
      {
        this.maxValue = (double)xmlMaxValue;
        this.IsMaxSetByUser = true;
      }
      else
      {
        // When the XML has no max, the variable type's bound is used, or 0 when there is none. The
        // helper also sets the field through MaxValue.
        this.maxValue = GetMinMaxDefault("Max");
      }

      if (xmlMinValue != null)
      {
        this.minValue = (double)xmlMinValue;
        this.IsMinSetByUser = true;
      }
      else
      {
        this.minValue = GetMinMaxDefault("Min");
      }

      this.IsSetByUser = xmlValue != null;

      if (string.IsNullOrEmpty(this.parameterType))
      {
        this.AllowMinMaxEdit = false;
      }

      // When there is no element, the default is returned, while IsSetByUser stays false.
      return (double?)xmlValue ?? this.defaultValue;
    }

    /// <summary>
    /// Resets the parameter error message and the min max error state.
    /// </summary>
    private void SetErrorDefaults()
    {
      this.parent.ParameterErrorMessage = String.Empty;
      this.IsMinMaxInvalid = false;
      // The tooltip is reset to null here, but to an empty string in the constructor.
      this.InvalidMinMaxTooltip = null;
    }

    /// <summary>
    /// The solver variable is not serialized, so it is rebuilt from the effective value after
    /// deserialization.
    /// </summary>
    [System.Runtime.Serialization.OnDeserialized]
    private void SetValuesOnDeserialized(System.Runtime.Serialization.StreamingContext context)
    {
      var value = this.IsSetByUser ? this.instanceValue : this.defaultValue;
      this.solverParameter = this.CreateSolverParameter(value);
    }

    /// <summary>
    /// Set variable type units, min, and max.
    /// </summary>
    /// <param name="objVarType">
    /// The object variable type to be set.
    /// </param>
    private void SetVariableTypeUnitsMinMaxDefault(VariableType objVarType)
    {
      // Resetting the unit to the type's internal unit comes first, so later conversions start
      // from the type's unit.
      unitsOfMeasure.Reset(objVarType.InternalUnit);

      if (objVarType.Max.HasValue)
      {
        // The user flags are cleared first, so the Default setters below also move the active min
        // and max.
        this.IsMaxSetByUser = false;
        this.DefaultMaxValue = objVarType.Max.Value;
      }

      if (objVarType.Min.HasValue)
      {
        this.IsMinSetByUser = false;
        this.DefaultMinValue = objVarType.Min.Value;
      }

      if (objVarType.Default.HasValue)
      {
        this.DefaultValue = objVarType.Default.Value;
      }
    }
  }
}
