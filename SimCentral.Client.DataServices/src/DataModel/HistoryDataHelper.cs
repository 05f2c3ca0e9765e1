using Ixvoto.Utilities.Logging;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Client.DataServices.DataModel
{
   /// <summary>
   /// This class contains extension methods that are used to work with <see cref="ITrendTimeSeries"/>.
   /// </summary>
   static internal class HistoryDataHelper
   {
      /// <summary>
      /// Gets the trend time series  from history date.
      /// </summary>
      /// <param name="historyData">The history data.</param>
      /// <param name="trendTimeSeriesCollection">The trend time series collection.</param>
      /// <returns>The IEnumerable ofTrendTimeSeries</returns>
      static public IEnumerable<ITrendTimeSeries> GetTrendTimeSeries(this IReadOnlyList<Stack<double>> historyData, IReadOnlyCollection<ITrendTimeSeries> trendTimeSeriesCollection)
      {
         // Column layout: column 0 holds the point count and then the timestamps; every other
         // column holds its series id and then the values.
         using (var historyDataEnumerator = historyData.GetEnumerator())
         {
            // Column 0 holds timestamps, not a series, so it is passed over.
            historyDataEnumerator.MoveNext(); //Skip timestamps
            while (historyDataEnumerator.MoveNext())
            {
               var trendTimeSeriesDefinition = historyDataEnumerator.Current;
               if (trendTimeSeriesDefinition == null)
               {
                  LogUtilities.LogError("Server return an null trend definition within history data");
                  continue; 
               }
               // Peek reads the id that sits on top of each value column.
               var trendTimeSeriesId = trendTimeSeriesDefinition.Peek();
               var trendTimeSeries = trendTimeSeriesCollection.FirstOrDefault(a => a.ObjectId == trendTimeSeriesId);
               if (trendTimeSeries == null)
               {
                  LogUtilities.LogError("Server return an unknown trend id {0} within history data", trendTimeSeriesId);
                  continue;
               }
               yield return trendTimeSeries;               
            }
         }
      }

      /// <summary>
      /// Reads the trend data.
      /// </summary>
      /// <param name="historyData">The history data.</param>
      /// <param name="trendTimeSeries">The trend time series.</param>
      static public IEnumerable<PlotDataPoint> ReadTrendData(this IReadOnlyList<Stack<double>> historyData, ITrendTimeSeries trendTimeSeries)
      {
         var timeStampSet = historyData[0];
         // First throws when no column carries this series id; the series should come from
         // GetTrendTimeSeries.
         var valueSet = historyData.Skip(1).First(a => a.Peek() == trendTimeSeries.ObjectId);

         using (var timeStampEnumerator = timeStampSet.GetEnumerator())
         using (var trendDataEnumerator = valueSet.GetEnumerator())
         {
            timeStampEnumerator.MoveNext();
            trendDataEnumerator.MoveNext();

            // The first timestamp entry is the point count, stored as a double.
            var pointCount = timeStampEnumerator.Current;
            var previousTimeStamp = Double.MinValue;
            // Stops at the point count or at whichever column ends first.
            while (pointCount > 0 && timeStampEnumerator.MoveNext() && trendDataEnumerator.MoveNext())
            {
               // NaN values are dropped, and so is any point whose time does not move past the
               // last one kept. For times 1,2,2,3 only 1,2,3 are yielded.
               if (!double.IsNaN(trendDataEnumerator.Current) && previousTimeStamp < timeStampEnumerator.Current)
               {
                  previousTimeStamp = timeStampEnumerator.Current;
                  yield return new PlotDataPoint { XValue = timeStampEnumerator.Current, Value = trendDataEnumerator.Current };
               }
               --pointCount;
            }
         }
      }

      /// <summary>
      /// Create history data from the time stamps.
      /// </summary>
      /// <param name="timeStamps">The time stamps.</param>
      static public List<Stack<double>> CreateHistoryData(params double[] timeStamps)
      {
         // The items are reversed so that popping gives them in their first order, with the count
         // pushed on top; for times 5,6 the stack reads 2,5,6.
         var timeStampsStack = new Stack<double>(timeStamps.Reverse());
         timeStampsStack.Push(timeStamps.Length);
         return new List<Stack<double>> { timeStampsStack };
      }

      /// <summary>
      /// Add a column to history data collection.
      /// </summary>
      /// <param name="historyData">The history data.</param>
      /// <param name="timeSeriesId">The time series identifier.</param>
      /// <param name="timeSeriesValues">The time series values.</param>
      static public void AddTimeSeriesData(this IList<Stack<double>> historyData, long timeSeriesId, params double[] timeSeriesValues)
      {
         var timeStampsStack = new Stack<double>(timeSeriesValues.Reverse());
         // The id goes on top, ahead of the values, for the same order that ReadTrendData expects.
         timeStampsStack.Push(timeSeriesId);
         historyData.Add(timeStampsStack);
      }
   }
}
