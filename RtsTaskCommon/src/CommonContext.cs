namespace RtsTaskCommon
{
    using System;
    using System.Diagnostics;
    using System.Globalization;
    using System.IO;
    using System.Reflection;
    using System.Text;
    using System.Threading;
    using System.Composition;
    using Serilog;
    using Serilog.Events;
    using SimCentral.Logging;
    using SimCentral.Logging.Serilog;
    using SimCentral.Rts.Shared.Container;
    using SimCentral.Rts.Shared.Interfaces.Logging;
    using SimCentral.Rts.Shared.Logging;
    using SimCentral.Rts.Shared.Settings;

    /// <summary>
    /// One shared instance per composition container, so Initialize and Dispose act on state that
    /// every importer sees.
    /// </summary>
    [Export(typeof(CommonContext))]
    [Shared]
    public class CommonContext : IDisposable
    {
        private bool initialized;
        private bool disposed;

        private readonly ContainerSettings containerSettings;

        private FileSystemWatcher watcher;
        private readonly LoggerUtilities loggerUtilities;
        private readonly IEventSinkFactory eventSinkFactory;

        private readonly InternalSettingsService internalSettingsService;
        private readonly RtsSettingsService rtsSettingsService;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommonContext" /> class.
        /// Constructor initializes settings and logging.
        /// Must call <see cref="Initialize()" /> to complete initialization.
        /// </summary>
        /// <param name="containerSettings">Container settings.</param>
        /// <param name="loggerUtilities">Logger Utilities  - sets up logging configuration.</param>
        /// <param name="internalSettingsService">Internal Settings service.</param>
        /// <param name="rtsSettingsService">Rts Settings service.</param>
        /// <param name="sequenceSettingsService">Sequence Settings service.</param>
        /// <param name="eventSinkFactory">Factory for optional custom Serilog event sink.</param>
        [ImportingConstructor]
        public CommonContext(
            ContainerSettings containerSettings,
            LoggerUtilities loggerUtilities,
            InternalSettingsService internalSettingsService,
            RtsSettingsService rtsSettingsService,
            ISequenceSettingsService sequenceSettingsService,
            IEventSinkFactory eventSinkFactory)
        {
            this.containerSettings = containerSettings;
            this.loggerUtilities = loggerUtilities;
            this.internalSettingsService = internalSettingsService;
            this.rtsSettingsService = rtsSettingsService;
            this.SequenceSettingsService = sequenceSettingsService;
            this.eventSinkFactory = eventSinkFactory;
        }

        /// <summary>
        /// AllowDefault leaves this null when no ILogClient export exists.
        /// </summary>
        [Import(AllowDefault = true)]
        public Lazy<ILogClient> LogClient { get; set; }

        /// <summary>
        /// Null while LoggerSession is null, so code that runs before logging is configured must
        /// tolerate a null Log.
        /// </summary>
        public ILogger Log => this.loggerUtilities.LoggerSession?.Log;

        /// <summary>
        /// Gets resolved name from <see cref="ContainerSettings.InstanceQualifier" />
        /// (e.g. calls <see cref="InternalSettingsService.GetNameOrDefault" /> ).
        /// </summary>
        public string ResolvedName => InternalSettingsService.GetNameOrDefault(this.containerSettings.InstanceQualifier);

        /// <summary>
        /// Gets a value indicating whether this this instance had successfully been <see cref="CommonContext.Initialize" /> d.
        /// </summary>
        public bool InitializedOk => string.IsNullOrEmpty(this.InitErrorMsg);

        /// <summary>
        /// Gets the error message if something went wrong creating this instance.
        /// </summary>
        public string InitErrorMsg { get; private set; }

        /// <summary>
        /// Gets the internal settings.
        /// </summary>
        /// <value>
        /// The internal settings.
        /// </value>
        public InternalSettings Internal { get; private set; }

        /// <summary>
        /// Gets the settings file.
        /// </summary>
        /// <value>
        /// The settings file.
        /// </value>
        public string SettingsFile { get; private set; }

        /// <summary>
        /// Gets the sequence settings service.
        /// </summary>
        /// <value>
        /// The sequence settings service.
        /// </value>
        public ISequenceSettingsService SequenceSettingsService { get; private set; }

        /// <summary>
        /// Initializes CommonContext.
        /// Completes initialization of this Instance by reading the settings and configuring logging.
        /// </summary>
        /// <param name="startLogClient">defaults to true.</param>
        /// <param name="settingsConfigurator">Optional callback which gets executed last, with the <see cref="InternalSettings" /> and <see cref="RtsSettings"/> in-memory representations of the settings.</param>
        public void Initialize(bool startLogClient = true, Action<InternalSettings, RtsSettings> settingsConfigurator = null)
        {
            // Later calls return here even if the first call threw, so a failed initialization is
            // not retried on this instance.
            if (this.initialized)
            {
                return;
            }

            // Set before any step that can throw. InitErrorMsg then keeps the reason and
            // InitializedOk stays false.
            this.initialized = true;

            (InternalSettings internalSettings, string errorMessage) = this.internalSettingsService.Read(this.containerSettings.InternalSettingsFilePath);
            // Assigned before the error check, so Internal holds whatever Read returned even when
            // Read reports an error.
            this.Internal = internalSettings;
            this.InitErrorMsg = errorMessage;
            if (this.InitErrorMsg != null)
            {
                throw new InvalidOperationException(this.InitErrorMsg);
            }

            (RtsSettings rtsSettings, string rtsSettingsErrorMessage) = this.rtsSettingsService.Read(this.containerSettings.RtsSettingsFilePath);
            // This overwrites the first result; a null here is what makes InitializedOk true.
            this.InitErrorMsg = rtsSettingsErrorMessage;
            if (this.InitErrorMsg != null)
            {
                throw new InvalidOperationException(this.InitErrorMsg);
            }

            // Runs before the settings file path, logging, watcher and log client are set up, so
            // those steps run after any changes it makes.
            settingsConfigurator?.Invoke(this.internalSettingsService.InternalSettings, this.rtsSettingsService.RtsSettings);

            this.SetSettingsFile();

            // Must come before StartLogClient and LogInitialStartMessage, because both write to
            // Log.
            this.ConfigureLogging(this.loggerUtilities.LoggerSession);

            // set configuration file watcher
            if (this.containerSettings.ReloadRtsSettings)
            {
                this.ConfigureFileWatcher();
            }

            if (startLogClient)
            {
                this.StartLogClient();
            }

            this.LogInitialStartMessage();
        }

        /// <summary>
        /// A null or empty path gives an empty string, which File.Exists reports as missing, so no
        /// watcher is created.
        /// </summary>
        private void SetSettingsFile() => this.SettingsFile =
            this.containerSettings?.RtsSettingsFilePath?.Length > 0
                ? Path.GetFullPath(this.containerSettings.RtsSettingsFilePath)
                : string.Empty;

        /// <summary>
        /// Needs Initialize to have read Internal first. The start task is not awaited, so only
        /// exceptions thrown before StartAsync returns reach the catch.
        /// </summary>
        public void StartLogClient()
        {
            // starting a new log client regardless of whether one exists.
            // They should start up remote log client only when needed.
            // and they could always control the life time of the log client by directly
            // dealing with ILogClient interface themselves.
            if (!this.Internal.enable_remote_logging)
            {
                this.Log.Information("Remote logging disabled.");
                return;
            }

            try
            {
                // Resolves the lazy import; when no ILogClient was exported, nothing is started.
                this.LogClient?.Value.StartAsync(default(CancellationToken));
                this.Log.Information("Started remote log client.");
            }
            catch (Exception e)
            {
                this.Log.Error(e, "Failed to start LogClient");
            }
        }

        #region IDisposable Support
        /// <summary>
        /// Only the settings watcher is released here; the log client is not stopped.
        /// </summary>
        public void Dispose()
        {
            // Log may be null if Dispose runs before logging was configured.
            this.Log?.Debug("CommonContext.Dispose - dispose state: {0}", this.disposed);
            if (this.disposed)
            {
                return;
            }

            this.disposed = true;

            // Destroy FileWatchers
            if (this.watcher != null)
            {
                // Detach first so no further change events reach this instance.
                this.watcher.Changed -= this.RtsSettings_Changed;
                this.watcher.Dispose();
            }

            this.Log?.Debug("CommonContext.Disposed");
        }
        #endregion

        #region file watcher

        /// <summary>
        /// Raised on a thread-pool thread, possibly several times for one save.
        /// </summary>
        private void RtsSettings_Changed(object sender, FileSystemEventArgs e)
        {
            // Reload rts.json settings if the file is changed.
            if (this.rtsSettingsService.RtsSettingsReloadDisabled)
            {
                return;
            }

            // Also, if last settings reload was less than 500 miliseconds ago - just skip reloading, because it was probably our write.
            if (this.rtsSettingsService.LastsettingsReload.CompareTo(DateTimeOffset.UtcNow.AddMilliseconds(-500)) < 0)
            {
                this.rtsSettingsService.ReloadRtsSettings();
            }
        }

        private void SetLogLevel(ILoggerSession loggerSession)
        {
            // Parsing is case-sensitive and also accepts numeric text such as "2". A null, empty
            // or unknown name keeps the current minimum level and logs an error.
            if (System.Enum.TryParse<LogEventLevel>(this.Internal.initial_loglevel, out LogEventLevel parsed))
            {
                this.Log.Debug("initial_loglevel set to: {0}", parsed);
                loggerSession.LevelSwitch.MinimumLevel = parsed;
            }
            else
            {
                this.Log.Error("Invalid LogEventLevel specified: {0}", this.Internal.initial_loglevel);
            }
        }

        private void ConfigureLogging(ILoggerSession loggerSession)
        {
            // Example: AppName "Rts" with resolved name "A" gives "Rts_A"; the "default" name
            // gives plain "Rts". This value names both the log folder and the main thread.
            string instanceDescription = this.ResolvedName == "default"
                 ? this.containerSettings.AppName
                 : this.containerSettings.AppName + "_" + this.ResolvedName;

            // A thread's name can be set only once, so an existing name is kept.
            if (Thread.CurrentThread.Name == null)
            {
                Thread.CurrentThread.Name = FormattableString.Invariant($"Main Application Thread ({instanceDescription})");
            }

            // The session gets its log folder before its configuration is built.
            loggerSession.Initialize(Path.Combine(this.rtsSettingsService.GetLogsFolder(), instanceDescription));

            LoggerConfiguration loggerConfiguration = loggerSession.BuildLoggerConfiguration();
            // The entry assembly is null when the process was started from unmanaged code;
            // "default" is used then.
            string appName = Assembly.GetEntryAssembly()?.GetName().Name ?? "default";
            IEventSinkLogProducer eventSinkLogProducer = this.eventSinkFactory.Create(appName);
            // A null producer means no extra sink is added.
            if (eventSinkLogProducer != null)
            {
                loggerConfiguration = loggerConfiguration.WriteTo.Sink(eventSinkLogProducer);
            }

            loggerSession.CreateLogger(loggerConfiguration);
            // Applied after the logger exists, so SetLogLevel can log its result.
            this.SetLogLevel(loggerSession);
        }

        #endregion file watcher

        /// <summary>
        /// Only a file present at startup is watched; a file created later is not picked up.
        /// </summary>
        private void ConfigureFileWatcher()
        {
            // Register the ILogger for event on the rts.json settings file.
            if (File.Exists(this.SettingsFile))
            {
                // Watches just that file name in its folder, for last-write changes only.
                this.watcher = new FileSystemWatcher(Path.GetDirectoryName(this.SettingsFile), Path.GetFileName(this.SettingsFile))
                {
                    NotifyFilter = NotifyFilters.LastWrite,
                };
                this.watcher.Changed += this.RtsSettings_Changed;
                this.watcher.EnableRaisingEvents = true;
            }
        }

        public string GetProductNameVersionAndChannel() =>
            FormattableString.Invariant($"{this.containerSettings.AppName} {Common.GetVersionChannelAndCommitId()}");

        public void LogInitialStartMessage()
        {
            this.Log.Information("*** START ****");
            this.Log.Information("{Version}", this.GetProductNameVersionAndChannel());
            var msg = new StringBuilder();
            msg.AppendFormat(CultureInfo.InvariantCulture, "    Process ID :{0}", Process.GetCurrentProcess().Id);
            // The instance name is added only when a qualifier was configured.
            if (this.containerSettings.InstanceQualifier != null)
            {
                msg.AppendFormat(CultureInfo.InvariantCulture, ", Instance name: {0}", this.ResolvedName);
            }

            msg.AppendFormat(CultureInfo.InvariantCulture, ", User: '{0}'", Common.CurrentUserName);
            this.Log.Information("{StartMessage}", msg.ToString());
        }

        /// <summary>
        /// Returnns the name of a ScriptHost to use for a particular SequenceName. This
        /// comes from the Sequence_x.json SequenceSettings "script_host" key.
        /// </summary>
        /// <param name="sequenceName">Optional Sequence name.</param>
        /// <returns>Script host name (can be null even if no error) and optional error message (null means now error) value tuple.</returns>
        public (string, string) GetScriptHostName(string sequenceName)
        {
            (SequenceSettings sequenceSettings, string optionalErrorMessage) = this.SequenceSettingsService.TryGetSequenceSettings(sequenceName);
            // A missing sequence yields a null name and the lookup's message. Otherwise the error
            // is null and the name goes through GetNameOrDefault.
            return sequenceSettings == null
                ? new ValueTuple<string, string>(null, optionalErrorMessage)
                : new ValueTuple<string, string>(InternalSettingsService.GetNameOrDefault(sequenceSettings.script_host), null);
        }

        /// <summary>
        /// Checks if this instance is initialized.
        /// </summary>
        /// <param name="initialized">true if already initialized.</param>
        /// <exception cref="InvalidOperationException">When this instance has been initialized.</exception>
        [Conditional("DEBUG")]
        internal static void ThrowIfInitialized(bool initialized)
        {
            // Calls are compiled out unless DEBUG is defined, so this check runs only in debug
            // builds.
            if (initialized)
            {
                throw new InvalidOperationException("Already initialized");
            }
        }

        /// <summary>
        /// Checks if this instance is disposed.
        /// </summary>
        /// <param name="disposed">true if already disposed.</param>
        /// <exception cref="InvalidOperationException">When this instance has been disposed.</exception>
        [Conditional("DEBUG")]
        internal static void ThrowIfDisposed(bool disposed)
        {
            // Like ThrowIfInitialized, this check exists only in debug builds.
            if (disposed)
            {
                throw new InvalidOperationException("Already disposed");
            }
        }
    }
}
