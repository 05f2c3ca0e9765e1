/*
 * Runs RtsTool.exe as a command-line user would, through the fixture's Run, and checks its exit
 * code, its printed text and the files left under the fixture's folder. Most tests share one
 * fixture and its running server. A test whose results would leak into the others' listings, or
 * that needs a server not yet started, builds a fixture of its own and disposes it. Checks on
 * listings poll with Eventually until the expected text appears or the timeout passes. Runs that
 * reach a script host use FakeScriptHost, and the events it records show what each run sent.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;
using RtsServer.Tests;
using Xunit;

namespace RtsTool.Tests
{
    public class RtsToolTests : IClassFixture<RtsToolFixture>
    {
        private readonly RtsToolFixture f;

        public RtsToolTests(RtsToolFixture fixture)
        {
            f = fixture;
        }

        [Fact]
        public void List_prints_the_sequences_as_text()
        {
            (int exitCode, string output) = f.Run("list");

            Assert.Equal(0, exitCode);
            // Each line is trimmed of a byte order mark, spaces and carriage returns, so a BOM at
            // the start of the output or Windows line ends still let the line equal Sample
            // exactly.
            Assert.Contains(output.Split('\n'), line => line.Trim('\uFEFF', ' ', '\r') == "Sample");
        }

        [Fact]
        public void List_as_the_first_command_starts_the_server_and_waits_for_the_web_ui()
        {
            // With false nothing is started, so list is the first command and has to bring up the
            // server itself; disposing stops it and deletes its folder.
            using var cold = new RtsToolFixture(false);

            (int exitCode, string output) = cold.Run("list", "-a", "-f", "csv");

            Assert.True(exitCode == 0, output);
            // In csv output the instance column follows the sequence name.
            Assert.Contains("Sample,default,", output);
        }

        [Fact]
        public void List_shows_the_status_that_a_later_run_set()
        {
            // A server of its own, so that Sample's SimStatus stays out of the other tests' lists.
            using var own = new RtsToolFixture();
            // SetsSimStatus makes the fake report a status that list shows as the Ran for text;
            // Release is set at once, so runs finish.
            using var scriptHost = new FakeScriptHost(own.StatePath("script_hosts_default_connection.json")) { SetsSimStatus = true };
            scriptHost.Release.Set();
            own.Run("run", "Sample", "2024-01-01 02:00:00");
            // The test waits for the first status before the second run, so the later check cannot
            // be met by the first run.
            Eventually(() => own.Run("list", "-a", "-f", "csv").Output, o => o.Contains("Ran for 01/01/2024 02:00:00"));

            own.Run("run", "Sample", "2024-03-04 05:00:00");

            // The second run's status must replace the first; the dates in the list are
            // month-first.
            Assert.Contains("Sample,default,Ran for 03/04/2024 05:00:00,", Eventually(() => own.Run("list", "-a", "-f", "csv").Output, o => o.Contains("03/04/2024")));
        }

        [Fact]
        public void Scheduled_run_is_started_listed_and_stopped()
        {
            (int exitCode, string output) = f.Run("start-sch", "Sample");
            Assert.Equal(0, exitCode);
            Assert.Contains("Scheduled run 'default' of sequence 'Sample' started", output);

            // The web UI lists what the server last sent it.
            string csv = Eventually(() => f.Run("list", "-a", "-f", "csv").Output, o => o.Contains("Pending"));
            // The BOM and the outer line ends are dropped, then each line loses its trailing CR,
            // so the comparisons hold on either line ending.
            string[] lines = csv.Trim('\uFEFF', '\r', '\n').Split('\n').Select(l => l.TrimEnd('\r')).ToArray();
            Assert.Equal("Sequence,Instance,Name,Backfill timestamp,Schedule,Status,Next run,Last status,Last started,Last duration,Last timestamp", lines[0]);
            // Empty Name and Backfill timestamp, then Schedule default and Status Pending, in the
            // header's column order.
            Assert.StartsWith("Sample,default,,,default,Pending,", lines[1]);

            (exitCode, output) = f.Run("stop-sch", "Sample");
            Assert.Equal(0, exitCode);
            Assert.Contains("Scheduled run 'default' of sequence 'Sample' stopped", output);

            // Waits until Pending is gone, since the list may lag behind the stop.
            string json = Eventually(() => f.Run("list", "-a", "-f", "json").Output, o => !o.Contains("Pending"));
            JObject sample = (JObject)Assert.Single(JArray.Parse(json.Trim('\uFEFF')));
            Assert.Equal("Sample", (string)sample["Sequence"]);
            // After stop-sch, Sample is still listed once but with an empty Schedule.
            Assert.Equal(string.Empty, (string)sample["Schedule"]);
        }

        [Fact]
        public void Run_runs_one_sequence_at_one_timestamp()
        {
            using var scriptHost = new FakeScriptHost(f.StatePath("script_hosts_default_connection.json"));
            scriptHost.Release.Set();

            (int exitCode, string output) = f.Run("run", "Sample", "2024-01-05 06:00:00");

            Assert.Equal(0, exitCode);
            Assert.Contains("Sequence 'Sample' run for '2024-01-05 06:00:00': Succeeded", output);
            // One timestamp gives one Init, one Run and one Shutdown, all at that time in
            // month-first form.
            Assert.Equal(new[] { "Sample Init 01/05/2024 06:00:00", "Sample Run 01/05/2024 06:00:00", "Sample Shutdown 01/05/2024 06:00:00" }, scriptHost.Events);
        }

        [Fact]
        public void Backfill_is_started_stopped_and_reset()
        {
            using var scriptHost = new FakeScriptHost(f.StatePath("script_hosts_default_connection.json"));

            (int exitCode, string output) = f.Run("start-backfill", "Sample", "range");
            Assert.Equal(0, exitCode);
            Assert.Contains("Backfill of sequence 'Sample' for 'range' started", output);
            // The stop is sent only once the fake holds the first event, so there is a live run to
            // stop; the fake is never released in this test.
            Assert.True(scriptHost.FirstEventReceived.Wait(RtsToolFixture.Timeout));

            (exitCode, output) = f.Run("stop-backfill", "Sample");
            Assert.Equal(0, exitCode);
            Assert.Contains("Backfill of sequence 'Sample' stopped", output);
            // A stopped backfill stays in the state with Status Stopped; only reset-backfill
            // removes it, as the last check shows.
            Assert.Equal("Stopped", (string)ReadSequenceState()["BackgroundRuns"]["Sample"]["Status"]);

            (exitCode, output) = f.Run("start-backfill", "Sample", "range");
            // Starting again after a stop must print started; the exit code is not checked here.
            Assert.Contains("Backfill of sequence 'Sample' for 'range' started", output);

            (exitCode, output) = f.Run("reset-backfill", "Sample");
            Assert.Equal(0, exitCode);
            Assert.Contains("Sequence 'Sample' reset", output);
            Assert.False(ReadSequenceState()["BackgroundRuns"].HasValues);
        }

        [Fact]
        public void Unknown_sequence_is_an_error()
        {
            (int exitCode, string output) = f.Run("start-backfill", "NoSuchSequence");

            Assert.Equal(1, exitCode);
            Assert.Contains("Sequence 'NoSuchSequence' not found", output);
        }

        [Fact]
        public void Ping_goes_through_the_web_ui()
        {
            (int exitCode, string output) = f.Run("ping");

            Assert.Equal(0, exitCode);
            Assert.Contains("Time returned from the server: ", output);
        }

        [Fact]
        public void Server_is_started_restarted_and_stopped()
        {
            (int exitCode, string output) = f.Run("--server", "second", "start");
            Assert.Equal(0, exitCode);
            Assert.Contains("Server 'second' started", output);
            // The old process is captured before restart, so HasExited afterwards shows the old
            // server really ended and was not just joined by a new one.
            Process first = Process.GetProcessById(f.ServerProcessId("second"));

            (exitCode, output) = f.Run("--server", "second", "restart");
            Assert.Equal(0, exitCode);
            Assert.Contains("Server 'second' started", output);
            Assert.True(first.HasExited);
            // After restart the port file names the new process.
            Process second = Process.GetProcessById(f.ServerProcessId("second"));

            (exitCode, output) = f.Run("--server", "second", "stop");
            Assert.Equal(0, exitCode);
            Assert.Contains("Server 'second' stopped", output);
            Assert.True(second.HasExited);
            // Stopping also removes the server's port file.
            Assert.False(File.Exists(f.StatePath("rts_servers_second_connection.json")));
        }

        [Fact]
        public void Status_shows_the_servers_and_script_hosts()
        {
            (int exitCode, string output) = f.Run("status");

            Assert.Equal(0, exitCode);
            // Under Mono there are no Windows services, so status says so and shows the default
            // server as running as a process, which is how the fixture starts it.
            Assert.Contains("Service status: not available (Windows services are needed)", output);
            Assert.Contains("  default: RunningAsProcess", output);
            Assert.Contains("ScriptHosts:", output);
        }

        [Fact]
        public void Status_goes_to_a_file_with_the_extension_of_a_format_given_in_capitals()
        {
            // The path is given without an extension; the tool is expected to add .csv in
            // lowercase even though the format is given as CSV.
            string file = Path.Combine(f.Root, "status");

            (int exitCode, string output) = f.Run("status", "-f", "CSV", "-o", file);

            Assert.True(exitCode == 0, output);
            Assert.StartsWith("InstanceName,HostStatus,", File.ReadAllText(file + ".csv"));
        }

        [Fact]
        public void Instances_are_created_listed_and_deleted()
        {
            (int exitCode, string output) = f.Run("sc-create", "lab");
            Assert.Equal(0, exitCode);
            Assert.Contains("APS instance 'lab' created", output);

            (exitCode, output) = f.Run("sc-list");
            Assert.Equal(0, exitCode);
            // CR characters are removed so the check holds on either line ending; the listing has
            // a blank line after its heading and one instance per line.
            Assert.Contains("Instances:\n\ndefault\nlab\n", output.Replace("\r", string.Empty));

            (exitCode, output) = f.Run("sc-delete", "lab");
            Assert.Equal(0, exitCode);
            Assert.Contains("APS instance 'lab' deleted", output);
            Assert.False(Directory.Exists(Path.Combine(f.Root, "Instances", "lab")));
        }

        [Fact]
        public void Log_db_imports_purges_and_exports()
        {
            string import = Path.Combine(f.Root, "import.csv");
            // Three records with three dates, with the message as the last column.
            File.WriteAllLines(import, new[]
            {
                "Timestamp,Level,Source,Message",
                "2024-01-01T10:00:00+00:00,Information,RtsServer,first",
                "2024-02-01T10:00:00+00:00,Warning,RtsServer,second",
                "2024-03-01T10:00:00+00:00,Error,ScriptHost,third",
            });
            (int exitCode, string output) = f.Run("log-db", "import", "--filepath-server", import);
            Assert.Equal(0, exitCode);
            Assert.Contains("3 records imported", output);

            string purged = Path.Combine(f.Root, "purged.csv");
            (exitCode, output) = f.Run("log-db", "purge", "--filepath-server", purged, "--from-date", "2024-02-15T00:00:00+00:00");
            Assert.Equal(0, exitCode);
            // Purging from 15 February moves only the March record, third, into the file given by
            // --filepath-server.
            Assert.Contains("1 records purged", output);
            Assert.Equal(new[] { "third" }, Messages(purged));

            string export = Path.Combine(f.Root, "export.csv");
            (exitCode, output) = f.Run("log-db", "export", "--filepath-server", export);
            Assert.Equal(0, exitCode);
            Assert.Contains("2 records exported", output);
            // The export then holds the two records that are left, in the order they were
            // imported.
            Assert.Equal(new[] { "first", "second" }, Messages(export));
        }

        [Fact]
        public void Log_db_refuses_a_date_that_does_not_parse()
        {
            (int exitCode, string output) = f.Run("log-db", "purge", "--filepath-server", Path.Combine(f.Root, "bad.csv"), "--from-date", "2024-13-45", "--to-date", "2000-01-01T00:00:00+00:00");

            // Month 13 does not parse, so the command fails with exit code 1 and names both the
            // value and the option.
            Assert.Equal(1, exitCode);
            Assert.Contains("Cannot parse argument '2024-13-45' for option '--from-date'", output);
        }

        [Fact]
        public void Commands_that_need_windows_say_so_and_fail()
        {
            (int exitCode, string output) = f.Run("uninstall-service");
            // Each command that needs Windows fails with exit code 1 and a message saying what it
            // needs.
            Assert.Equal(1, exitCode);
            Assert.Contains("The RTS service needs Windows services", output);

            (exitCode, output) = f.Run("start", "--as-service");
            Assert.Equal(1, exitCode);
            Assert.Contains("Starting the RTS server as a service needs Windows services", output);

            (exitCode, output) = f.Run("start-sc-ui");
            Assert.Equal(1, exitCode);
            Assert.Contains("The SimCentral Client UI is a Windows desktop program", output);
        }

        /// <summary>
        /// Reads the shared fixture's sequence state; this throws if the file is missing or not
        /// valid JSON.
        /// </summary>
        private JObject ReadSequenceState() => JObject.Parse(File.ReadAllText(f.StatePath("sequence_state.json")));

        /// <summary>
        /// Runs once, then again every half second while done is false and the timeout has not
        /// passed; it returns the last output either way, so the caller's assertion reports what it
        /// last saw.
        /// </summary>
        private static string Eventually(Func<string> run, Func<string, bool> done)
        {
            string output = run();
            for (var watch = Stopwatch.StartNew(); !done(output) && watch.Elapsed < RtsToolFixture.Timeout; output = run())
            {
                Thread.Sleep(500);
            }
            return output;
        }

        /// <summary>
        /// Skips the header line and takes the last comma-separated field of each line, which is
        /// the Message column.
        /// </summary>
        private static string[] Messages(string logDbCsv) => File.ReadAllLines(logDbCsv).Skip(1).Select(l => l.Split(',').Last()).ToArray();
    }
}
