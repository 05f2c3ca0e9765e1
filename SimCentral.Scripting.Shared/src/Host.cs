using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using SimCentral.Instance.Management;
using SimCentral.Scripting.Interface;
using SimCentralConnect;

namespace SimCentral.Scripting.Shared
{
    /// <summary>
    /// The host of a script that ScriptRunner runs; a script run on its own (run-file, evaluate)
    /// has these members as its globals.
    /// </summary>
    public class Host : IHost
    {
        private IDictionary<string, string> apiOptions;
        private IReadOnlyList<string> arguments = Array.Empty<string>();
        private string scriptPath;

        /// <summary>
        /// The options GetSimCentral() connects with; null leaves the client's defaults.
        /// </summary>
        public Host SetApiOptions(IDictionary<string, string> apiOptions)
        {
            this.apiOptions = apiOptions;
            return this;
        }

        /// <summary>
        /// The exit value set by the script; zero unless it set one.
        /// </summary>
        public int ReturnValue { get; private set; }

        internal void SetScript(string scriptPath, IReadOnlyList<string> arguments)
        {
            this.scriptPath = scriptPath;
            this.arguments = arguments ?? this.arguments;
        }

        public async Task<ISimCentral> GetSimCentral(IDictionary<string, string> apiOptions)
        {
            return (ISimCentral)await SimCentralAutomation.Connect(apiOptions).ConfigureAwait(false);
        }

        public Task<ISimCentral> GetSimCentral()
        {
            return GetSimCentral(apiOptions);
        }

        public IReadOnlyList<string> GetArguments()
        {
            return arguments;
        }

        public void SetHostReturnValue(int returnValue)
        {
            ReturnValue = returnValue;
        }

        public string GetScriptPath()
        {
            return scriptPath;
        }

        /// <summary>
        /// The folder of the SimCentral instance named by SIMCENTRAL_INSTANCE (default when unset).
        /// </summary>
        public string GetInstanceFolder()
        {
            return Path.Combine(new PathUtility().InstancesDirectory, Environment.GetEnvironmentVariable("SIMCENTRAL_INSTANCE") ?? "default");
        }

        public string GetMySimulationsFolder()
        {
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "My Simulations");
        }

        /// <summary>
        /// Appends to the LogFile of the API options when one is set, else writes to the console.
        /// </summary>
        public void Log(string message)
        {
            if (apiOptions != null && apiOptions.TryGetValue("LogFile", out string logFile) && !string.IsNullOrEmpty(logFile))
            {
                File.AppendAllText(logFile, message + Environment.NewLine);
            }
            else
            {
                Console.WriteLine(message);
            }
        }
    }
}
