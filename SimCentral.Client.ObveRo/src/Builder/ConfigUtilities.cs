using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;

namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// Where the exported simulation files lie and how they are read. An export folder (made by
    /// <see cref="Service.MelnovoIntegrationWriter"/>) holds the simulation (.simx), its libraries (.libx),
    /// VariableTypes.xml and the variables' summary (.Variables.csv) side by side; the SVG goes in its
    /// "SVG" subfolder.
    /// </summary>
    public static class ConfigUtilities
    {
        private const string SvgFolderName = "SVG";

        public static string GetSimulationsFolder(string exportFolderPath) => exportFolderPath;

        public static string GetLibXFolderLocation(string simulationsFolder) => simulationsFolder;

        public static string GetSVGOutputFolder(string exportFolderPath) => Path.Combine(exportFolderPath, SvgFolderName);

        /// <summary>
        /// Gets whether a name or path goes up the folder tree ("..").
        /// </summary>
        public static bool ContainsFilePathSystem(this string value) => value != null && value.Contains("..");

        public static XmlDocument LoadSimulationAsXmlDocument(string simxFile)
        {
            var document = new XmlDocument();
            document.Load(simxFile);
            return document;
        }

        /// <summary>
        /// Gets the text of the node's child element of that name, or an empty string.
        /// </summary>
        public static string GetXmlNodeValue(XmlNode node, string childName)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element && child.LocalName == childName)
                {
                    return child.InnerText;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Adds a table for each model type ("Library.Type") of the models (name to type) that has none.
        /// </summary>
        public static void CreateDataTables(Dictionary<string, string> nameTypeValues, ref DataSet dataSet)
        {
            foreach (string type in nameTypeValues.Values.Distinct())
            {
                if (!string.IsNullOrWhiteSpace(type) && !dataSet.Tables.Contains(type))
                {
                    dataSet.Tables.Add(new DataTable(type));
                }
            }
        }

        /// <summary>
        /// Reads the variables or parameters (elementName "Variable" or "Parameter") of each model of a
        /// library document whose namespace has been taken off.
        /// </summary>
        public static List<UOMProperties> ExtractElementsFromLibX(XDocument libraryDocument, string libraryName, string elementName)
        {
            var result = new List<UOMProperties>();
            foreach (var model in libraryDocument.Descendants("Model"))
            {
                string type = (string)model.Element("Type");
                if (string.IsNullOrEmpty(type))
                {
                    continue;
                }

                foreach (var element in model.Elements(elementName + "s").Elements(elementName))
                {
                    result.Add(new UOMProperties
                    {
                        Parent = libraryName + "." + type,
                        Name = (string)element.Element("Name"),
                        Type = (string)element.Element("Type"),
                        Description = (string)element.Element("Description") ?? string.Empty,
                    });
                }
            }

            return result;
        }

        /// <summary>
        /// Keeps the tables named in the filter (all when there is none) and, with a unit operation's
        /// name, only its rows.
        /// </summary>
        public static DataSet GetUOPData(IList<string> filterUOP, string uopName, DataSet dataSet)
            => GetUOPData(filterUOP?.ToDictionary(table => table, table => (IList<string>)null, StringComparer.OrdinalIgnoreCase), uopName, dataSet);

        /// <summary>
        /// Keeps the tables named in the filter (all when there is none), of each the columns listed for it
        /// (all when none are) with its Name, Feeds and Products, and, with a unit operation's name, only its rows.
        /// </summary>
        public static DataSet GetUOPData(IDictionary<string, IList<string>> filterUOP, string uopName, DataSet dataSet)
        {
            if (filterUOP != null && filterUOP.Count > 0)
            {
                var filter = new Dictionary<string, IList<string>>(filterUOP.ToDictionary(e => e.Key.Trim(), e => e.Value), StringComparer.OrdinalIgnoreCase);
                foreach (var table in dataSet.Tables.Cast<DataTable>().ToList())
                {
                    if (!filter.TryGetValue(table.TableName, out var columns))
                    {
                        dataSet.Tables.Remove(table);
                        continue;
                    }

                    if (columns != null && columns.Count > 0)
                    {
                        var keep = new HashSet<string>(columns, StringComparer.OrdinalIgnoreCase) { "Name", "Feeds", "Products" };
                        foreach (var column in table.Columns.Cast<DataColumn>().Where(c => !keep.Contains(c.ColumnName)).ToList())
                        {
                            table.Columns.Remove(column);
                        }
                    }
                }
            }

            if (!string.IsNullOrEmpty(uopName))
            {
                foreach (DataTable table in dataSet.Tables)
                {
                    if (table.Columns.Contains("Name"))
                    {
                        foreach (var row in table.Rows.Cast<DataRow>().Where(r => !string.Equals(r["Name"] as string, uopName, StringComparison.OrdinalIgnoreCase)).ToList())
                        {
                            table.Rows.Remove(row);
                        }
                    }
                }
            }

            return dataSet;
        }
    }
}
