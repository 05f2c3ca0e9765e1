using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Property based API interface for PlotReference
   /// </summary>
   public interface IPlotReference : IGraphicalContainer, ISimObject
   {
      /// <summary>
      /// Sets the graphical position and size of the point series instance with given properties
      /// </summary>
      /// <param name="doubleProperties"></param>
      void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties);

      /// <summary>
      /// Returns the graphical doubles present in point series instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, double> GetGraphicalPositionSizeDoubles();

      /// <summary>
      /// Sets the graphical label of the point series instance with given properties.
      /// </summary>
      /// <param name="stringProperties"></param>
      void SetGraphicalLabel(Dictionary<string, string> stringProperties);

      /// <summary>
      /// Returns the graphical label present in point series instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, string> GetGraphicalStrings();
   }
}
