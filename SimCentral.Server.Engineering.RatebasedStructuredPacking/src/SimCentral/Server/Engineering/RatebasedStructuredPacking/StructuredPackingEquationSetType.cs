/*
 * Parses the coefficient XML once, in the constructor, into a map from each correlation's Name to
 * its list of packing coefficient rows. Parse failures are caught, logged and kept in errorMsg
 * rather than thrown, so a caller must check GetErrorInformation after construction.
 * CreateEquationSet passes this same dictionary instance to every
 * StructuredPackingExternalEquationSet it creates, and those sets read only the
 * "StructuredPacking" entry.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;
using SimSci.SimCentral.Interfaces;

namespace SimCentral.Server.Engineering.RatebasedStructuredPacking
{
    public sealed class StructuredPackingEquationSetType : IExternalEquationSetType
    {
        #region Fields

        private string errorMsg;
        /// <summary>
        /// One entry per Correlation element, holding its Packing rows in document order.
        /// </summary>
        private readonly Dictionary<string, IReadOnlyList<CoefficientDatum>> coefDataMap = new Dictionary<string, IReadOnlyList<CoefficientDatum>>();

        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="StructuredPackingEquationSetType" /> class.
        /// </summary>
        /// <param name="xmlCoefData">Xml string containing the coefficient data.</param>
        public StructuredPackingEquationSetType(string xmlCoefData)
        {
            // Exceptions from parsing do not escape the constructor; they only set errorMsg.
            LoadCoefXmlData(xmlCoefData);
        }

        /// <see cref="IExternalEquationSetType.CreateEquationSet(string, out IExternalEquationSet)" />
        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
        {
            // externalName is ignored; if loading failed the map may be empty or partial, and the
            // new set then reports "Invalid correlation" when a packing type lookup misses.
            equationSet = new StructuredPackingExternalEquationSet(coefDataMap);
            return Severity.None;
        }

        /// <see cref="IExternalEquationSetType.GetErrorInformation(out string)" />
        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;
            return !string.IsNullOrEmpty(errorDescription) ? Severity.Error : Severity.None;
        }

        /// <see cref="IDisposable.Dispose" />
        public void Dispose()
        {
        }

        /// <summary>
        /// Returns the live dictionary, so changes through it are seen by equation sets created
        /// later.
        /// </summary>
        internal Dictionary<string, IReadOnlyList<CoefficientDatum>> CoefDataMap
        {
            get { return coefDataMap; }
        }

        #region private methods

        /// <summary>
        /// Parses the XML data for the correlation coefficients
        /// </summary>
        private void LoadCoefXmlData(string xmlData)
        {
            // The XNamespace and the prefix "x" below must name the same URI: XPath queries use
            // the prefix, while the Name lookup uses the XNamespace, and elements in any other
            // namespace are not matched.
            XNamespace ns = "http://ZaldeLin.Com/NextGenSim/Schema2.0.0";

            var nsmgr = new XmlNamespaceManager(new NameTable());
            nsmgr.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
            try
            {
                // Malformed text makes XElement.Parse throw XmlException, handled by the first
                // catch.
                var documentElement = XElement.Parse(xmlData);
                var nodes = documentElement.XPathSelectElements("./x:Correlation", nsmgr);

                foreach (XElement node in nodes)
                {
                    // A missing Name element gives a null key, which Dictionary.Add rejects with
                    // ArgumentNullException; a repeated Name throws ArgumentException; both land
                    // in the generic catch and stop loading the remaining correlations.
                    var equation = (string)node.Element(ns + "Name");
                    var coefficientDatumList = new List<CoefficientDatum>();

                    // The list is stored before it is filled, so if a later row fails the map
                    // keeps the rows read so far for this correlation.
                    coefDataMap.Add(equation, coefficientDatumList);

                    // Packing attributes are read without a namespace, so they must be unqualified
                    // in the XML.
                    foreach (XElement packingElement in node.XPathSelectElements("./x:Coefficients/x:Packing", nsmgr))
                    {
                        // The explicit (double) conversions throw ArgumentNullException for a
                        // missing attribute and FormatException for non-numeric text, while a
                        // missing Type gives null.
                        var structuredPackingDatum = new CoefficientDatum
                        {
                            Type = (string)packingElement.Attribute("Type"),
                            ap = (double)packingElement.Attribute("ap"),
                            eps = (double)packingElement.Attribute("eps"),
                            Hc = (double)packingElement.Attribute("Hc"),
                            B = (double)packingElement.Attribute("B"),
                            S = (double)packingElement.Attribute("S"),
                            theta = (double)packingElement.Attribute("theta"),
                        };

                        coefficientDatumList.Add(structuredPackingDatum);
                    }
                }
            }
            catch (XmlException xmlexception)
            {
                // Malformed XML gets its own resource message; any other failure uses the generic
                // one below.
                errorMsg = Resources.XmlParserException;
                LogUtilities.LogError(xmlexception, errorMsg);
            }
            catch (Exception exception)
            {
                errorMsg = Resources.GenericException;
                LogUtilities.LogError(exception, errorMsg);
            }
        }

        #endregion
        
        /// <see cref="IExternalFluidType.GetPropertyValues(string, double[])" />
        public Severity GetPropertyValues(string name, double[] values)
        {
            throw new NotImplementedException();
        }
    }
}
