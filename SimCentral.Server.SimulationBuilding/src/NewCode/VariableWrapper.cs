/*
 * Presents one variable entry of a ModelKernel, an element of its Variables.A array, through the
 * variable, trackable, groupable and sim-object interfaces, reading each property from that entry
 * and writing setters back into it. Every member finds the entry through VarIndex, which checks
 * the cached position against the object id taken at construction, so the wrapper keeps no copy of
 * the variable's data apart from a lazily built wrapper for element 0. The Test* methods evaluate
 * condition expressions: they compare the value with numbers or with another scalar variable,
 * compare var types, or match a Specified/Calculated suffix against the specification flag in the
 * simulation's current mode. Update methods change the entry, call each handler in
 * VariableSvc.Handlers and then increment the entry's Revision. GetVariableErrors combines the
 * solved status with the input-required and out-of-range badge services into a list of error
 * records.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Ixvoto.Utilities.Logging;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using Resources = SimCentral.Server.SimulationBuilding.Resources;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using Ixvoto.Utilities.Utilities;

namespace NewCode {
  /// <summary>
  /// The debugger label evaluates Name, so it shows whatever the kernel entry currently holds.
  /// </summary>
  [DebuggerDisplay("{Name} VariableWrapper")]
  public class VariableWrapper :
    IVariableInstance,
    IValueContainerInstance,
    ITrackable,
    ISimObject,
    ISimObjectInConditionExpressions,
    IGroupable,
    IErrorReport,
    ISpecSet,
    ISolnVariableSlim
  {
    /// <summary>
    /// The kernel that owns the variable array; every member reads or writes through it, and it is
    /// also what Owner returns.
    /// </summary>
    private readonly ModelKernel modelKernel;
    /// <summary>
    /// Last known position of the entry in Variables.A, overwritten each time VarIndex is read;
    /// members should read VarIndex, not this field.
    /// </summary>
    private int varIndexCache;
    /// <summary>
    /// Object id of the entry at construction, fixed for the wrapper's lifetime; VarIndex passes it
    /// on each lookup so the wrapper stays tied to that variable and not to an array slot.
    /// </summary>
    private readonly long objectId;
    /// <summary>
    /// Element-0 data wrapper, null until VarData is first read and reused after that.
    /// </summary>
    private IVariableData varData;

    /// <summary>
    /// Each read passes the kernel, the cached index and the captured id to
    /// VariableSvc.CheckIdAndGetVarIndex and stores the returned index as the new cache. Methods
    /// that need the index several times (GetVariableErrors, GetSolvedStatus) read it once into a
    /// local.
    /// </summary>
    private int VarIndex {
      get {
        this.varIndexCache = VariableSvc.CheckIdAndGetVarIndex(this.modelKernel, this.varIndexCache, this.objectId); 
        return this.varIndexCache;
      }
    }
    
    /// <summary>
    /// Rejects a null kernel and a negative index; an index past the end of the array fails at the
    /// array read below. The entry's ObjectId is captured here for every later VarIndex check.
    /// </summary>
    public VariableWrapper(ModelKernel model, int varIndex) {
      model.ThrowIfNullArgument(nameof(model));

      if (varIndex < 0) {
        throw new ArgumentOutOfRangeException(nameof(varIndex));
      }

      this.modelKernel = model;
      this.varIndexCache = varIndex;
      this.objectId = modelKernel.Variables.A[varIndex].ObjectId;
    }

    /// <summary>
    /// Returns a reference into the kernel's array, so assignments through it change the stored
    /// entry itself; UpdateIsSpecifiedInMode and GetIsFixedIndeterministic work through it.
    /// </summary>
    public ref Variable VariableRef => ref this.modelKernel.Variables.A[this.VarIndex];

    #region ITrackable Interface Implementation
    public bool GetIsScalar() {
      throw new NotImplementedException();
    }

    public bool CheckDimensionsForVectors(ITrackable vector) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// obj is first read as the name of a scalar variable and the two values are compared; if no
    /// such variable exists, both strings are compared as var types, e.g. expression "T1.VarType"
    /// and obj "T2.VarType" are equal when the two variables' type display names match, ignoring
    /// case.
    /// </summary>
    public bool TestEqual(string expression, string obj) {
      if (!this.TryGetValidVariableForValueComparison(obj,
            out IVariableInstance anotherVariableInstance)) {
        return this.EvaluateVarTypeComparison(expression, obj);
      }

      // double.Epsilon is the smallest positive double, so this passes only when the values are
      // identical or one subnormal step apart.
      return Math.Abs(Value - anotherVariableInstance.Value) <= double.Epsilon;
    }

    /// <summary>
    /// The numeric overloads use the same tolerance as the variable-to-variable comparison; an int
    /// argument is widened to double first.
    /// </summary>
    public bool TestEqual(string expression, double obj) {
      return Math.Abs(Value - obj) <= double.Epsilon;
    }

    public bool TestEqual(string expression, int obj) {
      return Math.Abs(Value - obj) <= double.Epsilon;
    }

    /// <summary>
    /// The expression's last segment picks the sense of obj. With expression "F1.Calculated" and
    /// obj true, isSpecified becomes false, so the result is true only when the variable is not
    /// specified in the current mode. An expression without a Specified/Calculated suffix returns
    /// false.
    /// </summary>
    public bool TestEqual(string expression, bool obj) {
      if (!TryGetSpecifiedFlagInputValue(expression, obj, out bool isSpecified))
        return false;

      return this.IsSpecifiedInMode(this.GetSimulation().CurrentSimulationMode) == isSpecified;
    }

    /// <summary>
    /// Ordering tests against a string accept only another scalar variable's name; unlike TestEqual
    /// there is no var-type fallback, so an unknown name or an array variable gives false.
    /// </summary>
    public bool TestGreaterThan(string expression, string obj) {
      if (!this.TryGetValidVariableForValueComparison(obj,
            out IVariableInstance anotherVariableInstance)) {
        return false;
      }

      return Value > anotherVariableInstance.Value;
    }

    /// <summary>
    /// Plain numeric comparison with the entry's Value; NaN on either side makes every ordering
    /// test false.
    /// </summary>
    public bool TestGreaterThan(string expression, double obj) {
      return Value > obj;
    }

    public bool TestGreaterThan(string expression, int obj) {
      return Value > obj;
    }

    public bool TestGreaterThanOrEqual(string expression, string obj) {
      if (!this.TryGetValidVariableForValueComparison(obj,
            out IVariableInstance anotherVariableInstance)) {
        return false;
      }

      return Value >= anotherVariableInstance.Value;
    }

    public bool TestGreaterThanOrEqual(string expression, double obj) {
      return Value >= obj;
    }

    public bool TestGreaterThanOrEqual(string expression, int obj) {
      return Value >= obj;
    }

    public bool TestLessThan(string expression, string obj) {
      if (!this.TryGetValidVariableForValueComparison(obj,
            out IVariableInstance anotherVariableInstance)) {
        return false;
      }

      return Value < anotherVariableInstance.Value;
    }

    public bool TestLessThan(string expression, double obj) {
      return Value < obj;
    }

    public bool TestLessThan(string expression, int obj) {
      return Value < obj;
    }

    public bool TestLessThanOrEqual(string expression, string obj) {
      if (!this.TryGetValidVariableForValueComparison(obj,
            out IVariableInstance anotherVariableInstance)) {
        return false;
      }

      return Value <= anotherVariableInstance.Value;
    }

    public bool TestLessThanOrEqual(string expression, double obj) {
      return Value <= obj;
    }

    public bool TestLessThanOrEqual(string expression, int obj) {
      return Value <= obj;
    }

    /// <summary>
    /// When obj names no scalar variable, the var-type result is negated, so an expression whose
    /// var type cannot be resolved gives true here while TestEqual gives false.
    /// </summary>
    public bool TestNotEqual(string expression, string obj) {
      if (!this.TryGetValidVariableForValueComparison(obj,
            out IVariableInstance anotherVariableInstance)) {
        return !this.EvaluateVarTypeComparison(expression, obj);
      }
      return Math.Abs(Value - anotherVariableInstance.Value) > double.Epsilon;
    }

    public bool TestNotEqual(string expression, double obj) {
      return Math.Abs(Value - obj) > double.Epsilon;
    }

    public bool TestNotEqual(string expression, int obj) {
      return Math.Abs(Value - obj) > double.Epsilon;
    }

    /// <summary>
    /// An expression without a Specified/Calculated suffix returns false here too, so for such
    /// input both TestEqual and TestNotEqual report false.
    /// </summary>
    public bool TestNotEqual(string expression, bool obj) {
      if (!TryGetSpecifiedFlagInputValue(expression, obj, out bool isSpecified))
        return false;

      return this.IsSpecifiedInMode(this.GetSimulation().CurrentSimulationMode) != isSpecified;
    }

    /// <summary>
    /// The expression alone carries the test: "F1.Specified" is true when the variable is specified
    /// in the current mode, "F1.Calculated" when it is not, and a single segment such as
    /// "Specified" is false.
    /// </summary>
    public bool TestBoolean(string expression) {
      if (!TryCheckSpecification(expression, out bool specifiedStringPresentInExpression))
        return false;

      return IsSpecifiedInMode(GetSimulation().CurrentSimulationMode) == specifiedStringPresentInExpression;
    }

    public int GetIntValue() {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Takes the first variable with that name in the kernel and accepts it only when scalar; array
    /// variables are rejected, which sends TestEqual and TestNotEqual to the var-type fallback.
    /// </summary>
    private bool TryGetValidVariableForValueComparison(string anotherVariableName, out IVariableInstance anotherVarInstance) {
      anotherVarInstance = this.modelKernel.GetFirstOrDefaultVariable(anotherVariableName);

      return
        anotherVarInstance != null
         && anotherVarInstance.IsScalar;
    }

    /// <summary>
    /// Both sides must resolve before their names are compared ordinal-ignoring-case; if either
    /// fails the result is false.
    /// </summary>
    private bool EvaluateVarTypeComparison(string expression, string value) {
      return this.TryGetValidVarType(expression, out string expressionVarType) &&
             this.TryGetValidVarType(value, out string valueVarType) &&
             string.Equals(expressionVarType, valueVarType, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// A string with no dot is taken as the var type name itself. "Name.VarType" (suffix in any
    /// case) looks up the variable Name and uses its type's display name. Any other shape, such as
    /// "a.b.c", or an unknown variable name, returns false.
    /// </summary>
    private bool TryGetValidVarType(string value, out string valueVarType) {
      valueVarType = string.Empty;
      string[] stringArr = value.Split('.');

      if (stringArr.Length == 1) {
        valueVarType = stringArr[0];
        return true;
      }

      if (stringArr.Length == 2 &&
          string.Equals(stringArr[1], "VarType", StringComparison.OrdinalIgnoreCase)) {
        IVariableInstance refVarInstance = this.modelKernel.GetFirstOrDefaultVariable(stringArr[0]);
        if (refVarInstance != null) {
          valueVarType = SystemVariableTypes.GetVariableTypeObject(refVarInstance.VarType).DisplayName;
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// isSpecified is set even when the expression is invalid, but every caller checks the return
    /// first. Truth table: Specified with true gives true, Specified with false gives false,
    /// Calculated with true gives false, Calculated with false gives true.
    /// </summary>
    private static bool TryGetSpecifiedFlagInputValue(string expression, bool obj, out bool isSpecified) {
      bool isTestOverallValid =
        TryCheckSpecification(expression, out bool specifiedStringPresentInExpression);

      isSpecified = specifiedStringPresentInExpression ? obj : !obj;

      return isTestOverallValid;
    }

    /// <summary>
    /// Only the text after the last dot is examined, so "Unit.F1.Specified" and "F1.Specified"
    /// behave alike.
    /// </summary>
    private static bool TryCheckSpecification(string expression, out bool specifiedStringPresentInExpression) {
      string[] subExpressions = expression.Split('.');
      
      return CheckPredicate(subExpressions, "specified", "calculated", out specifiedStringPresentInExpression);
    }

    /// <summary>
    /// Contains is a substring match ignoring case, so a last segment such as "IsSpecified" counts
    /// as Specified and "NotCalculated" as Calculated. A segment holding both words reports
    /// Specified.
    /// </summary>
    private static bool CheckPredicate(string[] subExpressions, string expr1, string expr2,
      out bool specifiedStringPresentInExpression) {
      // Split always returns at least one string, so this index is never negative; 0 means the
      // expression had no dot, which makes the test invalid and the flag false.
      int indexOfSpecified = subExpressions.Length - 1;

      bool specificationExpressionContainsSpecifiedString = StringUtilities.Contains(subExpressions[indexOfSpecified], expr1,
        StringComparison.OrdinalIgnoreCase);
      bool specificationExpressionContainsCalculatedString = StringUtilities.Contains(subExpressions[indexOfSpecified], expr2,
        StringComparison.OrdinalIgnoreCase);

      specifiedStringPresentInExpression =
        indexOfSpecified > 0 & specificationExpressionContainsSpecifiedString;

      return
        indexOfSpecified > 0 && (specificationExpressionContainsSpecifiedString || specificationExpressionContainsCalculatedString);
    }

    #endregion

    #region ISimObject Interfaces

    public ISimObject CopyItem(ISimObject parent, string newName) {
      throw new NotImplementedException();
    }

    public void AddDirtyChild(WorkInProgress work) {
      throw new NotImplementedException();
    }

    public void AddDirtySimObject(ISimObject item, WorkInProgress work) {
      throw new NotImplementedException();
    }

    public bool SourceRevisionOutOfDate(ISimObject simObject) {
      throw new NotImplementedException();
    }

    public bool HasItemTypeMismatch(string inputItemType) {
      throw new NotImplementedException();
    }

    public bool IsAncestorOf(ISimObject value) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Wrapped kernel variables always report themselves as not system generated.
    /// </summary>
    public bool SystemGenerated => false;

    public ISimObject GetChildByHandle(long handle) {
      throw new NotImplementedException();
    }

    public List<ISimObject> GetChildrenByName(string childName) {
      throw new NotImplementedException();
    }

    public bool TryGetChildByName(string childName, out ISimObject child) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Increments Revision on the array entry in place, the same counter the update methods bump
    /// after each change.
    /// </summary>
    public void UpdateRevision() {
      this.modelKernel.Variables.A[this.VarIndex].Revision++;
    }

    public bool IsSpecificationWrong {
      get => this.modelKernel.Variables.A[this.VarIndex].IsSpecificationWrong;
    }

    /// <summary>
    /// With an element name, the element is found by display name and its own flag is returned; an
    /// unknown name is logged at debug level and gives false. An empty name returns the whole
    /// variable's flag.
    /// </summary>
    public bool GetIsSpecificationWrong(string arrayElementName) {
      bool isSpecificationWrong = false;
      int varIdx = this.VarIndex;
      if (!string.IsNullOrEmpty(arrayElementName)) {
        int elementIndex = VariableSvc.GetElementIndexBasedOnDisplayName(ref this.modelKernel.Variables.A[varIdx], arrayElementName);
        if (elementIndex >= 0) { 
          isSpecificationWrong = this.modelKernel.Variables.A[varIdx].GetArrayElement(elementIndex).IsSpecificationWrong;
        } else {
          LogUtilities.LogDebug("Variable element {0}[{1}]  missing in the variable array", this.Name, arrayElementName);
        }
      } else {
        isSpecificationWrong = this.IsSpecificationWrong;
      }

      return isSpecificationWrong;
    }

    public bool IsSpecifiedOverriddenInMode(SimulationMode simulationMode) {
      return this.modelKernel.Variables.A[this.VarIndex].IsSpecifiedOverriddenInMode(simulationMode);
    }

    public bool IsSpecifiedOverriddenForScalarAndArray(SimulationMode currentSimulationMode) {
      return this.modelKernel.Variables.A[this.VarIndex].IsSpecifiedOvDir(currentSimulationMode);
    }

    /// <summary>
    /// Same as the overload above, using the mode the kernel's simulation is currently in.
    /// </summary>
    public bool IsSpecifiedOverriddenForScalarAndArray() {
      return this.IsSpecifiedOverriddenForScalarAndArray(
        this.modelKernel.GetSimulation().CurrentSimulationMode);
    }

    /// <summary>
    /// Reads the declaration's per-mode specification flag; a variable with no declaration, or a
    /// mode other than Process, FluidFlow or Dynamics, gives false.
    /// </summary>
    public bool GetSpecificationFromTypeInCurrentMode(SimulationMode mode) {
      if (this.Declaration == null) {
        return false;
      }

      switch (mode) {
        case SimulationMode.Process:
         return this.Declaration.Process;
        case SimulationMode.FluidFlow:
         return this.Declaration.FluidFlow;
        case SimulationMode.Dynamics:
         return this.Declaration.Dynamics;
        default:
         return false;
      }
    }

    /// <summary>
    /// Passed straight to the entry; getOrderedComponentName is forwarded unchanged.
    /// </summary>
    public string GetElementComponentName(int index, bool getOrderedComponentName = false) {
      return this.modelKernel.Variables.A[this.VarIndex].GetElementComponentName(index, getOrderedComponentName);
    }

    public ISimObject GetChildByName(string childName) {
      throw new NotImplementedException();
    }

    public ISimObject GetChildBySubmodelName(string childName) {
      throw new NotImplementedException();
    }

    public bool TryGetChildBySubmodelName(string childName, out ISimObject child) {
      throw new NotImplementedException();
    }

    public bool TryGetChildrenByName(string childName, out List<ISimObject> children) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Double dispatch: the visitor receives this wrapper as a plain sim object.
    /// </summary>
    public void Accept(ISimObjectBaseVisitor visitor) {
      visitor.VisitSimObject(this);
    }

    public void UpdateMode(SimulationMode mode) {
      this.modelKernel.Variables.A[this.VarIndex].UpdateMode(mode);
    }

    public void ProcessRename(ISimObject originator) {
      throw new NotImplementedException();
    }


    public void UpdateValueLocally(ITrackable trackable, bool isSetByUser) {
      throw new NotImplementedException();
    }

    public void CopyValue(ITrackable target) {
      throw new NotImplementedException();
    }

    public IGlobalsContainer GetGlobalContainer() {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Per-mode lock option from the declaration; no declaration, or an unlisted mode, gives Free.
    /// </summary>
    public VariableSpecificationLockOptions GetSpecificationLockInCurrentMode(SimulationMode mode) {
      if (this.Declaration == null) {
        return VariableSpecificationLockOptions.Free;
      }

      switch (mode) {
        case SimulationMode.Process:
         return this.Declaration.ProcessSpecificationLocked;
        case SimulationMode.FluidFlow:
         return this.Declaration.FluidFlowSpecificationLocked;
        case SimulationMode.Dynamics:
         return this.Declaration.DynamicsSpecificationLocked;
        default:
         return VariableSpecificationLockOptions.Free;
      }
    }

    /// <summary>
    /// The entry decides whether the component exists and writes the value through the ref
    /// argument.
    /// </summary>
    public bool TryGetArrayElementValue(string componentName, ref double value) {
      return this.modelKernel.Variables.A[this.VarIndex].TryGetArrayElementValue(componentName, ref value);
    }

    public void UpdateValueLocally(ITrackable trackable, bool isSetByUser, string arrayIndexName) {
      throw new NotImplementedException();
    }

    public void ClearReference() {
      throw new NotImplementedException();
    }

    public bool StopIntegrating() {
      throw new NotImplementedException();
    }

    public void SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) {
      throw new NotImplementedException();
    }

    public void CheckVersionNumbers(int version) {
      throw new NotImplementedException();
    }

    public long[] FindOwners() {
      throw new NotImplementedException();
    }

    public bool RemoveReference(string referenceName) {
      throw new NotImplementedException();
    }

    public void SetNeedsSolveAnalyzeForTopObject(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) {
      throw new NotImplementedException();
    }

    #endregion

    #region ISolnVariable
    /// <summary>
    /// Built on first read for element 0 and cached in varData; later reads return the same
    /// wrapper.
    /// </summary>
    public IVariableData VarData => this.varData ?? (this.varData = new VariableDataWrapper(this.modelKernel, this.VarIndex, 0));

    /// <summary>
    /// Read from the kernel entry on each access.
    /// </summary>
    public SolverVariableType VarTypeAttribute {
      get => this.modelKernel.Variables.A[this.VarIndex].VarTypeAttribute;
      set => throw new NotImplementedException();
    }

    public IFluidType CurrentFluidType {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public bool IsValidDimension => throw new NotImplementedException();

    public IVariableData this[int index] => throw new NotImplementedException();

    /// <summary>
    /// The display-name lookup may return a negative index for an unknown element, and
    /// GetArrayElement(int) then returns null.
    /// </summary>
    public IVariableData this[string elementName] => 
      GetArrayElement(VariableSvc.GetElementIndexBasedOnDisplayName(ref this.modelKernel.Variables.A[VarIndex], elementName));

    public void RealizeVariableArrayElements(IFluidType fluidTypeInstance) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Sets the status on each element of the entry's data array, with an empty message; a null
    /// data array means no iterations.
    /// </summary>
    public void SetSolvedStatusOnAllElements(SolvedStatusReason status) {
      var variable = this.modelKernel.Variables.A[this.VarIndex];
      for (int i = 0; i < (variable.GetVariableDataArray()?.Length ?? 0); i++) {
        variable.SetSolvedStatus(status, string.Empty, (SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation)this.GetSimulation(), i);
      }
    }

    public ISolnVariable SolverVariableByIndexName(string indexName) {
      throw new NotImplementedException();
    }

    public List<IVariableInstance> GetSelfAndAllConnections() {
      throw new NotImplementedException();
    }

    public IVariableInstance GetVariableWithValidIndex() {
      throw new NotImplementedException();
    }
    #endregion
    #region IVariableInstance
    #region IValueContainerInstance
    public VariableType ValidateAndGetVarType() {
      throw new NotImplementedException();
    }

    public void ClearSpecifiedOverriddenFlag(SimulationMode simulationMode) {
      throw new NotImplementedException();
    }

    public void MergeSpecificationForConnectedVariables() {
      throw new NotImplementedException();
    }

    public void MergeIsChangeRequiredForConnectedVariables() {
      throw new NotImplementedException();
    }

    public void Connect(IVariableInstance to) {
      throw new NotImplementedException();
    }

    public void Disconnect(IVariableInstance toVar, bool mergeDeclaration) {
      throw new NotImplementedException();
    }

    public IVariableState GetNewVariableState(bool reuseSolverName = false) {
      throw new NotImplementedException();
    }

    public T GetDescendent<T>(string path) where T : class, ISimObject {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Null or empty names give null without a lookup; an unknown name gives a negative index and
    /// so null as well.
    /// </summary>
    public IVariableData GetArrayElement(string componentName) {
      if (string.IsNullOrEmpty(componentName)) {
        return null;
      }
      return this.GetArrayElement(VariableSvc.GetElementIndexBasedOnDisplayName(ref this.modelKernel.Variables.A[VarIndex], componentName));
    }

    public void CopyValueFrom(IVariableInstance varInstance) {
      throw new NotImplementedException();
    }

    public string VarTypeStatusToolTip {
      get => string.Empty;
      set => throw new NotImplementedException();
    }

    public bool VarTypeError => throw new NotImplementedException();

    public void ValidateInputError() {
      throw new NotImplementedException();
    }

    public bool UsingValue {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public void UpdateSolverVariableNames() {
      throw new NotImplementedException();
    }

    public void UpdateMergedDeclaration() {
      throw new NotImplementedException();
    }

    public string TooltipValueOutOfRange => throw new NotImplementedException();

    /// <summary>
    /// Tooltip text comes straight from the kernel entry.
    /// </summary>
    public string ToolTip => this.modelKernel.Variables.A[this.VarIndex].ToolTip;

    public bool SkipTrackDefault {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public void SetInternalValue() {
      throw new NotImplementedException();
    }

    public void SetInternalDefaultValue() {
      throw new NotImplementedException();
    }

    public void ProcessNameChange(string oldName) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Always reports the constant text "Unknown".
    /// </summary>
    public string Precision {
      get => "Unknown";
      set => throw new NotImplementedException();
    }

    public void NotifyFavoriteStateChanged() {
      // Skipped silently when the kernel has no simulation.
      ISimulation simulation = this.modelKernel.GetSimulation();
      simulation?.SimulationDynamic.ActOnVariablesFavoriteStateChanged(this, this.IsFavorite);
    }

    public void MergeDefaultValueForConnectedVariables() {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The out-of-range badge service decides, keyed by the variable's current array index.
    /// </summary>
    public bool IsValueInRange() {
      return this.modelKernel.OutOfRangeBadgeSvc.IsVariableValueInRange(this.VarIndex);
    }

    public bool IsValidFlattenName(string expectedName) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Read from the kernel entry on each access.
    /// </summary>
    public bool IsTrackingDefault {
      get => this.modelKernel.Variables.A[this.VarIndex].IsTrackingDefault;
      set => throw new NotImplementedException();
    }

    public int SpecSet { get; }

    public void UpdateSpecSet(int specSetName) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Asks the simulation's spec-set manager, passing the object id, the mode, whether
    /// specification is overridden in that mode and whether the variable is scalar.
    /// </summary>
    public int GetSpecSetInMode(SimulationMode simulationMode) {
      return modelKernel.GetSimulation().GetSpecSetManager().GetSpecSetForVariable(
         this.ObjectId,
         simulationMode,
         this.modelKernel.Variables.A[this.VarIndex].IsSpecifiedOverriddenInMode(simulationMode),
         this.IsScalar);
    }

    public void SetSpecSetInMode(SimulationMode simulationMode, int specSet) {
      // The counterpart of GetSpecSetInMode: the mode's spec set takes the variable, or (-1) lets it go.
      var specSetManager = modelKernel.GetSimulation().GetSpecSetManager();
      if (specSet < 0) {
        specSetManager.RemoveVariableFromSet(this.ObjectId, simulationMode, this.IsScalar, -1);
      } else {
        specSetManager.AddSpecSetForID(this.ObjectId, specSet, simulationMode);
      }
    }

    public bool IsSpecifiedOverridden => throw new NotImplementedException();

    public bool IsMinMaxInvalid => false;

    public bool IsInvariantInternal => throw new NotImplementedException();

    public bool IsInvariant {
      get => this.modelKernel.Variables.A[this.VarIndex].IsInvariant;
      set {
        // Set where the getter reads it: the connected group's shared state, else the declaration.
        ref var variable = ref this.modelKernel.Variables.A[this.VarIndex];
        if (variable.State != null) {
          variable.State.IsInvariant = value;
        } else {
          variable.LmVariableType.IsInvariant = value;
        }
      }
    }

    /// <summary>
    /// True only when the kernel's container is a flowsheet; the VarType setter acts only in that
    /// case.
    /// </summary>
    public bool IsFlowSheetVariable() {
      return this.modelKernel.container is IFlowsheet;
    }

    public bool IsChangeRequired {
      get => this.modelKernel.Variables.A[this.VarIndex].IsChangeRequired;
      set => throw new NotImplementedException();
    }

    public string InvalidMinMaxTooltip {
      get => string.Empty;
      set => throw new NotImplementedException();
    }

    public bool HasAnyFluidTypeLinkVariable => throw new NotImplementedException();

    public bool Freeable {
      get => this.modelKernel.Variables.A[this.VarIndex].Freeable;
      set => throw new NotImplementedException();
    }

    public string FluidTypeLinkVariableMin => throw new NotImplementedException();

    public string FluidTypeLinkVariableMax => throw new NotImplementedException();

    public string FluidTypeLinkVariable => throw new NotImplementedException("Use .Declaration.FluidTypeLinkVariable");

    public string FluidTypeError => throw new NotImplementedException();

    public bool Fixable {
      get => this.modelKernel.Variables.A[this.VarIndex].Fixable;
      set => throw new NotImplementedException();
    }

    public string Dimension {
      get => this.modelKernel.Variables.A[this.VarIndex].LmVariableType.Dimension;
      set => throw new NotImplementedException();
    }

    public bool ContainsElement(string componentName) {
      throw new NotImplementedException();
    }

    public string CompListParameterName => throw new NotImplementedException();

    public void ClearPrimaryKeyCache() {
      throw new NotImplementedException();
    }

    public void AddErrorMessage(string message) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The setter changes element 0's default value and passes back that element's current
    /// tracking-default and set-by-user flags, so neither flag changes.
    /// </summary>
    public double DefaultValue {
      get => this.modelKernel.Variables.A[this.VarIndex].DefaultValue;
      set {
        ref var variable = ref this.modelKernel.Variables.A[this.VarIndex];
        variable.SetDefaultValue(0, value, variable.GetIsTrackingDefault(0), variable.GetIsSetByUser(0));
      }
    }

    public string DimensionError => throw new NotImplementedException();

    public double DefaultDouble {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public void ValidateInputOutOfRangeError() {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Replacing the declaration changes everything read from it: IsFavorite, the per-mode
    /// specification and lock, ConditionName and SequenceId.
    /// </summary>
    public IVariable Declaration {
      get => this.modelKernel.Variables.A[this.VarIndex].Declaration;
      set => this.modelKernel.Variables.A[this.VarIndex].Declaration = value;
    }

    public ISwitchableValue<string> UnitsOfMeasure => throw new NotImplementedException();

    /// <summary>
    /// The raw override bit stored on the entry; IsFavorite combines it with the declaration.
    /// </summary>
    public bool IsFavoriteOverridden {
      get => this.modelKernel.Variables.A[this.VarIndex].IsFavoriteOverridden;
      set =>  this.modelKernel.Variables.A[this.VarIndex].IsFavoriteOverridden = value;
    }

    /// <summary>
    /// The override bit stores only the difference from the declaration. With a favorite
    /// declaration, setting false stores true, and the getter gives true XOR true, i.e. false. A
    /// missing declaration counts as not favorite, so the bit then equals the value.
    /// </summary>
    public bool IsFavorite {
      get => (this.Declaration?.IsFavorite ?? false) ^ this.IsFavoriteOverridden;
      set => this.IsFavoriteOverridden = value ^ (this.Declaration?.IsFavorite ?? false);
    }

    /// <summary>
    /// Read from the kernel entry on each access.
    /// </summary>
    public int ArraySize {
      get => this.modelKernel.Variables.A[this.VarIndex].ArraySize;
    }

    /// <summary>
    /// One new VariableDataWrapper per element of the entry's data array; a null array gives an
    /// empty list.
    /// </summary>
    public List<IVariableData> VariableDataList =>
      Enumerable.Range(0, this.modelKernel.Variables.A[this.VarIndex].GetVariableDataArray()?.Length ?? 0).Select(this.GetArrayElement).ToList();

    public bool IsSetByUser {
      get => this.modelKernel.Variables.A[this.VarIndex].IsSetByUser;
      set => this.modelKernel.Variables.A[this.VarIndex].IsSetByUser = value;
    }

    public IVariableState VariableState { 
        get => throw new NotImplementedException();
        set => throw new NotImplementedException();
    }
    #endregion
    /// <summary>
    /// Calls made through IValueContainerInstance land here and read the entry's IsScalar flag.
    /// </summary>
    bool IValueContainerInstance.GetIsScalar() {
      return this.modelKernel.Variables.A[this.VarIndex].IsScalar;
    }

    public string InternalUnit {
      get => this.modelKernel.Variables.A[this.VarIndex].InternalUnit;
    }

    /// <summary>
    /// Decided by the input-required badge service for this variable's index.
    /// </summary>
    public bool HasInputError() {
      return this.modelKernel.InputRequiredBadgeSvc.HasInputRequiredError(this.VarIndex);
    }

    public string DefaultUnit {
      get => this.modelKernel.Variables.A[this.VarIndex].DefaultUnit;
      set => this.modelKernel.Variables.A[this.VarIndex].DefaultUnit = value;
    }

    public string DisplayUnits {
      get => this.modelKernel.Variables.A[this.VarIndex].DisplayUnits;
      set => this.modelKernel.Variables.A[this.VarIndex].DisplayUnits = value;
    }

    public string Name {
      get => this.modelKernel.Variables.A[this.VarIndex].Name;
      set => this.modelKernel.Variables.A[this.VarIndex].Name = value;
    }

    public string GetName() {
      throw new NotImplementedException();
    }

    public string FlattenNameCache {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public bool IsTopObjectLibraryNameSpace => throw new NotImplementedException();

    /// <summary>
    /// Taken from the declaration; null when the entry has none.
    /// </summary>
    public string ConditionName {
      get => this.modelKernel.Variables.A[this.VarIndex].Declaration?.ConditionName;
      set => throw new NotImplementedException();
    }

    public long GetNextObjectCount() {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Read from the declaration, 0 when there is none; assignments are discarded.
    /// </summary>
    public int SequenceId {
      get => this.modelKernel.Variables.A[this.VarIndex].Declaration?.SequenceId ?? 0;
      set {/*NOOP*/}
    }

    /// <summary>
    /// The owner is the kernel itself, which OriginalFullName builds on.
    /// </summary>
    public ISimObject Owner => this.modelKernel;

    public long OwnerObjectKey => throw new NotImplementedException();

    public int Revision {
      get => this.modelKernel.Variables.A[this.VarIndex].Revision;
      set => throw new NotImplementedException();
    }

    /// <summary>
    /// False when there is no kernel or when the resolved index is not below the kernel's
    /// VariableCount.
    /// </summary>
    private bool IsValid => 
      this.modelKernel != null &&
      this.modelKernel.VariableCount > this.VarIndex;

    /// <summary>
    /// Gives -1 instead of an id whenever IsValid is false.
    /// </summary>
    public long ObjectId => this.IsValid ?
      this.modelKernel.Variables.A[this.VarIndex].ObjectId : -1;

    public long UniqueId => throw new NotImplementedException();

    public string ObjectName => throw new NotImplementedException();

    public bool HasConnectedVariables => this.modelKernel.Variables.A[this.VarIndex].HasConnectedVariables;

    public bool IsArrayVariableWithNoElements => this.modelKernel.Variables.A[this.VarIndex].IsArrayVariableWithNoElements;

    public long ObjectKey => throw new NotImplementedException();

    public PrimaryKey PrimaryKey => throw new NotImplementedException();

    public ISimObject TopObject => throw new NotImplementedException();

    void ISimObject.AddDirtyChild(WorkInProgress work) {
      throw new NotImplementedException();
    }


    /// <summary>
    /// Calls made through ISimObject reach the public Accept.
    /// </summary>
    void ISimObject.Accept(ISimObjectBaseVisitor visitor) => this.Accept(visitor);
    #endregion

    public string OriginalSubmodelLastName {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    /// <summary>
    /// Joins the owner's original full name and this variable's name with a dot, e.g. an owner
    /// named "P1" and a variable "T" give "P1.T".
    /// </summary>
    public string OriginalFullName => string.Join(".", this.Owner.OriginalFullName, this.Name);

    #region ISimulationObject interface

    /// <summary>
    /// Writes the value only when isSetByUser or doNotReset is true; otherwise value is not used
    /// and the variable is reset to its default. Either way the post-update step then runs.
    /// </summary>
    public void UpdateValue(double value, bool isSetByUser,
      SimulationMode simulationMode, string arrayIndexName = null, bool doNotReset = false) {
      
      ref var variable = ref this.modelKernel.Variables.A[this.VarIndex];
      if (isSetByUser || doNotReset) {
        variable.UpdateValue(value, isSetByUser, simulationMode,
          arrayIndexName);
      } else {
        // The reset passes true and the caller's isSetByUser, which is false on this branch.
        VariableSvc.ResetDefaultValue(ref variable, this.modelKernel, arrayIndexName, true, isSetByUser);
      }
      // Handlers, global sync and the revision bump run after both the write and the reset path.
      this.ProcessVariablePostUpdate(simulationMode, arrayIndexName, ref variable);
    }

    public void ResetValueToDefault(SimulationMode simulationMode, string arrayIndexName = null) {
      ref var variable = ref this.modelKernel.Variables.A[this.VarIndex];
      VariableSvc.ResetDefaultValue(ref variable, this.modelKernel, arrayIndexName);
      this.ProcessVariablePostUpdate(simulationMode, arrayIndexName, ref variable);
    }

    /// <summary>
    /// Finds the element index from the display name, or 0 when no name is given. A name the
    /// variable does not have (-1) skips the handlers and the global sync, but Revision is still
    /// incremented.
    /// </summary>
    private void ProcessVariablePostUpdate(SimulationMode simulationMode, string arrayIndexName, ref Variable variable) {
      var varIndex = !string.IsNullOrEmpty(arrayIndexName) ?
        variable.GetArrayIndexBasedOnDisplayIndexName(arrayIndexName) : 0; 
      if (varIndex != -1) {
        ISimulation simulation = this.modelKernel.GetSimulation();
        // Each registered handler gets the simulation, kernel, a ref to the entry, the variable
        // index, the element name and index, and the mode.
        foreach (var handler in VariableSvc.Handlers) {
          handler.OnVariableValueChanged(simulation, this.modelKernel, ref variable,
            this.VarIndex, arrayIndexName, varIndex, simulationMode);
        }

        ((ISimulationInternal)simulation).GlobalsContainer.SyncGlobalVariablesFrom(variable.ObjectId);
      }

      // Incremented on every path, including an unknown element name.
      variable.Revision++;
    }

    public void UpdateValue(double value, bool isSetByUser,  string arrayIndexName = null) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The entry records the flag and returns the element index used; each handler is then notified
    /// and Revision incremented.
    /// </summary>
    public void UpdateIsSpecifiedInMode(SimulationMode simulationMode,
      bool isSpecifiedInMode, string arrayIndexName, ISimulationInternal sim) {
      ref var variable = ref this.VariableRef;
      ISimulation sim1 = this.modelKernel.GetSimulation();
      int varIndex = variable.UpdateIsSpecifiedInMode(simulationMode, isSpecifiedInMode, arrayIndexName,
        sim1);
      // Handlers receive the simulation's current mode, not the simulationMode passed in.
      foreach (var handler in VariableSvc.Handlers) {
        handler.OnVariableSpecChanged(sim1, this.modelKernel, ref variable,
          this.VarIndex, arrayIndexName, varIndex, ((ISimulationInternal)sim1).CurrentSimulationMode);
      }

      variable.Revision++;
    }

    public void UpdateIsSpecifiedByUser(bool isFixed) {
      throw new NotImplementedException();
    }

    public void UpdateIsSpecifiedByUserInMode(SimulationMode simulationMode, bool value, string arrayIndexName) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// The literal text "Track_Default" switches MinUseTheValue off and leaves MinValue and the
    /// handlers untouched. Any other text is parsed with the invariant culture, so "0.5" reads the
    /// same under every locale; text that is not a number throws from double.Parse before Revision
    /// changes.
    /// </summary>
    public void UpdateMinValue(string minValue) {
      ref var variable = ref this.modelKernel.Variables.A[this.VarIndex];
      if (minValue == "Track_Default") {
        variable.MinUseTheValue = false;
      } else {
        variable.MinValue = double.Parse(minValue, System.Globalization.CultureInfo.InvariantCulture);
        // Handlers hear of the change with the MinMax scope.
        this.NotifyVariableHandlersOnMinMaxValueChange(ref variable);
      }
      // Reached on both branches unless parsing threw.
      variable.Revision++;
    }
    
    /// <summary>
    /// Mirrors UpdateMinValue for the upper bound, with the same "Track_Default" literal and
    /// invariant parsing.
    /// </summary>
    public void UpdateMaxValue(string maxValue) {
      ref var variable = ref this.modelKernel.Variables.A[this.VarIndex];
      if (maxValue == "Track_Default") {
        variable.MaxUseTheValue = false;
      } else {
        variable.MaxValue = double.Parse(maxValue, System.Globalization.CultureInfo.InvariantCulture);
        this.NotifyVariableHandlersOnMinMaxValueChange(ref variable);
      }
      variable.Revision++;
    }

    /// <summary>
    /// A user choice stores the given units; otherwise the entry applies its default display units
    /// from the simulation and displayUnits is not used. IsUomSetByUser then records which of the
    /// two happened.
    /// </summary>
    public void UpdateDisplayUnits(string displayUnits, bool isSetByUser, ISimulationInternal simulation) {
      ref var variable = ref this.modelKernel.Variables.A[this.VarIndex];
      if (isSetByUser) {
        variable.DisplayUnits = displayUnits;
      } else {
        variable.ApplyDefaultDisplayUnits(simulation);
      }
      
      variable.IsUomSetByUser = isSetByUser;
      variable.Revision++;
    }

    /// <summary>
    /// Used from update engine to update properties
    /// </summary>
    /// <param name="boolProperties">properties and values</param>
    public void UpdateIsFavorite(Dictionary<string, bool> boolProperties) {
      // Acts only when the dictionary has the "IsFavorite" key; GetIsFavorite builds a dictionary
      // of the same shape. The flag is set before the notification so the simulation sees the new
      // value.
      if (boolProperties.TryGetValue("IsFavorite", out bool value)) {
        this.IsFavorite = value;
        this.NotifyFavoriteStateChanged();
        this.modelKernel.Variables.A[this.VarIndex].Revision++;
      }
    }

    /// <summary>
    /// Read from the kernel entry on each access.
    /// </summary>
    public double Value {
      get => this.modelKernel.Variables.A[this.VarIndex].Value; 
      set => throw new NotImplementedException();
    }

    /// <summary>
    /// VariableSvc reads the element at index, element 0 by default.
    /// </summary>
    public double GetValue(int index = 0) {
      return VariableSvc.GetValue(this.modelKernel.Variables.A[this.VarIndex], index);
    }

    public double MinValue {
      get => this.modelKernel.Variables.A[this.VarIndex].MinValue;
      set => this.modelKernel.Variables.A[this.VarIndex].MinValue = value;
    }

    public double MaxValue {
      get => this.modelKernel.Variables.A[this.VarIndex].MaxValue;
      set => this.modelKernel.Variables.A[this.VarIndex].MaxValue = value;
    }

    public bool IsFixed => throw new NotImplementedException();

    public bool IsUomSetByUser {
      get => this.modelKernel.Variables.A[this.VarIndex].IsUomSetByUser;
      set => this.modelKernel.Variables.A[this.VarIndex].IsUomSetByUser = value;
    }

    /// <summary>
    /// Gets or sets the variable type.
    /// </summary>
    /// <value>The variable type.</value>
    public string VarType {
      // The setter acts only for flowsheet variables; elsewhere an assignment is silently ignored.
      // VariableSvc.UpdateVarType receives the entry by ref and the kernel's owner cast to
      // Simulation.
      get => this.modelKernel.Variables.A[this.VarIndex].VarType;
      set { 
        if (this.IsFlowSheetVariable()) {
          VariableSvc.UpdateVarType(ref this.modelKernel.Variables.A[this.VarIndex], value,
            this.modelKernel, (Simulation)this.modelKernel.Owner);
        }
      }
    }

    /// <summary>
    /// Both directions use the simulation's current mode; the setter goes through
    /// UpdateIsSpecifiedInMode with no element name.
    /// </summary>
    public bool IsSpecified {
      get => this.IsSpecifiedInMode(this.GetSimulation().CurrentSimulationMode);
      set => this.UpdateIsSpecifiedInMode(this.GetSimulation().CurrentSimulationMode, value);
    }

    public bool IsFixedIndeterministic {
      get => throw new NotImplementedException("Use GetIsFixedIndeterministic method"); 
    }

    /// <summary>
    /// Reads through VariableRef for the given mode.
    /// </summary>
    public bool GetIsFixedIndeterministic(SimulationMode simulationMode) {
      return this.VariableRef.GetIsFixedIndeterministic(simulationMode);
    }

    public bool IsValueInDefault() {
      return this.modelKernel.Variables.A[this.VarIndex].IsValueInDefault();
    }

    public bool MinUseTheValue => this.modelKernel.Variables.A[this.VarIndex].MinUseTheValue;

    public double MinDefault => this.modelKernel.Variables.A[this.VarIndex].MinDefault;

    public double MaxDefault => this.modelKernel.Variables.A[this.VarIndex].MaxDefault;

    public bool MaxUseTheValue => this.modelKernel.Variables.A[this.VarIndex].MaxUseTheValue;

    public bool TryGetArrayElementIsSpecifiedInMode(SimulationMode simulationMode, string elementName, ref bool isSpecified) {
      return this.modelKernel.Variables.A[this.VarIndex].TryGetArrayElementIsSpecifiedInMode(simulationMode, elementName, ref isSpecified);
    }

    /// <summary>
    /// Per-mode specification flag of the whole entry, the value the Specified/Calculated tests
    /// compare against.
    /// </summary>
    public bool IsSpecifiedInMode(SimulationMode simulationMode) {
      return this.modelKernel.Variables.A[this.VarIndex].IsSpecifiedInMode(simulationMode);
    }

    public SolvedStatusReason SolvedStatus {
      get => this.modelKernel.Variables.A[this.VarIndex].SolvedStatus;
      set => throw new NotImplementedException();
    }

    /// <summary>
    /// Like GetIsSpecificationWrong, but an unknown element name gives Stale rather than false.
    /// </summary>
    public SolvedStatusReason GetSolvedStatus(string arrayElementName) {
      SolvedStatusReason solvedStatus = SolvedStatusReason.Stale;
      if (!string.IsNullOrEmpty(arrayElementName)) {
        int varIdx = this.VarIndex;
        int elementIndex = VariableSvc.GetElementIndexBasedOnDisplayName(ref this.modelKernel.Variables.A[varIdx], arrayElementName);
        if (elementIndex >= 0) { 
          solvedStatus = this.modelKernel.Variables.A[varIdx].GetArrayElement(elementIndex).SolvedStatus;
        } else {
          LogUtilities.LogDebug("Variable element {0}[{1}]  missing in the variable array", this.Name, arrayElementName);
        }
      } else {
        solvedStatus = this.SolvedStatus;
      }

      return solvedStatus;
    }

    /// <summary>
    /// Returns null when the element name is unknown or the variable has no elements; otherwise a
    /// list, possibly empty. Badge entries come first, then at most one entry from the solved
    /// status.
    /// </summary>
    public IReadOnlyList<ErrorInfo<ModelErrorType>> GetVariableErrors(string arrayElementName) {
      int elementIdx = 0;
      bool isElementName = false;

      int varIdx = this.VarIndex;
      if (!string.IsNullOrEmpty(arrayElementName)) {
        elementIdx = VariableSvc.GetElementIndexBasedOnDisplayName(ref this.modelKernel.Variables.A[varIdx], arrayElementName);
        isElementName = true;
      }

      // Only a named lookup can give -1; with no name elementIdx stays 0.
      if (elementIdx == -1) {
        return null;
      }

      List<ErrorInfo<ModelErrorType>> errorInfoCollection = new List<ErrorInfo<ModelErrorType>>();
      string errorMessage = string.Empty;
      SolvedStatusReason solvedStatus = SolvedStatusReason.Stale;

      if (this.modelKernel.Variables.A[varIdx].ContainsElement()) {
        // A whole-variable request on an array of more than one element summarizes all elements; a
        // named element or a single-element variable reads element elementIdx directly.
        if (!isElementName &&
            this.modelKernel.Variables.A[varIdx].ArraySize > 1) {
          SolvedStatusReason tmpSolvedStatus = SolvedStatusReason.Solved;
          string tmpErrorMessage = string.Empty;
          
          for (int index = 0; index < this.modelKernel.Variables.A[varIdx].ArraySize; index++) {
            VariableData element = this.modelKernel.Variables.A[varIdx].GetArrayElement(index);
            // Starting from Solved, the element with the highest status value wins; the comparison
            // is strict, so on a tie the earliest element keeps its message.
            if (element.SolvedStatus > tmpSolvedStatus) {
              // A winning status above Stale takes the shared "not solved" resource text;
              // otherwise that element's own message is kept.
              tmpErrorMessage = element.SolvedStatus > SolvedStatusReason.Stale ?
                Resources.StringResources.VariableNotSolvedErrorMessage : element.ErrorMessage;
              tmpSolvedStatus = element.SolvedStatus;
            }
          }

          solvedStatus = tmpSolvedStatus;
          errorMessage = tmpErrorMessage;
        } else {
          VariableData element = this.modelKernel.Variables.A[varIdx].GetArrayElement(elementIdx);
          errorMessage = element.ErrorMessage;
          solvedStatus = element.SolvedStatus;
        }
      } else {
        LogUtilities.LogDebug("Variable {0} doesn't have any elements. Unable to get the error for element {1}", this.Name, arrayElementName);
        return null;
      }

      // A named element is checked with the element-level badge queries; otherwise the
      // variable-level ones are used. Both badge kinds carry the same input-warning tooltip text.
      if (isElementName) {
        if (this.modelKernel.InputRequiredBadgeSvc.IsVariableElementInError(varIdx, elementIdx)) {
          errorInfoCollection.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.InputError, Resources.StringResources.TooltipInputWarning, string.Empty));
        }
        
        if (this.modelKernel.OutOfRangeBadgeSvc.IsVariableElementInError(varIdx, elementIdx)) {
          errorInfoCollection.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.OutOfRangeError, Resources.StringResources.TooltipInputWarning, string.Empty));
        }
      } else {
        if (this.modelKernel.InputRequiredBadgeSvc.HasInputRequiredError(varIdx))  {
          errorInfoCollection.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.InputError, Resources.StringResources.TooltipInputWarning, string.Empty));
        }
        if (!this.modelKernel.OutOfRangeBadgeSvc.IsVariableValueInRange(varIdx)) {
          errorInfoCollection.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.OutOfRangeError, Resources.StringResources.TooltipInputWarning, string.Empty));
        }
      }

      // SolverInformation, NotSolved and Failed give a NotSolved record with the message found
      // above; Undefined gives a NotSolved record with an empty message; Stale gives a Stale
      // record; Solved adds nothing.
      if (solvedStatus == SolvedStatusReason.SolverInformation ||
          solvedStatus == SolvedStatusReason.NotSolved ||
          solvedStatus == SolvedStatusReason.Failed) {
        errorInfoCollection.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.NotSolved, errorMessage,
          Resources.StringResources.TooltipNotSolved));
      }

      if (solvedStatus == SolvedStatusReason.Undefined) {
        errorInfoCollection.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.NotSolved, "",
          Resources.StringResources.TooltipVariableNotSolved));
      }
      
      if (solvedStatus == SolvedStatusReason.Stale) {
        errorInfoCollection.Add(new ErrorInfo<ModelErrorType>(ModelErrorType.Stale, string.Empty,
          Resources.StringResources.TooltipStale));
      }
      
      return errorInfoCollection;
    }

    public IReadOnlyList<bool> IsSpecifiedOverriddenDirectly { get => throw new NotImplementedException(); }

    public void SetIsSpecifiedOverriddenDirectly(int index, bool value) {
      // The index is the mode's value: 0 Process, 1 FluidFlow and 2 Dynamics; any other value falls
      // back to Process.
      SimulationMode simulationMode = SimulationMode.Process;
      if (index == 1) {
        simulationMode = SimulationMode.FluidFlow;
      } else if (index == 2) {
        simulationMode = SimulationMode.Dynamics;
      }
      
      this.modelKernel.Variables.A[this.VarIndex].SetIsSpecifiedOvDir(-1,  simulationMode, value);
    }

    /// <summary>
    /// Mirror of UpdateIsFavorite: a one-key dictionary holding the current favorite state.
    /// </summary>
    public Dictionary<string, bool> GetIsFavorite() {
      return new Dictionary<string, bool>{{ "IsFavorite", this.IsFavorite }};
    }

    public bool HasFluidTypeLinkMinInConnectedGroup =>
        this.modelKernel.Variables.A[this.VarIndex].HasFluidTypeLinkMinInConnectedGroup;

    public bool HasFluidTypeLinkMaxInConnectedGroup =>
      this.modelKernel.Variables.A[this.VarIndex].HasFluidTypeLinkMaxInConnectedGroup;

    public ISolnVariable SolverVariable => throw new NotImplementedException();

    public void UpdateIsTrackingGlobalOverridden() {
      throw new NotImplementedException();
    }
    #endregion

    string ISimObject.OriginalSubmodelFullName => throw new NotImplementedException();

    bool ISimObject.TryGetChildBySubmodelName(string childName, out ISimObject child) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Read from the kernel entry on each access.
    /// </summary>
    public SimObject.ItemTypes ItemType => this.modelKernel.Variables.A[this.VarIndex].ItemType;


    long[] ISimObject.FindOwners() {
      throw new NotImplementedException();
    }

    public IErrorReport ErrorReport {
      get => throw new NotImplementedException();
    }

    /// <summary>
    /// Kernel variables always report the SimModel namespace.
    /// </summary>
    public NamespaceKey.KeyNamespace KeyNamespace => NamespaceKey.KeyNamespace.SimModel;

    public bool IsLibraryNameSpace => false;

    void ISimObject.ProcessRename(ISimObject originator) {
      throw new NotImplementedException();
    }

    bool ISimObject.TryGetChildrenByName(string childName, out List<ISimObject> children) {
      throw new NotImplementedException();
    }

    bool ISimObject.TryGetChildByName(string childName, out ISimObject child) {
      throw new NotImplementedException();
    }

    ISimObject ISimObject.GetChildByName(string childName) {
      throw new NotImplementedException();
    }

    public KeyDictionary PrimaryKeyDictionary => throw new NotImplementedException();

    void ISimObject.SetNeedsSolveAnalyze(bool solveRequired, bool analyzeRequired, bool validateFlowsheetEquationsRequired) {
      throw new NotImplementedException();
    }

    bool ISimObject.StopIntegrating() {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Returns a new wrapper on each call, not the cached VarData; a negative index, as produced by
    /// a failed name lookup, gives null.
    /// </summary>
    public IVariableData GetArrayElement(int index) {
      return index >= 0 ? new VariableDataWrapper(this.modelKernel, this.VarIndex, index) : null;
    }

    ISimObject ISimObject.CopyItem(ISimObject parent, string newName) {
      throw new NotImplementedException();
    }

    void ISimObject.ClearReference() {
      throw new NotImplementedException();
    }

    public void PreDelete() {
      throw new NotImplementedException();
    }

    public object GetValue(string arrayIndex) {
      // As a parameter reads: the named element of an array, else the value.
      return this.IsScalar ? this.Value : this.GetArrayElementValue(arrayIndex);
    }

    public void UpdateBadgeColor() {
      throw new NotImplementedException();
    }


    void ISimObject.PreDelete() {
      throw new NotImplementedException();
    }

    public bool AllowDuplicates => throw new NotImplementedException();

    bool ISimObject.SourceRevisionOutOfDate(ISimObject simObject) {
      throw new NotImplementedException();
    }

    public bool HasTemplateError => throw new NotImplementedException();

    public string ErrorHistory => throw new NotImplementedException();

    public void UpdateSpecificationForReplacingVariable(IVariableInstance replacedVar) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// NaN when the element name is empty or unknown.
    /// </summary>
    public double GetArrayElementValue(string componentName) {
      IVariableData arrayElement = this.GetArrayElement(componentName);
      return arrayElement?.Value ?? double.NaN;
    }

    /// <summary>
    /// Reads straight from the entry's element at index, without building a VariableDataWrapper.
    /// </summary>
    public double GetArrayElementValue(int index) {
      return this.modelKernel.Variables.A[this.VarIndex].GetArrayElement(index).GetValue();
    }

    /// <summary>
    /// The kernel must find a variable by this wrapper's Name; after that, an empty element name is
    /// enough, otherwise the element must resolve.
    /// </summary>
    public bool IsVariableAvailable(string elementName) {
      if (this.modelKernel.FindVariables(this.Name, null) == null)
        return false;

      if (string.IsNullOrEmpty(elementName)) {
        return true;
      }

      return IsElementAvailable(elementName);
    }

    /// <summary>
    /// Does nothing when the kernel has no simulation; otherwise asks it to update the solution for
    /// a change to "Value" on the given element.
    /// </summary>
    public void ChangeVariable(string elementName) {
      this.modelKernel.GetSimulation()?.UpdateSimulationSolutionForChangeVariable(this, "Value", elementName);
    }

    /// <summary>
    /// True when GetArrayElement resolves the name, i.e. the name is non-empty and the lookup gives
    /// a non-negative index.
    /// </summary>
    public bool IsElementAvailable(string elementName) {
      return this.GetArrayElement(elementName) != null;
    }
    public bool StopIntegratingTopObject() {
      throw new NotImplementedException();
    }

    public void ChildInputErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    public void ChildParserErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    public void ChildInputOutOfRangeErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    public void ChildCorrOutOfRangeErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    public void ChildSpecificationErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    public void ChildStaleErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    public void ChildSolverErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    public void UpdateSolvedStatus() {
      throw new NotImplementedException();
    }

    bool ISimObject.RemoveReference(string referenceName) {
      throw new NotImplementedException();
    }

    void ISimObject.AddDirtySimObject(ISimObject item, WorkInProgress work) {
      throw new NotImplementedException();
    }

    void ISimObject.CheckVersionNumbers(int version) {
      throw new NotImplementedException();
    }

    public NameKey SourceNameKey {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    /// <summary>
    /// The setter writes onto the entry's LmVariableType rather than onto the entry itself.
    /// </summary>
    public string Description {
      get => this.modelKernel.Variables.A[this.VarIndex].Description; 
      set => this.modelKernel.Variables.A[this.VarIndex].LmVariableType.Description = value;
    }

    public long SourceObjectId {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public int SourceRevision {
      get => throw new NotImplementedException();
      set => throw new NotImplementedException();
    }

    public string ItemTypeString => this.modelKernel.Variables.A[this.VarIndex].ItemTypeString;

    public bool IsReplaceable => throw new NotImplementedException();

    ISimObject ISimObject.GetChildByHandle(long handle) {
      throw new NotImplementedException();
    }

    bool ISimObject.IsAncestorOf(ISimObject value) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// A Submodel owner is replaced by the first element of its Arr before the entry builds the
    /// name; other owners, including null, are passed on unchanged.
    /// </summary>
    public string GetName(ISimObject optionalOwner) {
      if (optionalOwner is Submodel subOwner) {
        optionalOwner = subOwner.Arr.Element[0];
      }
      return this.modelKernel.Variables.A[this.VarIndex].GetName(optionalOwner);
    }

    IGlobalsContainer ITrackable.GetGlobalContainer() {
      throw new NotImplementedException();
    }

    public bool IsGlobal {
      get => this.modelKernel.Variables.A[this.VarIndex].IsGlobal;
    }

    /// <summary>
    /// Reading returns IsGlobal; tracking is switched through IsTrackingGlobalOff instead.
    /// </summary>
    public bool IsTrackingGlobal {
      get => this.IsGlobal;
      set => throw new NotImplementedException("use IsTrackingGlobalOff in Perf ");
    }

    /// <summary>
    /// Read and written on the kernel entry.
    /// </summary>
    public bool IsTrackingGlobalOff {
      get => this.modelKernel.Variables.A[this.VarIndex].IsTrackingGlobalOff;
      set => this.modelKernel.Variables.A[this.VarIndex].IsTrackingGlobalOff = value;
    }

    public bool IsScalar => this.modelKernel.Variables.A[this.VarIndex].IsScalar;

    public bool IsCompositional => this.modelKernel.Variables.A[this.VarIndex].IsCompositional;

    public bool Specified => throw new NotImplementedException();

    /// <summary>
    /// Sends a MinMax type change to each handler; used only when a numeric min or max is written.
    /// </summary>
    private void NotifyVariableHandlersOnMinMaxValueChange(ref Variable variable) {
      ISimulation simulation = this.modelKernel.GetSimulation();
      foreach (var handler in VariableSvc.Handlers) {
        handler.OnVariableTypeChanged(simulation, this.modelKernel, ref variable, TypeChangeScope.MinMax);
      }
    }

    bool ITrackable.CheckDimensionsForVectors(ITrackable vector) {
      throw new NotImplementedException();
    }

    object ITrackable.GetValue(string arrayIndex) {
      throw new NotImplementedException();
    }

    bool ITrackable.TryGetArrayElementValue(string componentName, out object value) {
      throw new NotImplementedException();
    }

    void ITrackable.UpdateValueLocally(ITrackable trackable, bool isSetByUser, string arrayIndexName) {
      throw new NotImplementedException();
    }

    void ITrackable.UpdateValueLocally(ITrackable trackable, bool isSetByUser) {
      throw new NotImplementedException();
    }

    void ITrackable.CopyValue(ITrackable target) {
      throw new NotImplementedException();
    }
    void ITrackable.UpdateBadgeColor() {
      throw new NotImplementedException();
    }

    void ITrackable.UpdateIsTrackingGlobalOverridden() {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Grouping data, read from the kernel entry on each access.
    /// </summary>
    public string Group {
      get => this.modelKernel.Variables.A[this.VarIndex].Group; 
      set => throw new NotImplementedException();
    }

    public int ModelGroupSequenceId => this.modelKernel.Variables.A[this.VarIndex].ModelGroupSequenceId;

    public string ModelGroupDescription => this.modelKernel.Variables.A[this.VarIndex].ModelGroupDescription;

    public bool GroupIsExpandedByDefault => this.modelKernel.Variables.A[this.VarIndex].GroupIsExpandedByDefault;

    public string DebugName => throw new NotImplementedException();

    /// <summary>
    /// VariableSvc derives the vector type from the entry, passed by ref.
    /// </summary>
    public ArraySupportVectorType VariableVectorType => VariableSvc.GetVariableVectorType(ref this.modelKernel.Variables.A[this.VarIndex]);

    /// <summary>
    /// Always null.
    /// </summary>
    public IErrorState ErrorState => null;

    public IErrorReport ErrorStateOwner => throw new NotImplementedException();

    public List<IVariableData> GetVariableDataCollection => throw new NotImplementedException();

    public IConnectedVariablesGraph ConnectedVariableInstancesGraph => throw new NotImplementedException();

    void IErrorReport.ChildInputErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    void IErrorReport.ChildParserErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    void IErrorReport.ChildInputOutOfRangeErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    void IErrorReport.ChildCorrOutOfRangeErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    void IErrorReport.ChildSpecificationErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    void IErrorReport.ChildStaleErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    void IErrorReport.ChildSolverErrorChanged(bool hasError) {
      throw new NotImplementedException();
    }

    /// <summary>
    /// Returns the kernel's simulation, which the specification tests and the update methods use.
    /// </summary>
    public ISimulationInternal GetSimulation() {
      return this.modelKernel.GetSimulation();
    }

    public bool GetElementIsSetByUser(string componentName) {
      throw new NotImplementedException();
    }

      /// <summary>
      /// Same as the mode overload, for the simulation's current mode.
      /// </summary>
      public bool GetSpecificationFromTypeInCurrentMode() {
        return this.GetSpecificationFromTypeInCurrentMode(((ISimulationInternal)this.modelKernel.GetSimulation()).CurrentSimulationMode);
      }

      /// <summary>A kernel variable is one-dimensional: the first index picks the element, a second index other than 0 reads NaN.</summary>
      public double GetValue(int index1, int index2) {
        return index2 == 0 ? this.GetValue(index1) : double.NaN;
      }

      /// <summary>
      /// element starts as NaN, so the boxed value is NaN unless the lookup writes a value; the
      /// return value says whether the element was found.
      /// </summary>
      public bool TryGetArrayElementValue(string componentName, out object value) {
        double element = double.NaN;
        bool found = this.TryGetArrayElementValue(componentName, ref element);
        value = element;
        return found;
      }

      public void UpdateIsSpecifiedByUserInMode(SimulationMode simulationMode, bool value) {
        this.UpdateIsSpecifiedByUserInMode(simulationMode, value, null);
      }

      /// <summary>
      /// Forwards with no element name and no simulation argument.
      /// </summary>
      public void UpdateIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecifiedInMode) {
        this.UpdateIsSpecifiedInMode(simulationMode, isSpecifiedInMode, null, null);
      }

      /// <summary>
      /// Same as the mode overload, for the simulation's current mode.
      /// </summary>
      public VariableSpecificationLockOptions GetSpecificationLockInCurrentMode() {
        return this.GetSpecificationLockInCurrentMode(((ISimulationInternal)this.modelKernel.GetSimulation()).CurrentSimulationMode);
      }
  }
}
