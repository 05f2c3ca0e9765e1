/*
 * Reads a comma-separated history table from a snapshot's Data element and registers it as sample
 * data on the snapshot's simulation. The first line holds the column names, with any column named
 * t dropped. Each later line becomes one row of doubles, and the names and rows are then handed on
 * together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Snapshots;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    public static class DataHistoryLoader
    {
        public static void CreateData(XElement historyElement, Snapshot snapshot, XmlNamespaceManager nameSpaces)
        {
            const string DataElementPath = "./x:Data";
            XElement dataHistory = historyElement.XPathSelectElement(DataElementPath, nameSpaces);
            // No Data element means no sample collection is added.
            if ( dataHistory == null )
                return;

            List<string>? columnNames = null;
            List<List<double>> samples = new List<List<double>>();
            ReadOnlySpan<char> text = dataHistory.Value.AsSpan();
            // Lines are split at newline and taken one at a time, until the rest is whitespace or
            // GetItem reports true.
            for (int pos = 0; !text.IsWhiteSpace();)
            {
                if (SpanIteration.GetItem(text, out pos, out ReadOnlySpan<char> line, "\n".AsSpan()))
                {
                    break;
                }

                if (columnNames == null)
                {
                    // A blank header line ends loading with nothing added.
                    if (line.IsWhiteSpace())
                        return;

                    columnNames = new List<string>(line.ToString().Split(',').Where(name => name != "t"));
                }
                else
                {
                    AddSampleData(ref line, samples);
                }
                text = SpanIteration.Next(text, pos, "\n".Length);
            }

            CreateSampleDataCollection(snapshot, columnNames, samples);
        }

        private static void AddSampleData(ref ReadOnlySpan<char> csvDataRecord, ICollection<List<double>> samples)
        {
            List<double> sample = new List<double>();
            for (int pos = 0; !csvDataRecord.IsWhiteSpace();)
            {
                double temp = Double.NaN;
                if (!SpanIteration.GetItem(csvDataRecord, out pos, out ReadOnlySpan<char> item, ",".AsSpan()) && !item.IsWhiteSpace())
                {
                    temp = Convert.ToDouble(item.ToString(), CultureInfo.InvariantCulture);
                }
                sample.Add(temp);
                csvDataRecord = SpanIteration.Next(csvDataRecord, pos, ",".Length);
            }

            samples.Add(sample);
        }

        private static void CreateSampleDataCollection(Snapshot snapshot, List<string> pointNames, List<List<double>> samples)
        {
            // If no header was read, or the header held only t, nothing is added, even when rows
            // were read.
            if (pointNames == null || pointNames.Count == 0)
                return;
            ((ISimulation)snapshot.TopObject).SimulationDynamic.AddSampleDataCollection(snapshot.Name, snapshot.ObjectId, pointNames, samples);
        }
    }
}
