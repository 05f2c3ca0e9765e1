using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Provides methods to do more specialized things with models.
    /// </summary>
    public static class ModelHelpers
    {
        /// <summary>
        /// Null until first read; the getter fills it once and then caches it for the life of the
        /// process.
        /// </summary>
        private static IReadOnlyList<IModelEventHandler> modelEventHandlers;

        /// <summary>
        /// This property holds all assemblies that have objects that need to handle model related events
        /// Do not use directly, use <see cref="InvokeEventHandlersOnAddSubModel"/> or <see cref="InvokeEventHandlersOnRemoveSubModel"/>
        /// </summary>
        /// <remarks>This property is read-write for the sake of testing, so that handlers can be assigned directly
        /// instead of using the ServiceProvider catalogue to initialize this field.</remarks>
        public static IReadOnlyList<IModelEventHandler> ModelEventHandlers
        {
            get
            {
                // The check and fill are not locked, so two threads on first access may each build
                // and assign a list.
                if (modelEventHandlers == null)
                {
                    var mCatlog = ServiceProvider.Instance.GetService<CompositionContainer>();
                    if (mCatlog == null)
                    {
                        // Without a composition container the empty result is cached too, so
                        // handlers exported later are never picked up unless the setter is used.
                        modelEventHandlers = Array.Empty<IModelEventHandler>();
                    }
                    else
                    {
                        var mHandlers = new List<IModelEventHandler>();
                        mHandlers.AddRange(mCatlog.GetExportedValues<IModelEventHandler>());
                        // The exported values are copied into a read-only list, so callers cannot
                        // change the set of handlers.
                        modelEventHandlers = mHandlers.AsReadOnly();
                    }
                }
                return modelEventHandlers;
            }
            set
            {
                // Assigning null resets the cache, so the next read looks up the container again.
                modelEventHandlers = value;
            }
        }

        /// <summary>
        /// Checks whether a model instance's graphical object contains a specific reference.
        /// </summary>
        /// <param name="connector">The connector model instance. Can be null.</param>
        /// <param name="matchReference">The key of the reference looked up in the "ParentCanvas" graphical strings.</param>
        /// <param name="graphicalObjectName">The graphical object name to compare with.</param>
        /// <returns>True if the connector's "ParentCanvas" graphical strings hold the reference with a value equal to the
        /// graphical object name, or, when the reference is missing, if the graphical object name is "ParentCanvas".
        /// False otherwise.</returns>
        public static bool IsGraphicalObjectReferenceMatching(IModelInstance? connector, string matchReference, string graphicalObjectName)
        {
            // If there is no connector group, the graphical object reference does not match the connector group.
            if (connector == null) { return false; }

            // Nothing is null-checked here, so GetGraphicalStrings must return a dictionary when
            // the connector is not null.
            if (connector.GetGraphicalStrings("ParentCanvas")
                .TryGetValue(matchReference, out var connectorFlowsheetMatchReference))
            {
                // Ordinal comparison, so the case must match exactly: "canvas1" does not match
                // "Canvas1".
                return string.Equals(
                    connectorFlowsheetMatchReference, graphicalObjectName, StringComparison.Ordinal);
            }

            // A connector may not have the property key (ie value).
            return string.Equals(
                graphicalObjectName, "ParentCanvas", StringComparison.Ordinal);
        }

        /// <summary>
        /// This method is called from whenever sub model is added into the simulation. 
        /// It invokes each handler that looks for models being added into the simulation. If any handler finds any model pertinent to its inspection, then the handler will take appropriate actions on the given model
        /// </summary>
        /// <param name="modelInstance">The model instance the submodels were added to.</param>
        /// <param name="insertedSubmodels">The added submodels.</param>
        public static void InvokeEventHandlersOnAddSubModel(IModelInstance modelInstance, params IModelInstance[] insertedSubmodels)
        {
            // Handlers run in list order, and an exception from one stops the rest from running.
            foreach (var handler in ModelEventHandlers)
            {
                // The same params array goes to every handler, so a change one handler makes to it
                // is seen by the next.
                handler.OnAddSubmodels(modelInstance, insertedSubmodels);
            }
        }

        /// <summary>
        /// This method is called from whenever a sub model is removed from the simulation. 
        /// It invokes each handler that looks for models being removed from the simulation. If any handler finds any model pertinent to its inspection, then the handler will take appropriate actions on the given model
        /// </summary>
        /// <param name="modelInstance">The model instance the submodels were removed from.</param>
        /// <param name="removedSubmodels">The removed submodels.</param>
        public static void InvokeEventHandlersOnRemoveSubModel(IModelInstance modelInstance, params IModelInstance[] removedSubmodels)
        {
            foreach (var handler in ModelEventHandlers)
            {
                // Handlers run in list order, and an exception from one stops the rest.
                handler.OnRemoveSubmodels(modelInstance, removedSubmodels);
            }
        }
    }
}
