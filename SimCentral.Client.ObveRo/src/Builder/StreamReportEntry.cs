/*
 * Holds one report row: a name tag, a unit tag, and either a scalar Value or, when IsArray is
 * true, per-component values in CompValues.
 */
using System.Collections.Generic;

namespace SimCentral.Client.ObveRo.Builder
{
    public class StreamReportEntry
    {
        public StreamReportEntry(string nameTag, string uOMTag, bool isArray, string value, IReadOnlyDictionary<string,string> compValues, bool streamDetails =  false )
        {
            this.NameTag = nameTag;
            this.UOMTag = uOMTag;
            this.Value = value;
            this.CompValues = compValues;
            this.IsArray = isArray;
            this.StreamDetails = streamDetails;
        }
        
        public string NameTag { get; set; }
        public string UOMTag { get; set; }
        public string Value { get; set; }
        public bool IsArray { get; set; }
        /// <summary>
        /// Has no setter, so it is fixed at construction; scalar rows built by
        /// SimulationStreamSummary pass null here.
        /// </summary>
        public IReadOnlyDictionary<string,string> CompValues { get; }
        public bool StreamDetails { get; set; }
    }
}
