/*
 * Collects a model's variable and parameter names as a HashSet of strings.
 */
using System.Collections.Generic;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IEquationCheck
    {
        HashSet<string> GetModelVariableParameterNames(ModelBase model);
    }
}
