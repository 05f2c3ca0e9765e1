/*
 * Rebuilds a simulation's case studies from its saved XML. Each child of CaseStudies becomes a
 * CaseStudy holding its settings and its variable and parameter entries. If a Results/Data element
 * exists, its CSV text is loaded as sample results. ParseCaseStudies runs only after every study
 * has been created.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Interfaces;

#pragma warning disable 1591
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder
{
    /// <summary>
    /// Reads the simulation file's case studies back (what CaseStudyImportExport writes): each study's
    /// settings, its variables and parameters, and the results of its last run.
    /// </summary>
    public class CaseStudyLoader : ICaseStudyLoader
    {
        /// <summary>
        /// Maps the prefix "x" to the schema namespace; every path here and every Value lookup uses
        /// it, so elements outside that namespace never match.
        /// </summary>
        private static readonly XmlNamespaceManager Namespaces;
        /// <summary>
        /// "*" accepts any child element name under CaseStudies.
        /// </summary>
        private const string CaseStudyElementPath = "./x:CaseStudies/*";
        private const string VariableParameterElementPath = "./x:VariableParameters/x:VariableParameter";
        private const string ResultsDataPath = "./x:Results/x:Data";

        static CaseStudyLoader()
        {
            Namespaces = new XmlNamespaceManager(new NameTable());
            Namespaces.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
        }

        public void LoadCaseStudies(ISimulation simulation, XElement simulationElement)
        {
            using (LogUtilities.DiagParsing.Measure.Block(simulation.Name, "CaseStudyLoader"))
            {
                foreach (var caseStudyElement in simulationElement.XPathSelectElements(CaseStudyElementPath, Namespaces))
                {
                    CreateCaseStudy(simulation, caseStudyElement);
                }

                simulation.CaseStudyManager.ParseCaseStudies();
            }
        }

        private static void CreateCaseStudy(ISimulation simulation, XElement caseStudyElement)
        {
            var caseStudy = new CaseStudy.CaseStudy(simulation.CaseStudyManager, Value(caseStudyElement, "Name"))
            {
                Description = Value(caseStudyElement, "Description"),
                Snapshot = Value(caseStudyElement, "Snapshot"),
                ChartTitle = Value(caseStudyElement, "ChartTitle"),
                AxisScalingMode = Value(caseStudyElement, "AxisScalingMode"),
            };

            foreach (var element in caseStudyElement.XPathSelectElements(VariableParameterElementPath, Namespaces))
            {
                // A missing key becomes an empty string rather than null.
                var data = caseStudy.AddVariableParameterData(Value(element, "VariablePrimaryKey") ?? string.Empty);
                // An absent element gives false; present text that is not a boolean makes
                // bool.Parse throw.
                data.IsManipulated = Value(element, "IsManipulated") is string isManipulated && bool.Parse(isManipulated);
                data.CanBePlotted = Value(element, "CanBePlotted") is string canBePlotted && bool.Parse(canBePlotted);
                data.AxisType = Value(element, "AxisType");
                data.Minimum = Number(Value(element, "Minimum"));
                data.Maximum = Number(Value(element, "Maximum"));
                // Steps stays null when absent; otherwise it is parsed with invariant culture.
                data.Steps = Value(element, "Steps") is string steps ? int.Parse(steps, CultureInfo.InvariantCulture) : (int?)null;
            }

            // Only the first Data element is read; with none, the study keeps no samples.
            var resultsElement = caseStudyElement.XPathSelectElement(ResultsDataPath, Namespaces);
            if (resultsElement != null)
            {
                LoadResults(caseStudy, resultsElement.Value);
            }
        }

        /// <summary>
        /// The results are CSV rows: a header (Name, Converged, DurationInMs, then the reference names)
        /// and one row per sample case.
        /// </summary>
        private static void LoadResults(CaseStudy.CaseStudy caseStudy, string csvData)
        {
            // Both line endings are accepted and blank lines are dropped, so "H\r\n\r\nR" yields
            // two rows.
            string[] rows = csvData.Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
            if (rows.Length == 0)
            {
                return;
            }

            // Header "Name,Converged,DurationInMs,T,P" gives two columns, T and P; columns that
            // come back null are skipped when values are stored.
            IReference[] columns = rows[0].Split(',').Skip(3).Select(name => (IReference)caseStudy.FindCaseStudyDataFromName(name)).ToArray();
            foreach (string row in rows.Skip(1))
            {
                string[] fields = row.Split(',');
                var sample = new CaseStudy.CaseStudySampleData(caseStudy, fields[0])
                {
                    IsConverged = bool.Parse(fields[1]),
                    DurationInMs = int.Parse(fields[2], CultureInfo.InvariantCulture),
                };
                var values = new Dictionary<IReference, double?>();
                // Stops at whichever is shorter, the header or the row, so a short row leaves its
                // trailing columns unset.
                for (int i = 0; i < columns.Length && i + 3 < fields.Length; i++)
                {
                    if (columns[i] != null)
                    {
                        // An empty field is stored as null rather than omitted.
                        values[columns[i]] = Number(fields[i + 3]);
                    }
                }

                sample.AddVarParamKeyValues(values);
            }
        }

        private static string Value(XElement element, string name)
        {
            // Null when the child is missing; an empty element yields an empty string.
            return element.XPathSelectElement("./x:" + name, Namespaces)?.Value;
        }

        private static double? Number(string text)
        {
            // Null or empty text gives null; anything else must parse in invariant culture, with
            // '.' as the decimal point.
            return string.IsNullOrEmpty(text) ? (double?)null : double.Parse(text, CultureInfo.InvariantCulture);
        }
    }
}
#pragma warning restore 1591
