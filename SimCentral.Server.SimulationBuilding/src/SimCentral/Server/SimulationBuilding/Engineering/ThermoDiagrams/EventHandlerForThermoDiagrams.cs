/*
 * Keeps the heat curves and phase envelopes of the main flowsheet consistent when a connector is
 * renamed. The class is exported as a shared IModelEventHandler part, and OnModelRenamed is its
 * only callback with a body. The other callbacks return at once.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.ThermoDiagrams
{
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;

    using SimCentral.Server.Shared;
    using SimCentral.Server.LibraryManagement;
    using SimCentral.Server.LibraryManagement.Engineering.Connections;
    using SimCentral.Server.LibraryManagement.Engineering.Models;

    using SimCentral.Server.SimulationBuilding.Interfaces;
    using Flowsheet = NewCode.Flowsheet;
    using Submodel = NewCode.Submodel;

    /// <summary>
    /// This <see cref="IModelEventHandler"/> keeps the thermo diagrams of the
    /// main <see cref="Flowsheet"/> up to date when a connector is renamed.
    /// </summary>
    [Export(typeof(IModelEventHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class EventHandlerForThermoDiagrams : IModelEventHandler
    {
        [ExcludeFromCodeCoverage]
        public void OnInstantiate(IModelInstance modelInstance)
        {
        }

        [ExcludeFromCodeCoverage]
        public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
        {
        }

        [ExcludeFromCodeCoverage]
        public void OnRemoveSubmodels(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
        {
        }

        public void OnModelRenamed(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
        {
            // The result is null when simulation is null or the main flowsheet is not a NewCode
            // Flowsheet. The loops below are then skipped for a connector rename.
            var simInternal = simulation?.MainIFlowsheet as Flowsheet;

            // This is null unless the instance is a Submodel whose source type is an ILmModelBase,
            // so for other instances only the IPortConnector test can trigger the update.
            var modelType = (modelInstance as Submodel)?.SourceModelType as ILmModelBase;
            if (simInternal != null && ((modelType != null && modelType.IsConnectionModel) || modelInstance is IPortConnector))
            {
                // modelInstance.Name is read after the rename and serves as the new name. Every
                // heat curve, then every phase envelope, receives the old and new names.
                foreach (var heatCurve in simInternal.HeatCurves)
                {
                    heatCurve.UpdateOnConnectorRename(oldName, modelInstance.Name);
                }

                foreach (var phaseEnvelope in simInternal.PhaseEnvelopes)
                {
                    phaseEnvelope.UpdateOnConnectorRename(oldName, modelInstance.Name);
                }
            }
        }

        [ExcludeFromCodeCoverage]
        public void OnSimRenamed(
            IModelInstance modelInstance,
            IFlowsheet flowsheet)
        {
        }

        [ExcludeFromCodeCoverage]
        public void OnModelCompiled(IModelInstance modelInstance)
        {
        }

        [ExcludeFromCodeCoverage]
        public void OnSimModeChanged(IModelInstance modelInstance)
        {
        }

        [ExcludeFromCodeCoverage]
        public void OnSimModeChanging(IModelInstance modelInstance)
        {
        }

        [ExcludeFromCodeCoverage]
        public void OnModelDelete(IModelInstance modelInstance)
        {
        }

        /// <summary>
        /// The variable, parameter and condition callbacks do nothing either, but unlike the ones
        /// above they carry no coverage exclusion.
        /// </summary>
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
