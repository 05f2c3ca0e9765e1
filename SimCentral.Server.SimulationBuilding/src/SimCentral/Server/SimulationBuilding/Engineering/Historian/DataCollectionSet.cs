/*
 * Keeps a rolling history of simulation samples: one circular buffer of sample times plus one
 * circular buffer per variable, used in step so that slot k of every buffer belongs to the same
 * sample. The Sample overloads append a time and one value per variable, matched by list position.
 * Get reads the whole window oldest first, while the CollectDataPoints and CollectSavedDataPoints
 * paths walk backward from the newest slot, gathering only samples newer than the caller's last
 * timestamp onto stacks. A reader-writer lock guards sampling and reading, but adding, removing
 * and clearing variables and SampleFromSampleCollection run without it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    public class DataCollectionSet : IDisposable
    {
        private readonly CircularBuffer<double> timeSamples;
        private readonly ReaderWriterLockSlim readerWriterLock = new ReaderWriterLockSlim();
        /// <summary>
        /// One buffer per variable, in the order the variables were added; the position here is the
        /// variable index used by Sample, Get and the collect methods.
        /// </summary>
        private readonly List<CircularBuffer<double>> valueSamples = new List<CircularBuffer<double>>();

        public DataCollectionSet(double frequency, double duration, int noOfpoints)
        {
            Frequency = frequency;
            Duration = duration;
            NoOfpoints = noOfpoints;
            // The time buffer gets -1 where value buffers get NaN, and all buffers share the
            // NoOfpoints capacity; changing NoOfpoints later does not resize buffers already
            // built.
            timeSamples = new CircularBuffer<double>(-1, NoOfpoints, -1d);
        }

        public double Frequency { get; set; }

        public int NoOfpoints { get; set; }

        public double Duration { get; set; }

        public bool IsFull => timeSamples.BufferFull;

        public double StartTimeStamp => timeSamples.LatestIndex;

        public bool IsSampled => valueSamples.Any(s => s.LatestIndex >= 0);

        public void AddPoint(int noOfPointsToBeSampled = 0)
        {
            // Zero and one both add a single variable, and larger counts add that many. Each new
            // buffer is built from the time buffer's current LatestIndex.
            if (noOfPointsToBeSampled == 0)
            {
                var circularBufferNan = new CircularBuffer<double>(timeSamples.LatestIndex, NoOfpoints, double.NaN);
                valueSamples.Add(circularBufferNan);
            }
            else
            {
                valueSamples.AddRange(
                    Enumerable.Range(0, noOfPointsToBeSampled).Select(
                        _ => new CircularBuffer<double>(timeSamples.LatestIndex, NoOfpoints, double.NaN)));
            }
        }

        public void SetBufferFullStatus(bool isFull)
        {
            timeSamples.BufferFull = isFull;
            foreach (var c in valueSamples)
            {
                c.BufferFull = isFull;
            }
        }

        public void RemoveVariable(int index)
        {
            // Removing from an empty set does nothing; otherwise an out-of-range index throws from
            // the list.
            if (valueSamples.Count == 0)
            {
                return;
            }

            valueSamples[index].Clear();
            valueSamples.RemoveAt(index);
            // With no variables left the stored times serve no row, so the time buffer is emptied
            // too.
            if (valueSamples.Count == 0)
            {
                timeSamples.Clear();
            }
        }

        public void Sample(double timeSample, List<IPoint> points)
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                timeSamples.Add(timeSample);
                var c = points.Count;
                // points[i] goes to variable i, so points must follow variable order and be no
                // longer than valueSamples; each iteration writes a different buffer, which lets
                // the loop run in parallel under one write lock.
                Parallel.For(0, c, i => { valueSamples[i].Add(points[i].Value); });
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        public void SampleFromSampleCollection(
            double timeSample,
            List<List<double>> sampleData,
            int index,
            Dictionary<string, int> indexMap,
            List<string> pointList,
            ISimulationInternal simulation)
        {
            // Column 0 of sampleData[index] is not read; point i's value comes from column i + 1,
            // and timeSample supplies the time.
            timeSamples.Add(timeSample);
            for (int c = pointList.Count, i = 0; i < c; i++)
            {
                // indexMap caches each point name's variable index, including -1 for names with no
                // variable, so the name lookup runs once per name and unmatched points are skipped
                // afterwards.
                if (indexMap.TryGetValue(pointList[i], out var indexValue))
                {
                    if (indexValue > -1)
                    {
                        valueSamples[indexValue].Add(sampleData[index][i + 1]);
                    }
                }
                else
                {
                    HistoryConnectedVariableUtils.GetVariableNameFromObjectName(pointList[i], simulation, out var valueIndex);
                    if (valueIndex > -1)
                    {
                        valueSamples[valueIndex].Add(sampleData[index][i + 1]);
                    }

                    indexMap[pointList[i]] = valueIndex;
                }
            }
        }

        public void Sample(DataCollectionSet dataCollectionSet)
        {
            readerWriterLock.EnterWriteLock();
            try
            {
                // Copies each buffer's OverFlowedItem from the other set, matching variables by
                // position; the other set's variable count drives the loop.
                timeSamples.Add(dataCollectionSet.timeSamples.OverFlowedItem);
                var c = dataCollectionSet.valueSamples.Count;
                Parallel.For(0, c, i =>
                {
                    valueSamples[i].Add(dataCollectionSet.valueSamples[i].OverFlowedItem);
                });
            }
            finally
            {
                readerWriterLock.ExitWriteLock();
            }
        }

        public List<List<double>> Get()
        {
            readerWriterLock.EnterReadLock();
            try
            {
                // Starting one slot after LatestIndex and wrapping at Count yields rows oldest
                // first: with Count 4 and LatestIndex 1 the rows come from slots 2, 3, 0, 1. Each
                // row is the time followed by every variable's value at that slot.
                var i = timeSamples.LatestIndex;
                var c = 0;
                var ct = timeSamples.Count;
                var data = new List<List<double>>(ct);
                for (; c != ct; c++)
                {
                    i++;
                    if (i == ct)
                    {
                        i = 0;
                    }

                    var list = new List<double>(1 + valueSamples.Count) { timeSamples[i] };
                    for (var j = 0; j < valueSamples.Count; j++)
                    {
                        list.Add(valueSamples[j][i]);
                    }

                    data.Add(list);
                }

                return data;
            }
            finally
            {
                readerWriterLock.ExitReadLock();
            }
        }

        public void Clear()
        {
            timeSamples.Clear();
            valueSamples.Clear();
        }

        public void Reset()
        {
            foreach (var c in valueSamples)
            {
                c.Clear();
            }

            timeSamples.Clear();
        }

        public Tuple<List<Stack<double>>, double> CollectDataPoints(
            List<int> points,
            double lastCollectedTimeStamp)
        {
            var stack = new List<Stack<double>>();
            InitializeStack(points, stack);
            // stack[0] receives times and stack[j + 1] the values of variable points[j]; values
            // are pushed newest first, so popping returns them oldest first.
            var currentIndex = timeSamples.LatestIndex;
            var dataPoints = CollectDataPoints(points, stack, lastCollectedTimeStamp, currentIndex);
            // The returned time is the newest sample time, or -1 when nothing has been sampled.
            var startTime = currentIndex > -1 ? timeSamples[currentIndex] : -1;
            return new Tuple<List<Stack<double>>, double>(dataPoints, startTime);
        }

        public List<Stack<double>> CollectDataPoints(
            IReadOnlyList<int> points,
            List<Stack<double>> stack,
            double lastCollectedTimeStamp)
        {
            // The caller supplies stacks laid out as InitializeStack builds them: one for times
            // plus one per entry in points.
            return CollectDataPoints(points, stack, lastCollectedTimeStamp, timeSamples.LatestIndex);
        }

        private List<Stack<double>> CollectDataPoints(
            IReadOnlyList<int> points,
            List<Stack<double>> stack,
            double lastCollectedTimeStamp,
            int currentIndex)
        {
            // Check if there is any data
            if (timeSamples.LatestIndex < 0)
            {
                return stack;
            }

            // Collect only new values (as the circular buffer size could be larger than no of values)
            while (timeSamples[currentIndex] > lastCollectedTimeStamp)
            {
                // Add value to stack
                var isEnd = AddValueToStack(points, stack, ref currentIndex);
                // Each pass pushes one sample and steps back a slot; the walk ends at the first
                // sample not newer than lastCollectedTimeStamp or after a full lap. With times 1,
                // 2, 3, 4 in slots 0 to 3, LatestIndex 3 and a last timestamp of 2, it pushes 4
                // then 3 and stops at slot 1.
                if (isEnd)
                {
                    break;
                }
            }

            return stack;
        }

        public Tuple<List<Stack<double>>, double> CollectSavedDataPoints(
            List<int> points,
            double lastCollectedTimeStamp,
            double timeSpan)
        {
            var stack = new List<Stack<double>>();
            InitializeStack(points, stack);
            var currentIndex = timeSamples.LatestIndex;
            // endTime falls back to 0 on an empty buffer, where the private overload returns at
            // once.
            var endTime = currentIndex > -1 ? timeSamples[currentIndex] : 0;
            var dataPoints = CollectSavedDataPoints(
                points,
                stack,
                lastCollectedTimeStamp,
                currentIndex,
                endTime,
                timeSpan);
            return new Tuple<List<Stack<double>>, double>(dataPoints, endTime);
        }

        public List<Stack<double>> CollectSavedDataPoints(
            IReadOnlyList<int> points,
            List<Stack<double>> stack,
            double lastCollectedTimeStamp,
            double endTime,
            double timeSpan)
        {
            return CollectSavedDataPoints(
                points,
                stack,
                lastCollectedTimeStamp,
                timeSamples.LatestIndex,
                endTime,
                timeSpan);
        }

        private List<Stack<double>> CollectSavedDataPoints(
            IReadOnlyList<int> points,
            List<Stack<double>> stack,
            double lastCollectedTimeStamp,
            int currentIndex,
            double endTime,
            double timeSpan)
        {
            // Check if there is any data
            if (timeSamples.LatestIndex < 0)
            {
                return stack;
            }

            // Collect only new values (as the circular buffer size could be larger than no of values)
            while (timeSamples[currentIndex] > lastCollectedTimeStamp &&
                   endTime - timeSamples[currentIndex] <= timeSpan)
            {
                // Add value to stack
                var isEnd = AddValueToStack(points, stack, ref currentIndex);
                // Besides the timestamp test, the walk stops once a sample is more than timeSpan
                // older than endTime: with endTime 10 and timeSpan 3, samples at 10, 9, 8 and 7
                // are taken and 6 ends it.
                if (isEnd)
                {
                    break;
                }
            }

            return stack;
        }

        private bool AddValueToStack(
            IReadOnlyList<int> points,
            List<Stack<double>> stack,
            ref int currentIndex)
        {
            // The read lock is taken per sample, so a write can occur between steps of a longer
            // walk.
            readerWriterLock.EnterReadLock();
            try
            {
                stack[0].Push(timeSamples[currentIndex]);
                for (var j = 0; j < points.Count; j++)
                {
                    stack[j + 1].Push(valueSamples[points[j]][currentIndex]);
                }
            }
            finally
            {
                readerWriterLock.ExitReadLock();
            }

            --currentIndex;
            if (currentIndex < 0)
            {
                // Wrapping here uses NoOfpoints, whereas Get wraps at the buffer's Count.
                currentIndex = NoOfpoints - 1;
            }

            // Reaching LatestIndex again means every slot has been visited, which ends the walk
            // even if all times are still newer.
            return currentIndex == timeSamples.LatestIndex;
        }

        private static void InitializeStack(IReadOnlyCollection<int> points, ICollection<Stack<double>> stack)
        {
            var stack1 = new Stack<double>();
            stack.Add(stack1);
            for (var i = 0; i < points.Count; i++)
            {
                var stack2 = new Stack<double>();
                stack.Add(stack2);
            }
        }

        /// <summary>
        ///     Release allocated resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        ///     Dispose override, to dispose RW lock object.
        /// </summary>
        /// <param name="disposing">Set to true to dispose RW lock object.</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the lock is released, and only on the explicit Dispose path.
            if (!disposing)
            {
                return;
            }
            readerWriterLock.Dispose();
        }
    }
}
