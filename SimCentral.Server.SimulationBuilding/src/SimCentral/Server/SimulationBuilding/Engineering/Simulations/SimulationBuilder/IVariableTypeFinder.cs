using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Interface for querying variable types by name.
    /// </summary>
    public interface IVariableTypeFinder
    {
        /// <summary>
        /// Looks up a variable type by its name.
        /// </summary>
        VariableType FindVariableType(string variableTypeName);
    }
}
