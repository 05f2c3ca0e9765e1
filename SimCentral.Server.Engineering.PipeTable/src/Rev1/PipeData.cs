/*
 * Parses one standard's pipe table XML into three views: schedule name to pipe list, schedule
 * names in document order, and distinct pipe sizes in first-seen order followed by two extra
 * choices, "NextLarger" plus the standard's name and then "Other". Failures are caught, logged and
 * kept in errorMsg. The finally block assigns the three properties in every case, so even a failed
 * load yields non-null collections holding whatever was read before the failure.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
using System.Xml.XPath;
using Ixvoto.Utilities.Logging;

namespace SimCentral.Server.Engineering.PipeTable.Rev1
{
    public class PipeData
    {
        #region Public Fields

        /// <summary>
        /// Null after a clean load; the Rev1 equation set type reads it as its own error.
        /// </summary>
        public string errorMsg;

        #endregion

        #region Constructor

        public PipeData(string xmlData, string name)
        {
            var availSizes = new List<string>();
            var availSch = new List<string>();
            XNamespace ns = (XNamespace)"http://ZaldeLin.Com/NextGenSim/Schema2.0.0";
            var nsMgr = new XmlNamespaceManager(new NameTable());
            nsMgr.AddNamespace("x", "http://ZaldeLin.Com/NextGenSim/Schema2.0.0");
            var pipeData = new Dictionary<string, IReadOnlyList<PipeDatum>>();

            try
            {
                var doc = XElement.Parse(xmlData);
                var schedules = doc.XPathSelectElements("./x:Schedule", nsMgr);

                foreach (var schedule in schedules)
                {
                    var name1 = (string)schedule.Element(ns + "Name");
                    availSch.Add(name1);

                    var pipes = new List<PipeDatum>();
                    // The list is added to the map before its pipes are read, so a failed pipe
                    // leaves this schedule with the pipes read before it. A duplicate or missing
                    // Name makes Add throw.
                    pipeData.Add(name1, pipes);

                    var eachSchedules = schedule.XPathSelectElements("./x:Pipes/x:Pipe", nsMgr);

                    foreach (var eachSchedule in eachSchedules)
                    {
                        var skip = eachSchedule.Attribute("Skip");

                        var pipe = new PipeDatum
                        {
                            Size = (string)eachSchedule.Attribute("Size"),
                            DnSize = (string)eachSchedule.Attribute("DnSize"),
                            Diameter = (double)eachSchedule.Attribute("Dia"),
                            Thickness = (double)eachSchedule.Attribute("Thk"),
                            Skip = skip != null && (bool)skip
                        };

                        // The same size can appear in several schedules; Contains keeps a single
                        // entry for each size.
                        if (!availSizes.Contains(pipe.Size))
                        {
                            availSizes.Add(pipe.Size);
                        }

                        pipes.Add(pipe);
                    }
                }

                // This line is reached only when every schedule parsed, so a failed load lacks
                // both extra entries. The equation set then finds no "NextLarger" option and keeps
                // only the fixed next-larger choices.
                availSizes.Add("NextLarger" + name);
                availSizes.Add("Other");
            }
            catch (XmlException ex)
            {
                errorMsg = "Xml parser error in loading pipe data. " + ex.Message;
                LogUtilities.WriteLine(ex);
            }
            catch (Exception ex)
            {
                errorMsg = "Error in loading pipe data. " + ex.Message;
                LogUtilities.WriteLine(ex);
            }
            finally
            {
                // Runs on success and on failure alike, so the properties are never null.
                PipeDataMap = pipeData;
                AvailableSizes = availSizes;
                AvailableSch = availSch;
            }
        }


        #endregion

        #region Public Properties

        public IReadOnlyList<string> AvailableSizes { get; }

        public IReadOnlyList<string> AvailableSch { get; }

        public Dictionary<string, IReadOnlyList<PipeDatum>> PipeDataMap { get; }

        #endregion
    }
}
