// Stand-in for the MELNOVO integration service's data SDK (MELNOVO.IntegrationService.DataAPI.SDK), which
// can't be had: the acknowledgement models the ObveRo add-in (036) posts and reads back.
namespace MELNOVO.IntegrationService.DataAPI.SDK.Models
{
    /// <summary>A memo posted to a topic: its context (JSON) and the topic; read back, also its id, post date and state.</summary>
    public class Acknowledgement
    {
        public string Context { get; set; }

        public string Topic { get; set; }

        public string Id { get; set; }

        public System.DateTime Date { get; set; }

        public bool IsAcknowledged { get; set; }
    }

    /// <summary>The service's answer to a post: the id under which the posted item is kept.</summary>
    public class AcknowledgementResult
    {
        public AcknowledgementResult(string acknowledgementId)
        {
            AcknowledgementId = acknowledgementId;
        }

        public string AcknowledgementId { get; }
    }
}

namespace MELNOVO.IntegrationService.DataAPI.SDK.Models.SimulationData
{
    /// <summary>The kind of data source a simulation channel posts for.</summary>
    public class SimulationDataSource
    {
    }
}
