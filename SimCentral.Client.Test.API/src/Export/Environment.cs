using System;
using System.ComponentModel.Composition;

using SimCentral.Client.Test.API.Manager;
using ManagerWrapper;

using System.Collections.Generic;
using System.Threading.Tasks;
using System.Configuration;
using System.Configuration.Assemblies;
using System.Diagnostics;
using System.Reflection;



namespace SimCentral.Client.Test.API.Export
{
    /// <summary>
    /// Method exposed to Node.js to manage the environment
    /// </summary>
    public class Environment
	{
        /// <summary>
        /// Sets a value indicating whether scripting mode is enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if scripting otherwise, <c>false</c>.
        /// </value>
        public static bool Scripting
        {
	        set
            {
                // This is write-only. The flag is stored on SystemHelper, and other code reads it
                // there.
                SystemHelper.Scripting = value;
            }
        }
        /// <summary>
        /// Gets the session id
        /// </summary>
        public int GetSessionId()
        {
            return SystemHelper.Instance.Value.GetSessionId();
        }
        /// <summary>
        /// Sets the application settings (key is setting name)
        /// </summary>
        /// <param name="config">
        /// Dictionnary of key/value.
        /// If key already exists, it is override, it doesn't remove existing one.
        /// </param>
        public async Task<object> SetupEnvironment(object config)
        {
            var env = (IDictionary<string, object>)config;
            // The loaded settings are read-only. The .NET Framework reads them from one collection,
            // which is opened here; Mono builds the collection anew from its loaded configuration on
            // each read, so there the settings go into that configuration.
            var appSettings = ConfigurationManager.AppSettings;
            typeof(System.Collections.Specialized.NameObjectCollectionBase).GetProperty("IsReadOnly", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(appSettings, false);
            object configSystem = typeof(ConfigurationManager).GetField("configSystem", BindingFlags.Static | BindingFlags.NonPublic)?.GetValue(null);
            var loadedConfiguration = configSystem?.GetType().GetProperty("Configuration", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(configSystem) as Configuration;

            foreach (KeyValuePair<string, object> pair in env)
            {
                // This writes to the in-memory app settings only. Existing keys are overwritten,
                // other keys stay, and a null value throws on ToString.
                appSettings[pair.Key] = pair.Value.ToString();
                loadedConfiguration?.AppSettings.Settings.Remove(pair.Key);
                loadedConfiguration?.AppSettings.Settings.Add(pair.Key, pair.Value.ToString());
            }

            // The async method wraps the value in its own Task, so callers receive true as the
            // result value.
            return true;
        }


        public async Task<object> RedirectClientLog(object dummy)
        {
            bool hasConsoleListeners = false;

            // The check keeps repeated calls from adding a second console listener, which would
            // print every trace line twice.
            foreach (var listener in Trace.Listeners)
            {
                if (listener is ConsoleTraceListener)
                {
                    hasConsoleListeners = true;
                    break;
                }
            }

            if (!hasConsoleListeners)
            {
                Trace.Listeners.Add(new ConsoleTraceListener());
            }

            return true;
        }

        /// <summary>
        /// Attaches the debugger.
        /// </summary>
        /// <param name="dummy">The dummy.</param>
        public async Task<object> AttachDebugger(object dummy)
        {
            // Debugger.Launch blocks until the user answers the prompt, then returns whether a
            // debugger is attached.
            return Debugger.Launch();
        }

        /// <summary>
        /// Gets the simulating platform info.
        /// </summary>
        public async Task<object> SimCentralInfo(object config)
        {
            return await SystemHelper.Instance.Value.GetSimCentralInfo();
        }

        /// <summary>
        /// Disconnects this instance.
        /// </summary>
        public async Task<object> Disconnect(object config)
        {
            return await SystemHelper.Instance.Value.Disconnect();
        }
        public async Task<object> ExpandPath(object config)
        {
            return System.Environment.ExpandEnvironmentVariables(config.ToString());
        }
        public async Task<object> RegisterPathVariable(object config)
        {
            var env = (IDictionary<String, object>)config;

            foreach (KeyValuePair<String, object> pair in env)
            {
                // The variable is set for this process only, so a later ExpandPath call in the
                // same process can use it.
                System.Environment.SetEnvironmentVariable(pair.Key, pair.Value.ToString());
            }

            return true;
        }

        
       

    }
}
