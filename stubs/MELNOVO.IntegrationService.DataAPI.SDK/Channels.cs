// Stand-in for the MELNOVO integration service's data SDK (MELNOVO.IntegrationService.DataAPI.SDK), which
// can't be had. The service keeps what clients post, per topic, until it expires; here the channels keep it
// in a folder of their own (the store): <store>/<topic>/<acknowledgement id>.xml for a data set (the data
// set's XML with its schema) and <store>/<topic>/<acknowledgement id>.memo.json for a memo. Each file
// starts with nothing but what was posted; a post's expiry is kept beside it in <id>.expires (UTC ticks).
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using MELNOVO.IntegrationService.DataAPI.SDK.Models;
using MELNOVO.IntegrationService.DataAPI.SDK.Models.SimulationData;

namespace MELNOVO.IntegrationService.DataAPI.SDK
{
    /// <summary>A client that posts memos to a topic.</summary>
    public interface IBaseClient<TDataSource>
    {
        /// <summary>Posts a memo to the topic and returns its acknowledgement id.</summary>
        Task<string> PostMemo(string topic, Acknowledgement memo, TimeSpan expiry);
    }

    /// <summary>The common part of the channels: the store folder and the writing of posted items.</summary>
    public abstract class CommunicationChannelBase
    {
        protected CommunicationChannelBase(string storeFolder)
        {
            if (string.IsNullOrEmpty(storeFolder))
            {
                throw new ArgumentException("The integration service's store folder is not set.", nameof(storeFolder));
            }

            StoreFolder = storeFolder;
        }

        /// <summary>Gets the folder the posted items are kept in.</summary>
        public string StoreFolder { get; }

        protected Task<AcknowledgementResult> Store(string topic, DataSet data, string name, TimeSpan expiry)
        {
            if (data == null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            string id = Guid.NewGuid().ToString("N");
            string folder = TopicFolder(topic);
            var copy = data.Copy();
            copy.DataSetName = string.IsNullOrEmpty(name) ? (string.IsNullOrEmpty(data.DataSetName) ? "Data" : data.DataSetName) : name;
            copy.WriteXml(Path.Combine(folder, id + ".xml"), XmlWriteMode.WriteSchema);
            WriteExpiry(folder, id, expiry);
            return Task.FromResult(new AcknowledgementResult(id));
        }

        protected string TopicFolder(string topic)
        {
            if (string.IsNullOrEmpty(topic) || topic.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || topic.Contains(".."))
            {
                throw new ArgumentException($"'{topic}' is not a valid topic.", nameof(topic));
            }

            string folder = Path.Combine(StoreFolder, topic);
            Directory.CreateDirectory(folder);
            return folder;
        }

        protected static void WriteExpiry(string folder, string id, TimeSpan expiry)
        {
            var expires = expiry > TimeSpan.Zero ? DateTime.UtcNow + expiry : DateTime.MaxValue;
            File.WriteAllText(Path.Combine(folder, id + ".expires"), expires.Ticks.ToString(CultureInfo.InvariantCulture));
        }
    }

    /// <summary>Posts a simulation's data and schema (data sets) and memos about them.</summary>
    public class SimulationCommunicationChannel : CommunicationChannelBase, IBaseClient<SimulationDataSource>
    {
        public SimulationCommunicationChannel(string storeFolder) : base(storeFolder)
        {
        }

        /// <summary>Posts a simulation case's data: one table per model type and the stream tables.</summary>
        public Task<AcknowledgementResult> PostSimCentralData(string topic, string simulationName, string caseName, DataSet data,
            string version, string description, string productName, TimeSpan expiry)
            => Store(topic, data, $"{simulationName}.{caseName}.Data", expiry);

        /// <summary>Posts the schema of a simulation's data (the tables with their columns, units and descriptions).</summary>
        public Task<AcknowledgementResult> PostSimCentralSchema(string topic, string simulationName, string caseName, DataSet schema,
            string version, string description, string productName, TimeSpan expiry)
            => Store(topic, schema, $"{simulationName}.{caseName}.Schema", expiry);

        public Task<string> PostMemo(string topic, Acknowledgement memo, TimeSpan expiry)
        {
            if (memo == null)
            {
                throw new ArgumentNullException(nameof(memo));
            }

            string id = Guid.NewGuid().ToString("N");
            string folder = TopicFolder(topic);
            File.WriteAllText(Path.Combine(folder, id + ".memo.json"), memo.Context ?? string.Empty);
            WriteExpiry(folder, id, expiry);
            return Task.FromResult(id);
        }
    }

    /// <summary>Posts any data set under a path of the topic (for example a file's content).</summary>
    public class GenericCommunicationChannel : CommunicationChannelBase
    {
        public GenericCommunicationChannel(string storeFolder) : base(storeFolder)
        {
        }

        public Task<AcknowledgementResult> PostData(string topic, DataSet data, string version, string path, string description,
            string productName, string contentType, TimeSpan expiry)
            => Store(topic, data, "Data", expiry);
    }
}
