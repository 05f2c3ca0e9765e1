using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Property based API interface for PointSeries
   /// </summary>
   public interface IPointSeries : IReference, ISimObject
   {
      /// <summary>
      /// Sets the properties of point series with given properties values.
      /// </summary>
      /// <param name="doubleProperties"></param>
      /// <param name="boolProperties"></param>
      /// <param name="stringProperties"></param>
      void SetProperties(
         Dictionary<string, double> doubleProperties,
         Dictionary<string, bool> boolProperties,
         Dictionary<string, string> stringProperties);

      /// <summary>
      /// Returns the strings present in point series instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, string> GetTimeSeriesStrings();

      /// <summary>
      /// Returns the doubles present in point series instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, double> GetTimeSeriesDoubles();

      /// <summary>
      /// Returns the bools present in point series instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, bool> GetTimeSeriesBools();
   }
}
