using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    /// <summary>
    /// Represents a IPoint that has big number of discrete values defined behind it in a List of list
    /// This IPoint object holds only the index of the values list that it should iterate over.
    /// </summary>
    public class SampleDataPoint : IPoint
    {
        private readonly List<List<double>> sampleDataCollection;
        /// <summary>
        /// The constructor always overwrites this initializer, with -1 when no column is given.
        /// </summary>
        private readonly int objectIndex = 1;
        private int currentIndex = 0;

        public SampleDataPoint(List<List<double>> sampleDataCollection, int objectIndex = -1)
        {
            this.sampleDataCollection = sampleDataCollection;
            this.objectIndex = objectIndex;
        }

        public long ObjectId { get { return -1; } }

        public long UniqueId { get { return -1; } }

        public string ObjectName { get { return string.Empty; } }
        public string OriginalFullName { get { return string.Empty; } }

        public double Value
        {
            get
            {
                // A negative column index means the point has no sample column, so it yields NaN
                // and does not advance the cursor.
                if (objectIndex < 0)
                    return double.NaN;

                // Each read returns row currentIndex of this point's column and moves to the next
                // row, so the Nth read of Value is sample row N-1; Reset rewinds to the first row.
                var data = sampleDataCollection[currentIndex][objectIndex];
                currentIndex++;
                return data;
            }
        }

        /// <summary>
        /// Bounds-checked lookup by row and column that returns NaN instead of throwing when either
        /// index is past the end; negative indices are not guarded.
        /// </summary>
        public double GetValue(int index1, int index2)
        {
            if (sampleDataCollection.Count > index1 && sampleDataCollection[index1].Count > index2)
                return sampleDataCollection[index1][index2];

            return double.NaN;
        }

        public void Reset()
        {
            currentIndex = 0;
        }
    }
}
