/*
 * Creates an icon from an icon XML element, with overloads for a model and a canvas graphical
 * object.
 */
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IIconReader
    {
        void CreateIcon(IModelBase model, XElement iconXElement);
        void CreateIcon(ICanvasGraphicalObject model, XElement iconXElement);
    }
}
