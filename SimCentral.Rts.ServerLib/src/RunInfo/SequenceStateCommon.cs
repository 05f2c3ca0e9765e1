using Newtonsoft.Json;
using SimCentral.Rts.Shared.Settings;

namespace SimCentral.Rts.ServerLib.RunInfo
{
    /// <summary>
    /// What the runs of one sequence share: its settings and the custom fields its script reports.
    /// </summary>
    public class SequenceStateCommon
    {
        [JsonIgnore]
        public SequenceSettings SequenceSettings { get; set; }

        public CustomFields CustomFields { get; set; } = new CustomFields();
    }
}
