/*
 * Builds the XML form of a case study: a root element named by the item type string, with child
 * elements for the name, the optional text settings, the variable parameters sorted by sequence
 * id, and the results as comma-separated text. AssembleCaseStudyXmlMsg creates the root and hands
 * it to AssembleCaseStudyDefinitionData. That method appends children in a fixed order and calls
 * the parameter and results helpers only when there is something to write. Every helper adds to an
 * element passed in rather than returning one, so the order of the calls sets the order of the
 * children in the output.
 */
using Ixvoto.Utilities;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    /// <summary>
    /// Holds only static methods and keeps no state between calls.
    /// </summary>
    class CaseStudyImportExport
    {
        /// <summary>
        /// Bundles the inputs of AssembleCaseStudyXmlMsg; as a struct it is copied when passed, but
        /// the two list fields still refer to the same lists.
        /// </summary>
        public struct CaseStudyInfo
        {
            public string Name;
            public string Description;
            public string Snapshot;
            /// <summary>
            /// Becomes the local name of the root element, so it must be a valid XML name.
            /// </summary>
            public string ItemTypeString;
            public string ChartTitle;
            public string AxisScalingMode;
            /// <summary>
            /// Must not be null, because the definition builder calls Any on it; an empty list just
            /// leaves out VariableParameters.
            /// </summary>
            public System.Collections.Generic.IList<SimCentral.Server.SimulationBuilding.Interfaces.ICaseStudyVariableParameterData> CaseStudyVariableParameterDatas;
            /// <summary>
            /// Must not be null either; samples whose VariableParamsKeyValues is empty are never
            /// written.
            /// </summary>
            public System.Collections.Generic.IList<SimCentral.Server.SimulationBuilding.Interfaces.ICaseStudySampleData> results;
        }

        /// <summary>
        /// Any extra elements go to the XElement constructor, so they come first under the root,
        /// before Name and the rest.
        /// </summary>
        public static XElement AssembleCaseStudyXmlMsg(XNamespace ns
            , CaseStudyInfo caseStudyInfo,
            params XElement[] elements)
        {
            var rootElement = new XElement(ns + caseStudyInfo.ItemTypeString
                , elements);
            CaseStudyImportExport.AssembleCaseStudyDefinitionData(ns
                , caseStudyInfo.Name
                , caseStudyInfo.Description
                , caseStudyInfo.Snapshot
                , caseStudyInfo.ChartTitle
                , caseStudyInfo.AxisScalingMode
                , caseStudyInfo.CaseStudyVariableParameterDatas
                , caseStudyInfo.results
                , rootElement);
            return rootElement;
        }

        /// <summary>
        /// Appends children to rootElement in this order: Name, Description, Snapshot, ChartTitle,
        /// AxisScalingMode, VariableParameters, Results. Name is always written, and a null name
        /// gives an empty Name element; the other text settings are skipped when null, empty or
        /// whitespace.
        /// </summary>
        internal static void AssembleCaseStudyDefinitionData(XNamespace ns
            , string name
            , string description
            , string snapShot
            , string chartTitle
            , string axisScalingMode
            , IList<ICaseStudyVariableParameterData> caseStudyVariableParameterDatas
            , IList<ICaseStudySampleData> results
            , XElement rootElement)
        {
            rootElement.Add(new XElement(ns + "Name", name));
            if (!string.IsNullOrWhiteSpace(description))
            {
                rootElement.Add(new XElement(ns + "Description", description));
            }

            if (!string.IsNullOrWhiteSpace(snapShot))
            {
                rootElement.Add(new XElement(ns + "Snapshot", snapShot));
            }

            if (!string.IsNullOrWhiteSpace(chartTitle))
            {
                rootElement.Add(new XElement(ns + "ChartTitle", chartTitle));
            }

            if (!string.IsNullOrWhiteSpace(axisScalingMode))
            {
                rootElement.Add(new XElement(ns + "AxisScalingMode", axisScalingMode));
            }

            // An empty parameter list leaves out the VariableParameters element entirely, rather
            // than writing it with no children.
            if (caseStudyVariableParameterDatas.Any())
            {
                AssembleCaseStudyVariableParameterData(ns
                    , caseStudyVariableParameterDatas
                    , rootElement);
            }

            // If no sample has variable values, no Results element is written at all, not even a
            // header row.
            if (results.Any(r => r.VariableParamsKeyValues.Count > 0))
            {
                AssembleCaseStudyResults(ns, results, rootElement);
            }
        }

        /// <summary>
        /// OrderBy is a stable sort, so parameters with equal SequenceId keep their list order; the
        /// output order otherwise does not depend on list order.
        /// </summary>
        static void AssembleCaseStudyVariableParameterData(XNamespace ns
            , IEnumerable<ICaseStudyVariableParameterData> caseStudyVariableParameterDatas
            , XElement rootElement
            , params XElement[] elements)
        {
            var element = new XElement(ns + "VariableParameters"
                , elements);
            foreach (var caseStudyVariableParameterDataObject in caseStudyVariableParameterDatas.OrderBy(item => item.SequenceId))
            {
                AssembleCaseStudyVariableParameterData(ns, element, caseStudyVariableParameterDataObject);
            }

            rootElement.Add(element);
        }

        /// <summary>
        /// VariablePrimaryKey is always written; IsManipulated and CanBePlotted appear only when
        /// true, so their absence means false. AxisType is skipped only when null or empty, so
        /// unlike the text settings above, a whitespace-only value is still written.
        /// </summary>
        static void AssembleCaseStudyVariableParameterData(XNamespace ns
            , XElement rootElement
            , ICaseStudyVariableParameterData caseStudyVarParamData
            , params XElement[] elements)
        {
            var element = new XElement(ns + "VariableParameter"
                , elements);
            element.Add(new XElement(ns + "VariablePrimaryKey", caseStudyVarParamData.CachedReferenceName));
            if (caseStudyVarParamData.IsManipulated)
            {
                // XElement turns a bool into lowercase text through XmlConvert, so this writes
                // true.
                element.Add(new XElement(ns + "IsManipulated", caseStudyVarParamData.IsManipulated));
            }

            if (caseStudyVarParamData.CanBePlotted)
            {
                element.Add(new XElement(ns + "CanBePlotted", caseStudyVarParamData.CanBePlotted));
            }

            if (!string.IsNullOrEmpty(caseStudyVarParamData.AxisType))
            {
                element.Add(new XElement(ns + "AxisType", caseStudyVarParamData.AxisType));
            }

            AssembleVariableParameterDataNumericValues(ns
                , caseStudyVarParamData
                , element);
            rootElement.Add(element);
        }

        /// <summary>
        /// Each of Minimum, Maximum and Steps is written only when it has a value; a null leaves
        /// the element out instead of writing an empty one. XElement formats numbers with
        /// XmlConvert, so the text does not depend on the server culture.
        /// </summary>
        static void AssembleVariableParameterDataNumericValues(XNamespace ns
            , ICaseStudyVariableParameterData caseStudyVarParamData
            , XElement element)
        {

            if (caseStudyVarParamData.Minimum != null)
            {
                element.Add(new XElement(ns + "Minimum", caseStudyVarParamData.Minimum));
            }

            if (caseStudyVarParamData.Maximum != null)
            {
                element.Add(new XElement(ns + "Maximum", caseStudyVarParamData.Maximum));
            }

            if (caseStudyVarParamData.Steps != null)
            {
                element.Add(new XElement(ns + "Steps", caseStudyVarParamData.Steps));
            }
        }


        /// <summary>
        /// Writes results as comma-separated text inside CDATA. The first row is the header, then
        /// one row per sample. The header takes its parameter names from the keys of the first
        /// sample that has values, so every row's values must come in that same key order.
        /// </summary>
        static void AssembleCaseStudyResults(XNamespace ns, IEnumerable<ICaseStudySampleData> sampleData, XElement rootElement)
        {
            var resultsElement = new XElement(ns + "Results");
            var stringBuilderWrapper = PooledStringBuilder.GetInstance();
            var sb = stringBuilderWrapper.Builder;
            // The three fixed columns come first. For example, with variables T1 and P1 the header
            // reads Name,Converged,DurationInMs,T1,P1.
            sb.Append("Name,");
            sb.Append("Converged,");
            sb.Append("DurationInMs,");

            // This reads the first sample that has values. The caller only writes results when
            // some sample has values, so such a sample always exists here.
            foreach (var key in sampleData.First(s => s.VariableParamsKeyValues.Count > 0).VariableParamsKeyValues.Keys)
            {
                sb.Append(key.CachedReferenceName);
                sb.Append(',');
            }

            // handle trailing comma
            sb.Remove(sb.Length - 1, 1);
            // AppendLine ends each row with Environment.NewLine, so the line ending follows the
            // platform the server runs on.
            sb.AppendLine(string.Empty);

            // The same filter as the header is used, so the number of rows can be smaller than the
            // number of samples. Each row holds the name, the converged flag, the duration and
            // then the values, with no quoting of any field.
            foreach (var sample in sampleData.Where(s => s.VariableParamsKeyValues.Count > 0))
            {
                sb.Append(sample.Name);
                sb.Append(',');

                sb.Append(sample.IsConverged);
                sb.Append(',');

                sb.Append(sample.DurationInMs);
                sb.Append(',');

                foreach (var variableParamKeyValue in sample.VariableParamsKeyValues.Values)
                {
                    sb.Append(variableParamKeyValue);
                    sb.Append(',');
                }

                // handle trailing comma
                sb.Remove(sb.Length - 1, 1);
                sb.AppendLine(string.Empty);
            }

            // CDATA keeps the commas and line breaks as literal text inside the Data element.
            var resultsElementData =
                new XElement(ns + "Data"
                    , new XCData(stringBuilderWrapper.ToStringAndFree()));
            resultsElement.Add(resultsElementData);
            rootElement.Add(resultsElement);
        }
    }
}
