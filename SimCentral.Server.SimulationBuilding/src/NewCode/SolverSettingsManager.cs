/*
 * Keeps each simulation's SolverSettings in step with the lifecycle of its settings model
 * instances. It is exported through MEF as one shared IModelEventHandler. Instantiate, delete and
 * rename act on the settings, and every other event handler is empty. Each acting handler takes
 * the simulation from the owner of the instance's owner. It changes nothing unless that object is
 * an ISimulation and a name involved is one of the four setting names.
 */
using NewCode;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.ComponentModel.Composition;

namespace NewCode
{
    [Export(typeof(IModelEventHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SolverSettingsManager : IModelEventHandler
    {
        public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
        {
        }

        public void OnInstantiate(IModelInstance modelInstance)
        {
            // The null-conditional operator turns an instance without an owner into null, so such
            // an instance is skipped rather than throwing.
            var simulation = modelInstance.Owner?.Owner as ISimulation;
            if (simulation != null)
            {
                if (SolverSettings.IsRelatedSettingsName(modelInstance.Name))
                {
                    simulation.SolverSettings.AddInstance(modelInstance);
                }
            }
        }

        public void OnModelCompiled(IModelInstance modelInstance)
        {
        }

        public void OnModelDelete(IModelInstance modelInstance)
        {
            var simulation = modelInstance.Owner?.Owner as ISimulation;
            if (simulation != null)
            {
                if (SolverSettings.IsRelatedSettingsName(modelInstance.Name))
                {
                    // Removal goes by name, so the slot is cleared even if it held a different
                    // instance with the same name.
                    simulation.SolverSettings.RemoveInstance(modelInstance.Name);
                }
            }
        }

        /// <summary>
        /// Looks up the simulation through the owner chain and does not use the simulation
        /// argument. A rename between two setting names, such as DynamicSettings1 to
        /// SolverSettings1, or a change of letter case only, sets both flags and changes no slot.
        /// </summary>
        public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
        {
            var simAsT = modelInstance.Owner?.Owner as ISimulation;
            if(simAsT != null)
            {
                var oldSettings = SolverSettings.IsRelatedSettingsName(oldName);
                var newSettings = SolverSettings.IsRelatedSettingsName(modelInstance.Name);

                // The old name is passed because modelInstance.Name already holds the new name.
                if(oldSettings && !newSettings)
                {
                    simAsT.SolverSettings.RemoveInstance(oldName);
                }

                if (newSettings && !oldSettings)
                {
                    simAsT.SolverSettings.AddInstance(modelInstance);
                }
            }
        }

        public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
        {
        }

        public void OnSimModeChanged(IModelInstance modelInstance)
        {
        }

        public void OnSimModeChanging(IModelInstance modelInstance)
        {
        }

        public void OnSimRenamed(IModelInstance modelInstance, IFlowsheet flowsheet)
        {
        }

        public void OnVariableAdded(IModelInstance modelInstance, int variableIndex)
        {
        }

        public void OnVariableRemoved(IModelInstance modelInstance, long variableObjectId)
        {
        }

        public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex)
        {
        }

        public void OnConditionUpdated(IModelInstance modelInstance, string conditionName)
        {
        }
    }
}
