/*
 * Resolves a dotted path to a model instance inside a loaded simulation and fills the requested
 * child-type collections for it through DataQueryFillerForInstance. The string overload splits the
 * path on dots, and GetModel walks the segments: the first names a simulation, which sets the
 * model to its main flowsheet. Each later segment is resolved by GetChildBySubmodelName against
 * the current model, and the second segment may instead name the main flowsheet itself. On a
 * missing name the walk stops and keeps the model reached so far.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities.Logging;

using JetBrains.Annotations;

using SimCentral.Scripting.Interface;
using ISimulationManager = SimCentral.Server.SimulationBuilding.Managers.ISimulationManager;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.DataQuery;

#nullable enable // This makes all reference types nullable, i.e. a reference xxx? means it could be null, whereas xxx means it can't be null

public static class DataQueryAreaSimulation
{
    public static ModelEntities HandleSimulationArea(ISimulationManager simulationManager, IEnumerable<string> resource, IList<ChildType> childTypes)
    {
        var (model, sim) = GetModel(simulationManager, resource);

        // The model is null when the first segment names no simulation or the list is empty,
        // whereas an unresolved later segment leaves its parent as the model.
        if (model == null)
        {
            return null;
        }

        return DataQueryFillerForInstance.FillFieldsCollections(childTypes, model, sim);
    }

    public static ModelEntities HandleSimulationArea(ISimulationManager simulationManager, string resource, IList<ChildType> childTypes)
    {
        // The resource string must not be null, since it is split before any check.
        return HandleSimulationArea(simulationManager, resource.Split('.'), childTypes);
    }

    public static (IIntModelBase? Model, ISimulation? Sim) GetModel(ISimulationManager simulationManager, IEnumerable<string> resource)
    {
        IIntModelBase? model = null;
        ISimulation? sim = null;
        IInternalFlowsheet? flowsheet = null;
   
        foreach (var name in resource)
        {
            if (sim == null)
            {
                sim = simulationManager.FindSimulation(name);

                if (sim == null)
                {
                    LogUtilities.LogInfo("DataQueryAreaSimulation.GetModel - Could not find simulation: '{0}'", name);
                    break;
                }

                model = sim.MainFlowsheet;
                continue;
            }

            if (flowsheet == null)
            {
                // we have set the model to the flowsheet
                flowsheet = sim.MainFlowsheet;

                if (name.Equals(sim.MainFlowsheet.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // this is the flowsheet itself...
                    model = sim.MainFlowsheet;
                    continue;
                }

                // otherwise resolve the requested child from the flowsheet
                if (model == null)
                {
                    break;
                }

                // A second segment that does not name the flowsheet is looked up as a child of the
                // main flowsheet.
                var child = GetChildBySubmodelName(model, name);

                if (child == null)
                {
                    break;
                }

                model = child;
                continue;
            }

            // now we are relative to model - first concidering submodelnames and then child names...
            var nextModel = GetChildBySubmodelName(model, name);

            // Stopping here returns the parent model, so "Sim1.Pump.Bad" yields Pump after a
            // logged warning.
            if (nextModel == null)
            {
                break;
            }

            model = nextModel;
        }

        return (model, sim);
    }

    private static IIntModelBase? GetChildBySubmodelName(IIntModelBase model, string name)
    {
        // Submodel names are tried before plain child names, so when both match the submodel-name
        // match wins, and the cast throws if the found child is not an IIntModelBase.
        if (model.TryGetChildBySubmodelName(name, out ISimObject? child) || model.TryGetChildByName(name, out child))
        {
            return (IIntModelBase)child!;
        }

        // The warning names the model by its full submodel name, so the log shows where in the
        // hierarchy the lookup failed.
        var modelName = model.GetSubmodelFullName();
        LogUtilities.LogWarning("DataQueryAreaSimulation.GetChildBySubmodelName - key not found '{0}' in '{1}'", name, modelName);

        return null;
    }
}
