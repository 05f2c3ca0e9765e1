using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// class to create an empty model with all necessary graphical pieces
    /// </summary>
    public class ModelInitializer : IModelInitializer
    {
        private const string GraphicDataPath = "./x:GraphicData";

        /// <summary>
        /// Gets the type of the model, if the required library is not in the simulation, there will be an exception thrown.
        /// </summary>
        public PrimaryKey GetModelType(IInternalFlowsheet mainFlowsheet, string libraryName, string typeName)
        {
            // Stays null when typeName is null or empty, whatever libraryName holds.
            PrimaryKey modelType = null;

            if (!string.IsNullOrEmpty(typeName))
            {
                if (!string.IsNullOrEmpty(libraryName))
                {
                    // A library type has the key (library, type), e.g. ("Lib", "Pump").
                    modelType = new PrimaryKey(NamespaceKey.KeyNamespace.Library, new[] { libraryName, typeName });
                }
                else
                {
                    // With no library the type is looked up under the top object's Models, e.g.
                    // ("Top", "Models", "Pump").
                    var topLevelModelName = mainFlowsheet.TopObject.Name;
                    modelType = new PrimaryKey(NamespaceKey.KeyNamespace.Flowsheet, new[] { topLevelModelName, "Models", typeName });
                }
            }

            return modelType;
        }

        /// <summary>
        /// create the empty ParentCanvas
        /// </summary>
        public void LoadParentCanvas(ModelBase model)
        {
            // LoadIcon runs first, so the ParentCanvas is added only when the icon has not already
            // created one, which keeps it from being added twice.
            model.LoadIcon();
            if (!model.GraphicalObjectsDictionary.ContainsKey("ParentCanvas"))
                model.AddGraphicalObject("ParentCanvas");
        }
    }
}
