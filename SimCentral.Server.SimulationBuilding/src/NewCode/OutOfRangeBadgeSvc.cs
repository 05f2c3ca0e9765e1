/*
 * Tracks out-of-range errors for a model's variables. An element is in error when it is specified
 * in the given simulation mode and its value lies outside MinValue..MaxValue. Recalculation can
 * start from the whole model tree, from one variable (each of its array elements) or from one
 * element. Elements of a connected group are checked once, and the result is pushed to every
 * variable in the group through each owning model's own service. Results are reported through
 * PropagateVariableError together with the model's ChildInputOutOfRangeErrorChanged callback.
 */
using System;
using System.Linq;
using Ixvoto.Math;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SolutionEngine.Factory;

namespace NewCode
{
    public class OutOfRangeBadgeSvc : ErrorBadgeSvc, IOutOfRangeBadgeSvc
    {
        public OutOfRangeBadgeSvc(ModelKernel owner) : base (owner)
        {
        }

        /// <summary>
        /// In range only means the base class holds no error for varIndex, so this reflects the
        /// last recalculation, not the variable's current value.
        /// </summary>
        public bool IsVariableValueInRange(int varIndex)
        {
            return !IsVariableInError(varIndex);
        }

       
        public void RecalculateVariablesErrorsForModelTree(ISimulation simulation)
        {
            var mode = simulation.CurrentSimulationMode;
            // The mode is read once for the whole walk. Each model in owner.ModelsRecursive uses
            // its own OutOfRangeBadgeSvc, so errors are recorded in the collection of the model
            // that owns the variable.
            foreach (ModelKernel model in owner.ModelsRecursive)
            {
                for (int i = 0; i < model.VariableCount; i++)
                {
                    // Taking a ref to the array slot passes the variable without copying it, so
                    // the callee reads and writes the stored element.
                    ref var var = ref model.Variables.A[i];
                    model.OutOfRangeBadgeSvc.RecalculateVariableError(mode, ref var);
                }
            }
        }

        public void RecalculateVariableError(SimulationMode currentSimulationMode, ref Variable variable)
        {
            var size = variable.ArraySize;
            // An ArraySize of -1 marks a scalar, which is treated as one element at index 0; an
            // array of size 3 checks indexes 0, 1 and 2.
            if (size == -1)
                size = 1;
            for (int i = 0; i < size; i++)
            {
                RecalculateVariableElementError(ref variable, variable.Index, i, currentSimulationMode);
            }
        }

        
        public void RecalculateVariableElementError(ref Variable variable, int varIndex, int arrayIndex, SimulationMode simulationMode)
        {
            // A non-null State routes the element to group propagation and returns early, so the
            // local report below is skipped for connected variables.
            if (variable.State != null) //connected variable group
            {
                PropagateVariableElementValueOutOfRangeForConnectionGroup(owner.GetSimulation(), ref variable, varIndex, arrayIndex);
                return;
            }

            // The && short-circuits, so the range is only checked for elements specified in this
            // mode; an unspecified element is reported as not out of range, which clears any
            // earlier error.
            var outOfRange = VariableSvc.IsSpecifiedInMode(ref variable, simulationMode, arrayIndex) 
                            && IsValueOutRangeAfterCalculation(in variable, arrayIndex);

            //report error
            PropagateVariableError(outOfRange,ref variable, varIndex, arrayIndex, owner.ChildInputOutOfRangeErrorChanged);
        }

        private static void PropagateVariableElementValueOutOfRangeForConnectionGroup(ISimulation simulation,
                                                                              ref Variable fromVariable,
                                                                              int varIndex,
                                                                              int arrayIndex)
        {
            // The mode comes from the simulation rather than from the caller's simulationMode
            // argument.
            var outOfRange = VariableSvc.IsSpecifiedInMode(ref fromVariable, simulation.CurrentSimulationMode, arrayIndex) 
                            && IsValueOutRangeAfterCalculation(in fromVariable, arrayIndex);

            //report error
            var varInGroup = fromVariable.State.ConnectedVariableGroup;
            // Ids missing from PrimaryKeyVariableDictionary are skipped. Each member receives the
            // same flag and fromVariable, but its own index pair.Item2 and its own model's
            // callback.
            foreach (var id in varInGroup)
            {
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(id, out var pair))
                {
                    var model = (ModelKernel) pair.Item1;
                    model.OutOfRangeBadgeSvc.PropagateVariableError(outOfRange,
                                                                    ref fromVariable,
                                                                    pair.Item2,
                                                                     arrayIndex,
                                                                     model.ChildInputOutOfRangeErrorChanged);
                }
            }
        }

        private static bool IsValueOutRangeAfterCalculation(in Variable variable, int arrayIndex)
        {     
            // Both bounds at zero mean no range is set, so the value is never out of range.
            if (variable.MinValue == 0 && variable.MaxValue == 0)
            {
                return false;
            }
            
            // Connected variables read the group's shared State array and others read their own
            // Arr; the element is picked by arrayIndex.
            return MathUtilities.IsOutOfRange((variable.State != null 
                    ? variable.State.Arr.Element 
                    : variable.Arr.Element)[arrayIndex].GetValue(), variable.MinValue, variable.MaxValue);
        }

       
    }
}
