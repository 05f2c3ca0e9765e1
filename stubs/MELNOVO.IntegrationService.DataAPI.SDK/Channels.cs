// Stand-in for the MELNOVO integration service's data SDK (MELNOVO.IntegrationService.DataAPI.SDK), which
// can't be had. The service keeps what clients post, per topic, until it expires; here the channels keep it
// in a folder of their own (the store): <store>/<topic>/<acknowledgement id>.xml for a data set (the data
// set's XML with its schema) and <store>/<topic>/<acknowledgement id>.memo.json for a memo. Each file
// starts with nothing but what was posted; a post's expiry is kept beside it in <id>.expires (UTC ticks).
// Reading back gives the unexpired memos of a topic and a data set by its id; an acknowledged memo is marked
// by <id>.ack, a deleted one is removed with its files.
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>Gets the topic's memos that have not expired, oldest first, with their ids and post dates.</summary>
        Task<IReadOnlyList<Acknowledgement>> GetMemos(string topic);

        /// <summary>Marks the memo as acknowledged.</summary>
        Task AcknowledgeMemo(string topic, string id);

        /// <summary>Removes the memo from the topic.</summary>
        Task DeleteMemo(string topic, string id);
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

        protected static bool IsExpired(string folder, string id)
        {
            string path = Path.Combine(folder, id + ".expires");
            return File.Exists(path) && long.Parse(File.ReadAllText(path), CultureInfo.InvariantCulture) < DateTime.UtcNow.Ticks;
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

        /// <summary>Gets a posted simulation data set by its acknowledgement id.</summary>
        public Task<DataSet> GetSimCentralData(string topic, string id)
        {
            string folder = TopicFolder(topic);
            string path = Path.Combine(folder, id + ".xml");
            if (id == null || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(path) || IsExpired(folder, id))
            {
                throw new KeyNotFoundException($"No data '{id}' in topic '{topic}'.");
            }

            var data = new DataSet();
            data.ReadXml(path, XmlReadMode.ReadSchema);
            return Task.FromResult(data);
        }

        public Task<IReadOnlyList<Acknowledgement>> GetMemos(string topic)
        {
            string folder = TopicFolder(topic);
            IReadOnlyList<Acknowledgement> memos = Directory.GetFiles(folder, "*.memo.json")
                .Select(path => new { path, id = Path.GetFileName(path).Replace(".memo.json", string.Empty) })
                .Where(m => !IsExpired(folder, m.id))
                .Select(m => new Acknowledgement { Id = m.id, Topic = topic, Context = File.ReadAllText(m.path), Date = File.GetLastWriteTimeUtc(m.path), IsAcknowledged = File.Exists(Path.Combine(folder, m.id + ".ack")) })
                .OrderBy(m => m.Date)
                .ToList();
            return Task.FromResult(memos);
        }

        public Task AcknowledgeMemo(string topic, string id)
        {
            File.WriteAllText(Path.Combine(MemoFolder(topic, id), id + ".ack"), string.Empty);
            return Task.CompletedTask;
        }

        public Task DeleteMemo(string topic, string id)
        {
            string folder = MemoFolder(topic, id);
            foreach (var extension in new[] { ".memo.json", ".expires", ".ack" })
            {
                File.Delete(Path.Combine(folder, id + extension));
            }

            return Task.CompletedTask;
        }

        private string MemoFolder(string topic, string id)
        {
            string folder = TopicFolder(topic);
            if (id == null || id.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0 || !File.Exists(Path.Combine(folder, id + ".memo.json")))
            {
                throw new KeyNotFoundException($"No memo '{id}' in topic '{topic}'.");
            }

            return folder;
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
