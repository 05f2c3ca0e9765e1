/*
 * Computes "input required" badges. An element is in error when it is specified in the current
 * simulation mode, its type requires a change, and the user has not set it. Results are stored
 * through the inherited per-element flags. Connected variables (those with a State) take a
 * different path: the error is computed once from the source variable, then written into every
 * group member's own model service. Whole-tree recalculation walks every model below the owner and
 * asks each model's own service, so each flag lands in the model that holds the variable.
 */
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    public class InputRequiredBadgeSvc : ErrorBadgeSvc, IInputRequiredBadgeSvc
    {
        public InputRequiredBadgeSvc(ModelKernel owner) : base(owner) { }

        public bool HasInputRequiredError(int varIndex)
        {
            return IsVariableInError(varIndex);
        }

        public void RecalculateVariablesErrorsForModelTree(ISimulation simulation)
        {
            var simMode = simulation.CurrentSimulationMode;
            foreach (var model in owner.ModelsRecursive)
            {
                for (var varIndex = 0; varIndex < model.VariableCount; varIndex++)
                {
                    ref var variable = ref model.Variables.A[varIndex];
                    // Uses the model's own service rather than this one, so the flag and the
                    // ChildInputErrorChanged callback belong to the variable's model.
                    model.InputRequiredBadgeSvc.RecalculateVariableError(simMode, ref variable, simulation);
                }
            }
        }

        public void RecalculateVariableError(SimulationMode currentSimulationMode, ref Variable variable, ISimulation simulation)
        {
            var size = variable.ArraySize;
            // A non-array variable is treated as one element at index 0.
            if (size == -1)
            {
                size = 1;
            }
            for (var j = 0; j < size; j++)
            {
                RecalculateVariableElementError(ref variable, variable.Index, j, currentSimulationMode, simulation);
            }
        }

        public void RecalculateVariableElementError(ref Variable variable, int varIndex, int arrayIndex, SimulationMode simulationMode, ISimulation simulation)
        {
            if (variable.State != null)
            {
                PropagateVariableElementRequiredBadgeForConnectionGroup(simulation, ref variable, varIndex, arrayIndex);
            }
            else
            {
                // The short-circuit means the user-set check only runs for elements specified in
                // the mode. An unspecified element is always cleared.
                var hasError = VariableSvc.IsSpecifiedInMode(ref variable, simulationMode, arrayIndex) && HasInputRequiredError(variable, arrayIndex, simulation);
                PropagateVariableError(hasError, ref variable, varIndex, arrayIndex, owner.ChildInputErrorChanged);
            }
        }

        /// <summary>
        /// The source variable decides the error. Each member then receives it only if its own type
        /// requires a change, so members whose type does not are cleared.
        /// </summary>
        private static void PropagateVariableElementRequiredBadgeForConnectionGroup(ISimulation simulation, ref Variable fromVariable, int varIndex, int arrayIndex)
        {
            var hasError = VariableSvc.IsSpecifiedInMode(ref fromVariable, simulation.CurrentSimulationMode, arrayIndex) && !IsSetByUser(fromVariable, arrayIndex);

            foreach (var secondaryKey in fromVariable.State.ConnectedVariableGroup)
            {
                if (simulation.PrimaryKeyVariableDictionary.TryGetValue(secondaryKey, out var variableInstance))
                {
                    var m = (ModelKernel)variableInstance.Item1;
                    ref var toVariable = ref m.Variables.A[variableInstance.Item2];

                    var hasErrorInCurrentVar = hasError && toVariable.LmVariableType.IsChangeRequired;
                    m.InputRequiredBadgeSvc.PropagateVariableError(hasErrorInCurrentVar, ref toVariable, variableInstance.Item2, arrayIndex, m.ChildInputErrorChanged);
                }
            }
        }

        /// <summary>
        /// Reads the shared State data for connected variables, otherwise the variable's own data.
        /// Returns false outright when the type does not require a change.
        /// </summary>
        private static bool HasInputRequiredError(in Variable variable, int arrayIndex, ISimulation simulation)
        {
            if (!variable.LmVariableType.IsChangeRequired)
            {
                return false;
            }

            var varData = variable.State != null ? variable.State.Arr.Element : variable.Arr.Element;
            return !varData[arrayIndex].IsSetByUser;
        }

        private static bool IsSetByUser(in Variable variable, int arrayIndex)
        {
            var varData = variable.State != null ? variable.State.Arr.Element : variable.Arr.Element;
            // Null or empty element data counts as not set by the user, so a specified element
            // with no data is flagged.
            return varData != null && varData.Length > 0 && varData[arrayIndex].IsSetByUser;
        }
    }
}
