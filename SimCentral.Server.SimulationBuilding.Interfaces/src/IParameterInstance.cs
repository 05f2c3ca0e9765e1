using System.Collections.Generic;
using System.Xml.Linq;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Instance of a value in a <see cref="IModelInstance"/>
   /// </summary>
   public interface IParameterInstance : IValueContainerInstance, ITrackable, ISimObject, IGroupable, ISimObjectInConditionExpressions
   {
      /// <summary>
      /// Get the Implementation Type of the parameter i.e. Managed or Unmanaged.
      /// </summary>
      ModelImplementationType Implementation { get; }

      /// <summary>
      /// Setting the instance value with some flags
      /// Not be used in Perf branch because
      /// 1) we defined a API for handling simulation/model parameter changes by user
      /// 2) we just wanna the integrated API for the test correctness, not for making some
      /// evolution
      /// </summary>
      /// <param name="value"></param>
      /// <param name="sim"></param>
      /// <param name="model"></param>
      void UpdateInstanceValue(object value, ISimulationInternal sim = null, IModelInstance model = null);

      /// <summary>
      /// Sets the value; analyzeAndSolve asks for a re-solve afterwards, and arrayIndexName chooses
      /// the element of an array parameter, with null meaning the scalar value.
      /// </summary>
      void UpdateInstanceValue(object paramValue, bool analyzeAndSolve, bool isSetByUser = false, string arrayIndexName = null, ISimulationInternal sim = null, IModelInstance model = null);

      /// <summary>
      /// Sets the value before a solve; the return value reports whether the update was applied.
      /// </summary>
      bool UpdateInstanceValueBeforeSolve(object paramValue, ISimulationInternal sim, IModelInstance model, string arrayIndexName = null);

      /// <summary>
      /// Set the instance min value.
      /// </summary>
      void UpdateInstanceMinValue(object value);

      /// <summary>
      /// Set the instance max value.
      /// </summary>
      void UpdateInstanceMaxValue(object value);

      /// <summary>
      /// Set the display units value.
      /// </summary>
      void UpdateDisplayUnits(string displayUnits, bool isSetByUser);

      /// <summary>
      /// Sets the variable IsSetByUser with the given flag.
      /// </summary>
      /// <param name="isSetByUser">true when the variable is being set via UI. 
      /// Beyond this method, FromBuilderUI (flag) has to be set to true, signifying the values being set by Perf user via UI.</param>
      void UpdateIsSetByUser(bool isSetByUser);
      
      /// <summary>
      /// Gets LM InternalUnits of a parameter.
      /// </summary>
      string GetInternalUnits();

      /// <summary>
      /// Get the full qualified name of Enumeration type to which the parameter belongs to.
      /// </summary>
      /// <returns></returns>
      string GetParamType();

      /// <summary>
      /// Return the enum value for data type of the parameter
      /// </summary>
      /// <returns></returns>
      ushort GetParameterDataType();

      /// <summary>
      /// Return the Parameter Enumeration values in string array.
      /// </summary>
      /// <returns></returns>
      string[] GetParameterEnumValues();

      /// <summary>
      ///   <para>Gets the Parameter instance state value of default when the instance is a scalar value.
      ///   For instance, an instance array of type double would return a single double.
      ///   If called on an instance array, use the ArrayElements property to get its ParameterState collection instead.</para>
      /// </summary>
      object InstanceValue { get; set; }

      /// <summary>
      /// Returns the value of the default parameter.  If the parameter is an array element, the element's parent's 
      /// default value is retrieved (not the element itself).
      /// </summary>
      object DefaultValue { get; }

      /// <summary>
      /// Gets the Parameter instance's state value for default when the instance is a scalar value.
      /// For instance, an instance array of type double would return a single double.
      /// If called on an instance array, use the ArrayElements property instead.
      /// Fundamentally, the value of InstanceValueSimple is computed the same as InstanceValue except that if 
      /// InstanceValue is a SwitchableValue, it returns its value property.  If instance value is not a switchable value
      /// then the full instance value is returned.
      /// </summary>
      object InstanceValueSimple { get; set; }

      /// <summary>
      /// True if this instance is a fluid type parameter.
      /// </summary>
      bool IsFluidTypeParameter { get; }

      /// <summary>
      /// Kept for existing callers; IsInputChangeRequired takes an array index and is used in its
      /// place.
      /// </summary>
      [System.Obsolete("Use IsInputChangeRequired method instead")]
      bool IsChangeRequired {
         get;
      }

      /// <summary>
      /// Determines whether a change is required or not by checking whether one of the unvalidated error flags are set or the 
      /// instance value is at default.
      /// </summary>
      /// <param name="arrayIndex"></param>
      /// <returns><c>true</c> if one of the form's error flags are set to unvalidated (Warning/ UnValidated) or the instance value
      /// is at default.  Otherwise, <c>false</c> is returned.</returns>
      bool IsInputChangeRequired(int arrayIndex);

      /// <summary>
      /// Returns true if the UOM's Value ignore data has been set by the user.  After a new InstanceValue is set, this value is calculated to determine if the UOM is set by the user.
      /// </summary>
      bool IsUomSetByUser { get; }

      /// <summary>
      /// Gets or sets if the parameter is not favorite.
      /// </summary>
      bool IsFavoriteOverridden { get; set; }

      /// <summary>
      /// Gets the state of the instance value. The results of this IParameterState 
      /// object reflect the results of the only instance value of a parameter that 
      /// is not an array value.
      /// Internally, the state is stored in an IParameterState named withouit a state 
      /// name for a scalar or within a named array element for an Array Parameter.
      /// </summary>
      IParameterState State { get; }

      /// <summary>
      /// List of parameter state for array elements
      /// </summary>
      List<IParameterState> ArrayElements { get; }

      /// <summary>
      /// Returns true if this is an array parameter and has no array elements (i.e. not initialized).
      /// </summary>
      /// <remarks>
      /// This is here to support tab out from the empty array element entry field in the properties view.
      /// It is used internally to set the array elements using the write operation that caused the event.
      /// Query returns false at all other times.
      /// </remarks>
      bool IsArrayParameterWithNoElements
      {
         get;
      }

      /// <summary>
      /// Gets the parameter data type
      /// </summary>
      [System.Obsolete("Perf: Use LmParameterDataType instead. ParameterDataType enum is duplicated in Library management and Simulation building in Dev. So, in Perf, we are referring to the Library management ParameterDataType enum.")]
      ParameterDataType ParameterDataType { get; set; }

      /// <summary>
      /// Lm Type IParameter
      /// </summary>
      IParameter LmParameterType { get; }

      /// <summary>
      /// Type of parameter
      /// </summary>
      string ParameterType { get; set; }

      /// <summary>
      /// True if this instance contains a flow-list based ParamMonitor.
      /// </summary>
      bool StreamListMonitorSetup { get; set; }

      /// <summary>
      /// Supports MT: Define equation, vector or matrix type
      /// </summary>
      ArraySupportVectorType VectorType { get; set; }

      /// <summary>
      /// Gets the component list parameter name for instance parameter within the model.
      /// </summary>
      string CompListParameterName { get; }

      /// <summary>
      /// Number of array elements; a scalar parameter has no ArrayElements to count.
      /// </summary>
      int ArraySize { get; }

      /// <summary>
      /// Returns the FluidType of this ParameterInstance based on the state ParameterType (FullQualifiedValue)
      ///  Valid for fluid type parameters only.
      /// </summary>
      IFluidType CurrentFluidType { get; set; }

      /// <summary>
      /// Specifies the array index name to get the parameter state
      /// </summary>
      /// <param name="arrayIndexName"></param>
      /// <returns></returns>
      int GetArrayIndexBasedOnDisplayIndexName(string arrayIndexName);

      /// <summary>
      /// Returns the SolverParameter for this instance
      /// </summary>
      ISolnVariable SolverParameter { get; }

      /// <summary>
      /// Gets the Lm fluid type. This is usable for fluid type parameters only. Defaults to FluidTypes.GetFluidType(null).
      /// if the type is not found.
      /// </summary>
      /// <returns></returns>
      [System.Obsolete("This property is deprecated in Perf because it is applicable to only Fluid type parameters. Use FluidType property available in FluidTypeParameter class")]
      IFluidType GetFluidType
      {
         get;
      }

      /// <summary>
      /// Table Error Object for GUI Display
      /// </summary>
      IParameterErrorState ParameterErrorState { get; }

      /// <summary>
      /// Central location for UOM Get/Set ops.
      /// </summary>
      [System.Obsolete("This is obsolete in Perf branch in favor of using the DisplayUnits, DefaultUnit, IsUomSetByUser properties")]
      ISwitchableValue<string> UnitsOfMeasure
      {
         get;
      }

      /// <summary>
      /// Gets boolean value indicating parameter favorite status
      /// </summary>
      bool IsFavorite
      {
         get;
      }

      ///<summary>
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
      /// True if this instance is an enumeration based parameter.
      /// </summary>
      bool IsEnumerationTypeParameter { get; }

      /// <summary>
      /// True if the "IsSetByUser" value of this parameter instance is false and, its LM parameter's "Read-Only" flag is "true".
      /// ReadOnly variables/parameters appears as Greyed out in the grid.
      /// </summary>
      bool IsParameterReadOnly { get; }

      /// <summary>
      /// Gets the Maximum value for this parameter instance
      /// </summary>
      object MaxValue { get; set; }

      /// <summary>
      /// Gets the Minimum value for this parameter instance
      /// </summary>
      object MinValue { get; set; }

      /// <summary>
      /// True if the parameter has error
      /// </summary>
      bool HasError { get; set; }

      /// <summary>
      /// Message that will be shown in the ToolTip of the UI
      /// </summary>
      string ParameterErrorMessage { get; set; }

      /// <summary>
      /// True if the user specified value is in range as per the minimum and maximum values defined in the template.
      /// </summary>
      /// <param name="index">The array index.</param>
      /// <returns>True if the user specified array index value is in range.</returns>
      bool IsUserSpecifiedValueInRange(int index = 0);

      /// <summary>
      /// Gets / Sets the invariant type
      /// </summary>
      InvariantType InvariantType { get; set; }

      /// <summary>
      /// Gets a Badge color(variable status) of a model's parameter
      /// (Note: Related to Solver so, will be in simulation building, not in library management)
      /// Gets the badge color to be highlighted in different conditions
      /// </summary>
      string BadgeColor { get; set; }

      /// <summary>
      ///  Gets the parameter instance state value when the instance is a scalar value.
      ///  For instance, an instance array of type double would return a single double.
      /// </summary>
      double Value { get; }

      /// <summary>
      /// Lm Type
      /// </summary>
      IParameter Template { get; }

      /// <summary>
      ///  Gets parameter instance object name
      /// </summary>
      string ObjectName { get; }

      /// <summary>
      /// Gets the dimension of the parameter instance
      /// </summary>
      string Dimension { get; }

      /// <summary>
      /// Gets the enumerated value array of the parameter instance
      /// </summary>
      string ParameterEnumValues
      {
         get;
      }

      /// <summary>
      /// Purpose is to assign the value to the instance's InstanceValue.  
      /// The values always update local state. This method does not propagate.
      /// </summary>
      /// <param name="value"></param>
      void SetInstanceValue(object value);

      /// <summary>
      /// Sets the value from the state with update.
      /// </summary>
      void SetValueAndUpdate(object value);

      /// <summary>
      /// Sets the value from the state with update and propagate.
      /// </summary>
      void SetValueAndPropagate(object value);

      /// <summary>
      /// Sets the value when the SetByUser option is set to true.. update and propagate.
      /// </summary>
      void SetValueByUserPropagate(object value);

      /// <summary>
      /// Sets the value when the SetByUser option is set to true.. update and propagate.
      /// Out parameter modelbase gives the use the object to reanalyze and solve.
      /// </summary>
      void SetValueByUserPropagate(object value, out IModelInstance modelBase);

      /// <summary>
      /// Returns if the instance value is simObject type equivalent and if the instance is the comparand or another object that represents the comparand
      /// </summary>
      /// <param name="instanceValue">name of instance value that should equal the comparand or is an object reference to the comparand</param>
      /// <param name="comparand">name of the object to compare</param>
      /// <returns></returns>
      bool TestSimObjectTypeEquivalence(string instanceValue, string comparand);

      /// <summary>
      /// Restores and sets the instance value to the template value.
      /// </summary>
      void RestoreDefaultValue();

      /// <summary>
      /// Returns true if the instance value equals that of the TV.DefaultValue.
      /// </summary>
      bool IsValueInDefault();

      /// <summary>
      /// Gets parameter state of an array element
      /// </summary>
      /// <param name="componentName"></param>
      /// <returns></returns>
      IParameterState GetArrayElement(string componentName);

      /// <summary>
      /// Rename the default value 
      /// </summary>
      /// <param name="oldSimName"></param>
      /// <param name="newSimName"></param>
      void RenameDefaultValue(string oldSimName, string newSimName);

      /// <summary>
      /// Realize the array elements and perform propagation at times.
      /// </summary>
      void RealizeArrayElements();
      /// <summary>
      /// Re-evaluates this parameter after the fluid type of its model changes.
      /// </summary>
      void ProcessOnFluidTypeChange();
      /// <summary>
      /// Sets the value as it arrives from an external source within the given simulation.
      /// </summary>
      void UpdateInstanceValueFromExternal(object paramValue, ISimulationInternal simulation);

      /// <summary>
      /// Load in a ContinuousParameter from XML
      /// </summary>
      /// <param name="element"></param>
      /// <param name="xmlValue"></param>
      /// <param name="ns"></param>
      /// <param name="xmlMaxValue"></param>
      /// <param name="xmlMinValue"></param>
      /// <param name="isSimulation"></param>
      void LoadFromXmlParameterDataType(XElement element, XElement xmlValue, XNamespace ns, XElement xmlMaxValue, XElement xmlMinValue, bool isSimulation);

      /// <summary>
      /// Load in an EnuimerationParameter from XML
      /// </summary>
      /// <param name="pState"></param>
      /// <param name="value"></param>
      /// <param name="enums"></param>
      void LoadEnumValues(IParameterState pState, string value, IEnumerable<string> enums);

      /// <summary>
      ///Load in FluidParameter from XML.
      /// </summary>
      /// <param name="pState"></param>
      /// <param name="value"></param>
      void LoadFluidType(IParameterState pState, string value);

      /// <summary>
      /// Load in CurveParameter from XML
      /// </summary>
      /// <param name="pState"></param>
      /// <param name="value"></param>
      void LoadCurveType(IParameterState pState, string value);

      /// <summary>
      /// Load in SimObjectParameter from XML
      /// </summary>
      /// <param name="pState"></param>
      /// <param name="value"></param>
      void LoadValue(IParameterState pState, string value);

      /// <summary>
      /// Purpose is to assign the default value to the instance's default value.  This method does not propagate.
      /// </summary>
      /// <param name="value"></param>
      void SetDefaultValuePropagate(object value);

      /// <summary>
      /// Returns if this iparameter instance is solver
      /// </summary>
      /// <returns>if this iparameter instance is solver</returns>
      bool IsParameterSolver();

      /// <summary>
      /// Compile model instance parameter
      /// </summary>
      /// <param name="sourceParameter"></param>
      void CompileParameterUpdates(IParameter sourceParameter);

      /// <summary>
      /// Purpose is to update the instance value during undo and redo operations for parameter
      /// </summary>
      /// <param name="value"></param>
      void UpdateInstanceValueForUndoRedo(object value);

      /// <summary>
      /// Component name of the array element at index, matching IParameterState.ComponentName.
      /// </summary>
      string GetElementComponentName(int index);
      /// <summary>
      /// True if newValue equals the current instance value, so a caller can skip an update that
      /// changes nothing.
      /// </summary>
      bool IsValueEqual(object newValue);
      /// <summary>
      /// True if the user may change the unit of measure.
      /// </summary>
      bool AllowUomEdit { get; }

      /// <summary>
      /// Updates the favorite status of the parameter.
      /// </summary>
      /// <param name="isFavorite"></param>
      /// <param name="isFavoriteOverridden"></param>
      void UpdateFavorite(bool isFavorite, bool isFavoriteOverridden);

      /// <summary>
      /// Element value as shown to the user; GetElementValueForPersistence gives the form that is
      /// saved.
      /// </summary>
      string GetElementValue(int index);
      /// <summary>
      /// Element value in the form written when the parameter is saved.
      /// </summary>
      string GetElementValueForPersistence(int index);

      /// <summary>
      /// Gets the Parameter data type of the IParameterInstance at LM level
      /// </summary>
      LmParameterDataType LmParameterDataType { get; }
   }
}
