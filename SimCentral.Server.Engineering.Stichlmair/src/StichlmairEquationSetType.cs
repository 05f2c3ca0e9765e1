/*
 * Parses an XML string of correlation schedules into a map from each schedule's name to its list
 * of packing coefficient records, and hands that map to each equation set it creates. Parsing runs
 * once, in the constructor, and never throws: any failure is logged and kept as a message, so
 * GetErrorInformation must be checked after construction to learn whether the map is complete.
 */
using Ixvoto.Utilities.Logging;
using SimSci.SimCentral.Interfaces;
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;

namespace SimCentral.Server.Engineering.Stichlmair
{
    /// <summary>
    /// Defines the <see cref="CoefficientDatum" />
    /// </summary>
    public class CoefficientDatum
    {
        /// <summary>
        /// One record per Packing element, each field read from the attribute of the same name.
        /// </summary>
        public string Type;
        public double a;
        public double eps;
        public double C1;
        public double C2;
        public double C3;
    }

    /// <summary>
    /// Defines the <see cref="StichlmairEquationSetType" />
    /// </summary>
    public sealed class StichlmairEquationSetType : IExternalEquationSetType
    {
        string errorMsg;
        /// <summary>
        /// Keyed by each Correlation's Name; the same dictionary object is passed to every equation
        /// set, not a copy.
        /// </summary>
        readonly Dictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap = new Dictionary<string, IReadOnlyList<CoefficientDatum>>();
        internal Dictionary<string, IReadOnlyList<CoefficientDatum>> CoefDataMap => coefDataMap;

        public StichlmairEquationSetType(string xmlCoefData) => LoadCoefXmlData(xmlCoefData);

        /// <summary>
        /// Creates the equation set.
        /// </summary>
        /// <param name="externalName">Name of the external.</param>
        /// <param name="equationSet">The equation set.</param>
        /// <returns></returns>
        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
        {
            equationSet = new StichlmairExternalEquationSet(coefDataMap);
            return Severity.None;
        }

        /// <summary>
        /// Gets the error information.
        /// </summary>
        /// <param name="errorDescription">The error description.</param>
        /// <returns></returns>
        public Severity GetErrorInformation(out string errorDescription)
        {
            // Error is reported exactly when a parse failure left a message; otherwise None with
            // an empty description.
            errorDescription = (!string.IsNullOrEmpty(errorMsg)) ? errorMsg : string.Empty;
            if (!string.IsNullOrEmpty(errorDescription))
            {
                return Severity.Error;
            }

            return Severity.None;
        }

        /// <summary>
        /// The Dispose.
        /// </summary>
        public void Dispose()
        {
        }

        private void LoadCoefXmlData(string xmlData)
        {
            // The XNamespace and the "x" prefix registered below must hold the same URI, or Name
            // lookups or XPath queries would find nothing.
            XNamespace ns = "http://SimSci.Com/NextGenSim/Schema2.0.0";
            var nsManager = new XmlNamespaceManager(new NameTable());
            nsManager.AddNamespace("x", "http://SimSci.Com/NextGenSim/Schema2.0.0");
            try
            { 
                var doc = XElement.Parse(xmlData);
                var corrSchedules = doc.XPathSelectElements("./x:Correlation", nsManager);
                foreach (var corrSchedule in corrSchedules)
                {
                    // A missing Name gives a null key and a repeated Name a duplicate key; Add
                    // then throws, landing in the generic catch.
                    var scheduleName = (string)corrSchedule.Element(ns + "Name");
                    var scheduleMap = new List<CoefficientDatum>();
                    // The list is registered before it is filled, so a failure midway leaves
                    // earlier schedules and a partly filled list in the map.
                    coefDataMap.Add(scheduleName, scheduleMap);
                    foreach (var el in corrSchedule.XPathSelectElements("./x:Coefficients/x:Packing", nsManager))
                    {
                        // A missing Type becomes null, but a missing or non-numeric numeric
                        // attribute makes its cast throw, ending the whole parse.
                        var newCoefDatum = new CoefficientDatum
                        {
                            Type = (string)el.Attribute("Type"),
                            a = (double)el.Attribute("a"),
                            eps = (double)el.Attribute("eps"),
                            C1 = (double)el.Attribute("C1"),
                            C2 = (double)el.Attribute("C2"),
                            C3 = (double)el.Attribute("C3")
                        };

                        scheduleMap.Add(newCoefDatum);
                    }
                }
            }
            catch (XmlException ex)
            {
                // XmlException comes from XElement.Parse on malformed input, so the map stays
                // empty.
                errorMsg = string.Format(Resources.XmlParserException, ex.Message);
                LogUtilities.LogError(ex, errorMsg);
            }
            catch (Exception ex)
            {
                errorMsg = string.Format(Resources.GenericException, ex.Message);
                LogUtilities.LogError(ex, errorMsg);
            }
        }

        public Severity GetPropertyValues(string name, double[] values)
        {
            throw new NotImplementedException();
        }
    }
}
