using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Snapshots
{
    /// <summary>
    /// The snapshot's rows: held in memory (<see cref="Names"/>, <see cref="Values"/> and the
    /// identifier lists) or as CSV text in its temporary file.
    /// </summary>
    public partial class Snapshot
    {
        /// <summary>The text between two rows of the snapshot's CSV data.</summary>
        public const string RecordDelimiter = "\n";

        /// <summary>The text between two fields of a row of the snapshot's CSV data.</summary>
        public const string FieldDelimiter = ",";

        public static ReadOnlySpan<char> RecordDelimiterAsSpan => RecordDelimiter.AsSpan();

        public static ReadOnlySpan<char> FieldDelimiterAsSpan => FieldDelimiter.AsSpan();

        /// <summary>
        /// Starts an empty record: no rows in memory.
        /// </summary>
        public void InitializeSnapshotStructure()
        {
            this.names = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
            this.values = new List<string>();
            this.isParameterIdentifiers = new List<bool>();
            this.isSetByUserIdentifiers = new List<bool>();
            this.isSpecifiedIdentifiers = new List<bool>();
            this.isSpecifiedOverriddenIdentifiers = new List<bool>();
            this.specSetIdentifiers = new List<int>();
            this.SpecError = false;
        }

        /// <summary>
        /// Adds one row (a variable's or parameter's value and specification) to the record in memory;
        /// a name already recorded is overwritten.
        /// </summary>
        public void AddRow(string name, string value, bool isParameter, bool isSetByUser, bool isSpecified, bool isSpecifiedOverridden, int specSet)
        {
            if (this.names == null)
            {
                this.InitializeSnapshotStructure();
            }

            if (this.names.TryGetValue(name, out int index))
            {
                this.values[index] = value;
                this.isParameterIdentifiers[index] = isParameter;
                this.isSetByUserIdentifiers[index] = isSetByUser;
                this.isSpecifiedIdentifiers[index] = isSpecified;
                this.isSpecifiedOverriddenIdentifiers[index] = isSpecifiedOverridden;
                this.specSetIdentifiers[index] = specSet;
                return;
            }

            this.names.Add(name, this.values.Count);
            this.values.Add(value);
            this.isParameterIdentifiers.Add(isParameter);
            this.isSetByUserIdentifiers.Add(isSetByUser);
            this.isSpecifiedIdentifiers.Add(isSpecified);
            this.isSpecifiedOverriddenIdentifiers.Add(isSpecifiedOverridden);
            this.specSetIdentifiers.Add(specSet);
        }

        /// <summary>
        /// Drops the rows held in memory (the temporary file stays).
        /// </summary>
        public void ClearSnapshot()
        {
            this.names = null;
            this.values = null;
            this.isParameterIdentifiers = null;
            this.isSetByUserIdentifiers = null;
            this.isSpecifiedIdentifiers = null;
            this.isSpecifiedOverriddenIdentifiers = null;
            this.specSetIdentifiers = null;
        }

        /// <summary>
        /// Writes the rows held in memory to the temporary file and drops them from memory.
        /// </summary>
        public void CacheDataInTempFile()
        {
            this.WriteTempFile(this.FormatRows());
            this.ClearSnapshot();
        }

        /// <summary>
        /// Keeps the given CSV rows (a loaded snapshot's data) in the temporary file.
        /// </summary>
        public void WriteCacheDataToTempFile(string csvData)
        {
            this.WriteTempFile(csvData ?? string.Empty);
        }

        /// <summary>
        /// Reads the rows of the temporary file into memory.
        /// </summary>
        public void LoadContentFromTempFile()
        {
            this.InitializeSnapshotStructure();
            this.ParseRows(this.SnapshotCsvData);
        }

        /// <summary>
        /// Reads the rows into memory only when they are not there yet.
        /// </summary>
        public void LoadContentFromFormatedData()
        {
            if (this.names == null)
            {
                this.LoadContentFromTempFile();
            }
        }

        public void DeleteTempFile()
        {
            if (!string.IsNullOrEmpty(this.tempFileName) && File.Exists(this.tempFileName))
            {
                File.Delete(this.tempFileName);
            }

            this.tempFileName = null;
        }

        /// <summary>
        /// Takes the rows of another snapshot (into this snapshot's own temporary file).
        /// </summary>
        public void UpdateSnapshotFromSnapshot(ISnapshot snapshotSource)
        {
            var source = (Snapshot)snapshotSource;
            string data = source.names != null ? source.FormatRows() : source.SnapshotCsvData;
            this.WriteTempFile(data);
            this.ClearSnapshot();
            this.IsSolved = source.IsSolved;
            this.SimulationMode = source.SimulationMode;
            this.OpenSpecSet = source.OpenSpecSet;
        }

        private void WriteTempFile(string csvData)
        {
            if (string.IsNullOrEmpty(this.tempFileName))
            {
                this.tempFileName = Path.GetTempFileName();
            }

            File.WriteAllText(this.tempFileName, csvData);
        }

        private string FormatRows()
        {
            var builder = new StringBuilder();
            if (this.names == null)
            {
                return string.Empty;
            }

            foreach (KeyValuePair<string, int> row in this.names)
            {
                int i = row.Value;
                builder.Append(row.Key).Append(FieldDelimiter)
                    .Append(this.values[i]).Append(FieldDelimiter)
                    .Append(this.isParameterIdentifiers[i] ? "1" : "0").Append(FieldDelimiter)
                    .Append(this.isSetByUserIdentifiers[i] ? "1" : "0").Append(FieldDelimiter)
                    .Append(this.isSpecifiedIdentifiers[i] ? "1" : "0").Append(FieldDelimiter)
                    .Append(this.isSpecifiedOverriddenIdentifiers[i] ? "1" : "0").Append(FieldDelimiter)
                    .Append(this.specSetIdentifiers[i].ToString(CultureInfo.InvariantCulture))
                    .Append(RecordDelimiter);
            }

            return builder.ToString();
        }

        private void ParseRows(string csvData)
        {
            foreach (string record in csvData.Split(new[] { RecordDelimiter }, StringSplitOptions.RemoveEmptyEntries))
            {
                string[] fields = record.TrimEnd('\r').Split(FieldDelimiter[0]);
                if (fields.Length < 2)
                {
                    continue;
                }

                bool Flag(int field) => fields.Length > field && fields[field] == "1";
                int specSet = fields.Length > 6 && int.TryParse(fields[6], NumberStyles.Integer, CultureInfo.InvariantCulture, out int set) ? set : -1;
                this.AddRow(fields[0], fields[1], Flag(2), Flag(3), Flag(4), Flag(5), specSet);
            }
        }

        /// <summary>
        /// The value recorded for a variable or parameter (for an array element, its row
        /// "name[element]"); null when the snapshot has no such row.
        /// </summary>
        public object GetValue(string objectFullName, string arrayElementName)
        {
            this.LoadContentFromFormatedData();
            var name = string.IsNullOrEmpty(arrayElementName) ? objectFullName : objectFullName + "[" + arrayElementName + "]";
            return this.names.TryGetValue(name, out int index) ? this.values[index] : null;
        }
    }
}
