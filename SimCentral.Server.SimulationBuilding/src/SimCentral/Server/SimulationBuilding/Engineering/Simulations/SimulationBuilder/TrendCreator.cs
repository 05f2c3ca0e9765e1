/*
 * Builds a trend by passing the flowsheet, the trend element and the schema namespace shared with
 * the other loaders to TrendImportExportMethods.CreateTrendsFromXml, and returns its result
 * unchanged.
 */
#region Using declarations

using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;

#endregion

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
  public class TrendCreator : ITrendCreator
  {
    public Trend CreateTrend(IFlowsheet flowsheet, XElement trendElement)
    {
      XNamespace nsMap = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
      return TrendImportExportMethods.CreateTrendsFromXml(flowsheet, nsMap, trendElement);
    }
  }
}
