/*
 * Gives per-point access to saved sample rows of a SampleDataCollection, turning a point's column
 * into a time-to-value dictionary the first time that point is asked for. NameMap maps each name
 * in the parent's PointNamesData to its column, and AddData reads the row's first value as the
 * time and the value at index + 1 as the sample.
 */
using System;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Historian
{
    /// <summary>
    /// Holds the samples of saved sample data per point name.
    /// </summary>
    public class PointDataContainer
    {
        private readonly SampleDataCollection parent;
        private Dictionary<string, int> nameMap;
        private Dictionary<string, Dictionary<double, double>> data;


        public PointDataContainer(SampleDataCollection sampleDataCollection)
        {
            parent = sampleDataCollection;
        }

        private Dictionary<string, int> NameMap
        {
            get
            {
                var map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                for (var index = 0; index < parent.PointNamesData.Count; index++)
                    map.Add(parent.PointNamesData[index], index);
                // The first map built is kept, so names added to the parent later are not seen;
                // Add throws on names that differ only in case.
                return nameMap ?? (nameMap = map);
            }
        }

        private Dictionary<string, Dictionary<double, double>> Data
        {
            get { return data ?? (data = new Dictionary<string, Dictionary<double, double>>(StringComparer.OrdinalIgnoreCase)); }
        }


        public bool ContainsKey(string key)
        {
            // An unknown key is loaded on demand, so a true result also means the point's data is
            // now cached.
            return Data.ContainsKey(key) || AddData(key);
        }

        /// <summary>
        /// Gets the time-value samples of the given point.
        /// </summary>
        public Dictionary<double, double> GetValue(string fullName)
        {
            if (Data.TryGetValue(fullName, out var dictionary))
                return dictionary;
            AddData(fullName);

            // For a name the parent does not hold, AddData stores nothing and this indexer throws
            // KeyNotFoundException.
            return Data[fullName];
        }

        private bool AddData(string key)
        {
            if (!NameMap.TryGetValue(key, out var index))
                return false;

            var name = parent.PointNamesData[index];
            var point = new Dictionary<double, double>();
            foreach (var data in parent.SampleDataData)
                point[data[0]] = data[index + 1];

            // Stored under the parent's spelling of the name; Data ignores case, so any casing
            // finds it. A repeated time overwrites the earlier value.
            Data[name] = point;
            return true;
        }

    }
}
