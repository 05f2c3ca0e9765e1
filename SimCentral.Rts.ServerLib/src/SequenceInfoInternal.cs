/*
 * Carries a sequence's names, active backfills and schedules, settings path, defaults and error
 * text as one mutable record.
 */
using System.Collections.Generic;

namespace SimCentral.Rts.ServerLib
{
    public record SequenceInfoInternal
    {
        public string SequenceName { get; set; }
        public string InstanceName { get; set; }
        /// <summary>
        /// Record equality compares these lists by reference, not by their contents.
        /// </summary>
        public IList<Simcentralrts.ActiveBackfillRec> ActiveBackfills { get; set; }
        public IList<Simcentralrts.ActiveScheduleRec> ActiveSchedules { get; set; }
        public string SequenceSettingsFilepath { get; set; }
        public string DefaultSchedule { get; set; }
        public string DefaultRange { get; set; }
        public string Error { get; set; }
    }
}
