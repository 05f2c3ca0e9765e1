/*
 * Loads pipe schedule tables from an XML string once, when the object is built, into a map from
 * schedule name to the pipes listed under that schedule. Every equation set it creates gets that
 * same map. Loading never throws: parse and conversion failures are caught, logged and kept as an
 * error message, which GetErrorInformation turns into an Error status. CreateEquationSet still
 * reports Ok after a failed load, so the error has to be read through GetErrorInformation, as Main
 * does right after construction.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;
using SimSci.SimCentral.Interfaces;

using Severity = SimSci.SimCentral.Interfaces.Severity;

namespace SimCentral.Server.Engineering.PipeTable
{
    /// <summary>
    /// An EquationSetType for PipeTableExternalEquationSet
    /// </summary>
    public sealed class PipeTableEquationSetType : IExternalEquationSetType
    {
        #region Private Fields

        /// <summary>
        /// Stays null after a clean load; the first exception caught during loading sets it and
        /// ends the load.
        /// </summary>
        private string errorMsg;

        /// <summary>
        /// Keyed by each schedule's Name element, with pipes in document order. It is filled only
        /// by LoadPipeXmlData and is passed by reference to every equation set built here.
        /// </summary>
        private readonly Dictionary<string, IReadOnlyList<PipeDatum>> pipeDataMap = new Dictionary<string, IReadOnlyList<PipeDatum>>();

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Constructs a new instance of PipeTableEquationSetType.
        /// </summary>
        /// <param name="xmlPipeData">Xml data for pipe sch.</param>
        public PipeTableEquationSetType(string xmlPipeData)
        {
            LoadPipeXmlData(xmlPipeData);
        }

        /// <summary>
        /// Override of Dispose for clean up.
        /// </summary>
        public void Dispose()
        {
        }

        #endregion

        #region Internal Properties

        internal Dictionary<string, IReadOnlyList<PipeDatum>> PipeDataMap => pipeDataMap;

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates Pipe ESV
        /// </summary>
        /// <param name="externalName"></param>
        /// <param name="equationSet"></param>
        /// <returns></returns>
        public Severity CreateEquationSet(string externalName, out IExternalEquationSet equationSet)
        {
            // Each equation set receives this same dictionary, not a copy, and the status is Ok
            // even when loading left the map empty or partial.
            equationSet = new PipeTableExternalEquationSet(pipeDataMap);

            return Severity.Ok;
        }

        /// <summary>
        /// Returns any error messages coming from the Equation Set type.
        /// </summary>
        /// <param name="errorDescription">Error description text.</param>
        public Severity GetErrorInformation(out string errorDescription)
        {
            errorDescription = !string.IsNullOrEmpty(errorMsg) ? errorMsg : string.Empty;

            // Ok only while no load error was recorded.
            return string.IsNullOrEmpty(errorDescription) ? Severity.Ok : Severity.Error;
        }

        public Severity GetPropertyValues(string name, double[] values)
        {
            throw new NotImplementedException();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Load pipe data from xml file
        /// </summary>
        /// <param name="xmlData">Xml data.</param>
        private void LoadPipeXmlData(string xmlData)
        {
            XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            var nsMgr = new XmlNamespaceManager(new NameTable());
            nsMgr.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");

            try
            {
                // Malformed text makes XElement.Parse throw XmlException, which the first catch
                // records with a parser-specific prefix.
                var doc = XElement.Parse(xmlData);
                var schedules = doc.XPathSelectElements("./x:Schedule", nsMgr);

                foreach (var schedule in schedules)
                {
                    var name = (string)schedule.Element(ns + "Name");
                    var pipes = new List<PipeDatum>();
                    // The list is added to the map before its pipes are read, so a failure on a
                    // later pipe leaves this schedule in the map with the pipes read so far. A
                    // duplicate or missing Name makes Add throw, and the general catch records
                    // that.
                    pipeDataMap.Add(name, pipes);

                    var eachSchedules = schedule.XPathSelectElements("./x:Pipes/x:Pipe", nsMgr);
                    foreach (var eachSchedule in eachSchedules)
                    {
                        // Skip is optional: a missing attribute means false, while a present one
                        // must parse as an XML boolean or the cast throws.
                        var skip = eachSchedule.Attribute("Skip");

                        // The explicit double casts throw when Dia or Thk is missing or not a
                        // number, which aborts the whole load; Size and DnSize just become null
                        // when absent.
                        var pipe = new PipeDatum
                        {
                            Size = (string)eachSchedule.Attribute("Size"),
                            DnSize = (string)eachSchedule.Attribute("DnSize"),
                            Diameter = (double)eachSchedule.Attribute("Dia"),
                            Thickness = (double)eachSchedule.Attribute("Thk"),
                            Skip = skip != null && (bool)skip
                        };

                        pipes.Add(pipe);
                    }
                }

            }
            catch (XmlException ex)
            {
                errorMsg = "Xml parser error in loading pipe data. " + ex.Message;
                LogUtilities.WriteLine(ex);
            }
            catch (Exception ex)
            {
                // Every non-XML failure, such as a duplicate schedule name or a bad number, ends
                // up here with its message kept in errorMsg.
                errorMsg = "Error in loading pipe data. " + ex.Message;
                LogUtilities.WriteLine(ex);
            }
        }
        #endregion
    }

}
