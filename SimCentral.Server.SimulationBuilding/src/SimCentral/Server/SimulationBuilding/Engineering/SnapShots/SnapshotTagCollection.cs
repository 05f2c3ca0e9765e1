/*
 * Holds one snapshot tag collection: a header of name, start time, span and raw CSV text, plus
 * eight parallel lists of parsed rows. AddTagCollectionData appends one row to every list, so
 * index i in each list belongs to row i. ResetIdentifiers empties the rows but keeps the header
 * and the raw text, so rows can be parsed again.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Utilities;
using System;
using System.Collections.Generic;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    public class SnapshotTagCollection : ISnapshotTagCollection
    {
        public string Name { get; }

        public DateTime StartDateTime { get; }

        public TimeSpan Span { get; }

        public string CData { get; }

        /// <summary>
        /// Read-only views over the private lists, so they show later adds and resets.
        /// </summary>
        public IReadOnlyList<string> VariablePrimaryKeys => variablePrimaryKeys;

        public IReadOnlyList<string> TagNames => tagNames;

        public IReadOnlyList<double?> TagValues => tagValues;

        public IReadOnlyList<Quality> Qualitys => qualitys;

        public IReadOnlyList<double?> ScreenedValues => screenedValues;

        public IReadOnlyList<double?> LastGoodValues => lastGoodValues;

        public IReadOnlyList<double?> MinValues => minValues;

        public IReadOnlyList<double?> MaxValues => maxValues;

        private readonly List<string> variablePrimaryKeys = new List<string>();
        private readonly List<string> tagNames = new List<string>();
        private readonly List<double?> tagValues = new List<double?>();
        private readonly List<Quality> qualitys = new List<Quality>();
        private readonly List<double?> screenedValues = new List<double?>();
        private readonly List<double?> lastGoodValues = new List<double?>();
        private readonly List<double?> minValues = new List<double?>();
        private readonly List<double?> maxValues = new List<double?>();

        public SnapshotTagCollection(string name, DateTime dateTime, TimeSpan span, string data)
        {
            this.Name = name;
            this.Span = span;
            this.StartDateTime = dateTime;
            this.CData = data;
        }

        public void ResetIdentifiers()
        {
            tagNames.Clear();
            variablePrimaryKeys.Clear();
            tagValues.Clear();
            qualitys.Clear();
            screenedValues.Clear();
            lastGoodValues.Clear();
            minValues.Clear();
            maxValues.Clear();
        }

        public void AddTagCollectionData(string[] csvDataArray)
        {
            // Empty or unparsable text gives null rather than 0, so a missing value stays
            // different from a real zero.
            double? GetNullableDouble(string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (!double.TryParse(value, out double r))
                    {
                        return null;
                    }

                    return r;
                }

                return null;
            }

            // Missing text or an unknown quality name gives Good; Enum.TryParse matches names
            // case-sensitively here.
            Quality GetQuality(string value)
            {
                if (!string.IsNullOrEmpty(value))
                {
                    if (!Enum.TryParse(value, out Quality q))
                    {
                        return Quality.Good;
                    }

                    return q;
                }

                return Quality.Good;
            }

            // A row with fewer than eight fields throws before any list is touched, so the lists
            // keep equal lengths; fields beyond the eighth are ignored.
            if (csvDataArray.Length < 8)
            {
                throw new IndexOutOfRangeException();
            }

            tagNames.Add(csvDataArray[0]);
            variablePrimaryKeys.Add(csvDataArray[1]);
            tagValues.Add(GetNullableDouble(csvDataArray[2]));
            qualitys.Add(GetQuality(csvDataArray[3]));
            screenedValues.Add(GetNullableDouble(csvDataArray[4]));
            lastGoodValues.Add(GetNullableDouble(csvDataArray[5]));
            minValues.Add(GetNullableDouble(csvDataArray[6]));
            maxValues.Add(GetNullableDouble(csvDataArray[7]));
        }
    }
}
