namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System;
    using System.Collections.Generic;
    using SimCentral.Server.Solver.Interfaces;

    /// <summary>
    /// Sample history for the points being tracked. It is disposable, so it must be disposed once
    /// the simulation that owns it is finished with it.
    /// </summary>
    public interface IDataHistory : ISampleDataCollection, IDisposable
    {
        /// <summary>
        /// The tracked points, returned as the live list. A caller that changes it changes the
        /// history directly.
        /// </summary>
        List<IPoint> Points { get; }

        /// <summary>
        /// Adds one point to the tracked set.
        /// </summary>
        void AddPoint(IPoint point);

        /// <summary>
        /// Adds several points in one call.
        /// </summary>
        void AddPoints(IEnumerable<IPoint> newPoints);

        /// <summary>
        /// Collects history for the named points within the given time span. Item1 holds one stack
        /// of values per point and Item2 holds the matching names, with both lists in the same
        /// order.
        /// </summary>
        Tuple<List<Stack<double>>, List<string>> CollectActiveHistoryDataPoints(List<string> fullNames, ulong id, double timeSpan);

        /// <summary>
        /// Like CollectActiveHistoryDataPoints but with no time span. Item1 and Item2 stay in the
        /// same order.
        /// </summary>
        Tuple<List<Stack<double>>, List<string>> CollectDataPoints(List<string> fullNames, ulong id);

        /// <summary>
        /// Stops tracking the point with this object id.
        /// </summary>
        void RemovePoint(long objectId);

        /// <summary>
        /// Stops tracking the point with this name, for callers that only have the name.
        /// </summary>
        void RemovePoint(string objectName);

        // Adds a new vector of sample values the the data history.
        void InsertSample();

        // Returns the count of the fully specified data points
        int GetPoints(DataSetType dataSetType);

        // Clear the solver history.
        void Clear();

        /// <summary>
        /// Replaces the sampling configuration used by this history.
        /// </summary>
        void SetConfiguration(IHistoryConfigurations historyConfigurations);

        /// <summary>
        /// Ensures no datapoints availalble at the current uniqueRunId in history.
        /// Option to guarantee a 0 initialization in the first iteration of initialization or simulation.
        /// </summary>
        void ResetHistoryBuffer();

        /// <summary>
        /// Obtain access to the current buffered history, sorted by DataSetType.
        /// </summary>
        /// <returns>Dictionary collecting history values inside lists for each data set type.</returns>
        Dictionary<DataSetType, List<List<double>>> GetSamplesDataSetWise();

        /// <summary>
        /// Perform down sampling of history on request for plotting.
        /// </summary>
        void SampleFromDataSet(
            DataSetType dataSetType,
            IList<double> timeSamples,
            List<List<double>> sample,
            List<string> pointNames);

        /// <summary>
        /// Gets a map of model info (id + index) to unique id in this data history.
        /// Useful for converting an id reference to the unique identifier so cached state values / stale status can be processed.
        /// </summary>
        Dictionary<Tuple<long, short>, long> UniqueIdMap { get; }

        /// <summary>
        /// Gets a map of model info (id + index) to unique id in this data history.
        /// </summary>
        Dictionary<Tuple<long, short>, long> CachedConnectedVariableUniqueIdMap
        {
            // Read only. Keyed by object id and element index, like UniqueIdMap.
            get;
        }

        /// <summary>
        /// Converts the input model info string to a unique id
        /// if it is part of the history tracking list.
        /// </summary>
        /// <param name="objectId">The object id.</param>
        /// <param name="index">The index.</param>
        /// <returns>unique id associated with model name, otherwise returns input id.</returns>
        long GetUniqueId(long objectId, short index);

        /// <summary>
        /// Same lookup as GetUniqueId but against CachedConnectedVariableUniqueIdMap.
        /// </summary>
        long GetConnectedVariableUniqueId(long objectId, short index);

        /// <summary>
        /// Renames point names that contain the old model name, so the history keeps matching the
        /// renamed model.
        /// </summary>
        void UpdatePointNamesOnModelRename(string oldModelName, string newModelName);
    }
}
