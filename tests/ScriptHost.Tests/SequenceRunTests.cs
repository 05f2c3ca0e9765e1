/*
 * Runs one sequence end to end against a real RTS server in isolation. The constructor copies the
 * Settings and Sequences folders from the test output into a fresh temporary root and rewrites the
 * internal settings there. It then builds the composition container on those copies and takes
 * `Common` from it. The test streams a `RunSequence` call for "Sample" to its end and checks the
 * rendered log messages and the final status. It then reads one sequence-updates snapshot and
 * checks the custom field the script set. `Dispose` undoes the setup in reverse order.
 */
using System;
using System.Collections.Generic;
using System.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Google.Protobuf.WellKnownTypes;
using Newtonsoft.Json.Linq;
using RtsServer;
using RtsTaskCommon;
using SimCentral.Rts.Shared.Container;
using Simcentralrts;
using Xunit;

namespace ScriptHost.Tests
{
    /// <summary>
    /// A sequence run as RtsTool's run asks for one: the RTS server (started the way RtsTool starts
    /// it) launches ScriptHost, which runs the sample sequence's script.
    /// </summary>
    public sealed class SequenceRunTests : IDisposable
    {
        /// <summary>
        /// A new GUID in "N" form (32 hex digits, no hyphens) per instance keeps each run's copied
        /// files apart.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "ScriptHostTests_" + Guid.NewGuid().ToString("N"));
        private readonly CompositionHost container;
        private readonly Common common;

        public SequenceRunTests()
        {
            foreach (string folder in new[] { "Settings", "Sequences" })
            {
                string from = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, folder);
                foreach (string file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
                {
                    // Strips the source folder and its separator to keep the relative path, e.g.
                    // from ".../Sequences" and file ".../Sequences/Sample/a.json" the target ends
                    // in "Sequences/Sample/a.json".
                    string target = Path.Combine(root, folder, file.Substring(from.Length + 1));
                    // Subfolders are made first because File.Copy does not create missing
                    // directories.
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.Copy(file, target);
                }
            }
            // Event names of its own, so no other RTS server or script host on this machine answers.
            string internalSettingsPath = Path.Combine(root, "Settings", "InternalSettings.json");
            JObject internalSettings = JObject.Parse(File.ReadAllText(internalSettingsPath));
            // The file is rewritten before the container is pointed at it and initialized, so the
            // new namespace is what gets read.
            internalSettings["event_ns"] = "ScriptHostTests" + Guid.NewGuid().ToString("N");
            File.WriteAllText(internalSettingsPath, internalSettings.ToString());
            // This is set for the whole test process and is not cleared in Dispose.
            Environment.SetEnvironmentVariable("RTSSERVER_FORCE_RUN_AS_PROCESS", "1");

            container = Composition.CreateCompositionContext(Composition.ReferencedAssemblies);
            ContainerSettings containerSettings = container.GetExport<ContainerSettings>();
            containerSettings.AppName = "ScriptHost.Tests";
            containerSettings.RtsSettingsFilePath = Path.Combine(root, "Settings", "RtsSettings.json");
            containerSettings.InternalSettingsFilePath = internalSettingsPath;
            container.GetExport<CommonContext>().Initialize(false);
            common = container.GetExport<Common>();
        }

        public void Dispose()
        {
            // Stops the server before the container is disposed and before the folder holding its
            // settings is deleted.
            common.StopServer("default", true);
            container.Dispose();
            Directory.Delete(root, true);
        }

        [Fact]
        public async Task Sample_sequence_runs_on_the_script_host_and_its_log_and_custom_field_reach_the_server()
        {
            IOsChannel channel = common.RtsServerChannel(null);
            var client = common.CreateRtsServerSvcClient(channel);
            var replies = new List<ServerRunUpdatesReply>();
            // The timestamp has no seconds; the asserts expect it back as
            // "2024-01-01T05:00:00.0000000" in the log and "2024-01-01 05:00:00" in the custom
            // field.
            using (var call = client.RunSequence(new ServerRunSequenceRequest { SequenceName = "Sample", HistTimestamp = "2024-01-01T05:00" }))
            {
                // Every reply is kept until the server ends the stream, so both the log events and
                // the last status can be checked afterwards.
                while (await call.ResponseStream.MoveNext(CancellationToken.None))
                {
                    replies.Add(call.ResponseStream.Current);
                }
            }

            // Only log-event replies count, and one reply may hold several events, so they are
            // flattened and compared in order as rendered text.
            Assert.Equal(
                new[] { "Init \"Sample\"", "Run \"Sample\" for \"2024-01-01T05:00:00.0000000\"", "Shutdown \"Sample\"" },
                replies.Where(r => r.LogUpdateOneofCase == ServerRunUpdatesReply.LogUpdateOneofOneofCase.LogeventUpdate)
                    .SelectMany(r => Common.DeserializeLogEvent(r.LogeventUpdate)).Select(e => e.RenderMessage()));
            Assert.Equal(ServerRunStatus.Success, replies.Last().ReplyStatus);

            SequenceRec sample;
            using (var updates = client.GetSequenceUpdates(new Empty()))
            {
                // Only the first snapshot is read; disposing the call afterwards ends the stream.
                Assert.True(await updates.ResponseStream.MoveNext(CancellationToken.None));
                sample = updates.ResponseStream.Current.Sequences.Single(s => s.SequenceName == "Sample");
            }
            // Assert.Single fails on zero or several fields and returns the one field otherwise.
            CustomFieldRec field = Assert.Single(sample.Customfields);
            Assert.Equal("SimStatus", field.FieldName);
            Assert.Equal("Ran for 2024-01-01 05:00:00", field.FieldValue);
            await channel.ShutdownAsync();
        }
    }
}
