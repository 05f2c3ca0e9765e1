/*
 * Looks up a model type's PrimaryKey by library name and type name in the main flowsheet, and
 * loads a model's parent canvas.
 */
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IModelInitializer
    {
        PrimaryKey GetModelType(IInternalFlowsheet mainFlowsheet, string libraryName, string typeName);
        void LoadParentCanvas(ModelBase model);
    }
}
