using System.Collections.Generic;
using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
   /// <summary>
   /// Property base API for PlotAxis
   /// </summary>
   public interface IPlotAxis : ISimObject
   {
      /// <summary>
      /// Sets the properties of axis with given properties values.
      /// </summary>
      /// <param name="doubleProperties"></param>
      /// <param name="boolProperties"></param>
      /// <param name="stringProperties"></param>
      void SetAxis(
         Dictionary<string, double> doubleProperties,
         Dictionary<string, bool> boolProperties,
         Dictionary<string, string> stringProperties);

      /// <summary>
      /// Returns the strings present in axis instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, string> GetAxisStrings();

      /// <summary>
      /// Returns the doubles present in axis instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, double> GetAxisDoubles();

      /// <summary>
      /// Returns the bools present in axis instance.
      /// </summary>
      /// <returns></returns>
      Dictionary<string, bool> GetAxisBools();

      /// <summary>
      /// Axis title: this is the only title that is not appended to the plot name when displayed (I.E. it gets used raw).
      /// </summary>
      string AxisTitle { get; set; }

      /// <summary>
      /// Flag determining whether X or Y axis is auto scaled.
      /// </summary>
      bool Auto { get; set; }

      /// <summary>
      /// Min value of X or Y axis.
      /// </summary>
      double Min { get; set; }

      /// <summary>
      /// Max value of X or Y axis.
      /// </summary>
      double Max { get; set; }

      /// <summary>
      /// Bool variable that determines, whether axis should be flipped or not.
      /// </summary>
      bool Flipped { get; set; }

      /// <summary>
      /// Axis name of X or Y axis 
      /// </summary>
      string AxisName { get; }
   }
}
