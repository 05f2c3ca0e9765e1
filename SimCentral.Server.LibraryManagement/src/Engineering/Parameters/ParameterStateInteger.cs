/*
 * Holds the state of an integer engineering parameter. The state has a default, a minimum and a
 * maximum from the definition, a user override for each of them, and a solver variable that
 * mirrors the effective value. Each method and setter here that changes instanceValue also writes
 * solverParameter, so the two stay in step. Import goes through LoadFromXmlParameterDataType for
 * XML text, or through LoadIntegerMinMaxValue for numbers that are already parsed. Condition
 * expressions call the int overloads of the Test methods, which compare InstanceIntValue, and the
 * other overloads throw ArgumentException. PreDelete drops the solver variable and ProcessRename
 * rebuilds it.
 */
using System;
using System.Xml.Linq;
using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Factory;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
   /// <summary>
   /// The public fields hold the raw numbers. The object-typed properties below wrap them with type
   /// checks and apply the user-set flags.
   /// </summary>
   public class ParameterStateInteger : ISimObjectInConditionExpressions, ILmParameterState
   {
      /// <summary>
      /// parent supplies the flattened name and primary key of the solver variable, and the name
      /// printed in import log messages.
      /// </summary>
      public readonly IParameter parent;
      /// <summary>
      /// Integer parameters carry no unit here: InternalUnit is empty, and
      /// AssignParameterTypeDefaults resets this to the empty string.
      /// </summary>
      public readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);
      /// <summary>
      /// The default* fields come from the parameter definition. maxValue, minValue and
      /// instanceValue are the current values, which follow their defaults until the matching
      /// IsMaxSetByUser, IsMinSetByUser or IsSetByUser flag is set.
      /// </summary>
      public int defaultMaxValue;
      public int defaultMinValue;
      public int defaultValue;
      public int instanceValue;
      public int maxValue;
      public int minValue;
      /// <summary>
      /// Not serialized. A fresh solver variable is made in each constructor and in ProcessRename.
      /// After PreDelete it is null, so any setter that writes it then throws
      /// NullReferenceException.
      /// </summary>
      [NonSerialized]
      private ISolnVariable solverParameter;

      public ParameterStateInteger(IParameter parent)
      {
         // Checked before CreateSolverParameter, which reads the parent's name and primary key.
         if (parent is null)
         {
            throw new ArgumentException("Parent shall not be null.");
         }

         this.parent = parent;
         // The solver variable starts at 0, the same as the unset instanceValue.
         this.solverParameter = this.CreateSolverParameter(0);
      }

      /// <summary>
      /// Copies another integer state onto a new parent. The edit and validation flags are always
      /// copied. How the values are copied depends on whether both parents share one
      /// Implementation.
      /// </summary>
      public ParameterStateInteger(IParameter parent, ParameterStateInteger source)
      {
         if (parent is null)
         {
            throw new ArgumentException("Parent shall not be null.");
         }

         this.parent = parent;
         this.solverParameter = this.CreateSolverParameter(0);

         this.AllowMinMaxEdit = source.AllowMinMaxEdit;
         this.AllowUomEdit = source.AllowUomEdit;
         this.InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
         this.IsMinMaxInvalid = source.IsMinMaxInvalid;
         this.IsUserSpecifiedValueInRange = source.IsUserSpecifiedValueInRange;

         // Same implementation gives an exact copy, user overrides included. For example, a source
         // with default 5, instance 8 and IsSetByUser true gives 5, 8 and true here as well.
         if (parent.Implementation == source.parent.Implementation)
         {
            this.defaultMaxValue = source.defaultMaxValue;
            this.defaultMinValue = source.defaultMinValue;
            this.defaultValue = source.defaultValue;
            this.instanceValue = source.instanceValue;
            // Pushes the copied value into the solver variable, which the constructor seeded with
            // 0.
            this.solverParameter.Value = this.instanceValue;
            this.maxValue = source.maxValue;
            this.minValue = source.minValue;
            this.IsMaxSetByUser = source.IsMaxSetByUser;
            this.IsMinSetByUser = source.IsMinSetByUser;
            this.IsSetByUser = source.IsSetByUser;
         }
         else
         {
            // A different implementation turns the source's current values into both the defaults
            // and the current values, and clears every user flag. For example, a source with min
            // 1, max 10, default 5 and user instance 8 gives default 8, instance 8, min 1 and max
            // 10, none of them user-set.
            this.IsSetByUser = false;
            this.IsMaxSetByUser = false;
            this.IsMinSetByUser = false;
            this.defaultMaxValue = source.maxValue;
            this.defaultMinValue = source.minValue;
            this.maxValue = source.maxValue;
            this.minValue = source.minValue;
            this.defaultValue = source.instanceValue;
            this.instanceValue = source.instanceValue;
            this.solverParameter.Value = this.instanceValue;
         }
      }

      public bool AllowMinMaxEdit { get; set; }

      public bool AllowUomEdit { get; set; }

      /// <summary>
      /// Only a boxed int is accepted. A long, a string or null throws ArgumentException.
      /// </summary>
      public object DefaultMaxValue
      {
         get => this.defaultMaxValue;
         set
         {
            if (!(value is int max))
            {
               throw new ArgumentException("Value must be an initeger");
            }

            this.defaultMaxValue = max;
            // A user-set maximum is kept, so only the default changes. Otherwise the current
            // maximum follows the new default.
            if (!this.IsMaxSetByUser)
            {
               this.maxValue = max;
            }
         }
      }

      public object DefaultMinValue
      {
         get => this.defaultMinValue;
         set
         {
            if (!(value is int min))
            {
               throw new ArgumentException("Value must be an initeger");
            }

            this.defaultMinValue = min;
            // Same rule as the maximum: a user-set minimum survives a new default.
            if (!this.IsMinSetByUser)
            {
               this.minValue = min;
            }
         }
      }

      public object DefaultValue
      {
         get => this.defaultValue;
         set
         {
            if (!(value is int newValue))
            {
               throw new ArgumentException("Value must be an integer");
            }

            this.defaultValue = newValue;
            // While the value is not user-set, the new default also becomes the instance value and
            // is pushed to the solver.
            if (!this.IsSetByUser)
            {
               this.instanceValue = newValue;
               this.solverParameter.Value = newValue;
            }
         }
      }

      public string FluidClass => string.Empty;

      public IFluidType GetFluidType => null;

      /// <summary>
      /// This is the effective value used by comparisons and GetIntValue. IsValueInDefault compares
      /// the raw fields instead.
      /// </summary>
      public int InstanceIntValue => this.IsSetByUser ? this.instanceValue : this.defaultValue;

      public object InstanceValue
      {
         get => this.InstanceIntValue;
         set
         {
            // value must not be null, since Equals is called on it. The empty string clears the
            // user flag. An int is stored, and any other value falls back to defaultValue. For
            // example, 7 stores 7 with IsSetByUser true, while the empty string stores the default
            // and clears the flag.
            this.IsSetByUser = !value.Equals(string.Empty);
            var v = value is int ? (int)value : this.defaultValue;
            this.instanceValue = v;
            this.solverParameter.Value = v;
         }
      }

      public string InternalUnit => string.Empty;

      public string InvalidMinMaxTooltip { get; set; }

      public bool IsMaxSetByUser { get; set; }

      public bool IsMinMaxInvalid { get; set; }

      public bool IsMinSetByUser { get; set; }

      public bool IsParameterEnumerationType => false;

      public bool IsSetByUser { get; set; }

      public bool IsUserSpecifiedValueInRange { get; set; }

      public object MaxValue
      {
         get => this.maxValue;
         set
         {
            // If there is a new value we need to get what it is, if not we set it to the default
            this.IsMaxSetByUser = !value.Equals(string.Empty);
            // No exception is thrown for a wrong type here. A value that is not an int takes
            // defaultMaxValue.
            this.maxValue = value is int ? (int)value : this.defaultMaxValue;
         }
      }

      public object MinValue
      {
         get => this.minValue;
         set
         {
            // If there is a new value we need to get what it is, if not we set it to the default
            this.IsMinSetByUser = !value.Equals(string.Empty);
            // Same rule as MaxValue: a value that is not an int takes defaultMinValue.
            this.minValue = value is int ? (int)value : this.defaultMinValue;
         }
      }

      public LmParameterDataType ParameterDataType => LmParameterDataType.Integer;

      public string ParameterEnumValues { get => string.Empty; set { } }

      public string ParameterType
      {
         get => "Integer";
         // The getter always reports Integer. The setter only forwards the name to the solver
         // variable.
         set => this.solverParameter.ParameterDataType = value;
      }

      public ISolnVariable SolverParameter => this.solverParameter;

      public ILmSwitchableValue<string> UnitsOfMeasure => this.unitsOfMeasure;

      public InvariantType InvariantType { get; set; }

      /// <summary>
      /// Resets to a blank integer definition. All defaults and limits become 0 and the min/max
      /// flags are cleared, but a user-set instance value and IsSetByUser are kept.
      /// </summary>
      public void AssignParameterTypeDefaults()
      {
         if (!this.IsSetByUser)
         {
            this.instanceValue = 0;
            this.solverParameter.Value = 0;
         }

         this.IsMinSetByUser = false;
         this.IsMaxSetByUser = false;
         this.defaultValue = 0;
         this.defaultMinValue = 0;
         this.defaultMaxValue = 0;
         this.minValue = 0;
         this.maxValue = 0;
         this.unitsOfMeasure.Reset(string.Empty);
         this.AllowUomEdit = false;
         this.AllowMinMaxEdit = true;
      }

      /// <summary>
      /// Takes the other state's current limits as this state's defaults through the property
      /// setters. They therefore also become the current limits wherever the user has not
      /// overridden them. Throws InvalidCastException when state is not a ParameterStateInteger.
      /// </summary>
      public void CompileUpdates(ILmParameterState state)
      {
         var paramState = (ParameterStateInteger)state;
         this.solverParameter.ParameterDataType = this.ParameterType;
         this.DefaultMinValue = paramState.minValue;
         this.DefaultMaxValue = paramState.maxValue;
      }

      public bool IsValueInDefault() => this.instanceValue == this.defaultValue;

      /// <summary>
      /// A range whose minimum is not below its maximum counts as unset, so every value passes. For
      /// example, after AssignParameterTypeDefaults min and max are both 0, and 42 is in range.
      /// Otherwise the bounds are inclusive: min 1 and max 10 accept 1 and 10 but not 11.
      /// </summary>
      public bool IsValueInRange() => this.minValue >= this.maxValue || (this.InstanceIntValue >= this.minValue &&
                                       this.InstanceIntValue <= this.maxValue);

      /// <summary>
      /// Returns the parsed value as a boxed int?. It returns null when there is no value element
      /// or when a simulation value does not parse. The value is not applied here, although loading
      /// it sets IsSetByUser. Max and min are written straight into maxValue and minValue, not into
      /// their defaults.
      /// </summary>
      public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns,
         XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
      {
         int? v = xmlValue is null ? default(int?) : this.LoadIntegerValue(xmlValue, isSimulation);
         if (xmlMaxValue != null)
         {
            this.LoadIntegerMaxValue(xmlMaxValue, isSimulation);
         }

         if (xmlMinValue != null)
         {
            this.LoadIntegerMinValue(xmlMinValue, isSimulation);
         }

         return v;
      }

      /// <summary>
      /// Used for values that are already parsed. A null argument leaves its field unchanged and
      /// logs a warning only when warnings are enabled. A given value goes through
      /// SetInstanceValue, so it is marked user-set and reaches the solver.
      /// </summary>
      public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
      {
         this.LoadIntegerValue(xmlValue);
         this.LoadIntegerMaxValue(xmlMaxValue);
         this.LoadIntegerMinValue(xmlMinValue);
      }

      public void LoadRealMinMaxValue(double? value, double? max, double? min)
      {
      }

      /// <summary>
      /// Releases the solver variable. No value change may follow on this state.
      /// </summary>
      public void PreDelete()
      {
         this.solverParameter = null;
      }

      public void ProcessRename(ISimObject originator)
      {
         // The solver variable is recreated under the parent's current flattened name. Its double
         // value is cast to int, so 3.7 would become 3.
         double currentValue = this.solverParameter.Value;
         this.solverParameter = this.CreateSolverParameter((int)currentValue);
      }

      /// <summary>
      /// Same rule as the InstanceValue setter, with the solver written before the field.
      /// </summary>
      public void SetInstanceValue(object value)
      {
         this.IsSetByUser = !value.Equals(string.Empty);
         var val = value is int ? (int)value : this.defaultValue;
         this.solverParameter.Value = val;
         this.instanceValue = val;
      }

      public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => false;

      public string GetValidationErrorMessage() => string.Empty;

      public bool TestEqual(string expression, string obj)
      {
         throw new ArgumentException("Parameter must be either an enum , fluid type or a string");
      }

      public bool TestEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      /// <summary>
      /// Only the int overloads compare, and they use the effective value, so a parameter the user
      /// has not set is compared by its default.
      /// </summary>
      public bool TestEqual(string expression, int obj) => this.InstanceIntValue == obj;

      public bool TestEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestGreaterThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestGreaterThan(string expression, int obj) => this.InstanceIntValue > obj;

      public bool TestGreaterThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestGreaterThanOrEqual(string expression, int obj) => this.InstanceIntValue >= obj;

      public bool TestLessThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestLessThan(string expression, int obj) => this.InstanceIntValue < obj;

      public bool TestLessThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestLessThanOrEqual(string expression, int obj) => this.InstanceIntValue <= obj;

      public bool TestNotEqual(string expression, string obj)
      {
         throw new ArgumentException("Parameter must be either an enum, fluid type or a string");
      }

      public bool TestNotEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestNotEqual(string expression, int obj) => this.InstanceIntValue != obj;

      public bool TestNotEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a real");

      public int GetIntValue()
      {
         return this.InstanceIntValue;
      }

      private void LoadIntegerMaxValue(XElement xmlMaxValue, bool isSimulation)
      {
         var isParsedInteger = int.TryParse((string)xmlMaxValue, out var maxInt);
         // A library file with bad max text gets 0 and a log line. A simulation file logs the
         // problem but keeps the current maxValue. For example, text abc gives 0 for a library,
         // while a simulation keeps an existing 10.
         if (isParsedInteger is false)
         {
            var source = "Simulation";
            if (isSimulation is false)
            {
               source = "Library";
               maxInt = 0;
            }

            LogUtilities.WriteLine(StringUtilities.FormatWith(
               "{0} Import: Max value of parameter {1} is not an integer.", source, this.parent.OriginalFullName));
         }

         if (isSimulation is false || isParsedInteger)
         {
            this.maxValue = maxInt;
         }
      }

      private void LoadIntegerMaxValue(int? value)
      {
         if (value is null)
         {
            // The warning is built only when warnings are enabled. A null always leaves maxValue
            // as it was.
            if (LogUtilities.IsWarningEnabled)
            {
               this.LogIntegerValueFormatError("Max");
            }
         }
         else
         {
            this.maxValue = value.Value;
         }
      }

      private void LoadIntegerMinValue(XElement xmlMinValue, bool isSimulation)
      {
         var isParsedInteger = int.TryParse((string)xmlMinValue, out var minInt);
         // Same handling as the maximum: 0 for a library, and the current minValue is kept for a
         // simulation.
         if (isParsedInteger is false)
         {
            var source = "Simulation";
            if (isSimulation is false)
            {
               source = "Library";
               minInt = 0;
            }

            LogUtilities.WriteLine(StringUtilities.FormatWith(
               "{0} Import: Min value of parameter {1} is not an integer.", source, this.parent.OriginalFullName));
         }

         if (isSimulation is false || isParsedInteger)
         {
            this.minValue = minInt;
         }
      }

      private void LoadIntegerMinValue(int? value)
      {
         if (value is null)
         {
            if (LogUtilities.IsWarningEnabled)
            {
               this.LogIntegerValueFormatError("Min");
            }
         }
         else
         {
            this.minValue = value.Value;
         }
      }

      private int? LoadIntegerValue(XElement xmlValue, bool isSimulation)
      {
         int? v;
         var isParsedInteger = int.TryParse((string)xmlValue, out var parsedValue);
         if (isParsedInteger is false)
         {
            var source = "Simulation";
            if (isSimulation is false)
            {
               source = "Library";
               parsedValue = 0;
            }

            LogUtilities.WriteLine(StringUtilities.FormatWith(
               "{0} Import: Value of parameter {1} is not an integer.", source, this.parent.OriginalFullName));
         }

         // Library values always count as loaded, with unparseable text taken as 0, and they mark
         // the value user-set. A simulation value counts only if it parses.
         if (isSimulation is false || isParsedInteger)
         {
            this.IsSetByUser = true;
            v = parsedValue;
         }
         else
         {
            // A simulation value that does not parse yields no value.
            v = null;
         }

         return v;
      }

      private void LoadIntegerValue(int? value)
      {
         if (value is null)
         {
            if (LogUtilities.IsWarningEnabled)
            {
               this.LogIntegerValueFormatError("Value");
            }
         }
         else
         {
            // Going through SetInstanceValue keeps the solver variable and the user flag in step
            // with the field.
            this.SetInstanceValue(value.Value);
         }
      }

      private void LogIntegerValueFormatError(string source)
      {
         // Names the parameter by its parent's OriginalFullName so the warning can be traced to
         // the imported item.
         LogUtilities.LogWarning(StringUtilities.FormatWith(
            "Open simulation: {0} of parameter {1} is not an integer.", source, this.parent.OriginalFullName));
      }

      /// <summary>
      /// Creates the solver variable under the parent's flattened name, starting at value. It is
      /// marked as a parameter of type Integer and keyed by the full name of the parent's primary
      /// key.
      /// </summary>
      private ISolnVariable CreateSolverParameter(int value)
      {
         var variableName = this.parent.FlattenName();
         var solverParameter = SolutionEngineFactory.Instance.GetSolnVariable(variableName, value);

         solverParameter.IsParameterType = true;
         solverParameter.ParameterDataType = "Integer";
         solverParameter.PrimaryKey = this.parent.PrimaryKey.FullName;
         return solverParameter;
      }

      // Text is not ordered and this parameter is no boolean, so these comparisons are syntax errors.
      public bool TestGreaterThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestGreaterThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

       public bool TestBoolean(string expression) => throw new ArgumentException("Parameter must be a boolean");
   }
}
