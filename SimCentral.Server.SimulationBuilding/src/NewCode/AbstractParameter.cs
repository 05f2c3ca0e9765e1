using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using JetBrains.Annotations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;

namespace NewCode
{
    [Serializable]
    [DebuggerDisplay("{Name} Parameter")]
    public abstract class AbstractParameter : IInternalParameterInstance, IParameterInstance, IValueContainerInstance, ITrackable, ISimObject, IGroupable, ISimObjectInConditionExpressions, IErrorReport
    {
        /// <summary>
        /// ResetIsReadonly changes this field and bumps Revision only when the value flips.
        /// </summary>
        public bool IsReadOnly;

        #region Abstract members

        public abstract void SetType(Simulation s, ModelKernel model);
        public abstract void ReplaceType(Simulation simulation, bool dataTypeChanged, ModelKernel model);
        public abstract void ApplyDisplayUnits(Simulation simulation, string varType);
        public abstract void ResetToDefaultValue(Simulation simulation, ModelKernel modelKernel, int arrayIndex = 0);
        public abstract string DisplayUnits { get; set; }
        public abstract string DefaultUnit { get; set; }
        public abstract void SetInstanceValue(object value);
        public abstract int GetArrayIndexBasedOnDisplayIndexName(string arrayIndexName);
        public abstract void CopyValue(ITrackable target);
        public abstract void UpdateInstanceValueFromExternal(object paramValue, ISimulationInternal simulation);

        #endregion

        #region Constructor

        /// <summary>
        /// Instances are counted only while the global counting flag is on.
        /// </summary>
        protected AbstractParameter()
        {
            if (Common.FlagCountInstances)
                Common.GParameterCount++;
        }

        /// <summary>
        /// When m is null the parameter is not registered, so ObjectId stays 0 and Owner and
        /// ErrorStateOwner stay null.
        /// </summary>
        protected AbstractParameter(
                Simulation s,
                ModelKernel m,
                IParameter parameterType)
                : this()
        {
            LmParameterType = parameterType;
            if (m != null)
            {
                RegisterToPrimaryKeyDictionary(s, m);
            }
        }

        #endregion


        #region Sim Session Environment methods

        /// <summary>
        /// Ids come from the simulation's running counter. The parameter is stored under that id,
        /// and its owner is recorded in the same step, so both always describe the same
        /// registration.
        /// </summary>
        public void RegisterToPrimaryKeyDictionary(Simulation s, ModelKernel m)
        {
            objectId = s.GetNextObjectCount();
            owner = m;
            s.PrimaryKeyParameterDictionary.Add(objectId, this);
        }

        #endregion

        public T GetValue<T>(int index = 0)
        {
            // Throws InvalidCastException unless the runtime type is BaseParameter<T> for exactly
            // this T.
            return ((BaseParameter<T>) this).GetValue(index);
        }

        private long objectId;
        private object minValue;
        private object maxValue;
        private bool isFavorite;
        private ModelKernel owner;
        private int revision;


        public HashSet<long> ConnectedParametersRef
        {
            // The set is created lazily, so this getter never returns null. Code that must not
            // allocate reads the backing field instead.
            get { return connectedParametersRef ?? (connectedParametersRef = new HashSet<long>()); }
            set { connectedParametersRef = value; }
        }
        public HashSet<long> ConnectedSourceParametersRef
        {
            // The set is created lazily, like ConnectedParametersRef. Adding the same id twice has
            // no effect.
            get { return connectedSourceParametersRef ?? (connectedSourceParametersRef = new HashSet<long>()); }
            set { connectedSourceParametersRef = value; }
        }

        /// <summary>
        /// Returns false when the id was already linked.
        /// </summary>
        public bool AddParameterIntoConnectionRef(long paramObjectId)
        {
            return ConnectedParametersRef.Add(paramObjectId);
        }

        public void AddParameterIntoSourceConnectionRef(Simulation sim, long paramObjectId)
        {
            ConnectedSourceParametersRef.Add(paramObjectId);
        }

        public void ResetIsReadonly(Simulation sim)
        {
            // The parameter is read-only only while at least one of its source ids is still
            // registered in the simulation. Ids of deleted sources are ignored, and a null source
            // set counts as not read-only. The field is read directly so that checking does not
            // allocate an empty set.
            var value = connectedSourceParametersRef != null && connectedSourceParametersRef.Any(sim.PrimaryKeyParameterDictionary.ContainsKey);
            // Revision is bumped only on an actual change, so repeated resets do not make clients
            // refresh.
            if (IsReadOnly != value)
            {
                IsReadOnly = value;
                Revision++;
            }
        }

        public virtual void SetIsSetByUser(bool value, int i = 0)
        {
            throw new NotImplementedException();
        }

        public void RemoveParameterFromConnectionRef(Simulation sim, long paramObjectId)
        {
            ConnectedParametersRef.Remove(paramObjectId);
            // After the link is dropped, the former target re-evaluates its own read-only state.
            // It is skipped if it is no longer registered.
            if (sim.PrimaryKeyParameterDictionary.TryGetValue(paramObjectId, out var d))
            {
                ((AbstractParameter) d).ResetIsReadonly(sim);
            }
        }
        public void RemoveParameterFromSourceConnectionRef(long paramObjectId)
        {
            ConnectedSourceParametersRef.Remove(paramObjectId);
        }

        public virtual bool CompareArrayElementValue(AbstractParameter p, int index)
        {
            return false;
        }

        public virtual void UpdateReference(
                ModelKernel modelKernel,
                Simulation sim,
                int index = 0,
                bool typePropagation = false,
                IList<object> requiringSolve = null,
                SimulationReferenceSupport.PropagationReason? reason = null)
        {
        }

        public virtual void UpdateOldReferencesForTypePropagation(
                ModelKernel modelKernel,
                Simulation sim)
        {
        }


        #region IParameter Members

        public IParameter LmParameterType { get; }

        public bool HasItemTypeMismatch(string inputItemType)
        {
            throw new NotImplementedException();
        }

        public string GetName(ISimObject optionalOwner)
        {
            return LmParameterType.Name;
        }

        public virtual void UpdateParameterConnection(ModelKernel m, Simulation sim, IParameterInstance param, IList<object> requiringSolve = null)
        {
        }

        /// <summary>
        /// Formats a raw type name so that it is fully referenceable within the given simulation.
        /// - A name starting with "Models." receives the simulation name as a prefix.
        /// - A short type name (no '.') becomes [simulation].Models.[name].
        /// - A name with two or more '.' has its first segment replaced by the simulation name.
        /// - All other formats are passed through.
        /// </summary>
        /// <param name="s">Simulation whose name is used as prefix.</param>
        /// <param name="v">Raw type name.</param>
        /// <returns>Formatted raw type name.</returns>
        public static string FormatTypeValue(Simulation s, string v)
        {
            if (string.IsNullOrEmpty(v))
            {
                return v;
            }

            // The prefix test ignores case, so "models.Pump" also gets the simulation name
            // prepended, and its original casing is kept.
            if (v.StartsWith("Models.", StringComparison.OrdinalIgnoreCase))
            {
                v = s.Name + "." + v;
            }
            else
            {
                var indexOf = v.IndexOf('.');
                if (indexOf < 0)
                {
                    v = s.Name + ".Models." + v;
                }
                else if (v.IndexOf('.', indexOf + 1) > 0)
                {
                    v = s.Name + v.Substring(indexOf, v.Length - indexOf);
                }
            }

            return v;
        }

        public virtual string CheckForIncompatibleConnection(ISimulation sim, ModelKernel m, string prefixModelName = null)
        {
            return string.Empty;
        }


        public virtual void Resize(Simulation s, ModelKernel m, int newSize)
        {
            throw new NotImplementedException();
        }

        public virtual void UpdateDimension(Simulation sim, ModelKernel m, AbstractParameter sourceParam)
        {
            throw new NotImplementedException();
        }

        public virtual void UpdateDimension(Simulation sim, ModelKernel m, List<string> newArrayIndexes, int index = -1)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Copies user-set element values from mk onto target. The parameter's position is looked
        /// up by name in the source model type, and that position is used directly as an index into
        /// target.Parameters, so both must list parameters in the same order. Nothing happens when
        /// there is no source model type.
        /// </summary>
        public static void RestoreUserOverrideParameters(Simulation simulation, IModelBase targetModel, ModelKernel target, ModelKernel mk)
        {
            if (targetModel.SourceModelType == null)
            {
                return;
            }
            for (int i = 0; i < mk.ParameterCount; i++)
            {
                IInternalParameterInstance parameter = mk.Parameters[i];
                // -1 means "not looked up yet or not found". The name lookup runs only on the
                // first user-set element of each parameter, and parameters absent from the source
                // type are skipped.
                short index = -1;
                for (int x = 0, l = parameter.ArraySize; x < l; x++)
                {
                    if (parameter.GetElementIsSetByUser(x))
                    {
                        if (index == -1 && targetModel.SourceModelType.ParameterDictionary.TryGetSimObject(parameter.Name, out var p))
                        {
                            index = (short) targetModel.SourceModelType.ParameterDictionary.IndexOf(p);
                        }
                        if (index != -1)
                        {
                            target.Parameters[index].UpdateInstanceValue(parameter.GetElementValue(x), simulation, targetModel);
                        }
                    }
                }
            }
        }

        public virtual void UpdateParameterConnectionReference(Simulation sim, IList<object> requiringSolve = null)
        {
        }

        public virtual void UpdateParameterType(Simulation s, ModelKernel m, string parameterType)
        {
        }

        /// <summary>
        /// Property to get the vector type used for Streamlist.
        /// </summary>
        public virtual ArraySupportVectorType GetParameterVectorType()
        {
            throw new NotImplementedException();
        }

        /// <summary> Gets the dimension of the array size </summary>
        public string Dimension => LmParameterType.Dimension;

        /// <summary>
        /// Gets or sets the minimum value for the parameter if the parameter bound type is not invariant.
        /// </summary>
        public object MinValue
        {
            // Returns the template's bound unless an override was stored. Assigning a value that
            // is the template's own bound leaves the override state unchanged, and the setter
            // never clears IsMinSetByUser.
            get => IsMinSetByUser ? minValue : LmParameterType.MinValue;
            set
            {
                if (!Equals(value, LmParameterType.MinValue))
                {
                    minValue = value;
                    IsMinSetByUser = true;
                }
            }
        }

        /// <summary>
        /// Gets or sets a boolean value indicating whether we want to enforce value checks/bound checks when we
        /// set the value <see cref="SetValueAndPropagate" />.
        /// </summary>
        public bool SetValueWithoutBoundChecks { get; set; }

        /// <summary>
        /// Logical flag indicating if a parameter has an error.
        /// <remarks>
        /// Purpose of this flag to prevent unnecessarily looping over all parameters on the errors persisting
        /// side using GetIsError()</remarks>
        /// </summary>
        public bool HasError { get; set; }

        public string ParameterErrorMessage { get; set; }

        /// <summary> Method to determine is the value in range and update state flags, the base method always returns true</summary>
        /// <param name="index"></param>
        /// <returns>bool</returns>
        public virtual bool IsUserSpecifiedValueInRange(int index = 0)
        {
            return true;
        }

        public virtual InvariantType InvariantType
        {
            get => LmParameterType.InvariantType;
            set => throw new NotImplementedException();
        }

        /// <summary>
        /// Gets or sets the maximum value for the parameter if the parameter bound type is not invariant.
        /// </summary>
        public object MaxValue
        {
            // Mirrors MinValue: the override is used only after a value other than the template's
            // bound has been assigned.
            get => IsMaxSetByUser ? maxValue : LmParameterType.MaxValue;
            set
            {
                if (!Equals(value, LmParameterType.MaxValue))
                {
                    maxValue = value;
                    IsMaxSetByUser = true;
                }
            }
        }

        public bool IsMaxSetByUser { get; set; }
        public bool IsMinMaxInvalid { get; set; }

        public bool IsMinSetByUser { get; set; }

        [Obsolete(
                "This is obsolete in Perf branch in favor of using the DisplayUnits, DefaultUnit, IsUomSetByUser properties")]
        public ISwitchableValue<string> UnitsOfMeasure
        { 
            get { throw new NotImplementedException(); }
        }

        public ParameterDataType ParameterDataType
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }
        
        public string ParameterType
        {
            get => LmParameterType.ParameterType;
            set
            {
                // The comparison ignores case, so changing only the casing neither renames the
                // type nor bumps Revision.
                if (LmParameterType.ParameterType.Equals(value, StringComparison.OrdinalIgnoreCase))
                    return;
                LmParameterType.ParameterType = value;
                Revision++;
            }
        }

        public bool StreamListMonitorSetup { get; set; }

        /// <summary>
        /// Gets or sets the vector type.
        /// </summary>
        public ArraySupportVectorType VectorType { get; set; }

        public LmParameterDataType LmParameterDataType => LmParameterType.ParameterDataType;

        public ModelImplementationType Implementation
        {
            get => throw new NotImplementedException();
        }

        public void UpdateInstanceValueForUndoRedo(object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Gets the name of the array element at the given index.
        /// </summary>
        public virtual string GetElementComponentName(int index)
        {
            throw new NotImplementedException();
        }

        public bool IsValueEqual(object newValue)
        {
            throw new NotImplementedException();
        }

        public virtual string GetElementValue(int index)
        {
            throw new NotImplementedException();
        }

        public virtual string GetElementValueForPersistence(int index)
        {
            throw new NotImplementedException();
        }

        public virtual bool GetElementIsSetByUser(int index)
        {
            throw new NotImplementedException();
        }

        public virtual object InstanceValue
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public object InstanceValueSimple
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        /// <summary> Determines whether the parameter is of fluid data type</summary>
        /// <returns>bool</returns>
        public bool IsFluidTypeParameter => LmParameterType.ParameterDataType == LmParameterDataType.Fluid;

        public bool IsChangeRequired => LmParameterType.IsChangeRequired;

        public virtual bool IsSetByUser
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public virtual bool IsUomSetByUser
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public IParameterState State
        {
            get => throw new NotImplementedException();
        }

        public List<IParameterState> ArrayElements { get; }


        /// <summary> Method to determine if the value for the component name exists (for Flowsheet target expression type)
        /// </summary>
        /// <returns>bool</returns>
        public bool IsElementAvailable(string elementName)
        {
            // Relies on TryGetArrayElementValue, which subclasses must override.
            return TryGetArrayElementValue(elementName, out _);
        }

        public string InternalUnit => LmParameterType.InternalUnit;

        /// <summary>
        /// Unlike the other template-backed members, this one tolerates a missing template and
        /// reports false.
        /// </summary>
        public bool IsGlobal => LmParameterType != null && LmParameterType.IsGlobal;

        public bool IsTrackingGlobal
        {
            get => IsGlobal;
            set => throw new NotImplementedException("use IsTrackingGlobalOff in Perf ");
        }

        private bool isTrackingGlobalOff;

        /// <summary>
        /// Gets or sets whether a global parameter has its global tracking turned off.
        /// </summary>
        /// <returns></returns>
        public bool IsTrackingGlobalOff
        {
            get => isTrackingGlobalOff;
            set
            {
                // Only global parameters can have tracking turned off. For other parameters the
                // assignment is ignored.
                if (IsGlobal && isTrackingGlobalOff != value)
                {
                    isTrackingGlobalOff = value;
                    Revision++; // allow client to get updated
                }
            }
        }

        public virtual bool IsScalar => LmParameterType.Scalar;

        public bool IsValueInDefault()
        {
            throw new NotImplementedException();
        }

        public IParameterState GetArrayElement(string componentName)
        {
            throw new NotImplementedException();
        }

        public string BadgeColor
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }

        public virtual string GetBadgeColor(string indexName)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsCompositional
        {
            get => throw new NotImplementedException();
        }

        public bool Specified => throw new NotImplementedException();

        public string DebugName => throw new NotImplementedException();
        public IFluidType GetFluidType => throw new NotImplementedException();
        public IErrorState ErrorState => throw new NotImplementedException();
        public IErrorReport ErrorStateOwner => owner;

        public long ObjectId => objectId;
        public IParameter Template => LmParameterType;


        public string ObjectName => throw new NotImplementedException();
        public string OriginalFullName => throw new NotImplementedException();
        public double Value => throw new NotImplementedException();

        #region IWorkOwnerSimpleNoUndo

        public string Group
        {
            get { return LmParameterType.Group; }
            // Groups come from the template and cannot be changed per instance.
            set { throw new InvalidOperationException("Group cannot be changed for a Parameter in a Simulation"); }
        }
        public int ModelGroupSequenceId
        {
            get { return LmParameterType.ModelGroupSequenceId; }
            set { throw new InvalidOperationException(); }
        }
        
        public string ModelGroupDescription
        {
            get { return LmParameterType.ModelGroupDescription; }
            set { throw new InvalidOperationException(); }
        }
        
        public bool GroupIsExpandedByDefault
        {
            get { return LmParameterType.GroupIsExpandedByDefault; }
            set { throw new InvalidOperationException(); }
        }

        public string Name
        {
            get { return LmParameterType.Name; }
            set
            {
                // Renames the shared template, so every instance of that template sees the new
                // name.
                LmParameterType.Name = value;
                Revision++;
            }
        }

        public string GetName()
        {
            throw new NotImplementedException();
        }

        public bool IsTopObjectLibraryNameSpace => throw new NotImplementedException();

        public string ConditionName { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public long GetNextObjectCount()
        {
            throw new NotImplementedException();
        }

        public int SequenceId { 
            get => LmParameterType.SequenceId;
            set => throw new NotImplementedException();
        }

        public ISimObject Owner => owner;

        public long OwnerObjectKey => throw new NotImplementedException();

        /// <summary>
        /// Reads the sum of this instance's own counter and the template's counter, but the setter
        /// writes only the instance counter. So Revision++ folds the template value in: with
        /// revision 3 and template 5, Revision reads 8, the increment stores 9, and Revision then
        /// reads 14. The visible value always increases, which is what clients watch for, but it
        /// does not step by exactly one.
        /// </summary>
        public int Revision { get => revision + (LmParameterType?.Revision ?? 0); set => revision = value; }

        public long ObjectKey => throw new NotImplementedException();

        public PrimaryKey PrimaryKey => throw new NotImplementedException();

        public ISimObject TopObject => throw new NotImplementedException();

        public string OriginalSubmodelLastName
        {
            get => throw new NotImplementedException();
            set => throw new NotImplementedException();
        }
        public string OriginalSubmodelFullName => throw new NotImplementedException();

        #endregion IWorkOwnerSimpleNoUndo



        #region ISimObject

        public SimObject.ItemTypes ItemType => SimObject.ItemTypes.Parameter;

        public NamespaceKey.KeyNamespace KeyNamespace => NamespaceKey.KeyNamespace.Instance;

        public bool IsLibraryNameSpace => throw new NotImplementedException();

        public KeyDictionary PrimaryKeyDictionary => throw new NotImplementedException();

        public bool AllowDuplicates => throw new NotImplementedException();

        public bool HasTemplateError => LmParameterType.HasTemplateError;

        public NameKey SourceNameKey { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public string Description
        {
            get => LmParameterType.Description;
            set
            {
                // Writes through to the shared template, like Name.
                LmParameterType.Description = value;
                Revision++;
            }
        }

        public long SourceObjectId { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public int SourceRevision { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public string ItemTypeString => "Parameter";

        public bool IsReplaceable => throw new NotImplementedException();

        public bool SystemGenerated { get; }

        #endregion ISimObject

        /// <summary> Method to determine is the parameter is an array and has no elements in it</summary>
        /// <returns>bool</returns>
        public virtual bool IsArrayParameterWithNoElements => ArraySize == 0;

        /// <summary> Method to determine if the Uom Dropdown is active for editing</summary>
        /// <returns>bool</returns>
        public bool AllowUomEdit => LmParameterType.AllowUomEdit;
        public virtual string ParameterEnumValues => LmParameterType.ParameterEnumValues;
        public bool IsEnumerationTypeParameter => LmParameterType.IsParameterEnumerationType;
        public bool IsParameterReadOnly => IsReadOnly;

        /// <summary>
        /// Reports the template's favourite flag unless an instance override is active.
        /// </summary>
        public bool IsFavorite
        {
            get => IsFavoriteOverridden ? isFavorite : LmParameterType.IsFavorite;
            private set => isFavorite = value;
        }

        public bool IsFavoriteOverridden { get; set; }

        public virtual object DefaultValue => LmParameterType.InstanceValue;

        public object DefaultMaxValue => LmParameterType.DefaultMaxValue;
        public object DefaultMinValue => LmParameterType.DefaultMinValue;

        public bool IsInvariant => LmParameterType.IsInvariant;

        public bool HasDynamicExpression => throw new NotImplementedException();

        public virtual void UpdateInstanceValue(object value, ISimulationInternal sim, IModelInstance model)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Invoked by Mock Generator or internal processes capable of dictating SetValue
        /// </summary>
        /// <param name="paramValue"></param>
        /// <param name="analyzeAndSolve"></param>
        /// <param name="isSetByUser"></param>
        /// <param name="arrayIndexName"></param>
        public virtual void UpdateInstanceValue(object paramValue, bool analyzeAndSolve, bool isSetByUser = false, string arrayIndexName = null, ISimulationInternal sim = null, IModelInstance model = null)
        {
            throw new NotImplementedException();
        }

        public virtual bool UpdateInstanceValueBeforeSolve(object paramValue, ISimulationInternal sim, IModelInstance model, string arrayIndexName = null)
        {
            throw new NotImplementedException();
        }

        public void UpdateInstanceMinValue(object value)
        {
            throw new NotImplementedException();
        }

        public void UpdateInstanceMaxValue(object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Method to update the displayUnits for the parameter the new unit could either be entered by a User or Auto Updated due to unit System change in the Unit manager.
        /// </summary>
        /// <param name="displayUnits"></param>
        /// <param name="isSetByUser"></param>
        public void UpdateDisplayUnits(string displayUnits, bool isSetByUser)
        {
            // Units and the user flag are set before Revision is bumped, so a client that sees the
            // new revision reads both new values.
            DisplayUnits = displayUnits;
            IsUomSetByUser = isSetByUser;
            Revision++;
        }

        /// <summary>
        /// Method to update the IsSetByUser property on a parameter. Differs from Uom method since there is no unit manager involved
        /// </summary>
        /// <param name="isSetByUser"></param>
        public void UpdateIsSetByUser(bool isSetByUser)
        {
            // Revision is bumped after the flag so that clients re-read it.
            IsSetByUser = isSetByUser;
            Revision++;
        }

        /// <summary> Method to get the internal Units for the parameter</summary>
        /// <returns></returns>
        public string GetInternalUnits()
        {
            throw new NotImplementedException();
        }

        /// <summary> Method to get the Type of the parameter: Input Output Study etc in string format</summary>
        public string GetParamType()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Converts the underlying data type to a numeric value and returns it
        /// </summary>
        /// <returns></returns>
        public ushort GetParameterDataType()
        {
            // Returns the numeric value of the data-type enum, so reordering that enum changes
            // what callers receive.
            return (ushort) LmParameterDataType;
        }

        /// <summary> Method to get the parameter enum values in a string array</summary>
        public string[] GetParameterEnumValues()
        {
            // Splits on commas without trimming, so "A, B" yields "A" and " B".
            return LmParameterType.ParameterEnumValues.Split(',');
        }

        public void SetValueAndUpdate(object value)
        {
            throw new NotImplementedException();
        }

        public void SetValueAndPropagate(object value)
        {
            throw new NotImplementedException();
        }

        public void SetValueByUserPropagate(object value)
        {
            throw new NotImplementedException();
        }

        public void SetValueByUserPropagate(object value, out IModelInstance modelBase)
        {
            throw new NotImplementedException();
        }

        /// <summary>Tests to see if a parameter's value corresponds to a specific enumerator</summary>
        /// <param name="instanceValue"></param>
        /// <param name="comparand"></param>
        /// <returns>bool</returns>
        public bool TestSimObjectTypeEquivalence([NotNull] string instanceValue, string comparand)
        {
            // Falls back to a whole-string comparison that ignores case. instanceValue must not be
            // null, because it is split and compared directly.
            return TestSimObjectTypeEquivalenceForSimulationLibrary(instanceValue, comparand) ||
                   instanceValue.Equals(comparand, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Method to restore default values of a parameter. This method resets it completely to the default value
        /// </summary>
        public void RestoreDefaultValue()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        ///     Method to update the IsFavorite Flag and the IsFavoriteOverridden flags as needed. Done this way at the instance level
        ///     so the parameter does not have to be registered to the FavoritesValueContainer. This also allows for us to have the
        ///     simple instance list to be a flat list of all the global parameters
        /// </summary>
        public void UpdateFavorite(bool isFav, bool isFavoriteOverridden)
        {
            // An override is kept only when the requested flag differs from the template. Choosing
            // the template's value clears the override, so the instance follows the template
            // again. Revision is bumped in every case.
            if (isFav != LmParameterType.IsFavorite)
            {
                isFavorite = isFav;
                IsFavoriteOverridden = true;
            }
            else
            {
                IsFavoriteOverridden = false;
            }

            Revision++; // to update client
        }

        /// <summary>
        ///     Method implements the parameter enumerator type matching for three-part type names
        /// </summary>
        /// <param name="instanceValue"></param>
        /// <param name="comparand"></param>
        /// <returns></returns>
        private bool TestSimObjectTypeEquivalenceForSimulationLibrary(string instanceValue, string comparand)
        {
            // Matches only names with exactly three dot-separated parts. For example,
            // "Lib.Models.Pump" matches "Pump" or "Models.Pump", case-insensitively.
            string[] splitArray = instanceValue.Split('.');
            return splitArray.Length == 3 &&
                   (splitArray[2].Equals(comparand, StringComparison.OrdinalIgnoreCase) ||
                    (splitArray[1] + '.' + splitArray[2]).Equals(comparand, StringComparison.OrdinalIgnoreCase));
        }

        public bool GetIsScalar()
        {
            return IsScalar;
        }

        public IGlobalsContainer GetGlobalContainer()
        {
            throw new NotImplementedException();
        }

        public bool CheckDimensionsForVectors(ITrackable vector)
        {
            throw new NotImplementedException();
        }

        public object GetValue(string arrayIndex)
        {
            throw new NotImplementedException();
        }

        public string CompListParameterName { get; }

        /// <summary> Method to return the Array Size of the parameter </summary>
        /// <returns></returns>
        public virtual int ArraySize
        {
            get => throw new NotImplementedException();
        }

        public FluidType CurrentFluidType { get; set; }

        public ISolnVariable SolverParameter { get; }

        public virtual IParameterErrorState ParameterErrorState
        {
            get => throw new NotImplementedException();
        }

        /// <summary>The fluid type the parameter's elements follow, as the parameter's interface hands it out.</summary>
        IFluidType IParameterInstance.CurrentFluidType
        {
            get => CurrentFluidType;
            set => CurrentFluidType = (FluidType)value;
        }

        /// <summary>
        /// Method to get the value of a target Array Element
        /// </summary>
        /// <param name="componentName">array index</param>
        /// <param name="value"></param>
        /// <returns></returns>
        public virtual bool TryGetArrayElementValue(string componentName, out object value)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Method to update the value to the parameter without all the checks done in the setValue
        /// used by PP and Multistart to update the value during the push
        /// </summary>
        /// <param name="trackable">trackable</param>
        public void UpdateValueLocally(ITrackable trackable, bool isSetByUser, string arrayIndexName)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Method to update the value to the parameter without all the checks done in the setValue
        /// used by PP and Multistart to update the value during the push
        /// </summary>
        /// <param name="trackable">trackable</param>
        public void UpdateValueLocally(ITrackable trackable, bool isSetByUser)
        {
            throw new NotImplementedException();
        }

        public void UpdateBadgeColor()
        {
            throw new NotImplementedException();
        }

        /// <summary>Method to signal that the Is Tracking global needs to be marked as overridden after a sim load</summary>
        public void UpdateIsTrackingGlobalOverridden()
        {
            throw new NotImplementedException();
        }

        public void ChildInputErrorChanged(bool hasError)
        {
            throw new NotImplementedException();
        }

        public void ChildParserErrorChanged(bool hasError)
        {
            throw new NotImplementedException();
        }

        public void ChildInputOutOfRangeErrorChanged(bool hasError)
        {
            throw new NotImplementedException();
        }

        public void ChildCorrOutOfRangeErrorChanged(bool hasError)
        {
            throw new NotImplementedException();
        }

        public void ChildSpecificationErrorChanged(bool hasError)
        {
            throw new NotImplementedException();
        }

        public void ChildStaleErrorChanged(bool hasError)
        {
            throw new NotImplementedException();
        }

        public void ChildSolverErrorChanged(bool hasError)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestEqual(string expression, bool obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestGreaterThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestGreaterThan(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestGreaterThan(string expression, int obj)
        {
            throw new NotImplementedException();
        }


        public virtual bool TestGreaterThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestGreaterThanOrEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestGreaterThanOrEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestLessThan(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestLessThan(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestLessThan(string expression, int obj)
        {
            throw new NotImplementedException();
        }


        public virtual bool TestLessThanOrEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestLessThanOrEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestLessThanOrEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestNotEqual(string expression, string obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestNotEqual(string expression, double obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestNotEqual(string expression, int obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestNotEqual(string expression, bool obj)
        {
            throw new NotImplementedException();
        }

        public virtual bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }


        public virtual int GetIntValue()
        {
            throw new NotImplementedException();
        }

        public double GetValue(int index1, int index2)
        {
            throw new NotImplementedException();
        }

        public void AddDirtyChild(WorkInProgress work)
        {
            throw new NotImplementedException();
        }

        public void Accept(ISimObjectBaseVisitor visitor)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildBySubmodelName(string childName, out ISimObject child)
        {
            throw new NotImplementedException();
        }

        public long[] FindOwners()
        {
            throw new NotImplementedException();
        }

        public void ProcessRename(ISimObject originator)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildrenByName(string childName, out List<ISimObject> children)
        {
            throw new NotImplementedException();
        }

        public bool TryGetChildByName(string childName, out ISimObject child)
        {
            throw new NotImplementedException();
        }

        public ISimObject GetChildByName(string childName)
        {
            throw new NotImplementedException();
        }

        public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired)
        {
            throw new NotImplementedException();
        }

        public bool StopIntegrating()
        {
            throw new NotImplementedException();
        }

        public ISimObject CopyItem(ISimObject parent, string newName)
        {
            throw new NotImplementedException();
        }

        public void ClearReference()
        {
            throw new NotImplementedException();
        }

        public virtual void PreDelete()
        {
        }

        public bool SourceRevisionOutOfDate(ISimObject simObject)
        {
            throw new NotImplementedException();
        }

        public bool RemoveReference(string referenceName)
        {
            throw new NotImplementedException();
        }

        public void AddDirtySimObject(ISimObject item, WorkInProgress work)
        {
            throw new NotImplementedException();
        }

        public void CheckVersionNumbers(int version)
        {
            throw new NotImplementedException();
        }

        public ISimObject GetChildByHandle(long handle)
        {
            throw new NotImplementedException();
        }

        public bool IsAncestorOf(ISimObject value)
        {
            throw new NotImplementedException();
        }

        public void RenameDefaultValue(string oldSimName, string newSimName)
        {
            string instVal = DefaultValue.ToString();

            if (!string.IsNullOrEmpty(instVal) && instVal.IndexOf('.') >= 0)
            {
                string temp = instVal.Substring(0, instVal.IndexOf('.'));
                if (oldSimName.Equals(temp, StringComparison.OrdinalIgnoreCase))
                {
                    LmParameterType.InstanceValue = newSimName + instVal.Substring(instVal.IndexOf('.'));
                }
            }
        }

        public void RealizeArrayElements()
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Method to reload the fluid system when specified in a model / template.
        /// </summary>
        public void ProcessOnFluidTypeChange()
        {
            throw new NotImplementedException();
        }
        
        /// <summary> The method gets the parameter from the the C# Marshaller</summary>
        /// <param name="element"></param>
        /// <param name="xmlValue"></param>
        /// <param name="ns"></param>
        /// <param name="xmlMaxValue"></param>
        /// <param name="xmlMinValue"></param>
        /// <param name="isSimulation"></param>
        public void LoadFromXmlParameterDataType(
                XElement element,
                XElement xmlValue,
                XNamespace ns,
                XElement xmlMaxValue,
                XElement xmlMinValue,
                bool isSimulation)
        {
            throw new NotImplementedException();
        }

        /// <summary>Method to load the Enumeration value of the parameter is -1 or greater the parameter assumes to be an enum type</summary>
        public void LoadEnumValues(IParameterState pState, string value, IEnumerable<string> enums)
        {
            throw new NotImplementedException();
        }

        /// <summary>Method to load the Fluid type of the parameter</summary>
        public void LoadFluidType(IParameterState pState, string value)
        {
            throw new NotImplementedException();
        }

        /// <summary>Method to load the curve type of the parameter</summary>
        public void LoadCurveType(IParameterState pState, string value)
        {
            throw new NotImplementedException();
        }

        /// <summary> Method to load the value for regular and complex types of parameters</summary>
        public void LoadValue(IParameterState pState, string value)
        {
            throw new NotImplementedException();
        }

        /// <summary> Method to update the Default value of a parameter and propagate it</summary>
        public void SetDefaultValuePropagate(object value)
        {
            throw new NotImplementedException();
        }

        /// <summary> Method to determine if the parameter is a solver parameter; Any number variable of No type (number, flowrate, indepvar etc)</summary>
        /// <returns>bool</returns>
        public bool IsParameterSolver()
        {
            // Number, None and Event data types are handled by the solver, and every other type is
            // not.
            return LmParameterDataType == LmParameterDataType.Number ||
                   LmParameterDataType == LmParameterDataType.None ||
                   LmParameterDataType == LmParameterDataType.Event;
        }

        public void CompileParameterUpdates(IParameter sourceParameter)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsTypeCompatible(AbstractParameter param)
        {
            // Types are compatible only when both data types are exactly equal.
            return param.LmParameterDataType == LmParameterDataType;
        }
        private HashSet<long> connectedParametersRef;
        protected HashSet<long> connectedSourceParametersRef;

        public virtual void UpdateDimensionStreamName(short index, string cName)
        {
            throw new NotImplementedException();
        }

        public virtual bool IsInputChangeRequired(int arrayIndex)
        {
            throw new NotImplementedException();
        }

        public virtual bool GetElementIsSetByUser(string componentName)
        {
            throw new NotImplementedException();
        }

        #endregion
    }



}
