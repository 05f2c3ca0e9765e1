/*
 * Exposes one element of a variable array held in the model kernel through the simulation's
 * variable-data interfaces, without keeping its own copy of the data. The implemented members
 * locate the variable again through the cached index and object id, then read or write the
 * VariableData element at Index in place. UpdateValue, SolverSetValue and the IsSetByUser and
 * IsTrackingDefault setters therefore change the kernel's storage directly, and UpdateValue then
 * notifies the registered value-change handlers. The Test methods compare this element's value
 * with constants, or with another variable found by name through the flowsheet, for condition
 * expressions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ixvoto.Math;
using Ixvoto.Utilities;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Interfaces;


namespace NewCode
{
    public class VariableDataWrapper : IVariableData, ISimObjectInConditionExpressions, ISolnVariableData, ISpecSet,
        ISolnVariableSlim
    {
        /// <summary>
        /// Owner of the variable array that every member reads from and writes to; the wrapper
        /// itself stores only indices and the id.
        /// </summary>
        private readonly ModelKernel modelKernel;
        /// <summary>
        /// Last known position of the variable in the kernel's variable array; VarIndex refreshes
        /// it before use.
        /// </summary>
        private int varIndexCache;
        /// <summary>
        /// Object id of the wrapped variable, captured once in the constructor so the variable can
        /// be found again if its array position changes.
        /// </summary>
        private readonly long objectId;

        public VariableDataWrapper(ModelKernel modelKernel, int varIndex, int varDataIndex)
        {
            this.modelKernel = modelKernel;
            varIndexCache = varIndex;
            Index = varDataIndex;
            // The id is read from the array slot at construction time, so varIndex must point at
            // the intended variable when the wrapper is created.
            objectId = this.modelKernel.Variables.A[varIndex].ObjectId;
        }

        private int VarIndex
        {
            get
            {
                // Passes the cached index and the stored id to VariableSvc and keeps whatever
                // index comes back, so later calls start from the refreshed position.
                varIndexCache = VariableSvc.CheckIdAndGetVarIndex(modelKernel, varIndexCache, objectId);
                return varIndexCache;
            }
        }

        /// <summary>
        /// Element position inside the variable's array of VariableData; it is public and settable,
        /// so the same wrapper can be pointed at another element.
        /// </summary>
        public int Index { get; set; }

        /// <summary>
        /// Reads the flag through GetArrayElement on every call, so it reflects the element's
        /// current Fixable or Freeable state rather than a snapshot.
        /// </summary>
        public bool IsSpecificationWrong => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).IsSpecificationWrong;

        public bool Fixable => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).Fixable;

        public bool Freeable => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).Freeable;

        public bool UsingValue { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public bool IsSetByUser
        {
            get => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).IsSetByUser;

            // GetArrayElement returns the element by reference (UpdateValue binds it with ref), so
            // this assignment changes the stored struct, not a temporary copy.
            set => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).IsSetByUser = value;
        }

        public int SpecSet { get; }

        public void UpdateSpecSet(int specSetName) => throw new NotImplementedException();

        /// <summary>
        /// Asks the simulation's spec-set manager for this element's spec set, passing the
        /// element's overridden flag for the requested mode and its Index.
        /// </summary>
        public int GetSpecSetInMode(SimulationMode simulationMode) =>
            modelKernel.GetSimulation().GetSpecSetManager().GetSpecSetForVariable(objectId, simulationMode, IsSpecifiedOverriddenInMode(simulationMode), false, Index);

        public void SetSpecSetInMode(SimulationMode simulationMode, int specSet) => throw new NotImplementedException();

        public bool IsSpecifiedOverridden => throw new NotImplementedException();

        public bool IsTrackingDefault
        {
            get => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).IsTrackingDefault;
            // Setting this directly changes which value the element's Value getter returns: while
            // it is true the getter yields DefaultValue instead of the stored value.
            set => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).IsTrackingDefault = value;
        }

        /// <summary>
        /// Out-of-range state is looked up in the kernel's badge service by variable index and
        /// element index, not kept on the element.
        /// </summary>
        public bool HasInputOutOfRangeError => modelKernel.OutOfRangeBadgeSvc.IsVariableElementInError(VarIndex, Index);

        public ArraySupportVectorType VarDataVectorType
        {
            get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

        public string ComponentName
        {
            // The false argument is passed straight to the variable's component-name lookup for
            // this element.
            get => modelKernel.Variables.A[VarIndex].GetElementComponentName(Index, false);

            set => throw new NotImplementedException();
        }

        public string ComponentLibName
        {
            get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

        public SolverVariableType VarTypeAttribute
        {
            get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

        public ISolnVariable SolverVariable
        {
            get => throw new NotImplementedException();

            set => throw new NotImplementedException();
        }

        public IErrorState ErrorState => throw new NotImplementedException();

        public IVariableInstance Owner => throw new NotImplementedException();

        public SolvedStatusReason SolvedStatus { get => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).SolvedStatus; set => throw new NotImplementedException(); }

        public double DefaultValue { get => modelKernel.Variables.A[VarIndex].GetArrayElement(Index).DefaultValue; set => throw new NotImplementedException(); }
        /// <summary>
        /// The element name is built by VariableSvc from the variable, the kernel and Index, so it
        /// tracks the element position the wrapper currently holds.
        /// </summary>
        public string Name => VariableSvc.GetElementName(ref modelKernel.Variables.A[VarIndex], modelKernel, Index);

        public long HistoryUniqueId => throw new NotImplementedException();

        public string FlattenName => throw new NotImplementedException();

        public bool IsModifiedWhenSolveSufficiencyModeOff { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }

        public double Value
        {
            get
            {
                // GetValue returns DefaultValue while the element is tracking its default,
                // otherwise the stored value.
                return modelKernel.Variables.A[VarIndex].GetArrayElement(Index).GetValue();
            }
            set
            {
                // Writes only the stored value; if IsTrackingDefault is still true, reading Value
                // afterwards still returns DefaultValue until tracking is turned off.
                modelKernel.Variables.A[VarIndex].GetArrayElement(Index).Value = value;
            }
        }

        public void UpdateValue(double value, bool isSetByUser, SimulationMode simulationMode)
        {
            // The index is resolved once into a local so the variable reference, the element
            // reference and the handlers all see the same position.
            int varIndex = VarIndex;
            ref Variable variable = ref modelKernel.Variables.A[varIndex];
            ref VariableData refToArrayElt = ref variable.GetArrayElement(Index);

            // Unlike VariableData.SetValue, these three assignments do no range clamping and do
            // not raise the variable's Revision; tracking is always switched off so the new value
            // becomes visible.
            refToArrayElt.Value = value;
            refToArrayElt.IsSetByUser = isSetByUser;
            refToArrayElt.IsTrackingDefault = false;

            var simulation = modelKernel.GetSimulation();
            // Every handler in VariableSvc.Handlers is called after the element is updated,
            // receiving the variable by reference together with its index, element index and mode.
            foreach (var handler in VariableSvc.Handlers)
            {
                handler.OnVariableValueChanged(in simulation, modelKernel, ref variable, varIndex, string.Empty, Index, simulationMode);
            }
        }

        public bool IsSpecified { get => throw new NotImplementedException(); set => throw new NotImplementedException(); }
        public void SetError(SolutionEngineErrorState solutionEngineError)
        {
            throw new NotImplementedException();
        }

        public IReadOnlyList<bool> IsSpecifiedOverriddenForAllModes => throw new NotImplementedException();

        public bool HasInputError(IVariableInstance refVarInstance)
        {
            // Input-required state comes from the kernel's badge service for this variable and
            // element.
            return modelKernel.InputRequiredBadgeSvc.IsVariableElementInError(VarIndex, Index);
        }

        public void AcceptCurrentValue() => throw new NotImplementedException();

        public void CheckValueRange() => throw new NotImplementedException();

        public void SetIsSpecifiedInMode(SimulationMode simulationMode, bool isSpecified)
        {
            throw new NotImplementedException();
        }

        public void ClearSpecifiedOverriddenFlag(SimulationMode simulationMode)
        {
            throw new NotImplementedException();
        }

        public void ClearValue() => throw new NotImplementedException();

        public string FlattenNameBasedOn(string name) => throw new NotImplementedException();

        public string FlattenNameBasedOn(IVariableInstance ownerVariableInstance) => throw new NotImplementedException();

        public void SnapshotSetValue(double newValue, bool isSetByUser, bool isTrackingDefault, bool setVariableStale)
        {
            throw new NotImplementedException();
        }

        public double GetFluidComposition(double sourceVariableValue)
        {
            throw new NotImplementedException();
        }

        public bool IsSpecifiedInMode(SimulationMode simulationMode, IVariableInstance variable) => throw new NotImplementedException();

        /// <summary>
        /// Delegates to the Variable itself with the element Index, rather than to the VariableData
        /// element.
        /// </summary>
        public bool IsSpecifiedInMode(SimulationMode simulationMode) => modelKernel.Variables.A[VarIndex].IsSpecifiedInMode(simulationMode, Index);

        public bool IsSpecifiedOverriddenInMode(SimulationMode simulationMode)
        {
            // Returns the element's stored overridden flag for the mode; modes outside Process,
            // FluidFlow and Dynamics give false.
            return modelKernel.Variables.A[VarIndex].GetArrayElement(Index).IsSpecifiedOverridden(simulationMode);
        }

        public int LoadFrom(ItemMsg message) => throw new NotImplementedException();

        public void ManageVariablesWithSpecChange(bool isSpecified) => throw new NotImplementedException();

        public IErrorReport ErrorStateOwner { get; }

        /// <summary>
        /// Limits belong to the variable as a whole, so every element of the same variable reports
        /// the same minimum and maximum.
        /// </summary>
        public double MinValue { get => modelKernel.Variables.A[VarIndex].MinValue; set => throw new NotImplementedException(); }

        public double MaxValue { get => modelKernel.Variables.A[VarIndex].MaxValue; set => throw new NotImplementedException(); }

        public void ChildInputErrorChanged(bool hasError) => throw new NotImplementedException();
        public void PreDelete() => throw new NotImplementedException();
        public void ProcessRename() => throw new NotImplementedException();
        public void ResetInputError() => throw new NotImplementedException();
        public void ResetInputOutOfRangeError() => throw new NotImplementedException();
        public void ResetSpecificationError() => throw new NotImplementedException();
        public void SnapshotSetValue(double doubleValue, bool isSetByUser, bool isTrackingDefault) => throw new NotImplementedException();
        /// <summary>
        /// Solver results go through VariableSvc.SetValue with the user flag false and the
        /// simulation's current mode, rather than being written straight into the element.
        /// </summary>
        public void SolverSetValue(double newValue) => VariableSvc.SetValue(ref modelKernel.Variables.A[VarIndex], newValue, false, modelKernel.GetSimulation().CurrentSimulationMode, Index, true);
        public void UpdateMode(SimulationMode mode) => throw new NotImplementedException();
        public void UpdateSolverVariableName() => throw new NotImplementedException();
        public void ValidateInputError()
        {
        }

        public bool TestEqual(string expression, string obj)
        {
            // FindVariableData splits the name into the matched variable data, its name and any
            // text it could not resolve.
            var (variableData, varName, remaining) = modelKernel.GetFlowsheet().FindVariableData(obj);
            if (!String.IsNullOrEmpty(remaining))
            {
                // Any unresolved leftover text makes the comparison fail, so an unknown reference
                // gives false here and also from TestNotEqual.
                return false;
            }

            // double.Epsilon is the smallest positive double, so this amounts to an exact match:
            // 1.0 and 1.0000001 are not equal.
            return Math.Abs(this.Value - variableData.Value) <= double.Epsilon;
        }

        public bool TestEqual(string expression, double obj)
        {
            return Math.Abs(this.Value - obj) <= double.Epsilon;
        }

        public bool TestEqual(string expression, int obj)
        {
            // The int is widened to double before subtracting, so 3 matches a value of exactly
            // 3.0.
            return Math.Abs(this.Value - obj) <= double.Epsilon;
        }

        public bool TestEqual(string expression, bool obj)
        {
            throw new NotImplementedException();
        }

        public bool TestGreaterThan(string expression, string obj)
        {
            var (variableData, varName, remaining) = modelKernel.GetFlowsheet().FindVariableData(obj);
            if (!String.IsNullOrEmpty(remaining))
            {
                return false;
            }

            // Uses plain ordered comparison; if either value is NaN every ordered test in this
            // class returns false.
            return Value > variableData.Value;
        }

        public bool TestGreaterThan(string expression, double obj)
        {
            return Value > obj;
        }

        public bool TestGreaterThan(string expression, int obj)
        {
            return Value > obj;
        }

        public bool TestGreaterThanOrEqual(string expression, string obj)
        {
            var (variableData, varName, remaining) = modelKernel.GetFlowsheet().FindVariableData(obj);
            if (!String.IsNullOrEmpty(remaining))
            {
                return false;
            }

            return Value >= variableData.Value;
        }

        public bool TestGreaterThanOrEqual(string expression, double obj)
        {
            return Value >= obj;
        }

        public bool TestGreaterThanOrEqual(string expression, int obj)
        {
            return Value >= obj;
        }

        public bool TestLessThan(string expression, string obj)
        {
            var (variableData, varName, remaining) = modelKernel.GetFlowsheet().FindVariableData(obj);
            if (!String.IsNullOrEmpty(remaining))
            {
                return false;
            }

            return Value < variableData.Value;
        }

        public bool TestLessThan(string expression, double obj)
        {
            return Value < obj;
        }

        public bool TestLessThan(string expression, int obj)
        {
            return Value < obj;
        }

        public bool TestLessThanOrEqual(string expression, string obj)
        {
            var (variableData, varName, remaining) = modelKernel.GetFlowsheet().FindVariableData(obj);
            if (!String.IsNullOrEmpty(remaining))
            {
                return false;
            }

            return Value <= variableData.Value;
        }

        public bool TestLessThanOrEqual(string expression, double obj)
        {
            return Value <= obj;
        }

        public bool TestLessThanOrEqual(string expression, int obj)
        {
            return Value <= obj;
        }

        public bool TestNotEqual(string expression, string obj)
        {
            var (variableData, varName, remaining) = modelKernel.GetFlowsheet().FindVariableData(obj);
            if (!String.IsNullOrEmpty(remaining))
            {
                return false;
            }

            // The same exact-match threshold as TestEqual, so any nonzero difference, however
            // small, counts as not equal.
            return Math.Abs(this.Value - variableData.Value) > double.Epsilon;
        }

        public bool TestNotEqual(string expression, double obj)
        {
            return Math.Abs(this.Value - obj) > double.Epsilon;
        }

        public bool TestNotEqual(string expression, int obj)
        {
            return Math.Abs(this.Value - obj) > double.Epsilon;
        }

        public bool TestNotEqual(string expression, bool obj)
        {
            throw new NotImplementedException();
        }

        public bool TestBoolean(string expression)
        {
            throw new NotImplementedException();
        }

        public int GetIntValue()
        {
            throw new NotImplementedException();
        }
    }
}
