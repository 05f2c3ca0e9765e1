using System.Linq;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class SimObjectLocator : ISimObjectLocator
    {
        /// <summary>
        /// Find the port using its name from the analyzer path.
        /// This method ensures other analyzers cannot bind to the same port
        /// since it only returns ports with the given direction.
        /// </summary>
        /// <param name="model">The model with the port.</param>
        /// <param name="path">The name of the port.</param>
        /// <param name="portDirection">The required port direction.</param>
        /// <returns>The port, if found. Otherwise null.</returns>
        public ModelBase FindPort(ModelBase model, string[] path, DirectionType portDirection)
        {
            // Every segment except the last names a nested model, and the last names the port. A
            // one-element path looks the port up directly on the model.
            if (path.Length > 1)
            {
                model = model.FindModel(path.Take(path.Length - 1));
            }

            // The null check covers FindModel returning null for a missing intermediate model. A
            // path of length zero throws here.
            return model?.FindPort(path[path.Length - 1], portDirection);
        }

        /// <summary>
        /// Find the model using its local path to another.
        /// </summary>
        /// <param name="model">The model with the port.</param>
        /// <param name="relativeKey">The relative path from the anchor's parent to the port.</param>
        /// <param name="portDirection">The required port direction.</param>
        /// <returns>The model, if found. Otherwise null.</returns>
        public ModelBase FindPort(ModelBase model, RelativeKey relativeKey, DirectionType portDirection)
        {
            var path = relativeKey.RelativePath.Split('.');

            // The relative path is resolved from the owner of the given model, not the model
            // itself.
            var result = model.Owner;
            var found = true;
            // If a segment is not found the loop stops, and result holds whatever
            // TryGetChildBySubmodelName set on failure; the null and direction checks below decide
            // the outcome.
            for (var ii = 0; ii < path.Length && found; ii++)
            {
                found = result.TryGetChildBySubmodelName(path[ii], out result);
            }

            var port = result as ModelBase;
            // A match with the wrong direction returns null, the same as a missing port.
            return port != null && port.Direction == portDirection ? port : null;
        }

        public Parameter FindParameter(ModelBase model, string name)
        {
            return ModelCompileMethods.FindParameter(model, name);
        }
    }
}
