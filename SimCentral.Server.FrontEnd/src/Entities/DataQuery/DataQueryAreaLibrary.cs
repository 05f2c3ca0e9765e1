/*
 * Resolves dotted resource paths to library templates or simulation models for data queries. The
 * HandleLibraryArea overloads join path segments with dots, find a template through FindTemplate
 * and pass it, with the requested child types, to
 * DataQueryFillerForModelType.FillFieldsCollections. FindTemplate accepts "library.template" or
 * "simulation.models.template", and an optional "sim:" or "lib:" prefix restricts it to one of
 * those forms. GetModel walks the segments in order: the first names a simulation, the second
 * names the main flowsheet or one of its models, and each later one names a model inside the
 * previous one.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Utilities.Logging;

using JetBrains.Annotations;

using SimCentral.Scripting.Interface;
using ISimulationManager = SimCentral.Server.SimulationBuilding.Managers.ISimulationManager;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Entities.DataQuery;

public static class DataQueryAreaLibrary
{   

    /// <summary>
    /// Handles library resource.
    /// </summary>
    /// <param name="simulationManager">The simulation manager.</param>
    /// <param name="resource">The resource.</param>
    /// <param name="childTypes">The child types.</param>
    public static ModelTypeEntities HandleLibraryArea(ISimulationManager simulationManager, IEnumerable<string> resource, IList<ChildType> childTypes)
    {
        // A null segment list returns null without asking the filler for anything.
        if (resource != null)
        {
            // For example, ["Lib1", "Pump"] becomes "Lib1.Pump", which FindTemplate reads as
            // library Lib1 and template Pump.
            var fullName = string.Join(".", resource);

            return HandleLibraryArea(simulationManager, fullName, childTypes);
        }

        return null;
    }

    /// <summary>
    /// Handles library resource.
    /// </summary>
    /// <param name="simulationManager">The simulation manager.</param>
    /// <param name="resource">The resource.</param>
    /// <param name="childTypes">The child types.</param>
    public static ModelTypeEntities HandleLibraryArea(ISimulationManager simulationManager, string resource, IList<ChildType> childTypes)
    {
        // A null template from FindTemplate is passed on to the filler unchanged.
        return DataQueryFillerForModelType.FillFieldsCollections(childTypes, FindTemplate(simulationManager, resource));
    }

    /// <summary>
    /// Finds the template.
    /// </summary>
    /// <param name="simulationManager">The simulation manager.</param>
    /// <param name="templatePath">The template path.</param>
    /// <returns>The sim object or null if not found.</returns>
    [CanBeNull]
    public static ISimObject FindTemplate(ISimulationManager simulationManager, string templatePath)
    {
        if (templatePath == null)
        {
            return null;
        }

        SimCentral.Server.LibraryManagement.Engineering.Library? library = null;
        string templateName = null;
        bool forcedLib = false;
        bool forcedSim = false;

        var originalPath = templatePath;

        // The prefix test ignores case, so "SIM:" and "Lib:" also match, and Substring(4) removes
        // exactly the four prefix characters: "lib:Lib1.Pump" becomes "Lib1.Pump" with forcedLib
        // set.
        if (templatePath.StartsWith("sim:", StringComparison.OrdinalIgnoreCase))
        {
            originalPath = templatePath.Substring(4);
            forcedSim = true;
        }
        else if (templatePath.StartsWith("lib:", StringComparison.OrdinalIgnoreCase))
        {
            originalPath = templatePath.Substring(4);
            forcedLib = true;
        }

        // A path with one part, or with four or more, matches no case below, so library stays null
        // and the method returns null.
        var parts = originalPath.Split('.');

        switch(parts.Length)
        {
            // The two-part form is library name then template name, and a "sim:" prefix rules it
            // out.
            case 2:
                if (forcedSim)
                {
                    return null;
                }

                library = LibManager.FetchLibrary(parts[0]);
                templateName = parts[1];
                break;

            // The three-part form, e.g. "Sim1.models.Pump", is simulation name, the literal
            // "models" in any case, then template name; a "lib:" prefix rules it out.
            case 3:
                if (forcedLib)
                {
                    return null;
                }

                var simName = parts[0];
                var sim = simulationManager.FindSimulation(simName);

                if (sim == null)
                {
                    return null;
                }

                if (!parts[1].Equals("models", StringComparison.OrdinalIgnoreCase))
                {
                    return null;
                }

                // Only the simulation's first library is searched, and First() throws if the
                // simulation has no libraries.
                library = sim.Libraries.First();
                templateName = parts[2];
                break;
        }

        if (library == null)
        {
            return null;
        }

        if (templateName == null)
        {
            return null;
        }

        if (!library.TryGetChildByName(templateName, out ISimObject template))
        {
            return null;
        }

        return template;
    }

    /// <summary>
    /// Gets the model.
    /// </summary>
    /// <param name="simulationManager">The simulation manager.</param>
    /// <param name="resource">The resource.</param>
    public static (IIntModelBase Model, ISimulation? Sim) GetModel(ISimulationManager simulationManager, IEnumerable<string> resource)
    {
        IIntModelBase model = null;
        ISimulation sim = null;
        IInternalFlowsheet flowsheet = null;

        // An empty segment list skips the loop and returns (null, null).
        foreach (var name in resource)
        {
            if (sim == null)
            {
                // try find the simulation by name...
                sim = simulationManager.FindSimulation(name);

                if (sim == null)
                {
                    LogUtilities.LogInfo("DataQueryAreaLibrary.GetModel - Could not find simulation: '{0}'", name);
                    // When the first segment names no simulation, both results stay null.
                    break;
                }

                // After the first segment the model is the main flowsheet, so a path of just
                // "Sim1" returns that flowsheet.
                model = sim.MainFlowsheet;
                continue;
            }

            // This branch runs only for the second segment, because it sets flowsheet and later
            // segments skip it.
            if (flowsheet == null)
            {
                flowsheet = sim.MainFlowsheet;

                // Naming the flowsheet is optional: "Sim1.Flowsheet1.Pump" looks Pump up in the
                // final branch, and "Sim1.Pump" looks it up in the branch below, both in the main
                // flowsheet.
                if (name.Equals(sim.MainFlowsheet.Name, StringComparison.OrdinalIgnoreCase))
                {
                    // this is the flowsheet itself...
                    model = sim.MainFlowsheet;
                    continue;
                }

                if (model == null)
                {
                    break;
                }

                // otherwise look up the model in the flowsheet...
                if (!model.ModelInstanceDictionary.TryGetSimObject(name, out var model2))
                {
                    LogUtilities.LogWarning("DataQueryAreaLibrary.GetModel - key not found '{0}' in '{1}'", name, model.OriginalSubmodelFullName);
                    // Breaking here returns the deepest model found so far, so an unknown trailing
                    // name gives its parent rather than null.
                    break;
                }

                if (model2 == null)
                {
                    break; ;
                }

                model = model2;
                continue;
            }

            // After the second name a missing model stops the walk, like the TryGetSimObject
            // lookup above.
            if (model == null || !model.ModelInstanceDictionary.TryGetSimObject(name, out var model3))
            {
                break;
            }

            model = model3;
        }

        return (model, sim);
    }
}
