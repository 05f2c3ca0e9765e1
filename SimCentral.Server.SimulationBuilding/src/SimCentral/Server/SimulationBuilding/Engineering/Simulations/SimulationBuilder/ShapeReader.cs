/*
 * Passes a shape XML element to the graphical import methods, targeting the model's graphical
 * container when it is a GraphicalContainer and the model itself otherwise.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;

using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public class ShapeReader : IShapeReader
    {
        public void CreateShape(IModelBase model, XElement shapeXElement)
        {
            // A null container fails this type test, so it goes to the overload that takes the
            // model.
            if (model.GraphicalContainer is GraphicalContainer)
            {
                GraphicalDataImportExportMethods.CreateShapeFromXml(
                    (IGraphicalContainer)(GraphicalContainer)model.GraphicalContainer, shapeXElement);
            }
            else
            {
                GraphicalDataImportExportMethods.CreateShapeFromXml(model, shapeXElement);
            }
        }
    }
}
