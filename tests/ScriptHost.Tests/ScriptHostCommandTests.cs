/*
 * Runs ScriptHost.exe, and in one test ScScript.exe, under mono as a child process with redirected
 * standard input, output and error, then checks its exit code and what it printed. xUnit makes a
 * new instance for each test, so each test gets a fresh temporary folder for its scripts, created
 * in the constructor and deleted in Dispose. Tests that need a server wrap their work in
 * WithServer. It starts a ServerProcess and points the config.json beside the test binaries at it
 * for the length of the job, then writes the shipped text back.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Newtonsoft.Json.Linq;
using SimCentral.Server.FrontEnd.Tests;
using Xunit;

namespace ScriptHost.Tests
{
    /// <summary>
    /// ScriptHost's own commands, run as a user runs them: mono ScriptHost.exe COMMAND ...
    /// </summary>
    public sealed class ScriptHostCommandTests : IDisposable
    {
        /// <summary>
        /// A unique name per instance, so tests running at the same time never share script files.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), "ScriptHostTests_" + Guid.NewGuid().ToString("N"));

        public ScriptHostCommandTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void Run_file_uses_the_references_and_imports_given()
        {
            // BigInteger is used without its namespace, so the script compiles only if both -r and
            // -i take effect.
            string script = WriteScript("big.csx", "WriteLine(BigInteger.Pow(2, 64));");

            var (exitCode, output, error) = Run(null, "run-file", script, "-r", "System.Numerics.dll", "-i", "System.Numerics");

            Assert.Equal(0, exitCode);
            // 2 to the power 64 is one more than the largest ulong, so only BigInteger can print
            // this value.
            Assert.Equal("18446744073709551616", output.Trim());
            Assert.Equal(string.Empty, error);
        }

        [Fact]
        public void Run_file_finds_a_hash_r_reference_where_it_finds_a_given_one()
        {
            // The type name is fully qualified, so only the assembly has to come from the #r line.
            string script = WriteScript("hashr.csx", "#r \"System.Numerics.dll\"\nWriteLine(System.Numerics.BigInteger.Pow(2, 64));");

            var (exitCode, output, error) = Run(null, "run-file", script);

            Assert.Equal(string.Empty, error);
            Assert.Equal(0, exitCode);
            Assert.Equal("18446744073709551616", output.Trim());
        }

        [Fact]
        public void Evaluate_prints_the_value_of_an_expression()
        {
            // Max is called without a type name, and 7 * 6 is 42.
            var (exitCode, output, _) = Run(null, "evaluate", "Max(6, 7) * 6");

            Assert.Equal(0, exitCode);
            Assert.Equal("42", output.Trim());
        }

        [Fact]
        public void Encoded_file_evaluates_as_the_script_it_holds()
        {
            // The body has escaped quotes and a newline, which makes it awkward to pass on a
            // command line; the JSON text is {"a": 1}, so the script's value is 1 + 1 = 2.
            string body = "var text = \"{\\\"a\\\": 1}\";\nJsonConvert.DeserializeObject<Dictionary<string, int>>(text)[\"a\"] + 1";
            string script = WriteScript("quoted.csx", body);

            var (exitCode, encoded, _) = Run(null, "encode-file", script);
            Assert.Equal(0, exitCode);
            // encode-file must print exactly the Base64 of the file's UTF-8 bytes.
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(body)), encoded.Trim());

            var (evalExitCode, output, _) = Run(null, "evaluate", "--encoded", encoded.Trim());
            Assert.Equal(0, evalExitCode);
            Assert.Equal("2", output.Trim());
        }

        [Fact]
        public void Interactive_answers_each_line_typed_in()
        {
            // The lines are fed on stdin: x is 42, so the second line answers 84, and #quit ends
            // the session with exit code 0.
            var (exitCode, output, _) = Run("x = 6 * 7\nx * 2\n#quit\n", "interactive");

            Assert.Equal(0, exitCode);
            Assert.Contains("> 84", output);
        }

        [Fact]
        public void Interactive_reports_a_line_that_throws_and_goes_on()
        {
            // Dividing by a zero variable throws only at run time; the session must report it and
            // still answer 5 on the next line.
            var (exitCode, output, _) = Run("int zero = 0;\n1 / zero\nzero + 5\n#quit\n", "interactive");

            Assert.Equal(0, exitCode);
            Assert.Contains("> Attempted to divide by zero.", output);
            Assert.Contains("> 5", output);
        }

        [Fact]
        public void Interactive_reports_a_line_that_does_not_compile_instead_of_the_last_value()
        {
            // n.Length does not compile and int x 5 lacks a semicolon; each must print its error
            // right after the prompt.
            var (exitCode, output, _) = Run("int n = 4;\nn\nn.Length\nint x 5\n#quit\n", "interactive");

            Assert.Equal(0, exitCode);
            Assert.Contains("> 4\n> error CS1061: 'int' does not contain a definition for 'Length'", output);
            Assert.Contains("> error CS1002: ; expected", output);
            // A second 4 would mean the failing line printed n's earlier value instead of its
            // error.
            Assert.DoesNotContain("4\n> 4", output);
        }

        [Fact]
        public void Compile_error_is_reported_with_its_place_and_a_failing_exit_code()
        {
            string script = WriteScript("bad.csx", "int n = 1;\nreturn n + missing;");

            var (exitCode, output, error) = Run(null, "run-file", script);

            Assert.Equal(1, exitCode);
            Assert.Contains("bad.csx(2,12): error CS0103: The name 'missing' does not exist in the current context", error);
            // Nothing is written to stdout when compilation fails.
            Assert.Equal(string.Empty, output);
        }

        [Fact]
        public void Run_file_script_connects_a_feed_to_a_valve_and_solves_it_through_sc()
        {
            WithServer(() =>
            {
                // Adds a Feed and a Valve, joins them with a Stream, sets three feed and valve
                // variables as inputs to 500, 10 and 100, and prints the valve's Out.P; the test
                // expects Valve1 with the value 400.
                string script = WriteScript("valve.csx",
                    "var sc = await GetSimCentral();\n" +
                    "string sim = await sc.GetService<ISimulationManager>().CreateSim(\"script\", null, 120000);\n" +
                    "var models = sc.GetService<IModelManager>();\n" +
                    "string feed = await models.AddModel(sim, null, \"Lib:process.Feed\", 0, 0, 60000);\n" +
                    "string valve = await models.AddModel(sim, null, \"Lib:process.Valve\", 100, 0, 60000);\n" +
                    "await sc.GetService<IConnectorManager>().AddConnectionModel(sim, null, feed + \".Out\", valve + \".In\", \"Lib:process.Stream\", 120000);\n" +
                    "var variables = sc.GetService<IVariableManager>();\n" +
                    "string[] inputs = { feed + \".Out.P\", feed + \".Out.W\", valve + \".DP\" };\n" +
                    "foreach (string input in inputs)\n" +
                    "    await variables.SetVariableSpecification(sim, input, true);\n" +
                    "await variables.SetVariableValue(sim, inputs, new[] { 500.0, 10, 100 });\n" +
                    "WriteLine(valve + \".Out.P = \" + await variables.GetVariableValue(sim, valve + \".Out.P\"));\n" +
                    "await sc.Disconnect();");

                var (exitCode, output, error) = Run(null, "run-file", script);

                Assert.True(exitCode == 0, error);
                Assert.Contains("Valve1.Out.P = 400", output);
            });
        }

        /// <summary>
        /// The desktop client's Run script (051's ScriptRunner): ScScript "SCRIPT" "SIMULATION" [ARGS...]
        /// [--wait-on-completion], the script's arguments the simulation and ARGS.
        /// </summary>
        [Fact]
        public void ScScript_runs_the_clients_script_with_its_simulation_and_arguments_through_sc()
        {
            WithServer(() =>
            {
                // The expected line shows the created simulation named Sim 1 and GetArguments()
                // returning Sim 1 and 42, with --wait-on-completion left out.
                string script = WriteScript("client.csx",
                    "var sc = await GetSimCentral();\n" +
                    "string sim = await sc.GetService<ISimulationManager>().CreateSim(\"script\", null, 120000);\n" +
                    "string valve = await sc.GetService<IModelManager>().AddModel(GetArguments()[0], null, \"Lib:process.Valve\", 0, 0, 60000);\n" +
                    "WriteLine(valve + \" in \" + sim + \" for \" + string.Join(\",\", GetArguments()));\n" +
                    "await sc.Disconnect();");

                // --wait-on-completion leads to the Press Enter to close prompt; stdin is empty
                // and closed, so the program is not left waiting for input.
                var (exitCode, output, error) = RunProgram("ScScript.exe", null, script, "Sim 1", "42", "--wait-on-completion");

                Assert.True(exitCode == 0, error);
                Assert.Contains("Valve1 in Sim 1 for Sim 1,42", output);
                Assert.Contains("Press Enter to close.", output);
            });
        }

        /// <summary>
        /// The server program with the test's own licence setup (the process library needs 3004); the config.json
        /// beside the automation (035) that ScriptHost and ScScript load pointed at it.
        /// </summary>
        private static void WithServer(Action job)
        {
            // The server is disposed only after finally has restored the config.
            using (var server = new ServerProcess(testLicenseServer: "3000;3000;3004;3004"))
            {
                string configPath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config.json");
                string shipped = File.ReadAllText(configPath);
                JObject config = JObject.Parse(shipped);
                // Only the three base addresses change; the rest of the shipped config is kept.
                config["server"]["SimSessionBaseAddress"] = server.SimSessionAddress;
                config["server"]["IDataBaseAddress"] = server.IDataAddress;
                config["server"]["IBrowseBaseAddress"] = server.IBrowseAddress;
                File.WriteAllText(configPath, config.ToString());
                try
                {
                    job();
                }
                finally
                {
                    // Written back even if the job throws, since every later run from this folder
                    // loads the same file.
                    File.WriteAllText(configPath, shipped);
                }
            }
        }

        private string WriteScript(string name, string body)
        {
            string path = Path.Combine(dir, name);
            File.WriteAllText(path, body);
            return path;
        }

        private static (int exitCode, string output, string error) Run(string input, params string[] args) =>
            RunProgram("ScriptHost.exe", input, args);

        private static (int exitCode, string output, string error) RunProgram(string program, string input, params string[] args)
        {
            // The program's full path is mono's first argument; each argument is quoted with inner
            // quotes backslash-escaped, so one with a space, such as Sim 1, stays a single
            // argument.
            var arguments = new StringBuilder("\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, program) + "\"");
            foreach (string arg in args)
            {
                arguments.Append(" \"").Append(arg.Replace("\"", "\\\"")).Append('"');
            }
            var startInfo = new ProcessStartInfo("mono", arguments.ToString())
            {
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                RedirectStandardError = true,
            };
            using Process process = Process.Start(startInfo);
            // Input is written in full and stdin is closed before any reading, so a program
            // reading input sees end of file; null input gives an empty stdin.
            process.StandardInput.Write(input ?? string.Empty);
            process.StandardInput.Close();
            // Both streams are read asynchronously before the wait, so a full pipe cannot block
            // the child while WaitForExit is waiting on it.
            var error = process.StandardError.ReadToEndAsync();
            var output = process.StandardOutput.ReadToEndAsync();
            // A child still running after four minutes fails the test.
            Assert.True(process.WaitForExit(240000), program + " did not exit");
            return (process.ExitCode, output.Result, error.Result);
        }
    }
}
