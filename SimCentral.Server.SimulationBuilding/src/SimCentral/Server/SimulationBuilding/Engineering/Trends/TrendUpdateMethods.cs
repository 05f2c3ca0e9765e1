using System.Linq;

using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;

using SimCentral.Server.Shared;

namespace SimCentral.Server.SimulationBuilding.Engineering.Trends {
    /// <summary>
    /// Trend Time Series related logic is in this file(separated from creating trend logic for better readability)
    /// </summary>
    public static class TrendUpdateMethods {
        /// <summary>
        /// Called when a trended variable is removed; performs no work.
        /// </summary>
        /// <param name="work">work in progress</param>
        /// <param name="variablePrimaryKey">variable key</param>
        /// <param name="trend">trend obj</param>
        public static void RemoveTrendTimeSeriesAndUpdateWork(WorkInProgress work, PrimaryKey variablePrimaryKey, Trend trend) {
        }

        /// <summary>
        /// A null work object is allowed; the change is then made without being recorded.
        /// </summary>
        private static void AddRemovedItemToWork(WorkInProgress work, TrendTimeSeries trendTimeSeries) {
            if (work != null) {
                work.AddRemovedItem(trendTimeSeries);
            }
        }
        private static void AddNewItemToWork(WorkInProgress work, TrendTimeSeries trendTimeSeries) {
            if (work != null) {
                work.AddNewItem(trendTimeSeries);
            }
        }

        /// <summary>
        /// adding new trendTimeSeries
        /// </summary>
        /// <param name="workInProgress">work</param>
        /// <param name="variableFullName">variable name, kept that way for backup</param>
        /// <param name="trend">trend object</param>
        /// <param name="source">source trend time series</param>
        public static void AddNewTrendTimeSeriesToWork(WorkInProgress workInProgress, string variableFullName, Trend trend, TrendTimeSeries source) {
            // The copy constructor registers the new series with the data historian and binds it
            // to the new name.
            TrendTimeSeries newTrendTimeSeries = new TrendTimeSeries(trend, variableFullName, source);
            newTrendTimeSeries.ReferencesType = source.ReferencesType;
            trend.TrendTimeSeriesCollection.Add(newTrendTimeSeries);
            AddNewItemToWork(workInProgress, newTrendTimeSeries);
        }

        /// <summary>
        /// auto refresh Trend after rename variable
        /// </summary>
        /// <param name="trend">trend object</param>
        /// <param name="oldFullName">old variable full name</param>
        /// <param name="newFullName">new variable full name</param>
        /// <param name="workInProgress">work in progress</param>
        public static void RenameTrendTimeSeries(Trend trend, string oldFullName, string newFullName, WorkInProgress workInProgress) {
            // If no series has the old name, nothing changes. Otherwise the old series is removed
            // and a copy under the new name is added at the end of the collection, with its
            // settings kept.
            TrendTimeSeries removedTrendTimeSeries = trend.RemoveTrendTimeSeries(oldFullName);
            if (removedTrendTimeSeries != null) {
                AddRemovedItemToWork(workInProgress, removedTrendTimeSeries);
                AddNewTrendTimeSeriesToWork(workInProgress, newFullName, trend, removedTrendTimeSeries);
            }
        }
    }
}
