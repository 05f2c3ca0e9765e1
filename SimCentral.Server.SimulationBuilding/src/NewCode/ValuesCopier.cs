/*
 * Copies values between models. Growing an array of submodels seeds each new element from the last
 * existing one, and one variable's specified values can be copied into another variable. Seeding
 * copies user-set parameters, then values of variables that are calculated in the current mode,
 * then recurses into same-named submodels. Variables are matched by name, with a fast path for
 * identical order. Copied calculated values are marked not set by the user. CopySpecifiedValue
 * also raises value-changed events on every variable handler, so badges are recalculated for the
 * whole target variable.
 */
using System;
using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace NewCode
{
    internal static class ValuesCopier
    {
        /// <summary>
        /// Counts growth events that actually copied, once per call rather than once per element;
        /// exposed for tests.
        /// </summary>
        internal static int CopiedValuesForArrayOfSubmodelsForTesting { get; set; }

        internal static void CopyValuesForArrayOfSubmodels(Submodel model, ISimulation sim, int previousSize, int newSize)
        {
            // Seeding only happens for changes the user invoked.
            if (!sim.HasUserInvokedChangeParameter)
            {
                return;
            }

            // Only growth from a non-empty array copies. For example, previousSize 2 and newSize 5
            // copies element 1 into elements 2, 3 and 4. Growth from 0 has no source and is
            // skipped.
            if (newSize - previousSize > 0 && previousSize != 0)
            {
                CopiedValuesForArrayOfSubmodelsForTesting++;

                var firstModel = model.Arr.Element[previousSize - 1];

                for (int arrayIndex = previousSize; arrayIndex < newSize; arrayIndex++)
                {
                    CopyModelValues(sim, firstModel, model.Arr.Element[arrayIndex]);
                }
            }
        }

        internal static void CopySpecifiedValue(ModelKernel modelKernel, int varIndex, in Variable sourceVariable, SimulationMode simulationMode)
        {
            ref var variable = ref modelKernel.Variables.A[varIndex];

            // The copy is marked as set by the user when the source was, or when the two variable
            // types differ.
            var isSetByUser = sourceVariable.LmVariableType != variable.LmVariableType || sourceVariable.IsSetByUser;

            if (sourceVariable.IsScalar)
            {
                if (sourceVariable.IsSpecifiedInMode(simulationMode))
                {
                    variable.UpdateValue(sourceVariable.Value, isSetByUser, simulationMode);
                }
            }
            else
            {
                int arraySize = variable.ArraySize;
                // Arrays of different sizes copy nothing; equal sizes copy only the elements
                // specified in the mode.
                if (sourceVariable.ArraySize == arraySize)
                {
                    for (int i = 0; i < arraySize; i++)
                    {
                        if (sourceVariable.IsSpecifiedInMode(simulationMode, i))
                        {
                            VariableSvc.SetValue(ref variable, sourceVariable.GetValue(i), isSetByUser, simulationMode, i);
                        }
                    }
                }
            }

            var sim = modelKernel.GetSimulation();
            foreach (var handler in VariableSvc.Handlers)
            {
                // A null element name with index 0 makes handlers such as InputRequiredVarHandler
                // recalculate the whole variable.
                handler.OnVariableValueChanged(in sim, in modelKernel, ref variable, varIndex, null, 0, simulationMode);
            }

            variable.Revision++;
        }

        /// <summary>
        /// Order: parameters, then calculated variables of this model, then each nested submodel
        /// through the same three steps.
        /// </summary>
        private static void CopyModelValues(ISimulation sim, ModelKernel sourceModel, ModelKernel targetModel)
        {
            CopyNonDefaultParameterValues(sim, sourceModel, targetModel);
            CopyCalculatedVariableValues(sim, sourceModel, targetModel);
            CopySubmodelValues(sim, sourceModel, targetModel);
        }

        private static void CopySubmodelValues(ISimulation sim, ModelKernel sourceModel, ModelKernel targetModel)
        {
            foreach (var targetSubmodel in targetModel.Models)
            {
                // Sub-models are paired by ordinal name. Elements are then paired by position,
                // indexing the source with the same i as the target, over the target's size.
                var sourceSubmodel = sourceModel.Models.FirstOrDefault(a => a.Name.Equals(targetSubmodel.Name, StringComparison.Ordinal));

                if (sourceSubmodel != null)
                {
                    var size = targetSubmodel.ArraySize();
                    for (var i = 0; i < size; i++)
                    {
                        var submodelA = targetSubmodel.Arr.Element[i];
                        var submodelB = sourceSubmodel.Arr.Element[i];
                        CopyModelValues(sim, submodelB, submodelA);
                    }
                }
            }
        }

        private static void CopyCalculatedVariableValues(ISimulation sim, ModelKernel sourceModel, ModelKernel targetModel)
        {
            int variableCount = sourceModel.Variables.Count;
            for (var i = 0; i < targetModel.Variables.Count; i++)
            {
                ref var targetModelVariable = ref targetModel.Variables.A[i];

                // Only variables not specified in the current mode receive copies; specified
                // targets keep their own values.
                if (!targetModelVariable.IsSpecifiedInMode(sim.CurrentSimulationMode))
                {
                    ref var sourceModelVariable = ref sourceModel.Variables.A[i];

                    // they are in the same order and with the same name
                    if (i < variableCount && targetModelVariable.Name.Equals(sourceModelVariable.Name, StringComparison.Ordinal))
                    {
                        CopyVariableValue(ref sourceModelVariable, ref targetModelVariable, sim.CurrentSimulationMode);
                    }
                    else
                    {
                        for (var j = 0; j < variableCount; j++)
                        {
                            ref var modelVariableA = ref sourceModel.Variables.A[j];

                            if (modelVariableA.Name.Equals(targetModelVariable.Name, StringComparison.Ordinal))
                            {
                                CopyVariableValue(ref modelVariableA, ref targetModelVariable, sim.CurrentSimulationMode);
                                break;
                            }
                        }
                    }
                }
            }
        }

        private static void CopyNonDefaultParameterValues(ISimulation sim, ModelKernel sourceModel, ModelKernel targetModel)
        {
            foreach (var targetParamInstance in targetModel.Parameters)
            {
                foreach (var sourceParamInstance in sourceModel.Parameters)
                {
                    // Only source parameters that the user set are copied, and every same-named
                    // source parameter is applied in turn.
                    if (targetParamInstance.Name.Equals(sourceParamInstance.Name, StringComparison.Ordinal)
                        && sourceParamInstance.IsSetByUser)
                    {
                        targetParamInstance.UpdateInstanceValue(sourceParamInstance.InstanceValue, false, sourceParamInstance.IsSetByUser, sim: sim, model: targetModel);
                    }
                }
            }
        }

        private static void CopyVariableValue(ref Variable sourceVar, ref Variable targetVar, SimulationMode simulationMode)
        {
            // A non-default scalar is copied and marked not set by the user. Arrays copy only when
            // the sizes match, and only elements that no longer track their default.
            if (sourceVar.IsScalar && !sourceVar.IsTrackingDefault)
            {
                VariableSvc.SetValue(ref targetVar, sourceVar.Value, false, simulationMode);
            }
            else
            {
                int arrayCount = targetVar.ArraySize;
                if (sourceVar.ArraySize == arrayCount)
                {
                    for (int i = 0; i < arrayCount; i++)
                    {
                        if (!sourceVar.GetIsTrackingDefault(i))
                        {
                            VariableSvc.SetValue(ref targetVar, sourceVar.GetValue(i), false, simulationMode, i);
                        }
                    }
                }
            }
        }
    }
}
