using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Instance of a parameter state in a <see cref="IParameterInstance"/>.
   /// </summary>
   public interface IParameterState : ISimObjectInConditionExpressions
   {
      /// <summary>
      /// The parameter that owns this instance of a parameter state
      /// </summary>
      IParameterInstance Owner { get; }
      
      /// <summary>
      /// Name of component; used if its an array parameter
      /// </summary>
      string ComponentName { get; }

/// <summary>
      /// Index of a given element value in the components list.
      /// during realization of the array element, index field stores the postion of the element in
      /// items in ComponentList.
      /// During loading from xml, this value is derived from the "UnitID" attribute of the element node
      /// This is very important for cases when the items in a ComponentList are not sequential
      /// Example: if a list contains 2,4,5,6...the items found in the model group names container is named
      /// This index is used to derive the K value for components that are not sequential. K value is also available in tata for components in TagType. 
      /// However, not all Perf models will have the K values available in tata, so need to use unit id in tata to derive it is easier
      /// </summary>
      int Index { get; set; }

      /// <summary>
      /// Full name of this instance in formatted string of model/variable or model/parameter.....(not reliable)
      /// </summary>
      string FlattenName { get; }

      /// <summary>
      /// True if the user is allowed to edit min and max values; otherwise false
      /// </summary>
      bool AllowMinMaxEdit { get; set; }

      /// <summary>
      /// Get if this <c>ParameterState</c> Allow UOM edit or not.
      /// </summary>
      bool AllowUomEdit { get; set; }

      /// <summary>
      /// Cache of max value default
      /// </summary>
      object DefaultMaxValue { get; set; }

      /// <summary>
      /// Cache of min value default
      /// </summary>
      object DefaultMinValue { get; set; }

      /// <summary>
      /// Default Value of the ParameterInstance
      /// </summary>
      object DefaultValue { get; set; }

      /// <summary>
      /// Fluid class of the current fluid type.this property is valid when the <see cref="IParameterInstance.ParameterDataType"/> is ParameterDataType.FluidParameter
      /// </summary>
      string FluidClass { get; }

      /// <summary>
      /// Gets the Lm fluid type.  This is usable anytime for IFluidParameters . Defaults to FluidTypes.GetFluidType(null).
      /// if the type is not found.
      /// </summary>
      IFluidType GetFluidType { get; }

      /// <summary>
      ///   <para>Gets or Sets the Parameter instance's state value when the type of the instance is a scalar value.
      ///   For instance, an instance array of type double would return a single double.
      ///   If called on an instance array, use the ArrayElements property to get its ElementCollection instead.</para>
      /// </summary>
      object InstanceValue { get; set; }

      /// <summary>
      /// The internal units of measure for this parameter state.  This property is only relevant for Continuous Parameter types.
      /// </summary>
      string InternalUnit { get; }

      /// <summary>
      /// Invalid MinMax Tooltip
      /// </summary>
      string InvalidMinMaxTooltip { get; set; }

      /// <summary>
      /// Has the User Set the MaxValue? Gets if the Maximum value is set by the user.
      /// </summary>
      bool IsMaxSetByUser { get; set; }

      /// <summary>
      /// Have the min or max values specified by the user become invalid?
      /// </summary>
      bool IsMinMaxInvalid { get; set; }

      /// <summary>
      /// Has the User Set the MinValue? Gets if the Minimum value is set by the user.
      /// </summary>
      bool IsMinSetByUser { get; set; }

      /// <summary>
      /// Has the User Set the InstanceValue? Gets if the InstanceValue value is set by the user.
      /// </summary>
      bool IsSetByUser { get; set; }

      /// <summary>
      /// True if the user specified value is in range.
      /// </summary>
      bool IsUserSpecifiedValueInRange { get; set; }

      /// <summary>
      /// Gets the Maximum value of the ParameterInstance.
      /// </summary>
      object MaxValue { get; set; }

      /// <summary>
      /// Gets the Minimum value of the ParameterInstance.
      /// </summary>
      object MinValue { get; set; }

      /// <summary>
      /// Data type of the state; IParameterInstance marks its own ParameterDataType obsolete in
      /// favour of LmParameterDataType.
      /// </summary>
      ParameterDataType ParameterDataType { get; }

      /// <summary>
      /// Allowed enumeration values of an enumeration parameter, held as one string.
      /// </summary>
      string ParameterEnumValues { get; set; }

      /// <summary>
      /// The ParameterType of this parameter state.
      /// </summary>
      string ParameterType { get; set; }

      /// <summary>
      /// Returns the ISolnParameter for this instance state.
      /// </summary>
      ISolnVariable SolverParameter
      {
         get;
      }

      /// <summary>
      /// Central location for UOM Get/Set ops.
      /// </summary>
      ISwitchableValue<string> UnitsOfMeasure
      {
         get;
      }

      /// <summary>
      /// Gets / Sets the invariant type
      /// </summary>
      InvariantType InvariantType { get; set; }

      /// <summary>
      /// Gets or sets a Badge color(variable status) of a model's parameter
      /// (Note: Related to Solver so, will be in simulation building, not in library management)
      /// </summary>
      string BadgeColor { get; set; }

      /// <summary>
      /// Assigns the TV to the recently created ParameterState which has not been set yet.
      /// when the TV is not set, SP.DefaultValue is set to null.
      /// </summary>
      void AssignParameterTypeDefaults();

      /// <summary>
      /// Compiles and updates the current state based on uom, datatype of the source parameter
      /// </summary>
      /// <param name="state"></param>
      void CompileUpdates(ILmParameterState state);

      /// <summary>
      /// Determines if the using specified value of MinValue and MaxValue along with InstanceValue is within the range defined in the current SolverParameter.
      /// </summary>
      /// <returns></returns>
      bool IsValueInRange();

      /// <summary>
      /// Returns true if the instance value equals that of the SolverParameter.DefaultValue.
      /// </summary>
      bool IsValueInDefault();

      /// <summary>
      /// Returns true if the instance value equals that of the SolverParameter.DefaultValue.
      /// </summary>
      bool IsInstanceValueAtDefault();

      /// <summary>
      /// Loads the information into this Parameter state for the given information.
      /// </summary>
      /// <param name="element">The xml information that contains all the information needed to set up this Parameter state.</param>
      /// <param name="xmlValue">The xml value</param>
      /// <param name="ns">The specified xml namespace of the data being loaded.</param>
      /// <param name="xmlMaxValue">The xml max valueThe maximum allowed value for this parameter state.</param>
      /// <param name="xmlMinValue">The The minimum allowed value for this parameter state.</param>
      /// <param name="isSimulation">True when the models are instantiated into a valid simulation environment.  These 2 parameters change the way default, minimum, and 
      /// maximum values are loaded.</param>
      /// <returns>
      /// The value contained in the element..  
      /// </returns>
      object LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation);

      /// <summary>
      /// Sets the Integer Min Max Value
      /// </summary>
      /// <param name="xmlValue"></param>
      /// <param name="xmlMaxValue"></param>
      /// <param name="xmlMinValue"></param>
      void LoadIntegerMinMaxValue(int? xmlValue, int? xmlMaxValue, int? xmlMinValue);

      /// <summary>
      /// Loads the MinMax Value for a Real Parameter State.
      /// </summary>
      /// <param name="value"></param>
      /// <param name="max"></param>
      /// <param name="min"></param>
      void LoadRealMinMaxValue(double? value, double? max, double? min);

      /// <summary>
      /// Called before the state is deleted so it can release the links it holds.
      /// </summary>
      void PreDelete();

      /// <summary>
      /// Called when name of the parameter state changes by the user.
      /// </summary>
      /// <param name="originator">The owner of the parameter state.</param>
      void ProcessRename(ISimObject originator);

      /// <summary>
      /// Assigns the instance value without propagating it, as IParameterInstance.SetInstanceValue
      /// does.
      /// </summary>
      void SetInstanceValue(object value);

      /// <summary>
      /// Recomputes BadgeColor from the current state.
      /// </summary>
      void UpdateBadgeColor();

      /// <summary>
      /// True if the parameter has error
      /// </summary>
      bool HasError
      {
         get;
         set;
      }

      /// <summary>
      /// Set when the model type that this state refers to changes;
      /// UpdateIfAssociatedModelTypeIsChanged acts on it.
      /// </summary>
      bool ModelTypeChanged { get; set; }
      void UpdateIfAssociatedModelTypeIsChanged();

      /// <summary>
      /// Processes fluid type mixing when the fluid type on the assoc. model instance changes.
      /// </summary>
      void ProcessOnFluidTypeChange();

      /// <summary>
      /// Returns the value to use in submodel expressions; if the local name doesn't match the submodel's actual name, the string "'this'" is prepended to the value.
      /// </summary>
      /// <returns></returns>
      string GetLocalValue();

      /// <summary>
      /// Returns the full qualified sim name of the current ParameterState.
      /// </summary>
      /// <param name="value"></param>
      /// <returns></returns>
      string GetFullQualifiedValue(string value);
   }
}
