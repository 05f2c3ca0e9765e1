/*
 * Loads graphical flowsheets from a sequence of XML elements into the main internal flowsheet.
 */
using System.Collections.Generic;
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Models;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public interface IFlowsheetLoader
    {
        void LoadGraphicalFlowsheet(IInternalFlowsheet mainFlowsheet, IEnumerable<XElement> flowsheetElements);
    }
}
