using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Property based API interface for Plot objects
   /// </summary>
   public interface IPlot : IGraphicalContainer, ISimObject
   {
      /// <summary>
      /// Sets the XAxis position to the given double properties.
      /// </summary>
      /// <param name="doubleProperties"></param>
      void SetXAxisPosition(Dictionary<string, double> doubleProperties);

      /// <summary>
      /// Sets the title legend configuration with the given string properties.
      /// </summary>
      /// <param name="stringProperties"></param>
      void SetTitleLegendConfiguration(Dictionary<string, string> stringProperties);

      /// <summary>
      /// Sets the show legends with the given boolean properties.
      /// </summary>
      /// <param name="boolProperties"></param>
      void SetShowLegends(Dictionary<string, bool> boolProperties);

      /// <summary>
      /// Returns the graphical container properties for the given graphic object.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, double> GetXAxisPositionDoubles();

      /// <summary>
      /// Returns the graphical container properties for the given graphic object.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, string> GetTitleLegendConfigurationStrings();

      /// <summary>
      /// Returns the Trend Reference instance inside this plot instance for the given name if found.
      /// Or, it returns null if not found.
      /// </summary>
      /// <param name="trendReferenceName"></param>
      /// <returns></returns>
      IPlotReference FindPlotReference(string trendReferenceName);

      /// <summary>
      /// Returns the Point series instance inside this plot instance for the given name if found.
      /// Or, it returns null if not found.
      /// </summary>
      /// <param name="variableName"></param>
      /// <returns></returns>
      IPointSeries FindPointSeries(string variableName);

      /// <summary>
      /// Returns the plotAxis instance inside this plot instance for the given name if found.
      /// Or, it returns null if not found.
      /// </summary>
      /// <param name="axisName"></param>
      /// <returns></returns>
      IPlotAxis FindPlotAxis(string axisName);

      /// <summary>
      /// Returns the Axes of current plot instance
      /// </summary>
      IReadOnlyList<IPlotAxis> Axes { get; }

      /// <summary>
      /// This should be called from a location that has Undo management to create three new axis, and associate them with this plot.
      /// </summary>
      void CreateAxes();

      /// <summary>
      /// This should be called from a location that has Undo management to delete the associated axis instances, but no axis instances are associated...
      /// </summary>
      void DeleteAxes();
   }
}
