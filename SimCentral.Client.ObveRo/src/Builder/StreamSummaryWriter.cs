using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// Writes a simulation's stream summary into the data set as the stream tables, named after the
    /// stream's library ("Library."): "Stream" (name, connected ports and the bulk stream details),
    /// "Material Flow Bulk" and "Material Flow Phase" (the single values of the bulk and of the vapour and
    /// liquid 1 and 2 phases), "Bulk Component" and "Phase Component" (one row per component with the
    /// component values), and "Components" (one row per component). Rows of a stream are "Associated To"
    /// it and named "stream.Phase". The liquid phase (the sum of liquid 1 and 2) has no table.
    /// </summary>
    public class StreamSummaryWriter
    {
        private const string AssociatedTo = "Associated To";
        private const string ComponentColumn = "Component";

        /// <summary>
        /// Gets the columns that describe a component in the component tables.
        /// </summary>
        public IList<string> ComponentsAttributes { get; } = new List<string> { ComponentColumn };

        public void GetStreamsData_New(SimulationStreamSummary summary, ConversionContext conversionContext)
        {
            var dataSet = conversionContext.DataSet;
            var components = new List<string>();
            foreach (var stream in summary.AllStreamsSummary)
            {
                string[] key = stream.Key.Split(':');
                string prefix = key[0] + ".";
                string streamName = key[key.Length - 1];

                var streamRow = NewRow(dataSet, prefix + "Stream", "Name", "Connected From", "Connected To");
                streamRow["Name"] = streamName;
                streamRow["Connected From"] = stream.Value.FromPort;
                streamRow["Connected To"] = stream.Value.ToPort;

                foreach (var phase in stream.Value.Properties)
                {
                    if (phase.Key == nameof(Phases.Liquid))
                    {
                        continue;
                    }

                    bool bulk = phase.Key == nameof(Phases.BulkFlow);
                    string phaseRowName = streamName + "." + phase.Key;
                    DataRow phaseRow = null;
                    var componentRows = new Dictionary<string, DataRow>();
                    foreach (var entry in phase.Value)
                    {
                        if (entry.IsArray)
                        {
                            foreach (var value in entry.CompValues)
                            {
                                if (!components.Contains(value.Key))
                                {
                                    components.Add(value.Key);
                                }

                                if (!componentRows.TryGetValue(value.Key, out var componentRow))
                                {
                                    componentRow = bulk
                                        ? NewRow(dataSet, prefix + "Bulk Component", AssociatedTo, "Name", ComponentColumn)
                                        : NewRow(dataSet, prefix + "Phase Component", AssociatedTo, "Name", "Phase", ComponentColumn);
                                    Fill(componentRow, streamName, phaseRowName, phase.Key);
                                    componentRow[ComponentColumn] = value.Key;
                                    componentRows[value.Key] = componentRow;
                                }

                                Set(componentRow, entry.NameTag, value.Value);
                            }
                        }
                        else if (bulk && entry.StreamDetails)
                        {
                            Set(streamRow, entry.NameTag, entry.Value);
                        }
                        else
                        {
                            if (phaseRow == null)
                            {
                                phaseRow = bulk
                                    ? NewRow(dataSet, prefix + "Material Flow Bulk", AssociatedTo, "Name")
                                    : NewRow(dataSet, prefix + "Material Flow Phase", AssociatedTo, "Name", "Phase");
                                Fill(phaseRow, streamName, phaseRowName, phase.Key);
                            }

                            Set(phaseRow, entry.NameTag, entry.Value);
                        }
                    }
                }
            }

            foreach (string component in components)
            {
                NewRow(dataSet, "Components", ComponentColumn)[ComponentColumn] = component;
            }
        }

        /// <summary>
        /// Adds a row to the table (made with the given first columns when the data set has none).
        /// </summary>
        private static DataRow NewRow(DataSet dataSet, string tableName, params string[] columns)
        {
            var table = dataSet.Tables.Contains(tableName) ? dataSet.Tables[tableName] : dataSet.Tables.Add(tableName);
            foreach (string column in columns.Where(c => !table.Columns.Contains(c)))
            {
                table.Columns.Add(column);
            }

            var row = table.NewRow();
            table.Rows.Add(row);
            return row;
        }

        private static void Fill(DataRow row, string streamName, string rowName, string phase)
        {
            row[AssociatedTo] = streamName;
            row["Name"] = rowName;
            if (row.Table.Columns.Contains("Phase"))
            {
                row["Phase"] = phase;
            }
        }

        private static void Set(DataRow row, string column, string value)
        {
            if (!row.Table.Columns.Contains(column))
            {
                row.Table.Columns.Add(column);
            }

            row[column] = string.IsNullOrEmpty(value) ? (object)DBNull.Value : value;
        }
    }
}
