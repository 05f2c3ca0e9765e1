/*
 * Writes the results held in the flattened model back onto the simulation's variables, both the
 * solved values and the solved status with its tooltip message. Each method maps a flattened index
 * or a variable id to a sim object and slot through PrimaryKeyVariableDictionary, silently skips
 * ids the simulation doesn't hold, and edits the variable in place through a ref into its
 * ModelKernel. Value copies also mirror each written value into VariableValueBuilder. All status
 * copies share SetVariableSolvedStatus, so a stale variable always ends up with a message.
 */
using System.Collections.Generic;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using NewCode;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Resources;
using Variable = NewCode.Variable;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    public static class CommonStepCode
    {
        public const int NotVisited = -1;

        public static int TotalCallsToUpdateEquationErrorStatus { get; set; }

        /// <summary>
        /// Walks every entry of VariableIndexIdMap, so every flattened element is visited,
        /// including each element of an array variable, whose own array index is passed on for the
        /// status write.
        /// </summary>
        public static void CopyVariableStatusFromFlattenedModelToSim(IAnalyzable analyzable, ISimulation simulation)
        {
            string staleMsg = StringResources.TooltipStale;

            foreach (KeyValuePair<int, (long SimObjectId, int ArrayIndex)> varPair in analyzable.VariableIndexIdMap)
            {
                // Ids that are absent from the simulation are skipped rather than treated as
                // errors.
                if (!simulation.PrimaryKeyVariableDictionary.TryGetValue(varPair.Value.SimObjectId, out (ISimObject, int) simObjectAndIndex))
                {
                    continue;
                }

                var (simObj, varIndex) = simObjectAndIndex;
                // The ref local means the status is set on the kernel's stored variable itself; a
                // plain local would only change a copy.
                ref Variable var = ref ((ModelKernel)simObj).GetVariable(varIndex);

                int arrayIndex = varPair.Value.ArrayIndex;
                int indexInFlattenModel = varPair.Key;

                SetVariableSolvedStatus(analyzable, simulation, indexInFlattenModel, staleMsg, ref var, arrayIndex);
            }
        }

        /// <summary>
        /// Limits both copies to the variables assigned in the given blocks and times them under
        /// the CopyDataFromFlattenedModelToSim stopwatch.
        /// </summary>
        public static void CopyDataFromFlattenedModelToSim(ISimulation simulation, IModelBlockCollection blocks)
        {
            using (LogUtilities.DiagSolver.RunStopwatch(Stopwatches.Index.CopyDataFromFlattenedModelToSim))
            {
                IReadOnlyList<int> indexes = blocks.AllAssignedVariables;
                IAnalyzable flattenedModel = simulation.SolnSimulation.Analyzable;

                // Values are written before status, so the status write lands on a variable whose
                // value already matches the solver.
                CopyVariableValuesFromFlattenedModelToSim(indexes, flattenedModel, simulation);
                CopyVariableStatusFromFlattenedModelToSim(indexes, flattenedModel, simulation);
            }
        }

        /// <summary>
        /// Iterates per variable id rather than per flattened index, so each array variable must
        /// expand into its own run of flattened indices.
        /// </summary>
        public static void CopyVariableValuesFromFlattenedModelToSim(IAnalyzable flattenedModel, ISimulation simulation)
        {
            foreach (var pair in flattenedModel.VariableIdIndexMap)
            {
                if (!simulation.PrimaryKeyVariableDictionary.TryGetValue(pair.Key, out (ISimObject, int) simObjectAndIndex))

                {
                    continue;
                }

                var (simObj, varIndex) = simObjectAndIndex;

                ref Variable variable = ref ((ModelKernel)simObj).GetVariable(varIndex);

                // Counts the elements to copy: a scalar whose map value is 10 covers only index
                // 10, while an array with ArraySize 3 at 10 covers indices 10, 11 and 12.
                int varIncrement = variable.IsScalar ? 1 : variable.ArraySize;
                for (int arrayIndex = 0; arrayIndex < varIncrement; arrayIndex++)
                {
                    int flattenIndex = pair.Value + arrayIndex;

                    // Elements the flattened model reports as unchangeable keep their current
                    // simulation value and their builder entry.
                    if (flattenedModel.CanVariableValueChange(flattenIndex))
                    {
                        double value = flattenedModel.VariableValue[flattenIndex];
                        VariableSvc.SetValue(ref variable, value, false, simulation.CurrentSimulationMode, arrayIndex, true);
                        // Keeps VariableValueBuilder equal to what was just written into the
                        // simulation.
                        flattenedModel.VariableValueBuilder[flattenIndex] = value;
                    }
                }
            }
        }

        /// <summary>
        /// Each index already names a single element, so the array index comes from
        /// VariableIndexIdMap rather than from a loop.
        /// </summary>
        public static void CopyVariableValuesFromFlattenedModelToSim(IEnumerable<int> flattenIndexes,
            IAnalyzable flattenedModel, ISimulation simulation)
        {
            foreach (var flattenIndex in flattenIndexes)
            {
                // The indexer is used without a check, so every index passed in must be a key of
                // VariableIndexIdMap.
                var (varSimObjectId, varArrayIndex) = flattenedModel.VariableIndexIdMap[flattenIndex];

                if (!simulation.PrimaryKeyVariableDictionary.TryGetValue(varSimObjectId, out (ISimObject, int) simObjectAndIndex))
                {
                    continue;
                }

                var (simObj, varIndex) = simObjectAndIndex;

                ref Variable variable = ref ((ModelKernel)simObj).GetVariable(varIndex);

                if (flattenedModel.CanVariableValueChange(flattenIndex))
                {
                    double value = flattenedModel.VariableValue[flattenIndex];
                    VariableSvc.SetValue(ref variable, value, false, simulation.CurrentSimulationMode, varArrayIndex, true);
                    flattenedModel.VariableValueBuilder[flattenIndex] = value;
                }
            }
        }

        /// <summary>
        /// Same lookup and skip rules as the value copy for indexes, but it only updates solved
        /// status.
        /// </summary>
        public static void CopyVariableStatusFromFlattenedModelToSim(IEnumerable<int> flattenIndexes,
            IAnalyzable flattenedModel, ISimulation simulation)
        {
            foreach (var flattenIndex in flattenIndexes)
            {
                var (varSimObjectId, varArrayIndex) = flattenedModel.VariableIndexIdMap[flattenIndex];

                if (!simulation.PrimaryKeyVariableDictionary.TryGetValue(varSimObjectId, out (ISimObject, int) simObjectAndIndex))
                {
                    continue;
                }

                var (simObj, varIndex) = simObjectAndIndex;

                ref Variable variable = ref ((ModelKernel)simObj).GetVariable(varIndex);

                string staleMsg = StringResources.TooltipStale;
                SetVariableSolvedStatus(flattenedModel, simulation,
                    flattenIndex, staleMsg, ref variable, varArrayIndex);
            }
        }

        /// <summary>
        /// Centralizes logic of setting solved status for each variable based on analyzable information.
        /// </summary>
        private static void SetVariableSolvedStatus(IAnalyzable analyzable, ISimulation simulation,
            int indexInFlattenModel, string staleMsg, ref Variable variable, int i)
        {
            var solvedStatus = analyzable.VariablesSolvedStatus[indexInFlattenModel];
            string errorMsg = analyzable.VariableErrorMessages[indexInFlattenModel];

            // Make sure any stale variables are explained with tooltip message.
            if (solvedStatus == SolvedStatusReason.Stale && string.IsNullOrEmpty(errorMsg))
            {
                // An empty or null message on a stale variable gets the stale tooltip text
                // instead.
                errorMsg = staleMsg;
                // Storing it back means later reads of VariableErrorMessages see the same text the
                // variable received.
                analyzable.VariableErrorMessages[indexInFlattenModel] = errorMsg;
            }

            // The last argument is the element index within the variable, so an array variable
            // only changes the status of that one element.
            variable.SetSolvedStatus(solvedStatus, errorMsg, simulation, i);
        }
    }
}
