using System.Globalization;
using Ixvoto.Utilities.IData;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts;
using VariantReader = SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common.VariantReader;

namespace SimCentral.Client.DataServices.DataModel
{
    /// <summary>
    /// A simulation's compiling and solving on the server (the simulation's extension that the test
    /// API's waits, the debug pane and the exception log read): its IData item
    /// <c>Sim::{id}.{id}:SIMULATIONACTIVITIES</c>, the server's JSON <c>{"Compiling":…,"Solving":…,"Revision":…}</c>
    /// (over 0 while in progress), read when asked and taken as the simulation's IData subscription
    /// publishes it. The server answers no value for an item unchanged since its last read, which keeps
    /// the last values.
    /// </summary>
    public class ServerActivitiesIDataConsumer : IServerActivitiesIDataConsumer
    {
        private readonly Simulation simulation;
        private JObject activities = new JObject();

        public ServerActivitiesIDataConsumer(Simulation simulation)
        {
            this.simulation = simulation;
        }

        public double CompilingProgress => this.Read("Compiling");

        public double SolvingProgress => this.Read("Solving");

        /// <summary>
        /// Reads a simulation's IData item <c>Sim::{id}.{id}:{keyword}</c> once; null when the server answers no value.
        /// </summary>
        internal static VariantReader ReadItem(long objectId, SupportedKeywords keyword)
        {
            var client = ServerFactory.ClientDataAccess.IDataClient;
            var handles = new ulong[1];
            var name = string.Format(CultureInfo.InvariantCulture, "Sim::{0}.{0}:{1}", objectId, keyword);
            var value = client.RegisterItems(new[] { name }, ref handles).Success && client.ReadItems(handles, out RuntimeValueCollection values).Success && values?[0]?.Value != null
                ? new VariantReader(values[0].Value)
                : null;
            client.UnregisterItems(handles);
            return value;
        }

        private double Read(string activity)
        {
            var value = ReadItem(this.simulation.ObjectId, SupportedKeywords.SIMULATIONACTIVITIES);
            if (value != null)
            {
                this.activities = JObject.Parse((string)value.GetAsString());
            }

            return (double?)this.activities[activity] ?? 0;
        }

        /// <summary>
        /// Takes the activities the simulation's IData subscription publishes; their revision, the
        /// simulation's on the server, is the client simulation's item id (which the test API's waits
        /// compare).
        /// </summary>
        public void Take(string json)
        {
            this.activities = JObject.Parse(json);
            this.simulation.ItemId = (int?)this.activities["Revision"] ?? this.simulation.ItemId;
        }
    }
}
