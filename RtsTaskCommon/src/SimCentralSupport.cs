/*
 * Finds, or else starts, the server process whose executable GetServerPath returns, and checks
 * whether it is running. A running server is detected by opening a named event whose name comes
 * from the appSettings of the executable's .config file, with environment variables expanded, or
 * from a configured default when the key is absent. Both public checks first set the instance
 * environment variable for this process, so a %reference% to it in the name expands for that
 * instance. IsApsRunning restores the prior value afterwards. ConfirmApsIsRunning leaves it and
 * other variables set, so a process launched from here inherits them.
 */
using System;
using System.Linq;

namespace RtsTaskCommon
{
    /// <summary>
    /// Shared export: one instance per composition container.
    /// </summary>
    [System.Composition.ExportAttribute]
    [System.Composition.Shared]
    public class SimCentralSupport
	: ISimCentralSupport
    {
        /// <summary>
        /// Leaves every field null, so members that read settings, the logger or the threading
        /// factory work only on instances built through the importing constructor.
        /// </summary>
        public SimCentralSupport()
		{
		}

		private readonly CommonContext ctx;
        private readonly SimCentral.Rts.Shared.Settings.InternalSettingsService internalSettingsService;
        private readonly Common common;
        private readonly SimCentral.PlatformAbstractions.Interfaces.Threading.IThreadingFactory threadingFactory;
		private readonly SimCentral.Rts.Shared.Logging.LoggerUtilities loggerUtilities;
		private Serilog.ILogger Log => this.loggerUtilities.LoggerSession.Log;
		private SimCentral.Rts.Shared.Settings.InternalSettings Internal
			=> this.internalSettingsService.InternalSettings;
		
		[System.Composition.ImportingConstructor]
		public SimCentralSupport(CommonContext ctx, SimCentral.Rts.Shared.Settings.InternalSettingsService internalSettingsService,
			Common common, SimCentral.PlatformAbstractions.Interfaces.Threading.IThreadingFactory threadingFactory, SimCentral.Rts.Shared.Logging.LoggerUtilities loggerUtilities)
		{
            this.ctx = ctx;
            this.internalSettingsService = internalSettingsService;
            this.common = common;
            this.threadingFactory = threadingFactory;
            this.loggerUtilities = loggerUtilities;
        }
		
		/// <summary>
		/// Virtual so a subclass can supply another executable path; callers treat a null or empty
		/// result as not found.
		/// </summary>
		protected virtual string GetServerPath()
        => SimCentralConnect.SimCentralAutomation.GetDefaultServerProcessLocation();

        /// <summary>
        /// Sets the variable at the given scope, then logs the value this process sees. For User or
        /// Machine targets that can differ from what was set, because setting those scopes does not
        /// change the current process's environment.
        /// </summary>
        public void SetEnvironmentVariable(string variable, string value, System.EnvironmentVariableTarget target)
		{
			System.Environment.SetEnvironmentVariable(variable, value, target);
			LogEnvironmentVariable(variable);
		}

		/// <summary>
		/// Empty or unset variables are skipped, so they leave no log line.
		/// </summary>
		private void LogEnvironmentVariable(string variable)
		{
			var value = System.Environment.GetEnvironmentVariable(variable);
			if (string.IsNullOrEmpty(value))
			{
				return;
			}
			Log.Information("Env: '{0}': '{1}'", variable, value);
		}

        /// <summary>
        /// Returns a launched server's event name and process, or (null, null) when a server was
        /// already running. It returns (empty, null) when the executable or the event name is
        /// missing. An apsInstanceName of "default", in any case, maps to the configured default
        /// instance value.
        /// </summary>
        public (string eventName, IOsProcess process) ConfirmApsIsRunning(string apsInstanceName)
        {
			var instanceValue = apsInstanceName.Equals("default", StringComparison.OrdinalIgnoreCase) ? Internal.ApsDefaultInstanceValue : apsInstanceName;
			// These three process-level variables stay set after return, so the server started
			// below inherits them.
			System.Environment.SetEnvironmentVariable(Internal.ApsInstanceEnvironmentVariable, instanceValue, System.EnvironmentVariableTarget.Process);
            System.Environment.SetEnvironmentVariable(Internal.ApsAutoShutdownEnvironmentVariable, Internal.ApsAutoShutdownDefaultValue, System.EnvironmentVariableTarget.Process);
            System.Environment.SetEnvironmentVariable(Internal.ApsSkipSimrepositoryTempfile, "1", System.EnvironmentVariableTarget.Process);

			Log.Debug("<Env>");
			this.LogEnvironmentVariable("SC_INSTALLDIR");
			this.LogEnvironmentVariable("SC_SERVERDIR");
			this.LogEnvironmentVariable(Internal.ApsInstanceEnvironmentVariable);
			this.LogEnvironmentVariable(Internal.ApsSkipSimrepositoryTempfile);
			Log.Debug("<Env/>");

            var serverPath = GetServerPath();

            if (string.IsNullOrEmpty(serverPath) || !System.IO.File.Exists(serverPath))
            {
                Log.Error("MELNOVO Process Simulation not found for user '{0}'", Common.CurrentUserName);
                if (!string.IsNullOrEmpty(serverPath))
                {
                    Log.Error("File not found: '{0}'", serverPath);
                }
                return (string.Empty, null);
            }
            // A missing key falls back to the configured default name, so this is null or empty
            // only if that default or the expanded config value is.
            var eventName = GetServerShutdownEventName(ctx, serverPath);
            if (string.IsNullOrEmpty(eventName))
            {
                Log.Error("Could not get '{0}' from config in '{1}'", Internal.apsserver_shutdown_event_name_key, serverPath);
                return ("", null);
            }

            IOsProcess apsServerProcess = null;
            // If an event of that name can already be opened, the server counts as running; the
            // handle is disposed at once, since only its existence matters.
            if (this.threadingFactory.EventWaitHandleTryOpenExisting(eventName, out var existingEventWaitHandle))
            {
                existingEventWaitHandle?.Dispose();
                Log.Information("MELNOVO Process Simulation confirmed already running");
                eventName = null; //don't terminate since this was not launched by us
            }
            else
            {
                // Otherwise the server starts minimized and is waited on until ready; eventName
                // stays set to mark this as a launch made here.
                apsServerProcess = common.LaunchProcessAndWaitForReady(serverPath, System.Diagnostics.ProcessWindowStyle.Minimized, true);
                Log.Information("Launch MELNOVO Process Simulation server: {0}.  Setting: {1}, pid: {2}", serverPath, eventName, apsServerProcess.Id);
            }
            return (eventName, apsServerProcess);
        }

        /// <summary>
        /// Check only, never a launch: returns true only when the named event can be opened. The
        /// instance variable is set for the lookup and restored in finally, even on exceptions;
        /// restoring a null prior value removes the variable.
        /// </summary>
        public bool IsApsRunning(string apsInstanceName)
        {
            var priorValueInstanceName = System.Environment.GetEnvironmentVariable(Internal.ApsInstanceEnvironmentVariable, System.EnvironmentVariableTarget.Process);

            try
            {
                var instanceValue = apsInstanceName.Equals("default", StringComparison.OrdinalIgnoreCase) ? Internal.ApsDefaultInstanceValue : apsInstanceName;
                System.Environment.SetEnvironmentVariable(Internal.ApsInstanceEnvironmentVariable, instanceValue, System.EnvironmentVariableTarget.Process);

                var serverPath = GetServerPath();

                // A missing executable is only logged here; the check goes on to derive an event
                // name from serverPath.
                if (string.IsNullOrEmpty(serverPath) || !System.IO.File.Exists(serverPath))
                {
                    Log.Error("MELNOVO Process Simulation not found for user '{0}'", Common.CurrentUserName);
                    if (!string.IsNullOrEmpty(serverPath))
                    {
                        Log.Error("File not found: '{0}'", serverPath);
                    }
                }

                var eventName = GetServerShutdownEventName(ctx, serverPath);
                if (string.IsNullOrEmpty(eventName))
                {
                    Log.Warning("Could not get '{0}' from config in '{1}'", Internal.apsserver_shutdown_event_name_key, serverPath);
                }
                else
                {
                    if (this.threadingFactory.EventWaitHandleTryOpenExisting(eventName, out var existingEventWaitHandle))
                    {
                        existingEventWaitHandle?.Dispose();
                        Log.Information("MELNOVO Process Simulation confirmed already running");
                        return true;
                    }
                }
                return false;
            }
            finally
            {
                System.Environment.SetEnvironmentVariable(Internal.ApsInstanceEnvironmentVariable, priorValueInstanceName, System.EnvironmentVariableTarget.Process);
            }
        }

        /// <summary>
        /// Returns the configured key's appSetting with %VAR% references expanded from this
        /// process's environment; for example, Evt_%INST% with INST=A gives Evt_A. When the key is
        /// absent, it returns the default name without expanding it.
        /// </summary>
        public string GetServerShutdownEventName(CommonContext ctx, string serverProcessPath)
        {
            var settings = GetApsServerAppSettings(serverProcessPath);
            if (!settings.TryGetValue(Internal.apsserver_shutdown_event_name_key, out var foundEventName))
            {
                foundEventName = null;
            }
            if (foundEventName == null)
            {
                return Internal.default_apsserver_shutdown_even_name;
            }
            return System.Environment.ExpandEnvironmentVariables(foundEventName);
        }

        /// <summary>
        /// Opens serverProcessPath plus ".config" as a mapped exe configuration at machine level
        /// and copies its appSettings into a new dictionary. ToDictionary uses the default
        /// comparer, so later key lookups are case-sensitive.
        /// </summary>
        public static System.Collections.Generic.IDictionary<string, string> GetApsServerAppSettings(string serverProcessPath)
        {
            string configFilename = serverProcessPath + ".config";

            var exeConfigurationFileMap = new System.Configuration.ExeConfigurationFileMap { ExeConfigFilename = configFilename };
            var configSettings = System.Configuration.ConfigurationManager.OpenMappedExeConfiguration(exeConfigurationFileMap, System.Configuration.ConfigurationUserLevel.None);
            var allSettings = configSettings.AppSettings.Settings;
            return allSettings.AllKeys.ToDictionary(key => key, key => allSettings[key].Value);
        }
    }
}
