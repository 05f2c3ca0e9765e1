using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder {
    /// <summary>Finds variable type by the variable type name</summary>
    /// All methods return Variable Types.
    public class VariableTypeFinder : IVariableTypeFinder {

        /// <summary>Finds variable type by its name</summary>
        /// <param name="variableTypeName"></param>
        /// <returns></returns>
        public VariableType FindVariableType(string variableTypeName) {
            // Looks the name up in the system variable types; unlike the reader, no display-name
            // lookup is tried here.
            return SystemVariableTypes.GetVariableTypeObject(variableTypeName);
        }
    }
}
