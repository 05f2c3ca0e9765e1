/*
 * Holds the state of a parameter whose value is a model type name, kept as a string with a default
 * and a user override. It has no limits, units or solver variable. The min/max, edit and
 * validation members return fixed values and ignore writes, and the rename, delete and numeric
 * load hooks do nothing. During import, LoadFromXmlParameterDataType works out the type name,
 * resolving short alias names, and returns it without storing it. In condition expressions only
 * string equality and inequality work, and every other Test overload and GetIntValue throw
 * ArgumentException.
 */
using System;
using System.Xml.Linq;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.LibraryManagement.Engineering.Parameters
{
   public class ParameterStateModelType : ISimObjectInConditionExpressions, ILmParameterState
   {
      /// <summary>
      /// The load visitor reads parent, and parent also decides whether a short name is resolved as
      /// an alias.
      /// </summary>
      private IParameter parent;
      private readonly LmSwitchableValue<string> unitsOfMeasure = new LmSwitchableValue<string>(string.Empty);
      public string defaultValue = string.Empty;
      public string instanceValue = string.Empty;

      /// <summary>
      /// A new state starts with empty default and instance values and no user override.
      /// </summary>
      public ParameterStateModelType(IParameter parent)
      {
         this.parent = parent;
         this.IsSetByUser = false;
      }

      /// <summary>
      /// The parent is the parameter argument, which is also used to work out the instance value.
      /// </summary>
      public ParameterStateModelType(IParameter parameter, ParameterStateModelType source)
      {
         this.parent = parameter;
         this.defaultValue = source.defaultValue;
         // The instance value comes from ParameterStateFactory.UpdateInstanceValue rather than a
         // plain copy. The default and the user flag are copied unchanged.
         this.instanceValue = ParameterStateFactory.UpdateInstanceValue(parameter, source);
         this.IsSetByUser = source.IsSetByUser;
      }

      public bool AllowMinMaxEdit { get => false; set { } }

      public bool AllowUomEdit { get => false; set { } }

      public object DefaultMaxValue { get => string.Empty; set { } }

      public object DefaultMinValue { get => string.Empty; set { } }

      public object DefaultValue
      {
         get => this.defaultValue;
         set
         {
            // The cast throws InvalidCastException for anything but a string or null. A user-set
            // instance value is left alone; otherwise it follows the new default.
            this.defaultValue = (string)value;
            if (!this.IsSetByUser)
            {
               this.instanceValue = this.defaultValue;
            }
         }
      }

      public string FluidClass => string.Empty;

      public IFluidType GetFluidType => null;

      /// <summary>
      /// This effective value is what the Test methods compare and what CompileUpdates copies.
      /// </summary>
      public string InstanceStringValue => this.IsSetByUser ? this.instanceValue : this.defaultValue;

      public object InstanceValue
      {
         get => this.InstanceStringValue;
         set
         {
            // value must not be null, since Equals is called on it. The empty string clears the
            // user flag but is still stored as the instance value.
            this.IsSetByUser = !value.Equals(string.Empty);
            this.instanceValue = (string)value;
         }
      }

      public string InternalUnit => string.Empty;

      public string InvalidMinMaxTooltip { get => string.Empty; set { } }

      public bool IsMaxSetByUser { get => false; set { } }

      public bool IsMinMaxInvalid { get => false; set { } }

      public bool IsMinSetByUser { get => false; set { } }

      public bool IsParameterEnumerationType => false;

      public bool IsSetByUser { get; set; }

      public bool IsUserSpecifiedValueInRange { get => true; set { } }

      public object MaxValue { get => string.Empty; set { } }

      public object MinValue { get => string.Empty; set { } }

      public LmParameterDataType ParameterDataType => LmParameterDataType.Name;

      public string ParameterEnumValues { get => string.Empty; set { } }

      public string ParameterType { get => "Model Type"; set { } }

      public ISolnVariable SolverParameter => null;

      public ILmSwitchableValue<string> UnitsOfMeasure => this.unitsOfMeasure;

      public InvariantType InvariantType { get; set; }

      public IParameter Parent => parent;

      public void AssignParameterTypeDefaults()
      {
         // Setting InstanceValue to the empty string below also leaves IsSetByUser false.
         this.IsSetByUser = false;
         this.defaultValue = string.Empty;
         this.InstanceValue = string.Empty;
         this.UnitsOfMeasure.Reset(string.Empty);
      }

      public void CompileUpdates(ILmParameterState state)
      {
         // Only the other state's effective value is copied, into the default. instanceValue is
         // untouched, so the new default shows through InstanceStringValue only while IsSetByUser
         // is false. Throws InvalidCastException for another state type.
         var stateString = (ParameterStateModelType)state;
         this.defaultValue = stateString.InstanceStringValue;
      }

      public bool IsValueInDefault()
      {
         // Compares the raw fields, not the effective value, and two nulls count as equal.
         if (this.instanceValue is null)
         {
            return this.defaultValue is null;
         }

         return this.instanceValue.Equals(this.defaultValue);
      }

      public bool IsValueInRange() => true;

      public object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns,
         XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation)
      {
         // A value element that is present counts as a user choice, even if it resolves to an
         // empty name.
         this.IsSetByUser = xmlValue != null;

         var targetNameSpace = LoadFromXmlVisitor.GetTypeName(this.parent, xmlValue, isSimulation);

         //Alias Type
         if (!string.IsNullOrEmpty(targetNameSpace) && !targetNameSpace.Contains('.') && !this.parent.IsTopObjectLibraryNameSpace)
         {
            // A name without a dot, outside the top object library namespace, is looked up through
            // the parent. A dotted name, or any name when the parent is in that namespace, is
            // returned as given.
            targetNameSpace = LoadFromXmlVisitor.GetNameFromTypeName(this.parent, targetNameSpace);
         }

         // The caller receives the name, and neither instanceValue nor defaultValue is changed
         // here.
         return targetNameSpace;
      }

      public void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue)
      {
      }

      public void LoadRealMinMaxValue(double? value, double? max, double? min)
      {

      }

      public void PreDelete()
      {

      }

      public void ProcessRename(ISimObject originator)
      {

      }

      public void SetInstanceValue(object value)
      {
         // Same result as the InstanceValue setter: the empty string is stored but not counted as
         // user-set.
         this.instanceValue = (string)value;
         this.IsSetByUser = !value.Equals(string.Empty);
      }

      public bool IsValidPseudoAttributeForEquation(string pseudoAttributeName) => false;

      public string GetValidationErrorMessage() => string.Empty;

      /// <summary>
      /// object.Equals makes this an ordinal comparison that is safe on null, applied to the
      /// effective value.
      /// </summary>
      public bool TestEqual(string expression, string obj) => object.Equals(this.InstanceStringValue, obj);

      public bool TestEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a string");

      public bool TestGreaterThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestGreaterThan(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestGreaterThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestGreaterThanOrEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThan(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestLessThan(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThanOrEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestLessThanOrEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestNotEqual(string expression, string obj) => !object.Equals(this.InstanceStringValue, obj);

      public bool TestNotEqual(string expression, double obj) => throw new ArgumentException("Parameter must be a real");

      public bool TestNotEqual(string expression, int obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestNotEqual(string expression, bool obj) => throw new ArgumentException("Parameter must be a string");

      public int GetIntValue() => throw new ArgumentException("Parameter must be a integer");

      // Text is not ordered and this parameter is no boolean, so these comparisons are syntax errors.
      public bool TestGreaterThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestGreaterThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThan(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

      public bool TestLessThanOrEqual(string expression, string obj) => throw new ArgumentException("Parameter must be a real or an integer");

       public bool TestBoolean(string expression) => throw new ArgumentException("Parameter must be a boolean");
   }
}
