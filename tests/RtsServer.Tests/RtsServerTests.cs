/*
 * Tests a running RTS server through the class fixture's client and through the JSON files the
 * server leaves in the fixture's folder, such as port files, sequence state, settings and logs.
 * The backfill tests pair a server request with a FakeScriptHost. The fake records the events it
 * gets and holds the first until Release is set, so a test can read the state while a run is under
 * way. The job-queue tests build a JobQueueManager directly over a fixed in-memory state and a
 * script host manager whose connections always fail, then read back the state file the queue
 * wrote. Tests that edit shared settings or leave runs behind undo this in finally blocks, because
 * every test in the class uses one fixture and one server.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Google.Protobuf.WellKnownTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RtsTaskCommon;
using SimCentral.Rts.ServerLib;
using SimCentral.Rts.ServerLib.RunInfo;
using SimCentral.Rts.Shared.Logging;
using SimCentral.Rts.Shared.Settings;
using Simcentralrts;
using Xunit;

namespace RtsServer.Tests
{
    /// <summary>
    /// xUnit builds one fixture for the whole class and hands it to each test, so every test talks
    /// to the same server and folder; anything a test leaves behind changes what the next test
    /// sees.
    /// </summary>
    public class RtsServerTests : IClassFixture<RtsServerFixture>
    {
        /// <summary>
        /// Upper bound for each wait on the server or on the fake script host; a wait that runs out
        /// returns false and fails its assertion instead of hanging.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly RtsServerFixture f;

        public RtsServerTests(RtsServerFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void Server_starts_and_reports_status()
        {
            // The server writes its port and process id to this file under the fixture's State
            // folder; GetProcessById throws if no process has that id, so a stale id fails the
            // test too.
            JObject port = JObject.Parse(File.ReadAllText(f.StatePath("rts_servers_default_connection.json")));
            Assert.True((int)port["PortNumber"] > 0);
            Assert.False(Process.GetProcessById((int)port["ProcessId"]).HasExited);

            // Assert.Single fails unless exactly one script host is listed, and with no run
            // started it must report NotRunning.
            ScriptHostStatusRec scriptHost = Assert.Single(f.Client.GetScriptHostStatusList(new Empty()).ScriptHostStatusList);
            Assert.Equal("default", scriptHost.HostName);
            Assert.Equal(ScriptHostStatusRec.Types.RtsProcessStatus.NotRunning, scriptHost.HostStatus);
        }

        [Fact]
        public void Instances_are_listed_created_and_deleted()
        {
            // The list must start as just default, so this relies on no other test leaving an
            // instance behind.
            Assert.Equal(new[] { "default" }, f.Client.ListInstances(new Empty()).Instances);

            ServerInstanceReply created = f.Client.CreateInstance(new ServerApsCreateRequest { InstanceName = "lab" });
            Assert.True(created.Succeeded, created.ReplyMessage);
            Assert.Equal(new[] { "default", "lab" }, f.Client.ListInstances(new Empty()).Instances);
            // Creating an instance both makes a folder under Instances and adds a script_hosts
            // entry of the same name to RtsSettings.json.
            Assert.True(Directory.Exists(Path.Combine(f.Root, "Instances", "lab")));
            Assert.NotNull(JObject.Parse(File.ReadAllText(f.RtsSettingsPath))["script_hosts"]["lab"]);

            ServerInstanceReply deleted = f.Client.DeleteInstance(new ServerApsDeleteRequest { InstanceName = "lab" });
            Assert.True(deleted.Succeeded, deleted.ReplyMessage);
            Assert.Equal(new[] { "default" }, f.Client.ListInstances(new Empty()).Instances);
            // Deletion is checked two ways: the listing and the folder on disk.
            Assert.False(Directory.Exists(Path.Combine(f.Root, "Instances", "lab")));
        }

        [Fact]
        public void Backfill_over_a_timestamp_range_is_scheduled_and_its_state_written()
        {
            // The fake is set up on the default script host's connection file before the run is
            // requested, and using disposes it when the test ends.
            using var scriptHost = new FakeScriptHost(f.StatePath("script_hosts_default_connection.json"));

            // range names a timestamp entry in Sample's settings; a Success reply only means the
            // run was scheduled, so the rest of the test waits on what follows.
            ServerRunReply reply = f.Client.StartBackfillRun(new ServerRunSequenceRequest { SequenceName = "Sample", HistTimestamp = "range" });
            Assert.Equal(ServerRunStatus.Success, reply.ReplyStatus);

            // While the script host holds the first event, the run stands in the sequence state.
            Assert.True(scriptHost.FirstEventReceived.Wait(Timeout));
            // This is read only while the fake holds the first event; once Release is set, the run
            // can finish and remove its entry.
            Assert.Equal("range", (string)f.ReadSequenceState()["BackgroundRuns"]["Sample"]["Timestamp"]);
            scriptHost.Release.Set();

            // Once the range is done the run leaves the state and its completed timestamps go to the logs.
            string logs = Path.Combine(f.Root, "Logs");
            // The completed log appears when the range ends, so the test waits on it before
            // checking the state and the events.
            Assert.True(SpinWait.SpinUntil(() => Directory.GetFiles(logs, "completed_Sample_*.csv").Any(), Timeout));
            Assert.False(f.ReadSequenceState()["BackgroundRuns"].HasValues);
            // The expected events show range giving three hourly timestamps from 00:00 to 02:00:
            // an Init at the first, a Run at each, and a Shutdown at the last, in that order.
            Assert.Equal(
                new[] { "Sample Init 01/01/2024 00:00:00", "Sample Run 01/01/2024 00:00:00", "Sample Run 01/01/2024 01:00:00", "Sample Run 01/01/2024 02:00:00", "Sample Shutdown 01/01/2024 02:00:00" },
                scriptHost.Events);
            // The log has a Timestamp header and then one line per completed timestamp, in the
            // same month-first form as the events.
            Assert.Equal(
                new[] { "Timestamp", "01/01/2024 00:00:00", "01/01/2024 01:00:00", "01/01/2024 02:00:00" },
                File.ReadAllLines(Directory.GetFiles(logs, "completed_Sample_*.csv").Single()));
        }

        [Fact]
        public void Backfill_over_a_range_with_an_unreadable_interval_ends_without_running()
        {
            using var scriptHost = new FakeScriptHost(f.StatePath("script_hosts_default_connection.json"));
            // Release is set at once, so the fake never holds an event; this test expects no event
            // to arrive at all.
            scriptHost.Release.Set();
            // The shared Sample settings are edited on disk and the original text is written back
            // in finally, since the other tests read the same file.
            string settingsPath = Path.Combine(f.Root, "Sequences", "Sample", "sequence.json");
            string settings = File.ReadAllText(settingsPath);
            JObject sequence = JObject.Parse(settings);
            // The interval 1h is the case under test: the expected outcome is a run that ends
            // without sending any event.
            sequence["timestamps"]["hourly"] = new JObject { ["start"] = "2024-01-01 00:00:00", ["end"] = "2024-01-01 02:00:00", ["interval"] = "1h" };
            File.WriteAllText(settingsPath, sequence.ToString());
            try
            {
                ServerRunReply reply = f.Client.StartBackfillRun(new ServerRunSequenceRequest { SequenceName = "Sample", HistTimestamp = "hourly" });
                Assert.Equal(ServerRunStatus.Success, reply.ReplyStatus);

                // The run ends and leaves the state instead of running the start time over and over.
                bool Ended()
                {
                    // A missing Sample entry counts as ended; a read that catches the file half
                    // written counts as not yet ended, and the spin tries again.
                    try
                    {
                        return f.ReadSequenceState()["BackgroundRuns"]["Sample"] == null;
                    }
                    catch (JsonReaderException)
                    {
                        // Read while the server was writing it.
                        return false;
                    }
                }

                // SpinUntil returns false once Timeout passes, which fails the test if the run
                // never leaves the state.
                Assert.True(SpinWait.SpinUntil(Ended, Timeout));
                // No events at all means the run stopped before even its Init.
                Assert.Empty(scriptHost.Events);
            }
            finally
            {
                // This stops the run in case the wait timed out, before the original settings text
                // is written back.
                f.Client.StopBackfillRun(new ServerRunSequenceRequest { SequenceName = "Sample" });
                File.WriteAllText(settingsPath, settings);
            }
        }

        [Fact]
        public void Scheduled_run_gets_its_next_slot()
        {
            // Now is taken before the request, so the expected slot is worked out from a time no
            // later than the server's.
            DateTime now = DateTime.Now;
            ServerRunReply reply = f.Client.StartScheduledRun(new ServerStartScheduledRunRequest { SequenceName = "Sample" });
            try
            {
                Assert.Equal(ServerRunStatus.Success, reply.ReplyStatus);
                // Sample's default schedule: every 4 hours from Monday 01:00.
                DateTime slot = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7)).AddHours(1);
                // (int)DayOfWeek is 0 on Sunday, so (day + 6) % 7 counts days since Monday; on a
                // Wednesday (3) it is 2, and slot starts at Monday 01:00. The loop then steps 4
                // hours to the first slot no more than a second before now, so at Wednesday 10:30
                // it stops at Wednesday 13:00.
                while (slot < now.AddSeconds(-1))
                {
                    slot = slot.AddHours(4);
                }
                JToken scheduledRun = f.ReadSequenceState()["ScheduledRuns"]["Sample"];
                Assert.Equal("default", (string)scheduledRun["RunName"]);
                Assert.Equal("Pending", (string)scheduledRun["RunStatus"]);
                // The stored time may be up to two seconds past the computed slot.
                Assert.InRange((DateTime)scheduledRun["NextRunTime"], slot, slot.AddSeconds(2));
            }
            finally
            {
                // Stopped in finally so that a pending scheduled run does not stay in the state
                // the other tests read.
                f.Client.StopScheduledRun(new ServerStopScheduledRunRequest { SequenceName = "Sample" });
            }
        }

        [Fact]
        public void Scheduled_run_whose_script_host_cannot_be_reached_is_saved_as_completed()
        {
            // A state file of its own in the fixture folder, so this queue never writes to the
            // server's sequence_state.json.
            var stateFactory = new StateFactory(SequenceRunState.Read(Path.Combine(f.Root, "job_queue_state.json")));
            var run = new ScheduledRunInfo { SequenceName = "Sample", RunName = "default", SequenceStateCommon = new SequenceStateCommon { SequenceSettings = new SequenceSettings { script_host = "default" } } };
            stateFactory.SequenceRunState.ScheduledRuns["Sample"] = run;
            var connections = new UnreachableScriptHosts();
            // The queue gets the fixture's container services but the failing script host manager,
            // so no real host is contacted.
            var jobQueue = new JobQueueManager(f.Container.GetExport<CommonContext>(), f.Container.GetExport<InternalSettingsService>(), stateFactory, connections, null, null, f.Container.GetExport<LoggerUtilities>(), null);

            jobQueue.Enqueue(run);
            // Opened is set inside OpenConnection just before it throws, so once it is set the
            // queue has tried the host; the file is read only after Dispose.
            Assert.True(connections.Opened.Wait(Timeout));
            jobQueue.Dispose();

            // The failed run is saved as done, so the scheduler gives it its next slot.
            Assert.Equal("Completed", (string)JObject.Parse(File.ReadAllText(stateFactory.SequenceRunState.FilePath))["ScheduledRuns"]["Sample"]["RunStatus"]);
        }

        [Fact]
        public void Scheduled_run_due_while_its_sequence_backfills_is_saved_as_completed()
        {
            var stateFactory = new StateFactory(SequenceRunState.Read(Path.Combine(f.Root, "job_queue_backfill_state.json")));
            var run = new ScheduledRunInfo { SequenceName = "Sample", RunName = "default", SequenceStateCommon = new SequenceStateCommon { SequenceSettings = new SequenceSettings { script_host = "default" } } };
            stateFactory.SequenceRunState.ScheduledRuns["Sample"] = run;
            // A background run of the same sequence is placed in the state, so the scheduled run
            // comes due while Sample backfills.
            stateFactory.SequenceRunState.BackgroundRuns["Sample"] = new BackfillRunInfo { SequenceName = "Sample", Timestamp = "range" };
            var jobQueue = new JobQueueManager(f.Container.GetExport<CommonContext>(), f.Container.GetExport<InternalSettingsService>(), stateFactory, new UnreachableScriptHosts(), null, null, f.Container.GetExport<LoggerUtilities>(), null);

            jobQueue.Enqueue(run);
            // Here the wait is on the run's own status, since a run skipped for the backfill need
            // not open a connection at all.
            Assert.True(SpinWait.SpinUntil(() => run.RunStatus == ActiveScheduleRec.Types.SequenceRunStatus.Completed, Timeout));
            jobQueue.Dispose();

            // The skipped run is saved as done, so the scheduler gives it its next slot.
            Assert.Equal("Completed", (string)JObject.Parse(File.ReadAllText(stateFactory.SequenceRunState.FilePath))["ScheduledRuns"]["Sample"]["RunStatus"]);
        }

        [Fact]
        public void Schedule_with_a_zero_interval_gets_no_next_run_and_a_message()
        {
            var settings = new SequenceSettings();
            // A zero interval cannot move a schedule forward; GetNextRuntime is called directly at
            // a fixed time, with no server involved.
            settings.scheduled_runs["default"] = new SequenceSettings.scheduled_runs_type { is_default = true, interval = "00:00:00", offset = "01:00:00" };

            (DateTime nextRun, bool valid, string message) = RuntimeCalculator.GetNextRuntime(null, new DateTime(2024, 1, 3, 12, 0, 0), settings, "Sample", "default");

            // The invalid result carries DateTime.MinValue as the time and a message that names
            // the interval.
            Assert.False(valid);
            Assert.Equal(DateTime.MinValue, nextRun);
            Assert.Contains("Interval 00:00:00", message);
        }

        [Fact]
        public void Unknown_sequence_is_refused()
        {
            ServerRunReply reply = f.Client.StartBackfillRun(new ServerRunSequenceRequest { SequenceName = "NoSuchSequence", HistTimestamp = "range" });

            Assert.Equal(ServerRunStatus.Error, reply.ReplyStatus);
            Assert.StartsWith("Sequence 'NoSuchSequence' not found", reply.ReplyMessage);
            // Passes when no state file exists yet or when it has no entry for the unknown
            // sequence; the && keeps a missing file from being parsed.
            Assert.False(File.Exists(f.StatePath("sequence_state.json")) && f.ReadSequenceState()["BackgroundRuns"]["NoSuchSequence"] != null);
        }

        [Fact]
        public void Force_stop_kills_the_script_host_that_this_folder_runs()
        {
            // Started as a server starts it: under Mono its process carries mono's name, not ScriptHost.
            using Process scriptHost = Process.Start(new ProcessStartInfo(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ScriptHost.exe"), "evaluate \"System.Threading.Thread.Sleep(60000)\"") { UseShellExecute = false });

            // Passes only if killing by the name ScriptHost reaches this folder's ScriptHost.exe,
            // whatever name the process runs under.
            f.Common.KillAllProcessesWithNames(new[] { "ScriptHost" }, false);

            // The process may end after the call returns, so HasExited is polled.
            Assert.True(SpinWait.SpinUntil(() => scriptHost.HasExited, Timeout));
        }

        [Fact]
        public void Stop_request_ends_the_server()
        {
            f.Common.RtsServerChannel("second").ShutdownAsync().Wait();
            string portFile = f.StatePath("rts_servers_second_connection.json");
            // The process id is read before the stop, because a successful stop removes this port
            // file.
            Process server = Process.GetProcessById((int)JObject.Parse(File.ReadAllText(portFile))["ProcessId"]);

            Assert.True(f.Common.StopServer("second", false));

            // HasExited is already true right after StopServer returns, so the call is expected to
            // wait for the process to end.
            Assert.True(server.HasExited);
            Assert.False(File.Exists(portFile));
        }

        /// <summary>
        /// Gives the queue one fixed in-memory SequenceRunState: Reset does nothing and
        /// ValidateStateFile always reports it valid, so the test's own object is what the queue
        /// changes and saves.
        /// </summary>
        private sealed class StateFactory : ISequenceRunStateFactory
        {
            public StateFactory(SequenceRunState state)
            {
                SequenceRunState = state;
            }

            public SequenceRunState SequenceRunState { get; }

            public void Reset()
            {
            }

            public (SequenceRunState, bool) ValidateStateFile() => (SequenceRunState, true);
        }

        /// <summary>
        /// Never connects: OpenConnection sets Opened and then throws, and IsConnectionOpen is
        /// always false.
        /// </summary>
        private sealed class UnreachableScriptHosts : IScriptHostConnectionManager
        {
            public ManualResetEventSlim Opened { get; } = new ManualResetEventSlim();

            public ScriptHostConnectionManager.ScriptHostConnection OpenConnection(string scriptHost)
            {
                Opened.Set();
                throw new InvalidOperationException("Cannot connect to " + scriptHost + ".");
            }

            public void CloseConnection(string scriptHostName)
            {
            }

            public bool IsConnectionOpen(string scriptHostName) => false;
        }
    }
}
