/*
 * Keeps a simulation's references in step when a model is renamed, and ignores every other model
 * event. It is exported through MEF as one shared IModelEventHandler. OnModelRenamed takes one of
 * two paths. For an extension-model submodel, it re-parses scenarios, optimization sets and case
 * studies, and renames trend time-series keys under the submodel's owner. For any other model, it
 * substitutes the new name for the old one in scenarios, optimization sets, case studies, port
 * connectors, variable references, trends, profiles and data-history point names.
 */
using System.ComponentModel.Composition;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace NewCode
{
    [Export(typeof (IModelEventHandler))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ModelEventHandler : IModelEventHandler
    {
        public void OnAddSubmodels(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
        {
        }

        public void OnInstantiate( IModelInstance modelInstance )
        {
        }

        public void OnModelCompiled(IModelInstance modelInstance)
        {
        }

        public void OnModelDelete(IModelInstance modelInstance)
        {
        }

        public void OnModelRenamed(IModelInstance modelInstance, string oldName,
            ISimulationInternal simulation)
        {
            // When renaming a submodel we need to check and see if it is a subflowsheet
            if (modelInstance is IModelBase submodel && submodel.ExtensionModel)
            {
                // Here the scenario, optimization-set and case-study collections are re-parsed
                // rather than name-substituted as in the other branch.
                simulation.ParseScenarios();
                simulation.OptimizationSetManager.ParseOptimizationSets();
                // The casts to ISimulation and to IModelBase for the owner throw if the objects do
                // not implement those interfaces.
                ModelUpdateMethods.ChangeTrendTimeSeriesKeyOnSubmodelRename((ISimulation)simulation, (IModelBase)submodel.Owner, oldName, submodel.Name);
                simulation.CaseStudyManager.ParseCaseStudies();
            }
            else
            {
                // When renaming all other objects, we need to check and update references for them
                ScenarioCommandParser.UpdateScenariosOnModelRename(((ISimulationScenario)simulation).Scenarios, oldName, modelInstance.Name);
                // Each manager receives the same old and new names, so scenarios, optimization
                // sets and case studies stay consistent with one another.
                simulation.OptimizationSetManager.UpdateOptimizationSetsOnModelRename(oldName, modelInstance.Name);
                simulation.CaseStudyManager.UpdateCaseStudiesOnModelRename(oldName, modelInstance.Name);

                // when renaming a model we need to check it's ports and update port connectors
                UpdatePortConnectorsOnRenameModel(modelInstance, simulation);

                // All three helpers pass the same flag, which is true for port connectors and
                // hidden models, so variable references, trends and profiles treat those models
                // alike.
                UpdateVariableReferences(modelInstance, oldName, simulation);
                UpdateTrendReferences(modelInstance, oldName, simulation);
                UpdateProfileReferences(modelInstance, oldName, simulation);
                
                // Historical data points are renamed too, so recorded history stays attached to
                // the renamed model.
                simulation.DataHistory.UpdatePointNamesOnModelRename(oldName, modelInstance.Name);
            }
        }

        private void UpdateProfileReferences(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
        {
            // MainIFlowsheet is cast to the concrete Flowsheet to reach Profiles; any other
            // implementation throws InvalidCastException.
            foreach (var profile in ((Flowsheet)simulation.MainIFlowsheet).Profiles)
            {
                // The third argument is true when the renamed model is a port connector or hidden.
                profile.RenameVariableItemsWhenModelIsRenamed(oldName, modelInstance.Name, modelInstance is IPortConnector || modelInstance.IsHiddenModel);
            }
        }

        private void UpdateTrendReferences(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
        {
            // Uses the same Flowsheet cast as the profile update, here to reach Trends.
            foreach (var trend in ((Flowsheet)simulation.MainIFlowsheet).Trends)
            {
                trend.RenameTimeSeries(oldName, modelInstance.Name, modelInstance is IPortConnector || modelInstance.IsHiddenModel);
            }
        }

        private void UpdateVariableReferences(IModelInstance modelInstance, string oldName, ISimulationInternal simulation)
        {
            // Only the graphical objects that implement IVariableReference are visited; the other
            // drawing objects are skipped.
            foreach (var varRef in simulation.MainIFlowsheet.GraphicalObjectsDictionary.Values.OfType<IVariableReference>())
            {
                varRef.Rename(oldName, modelInstance.Name, modelInstance is IPortConnector || modelInstance.IsHiddenModel);
            }
        }

        private void UpdatePortConnectorsOnRenameModel(IModelInstance modelInstance, ISimulationInternal simulation)
        {
            // Only ISubmodel instances expose ports, so any other model has no connectors to
            // reattach.
            if (!(modelInstance is ISubmodel submodel))
            {
                return;
            }

            foreach (ModelKernel port in submodel.GetPorts())
            {
                // The port kernel's container is cast to Port to get the port name stored in the
                // connector key.
                var portObject = (Port)port.container;
                // A ConnectorId of zero or less means the port is unconnected. The handle must
                // also resolve in PrimaryKeyDictionary to an IPortConnector, or the port is
                // skipped.
                if (port.ConnectorId > 0 && simulation.PrimaryKeyDictionary.TryGetValueFromHandle(port.ConnectorId, out var connector) && connector is IPortConnector portConnector)
                {
                    // A Source port is the connector's From end and any other direction is its To
                    // end. The key is rebuilt from the submodel's new name, so after renaming A to
                    // B the key holds B and the port name.
                    if (port.Direction == DirectionType.Source)
                        portConnector.FromPort = new RelativeKey(simulation.MainIFlowsheet.SourceModelType, submodel.Name, portObject.Name);
                    else
                        portConnector.ToPort = new RelativeKey(simulation.MainIFlowsheet.SourceModelType, submodel.Name, portObject.Name);
                    // Raising Revision marks the connector as changed after its endpoint key was
                    // replaced.
                    portConnector.Revision++;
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

        public void OnSimRenamed( IModelInstance modelInstance, IFlowsheet flowsheet )
        {
        }

        public void OnVariableAdded(IModelInstance modelInstance, int variableIndex)
        {
        }
        public void OnVariableRemoved(IModelInstance modelInstance,long variableObjectId)
        {
        }

        public void OnParameterUpdated(IModelInstance modelInstance, IInternalParameterInstance parameter, int arrayIndex)
        {
        }

        public void OnConditionUpdated( IModelInstance modelInstance, string conditionName )
        {
        }
    }
}
