/*
 * Holds the state of an integer-typed simulation parameter: a default value, an instance value,
 * and min/max bounds with their own defaults, with the instance value copied into a solver
 * variable obtained from SolutionEngineFactory. Values arrive from copy constructors (another
 * simulation state or a library state), from library compile updates, from XML loading and from
 * edits through InstanceValue. IsSetByUser decides whether reads return the instance value or the
 * default, and whether a new default overwrites the instance value; IsMinSetByUser and
 * IsMaxSetByUser do the same for the bounds. Condition-expression tests compare only against
 * integers, and the other overloads throw. After an edit through InstanceValue, the owning model
 * is recompiled when a component name is present, and the badge color is refreshed.
 */
using System;
using System.ComponentModel.Composition;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;

using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Shared;
using SimCentral.Server.Solver.Interfaces;
using SolutionEngine.Factory;
using SimCentral.Server.LibraryManagement.Engineering.Models;

using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Model;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;

namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
   /// <summary>
   /// The interface exposes values as boxed objects, so each setter that needs an int unboxes the
   /// value with an int? check first.
   /// </summary>
   public class ParameterStateInteger : ParameterArrayItemSupport, IParameterState, ISimObjectInConditionExpressions
   {
      #region Fields

      /// <summary>
      /// Supplies the flattened name and primary key for the solver variable, the name used in
      /// import log messages, and the Implementation compared by the copy constructor.
      /// </summary>
      private readonly Parameter parent;

      private int defaultMaxValue;

      private int defaultMinValue;

      private int defaultValue;

      private int instanceValue;

      private int maxValue;

      private int minValue;

      /// <summary>
      /// Replaced by the constructors and by ProcessRename, and set to null by PreDelete, so it is
      /// only usable before PreDelete runs.
      /// </summary>
      [NonSerialized]
      private ISolnVariable solverParameter;

      /// <summary>
      /// Integers carry no unit, so this stays at the empty string and AssignParameterTypeDefaults
      /// resets it to empty again.
      /// </summary>
      private readonly ISwitchableValue<string> unitsOfMeasure = new SwitchableValue<string>(string.Empty);

      #endregion

      #region Constructors

      /// <summary>
      /// All values start at 0, and the solver variable is created with 0 to match.
      /// </summary>
      public ParameterStateInteger(Parameter parent)
          : base(parent)
      {
         if (parent == null)
         {
            throw new ArgumentException("Parent shall not be null.");
         }

         this.parent = parent;

         // CreateSolverParameter reads this.parent, so the field must be assigned before this
         // call.
         this.solverParameter = this.CreateSolverParameter(0);
         this.SetupStateAndBadgeColorManager(this);
      }

      /// <summary>
      /// Copies from another simulation-side integer state; the flags are copied whichever branch
      /// below runs.
      /// </summary>
      public ParameterStateInteger(Parameter parent, ParameterStateInteger source)
          : base(parent)
      {
         if (parent == null)
         {
            throw new ArgumentException("Parent shall not be null.");
         }

         this.parent = parent;
         this.AllowMinMaxEdit = source.AllowMinMaxEdit;
         this.AllowUomEdit = source.AllowUomEdit;
         this.InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
         this.IsMinMaxInvalid = source.IsMinMaxInvalid;
         this.IsUserSpecifiedValueInRange = source.IsUserSpecifiedValueInRange;
         this.solverParameter = this.CreateSolverParameter(0);

         // With the same implementation the copy is exact, user flags included. Otherwise the
         // source's current values become the new defaults and every user flag is cleared. For
         // example, a source with default 5 and a user value 8 gives a copy with default 8,
         // instance 8 and IsSetByUser false.
         if (parent.Implementation == source.parent.Implementation)
         {
            this.defaultMaxValue = source.defaultMaxValue;
            this.defaultMinValue = source.defaultMinValue;
            this.defaultValue = source.defaultValue;
            this.instanceValue = source.instanceValue;
            this.solverParameter.Value = source.instanceValue;
            this.maxValue = source.maxValue;
            this.minValue = source.minValue;
            this.IsMaxSetByUser = source.IsMaxSetByUser;
            this.IsMinSetByUser = source.IsMinSetByUser;
            this.IsSetByUser = source.IsSetByUser;
         }
         else
         {
            this.IsSetByUser = false;
            this.IsMaxSetByUser = false;
            this.IsMinSetByUser = false;
            this.defaultMaxValue = source.maxValue;
            this.defaultMinValue = source.minValue;
            this.maxValue = source.maxValue;
            this.minValue = source.minValue;
            this.defaultValue = source.instanceValue;
            this.instanceValue = source.instanceValue;
            this.solverParameter.Value = source.instanceValue;
         }
         this.InvariantType = source.InvariantType;

         this.SetupStateAndBadgeColorManager(this);
      }

      /// <summary>
      /// Builds the state from its library-side counterpart, using the same two-branch rule as the
      /// simulation copy constructor.
      /// </summary>
      public ParameterStateInteger(Parameter parent, LibraryManagement.Engineering.Parameters.ParameterStateInteger source)
         : base(parent)
      {
         if (parent == null)
         {
            throw new ArgumentException("Parent shall not be null.");
         }

         this.parent = parent;
         this.AllowMinMaxEdit = source.AllowMinMaxEdit;
         this.AllowUomEdit = source.AllowUomEdit;
         this.InvalidMinMaxTooltip = source.InvalidMinMaxTooltip;
         this.IsMinMaxInvalid = source.IsMinMaxInvalid;
         this.IsUserSpecifiedValueInRange = source.IsUserSpecifiedValueInRange;
         this.solverParameter = this.CreateSolverParameter(0);

         // The two implementations are compared by their string forms rather than by ==.
         if (parent.Implementation.ToString() == source.parent.Implementation.ToString())
         {
            this.defaultMaxValue = source.defaultMaxValue;
            this.defaultMinValue = source.defaultMinValue;
            this.defaultValue = source.defaultValue;
            this.instanceValue = source.instanceValue;
            this.solverParameter.Value = (double)source.instanceValue;
            this.maxValue = source.maxValue;
            this.minValue = source.minValue;
            this.IsMaxSetByUser = source.IsMaxSetByUser;
            this.IsMinSetByUser = source.IsMinSetByUser;
            this.IsSetByUser = source.IsSetByUser;
         }
         else
         {
            this.IsSetByUser = false;
            this.IsMaxSetByUser = false;
            this.IsMinSetByUser = false;
            this.defaultMaxValue = source.maxValue;
            this.defaultMinValue = source.minValue;
            this.maxValue = source.maxValue;
            this.minValue = source.minValue;
            this.defaultValue = source.instanceValue;
            this.instanceValue = source.instanceValue;
            this.solverParameter.Value = (double)source.instanceValue;
         }
         this.InvariantType = source.InvariantType;

         this.SetupStateAndBadgeColorManager(this);
      }

      #endregion

      #region Interface Members

      /// <summary>
      /// A cast, so reading Owner throws InvalidCastException when Parent is not an
      /// IParameterInstance.
      /// </summary>
      public IParameterInstance Owner
      {
         get { return (IParameterInstance)this.Parent; }
      }

      public bool AllowMinMaxEdit { get; set; }

      public bool AllowUomEdit { get; set; }

      public object DefaultMaxValue
      {
         get
         {
            return this.defaultMaxValue;
         }

         set
         {
            // The `as int?` check accepts only a boxed int; a boxed double or long yields null and
            // leads to the exception.
            var val = value as int?;

            if (!val.HasValue)
            {
               throw new ArgumentException("Value must be an integer");
            }

            this.defaultMaxValue = val.Value;

            // A user-set maximum is kept, and only the stored default changes.
            if (!this.IsMaxSetByUser)
            {
               this.maxValue = val.Value;
            }
         }
      }

      public object DefaultMinValue
      {
         get
         {
            return this.defaultMinValue;
         }

         set
         {
            var val = value as int?;

            if (!val.HasValue)
            {
               throw new ArgumentException("Value must be an integer");
            }

            this.defaultMinValue = val.Value;

            // A user-set minimum is kept, and only the stored default changes.
            if (!this.IsMinSetByUser)
            {
               this.minValue = val.Value;
            }
         }
      }

      public object DefaultValue
      {
         get
         {
            return this.defaultValue;
         }

         set
         {
            var val = value as int?;

            if (!val.HasValue)
            {
               throw new ArgumentException("Value must be an integer");
            }

            this.defaultValue = val.Value;

            // When the user has not overridden the value, a new default also becomes the instance
            // value and the solver value. The badge is refreshed in both cases.
            if (!this.IsSetByUser)
            {
               this.instanceValue = val.Value;
               this.solverParameter.Value = val.Value;
            }

            this.UpdateBadgeColor();
         }
      }

      public string FluidClass
      {
         get { return string.Empty; }
      }

      public IFluidType GetFluidType
      {
         get { return null; }
      }

      /// <summary>
      /// Returns the default whenever IsSetByUser is false, even if instanceValue holds something
      /// else. Every comparison and range check in this class reads through here.
      /// </summary>
      public int InstanceIntValue
      {
         get
         {
            if (!this.IsSetByUser)
            {
               return this.defaultValue;
            }

            return this.instanceValue;
         }
      }

      public object InstanceValue
      {
         get
         {
            return this.InstanceIntValue;
         }

         set
         {
            var val = value as int?;
            // A non-int goes through GetValue, which rounds doubles or numeric text and falls back
            // to the default when the text does not parse.
            var intVal = val ?? this.GetValue(value);

            // A minimum at or above the maximum turns off the bounds check, as after
            // AssignParameterTypeDefaults where both are 0. With min 1 and max 10, a value of 12
            // is not stored, but the recompile and badge update below still run.
            if (this.minValue >= this.maxValue || (intVal >= this.minValue && intVal <= this.maxValue))
            {
               this.instanceValue = intVal;
               this.solverParameter.Value = intVal;
               // Passing the empty string parses to the default, so the instance becomes the
               // default and the user flag clears. This happens only when the default passes the
               // range check above.
               this.IsSetByUser = !value.Equals(string.Empty);
            }

            this.RecompileOwnerModel();
            this.UpdateBadgeColor();
         }
      }


      /// <summary>
      /// Recompiles only when a component name is set. Owner.Owner is passed through an `as` cast,
      /// so anything that is not a ModelBase arrives as null.
      /// </summary>
      private void RecompileOwnerModel()
      {
         if (!string.IsNullOrEmpty(this.ComponentName))
         {
            Parameter.RecompileOwner(this.Owner.Owner as ModelBase);
         }
      }

      /// <summary>
      /// Math.Round here uses banker's rounding, so 2.5 gives 2 and 3.5 gives 4. Text is parsed
      /// with the invariant culture and NumberStyles.Any, so "7.6" gives 8 and "abc" gives
      /// defaultValue.
      /// </summary>
      private int GetValue(object value)
      {
         var dVal = value as double?;

         if (!dVal.HasValue)
         {
            double convDVal;
            if (!double.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture), NumberStyles.Any, CultureInfo.InvariantCulture, out convDVal))
            {
               return this.defaultValue;
            }

            return (int)Math.Round(convDVal);
         }
         else
         {
            return (int)Math.Round(dVal.Value);
         }
      }

      public string InternalUnit
      {
         get { return string.Empty; }
      }

      public string InvalidMinMaxTooltip { get; set; }

      public bool IsMaxSetByUser { get; set; }

      public bool IsMinMaxInvalid { get; set; }

      public bool IsMinSetByUser { get; set; }

      public bool IsUserSpecifiedValueInRange { get; set; }

      public object MaxValue
      {
         get
         {
            return this.maxValue;
         }

         set
         {
            // The empty string clears the user flag and restores defaultMaxValue. Any other
            // non-int also stores defaultMaxValue but leaves IsMaxSetByUser true.
            this.IsMaxSetByUser = !value.Equals(string.Empty);
            this.maxValue = (value as int?) ?? this.defaultMaxValue;
         }
      }

      public object MinValue
      {
         get
         {
            return this.minValue;
         }

         set
         {
            // The empty string clears the user flag and restores defaultMinValue. Any other
            // non-int also stores defaultMinValue but leaves IsMinSetByUser true.
            this.IsMinSetByUser = !value.Equals(string.Empty);
            this.minValue = (value as int?) ?? this.defaultMinValue;
         }
      }

      public ParameterDataType ParameterDataType
      {
         get { return ParameterDataType.Integer; }
      }

      public string ParameterEnumValues
      {
         get
         {
            return string.Empty;
         }

         set
         {
         }
      }

      public string ParameterType
      {
         get
         {
            return "Integer";
         }

         set
         {
         }
      }

      public ISolnVariable SolverParameter
      {
         get { return this.solverParameter; }
      }

      public ISwitchableValue<string> UnitsOfMeasure
      {
         get { return this.unitsOfMeasure; }
      }

      public InvariantType InvariantType
      {
         get;
         set;
      }

      public string GetLocalValue()
      {
         throw new NotImplementedException();
      }

      public string GetFullQualifiedValue(string value)
      {
         return value;
      }

      /// <summary>
      /// Zeroes the defaults, the bounds and the user bound flags, and keeps a user-set instance
      /// value. With min and max both 0, later range checks accept any value.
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
      /// The cast throws InvalidCastException for any other state type. Only the library bounds are
      /// taken, as new defaults; going through the setters keeps user-set bounds. The library
      /// default value is not copied.
      /// </summary>
      public void CompileUpdates(LibraryManagement.Interfaces.ILmParameterState state)
      {
         var ps = (LibraryManagement.Engineering.Parameters.ParameterStateInteger)state;
         this.solverParameter.IsParameterType = true;
         this.solverParameter.ParameterDataType = ParameterDataType.Integer.ToString();
         this.DefaultMinValue = ps.minValue;
         this.DefaultMaxValue = ps.maxValue;
      }

      /// <summary>
      /// Compares the raw field, which may differ from the effective value when IsSetByUser is
      /// false.
      /// </summary>
      public bool IsValueInDefault()
      {
         return this.instanceValue == this.defaultValue;
      }

      /// <summary>
      /// Compares the effective value, so this is always true while IsSetByUser is false.
      /// </summary>
      public bool IsInstanceValueAtDefault()
      {
         return this.InstanceIntValue == this.defaultValue;
      }

      /// <summary>
      /// Uses the same rule as the InstanceValue setter: a minimum at or above the maximum means no
      /// bounds.
      /// </summary>
      public bool IsValueInRange()
      {
         return this.minValue >= this.maxValue ||
                (this.InstanceIntValue >= this.minValue && this.InstanceIntValue <= this.maxValue);
      }

      /// <summary>
      /// Max and min are stored at once, but the parsed value is only returned, as a boxed int?,
      /// for the caller to apply. The result is null when the element is missing or holds bad text
      /// in a simulation file.
      /// </summary>
      public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
      {
         int? instanceValue;
         if (xmlValue == null)
         {
            instanceValue = default(int?);
         }
         else
         {
            instanceValue = this.LoadIntegerValue(xmlValue, isSimulation);
         }

         if (xmlMaxValue != null)
         {
            this.LoadIntegerMaxValue(xmlMaxValue, isSimulation);
         }

         if (xmlMinValue != null)
         {
            this.LoadIntegerMinValue(xmlMinValue, isSimulation);
         }

         return instanceValue;
      }

      /// <summary>
      /// Each null argument leaves its field unchanged. The value bypasses the bounds check, so
      /// loading order between value and bounds does not matter.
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

      public void PreDelete()
      {
         this.solverParameter = null;
      }

      /// <summary>
      /// A new variable picks up the renamed flattened name and primary key. The current solver
      /// value carries over, truncated toward zero by the int cast.
      /// </summary>
      public void ProcessRename(ISimObject originator)
      {
         this.solverParameter = this.CreateSolverParameter((int)this.solverParameter.Value);
      }

      public void SetInstanceValue(object value)
      {
         this.InstanceValue = value;
      }

      /// <summary>
      /// A non-int falls back to the default. Unlike the InstanceValue setter, this skips the range
      /// check, the recompile and the badge update.
      /// </summary>
      public void SetInstanceValueWithoutBoundsCheck(object value)
      {
         var val = value as int?;
         var intVal = val ?? this.defaultValue;
         this.IsSetByUser = !value.Equals(string.Empty);
         this.instanceValue = intVal;
         this.solverParameter.Value = intVal;
      }

      #endregion

      #region Implementation

      /// <summary>
      /// The parent's primary key must be a NameKey, or the cast throws.
      /// </summary>
      private ISolnVariable CreateSolverParameter(int value)
      {
         ISolnVariable variable = SolutionEngineFactory.Instance.GetSolnVariable(this.parent.FlattenName(), value);
         variable.IsParameterType = true;
         variable.ParameterDataType = ParameterDataType.Integer.ToString();
         variable.PrimaryKey = ((NameKey)this.parent.PrimaryKey).FullName;

         return variable;
      }

      #endregion Implementation

      #region ISimObjectInConditionExpressions

      /// <summary>
      /// Only the int overloads compare anything; all of them use InstanceIntValue, so an unset
      /// parameter compares its default.
      /// </summary>
      public bool TestEqual(string expression, string obj)
      {
         throw new ArgumentException("Parameter must be either an enum , fluid type or a string");
      }

      public bool TestEqual(string expression, double obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestEqual(string expression, int obj)
      {
         return this.InstanceIntValue == obj;
      }

      public bool TestEqual(string expression, bool obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestGreaterThan(string expression, string obj)
      {
         throw new NotImplementedException();
      }

      public bool TestGreaterThan(string expression, double obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestGreaterThan(string expression, int obj)
      {
         return this.InstanceIntValue > obj;
      }

      public bool TestGreaterThanOrEqual(string expression, string obj)
      {
         throw new NotImplementedException();
      }

      public bool TestGreaterThanOrEqual(string expression, double obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestGreaterThanOrEqual(string expression, int obj)
      {
         return this.InstanceIntValue >= obj;
      }

      public bool TestLessThan(string expression, string obj)
      {
         throw new NotImplementedException();
      }

      public bool TestLessThan(string expression, double obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestLessThan(string expression, int obj)
      {
         return this.InstanceIntValue < obj;
      }

      public bool TestLessThanOrEqual(string expression, string obj)
      {
         throw new NotImplementedException();
      }

      public bool TestLessThanOrEqual(string expression, double obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestLessThanOrEqual(string expression, int obj)
      {
         return this.InstanceIntValue <= obj;
      }

      public bool TestNotEqual(string expression, string obj)
      {
         throw new ArgumentException("Parameter must be either an enum, fluid type or a string");
      }

      public bool TestNotEqual(string expression, double obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestNotEqual(string expression, int obj)
      {
         return this.InstanceIntValue != obj;
      }

      public bool TestNotEqual(string expression, bool obj)
      {
         throw new ArgumentException("Parameter must be a real");
      }

      public bool TestBoolean(string expression)
      {
         throw new NotImplementedException();
      }

      public int GetIntValue()
      {
         return this.InstanceIntValue;
      }

      #endregion

      #region XML Param Helper Methods

      private void LoadIntegerMaxValue(XElement xmlMaxValue, bool isSimulation)
      {
         int value;
         // Casting the XElement to string gives its text content, and int.TryParse then rejects
         // decimals such as "3.0".
         var maxValueResult = int.TryParse((string)xmlMaxValue, out value);
         if (!maxValueResult)
         {
            var majorContext = "Simulation";
            // A library file stores 0 after logging, while a simulation file only logs and keeps
            // the existing maximum. For example, "abc" in a library file sets maxValue to 0.
            if (!isSimulation)
            {
               value = 0;
               majorContext = "Library";
            }

            LogUtilities.WriteLine("{0} Import: Max value of parameter {1} is not an integer.".FormatWith(majorContext, this.parent.OriginalFullName));
         }

         if (!isSimulation || maxValueResult)
         {
            this.maxValue = value;
         }
      }

      /// <summary>
      /// Null leaves the maximum unchanged.
      /// </summary>
      private void LoadIntegerMaxValue(int? value)
      {
         if (value.HasValue)
         {
            this.maxValue = value.Value;
         }
      }

      private void LoadIntegerMinValue(XElement xmlMinValue, bool isSimulation)
      {
         int value;
         var minValueResult = int.TryParse((string)xmlMinValue, out value);
         if (!minValueResult)
         {
            var majorContext = "Simulation";
            // Same rule as the maximum: library files store 0 on bad text, while simulation files
            // keep the existing minimum.
            if (!isSimulation)
            {
               value = 0;
               majorContext = "Library";
            }

            LogUtilities.WriteLine("{0} Import: Min value of parameter {1} is not an integer.".FormatWith(majorContext, this.parent.OriginalFullName));
         }

         if (!isSimulation || minValueResult)
         {
            this.minValue = value;
         }
      }

      /// <summary>
      /// Null leaves the minimum unchanged.
      /// </summary>
      private void LoadIntegerMinValue(int? value)
      {
         if (value.HasValue)
         {
            this.minValue = value.Value;
         }
      }

      private int? LoadIntegerValue(XElement xmlValue, bool isSimulation)
      {
         int value;
         var valueResult = int.TryParse((string)xmlValue, out value);
         int? instanceValue;
         if (!valueResult)
         {
            var majorContext = "Simulation";
            if (!isSimulation)
            {
               value = 0;
               majorContext = "Library";
            }

            LogUtilities.WriteLine("{0} Import: Value of parameter {1} is not an integer.".FormatWith(majorContext, this.parent.OriginalFullName));
         }

         // Any value taken here marks the parameter as user set, including the 0 substituted for
         // bad text in a library file.
         if (!isSimulation || valueResult)
         {
            this.IsSetByUser = true;
            instanceValue = value;
         }
         else
         {
            // Bad text in a simulation file yields no value, so the existing value is kept.
            instanceValue = default(int?);
         }

         return instanceValue;
      }

      private void LoadIntegerValue(int? value)
      {
         if (value.HasValue)
         {             
            // The value is a boxed int and never the empty string, so this always sets IsSetByUser
            // to true.
            this.SetInstanceValueWithoutBoundsCheck(value.Value);
         }
      }

      #endregion
   }
}  // end namespace
