/*
 * Loads graphical data from XML: LoadShapeVarRefTrendRefProfileRef for models, plus icons for
 * models and for canvas graphical objects.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IGraphicalDataLoader
    {
        void LoadShapeVarRefTrendRefProfileRef(IModelBase model, XElement graphicalDataElement);
        void LoadIcons(IModelBase newModel, XElement modelElement);
        void LoadGraphicalObjectIcons(ICanvasGraphicalObject graphicalObject, XElement graphicalDataElement);
    }
}
