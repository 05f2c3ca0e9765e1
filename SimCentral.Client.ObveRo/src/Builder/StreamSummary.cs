/*
 * Groups the report rows of one stream connection by phase and records the ports it runs from and
 * to.
 */
using System.Collections.Generic;

namespace SimCentral.Client.ObveRo.Builder
{
    /// <summary>
    /// A stream summary
    /// </summary>
    public class StreamSummary
    {
        public StreamSummary()
        {
            // Only these five phase keys exist, so indexing any other phase throws. The lists
            // themselves stay mutable, and callers append through Properties[phase].Add.
            Properties = new Dictionary<string, List<StreamReportEntry>>()
            {
                { "BulkFlow", new List<StreamReportEntry>() },
                { "Vapor", new List<StreamReportEntry>() },
                {"Liquid", new List<StreamReportEntry>()},
                { "Liquid1", new List<StreamReportEntry>()},
                {"Liquid2", new List<StreamReportEntry>()},
            };
        }
        public IReadOnlyDictionary<string,List<StreamReportEntry>> Properties { get; set; }
        public string FromPort { get; set; }
        public string ToPort { get; set; }
    }
}
