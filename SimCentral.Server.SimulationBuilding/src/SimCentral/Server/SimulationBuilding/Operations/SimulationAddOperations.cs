using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Operations
{
    /// <summary>
    /// Contains extension methods used for creating and adding a new
    /// simulation item on the simulation.
    /// </summary>
    public static class SimulationAddOperations
    {
        /// <summary>
        /// This function is used to unify variable connections specific to a branch across all child models.
        /// </summary>
        /// <param name="instance">Model on which variable connections needs to be unified</param>
        public static void CombineVariableConnections([NotNull] this ModelBase instance)
        {
            // Child models are bound breadth first, and the parent model is bound last.
            foreach (var childModel in instance.BreadthFirstBrowseSubmodels)
            {
                childModel.BindConnections(false);
            }

            instance.BindConnections(false);
        }

        /// <summary>
        /// Returns the model instance and its self and child models.
        /// </summary>
        /// <returns>Collection of model and its child models</returns>
        public static IEnumerable<ModelBase> SelfAndChildModels([NotNull] this ModelBase instance)
        {
            //It must return model instance at the start of the instance.
            //So don't remove the yield from here and below.
            yield return instance;
            // Unlike CombineVariableConnections, this walk goes depth first after yielding the
            // model itself.
            foreach (ModelBase childModel in instance.DeepFirstBrowseSubmodels)
            {
                yield return childModel;
            }
        }

        /// <summary>
        /// Check whether model has parameter instance or not.
        /// </summary>
        /// <param name="model">The model we are checking for parameter instance</param>
        /// <returns>returns whether you have parameter instance</returns>
        public static bool HasFluidParameterInstance([NotNull] this ModelBase model)
        {
            // Only fluid parameters that have a non-empty instance value count.
            return model.ParameterDictionary.Any(parameter => parameter.ParameterDataType == ParameterDataType.Fluid &&
                            !parameter.InstanceValue.Equals(string.Empty));
        }
    }
}
