/*
 * Keeps a time history of values for a list of points in three DataCollectionSet tiers: fast,
 * medium and slow. InsertSample runs once per simulation step and writes into the fast tier when
 * the simulation time lines up with the fast frequency. Once the fast tier is full, the medium
 * tier samples from it, and the slow tier samples from a full medium tier in the same way. The
 * position of each point in Points is its column in all three tiers, so every add and remove
 * updates the list, the tiers and the name and id maps together. Readers pull data by point name,
 * and each reader id can resume where its last read ended.
 */
using Ixvoto.Utilities.Logging;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    /// <summary>
    /// Represents a class storing history data.
    /// </summary>
    public class NewDataHistory : IDataHistory, ISampleDataCollection, IDisposable
    {
        #region class members

        /// <summary>
        /// Order matters: a point's position here is the column index used by fast, medium and slow
        /// and stored in historyIndexMap and trendIndexMap.
        /// </summary>
        private readonly List<IPoint> points = new List<IPoint>();
        /// <summary>
        /// Key is (ObjectId, ElementIndex) of a point and value is its UniqueId; a later point with
        /// the same key replaces the entry.
        /// </summary>
        private readonly Dictionary<Tuple<long, Int16>, long> uniqueIdMap = new Dictionary<Tuple<long, Int16>, long>();
        /// <summary>
        /// This class only removes or clears entries here; the map is exposed through
        /// CachedConnectedVariableUniqueIdMap for filling from outside.
        /// </summary>
        private readonly Dictionary<Tuple<long, Int16>, long> cachedConnectedVariableUniqueIdMap = new Dictionary<Tuple<long, Int16>, long>();
        /// <summary>
        /// Cache from a requested name to a position in Points, filled lazily by GetPointDetails
        /// and rebuilt by AdjustIndex after removals; case-insensitive.
        /// </summary>
        private readonly Dictionary<string, int> trendIndexMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<long, int> indexMap = new Dictionary<long, int>();
        /// <summary>
        /// Point name to position in Points, set on add and shifted down on removal; passed to the
        /// tiers when sampling from an external collection.
        /// </summary>
        private readonly Dictionary<string, int> historyIndexMap = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Per reader id, the fast-tier timestamp reached by that reader's last collection; -1
        /// means start from the beginning.
        /// </summary>
        private readonly Dictionary<ulong, double> lastCollectedTimeStamp = new Dictionary<ulong, double>();
        private readonly IVariableInstance timeVariable;
        private readonly IParameterInstance dt;
        private readonly ISimulation simulation;

        /// <summary>
        /// These stay null until SetConfiguration runs from the constructor, which is why Dispose
        /// checks each one for null.
        /// </summary>
        private double fastDurationTo;
        private DataCollectionSet fast;
        private DataCollectionSet medium;
        private DataCollectionSet slow;

        #endregion

        /// <summary>
        /// Time and Dt are captured once from the simulation; InsertSample reads them on every
        /// call.
        /// </summary>
        public NewDataHistory(ISimulation simulation, IHistoryConfigurations historyConfigurations)
        {
            this.simulation = simulation;
            this.timeVariable = simulation.Time;
            this.dt = simulation.Dt;
            SetConfiguration(historyConfigurations);
        }

        #region properties

        /// <summary>
        /// Gets data history point parameter.
        /// </summary>
        public List<IPoint> Points
        {
            get
            {
                return points;
            }
        }

        /// <summary>
        /// Gets data History point names.
        /// </summary>
        public IEnumerable<string> PointNames
        {
            get { return points.Select(p => p.ObjectName); }
        }

        /// <summary>
        /// Gets a mapping from global Id of the object containing the variables to a unique Id assigned to each variable by the Index Compiler.
        /// </summary>
        public Dictionary<Tuple<long, Int16>, long> UniqueIdMap { get { return uniqueIdMap; } }

        /// <summary>
        /// Gets a mapping from global Id of the object containing the variables to a unique Id assigned 
        /// to each variable connected variable by the Index Compiler.
        /// </summary>
        public Dictionary<Tuple<long, Int16>, long> CachedConnectedVariableUniqueIdMap { get { return cachedConnectedVariableUniqueIdMap; } }
        #endregion

        /// <summary>
        /// Checks if any data is present for trend.
        /// </summary>
        /// <returns>Retruns false or true depending upon data is present or not.</returns>
        public bool IsDataPresent()
        {
            // Throws if called before fast exists, but the constructor always creates it through
            // SetConfiguration.
            return points.Count > 0 && fast.IsSampled;
        }

        /// <summary>
        /// Gets unique id of the index compiled variable based on objectId and index instance.
        /// </summary>
        public long GetUniqueId(long objectId, Int16 index)
        {
            // Returns -1 when no point was added with this (objectId, index) pair.
            Tuple<long, Int16> key = Tuple.Create(objectId, index);
            if (!uniqueIdMap.ContainsKey(key))
            {
                return -1;
            }
            return uniqueIdMap[key];
        }

        /// <summary>
        /// Gets unique id of the index compiled variable connected to the given variable based on objectId and index instance.
        /// </summary>
        public long GetConnectedVariableUniqueId(long objectId, Int16 index)
        {
            Tuple<long, Int16> key = Tuple.Create(objectId, index);
            // Returns -1 when no connected variable is cached for the pair.
            if (!cachedConnectedVariableUniqueIdMap.ContainsKey(key))
            {
                return -1;
            }

            return cachedConnectedVariableUniqueIdMap[key];
        }

        /// <summary>
        /// Adds a trend point.
        /// </summary>
        public void AddPoint(IPoint point)
        {
            AddPointAndMapIndex(point);
        }

        private void AddPointAndMapIndex(IPoint point)
        {
            // Only INewPoint implementations are accepted; any other IPoint makes this cast throw
            // InvalidCastException.
            var npoint = (INewPoint)point;
            this.uniqueIdMap[Tuple.Create(((IPoint)npoint).ObjectId, npoint.ElementIndex)] = point.UniqueId;
            this.indexMap[point.UniqueId] = 0;
            // Points.Count read before the Add equals the new point's position, e.g. the third
            // point added gets 2.
            this.historyIndexMap[((IPoint)npoint).ObjectName] = Points.Count;
            Points.Add(point);
            // Each tier receives a column for the new point so its column count stays in step with
            // Points.
            this.fast.AddPoint(0);
            this.medium.AddPoint(0);
            this.slow.AddPoint(0);
        }

        /// <summary>
        /// Updates point names on model rename
        /// </summary>
        public void UpdatePointNamesOnModelRename(String oldModelName, String newModelName)
        {
            // The dot is part of the prefix, so a model named "Plant" does not match a point under
            // "Plant2".
            string prefix = oldModelName + ".";

            // The points walked here are those of the simulation's data history, reached by
            // casting the simulation to ISimulationInternal.
            foreach (IPoint point in ((ISimulationInternal)simulation).DataHistory.Points)
            {
                string pointName = point.ObjectName;
                if (pointName.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))  // Ignore case for in name before '.'
                {
                    // The text from the dot onward is kept, e.g. old "Plant", new "Site", point
                    // "plant.Pump1.Flow" gives "Site.Pump1.Flow".
                    string newPointName = newModelName + pointName.Substring(oldModelName.Length);
                    ((NewPoint)point).ObjectName = newPointName;
                    int mappedIndex;
                    // Both maps ignore case, so the entry stored under the old spelling is found,
                    // removed and re-added under the new name with the same position.
                    if (this.historyIndexMap.TryGetValue(pointName, out mappedIndex))
                    {
                        this.historyIndexMap.Remove(pointName);
                        this.historyIndexMap[newPointName] = mappedIndex;
                    }

                    if (this.trendIndexMap.TryGetValue(pointName, out mappedIndex))
                    {
                        this.trendIndexMap.Remove(pointName);
                        this.trendIndexMap[newPointName] = mappedIndex;
                    }
                }
            }
        }

        /// <summary>
        /// Adds new points to the current points list
        /// </summary>
        public void AddPoints(IEnumerable<IPoint> newPoints)
        {
            foreach (IPoint point in newPoints)
            {
                AddPoint(point);
            }
        }

        /// <summary>
        /// Removes trend defined with given object id.
        /// </summary>
        /// <param name="objectId">Object Id for Trend Point</param>
        public void RemovePoint(long objectId)
        {
            // Only the first point with this ObjectId is removed.
            int index = Points.FindIndex((IPoint v) => { return v.ObjectId == objectId; });
            if (index < 0)
            {
                return;
            }
            RemovePoint(index);
        }

        /// <summary>
        /// Removes trend for given object name.
        /// </summary>
        /// <param name="objectName">Object name for Trend Point</param>
        public void RemovePoint(string objectName)
        {
            // This search compares names case-sensitively, unlike the name maps, which ignore
            // case.
            int index = Points.FindIndex((IPoint v) => { return v.ObjectName == objectName; });
            if (index < 0)
            {
                return;
            }
            RemovePoint(index);
        }

        private void RemovePoint(int index)
        {
            // Must run before RemoveAt because it reads the name and ids of the point still at
            // this index.
            this.RemovePointIndexMap(index);
            Points.RemoveAt(index);
            fast.RemoveVariable(index);
            medium.RemoveVariable(index);
            slow.RemoveVariable(index);
            // After the list has shifted, cached trend positions are recomputed by searching for
            // each cached name.
            AdjustIndex();
        }

        private void RemovePointIndexMap(int index)
        {
            try
            {
                var name = Points[index].ObjectName;
                this.trendIndexMap.Remove(name);
                this.historyIndexMap.Remove(name);
                // Every later point moves down one place, e.g. with A, B and C at 0, 1 and 2,
                // removing B moves C to 1; the keys are copied to a list first because the
                // dictionary is changed inside the loop.
                foreach (var key in this.historyIndexMap.Where(h => h.Value > index).Select(h => h.Key).ToList())
                {
                    this.historyIndexMap[key] = this.historyIndexMap[key] - 1;
                }
                this.indexMap.Remove(Points[index].UniqueId);
                var nPoint = (NewPoint)Points[index];
                UniqueIdMap.Remove(Tuple.Create(nPoint.ObjectId, nPoint.ElementIndex));
                // Every connected-variable entry that points to the removed UniqueId is dropped,
                // collected into a list first so the dictionary can be changed safely.
                foreach (var toBeRemoved in CachedConnectedVariableUniqueIdMap.Where(c => c.Value == nPoint.UniqueId).ToList())
                {
                    CachedConnectedVariableUniqueIdMap.Remove(toBeRemoved.Key);
                }

            }
            catch (KeyNotFoundException exception)
            {
                // A missing key is logged and the rest of the map cleanup is skipped, but
                // RemovePoint still removes the point and its tier columns.
                LogUtilities.LogError(exception);
            }
        }

        private void AdjustIndex()
        {
            try
            {
                // Keys are copied because the loop writes back into trendIndexMap, and changing a
                // dictionary while enumerating it would throw.
                var fullNames = new List<string>(this.trendIndexMap.Keys);
                foreach (var fullName in fullNames)
                {
                    var index = Points.FindIndex(p => p.ObjectName == fullName);
                    if (index >= 0)
                    {
                        this.trendIndexMap[fullName] = index;
                    }
                }
            }
            catch (KeyNotFoundException exception)
            {
                LogUtilities.LogError(exception);
            }
        }

        #region HistoryQuery support methods

        /// <summary>
        /// Collect Active Run Data
        /// </summary>
        /// <param name="fullNames">Point names</param>
        /// <param name="id">id</param>
        /// <param name="timeSpan">timeSpan each call makes</param>
        /// <returns>sample list and history names list</returns>
        public Tuple<List<Stack<double>>, List<string>> CollectActiveHistoryDataPoints(List<string> fullNames, ulong id, double timeSpan)
        {
            // Forcing -1 makes every call read from the start of the buffers, whatever a previous
            // read with this id reached.
            this.lastCollectedTimeStamp[id] = -1;

            if (Points.Count == 0)
            {
                // A (null, null) pair means there is nothing to return, either because no points
                // exist or because no requested name resolved to a point.
                return new Tuple<List<Stack<double>>, List<string>>(null, null);
            }

            var indicesAndPointNames = this.GetPointDetails(fullNames);
            var selectedPointsIndex = indicesAndPointNames.Item1;

            if (selectedPointsIndex.Count < 1)
            {
                return new Tuple<List<Stack<double>>, List<string>>(null, null);
            }

            var samples = this.CollectActiveHistoryDataPoints(id, selectedPointsIndex, timeSpan);
            var namesInHistory = indicesAndPointNames.Item2;

            // The id's entry is dropped after a successful read; on the early returns above it
            // stays at -1.
            this.lastCollectedTimeStamp.Remove(id);
            return new Tuple<List<Stack<double>>, List<string>>(samples, namesInHistory);
        }

        private List<Stack<double>> CollectActiveHistoryDataPoints(ulong id, List<int> selectedPointsIndex, double timeSpan)
        {
            // The tiers are chained: fast returns a pair whose first item is passed to medium and
            // whose second item is the timestamp reached, which also bounds the medium and slow
            // reads.
            var fastTimeStampAndSample = fast.CollectSavedDataPoints(selectedPointsIndex, this.lastCollectedTimeStamp[id], timeSpan);
            var mediumSamples = medium.CollectSavedDataPoints(selectedPointsIndex, fastTimeStampAndSample.Item1, this.lastCollectedTimeStamp[id], fastTimeStampAndSample.Item2, timeSpan);
            slow.CollectSavedDataPoints(selectedPointsIndex, mediumSamples, this.lastCollectedTimeStamp[id], fastTimeStampAndSample.Item2, timeSpan);

            // This stored timestamp is discarded by the public caller, which removes the id right
            // after.
            this.lastCollectedTimeStamp[id] = fastTimeStampAndSample.Item2;
            // The list handed back is the one medium produced and then passed to slow; slow's own
            // return value is not used.
            return mediumSamples;
        }

        private Tuple<List<int>, List<string>> GetPointDetails(IEnumerable<string> fullNames)
        {

            var selectedPointsIndex = new List<int>();
            var namesInHistory = new List<string>();
            foreach (string fullName in fullNames)
            {
                string variableName = fullName;
                // A name already in trendIndexMap uses its cached position without searching
                // Points.
                if (!this.trendIndexMap.ContainsKey(variableName))
                {
                    // When a name is not cached, Points is searched ignoring case first.
                    var index = Points.FindIndex(p => (p.ObjectName.Equals(variableName, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0)
                    {
                        // If no point has the name, the helper maps it to another variable name
                        // and returns that name with a position, or an index below 0 when nothing
                        // matches.
                        variableName = HistoryConnectedVariableUtils.GetVariableName(variableName, this.simulation, out index);
                    }

                    // Names that resolve to no point are skipped, so the two returned lists stay
                    // the same length and aligned.
                    if (index >= 0)
                    {
                        // The position is cached under the resolved variable name, while the
                        // caller's original full name is what is reported back.
                        AddVariableName(variableName, index, selectedPointsIndex, namesInHistory, fullName);
                    }
                }
                else
                {
                    selectedPointsIndex.Add(this.trendIndexMap[variableName]);
                    namesInHistory.Add(fullName);
                }
            }

            return new Tuple<List<int>, List<string>>(selectedPointsIndex, namesInHistory);
        }

        private void AddVariableName(string variableName, int index, List<int> indices, List<string> namesInHistory, string fullName)
        {
            // Writes the position into the cache and then reads it back into the result, keeping
            // the cache and the result the same.
            this.trendIndexMap[variableName] = index;
            indices.Add(this.trendIndexMap[variableName]);
            namesInHistory.Add(fullName);
        }

        /// <summary>
        /// This method used when saved runs are still in progressive.
        /// </summary>
        /// <param name="fullNames">full names of variables</param>
        /// <param name="id">id</param>
        /// <returns>sample list and history names</returns>
        public Tuple<List<Stack<double>>, List<string>> CollectDataPoints(List<string> fullNames, ulong id)
        {
            // The stored timestamp is kept if the id already exists, so repeated calls with the
            // same id return only new data, e.g. a first call starts at -1 and stores fast's
            // timestamp, say 12.5, which the next call then starts from.
            this.SetLastCollectedTimeStamp(id);

            if (Points.Count == 0)
            {
                return new Tuple<List<Stack<double>>, List<string>>(null, null);
            }

            var indicesAndPointNames = this.GetPointDetails(fullNames);
            var selectedPointsIndex = indicesAndPointNames.Item1;

            if (selectedPointsIndex.Count < 1)
            {
                return new Tuple<List<Stack<double>>, List<string>>(null, null);
            }

            var samples = this.CollectDataPoints(id, selectedPointsIndex);
            var namesInHistory = indicesAndPointNames.Item2;

            return new Tuple<List<Stack<double>>, List<string>>(samples, namesInHistory);
        }

        private void SetLastCollectedTimeStamp(ulong id)
        {
            if (!this.lastCollectedTimeStamp.ContainsKey(id))
            {
                // A new reader starts from the beginning of the buffers.
                this.lastCollectedTimeStamp[id] = -1;
            }
        }

        private List<Stack<double>> CollectDataPoints(ulong id, List<int> selectedPointsIndex)
        {
            // Same chain as the active-run read, but through the tiers' CollectDataPoints
            // overloads, with no time span.
            var fastTimeStampAndSample = fast.CollectDataPoints(selectedPointsIndex, this.lastCollectedTimeStamp[id]);
            var mediumSamples = medium.CollectDataPoints(selectedPointsIndex, fastTimeStampAndSample.Item1, this.lastCollectedTimeStamp[id]);
            slow.CollectDataPoints(selectedPointsIndex, mediumSamples, this.lastCollectedTimeStamp[id]);

            // The timestamp is kept so the next call with this id continues from here; only
            // ResetHistoryBuffer or Clear remove it.
            this.lastCollectedTimeStamp[id] = fastTimeStampAndSample.Item2;
            return mediumSamples;
        }


        #endregion

        /// <summary>
        /// Creates a sample of the data.
        /// </summary>
        public void InsertSample()
        {
            double currentTime = this.timeVariable.Value;
            if (Points.Count == 0)
            {
                return;
            }

            // One time step is used as the tolerance for deciding whether the current time lies on
            // a sampling interval.
            double tol = (double)this.dt.InstanceValue;
            // Sample when time is within one step of a multiple of the frequency, e.g. frequency 2
            // and dt 0.5: time 4.0 gives remainder 0 and samples, 4.5 gives 0.5, which is not
            // below 0.5, and skips; Abs covers negative times, because C# % keeps the dividend's
            // sign.
            bool remainder = Math.Abs((currentTime % this.fast.Frequency)) < tol;

            if (remainder)
            {
                this.fast.Sample(currentTime, Points);
            }

            // Medium only samples once fast is full, and it reads from the fast tier rather than
            // from the points.
            if (this.fast.IsFull && Math.Abs((currentTime % this.medium.Frequency)) < tol)
            {
                this.medium.Sample(this.fast);
            }

            // Slow takes its data from the medium tier under the same full-and-aligned rule.
            if (this.medium.IsFull && Math.Abs((currentTime % this.slow.Frequency)) < tol)
            {
                this.slow.Sample(this.medium);
            }
        }

        /// <summary>
        /// This function clears history buffer and sets sample index to zero for all the points
        /// </summary>
        public void ResetHistoryBuffer()
        {
            // Points and all name and id maps stay in place; only reader positions and the
            // buffered samples are reset.
            lastCollectedTimeStamp.Clear();
            fast.Reset();
            medium.Reset();
            slow.Reset();
        }

        /// <summary>
        /// Gets trend sample collection full status
        /// </summary>
        public bool IsFull(DataSetType dataSetType)
        {
            if (dataSetType == DataSetType.Fast)
            {
                return this.fast.IsFull;
            }

            if (dataSetType == DataSetType.Medium)
            {
                return this.medium.IsFull;
            }

            return this.slow.IsFull;
        }

        /// <summary>
        /// Gets Trend sample point size
        /// </summary>
        public int GetPoints(DataSetType dataSetType)
        {
            if (dataSetType == DataSetType.Fast)
            {
                return this.fast.NoOfpoints;
            }

            if (dataSetType == DataSetType.Medium)
            {
                return this.medium.NoOfpoints;
            }

            return this.slow.NoOfpoints;
        }

        /// <summary>
        /// Gets sample data of history.
        /// </summary>
        public List<List<double>> GetSampleData()
        {
            // Rows come in the order slow, then medium, then fast, the same layout GetBounds
            // expects for timeSamples.
            var sampleData = this.slow.Get();
            sampleData.AddRange(this.medium.Get());
            sampleData.AddRange(this.fast.Get());
            return sampleData;
        }

        /// <summary>
        /// Gets DataSet wise sample data of history.
        /// </summary>
        public Dictionary<DataSetType, List<List<double>>> GetSamplesDataSetWise()
        {
            // Each tier is read once into its own entry.
            return new Dictionary<DataSetType, List<List<double>>>
            {
                { DataSetType.Fast, this.fast.Get() },
                { DataSetType.Medium, this.medium.Get()},
                { DataSetType.Slow, this.slow.Get() }
            };
        }

        /// <summary>
        /// Finds index of collection with time span with given name.
        /// </summary>
        /// <returns>Collection Index if found else -1</returns>
        public int FindSampleIndex(string sampleName)
        {
            // No sample collection is looked up; every name gives -1.
            return -1;
        }

        #region Methods to be used for Sample series creation

        /// <summary>
        /// Clear's all data in history.
        /// </summary>
        public void Clear()
        {
            // Removes points, every map and reader positions, and clears all three tiers, unlike
            // ResetHistoryBuffer, which keeps points and maps.
            this.indexMap.Clear();
            this.historyIndexMap.Clear();
            this.trendIndexMap.Clear();
            this.uniqueIdMap.Clear();
            this.cachedConnectedVariableUniqueIdMap.Clear();
            this.lastCollectedTimeStamp.Clear();
            points.Clear();

            fast.Clear();
            medium.Clear();
            slow.Clear();
        }

        /// <summary>
        /// Samples from sample collection passed in perticular DataSet type.
        /// </summary>
        public void SampleFromDataSet(DataSetType dataSetType, IList<double> timeSamples, List<List<double>> sample, List<string> pointNames)
        {
            // Null bounds mean timeSamples holds no rows for this tier, so nothing is sampled.
            var bounds = this.GetBounds(dataSetType, timeSamples);
            if (bounds == null)
            {
                return;
            }

            // The end bound is exclusive, and only the tier matching dataSetType receives each
            // timestamp and its row index.
            for (int i = bounds.Item1; i < bounds.Item2; i++)
            {
                var timeStamp = timeSamples[i];
                if (dataSetType == DataSetType.Fast)
                {
                    fast.SampleFromSampleCollection(timeStamp, sample, i, this.historyIndexMap, pointNames, this.simulation);
                }

                if (dataSetType == DataSetType.Medium)
                {
                    medium.SampleFromSampleCollection(timeStamp, sample, i, this.historyIndexMap, pointNames, this.simulation);
                }

                if (dataSetType == DataSetType.Slow)
                {
                    this.slow.SampleFromSampleCollection(timeStamp, sample, i, this.historyIndexMap, pointNames, this.simulation);
                }
            }
        }

        internal Tuple<int, int> GetBounds(DataSetType dataSetType, IList<double> timeSamples)
        {
            switch (dataSetType)
            {
                case DataSetType.Fast:
                    return this.GetFastPointIndex(timeSamples);

                case DataSetType.Medium:
                    return this.GetMediumPointIndex(timeSamples);

                case DataSetType.Slow:
                    return this.GetSlowPointIndex(timeSamples);

                default:
                    // Any other DataSetType value throws NotImplementedException.
                    throw new NotImplementedException();
            }
        }

        internal int GetHistoryIndexInTheMap(string flattenName)
        {
            // Throws KeyNotFoundException for a name that was never added.
            return this.historyIndexMap[flattenName];
        }

        private Tuple<int, int> GetSlowPointIndex(IList<double> timeSamples)
        {
            // timeSamples holds slow rows, then medium, then fast, e.g. with 160 rows and tiers of
            // 100 fast, 50 medium and 30 slow: 160-100-50=10 is positive, start is 10-30=-20 and
            // is clamped to 0, giving slow rows [0,10).
            if (((timeSamples.Count - this.fast.NoOfpoints) - this.medium.NoOfpoints) <= 0)
            {
                return null;
            }

            var start = (timeSamples.Count - this.fast.NoOfpoints - this.medium.NoOfpoints) - this.slow.NoOfpoints;
            if (start < 0)
            {
                start = 0;
            }

            return new Tuple<int, int>(start, (timeSamples.Count - this.medium.NoOfpoints) - this.fast.NoOfpoints);
        }

        private Tuple<int, int> GetMediumPointIndex(IList<double> timeSamples)
        {
            if ((timeSamples.Count - this.fast.NoOfpoints) <= 0)
            {
                return null;
            }

            // Same example: 160-100=60, start 60-50=10, giving medium rows [10,60); with 100 rows
            // or fewer the method returns null.
            var start = (timeSamples.Count - this.fast.NoOfpoints) - this.medium.NoOfpoints;
            if (start < 0)
            {
                start = 0;
            }

            return new Tuple<int, int>(start, timeSamples.Count - this.fast.NoOfpoints);
        }

        private Tuple<int, int> GetFastPointIndex(IList<double> timeSamples)
        {
            // Fast rows are the last fast.NoOfpoints entries, e.g. [60,160) for 160 rows, or all
            // rows when there are fewer.
            var start = timeSamples.Count - this.fast.NoOfpoints;

            if (start < 0)
            {
                start = 0;
            }

            return new Tuple<int, int>(start, timeSamples.Count);
        }

        #endregion

        /// <summary>
        /// sets history configuration
        /// </summary>
        public void SetConfiguration(IHistoryConfigurations historyConfigurations)
        {
            // The configuration must supply "Fast", "Medium" and "Slow" entries.
            double fastFrequency = historyConfigurations["Fast"].Frequency;
            double mediumFrequency = historyConfigurations["Medium"].Frequency;
            double slowFrequency = historyConfigurations["Slow"].Frequency;

            this.fastDurationTo = historyConfigurations["Fast"].ToDuration;

            // Disposes the current tiers before replacing them; on the first call from the
            // constructor all three are null and are skipped.
            this.Dispose(true);
            this.InitializeDataCollectionSet(historyConfigurations, fastFrequency, mediumFrequency, slowFrequency);

            // Since the tiers were just recreated, any points already in the list are registered
            // with each new tier using the current point count.
            if (Points.Count > 0)
            {
                this.fast.AddPoint(Points.Count);
                this.medium.AddPoint(Points.Count);
                this.slow.AddPoint(Points.Count);
            }
        }

        private void InitializeDataCollectionSet(IHistoryConfigurations historyConfigurations, double fastFrequency, double mediumFrequency, double slowFrequency)
        {
            // Fast is built with its ToDuration, while medium and slow use their Duration, each
            // with its own frequency and NumberOfPoints.
            this.fast = new DataCollectionSet(fastFrequency, this.fastDurationTo, historyConfigurations["Fast"].NumberOfPoints);

            var unusedMediumFrom = historyConfigurations["Medium"].Duration;
            this.medium = new DataCollectionSet(mediumFrequency, unusedMediumFrom, historyConfigurations["Medium"].NumberOfPoints);

            var unusedSlowFrom = historyConfigurations["Slow"].Duration;
            this.slow = new DataCollectionSet(slowFrequency, unusedSlowFrom, historyConfigurations["Slow"].NumberOfPoints);
        }

        #region IDisposable

        /// <summary>
        /// Perform tasks defined by freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            // Disposes the three tiers but keeps the references, so other members still reach the
            // disposed sets afterwards.
            this.Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the unmanaged resources used by the System.Object and optionally release the managed resources.
        /// </summary>
        /// <param name="disposing"><true>/if managed resources needs to be disposed otherwise false.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Each tier is null-checked because Dispose(true) also runs from SetConfiguration,
            // before the tiers are first created.
            if (disposing)
            {
                if (fast != null)
                {
                    this.fast.Dispose();
                }

                if (medium != null)
                {
                    this.medium.Dispose();
                }

                if (slow != null)
                {
                    this.slow.Dispose();
                }
            }
        }
        #endregion
    }
}
