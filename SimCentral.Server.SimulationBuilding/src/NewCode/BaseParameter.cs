/*
 * Generic base for typed model parameters whose values and per-element flags live in an
 * ArraySupport array, so a scalar is a one-element array and an array is sized from a dimension
 * string, an integer expression, a fluid's components or a port stream list. Value changes go
 * through SetValue, which stores the element, updates its flags, reruns the two static error
 * handlers and walks the library type's ReferencedByList to refresh dependent conditions,
 * variables, submodels, connections, equations and externals before pushing the value on to
 * connected parameters. While the simulation reports a user-invoked change, the value is also sent
 * to the owning model's externals, their outputs are read back into matching parameters, and a
 * shared list records whether a solve is needed. Display and default units fall back to the
 * library type when no override is stored, and many setters bump Revision.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parser;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;
using ISimulation = SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;

namespace NewCode
{
    /// <summary>
    /// Typed parameter instance whose elements are stored in Arr as tuples of value, UserFlags and
    /// a string; it is also its own IParameterErrorState, keeping the out-of-range and
    /// change-required bits in each element's flags.
    /// </summary>
    [Serializable]
    public abstract class BaseParameter<TV>: AbstractParameter, IParameterErrorState
    {
        /// <summary>
        /// Per-element bit flags packed into a byte; several can be set together, so IsSetByUser
        /// combined with IsValueOutOfRange is stored as 5.
        /// </summary>
        [Flags]
        public enum UserFlags: byte
        {
            IsSetByUser = 1 << 0,
            IsUomSetByUser = 1 << 1,
            /// <summary>
            /// In this class this bit is read and written only through HasInputOutOfRangeError and
            /// SetInputOutOfRangeError.
            /// </summary>
            IsValueOutOfRange = 1 << 2,
            /// <summary>
            /// Separate from LmParameterType.IsChangeRequired, which the badge code reads; this bit
            /// is what HasInputError reports and SetInputError changes.
            /// </summary>
            IsChangeRequired = 1 << 3,
        }

        /// <summary>
        /// Per-instance override of the display unit; GetDisplayUnits returns the library type's
        /// DisplayUnits while this is null or empty.
        /// </summary>
        private string displayUnits;
        /// <summary>
        /// Per-instance override of the default unit; GetDefaultUnit returns the library type's
        /// default unit of measure while this is null or empty.
        /// </summary>
        private string defaultUnit;
        /// <summary>
        /// Menu value compared against the incoming value in SetOrResetValue; when it matches,
        /// DefaultValue is stored as an ordinary change but without marking the element as set by
        /// the user.
        /// </summary>
        public const string DefaultMenuOption = "(Default)";
        /// <summary>
        /// Element storage with Item1 as the value and Item2 as the flags; Element stays null until
        /// a dimension is applied, and many members index it directly, so SetType or SetupArrayInfo
        /// has to run first.
        /// </summary>
        public ArraySupport<(TV, UserFlags, string)> Arr;

        /// <summary>
        /// Increments the shared Common.GArraySupportCount counter on each parameterless
        /// construction; the other constructor leaves the counter unchanged.
        /// </summary>
        protected BaseParameter()
        {
            Common.GArraySupportCount++;
        }
        
        /// <summary>
        /// Hands simulation, model and library type to AbstractParameter; Arr is not filled here,
        /// that happens in SetType.
        /// </summary>
        protected BaseParameter(Simulation s, ModelKernel m, IParameter parameterType): base(s, m, parameterType) {}
        
        public string GetBaseName(ModelKernel m) => GetName(m);
        
        /// <summary>
        /// Boxed value of element 0, or default(TV) while Element is null.
        /// </summary>
        public override object InstanceValue => GetValue();

        /// <summary>
        /// Reads and writes the flag of element 0 only; the setter also reruns the error handlers
        /// and bumps Revision.
        /// </summary>
        public override bool IsSetByUser {
            get => GetIsSetByUser();
            set => SetIsSetByUser(value);
        }

        /// <summary>
        /// Setting stores the override and bumps Revision; setting an empty value makes the getter
        /// fall back to the library type's display units.
        /// </summary>
        public override string DisplayUnits {
            get => GetDisplayUnits();
            set => SetDisplayUnits(value);
        }

        public override string DefaultUnit {
            get => GetDefaultUnit();
            set => SetDefaultUnit(value);
        }

        /// <summary>
        /// Backed by the flag of element 0; the setter indexes Element directly, so it needs an
        /// existing array.
        /// </summary>
        public override bool IsUomSetByUser {
            get => GetIsUomSetByUser();
            set => SetIsUomSetByUser(value);
        }

        public override bool IsArrayParameterWithNoElements => ArraySize <= 0;
        
        /// <summary>
        /// Builds the element array from Dimension, fills every element with DefaultValue and
        /// applies the slate's units; when the dimension yields no array, as for a port stream
        /// list, nothing else is done.
        /// </summary>
        public override void SetType(Simulation simulation, ModelKernel model)
        {
            SetupArrayInfo(Dimension,model,simulation);
            if (Arr.Element != null)
            {
                SetupArrayWithDefaultValue(simulation, model, 0, Arr.Element.Length);
                ApplyDisplayUnits(simulation, ParameterType);
            }
        }

        /// <summary>
        /// Re-dimensions after the library type changed and writes the new default into elements,
        /// keeping user-set values when the data type itself changed.
        /// </summary>
        public override void ReplaceType(Simulation simulation, bool dataTypeChanged, ModelKernel model)
        {
            SetupArrayInfo(Dimension, model,simulation);
            if (Arr.Element != null)
            {
                // Read once before the loop and used for every element.
                var currentValue = DefaultValue;
                for (int i = 0; i < Arr.Element.Length; i++)
                {
                    // An element is touched when it is empty or when the type has a non-null
                    // default, so a filled element survives a type with no default.
                    if ((Arr.Element[i].Item1 == null) ||
                        ((Arr.Element[i].Item1 != null) && (DefaultValue != null)))
                    {
                        // Change in dataType doesn't change the value if it is already set by the user or overwritten via an array parameter change.
                        if (!IsSetByUser || !dataTypeChanged)
                        {
                            // IsSetByUser reads element 0's flag, so that one flag decides for all
                            // elements; the overwrite is skipped only when that flag is set and
                            // the data type changed.
                            Arr.Element[i].Item1 = (TV)currentValue;
                            // Passes the text of the new default to UpdateParameterType, then
                            // mirrors the value into any matching externals of the owning model.
                            UpdateParameterType(simulation, model, Arr.Element[i].Item1.ToString());
                            UpdateToAndFromExternalsParameterValue(Arr.Element[i].Item1, simulation);
                        }
                        // Error handlers rerun for every touched element, whether or not its value
                        // was replaced.
                        SetErrors(i);
                    }
                }
                // Slate units are applied after all values are in place, using the library type's
                // ParameterType as the variable type.
                ApplyDisplayUnits(simulation, ParameterType);
            }
        }

        /// <summary>
        /// Fills elements from startIndex up to but not including endIndex with DefaultValue;
        /// SetType uses it for the whole array and Resize for newly added slots, and no flags are
        /// changed.
        /// </summary>
        protected void SetupArrayWithDefaultValue(Simulation simulation, ModelKernel model, int startIndex, int endIndex)
        {
            var currentValue = DefaultValue;
            for (int i = startIndex; i < endIndex; i++)
            {
                // Same selection rule as ReplaceType: empty elements, or any element when a
                // non-null default exists.
                if ((Arr.Element[i].Item1 == null) ||
                    (Arr.Element[i].Item1 != null) && (currentValue != null))
                {
                    // Only elements whose value actually changes get the new value, a handler pass
                    // and UpdateReference for that index; equal ones just rerun the handlers.
                    if (!Equals(currentValue, Arr.Element[i].Item1))
                    {
                        SetValueAndErrors((TV)currentValue, i);
                        // Update Reference
                        UpdateReference(model, simulation, i);
                    }
                    else
                    {
                        SetErrors(i);
                    }
                }
            }
        }
        /// <summary>
        /// Picks display and default units from the current slate for real-valued parameters and
        /// clears the user's unit choice on element 0.
        /// </summary>
        public override void ApplyDisplayUnits(Simulation simulation, string varType)
        {
            // Only Real parameters carry units; other data types and an empty variable type return
            // with nothing changed.
            if (string.IsNullOrEmpty(varType) || (LmParameterDataType != LmParameterDataType.Real))
            {
                return;
            }
            
            // With no slate selected, the internal unit serves as both display and default unit.
            if (simulation.CurrentSlateName == "No Slate")
            {
                // The field is written directly, bypassing the DisplayUnits setter and its
                // Revision bump; DefaultUnit and IsUomSetByUser go through their setters and do
                // bump it.
                displayUnits = InternalUnit;
                DefaultUnit = InternalUnit;
                IsUomSetByUser = false;
                return;
            }
                
            // A null result from the slate keeps whatever units are already stored.
            string unit = simulation.GetDisplayUnitsFromSlate(varType);
            if (unit != null)
            {
                displayUnits = unit;
                DefaultUnit = unit;
                IsUomSetByUser = false;
            }
        }

        /// <summary>
        /// Changes the element count, defaulting only slots that are new, and keeps the model's
        /// TotalParameterCount in step.
        /// </summary>
        public override void Resize(Simulation s, ModelKernel m, int newSize)
        {
            int currentSize = 0;
            // ResizeElement reports the previous length through currentSize; when it returns
            // false, neither defaults nor the count change.
            if (ArraySupportSvc<(TV, UserFlags, string)>.ResizeElement(ref Arr, newSize, ref currentSize, null))
            {
                // Set default value to new elements. Dont set existing element to default
                if (newSize > currentSize)
                    SetupArrayWithDefaultValue(s, m, currentSize, newSize);
                // Adjusts by the difference: growing 3 to 5 defaults slots 3 and 4 and adds 2,
                // shrinking 5 to 2 subtracts 3.
                m.TotalParameterCount += newSize - currentSize;
            }
        }
        
        /// <summary>
        /// Maps each name used by the dimension expression to its IntegerParameter so the compiled
        /// expression can read their values.
        /// </summary>
        private ParameterDictionary BuildParameterDictionaryForDimExpression(ModelKernel m, Simulation s, List<string> paramNames)
        {
            var parameterDictionary = new ParameterDictionary();              
            foreach (var p in paramNames)
            {
                // The first match is indexed directly, so every name must resolve to at least one
                // parameter; a match that is not an IntegerParameter is left out of the
                // dictionary.
                var parameter = m.FindParameters(p)[0].Param as IntegerParameter;
                if (parameter != null)
                {
                    // If this parameter has no array size, then this is not initialized yet. We will worry about it outside.
                    if (parameter.Arr.Element == null)
                    {
                        // we have to do a smart ass here because we need to have array setup
                        // at this point and there is flow where they are designed to be
                        // setup as an array to default value
                        var dimension = (LmParameterType as ILmArraySupport).Dimension;
                        (LmParameterType as ILmArraySupport).Dimension = ""; 
                        (LmParameterType as ILmArraySupport).Dimension = dimension; 
                    }
                    // Added under the name used in the expression, even when its array was still
                    // null above.
                    parameterDictionary.Add(p, parameter);
                }
            }
            return parameterDictionary;
        }
        
        /// <summary>
        /// Sets the index type and size of Arr from the dimension text: empty for a scalar, an
        /// integer literal or integer expression, a fluid-based dotted form, or a dotted stream
        /// list for ports.
        /// </summary>
        public void SetupArrayInfo(string dimension, ModelKernel modelKernel, Simulation simulation)
        {
            if (!string.IsNullOrEmpty(dimension))
            {
                //stream dim" which is of the form dim1.streamlist
                int dimSplitterPos = dimension.IndexOf('.');
                // Without a dot the dimension is either an integer literal such as "4" or an
                // expression over integer parameters.
                if (dimSplitterPos == -1)
                {
                    //if its a number, parameter must be an integer
                    int elementCount = 0;
                    // A literal gives a fixed size, and a negative literal such as "-2" is clamped
                    // to an empty array.
                    if (Common.IsInteger(dimension, ref elementCount))
                    {
                        if(elementCount < 0)
                            elementCount = 0;
                        Arr.IndexType = ArrayIndexType.Integer;
                        Resize(simulation, modelKernel, elementCount);
                        // E1 keeps the element count for integer-indexed arrays.
                        Arr.IndexInfo.E1 = elementCount;
                        return;
                    }
                    // We are now instantiating integer parameters with array size > 0 even during preprocessing. 
                    //The only parameters that have this condition are parameters with dimensions and so, we are not instantiating them with array size >0 during preprocessing.
                    // What this means that the array parameters (ex: length(N) = (1..N)' are now number dependent(N) for equations to do query.
                    var expressionEvaluator = (LmParameterType as ILmArraySupport).DimensionExpressionCompiledCode;
                    var names = (LmParameterType as ILmArraySupport).ParameterNames;
                    // When the text is neither a literal nor backed by a compiled expression, the
                    // method returns without resizing or setting an index type.
                    if (expressionEvaluator != null)
                    {
                        var parameterDictionary = BuildParameterDictionaryForDimExpression(modelKernel, simulation, names);
                        Arr.IndexType = ArrayIndexType.Integer;
                        // Negative results are clamped, so an expression yielding -1 gives an
                        // empty array rather than a failed resize.
                        elementCount = Math.Max(0, expressionEvaluator(parameterDictionary));
                        Resize(simulation, modelKernel, elementCount);
                        Arr.IndexInfo.E1 = elementCount;
                        return;
                    }
                }
                else
                {
                    // Dotted dimensions are first tried as fluid-based index kinds; parameterName
                    // receives the name of the parameter that holds the fluid type.
                    var dimType = FluidComponentsHelper.ParseArrayIndexType(dimension, out string parameterName);
                    if (dimType != ArrayIndexType.None)
                    {
                        List<AbstractParameterXHandle> results = modelKernel.FindParameters(parameterName);
                        // If that parameter is missing or has no fluid type, the method falls
                        // through and returns without sizing the array.
                        if (results.Count > 0)
                        {
                            var fluidParam = results[0].Param as FluidTypeParameter;
                            IFluidType fluidType =fluidParam?.FluidType;
                            if (fluidType != null)
                            {
                                // One element per fluid component of the requested kind; E2 keeps
                                // the fluid type so the elements can be related back to its
                                // components.
                                int elementCount = FluidComponentsHelper.GetFluidComponents(fluidType, dimType).Count; 
                                Resize(simulation, modelKernel,elementCount);
                                Arr.IndexType = dimType;
                                Arr.IndexInfo.E2 = fluidType;
                                return;
                            }
                        }
                    }
                    else
                    {
                        // Otherwise ".StreamList" must appear, in any case, at or after the dot;
                        // for "In.StreamList" it is found at index 2, and the array becomes
                        // port-indexed without being sized here.
                        int streamIndex = dimension.IndexOf(".StreamList", dimSplitterPos, StringComparison.OrdinalIgnoreCase);

                        if(streamIndex > 0)
                        {
                            Arr.IndexType = ArrayIndexType.Port;
                            return;
                        }

                        // Any other dotted text is rejected.
                        throw new ArgumentException("invalid dimension");
                    }
                }
            }
            else
            {
                // No dimension means a scalar: one element with index type None.
                Resize(simulation, modelKernel, 1);
                Arr.IndexType = ArrayIndexType.None;
            }
        }

        /// <summary>
        /// Returns the value at index if ArraySupport is enabled. Otherwise, it 
        /// returns the scalar value. This is for convenience.
        /// </summary>
        public TV GetValue(int i=0) => Arr.Element == null ? default(TV) : Arr.Element[i].Item1;
        
        /// <summary>
        /// Returns the IsSetByUserFlag at index if ArraySupport is enabled. Otherwise, it 
        /// returns the scalar value. This is for convenience.
        /// </summary>
        public virtual bool GetIsSetByUser(int i=0) => Arr.Element != null && Arr.Element[i].Item2.HasFlag(UserFlags.IsSetByUser);

        /// <summary>
        /// Same null guard as GetIsSetByUser, for the unit-of-measure bit.
        /// </summary>
        private bool GetIsUomSetByUser(int i=0) => Arr.Element != null && Arr.Element[i].Item2.HasFlag(UserFlags.IsUomSetByUser);

        /// <summary>
        /// Restores one element to DefaultValue even when it already holds that value, clears its
        /// user flag, refreshes dependents for that index and bumps Revision.
        /// </summary>
        public override void ResetToDefaultValue(Simulation simulation, ModelKernel modelKernel, int arrayIndex = 0)
        {
            Arr.Element[arrayIndex].Item1 = (TV)DefaultValue; // Do not use SetValue since SetValue may skip the update because value have not changed.
            SetIsSetByUser(false, arrayIndex);
            // Dependents are refreshed only after the flag change, so handlers and references see
            // the element as defaulted.
            UpdateReference(modelKernel, simulation, arrayIndex);
            Revision++;
        }

        /// <summary>
        /// Central write path: stores a value for one element and propagates it, or only updates
        /// the user flag when the value is unchanged.
        /// </summary>
        public virtual void SetValue(Simulation simulation, ModelKernel modelKernel, TV v, int arrayIndex=0,  bool isSetByUser=true, IList<object> requiringSolve = null)
        {
            // Writes only when the parameter is writable and the value differs; a read-only
            // parameter given a different value is left completely unchanged.
            if (!IsReadOnly
                && (Arr.Element[arrayIndex].Item1 == null || !Arr.Element[arrayIndex].Item1.Equals(v)))
            {
                // If we are setting an Integer parameter with value not in limit, we will increase the integer limit maximum.
                if (LmParameterDataType == LmParameterDataType.Integer)
                {
                    // Integer values outside [MinValue, MaxValue] are not stored unless
                    // SetValueWithoutBoundChecks is on; then only the user flag is set, which
                    // still reruns the error handlers.
                    if (IsIntegerValueWithInLimits(v) || SetValueWithoutBoundChecks)
                    {
                        // The old integer is recorded under this parameter's ObjectId for the
                        // duration of the propagation and removed afterwards, so code reached from
                        // SetValueAndPropagate can look up what the value was before.
                        simulation.IntegerParameterPreviousValues[ObjectId] = (int)Convert.ChangeType(Arr.Element[arrayIndex].Item1, typeof(int), CultureInfo.InvariantCulture);
                        SetValueAndPropagate(simulation, modelKernel, v, arrayIndex, isSetByUser, requiringSolve);
                        simulation.IntegerParameterPreviousValues.Remove(ObjectId);
                    }
                    else
                    {
                        SetIsSetByUser(true, arrayIndex);
                    }
                }
                else
                {
                    SetValueAndPropagate(simulation, modelKernel, v, arrayIndex, isSetByUser, requiringSolve);
                }
            }
            // Value is not being changed. Still need to set isSetByUser to true.
            else if (Arr.Element[arrayIndex].Item1 != null && 
                     Arr.Element[arrayIndex].Item1.Equals(v))
            {
                // Same value: nothing propagates, but the requested user flag is applied, which
                // reruns the handlers and bumps Revision.
                SetIsSetByUser(isSetByUser, arrayIndex);
            }
        }

        /// <summary>
        /// Checks an integer value against MinValue and MaxValue, both converted with the invariant
        /// culture.
        /// </summary>
        private bool IsIntegerValueWithInLimits(TV v)
        {
            // Min and Max are optional fields, but they are set to 0 when not specified NOT null.
            // In FE, if max value is not specified it defaults to int.MaxValue.
            // It is possible to have a limit excluding 0, for example, a definable variable int : [1, ≤3]
            // Therefore because there is no BE way to know whether the User specified a Max of 0, assume a Max value
            // of 0 is not specified.
            var intMin = Convert.ToInt32(MinValue, CultureInfo.InvariantCulture);
            var intMax = Convert.ToInt32(MaxValue, CultureInfo.InvariantCulture);
            var intValue = Convert.ToInt32(v, CultureInfo.InvariantCulture);
            // A range whose minimum is not below its maximum counts as unbounded, so min 0 and max
            // 0 accept anything; with min 1 and max 3, 5 fails and 2 passes.
            return intMin >= intMax || (intValue >= intMin) && !(intValue > intMax);
        }

        /// <summary>
        /// Passes no value and no simulation; the three-argument form returns at its first check
        /// whenever simulation is null.
        /// </summary>
        protected void DetermineAndAddToRequiresSolveCollection(IList<object> requiringSolve)
        {
            DetermineAndAddToRequiresSolveCollection(requiringSolve, null, null);
        }
        
        /// <summary>
        /// Acts only while the simulation reports a user-invoked change; it then mirrors the new
        /// value into externals and may record this parameter as needing a solve.
        /// </summary>
        protected void DetermineAndAddToRequiresSolveCollection(IList<object> requiringSolve, object parameterNewValue, ISimulationInternal simulation)
        {
            bool IsParameterReferenced() => LmParameterType.ReferencedByList.Count > 0;

            if (simulation == null || !((ISimulation) simulation).HasUserInvokedChangeParameter)
            {
                return;
            }
            
            // Runs even when requiringSolve is null, so externals receive the new value in either
            // case.
            var isExternalParameterValueUpdated = UpdateToAndFromExternalsParameterValue(parameterNewValue, simulation);
            
            // In the batch framework, if we find the first parameter that is referenced, we will
            // have to run the solver anyway. So, no need to continue(better performance).
            if (requiringSolve != null)
            {
                // At most one entry is added, and only while the list is empty, since callers only
                // test whether it holds anything.
                if (isExternalParameterValueUpdated)
                {
                    if (!requiringSolve.Any())
                    {
                        requiringSolve.Add(this);
                    }
                }
                else if (!requiringSolve.Any() && IsParameterReferenced())
                {
                    // Without an external match, a solve is requested only when something in the
                    // library references this parameter.
                    requiringSolve.Add(this);
                }
            }
        }
        
        /// <summary>
        /// Sets parameter on the external as well and updates any connected parameter from the external
        /// </summary>
        /// <param name="parameterNewValue"> Current parameter value.For, latent, external arrays of different sizes we dont update the external value. As an optimization, we can just try to set the external value but catch the exception if the condition is met</param>
        /// <param name="simulation"> Used to set the component state object</param>
        /// <returns></returns>
        private bool UpdateToAndFromExternalsParameterValue(object parameterNewValue, ISimulationInternal simulation)
        {
            // Owner is ModelKernel
            var modelKernel = (IModelBase)Owner;

            // Owner is cast explicitly, so a null owner returns false here while an owner of
            // another type throws an InvalidCastException.
            if (modelKernel == null)
            {
                return false;
            }
                
            var targetExternalModels = modelKernel.Externals;
                
            if (targetExternalModels == null)
            {
                return false;
            }
                
            var wasParameterInExternal = false;
            // Each external on the model is offered the value; any that accepts it is read back so
            // parameters fed by its outputs receive new values.
            foreach (var targetExternalModel in targetExternalModels)
            {
                var wasParameterUpdatedInExternal = UpdateParameterValueOnExternal(targetExternalModel, parameterNewValue);

                if (wasParameterUpdatedInExternal)
                {
                    UpdateParameterValuesFromExternal(targetExternalModel, simulation);
                }
                
                // Ends true if at least one external matched this parameter by name or through its
                // mapping.
                wasParameterInExternal = wasParameterInExternal || wasParameterUpdatedInExternal;
            }
                
            return wasParameterInExternal;
        }
        
        /// <summary>
        /// Breadth-first search to its children parameters
        /// </summary>
        /// <returns></returns>
        private IEnumerable<IParameterInstance> BreadthFirstParameters(ISimulationInternal simulation)
        {
            // Yields this parameter first, then those reached through ConnectedParametersRef level
            // by level; references missing from PrimaryKeyParameterDictionary are skipped.
            var paramsToVisit = new Queue<AbstractParameter>();
            paramsToVisit.Enqueue(this);

            while (paramsToVisit.Count > 0)
            {
                AbstractParameter currentParameter = paramsToVisit.Dequeue();
                yield return currentParameter;

                foreach (var paramRef in currentParameter.ConnectedParametersRef)
                {
                    if (simulation.PrimaryKeyParameterDictionary.TryGetValue(paramRef, out IParameterInstance param))
                    {
                        paramsToVisit.Enqueue((AbstractParameter) param);
                    }
                }
            }
        }

        /// <summary>
        /// Converts with the invariant culture and writes element 0 only, touching no flags,
        /// handlers, references or Revision; for a double, the string "1.5" becomes 1.5 whatever
        /// the current culture.
        /// </summary>
        public override void SetInstanceValue(object value)
        {
            Arr.Element[0].Item1 = (TV)Convert.ChangeType(value, typeof(TV), CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Takes the values of another parameter of the same value type (a global it tracks), element
        /// by element; a parameter of another type is left alone.
        /// </summary>
        public override void CopyValue(ITrackable target)
        {
            // Copies values over the overlapping length only, so a source of 3 elements and a
            // target of 5 changes elements 0 to 2; flags stay as they were.
            if (target is BaseParameter<TV> source && source.Arr.Element != null && Arr.Element != null)
            {
                int count = Math.Min(source.Arr.Element.Length, Arr.Element.Length);
                for (int i = 0; i < count; i++)
                {
                    Arr.Element[i].Item1 = source.Arr.Element[i].Item1;
                }
            }
        }

        /// <summary>
        /// Writes the external's value into this parameter and into each parameter reachable from
        /// it through connections, each via SetInstanceValue.
        /// </summary>
        public override void UpdateInstanceValueFromExternal(object paramValue, ISimulationInternal simulation)
        {
            foreach (var param in BreadthFirstParameters(simulation))
            {
                param.SetInstanceValue(paramValue);
            }
        }
        
        /// <summary>
        /// Reads every output of one external back into the model parameters whose names it lists.
        /// </summary>
        private void UpdateParameterValuesFromExternal(IExternal external, ISimulationInternal simulation)
        {
            var model = (ModelKernel) Owner;

            // Nothing is read back without a simulation or an owning model.
            if (simulation == null || model == null)
            {
                return;
            }

            var parameterNames = external.ExternalParameterNames;
            if (parameterNames != null)
            {
                // Position i in ExternalParameterNames is also the index handed to
                // GetParameterValue, so names and values must stay aligned.
                for (int i = 0; i < parameterNames.Count; i++)
                {
                    var param = model.FindParameter(parameterNames[i]);
                    if (param != null)
                    {
                        object val = null;
                        external.ExternalEquationSet.GetParameterValue(i, out val);
                        // object.Equals compares the boxed values, so an unchanged value causes no
                        // write and only real changes travel through the connected parameters.
                        if (!Equals(param.InstanceValue, val))
                        {
                            param.UpdateInstanceValueFromExternal(val, simulation);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets parameter in external with the parameter matching the name of this parameter. Therefore 
        /// parameter in this ModelKernel should have the same name as the parameter in the external.
        /// </summary>
        /// <param name="external">parameter's external</param>
        /// <param name="parameterNewValue">new value of parameter</param>
        /// <returns></returns>
        private bool UpdateParameterValueOnExternal(IExternal external, object parameterNewValue)
        {
            var parameterNames = external.ExternalParameterNames;
            if (parameterNames != null)
            {
                int parameterId = -1;
                // Case-insensitive search; the first matching position is used as the external's
                // parameter index.
                for (var i=0; i < parameterNames.Count; i++)
                {
                    if (Name.Equals(parameterNames[i], StringComparison.OrdinalIgnoreCase))
                    {
                        parameterId = i;
                        break;
                    }
                }

                if (parameterId != - 1)
                {
                    external.SetParameterValue(parameterId, parameterNewValue);
                    return true;
                }
                else
                {
                    // With no direct name match, the external's name mapping is tried instead.
                    return TrySetExternalParameterValueFromMappedParameters(parameterNewValue, external);
                }
            }

            // An external that lists no parameter names never takes the value.
            return false;
        }

        /// <summary>
        /// Returns true only when a mapping entry names this parameter and its key is also present
        /// in ExternalParameterNameToIndex.
        /// </summary>
        private bool TrySetExternalParameterValueFromMappedParameters(object value, IExternal external)
        {
            // Look up the Dll Parameter name (key) from the Parameter Mapping Pairs.
            // If the Model Parameter name (stored as value) and the name of this parameter
            // match, set the external parameter using the Dll parameter name (key).
            // This occurs if the name of the FMU and Model's counterpart parameter are not identical.
            var dllParameterKeyValPair = external.ExternalDllInterfaceInfo.ParameterDictionary.FirstOrDefault(e =>
                string.Equals(e.Value, Name, StringComparison.OrdinalIgnoreCase));
            
            // When no entry matches, FirstOrDefault yields the default pair, whose Key is null for
            // a reference-type key, so this first check fails.
            if (dllParameterKeyValPair.Key != null
                && external.ExternalParameterNameToIndex != null 
                && external.ExternalParameterNameToIndex.TryGetValue(dllParameterKeyValPair.Key, out int parameterId))
            {
                external.SetParameterValue(parameterId, value);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Stores the value and runs the full propagation for one element; the order of steps below
        /// matters.
        /// </summary>
        private void SetValueAndPropagate(Simulation simulation, ModelKernel modelKernel, TV value, int arrayIndex, bool isSetByUser, IList<object> requiringSolve = null)
        {
            Arr.Element[arrayIndex].Item1 = value;
            // The flag is set before references are refreshed, and setting it reruns the error
            // handlers for this element.
            SetIsSetByUser(isSetByUser, arrayIndex);

            // References are refreshed before externals are consulted, so conditions, dimensions
            // and connected parameters already see the new value.
            UpdateReference(modelKernel, simulation, arrayIndex, requiringSolve:requiringSolve);
            DetermineAndAddToRequiresSolveCollection(requiringSolve, value, simulation);

            // More than one connected source on this parameter clears the model's fluid-mixed
            // flag.
            if (ConnectedSourceParametersRef.Count > 1)
                modelKernel.ClearFluidMixedFlag();

            // Global listeners in ModelHelpers.ModelEventHandlers are told which element changed.
            foreach (var modelEventHandler in ModelHelpers.ModelEventHandlers)
            {
                modelEventHandler.OnParameterUpdated(modelKernel, this, arrayIndex);
            }
            
            Revision++;
        }

        /// <summary>
        /// Sets or clears the IsSetByUser bit of one element, reruns the error handlers for it and
        /// bumps Revision.
        /// </summary>
        public override void SetIsSetByUser(bool value, int i = 0)
        {
            if (value)
            {
                Arr.Element[i].Item2 |= UserFlags.IsSetByUser;
            }
            else
            {
                // Clears only that bit: flags of 5, set by user plus out of range, become 4.
                Arr.Element[i].Item2 &= (UserFlags) ~UserFlags.IsSetByUser;
            }
            
            // Handlers are rerun after every change of this flag, whether it was set or cleared.
            SetErrors(i);

            Revision++; 
        }
        
        /// <summary>
        /// Runs each static handler for one element, in array order: out-of-range first, then input
        /// error.
        /// </summary>
        private void SetErrors(int arrayIndex)
        {
            foreach (var handler in Handlers)
            {
                handler.OnValueChanged(this, arrayIndex);
            }
        }

        /// <summary>
        /// Tells the same handlers that an element is being removed; UpdateDimension calls it
        /// before the array is resized.
        /// </summary>
        private void InvokeEventHandlersOnArrayElementRemoval(IParameterInstance parameterInstance, int arrayIndex)
        {
            foreach (var handler in Handlers)
            {
                handler.OnArrayElementRemoved(parameterInstance, arrayIndex);
            }
        }
        
        /// <summary>
        /// Writes a value and reruns the handlers without touching flags, references or Revision.
        /// </summary>
        private void SetValueAndErrors(TV v, int arrayIndex=0)
        {
            Arr.Element[arrayIndex].Item1 = v;
            SetErrors(arrayIndex);
        }

        private void SetDisplayUnits(string value)
        {
            displayUnits = value;
            Revision++; 
        }

        private string GetDisplayUnits()
        {
            return string.IsNullOrEmpty(displayUnits)
                ? LmParameterType.DisplayUnits
                : displayUnits;
        }

        private void SetDefaultUnit(string value)
        {
            defaultUnit = value;
            Revision++; 
        }

        /// <summary>
        /// Falls back to the library type's default unit of measure when no override is stored.
        /// </summary>
        private string GetDefaultUnit()
        {
            return string.IsNullOrEmpty(defaultUnit)
                ? LmParameterType.UnitsOfMeasure.TheDefault
                : defaultUnit;
        }

        /// <summary>
        /// Same bit handling as SetIsSetByUser but for IsUomSetByUser, and without rerunning the
        /// error handlers.
        /// </summary>
        private void SetIsUomSetByUser(bool value, int i=0)
        {
            if (value)
            {
                Arr.Element[i].Item2 |= UserFlags.IsUomSetByUser;
            }
            else
            {
                Arr.Element[i].Item2 &= (UserFlags) ~UserFlags.IsUomSetByUser;
            }
            Revision++; 
        }

        /// <summary>
        /// Treats the value as set by the user and passes no array index name.
        /// </summary>
        public override void UpdateInstanceValue(object value, ISimulationInternal sim, IModelInstance model)
        {
            UpdateInstanceValue(value, false, true, null, sim, model);
        }

        /// <summary>
        /// Resolves the element from its display name, ignores names that do not resolve, then
        /// either restores the default or converts and stores the value.
        /// </summary>
        public override void UpdateInstanceValue(object paramValue, bool analyzeAndSolve, bool isSetByUser = false, string arrayIndexName = null, ISimulationInternal sim = null, IModelInstance model = null)
        {
            int arrayIndex = GetArrayIndexBasedOnDisplayIndexName(arrayIndexName);
            if (arrayIndex < 0)
            {
                return;
            }
            
            if (IsRestoringDefaultValue(paramValue, arrayIndexName))
            {
                ResetToDefaultValue((Simulation) sim, GetModelKernel(model), arrayIndex);
                return;
            }

            // Convert.ChangeType throws when the value cannot be converted to TV, and nothing here
            // catches it.
            SetValue((Simulation) sim, GetModelKernel(model), (TV)Convert.ChangeType(paramValue, typeof(TV), CultureInfo.InvariantCulture), arrayIndex, isSetByUser);
        }

        /// <summary>
        /// Applies a change ahead of a solve and reports through its return value whether the solve
        /// has to run.
        /// </summary>
        public override bool UpdateInstanceValueBeforeSolve(object paramValue, ISimulationInternal sim, IModelInstance model, string arrayIndexName = null)
        {
            // One of the parameters that needs to be changed was not specified by the user. So, reset all the parameters. The rest of
            // the system should detect that the InstanceValue is different and run the solver.
            // By signaling below(by adding this to the parametersRequiringSolve collection), the outside system will know that it has to run the solve.
            IList<object> parametersRequiringSolve = new List<object>();

            var arrayIndex = GetArrayIndexBasedOnDisplayIndexName(arrayIndexName);
            if (IsRestoringDefaultValue(paramValue, arrayIndexName))
            {
                // Reset all elements that were not set by the user.
                if (Arr.Element != null)
                {
                    // Elements the user never set get the default and are then marked as set by
                    // the user; these writes skip SetValue, so no references are refreshed for
                    // them.
                    var parameterDefaultValue = DefaultValue;
                    for (int elementIndex = 0; elementIndex < Arr.Element.Length; elementIndex++)
                    {
                        if (!GetElementIsSetByUser(elementIndex))
                        {
                            Arr.Element[elementIndex].Item1 = (TV) parameterDefaultValue;
                            SetIsSetByUser(true, elementIndex);
                        }
                    }
                }
            }

            // The restore pass above runs even when the index name does not resolve; only after it
            // does the method stop.
            if (arrayIndex < 0)
            {
                return false;
            }

            ((ISimulation) sim).ParameterThatIsBeingChangedByUser = this;
            // The simulation names this parameter as the one being changed during the call; the
            // marker is cleared only when SetOrResetValue returns normally.
            SetOrResetValue(paramValue, sim, model, arrayIndexName, parametersRequiringSolve, arrayIndex);
            ((ISimulation) sim).ParameterThatIsBeingChangedByUser = null;
            
            // True when anything was added to the list, meaning the caller has to solve.
            return parametersRequiringSolve.Count > 0;
        }

        /// <summary>
        /// Chooses between the menu default, an explicit restore and an ordinary value for one
        /// element.
        /// </summary>
        internal virtual void SetOrResetValue(object paramValue, ISimulationInternal sim, IModelInstance model, string arrayIndexName, IList<object> parametersRequiringSolve,
            int arrayIndex)
        {
            if (DefaultMenuOption.Equals(paramValue))
            {
                // Menu default: stored through SetValue like any change, but with isSetByUser
                // false so the element still counts as defaulted.
                SetValue((Simulation) sim, GetModelKernel(model), (TV)Convert.ChangeType(DefaultValue, typeof(TV), CultureInfo.InvariantCulture), arrayIndex, false, parametersRequiringSolve);
            }
            else if (IsRestoringDefaultValue(paramValue, arrayIndexName))
            {
                // Explicit restore: ResetToDefaultValue bypasses SetValue, so the solve check has
                // to be made separately here.
                ResetToDefaultValue((Simulation) sim, GetModelKernel(model), arrayIndex);
                DetermineAndAddToRequiresSolveCollection(parametersRequiringSolve, paramValue, sim);

            }
            else
            {
                // Ordinary value: converted with the invariant culture and stored as set by the
                // user, the default of SetValue.
                SetValue((Simulation) sim, GetModelKernel(model), (TV)Convert.ChangeType(paramValue, typeof(TV), CultureInfo.InvariantCulture), arrayIndex, requiringSolve: parametersRequiringSolve);
            }
        }

        /// <summary>
        /// Returns the kernel behind a model instance: the first element for a submodel or port,
        /// the kernel itself, or a flowsheet's Model; any other kind gives null.
        /// </summary>
        internal static ModelKernel GetModelKernel(IModelInstance model)
        {
            ModelKernel modelKernel = null;
            if (model is Submodel submodel)
            {
                modelKernel = submodel.Arr.Element[0];
            }
            else if (model is Port port)
            {
                modelKernel = port.Arr.Element[0];
            }
            else if (model is ModelKernel kernel)
            {
                modelKernel = kernel;
            }
            else if (model is Flowsheet flowsheet)
            {
                modelKernel = flowsheet.Model;
            }

            return modelKernel;
        }

        public static bool IsRestoringDefaultValue(object value, string arrayIndexName)
        {
            // ("Track_Default", null) and (null, "A") both mean restore, while (null, null) does
            // not, since a null value needs a named element.
            return "Track_Default".Equals(value) || 
                (!string.IsNullOrEmpty(arrayIndexName) && value == null);
        }

        public override string GetElementComponentName(int index)
        {
            return ArraySupportSvc<(TV, UserFlags, string)>.GetElementComponentNameOfArrSupp(in Arr, index, false);
        }

        /// <summary>
        /// Null for a null value, otherwise ToString, which for numeric types follows the current
        /// culture.
        /// </summary>
        public override string GetElementValue(int index)
        {
            TV value = GetValue(index);
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// Same text as GetElementValue.
        /// </summary>
        public override string GetElementValueForPersistence(int index)
        {
            TV value = GetValue(index);
            return value == null ? null : value.ToString();
        }

        /// <summary>
        /// Values that look like instance paths are reduced to their last segment: "A.Models.B.C"
        /// becomes "C"; other values are returned unchanged.
        /// </summary>
        protected string GetRelativeInstanceValueOfElement(int index)
        {
            string value;
            TV currentValue = GetValue(index);
            value = currentValue == null ? null : currentValue.ToString();

            if (value != null && value.Contains(".Models."))
            {
                // Must be instance value.  Strip off first part of Path to make it Relative Path
                string extractAfterThisString = value;
                int startIndex = value.LastIndexOf('.') + 1;
                return extractAfterThisString.Substring(startIndex, extractAfterThisString.Length - startIndex);
            }
            return value;
        }

        /// <summary>
        /// Names that do not resolve give false with a null value; a resolved name gives the boxed
        /// element.
        /// </summary>
        public override bool TryGetArrayElementValue(string componentName, out object value)
        {
            var index = GetArrayIndexBasedOnDisplayIndexName(componentName);
            if (index < 0)
            {
                value = null;
                return false;
            }
            
            value = GetValue(index);
            return true;
        }
        
        /// <summary>
        /// A name that does not resolve counts as not set by the user.
        /// </summary>
        public override bool GetElementIsSetByUser(string componentName)
        {
            var index = GetArrayIndexBasedOnDisplayIndexName(componentName);
            if (index < 0)
            {
                return false;
            }
            
            return GetIsSetByUser(index);
        }
        
        public override bool GetElementIsSetByUser(int index)
        {
            return GetIsSetByUser(index);
        }
        
        /// <summary>
        /// Integer-indexed arrays count as scalar here too, alongside plain scalars of index type
        /// None.
        /// </summary>
        public override bool IsScalar => Arr.IndexType is ArrayIndexType.Integer or ArrayIndexType.None;

        /// <summary>
        /// True for the fluid, component and stream or state based index kinds listed here.
        /// </summary>
        public override bool IsCompositional => (
            Arr.IndexType == ArrayIndexType.Fluid || 
            Arr.IndexType == ArrayIndexType.Component ||
            Arr.IndexType == ArrayIndexType.StreamComponent ||
            Arr.IndexType == ArrayIndexType.StreamState ||
            Arr.IndexType == ArrayIndexType.StateComponent);

        public override int ArraySize => ArraySupportSvc<(TV, UserFlags, string)>.Size(ref Arr);

        public override int GetArrayIndexBasedOnDisplayIndexName(string arrayIndexName)
        {
            return ArraySupportSvc<(TV, UserFlags, string)>.GetArrayIndexBasedOnDisplayIndexName(ref Arr, arrayIndexName);
        }
        
        /// <summary>
        /// Resizes to match new index names; with a non-negative index it also removes that element
        /// by shifting the later ones down.
        /// </summary>
        public override void UpdateDimension(Simulation sim, ModelKernel m, List<string> newArrayIndexes, int index = -1)
        {
            if (index < 0)
            {
                Resize(sim, m, newArrayIndexes.Count);
            }
            else
            {
                InvokeEventHandlersOnArrayElementRemoval(this, index);
                // The old array is kept so values can be copied back after Resize.
                var backUpArr = Arr.Element;
                Resize(sim, m, newArrayIndexes.Count);
                if (backUpArr != null)
                {
                    for (int i = index; i < newArrayIndexes.Count; i++)
                    {
                        // Slot i receives old element i + 1; for old [a, b, c, d], index 1 and
                        // three names, slots 1 and 2 get c and d, giving [a, c, d].
                        Arr.Element[i] = backUpArr[i + 1];
                    }
                }
            }

            // E3 keeps the display names; UpdateReference passes them as stream names to port
            // connections and UpdateDimensionStreamName edits them in place.
            Arr.IndexInfo.E3 = newArrayIndexes;
        }

        /// <summary>
        /// Re-dimensions from the parameter this array depends on: an integer source sizes by the
        /// dimension expression, a fluid source by its fluid's components.
        /// </summary>
        public override void UpdateDimension(Simulation sim, ModelKernel m, AbstractParameter sourceParam)
        {
            int arrSize= 0;
            IFluidType fluidType = null;

            // Any other source data type leaves IndexType as it was.
            if (sourceParam.LmParameterDataType == LmParameterDataType.Integer)
            {
                Arr.IndexType = ArrayIndexType.Integer;
            }
            else if (sourceParam.LmParameterDataType == LmParameterDataType.Fluid)
            {
                Arr.IndexType = ArrayIndexType.Fluid; 
            }

            if (Arr.IndexType == ArrayIndexType.Integer)
            {
                var expressionEvaluator = (LmParameterType as ILmArraySupport).DimensionExpressionCompiledCode;
                var names = (LmParameterType as ILmArraySupport).ParameterNames;
                // Without a compiled expression the size stays 0.
                if (expressionEvaluator != null)
                {
                    var parameterDictionary = BuildParameterDictionaryForDimExpression(m, sim, names);
                    arrSize= Math.Max(0, expressionEvaluator(parameterDictionary));
                }      
            }
            else
            {
                if(sourceParam is FluidTypeParameter fluidTypeParam)
                {
                    fluidType = fluidTypeParam.FluidType;
                    // The own Dimension text picks the fluid-based index kind; the size is the
                    // count of the fluid's component dictionary, or 0 without a fluid type.
                    var dimType = FluidComponentsHelper.ParseArrayIndexType(Dimension, out _);
                    Arr.IndexType = dimType;
                    arrSize = fluidType != null ? fluidType.FluidComponentDictionary.Count: 0;
                }
            }

            Resize(sim, m, arrSize);
            if (Arr.IndexType == ArrayIndexType.Integer)
            {
                Arr.IndexInfo.E1 = arrSize;
                return;
            }
            // Non-integer arrays store the fluid type, which is null when the source was not a
            // FluidTypeParameter.
            Arr.IndexInfo.E2 = fluidType;
        }

        /// <summary>
        /// Colour for one element or for an array as a whole: Green by default, Red when a required
        /// input is unset, Yellow when out of range, Blue when set by the user.
        /// </summary>
        public override string GetBadgeColor(string indexName)
        {
            var badgeColor = "Green";
            
            if (!IsScalar && string.IsNullOrEmpty(indexName))
            {
                GetBadgeColorForArrayParent(ref badgeColor);
            }
            else
            {
                // A named element is looked up, no name means element 0, and a name that does not
                // resolve leaves Green.
                int arrayIndex = !string.IsNullOrEmpty(indexName) ? GetArrayIndexBasedOnDisplayIndexName(indexName) : 0;
                if (arrayIndex >= 0)
                {
                    GetBadgeColor(arrayIndex, ref badgeColor);
                }
            }

            return badgeColor;
        }
        
        /// <summary>
        /// A required input counts as needing change until the user has set that element.
        /// </summary>
        public override bool IsInputChangeRequired(int arrayIndex)
        {
            return LmParameterType.IsChangeRequired && !GetIsSetByUser(arrayIndex);
        }

        /// <summary>
        /// Colour for the array as a whole: Transparent unless some element is Red or Yellow.
        /// </summary>
        private void GetBadgeColorForArrayParent(ref string badgeColor)
        {
            badgeColor = "Transparent";
            
            var shouldChangeBadgeToYellow = false;          
            int numberOfElements = ArraySize;
            for (int i = 0; i < numberOfElements; i++)
            {
                var isValueChangeRequired = LmParameterType.IsChangeRequired && !GetIsSetByUser(i); 
                if (isValueChangeRequired)
                {
                    // Red returns at once, while an out-of-range element only marks Yellow so a
                    // later element can still make it Red.
                    badgeColor = "Red";
                    return;
                }

                var hasValueOutOfSpecificationBounds = !IsUserSpecifiedValueInRange(i); 
                if (hasValueOutOfSpecificationBounds)
                {
                    shouldChangeBadgeToYellow = true;
                }
            }
            
            if (shouldChangeBadgeToYellow)
            {
                badgeColor = "Yellow";
            }
        }
        
        /// <summary>
        /// Priority for one element is Red, then Yellow, then Blue when the user set it; otherwise
        /// the passed colour stays.
        /// </summary>
        private void GetBadgeColor(int arrayIndex, ref string badgeColor)
        {
            var isSetByUser = GetIsSetByUser(arrayIndex);
            var isValueChangeRequired = LmParameterType.IsChangeRequired && !isSetByUser; 
            if (isValueChangeRequired)
            {
                badgeColor = "Red";
                return;
            }
            
            var hasValueOutOfSpecificationBounds = !IsUserSpecifiedValueInRange(arrayIndex); 
            if (hasValueOutOfSpecificationBounds)
            {
                badgeColor = "Yellow";
                return;
            }

            if (isSetByUser)
            { 
                badgeColor = "Blue"; 
            }
        }

        /// <summary>
        /// Cleans up items that referenced this parameter under the library type's previous
        /// reference list, such as deleting variables and submodels or removing connections.
        /// </summary>
        public override void UpdateOldReferencesForTypePropagation(ModelKernel modelKernel, Simulation sim)
        {
            // Sorted by reference type, so entries of one kind are handled together in the enum's
            // numeric order.
            foreach (var item in LmParameterType.OldReferencedByList.OrderBy(a => a.Value))
            {
                switch (item.Value)
                {
                    case ReferenceByType.Condition:
                        // The condition is found through the source model type's key dictionary,
                        // and its position in ConditionDictionary picks the matching instance in
                        // Conditions.
                        modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.Key, out ISimObject dependentCondition);
                        var indexOfCondition = modelKernel.SourceModelType.ConditionDictionary.IndexOf((IAbstractCondition) dependentCondition);
                        if (indexOfCondition != -1)
                        {
                            modelKernel.Conditions?[(int)indexOfCondition].UpdateValueAndReference(modelKernel, sim, true);
                        }
                        
                        break;
                    case ReferenceByType.LmVariable:
                        // Deletes the first variable whose declaration carries this id.
                        for (int i = 0;  i < modelKernel.Variables.Count; i++)
                        {
                            var declaration = modelKernel.Variables.A[i].Declaration;
                            if (declaration.ObjectId == item.Key)
                            {
                                modelKernel.DeleteVariable(sim, declaration);
                                break;
                            }
                        }

                        break;
                    case ReferenceByType.LmSubModel:
                        var modelToUpdate = modelKernel.Models.Find(model => model.Type.ObjectId == item.Key);
                        var submodels = new List<(Submodel, int, int)>();
                        // Only a non-empty submodel is re-dimensioned; its handlers then receive
                        // the old and new sizes.
                        if (SubmodelSvc.Size(ref modelToUpdate) != 0)
                        {
                            UpdateSubmodelDimensionedInstance(modelKernel, sim, submodels, modelToUpdate);
                            foreach (var submodel in submodels)
                            {
                                submodel.Item1.InvokeHandlersForIntegerBasedArrayOfSubmodels(sim,modelKernel, submodel.Item2, submodel.Item3);
                            }
                        }

                        break;
                    case ReferenceByType.LmSubModelType:
                        var submodelToUpdate = modelKernel.Models.Find(model => model.Type.ObjectId == item.Key);
                        if (submodelToUpdate != null)
                        {
                            var submodelElements = submodelToUpdate.Arr.Element;
                            if (submodelElements != null && submodelElements.Length != 0)
                            {
                                // Listeners hear about the first element's removal before the
                                // submodel is deleted.
                                ModelHelpers.InvokeEventHandlersOnRemoveSubModel(modelKernel, new []{submodelElements[0]});
                            }
                            modelKernel.DeleteSubmodel(sim, submodelToUpdate.Type, false);
                        }
                        break;
                    case ReferenceByType.LmUnitConversion:
                    {
                        if (modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.Key, out ISimObject connectionToDelete))
                        {
                            modelKernel.RemoveParameterConnection((IConnection) connectionToDelete, sim);
                        }

                        break;
                    }
                    case ReferenceByType.LmPortConnection:
                    {
                        if (modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.Key, out ISimObject connectionToDelete))
                        {
                            modelKernel.RemovePortConnection((IConnection) connectionToDelete, sim);
                        }

                        break;
                    }
                    // Parameter-type and external references need no clean-up here.
                    case ReferenceByType.LmParameterType:
                        break;
                    case ReferenceByType.Externals:
                        break;
                }
            }
        }

        /// <summary>
        /// Refreshes everything that references this parameter, after re-evaluating dependent
        /// conditions, then pushes values to connected parameters.
        /// </summary>
        public override void UpdateReference(ModelKernel modelKernel, Simulation sim, int index = 0,
            bool typePropagation = false, IList<object> requiringSolve = null, SimulationReferenceSupport.PropagationReason? reason = null)
        {
            // Conditions are evaluated first so that only those whose value flipped take part
            // below.
            var (entitiesConditionChanged, orderedReferences) = OrderReferences(modelKernel, sim);
            var submodelsToUpdateAfterLoop = new List<(Submodel, int, int)>();
            foreach (var item in orderedReferences)
            {
                switch (item.theType)
                {
                    case ReferenceByType.Parameter:
                        // Only string-typed dependents are refreshed here: their Revision is
                        // bumped and handlers rerun for element 0; dependents of other value types
                        // are found but left unchanged.
                        var parameterToUpdate = modelKernel.Parameters.FirstOrDefault(param => param.LmParameterType.ObjectId == item.id);
                        if (parameterToUpdate != null)
                        {
                            if (parameterToUpdate is BaseParameter<string> typedParameter)
                            {
                                typedParameter.Revision++;

                                if (typedParameter.Arr.Element != null)
                                {
                                    typedParameter.SetErrors(0);
                                }
                            }
                        }

                        break;
                    case ReferenceByType.Condition:
                        // Only conditions whose value flipped reach this list, so indexing
                        // entitiesConditionChanged by id always finds an entry.
                        entitiesConditionChanged[item.id].conditionInstance.UpdateReference(modelKernel, sim);
                        break;
                    case ReferenceByType.LmParameterType:
                        var parameterTypeToUpdate = (AbstractParameter) modelKernel.Parameters.FirstOrDefault(param => param.LmParameterType.ObjectId == item.id);
                        // A missing parameter is created only during type propagation and taken as
                        // the last entry of Parameters; an existing one is re-dimensioned from
                        // this parameter.
                        if (parameterTypeToUpdate == null && typePropagation)
                        {
                            modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.id, out ISimObject iParameterToAdd);
                            modelKernel.InstantiateParameterFromType(sim, (IParameter) iParameterToAdd);
                            parameterTypeToUpdate = (AbstractParameter) modelKernel.Parameters.Last();
                        }
                        else
                        {
                            parameterTypeToUpdate?.UpdateDimension(sim, modelKernel, this);
                        }

                        break;
                    // The library records a variable dimensioned on this parameter as Indirect (LmArraySupport).
                    case ReferenceByType.Indirect:
                    case ReferenceByType.LmVariable:
                        // A variable dimensioned on this parameter is re-dimensioned; a missing
                        // one is added during type propagation only if its condition holds, and
                        // equations using its name are rebuilt.
                        if (!UpdateReferenceForVariableDimension(modelKernel, sim, item, reason) &&
                            typePropagation)
                        {
                            modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.id, out ISimObject iVariableToAdd);
                            if (modelKernel.EvaluationCondition(iVariableToAdd.ConditionName, sim))
                            {
                                modelKernel.AddVariable(sim, (IVariable) iVariableToAdd);
                                modelKernel.ReInstantiateEquationsThatUseVariableOrParameterType(sim, iVariableToAdd.Name);
                            }
                        }

                        break;
                    case ReferenceByType.LmUomInSlate:
                        for (int i = 0;  i < modelKernel.Variables.Count; i++)
                        {
                            if (modelKernel.Variables.A[i].Declaration.ObjectId == item.id)
                            {
                                // Min and max defaults of the matching variable are recomputed
                                // from this parameter.
                                VariableSvc.SetDefaultMinMaxValuesFromFluidTypeLink<TV>(ref modelKernel.Variables.A[i], this, modelKernel, false, sim);
                                break;
                            }
                        }
                        break;
                    case ReferenceByType.LmSubModel:
                        var modelToUpdate = modelKernel.Models.Find(model => model.Type.ObjectId == item.id);
                        // A missing submodel is added only during type propagation; otherwise it
                        // is re-dimensioned.
                        if (modelToUpdate == null && typePropagation)
                        {
                            modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.id, out ISimObject iModelTypeToAdd);
                            modelKernel.AddSubmodel(sim, (IModelType) iModelTypeToAdd);
                        } 
                        else
                        {
                            // Integer-indexed submodels are queued with their old and new sizes,
                            // and their handlers run only after all references are processed.
                            UpdateSubmodelDimensionedInstance(modelKernel, sim, submodelsToUpdateAfterLoop, modelToUpdate);
                        }

                        break;
                    case ReferenceByType.LmSubModelType:
                        var subModelToUpdate = modelKernel.Models.Find(model => model.Type.ObjectId == item.id);
                        if (subModelToUpdate != null)
                        {
                            var submodelInstance = subModelToUpdate.Arr.Element;
                            if (submodelInstance != null && submodelInstance.Length != 0)
                            {
                                // Listeners hear of the old first element's removal before the
                                // type change and of the new first element afterwards.
                                ModelHelpers.InvokeEventHandlersOnRemoveSubModel(modelKernel, new[] {submodelInstance[0]});
                            }

                            subModelToUpdate.UpdateModelType(sim, modelKernel, this);
                            
                            submodelInstance = subModelToUpdate.Arr.Element;
                            if (submodelInstance != null && submodelInstance.Length != 0)
                            {
                                ModelHelpers.InvokeEventHandlersOnAddSubModel(modelKernel, new[] {submodelInstance[0]});
                            }
                        }
                        else if (subModelToUpdate == null && typePropagation)
                        {
                            modelKernel.AddSubmodel2(modelKernel, sim, modelKernel, item.id);
                        }

                        break;
                    case ReferenceByType.LmUnitConversion:
                        if (modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.id, out ISimObject unitConversion))
                        {
                            // Unit conversions referencing this parameter are processed again with
                            // its new value.
                            modelKernel.ProcessConnection((IConnection) unitConversion, sim);
                        }
                        
                        break;
                    case ReferenceByType.LmPortConnection:
                        if (modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(item.id, out ISimObject portConnection))
                        {
                            // When this element has a stored stream name in E3, the connection is
                            // processed by that name; otherwise by the raw index.
                            if(index != -1 && Arr.IndexInfo.E3 != null && index < Arr.IndexInfo.E3.Count)
                            {
                                modelKernel.ProcessConnection((IConnection) portConnection, sim, null, -1, true, Arr.IndexInfo.E3[index]);
                            }
                            else
                            {
                                modelKernel.ProcessConnection((IConnection) portConnection, sim, null, index);
                            }
                        }
                        
                        break;
                    case ReferenceByType.LmEquation:
                        if (modelKernel.Equations != null)
                        {
                            // Matched first by template id, then by the equation's own id.
                            var equation = modelKernel.Equations.Find(e => e.GetTemplate().ObjectId == item.id)
                                           ?? modelKernel.Equations.Find(a => a.ObjectId.Equals(item.id));
                            if (equation != null)
                            {
                                ((Equation) equation).UpdateOnParameterValueChange();
                            }
                        }
                        break;
                    case ReferenceByType.Externals:
                        // The external whose interface info carries this id is told to create its
                        // equation set again.
                        modelKernel.Externals?.FirstOrDefault(a => a.ExternalDllInterfaceInfo.ObjectId == item.id)?.NotifyExternalWithCreateExternalEquationSet();
                        break;
                }
            }

            // Connected parameters receive the new values after all local references, and only
            // then do the queued submodel handlers run.
            UpdateParameterConnectionReference(sim, requiringSolve);
            foreach (var submodel in submodelsToUpdateAfterLoop)
            {
                submodel.Item1.InvokeHandlersForIntegerBasedArrayOfSubmodels(sim,modelKernel, submodel.Item2, submodel.Item3);
            }
        }

        /// <summary>
        /// Re-dimensions one submodel from this parameter, records size changes of integer-indexed
        /// ones for later handlers, and resyncs global states; a null submodel is ignored.
        /// </summary>
        private void UpdateSubmodelDimensionedInstance(ModelKernel modelKernel, Simulation sim, List<(Submodel, int, int)> submodels, Submodel submodel)
        {
            if (submodel == null)
            {
                return;
            }
            
            if (SubmodelSvc.GetArrayIndexType(submodel) == ArrayIndexType.Integer)
            {
                int oldSize = SubmodelSvc.Size(ref submodel);
                submodel.UpdateDimension(sim, modelKernel, this);
                int newSize = SubmodelSvc.Size(ref submodel);
                submodels.Add((submodel, oldSize, newSize));
            }
            else
            {
                submodel.UpdateDimension(sim, modelKernel, this);
            }
            sim.GlobalsContainer.SyncGlobalsStates(submodel); 
        }

        /// <summary>
        /// Returns the conditions whose value flipped, keyed by id with their new value, and the
        /// references to process in sorted order.
        /// </summary>
        private (Dictionary<long, (bool boolValueBeforeEval,IConditionInstance conditionInstance)>, IOrderedEnumerable<(long id, ReferenceByType theType, bool conditionEvaluation)>) OrderReferences(ModelKernel modelKernel, Simulation sim)
        {
            var dependentConditions =
                LmParameterType.ReferencedByList.Where(a => a.Value == ReferenceByType.Condition);
            
            /*
             * For condition values used by the current parameter that are referenced,
               Evaluate the conditions and store the evaluation value.
               So, that we know if the original condition value has been switched with
               the new evaluation
             */
            var entitiesConditionChanged = new Dictionary<long, (bool boolValueBeforeEval,IConditionInstance conditionInstance)>();
            foreach (var a in dependentConditions)
            {
                modelKernel.SourceModelType.PrimaryKeyDictionary.TryGetValueFromHandleWithoutLock(a.Key, out ISimObject condition);
                var indexOfCondition = modelKernel.SourceModelType.ConditionDictionary.IndexOf((IAbstractCondition) condition);
                if (indexOfCondition != -1)
                {
                    if (modelKernel.Conditions != null && 
                        modelKernel.Conditions.Count > 0 &&
                        indexOfCondition < modelKernel.Conditions.Count)
                    {
                        var conditionIns = modelKernel.Conditions[(int)indexOfCondition];
                        if (conditionIns != null)
                        {
                            // The value is read before and after evaluation; only a flip is
                            // recorded, with the value after evaluation.
                            bool tempVal = conditionIns.Value;
                            // I would add update reference at the end, but this can break bcuz if condition changes, ConditionIns will be updated.
                            conditionIns.EvaluateCondition(modelKernel, sim);
                            bool conditionValueAfterEvaluation = conditionIns.Value;
                            if (tempVal != conditionValueAfterEvaluation)
                            {
                                entitiesConditionChanged.Add(a.Key, (conditionValueAfterEvaluation, conditionIns));
                            }                            
                        }
                    }
                }
            }
            
            /*
                We store the condition evaluation so that we know which has changed.
                Then, when this parameter is processed as part of other reference (i.e model types that this parameter references),
                we check if the condition has been changed. If its changed, we dont update this parameter reference. This is because the condition will
                get a chance on its own to update its references
            */
            var sortThis = new List<(long, ReferenceByType, bool)>(LmParameterType.ReferencedByList.Count);
            foreach (var item in LmParameterType.ReferencedByList)
            {
                // Non-condition references carry true; condition references carry their new value,
                // and conditions that did not flip are dropped.
                if (item.Value != ReferenceByType.Condition)
                {
                    sortThis.Add((item.Key, item.Value, true));
                }
                else if (entitiesConditionChanged.TryGetValue(item.Key, out var val))
                {
                    sortThis.Add((item.Key, item.Value, val.boolValueBeforeEval));
                }
            }

            // Sorted by reference type, then false before true, so a condition that turned off is
            // handled before one that turned on.
            return (entitiesConditionChanged, sortThis.OrderBy(a => a.Item2).ThenBy(a => a.Item3));
        }
        
        /// <summary>
        /// Re-dimensions the variable with this id from this parameter and reports whether the
        /// variable was found.
        /// </summary>
        private bool UpdateReferenceForVariableDimension(ModelKernel modelKernel, Simulation sim, (long id, ReferenceByType theType, bool conditionEvaluation) item, SimulationReferenceSupport.PropagationReason? reason)
        {
            for (int i = 0;  i < modelKernel.Variables.Count; i++)
            {
                var variable = modelKernel.Variables.A[i].Declaration;
                if (variable.ObjectId == item.id)
                {
                    ref var v = ref modelKernel.Variables.A[i];
                    
                    // The variable's index kind follows this parameter's data type; other data
                    // types keep the current one.
                    if (LmParameterDataType == LmParameterDataType.Integer)
                    {
                        v.Arr.IndexType = ArrayIndexType.Integer;
                    }
                    else if (LmParameterDataType == LmParameterDataType.Fluid)
                    {
                        v.Arr.IndexType = ArrayIndexType.Fluid;
                    }
                    v.UpdateDimension(sim, modelKernel, this, reason);
                    modelKernel.UpdateVariableConnections(sim, variable);

                    // When the model sits inside a port, the owning submodel's port connections
                    // touching it are processed again.
                    if (modelKernel.container is Port port)
                        UpdatePortConnectionsForVariableDimension(modelKernel, sim, port);

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reprocesses active port connections of the submodel that owns the port whose either end
        /// is this model.
        /// </summary>
        private static void UpdatePortConnectionsForVariableDimension(ModelKernel modelKernel, Simulation sim, Port port)
        {
            var submodel = (Submodel) ((ModelKernel) port.Owner).container;

            // A submodel "S1" holding a kernel "Feed" gives the relative path "S1.Feed".
            var relativePathName = submodel.Name + "." + modelKernel.Name;

            var connections = submodel.ConnectionSources;

            if (connections != null)
            {
                foreach (var connection in connections)
                {
                    // Only port connections whose condition currently evaluates true are
                    // considered.
                    if (connection.Item2.IsPortConnection && connection.Item1.EvaluationCondition(connection.Item2.ConditionName, sim))
                    {
                        if (connection.Item2.ConnectionFrom.RelativePath == relativePathName ||
                            connection.Item2.ConnectionTo.RelativePath == relativePathName)
                        {
                            connection.Item1.ProcessPortConnection(connection.Item2, sim);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Pushes this parameter's values to each connected parameter found in
        /// PrimaryKeyParameterDictionary.
        /// </summary>
        public override void UpdateParameterConnectionReference(Simulation sim, IList<object> requiringSolve = null)
        {
            // Iterates a snapshot so changes to ConnectedParametersRef during the nested updates
            // do not disturb the loop.
            foreach (var connection in ConnectedParametersRef.ToList())
            {
                if (sim.PrimaryKeyParameterDictionary.TryGetValue(connection, out IParameterInstance param))
                {
                    UpdateParameterConnection((ModelKernel) param.Owner, sim, param, requiringSolve);
                }
            }
        }

        /// <summary>
        /// Copies each element into a connected parameter of the same value type, lifting its
        /// read-only state for the duration of the copy.
        /// </summary>
        public override void UpdateParameterConnection(ModelKernel m, Simulation sim, IParameterInstance param, IList<object> requiringSolve = null)
        {
            // The cast throws when the connected parameter has a different value type.
            var parameter = (BaseParameter<TV>) param;

            var size = parameter.ArraySize;
            parameter.IsReadOnly = false;
            for (int i = 0; i < size; i++)
            {
                // Each copy goes through SetValue, so it can cascade further through that
                // parameter's own references and connections; element 0's user flag is used for
                // all elements.
                parameter.SetValue(sim, m, Arr.Element[i].Item1, i, IsSetByUser, requiringSolve);
            }
            // Read-only state is restored after all elements are written.
            parameter.ResetIsReadonly(sim);
        }

        /// <summary>
        /// Renames the stream name at index; with no stored names or too few of them nothing
        /// happens, since the lifted comparison with null is false.
        /// </summary>
        public override void UpdateDimensionStreamName(short index, string cName)
        {
            if (Arr.IndexInfo.E3?.Count > index)
            {
                Arr.IndexInfo.E3[index] = cName;
            }
        }
        
        /// <summary>
        /// Returns an error text when several sources feed this parameter and one reports a
        /// differing value for element 0, otherwise an empty string.
        /// </summary>
        public override string CheckForIncompatibleConnection(ISimulation sim, ModelKernel m, string prefixModelName = null)
        {
            string errorMessage = string.Empty;
            if (ConnectedSourceParametersRef.Count > 1) // Issue 23921: (For port connections) If there are more than 1 connected parameter to this port....
            {
                // We are checking for force different values on the same port. We are going to check connected parameter array elements mandatory values (users must set which param array elements) for different values
                if (ConnectedSourceParametersRef.Any(paramObjectId =>
                {
                    return ((ISimulationInternal) sim).PrimaryKeyParameterDictionary.TryGetValue(paramObjectId, out var parameter) &&
                           CompareArrayElementValue((AbstractParameter) parameter, 0);
                }))
                {
                    // For prefix "F1", model "Pump" and parameter "Speed" the message ends with
                    // "on F1.Pump.Speed"; fluid parameters get their own message.
                    errorMessage = LmParameterDataType == LmParameterDataType.Fluid ? "Streams with different fluid types should not be connected to the same port." :  string.Join(string.Empty, "Connected Parameters are trying to set different values on ", prefixModelName != null ? prefixModelName + "." : string.Empty, m.Name, ".", Name);
                }
            }

            return errorMessage;
        }

        /// <summary>
        /// Maps Integer, Fluid and Port index kinds to their vector types; every other kind is
        /// reported as Scalar.
        /// </summary>
        public override ArraySupportVectorType GetParameterVectorType()
        {
            ArraySupportVectorType arraySupportVectorType = ArraySupportVectorType.Scalar;
            switch (Arr.IndexType)  
            {
                case ArrayIndexType.Integer:
                    arraySupportVectorType = ArraySupportVectorType.Integer;
                    break;
                case ArrayIndexType.Fluid:
                    arraySupportVectorType = ArraySupportVectorType.Fluid;
                    break;
                case ArrayIndexType.Port:
                    arraySupportVectorType = ArraySupportVectorType.Port;
                    break;
            }
            return arraySupportVectorType;
        }

        /// <summary>
        /// The parameter serves as its own error state.
        /// </summary>
        public override IParameterErrorState ParameterErrorState => this;

        /// <summary>
        /// These error accessors index Element directly, so the array must exist and arrayIndex
        /// must be in range; none of them bumps Revision.
        /// </summary>
        public bool HasInputOutOfRangeError(int arrayIndex)
        {
            return Arr.Element[arrayIndex].Item2.HasFlag(UserFlags.IsValueOutOfRange);
        }

        /// <summary>
        /// Sets or clears only the out-of-range bit, leaving the other flags as they are.
        /// </summary>
        public void SetInputOutOfRangeError(int arrayIndex, bool hasError)
        {
            if (hasError)
            {
                Arr.Element[arrayIndex].Item2 |= UserFlags.IsValueOutOfRange;
            }
            else
            {
                Arr.Element[arrayIndex].Item2 &= (UserFlags) ~UserFlags.IsValueOutOfRange;
            }
        }

        public bool HasInputError(int arrayIndex)
        {
            return Arr.Element[arrayIndex].Item2.HasFlag(UserFlags.IsChangeRequired);
        }

        /// <summary>
        /// Sets or clears only the change-required bit, leaving the other flags as they are.
        /// </summary>
        public void SetInputError(int arrayIndex, bool hasError)
        {
            if (hasError)
            {
                Arr.Element[arrayIndex].Item2 |= UserFlags.IsChangeRequired;
            }
            else
            {
                Arr.Element[arrayIndex].Item2 &= (UserFlags) ~UserFlags.IsChangeRequired;
            }
        }

        /// <summary>
        /// Shared by every instance of the same closed generic type; the array order is the order
        /// in which SetErrors and removal notices call them.
        /// </summary>
        private static readonly IParameterEventHandler[] Handlers =
        {
            new ParameterOutOfRangeErrorHandler(), 
            new ParameterInputErrorHandler(), 
        };  
    }
}
