using System;
using System.Linq;
using System.Threading.Tasks;
using SimCentral.Scripting.Shared;

namespace ScScript
{
    /// <summary>
    /// The script host the desktop client runs a user's script with (051's ScriptRunner, the Advanced tab's Run
    /// script): ScScript "SCRIPT" "SIMULATION" [ARGS...] [--wait-on-completion]. The script runs as ScriptHost's
    /// run-file runs one, with 057's IHost as its globals: GetArguments() gives SIMULATION (the client's active
    /// simulation) and ARGS, GetSimCentral() connects sc. The exit code is 0 when the script passed, 1 when it
    /// failed, or the value it set with SetHostReturnValue; with --wait-on-completion (the client then shows the
    /// console window) it waits for Enter before closing, unless run-file's ExplicitRun has already ended the
    /// process (a compile error, a non-zero exit value).
    /// </summary>
    internal static class Program
    {
        private const string WaitOnCompletionFlag = "--wait-on-completion";

        private static async Task Main(string[] args)
        {
            var exitCode = 0;
            try
            {
                var runner = new ScriptRunner(new Resolver(ScriptHost.ScriptRunnerDefaults.GetCommonReferences(),
                    ScriptHost.ScriptRunnerDefaults.GetCommonImports()), new Host());
                await runner.ExplicitRun(true, false, null, null, null, args.Where(a => a != WaitOnCompletionFlag).ToArray()).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine(e.Message);
                exitCode = 1;
            }

            if (args.Contains(WaitOnCompletionFlag))
            {
                Console.WriteLine("Press Enter to close.");
                Console.ReadLine();
            }

            // As ScriptHost ends: the automation's connection threads would keep the process running.
            Environment.Exit(exitCode);
        }
    }
}
