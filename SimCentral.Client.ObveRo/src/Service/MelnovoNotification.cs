using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MELNOVO.IntegrationService.DataAPI.SDK;
using MELNOVO.IntegrationService.DataAPI.SDK.Models;
using MELNOVO.IntegrationService.DataAPI.SDK.Models.SimulationData;
using Newtonsoft.Json.Linq;

namespace SimCentral.Client.ObveRo.Service
{
    /// <summary>
    /// A case published to the engineering data source: a memo whose context names the simulation, the case
    /// (as the add-in's own memo does: SimulationName, SimCaseOrSnapShotName, PlantArea, DataAckId) and the
    /// models it updates (UpdatedModels: Name and Type of each). Its id is the id of the case's data.
    /// </summary>
    public class MelnovoNotification : IMelnovoNotification
    {
        private readonly IBaseClient<SimulationDataSource> client;
        private readonly Acknowledgement memo;
        private readonly TaskCompletionSource<bool> acknowledged = new TaskCompletionSource<bool>();

        public MelnovoNotification(IBaseClient<SimulationDataSource> client, Acknowledgement memo)
        {
            this.client = client;
            this.memo = memo;
            var context = JObject.Parse(memo.Context);
            Id = (string)context["DataAckId"];
            CaseName = (string)context["SimCaseOrSnapShotName"];
            SimulationName = (string)context["SimulationName"];
            Scope = (string)context["PlantArea"];
            Date = memo.Date;
            UpdatedModels = context["UpdatedModels"]?.Select(m => ((string)m["Name"], (string)m["Type"])).ToList();
            if (memo.IsAcknowledged)
            {
                acknowledged.SetResult(true);
            }
        }

        public string Id { get; }

        public string CaseName { get; }

        public string SimulationName { get; }

        public string Scope { get; }

        public DateTime Date { get; }

        public IReadOnlyList<(string Name, string Type)> UpdatedModels { get; }

        public Task AcknowledgedTask => acknowledged.Task;

        public async Task Acknowledge()
        {
            await client.AcknowledgeMemo(memo.Topic, memo.Id).ConfigureAwait(false);
            acknowledged.TrySetResult(true);
        }

        public Task Delete(string dataSource) => client.DeleteMemo(dataSource, memo.Id);
    }
}
