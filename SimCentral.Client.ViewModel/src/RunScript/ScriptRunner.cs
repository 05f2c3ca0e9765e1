/*
 * Runs a user script by starting the script host executable as a separate process and returns a
 * task that completes with the process's exit code. The host's path is derived from the folder of
 * the running assembly, by swapping a known client folder suffix for the matching script host
 * folder. The command line holds the script path, the active simulation's name, any extra
 * arguments and, when the caller waits, a wait flag, each quoted so the host receives them
 * unchanged. Construction makes sure the user scripts folder exists, and disposal tries to end
 * every process named after the host.
 */
namespace SimCentral.Client.ViewModel.RunScript
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition;
    using System.Diagnostics;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Threading.Tasks;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Utilities;
    using SimCentral.Shared.ProcessSupport;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Utilities;

    [Export(typeof(IScriptRunner))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    [OnStartupService]
    public class ScriptRunner : IScriptRunner, IDisposable
    {
        /// <summary>
        /// Order matters: the lookup takes the first entry whose client suffix ends the assembly
        /// folder, so specific suffixes such as "Client\net472" must stay ahead of the bare
        /// "Client" entry, which would otherwise match them too.
        /// </summary>
        private static readonly Tuple<string, string>[] ClientToScriptFolderServerMapping =
        {
            Tuple.Create(@"SimCentral.Client.DesktopUI\bin\Debug\net48", @"ScScript\bin\Debug\net48"),
            Tuple.Create(@"SimCentral.Client.DesktopUI\bin\Release\net48", @"ScScript\bin\Release\net48"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\Debug\net472", @"GUI\GUIFramework\ScScript\bin\Debug\net472"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\Release\net472", @"GUI\GUIFramework\ScScript\bin\Release\net472"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\New_Debug\net472", @"GUI\GUIFramework\ScScript\bin\Debug\net472"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\New_Release\net472", @"GUI\GUIFramework\ScScript\bin\Release\net472"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\Debug\net8.0-windows", @"GUI\GUIFramework\ScScript\bin\Debug\net8.0-windows"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\Release\net8.0-windows", @"GUI\GUIFramework\ScScript\bin\Release\net8.0-windows"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\New_Debug\net8.0-windows", @"GUI\GUIFramework\ScScript\bin\Debug\net8.0-windows"),
            Tuple.Create(@"GUI\GUIFramework\SimCentral.Client.DesktopUI\bin\New_Release\net8.0-windows", @"GUI\GUIFramework\ScScript\bin\Release\net8.0-windows"),
            Tuple.Create(@"Client\Debug\net472", @"Scripting\DotNetFwk\Debug"),
            Tuple.Create(@"Client\Release\net472", @"Scripting\DotNetFwk\Release"),
            Tuple.Create(@"Client\New_Debug\net472", @"Scripting\DotNetFwk\Debug"),
            Tuple.Create(@"Client\New_Release\net472", @"Scripting\DotNetFwk\Release"),
            Tuple.Create(@"Client\net472", @"Scripting\DotNetFwk"),
            Tuple.Create(@"Client\net8.0-windows", @"Scripting\DotNetCore"),
            Tuple.Create(@"Client", @"Scripting\DotNetFwk")
        };

        /// <summary>
        /// Added after all other arguments, and only when the caller asks to wait for completion.
        /// </summary>
        private const string WaitOnCompletionFlag = "--wait-on-completion";
        private const char EmptySpace = ' ';
        private const string ScScriptExe = "ScScript.exe";
        private const string ScScript = "ScScript";

        private readonly IApplicationEnvironment applicationEnvironment;
        private readonly IClientDataModel clientDataModel;
        private readonly ISystemEnvironment systemEnvironment;

        [ImportingConstructor]
        public ScriptRunner(IApplicationEnvironment applicationEnvironment, IClientDataModel clientDataModel, ISystemEnvironment systemEnvironment)
        {
            this.applicationEnvironment = applicationEnvironment;
            this.clientDataModel = clientDataModel;
            this.systemEnvironment = systemEnvironment;
            this.CreateUserScriptsFolder();
        }

        /// <summary>
        /// The returned task completes only when the process exits, not when it starts; a script
        /// started without waiting runs with no console window.
        /// </summary>
        public Task<int> ExecuteScript(string scriptFullPath, bool waitForCompletion, IEnumerable<string> optionalArguments = null)
        {
            var startInfo = new ProcessStartInfo(this.GetScScriptExePath());
            startInfo.Arguments = this.GetArguments(scriptFullPath, waitForCompletion, optionalArguments);
            startInfo.WorkingDirectory = this.applicationEnvironment.MySimulationsFolder;
            startInfo.CreateNoWindow = !waitForCompletion;
            // Shell execution must be off for CreateNoWindow to take effect and for the executable
            // to be started directly.
            startInfo.UseShellExecute = false;
            var tcs = new TaskCompletionSource<int>();
            var process = new Process
            {
                StartInfo = startInfo,
                EnableRaisingEvents = true
            };
            // EnableRaisingEvents is required for Exited to fire, and the handler is attached
            // before Start so a script that ends at once still completes the task; the process is
            // disposed here, after its exit code has been read.
            process.Exited += (sender, args) =>
            {
                tcs.SetResult(process.ExitCode);
                process.Dispose();
            };


            process.Start();
            ChildProcessTracker.AddProcess(process);

            return tcs.Task;
        }

        private string GetScScriptExePath()
        {
            LogUtilities.LogInfo("entering GetScScriptExePath()");

            var folderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // GetDirectoryName gives null or empty when the assembly location has no folder part,
            // and no host path can be built from that.
            if (string.IsNullOrEmpty(folderPath))
            {
                throw new InvalidOperationException();
            }

            LogUtilities.LogInfo("folder path: {0}", folderPath);

            // First throws InvalidOperationException when no suffix matches, so running from a
            // folder not listed in the mapping fails here. Example: a folder ending in
            // "Client\net472" loses that suffix and gains "Scripting\DotNetFwk", giving
            // "...\Scripting\DotNetFwk\ScScript.exe".
            var mapping = ClientToScriptFolderServerMapping.First(a => folderPath.EndsWith(a.Item1, StringComparison.OrdinalIgnoreCase));

            folderPath = folderPath.Substring(0, folderPath.Length - mapping.Item1.Length) + mapping.Item2;

            var scriptHostFilePath = Path.Combine(folderPath, ScScriptExe);
            LogUtilities.LogInfo("scriptHostFilePath: {0}", scriptHostFilePath);

            return scriptHostFilePath;
        }

        private string GetArguments(string scriptFullPath, bool waitForCompletion, IEnumerable<string> optionalArguments)
        {
            var arguments = new StringBuilder();
            // The script path always comes first and the simulation name second, ahead of the
            // optional arguments.
            arguments.Append(QuoteArgument(scriptFullPath));
            arguments.Append(EmptySpace);
            arguments.Append(QuoteArgument(this.clientDataModel.ActiveSimulation.SimName));
            AppendOptionalArguments(optionalArguments, arguments);

            if (waitForCompletion)
            {
                arguments.Append(EmptySpace);
                arguments.Append(WaitOnCompletionFlag);
            }

            return arguments.ToString();
        }

        private static void AppendOptionalArguments(IEnumerable<string> optionalArguments, StringBuilder arguments)
        {
            if (optionalArguments != null)
            {
                foreach (var argument in optionalArguments)
                {
                    arguments.Append(EmptySpace);
                    arguments.Append(QuoteArgument(argument));
                }
            }
        }

        /// <summary>
        /// Quotes one argument by the Windows command-line rules: backslashes stay literal unless
        /// they come before a quote, so they are counted and written only once the next character
        /// is known; a null value becomes an empty quoted argument.
        /// </summary>
        private static string QuoteArgument(string value)
        {
            var quoted = new StringBuilder();
            quoted.Append('"');
            var backslashes = 0;
            foreach (var character in value ?? string.Empty)
            {
                if (character == '\\')
                {
                    backslashes++;
                    continue;
                }

                if (character == '"')
                {
                    // Before an embedded quote each pending backslash is doubled and one more
                    // escapes the quote: a\"b becomes "a\\\"b".
                    quoted.Append('\\', backslashes * 2 + 1);
                }
                else
                {
                    quoted.Append('\\', backslashes);
                }

                quoted.Append(character);
                backslashes = 0;
            }

            // Trailing backslashes are doubled so the closing quote is not escaped: C:\dir\
            // becomes "C:\dir\\".
            quoted.Append('\\', backslashes * 2);
            quoted.Append('"');
            return quoted.ToString();
        }

        private void CreateUserScriptsFolder()
        {
            // The folder path comes from the "UserScriptsFolderPath" application setting. It is
            // created once, when the shared instance is constructed.
            var userScriptsFolderPath = Helper.ExpandEnvironmentVariables("UserScriptsFolderPath");
            if (!this.systemEnvironment.DirectoryExists(userScriptsFolderPath))
            {
                this.systemEnvironment.CreateDirectory(userScriptsFolderPath);
            }
        }

        public void Dispose()
        {
            // Ends every process with the host's name, not only the ones this runner started; a
            // failed Kill, for example on a process that has already exited, is ignored so the
            // remaining processes are still tried.
            foreach (var process in Process.GetProcessesByName(ScScript))
            {
                try
                {
                    process.Kill();
                }
                catch
                {
                }
            }
        }
    }
}
