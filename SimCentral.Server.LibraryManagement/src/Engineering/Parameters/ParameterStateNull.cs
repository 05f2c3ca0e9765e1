/*
 * Stands in for a parameter whose data type is an error. It reports LmParameterDataType.Error and
 * a type name of Error, and it has no solver variable. Its value and edit properties are plain
 * auto-properties that store whatever is assigned, without checks or side effects. The load,
 * compile, rename and delete hooks do nothing, and both value checks always pass. Every
 * condition-expression test and GetIntValue throw ArgumentException.
 */
using System;
using NextGenServices.Contract.ISimSessionService;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
   public class ParameterStateNull : ISimObjectInConditionExpressions, ILmParameterState
   {
      public bool AllowMinMaxEdit { get; set; }

      public bool AllowUomEdit { get; set; }

      /// <summary>
      /// Defaults and limits are untyped and start as null, and nothing here converts or compares
      /// them.
      /// </summary>
      public object DefaultMaxValue { get; set; }

      public object DefaultMinValue { get; set; }

      public object DefaultValue { get; set; }

      public string FluidClass => string.Empty;

      public IFluidType GetFluidType => null;

      /// <summary>
      /// Unlike the typed states, writing InstanceValue leaves IsSetByUser unchanged.
      /// </summary>
      public object InstanceValue { get; set; }

      public string InternalUnit => string.Empty;

      public string InvalidMinMaxTooltip { get; set; }

      public bool IsMaxSetByUser { get; set; }

      public bool IsMinMaxInvalid { get; set; }

      public bool IsMinSetByUser { get; set; }

      /// <summary>
      /// Settable here, while the integer and model type states fix it to false.
      /// </summary>
      public bool IsParameterEnumerationType { get; set; }

      public bool IsSetByUser { get; set; }

      public bool IsUserSpecifiedValueInRange { get; set; }

      public object MaxValue { get; set; }

      public object MinValue { get; set; }

      public LmParameterDataType ParameterDataType => LmParameterDataType.Error;

      public string ParameterEnumValues { get; set; }

      /// <summary>
      /// Writes to the type name are discarded.
      /// </summary>
      public string ParameterType { get => "Error"; set { } }

      public ISolnVariable SolverParameter => null;

      /// <summary>
      /// Backed by a field declared further down. Field initializers run when the object is
      /// constructed, so this is never null.
      /// </summary>
      public ILmSwitchableValue<string> UnitsOfMeasure => this.unitsOfMeasure;

      /// <summary>
      /// Always Normal. Writes made through the interface are discarded.
      /// </summary>
      public InvariantType InvariantType => InvariantType.Normal;

      public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => false;

      public string GetValidationErrorMessage() => string.Empty;

      /// <summary>
      /// Every comparison throws, so a condition that refers to this parameter fails with
      /// ArgumentException instead of yielding true or false.
      /// </summary>
      public bool TestEqual(string expression, string obj) => throw new ArgumentException("Parameter must be either an enum , fluid type or a string");

      public bool TestEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestGreaterThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestGreaterThan(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestGreaterThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestGreaterThanOrEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestLessThan(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestLessThanOrEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestNotEqual(string expression, string obj) => throw new ArgumentException("Parameter must be either an enum, fluid type or a string");

      public bool TestNotEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestNotEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestNotEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public int GetIntValue() => throw new ArgumentException("Parameter must be a integer");

      private readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);

      // A parameter without a data type has no value to check, load or compare.
      InvariantType ILmParameterState.InvariantType { get => InvariantType; set { } }

      public void AssignParameterTypeDefaults() { }

      public void CompileUpdates(ILmParameterState state) { }

      /// <summary>
      /// Both checks return true, so this parameter never reports a default or range problem.
      /// </summary>
      public bool IsValueInDefault() => true;

      public bool IsValueInRange() => true;

      /// <summary>
      /// Returns null, and nothing is read from the XML.
      /// </summary>
      public object LoadFromXmlParameterDataType(System.Xml.Linq.XElement element, System.Xml.Linq.XElement xmlValue, System.Xml.Linq.XNamespace ns, System.Xml.Linq.XElement xmlMaxValue, System.Xml.Linq.XElement xmlMinValue, bool isSimulation) => null;

      public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue) { }

      public void LoadRealMinMaxValue(double? value, double? max, double? min) { }

      public void PreDelete() { }

      public void ProcessRename(ISimObject originator) { }

      /// <summary>
      /// Stores the value as given, with no type check and no change to the user flag.
      /// </summary>
      public void SetInstanceValue(object value) => InstanceValue = value;

      public bool TestGreaterThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestGreaterThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestBoolean(string expression) => throw new ArgumentException("Parameter must be a boolean");
   }
}
