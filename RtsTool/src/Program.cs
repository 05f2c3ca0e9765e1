/*
 * Builds the command-line interface of the tool and runs it. Main creates a composition container,
 * takes the shared Program from it and calls MainEntry, which sets up culture and UTF-8 output,
 * builds the command tree and invokes it with the process arguments. SetupCommands declares each
 * subcommand with its arguments and options, and binds it to the Run method of the matching
 * injected command object. The options --settings-file, --internal-settings-file and --server are
 * added to the root as global options, so every subcommand accepts them and its handler receives
 * them by name. When a command object is absent, its subcommand is still declared but gets no
 * handler.
 */
using System;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Composition;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Text;
using RtsTaskCommon;
using RtsTool.Commands;
using Serilog;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.Shared.Logging;

namespace RtsTool {
    /// <summary>
    /// Main Entry point.  Parses command line arguments and directs the appropriate
    /// calls for processing.
    /// </summary>
    [Export]
    [Shared]
    public class Program {
        /// <summary>
        /// Used as the prefix of the root command's description and copied into the container
        /// settings when Program is constructed.
        /// </summary>
        internal const string AppName = "RtsTool";
        /// <summary>
        /// These fields hold the command objects passed to the constructor, and any of them may be
        /// null. SetupCommands checks each one before binding a handler, so a null object leaves
        /// its subcommand in the tree without a handler.
        /// </summary>
        private readonly IStopBackfillRunCmd xStopBackfillRun;
        private readonly IListSequencesCmd   xListSequences;
        private readonly IRunSequenceCmd     xRunSequenceCmd;
        private readonly IStartBackfillRunCmd xStartBackfillRun;
        private readonly IResetBackfillRunCmd xResetBackfillRun;
        private readonly IStartCmd            xStart;
        private readonly IStopCmd             xStop;
        private readonly IRestartCmd          xRestart;
        private readonly IStartScheduledRunCmd xStartScheduledRun;
        private readonly IStopScheduledRunCmd  xStopScheduledRun;
        private readonly IInstallServiceCmd    xInstallService;
        private readonly IUninstallServiceCmd  xUninstallService;
        private readonly IStatusCmd            xStatus;
        private readonly IApsCreateCmd         xApsCreate;
        private readonly IApsDeleteCmd         xApsDelete;
        private readonly IApsListCmd           xApsList;
        private readonly IStartSimCentralClientCmd      xLaunchZaldeLinClient;
        private readonly IPingCmd              xPing;
        private readonly ILogDbImportCmd       xLogDbImport;
        private readonly ILogDbExportCmd       xLogDbExport;
        private readonly ILogDbPurgeCmd        xLogDbPurge;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="containerSettings"></param>
        /// <param name="stopBackfillRun"></param>
        /// <param name="listSequences"></param>
        /// <param name="runSequenceCmd"></param>
        /// <param name="startBackfillRun"></param>
        /// <param name="resetBackfillRun"></param>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        /// <param name="restart"></param>
        /// <param name="startScheduledRun"></param>
        /// <param name="stopScheduledRun"></param>
        /// <param name="installService"></param>
        /// <param name="uninstallService"></param>
        /// <param name="status"></param>
        /// <param name="apsCreate"></param>
        /// <param name="apsDelete"></param>
        /// <param name="apsList"></param>
        /// <param name="launchZaldeLinClient"></param>
        /// <param name="ping"></param>
        /// <param name="logDbImport"></param>
        /// <param name="logDbExport"></param>
        /// <param name="logDbPurge"></param>
        [ImportingConstructor]
        public Program(ContainerSettings containerSettings, 
                       IStopBackfillRunCmd stopBackfillRun = null, 
                       IListSequencesCmd   listSequences = null, 
                       IRunSequenceCmd     runSequenceCmd = null,
                       IStartBackfillRunCmd startBackfillRun = null,
                       IResetBackfillRunCmd resetBackfillRun = null,
                       IStartCmd            start = null,
                       IStopCmd             stop = null,
                       IRestartCmd          restart = null,
                       IStartScheduledRunCmd startScheduledRun = null,
                       IStopScheduledRunCmd  stopScheduledRun = null,
                       IInstallServiceCmd    installService = null,
                       IUninstallServiceCmd  uninstallService = null,
                       IStatusCmd            status = null,
                       IApsCreateCmd         apsCreate = null,
                       IApsDeleteCmd         apsDelete = null,
                       IApsListCmd           apsList = null,
                       IStartSimCentralClientCmd      launchZaldeLinClient = null,
                       IPingCmd              ping = null,
                       ILogDbImportCmd       logDbImport = null,
                       ILogDbExportCmd       logDbExport = null,
                       ILogDbPurgeCmd        logDbPurge = null) {
            // These settings are changed in the constructor, so they are already in place before
            // MainEntry parses arguments or any command handler runs.
            containerSettings.ReloadRtsSettings = false;
            containerSettings.AppName = AppName;

            xStopBackfillRun = stopBackfillRun;
            xListSequences = listSequences;
            xRunSequenceCmd = runSequenceCmd;
            xStartBackfillRun = startBackfillRun;
            xResetBackfillRun = resetBackfillRun;
            xStart = start;
            xStop = stop;
            xRestart = restart;
            xStartScheduledRun = startScheduledRun;
            xStopScheduledRun = stopScheduledRun;
            xUninstallService = uninstallService;
            xStatus = status;
            xInstallService = installService;
            xApsCreate = apsCreate;
            xApsDelete = apsDelete;
            xApsList = apsList;
            xLaunchZaldeLinClient = launchZaldeLinClient;
            xPing = ping;
            xLogDbImport = logDbImport;
            xLogDbExport = logDbExport;
            xLogDbPurge = logDbPurge;
        }

        /// <summary>
        /// Main entry point of the application.
        /// </summary>
        /// <param name="args"></param>
        /// <returns>execution status of ApplicationExitCode.XXX</returns>
        public static int Main(string[] args) {
            // The container is disposed only after MainEntry returns, so the shared parts it
            // creates stay alive for the whole command run.
            using var container = Composition.CreateCompositionContext(Composition.ReferencedAssemblies);
            return container.GetExport<Program>().MainEntry(args);
        }

        /// <summary>
        /// Main entry point
        /// </summary>
        /// <param name="args"></param>
        /// <returns></returns>
        internal int MainEntry(string[] args) {
            // Culture and output encoding are set before the command tree is built and before any
            // handler writes to the console.
            Common.InitializeCurrentCulture();
            Console.OutputEncoding = Encoding.UTF8;
            // The root command is created with an empty description in SetupCommands, and the next
            // line replaces it with the application name plus the version, channel and commit
            // text.
            var rootCommand = SetupCommands();
            rootCommand.Description = $"{AppName} {Common.GetVersionChannelAndCommitId()}";
        
            // This handler runs when no subcommand is named, and it only prints a hint on how to
            // get help.
            rootCommand.Handler = CommandHandler.Create(() => {
                Console.WriteLine("type --help or /?");
            });
            // Blocking on Result keeps Main synchronous; the value returned is the exit code
            // produced by System.CommandLine for the chosen handler, or 1 when that is 0 and the
            // command reported an error.
            var exitCode= rootCommand.InvokeAsync(args).Result;
            // Environment.ExitCode is read only after the invocation has completed, so a value set
            // there by a handler counts only when System.CommandLine itself returned zero.
            return exitCode != 0 ? exitCode : Environment.ExitCode;
        }
        
        /// <summary>
        /// Return the RootCommand.  Verifying that commands aren't null,
        ///                          sets up handler calls, defines options and arguments.
        /// </summary>
        /// <returns>definition of the root command</returns>
        private RootCommand SetupCommands() {
            #region list command
            // Here "-f" means --format, while on stop and restart it means --force. Aliases belong
            // to each command separately, so the two uses do not clash.
            var listCmd = new Command("list", "List all sequences");

            listCmd.AddOption(new Option<bool>(new[] { "--all", "-a" },
                "include additional columns for scheduled runs, indicating last-run details.  Required with -f and -o."));

            listCmd.AddOption(new Option<string>(new[] { "--format", "-f" },
                "indicate format: csv, json or text (default)."));

            listCmd.AddOption(new Option<string>(new[] { "--output", "-o" },
                "specify file name to output to instead of standard out."));

            if (xListSequences != null) {
                // CommandHandler.Create binds each parameter of the Run method to an option or
                // argument whose name, turned into camelCase, matches the parameter name. The type
                // arguments have to match the Run signature exactly, so a change to a Run method
                // must also be made here.
                listCmd.Handler = CommandHandler.Create<string, string, string, bool, string, string>(xListSequences.Run);
            }
            #endregion

            #region run command
            var runCmd = new Command("run", "runs the given sequence once.");
            // A string[] argument takes every remaining token. For example, "run basicsample
            // Single" gives ["basicsample", "Single"], and the handler receives that list as an
            // IReadOnlyList<string>.
            runCmd.AddArgument(new Argument<string[]>("sequence-and-timestamp",
                "name of the sequence and timestamp(eg. \"rts run basicsample Single\".)  " +
                "If timestamp is not specified, 'default' timestamp is used, (eg. \"rts run basicsample\".)"));

            if (xRunSequenceCmd != null) {
                runCmd.Handler = CommandHandler.Create<string, string, string, System.Collections.Generic.IReadOnlyList<string>>(xRunSequenceCmd.Run);
            }
            #endregion

            #region start-backfill command
            var startBackfillCmd = new Command("start-backfill", "starts a backfill run for a sequence.");
            startBackfillCmd.AddArgument(new Argument<string[]>("sequence-and-timestamp",
                "sequence name and timestamp, (eg. \"rts start-backfill archivesample Range1\".)  " +
                "If timestamp is not specified, 'default' timestamp is used, (eg. \"rts start-backfill archivesample\".)"));

            if (xStartBackfillRun != null) {
                startBackfillCmd.Handler = CommandHandler.Create<string, string, string, System.Collections.Generic.IReadOnlyList<string>>(xStartBackfillRun.Run);
            }
            #endregion

            #region stop-backfill command
            var stopBackfillCmd = new Command("stop-backfill", "stops a backfill run for a sequence.");
            // A plain string argument takes exactly one token, unlike the string[] arguments of
            // run and start-backfill.
            stopBackfillCmd.AddArgument(new Argument<string>("sequence-name", 
                "name of the sequence to stop."));

            if (xStopBackfillRun != null) {
                stopBackfillCmd.Handler = CommandHandler.Create<string, string, string, string>(xStopBackfillRun.Run);
            }
            #endregion

            #region reset-backfill command
            var resetBackfillCmd = new Command("reset-backfill", "resets a backfill run for a sequence.");
            resetBackfillCmd.AddArgument(new Argument<string>("sequence-name", 
                "name of the sequence to reset"));

            if (xResetBackfillRun != null) {
                resetBackfillCmd.Handler = CommandHandler.Create<string, string, string, string>(xResetBackfillRun.Run);
            }
            #endregion

            #region start command
            var startCmd = new Command("start", "Start the RTS server.");
            startCmd.AddOption(new Option<bool>(new[] { "--as-service" },
                "As service starts RTS as a service."));

            if (xStart != null) {
                startCmd.Handler = CommandHandler.Create<string, string, string, bool>(xStart.Run);
            }
            #endregion

            #region stop command
            var stopCmd = new Command("stop", "Stop the RTS server or a specific scripthost / APS instance");
            stopCmd.AddOption(new Option<bool>(new[] { "--force", "-f" },
                "Force stop all RTS and Melnovo Process Simulation server processes."));
            stopCmd.AddOption(new Option<bool>(new[] { "--all-sessions" },
                "By default, --force only stops the process in the current session.  Specifying --all-sessions stops the processes in all sessions on the computer"));
            // This is a named option, so the instance is given as "-i name". It is not a
            // positional argument like the one used by sc-create.
            stopCmd.AddOption(new Option<string>(new[] { "--instance-name", "-i" },            
                "Only stop the specified APS instance/scripthost.  Use '*' to stop all APS instances"));

            if (xStop != null) {                
                stopCmd.Handler = CommandHandler.Create<string, string, string, bool, bool, string>(xStop.Run);
            }
            #endregion

            #region restart command
            var restartCmd = new Command("restart", "restart the default server running as a process in the current user session.");
            restartCmd.AddOption(new Option<bool>(new[] { "--force", "-f" },
                "Force stop all RTS and Melnovo Process Simulation server processes."));
            restartCmd.AddOption(new Option<bool>(new[] { "--all-sessions" },                
                "By default, --force only stops the process in the current session.  Specifying --all-sessions stops the processes in all sessions on the computer"));

            if (xRestart != null) {
                restartCmd.Handler = CommandHandler.Create<string, string, string, bool, bool>(xRestart.Run);
            }
            #endregion

            #region start-sch command
            var startScheduleCmd = new Command("start-sch", "Start the scheduled run for the given sequence.");
            startScheduleCmd.AddArgument(new Argument<string[]>("sequence-and-schedule",
                "sequence name and schedule, (eg. \"rts  start-sch onlinesample Every1Minute\".)   " +
                "If timestamp is not specified, 'default' timestamp is used, (eg. \"rts  start-sch onlinesample\".)"));

            if (xStartScheduledRun != null) {
                startScheduleCmd.Handler = CommandHandler.Create<string, string, string, System.Collections.Generic.IReadOnlyList<string>>(xStartScheduledRun.Run);
            }
            #endregion

            #region stop-sch command
            var stopScheduleCmd = new Command("stop-sch", "Stop the scheduled run for the given sequence.");
            // An untyped Argument with ArgumentType set to string is parsed the same way as
            // Argument<string>. Its name "sequence-name" binds to the handler parameter by name.
            stopScheduleCmd.AddArgument(new Argument { Name = "sequence-name", 
                ArgumentType = typeof(string),
                Description = "name of the sequence to stop." 
            });

            if (xStopScheduledRun != null) {
                stopScheduleCmd.Handler = CommandHandler.Create<string, string, string, string>(xStopScheduledRun.Run);
            }
            #endregion

            #region install-service command
            var installServiceCmd = new Command("install-service", "Install RTS service without a user; you can then configure the service from the Services app.");

            if (xInstallService != null) {
                // This handler takes only two strings, and they are bound from the global options
                // that match its parameter names.
                installServiceCmd.Handler = CommandHandler.Create<string, string>(xInstallService.Run);
            }
            #endregion

            #region uninstall-service command
            var uninstallServiceCmd = new Command("uninstall-service", "Uninstall RTS service.");

            if (xUninstallService != null) {
                uninstallServiceCmd.Handler = CommandHandler.Create<string, string>(xUninstallService.Run);
            }
            #endregion

            #region status command
            var statusCmd = new Command("status", "RTS status");
            statusCmd.AddOption(new Option<bool>(new[] { "--scripthost-only" }, 
                "status on scripthosts and APS instances only"));
            statusCmd.AddOption(new Option<string>(new[] { "--format", "-f" },
                "indicate format: csv, json or text (default)."));
            statusCmd.AddOption(new Option<string>(new[] { "--output", "-o" },
                "specify file name to output to instead of standard out."));

            if (xStatus != null) {
                // The handler's type list has two strings ahead of the bool for --scripthost-only,
                // so it must stay in step with the Run signature of the status command.
                statusCmd.Handler = CommandHandler.Create<string, string, bool, string, string>(xStatus.Run);
            }
            #endregion

            #region aps commands
            // sc-list declares no options or arguments of its own. Its three string parameters can
            // only be filled from the global options.
            var apsListCmd = new Command("sc-list", "List APS instances");

            if (xApsList != null) {
                apsListCmd.Handler = CommandHandler.Create<string, string, string>(xApsList.Run);
            }

            var apsCreateCmd = new Command("sc-create", "Create new APS instance");
            apsCreateCmd.AddArgument(new Argument { Name = "instance-name", 
                ArgumentType = typeof(string),
                Description = "name of the instance to create." 
            });

            if (xApsCreate != null) {
                // The handler binds to ApsCreateCmd.Run(settingsFile, internalSettingsFile,
                // server, instanceName). For example, "sc-create --server x inst1" calls Run(null,
                // null, "x", "inst1"), because unset string options bind as null. Run then stores
                // both paths in the container settings before it initializes the context.
                apsCreateCmd.Handler = CommandHandler.Create<string, string, string, string>(xApsCreate.Run);
            }

            var apsDeleteCmd = new Command("sc-delete", "Delete APS instance");
            apsDeleteCmd.AddArgument(new Argument { Name = "instance-name", 
                ArgumentType = typeof(string),
                Description = "name of the instance to delete." 
            });

            if (xApsDelete != null) {
                apsDeleteCmd.Handler = CommandHandler.Create<string, string, string, string>(xApsDelete.Run);
            }
            #endregion

            #region start-sc-ui command
            var startSimCentralClientCmd = new Command("start-sc-ui", "Starts the SimCentral Client UI. Not supported if RTS Server is running as a service.");

            // Argument<string> already fixes the type, and setting ArgumentType again here gives
            // the same type.
            var instanceArg = new Argument<string>();
            instanceArg.ArgumentType = typeof(string);
            instanceArg.Name = "instance-name";
            instanceArg.Description = "(optional) name of the instance to connect to. 'default' is used if not specified.";
            // With a default value the argument becomes optional. "start-sc-ui" with no instance
            // name passes "default" to the handler.
            instanceArg.SetDefaultValue("default");
            startSimCentralClientCmd.AddArgument(instanceArg);

            if (xLaunchZaldeLinClient != null) {
                startSimCentralClientCmd.Handler = CommandHandler.Create<string, string, string, string>(xLaunchZaldeLinClient.Run);
            }
            #endregion

            #region ping command
            var pingCmd = new Command("ping", "Internal verification command.");

            if (xPing != null) {
                pingCmd.Handler = CommandHandler.Create<string, string, string>(xPing.Run);
            }
            #endregion

            #region log-db commands
            // This command only groups import, export and purge, and it is given no handler of its
            // own.
            var logDbCmd = new Command("log-db", "Log Db operations.");

            var importCmd = new Command("import", "Import data to Log Db.");
            // Because the option is required, parsing fails when it is missing, and the import
            // handler is never called without a path.
            importCmd.AddOption(new Option<string>("--filepath-server", "The path of the file on the server to import from")
                { IsRequired = true });

            if (xLogDbImport != null) {
                importCmd.Handler = CommandHandler.Create<string, string, string, string>(xLogDbImport.Run);
            }

            var exportCmd = new Command("export", "Export data from Log Db.");
            exportCmd.AddOption(new Option<string>("--filepath-server", "The path of the file on the server to export to")
                { IsRequired = true });
            // The dates are declared as the handler takes them, so a date that does not parse is
            // refused; when an option is absent the handler gets default(DateTimeOffset).
            exportCmd.AddOption(new Option<DateTimeOffset>("--from-date", "Starting Timestamp of the export.  If not specified, uses earliest time."));
            exportCmd.AddOption(new Option<DateTimeOffset>("--to-date", "Ending Timestamp of the export.  If not specified, uses latest time."));

            if (xLogDbExport != null) {
                // The two DateTimeOffset parameters come last and bind to --from-date and
                // --to-date by name. The handler receives default(DateTimeOffset) for either one
                // that is left out.
                exportCmd.Handler = CommandHandler.Create<string, string, string, string, DateTimeOffset, DateTimeOffset>(xLogDbExport.Run);
            }

            var purgeCmd = new Command("purge", "Purge data from Log Db.");
            purgeCmd.AddOption(new Option<string>("--filepath-server", "The path of the file on the server to purge to")
                { IsRequired = true });
            // Purge declares the same three options as export, with the same types, so its handler
            // signature matches export's.
            purgeCmd.AddOption(new Option<DateTimeOffset>("--from-date", "Starting Timestamp of the purge.  If not specified, uses earliest time."));
            purgeCmd.AddOption(new Option<DateTimeOffset>("--to-date", "Ending Timestamp of the purge.  If not specified, uses latest time."));

            if (xLogDbPurge != null) {
                purgeCmd.Handler = CommandHandler.Create<string, string, string, string, DateTimeOffset, DateTimeOffset>(xLogDbPurge.Run);
            }

            logDbCmd.AddCommand(importCmd);
            logDbCmd.AddCommand(exportCmd);
            logDbCmd.AddCommand(purgeCmd);
            #endregion

            // Every subcommand is attached here, including those whose handler was not set. The
            // log-db subcommands are reached only through logDbCmd.
            var rootCommand = new RootCommand("") { 
                listCmd, 
                runCmd,
                startCmd,
                stopCmd,
                restartCmd,
                startBackfillCmd,
                stopBackfillCmd,
                resetBackfillCmd,
                startScheduleCmd,
                stopScheduleCmd,
                installServiceCmd,
                uninstallServiceCmd,
                statusCmd,                
                apsCreateCmd,
                apsDeleteCmd,
                apsListCmd,
                startSimCentralClientCmd,
                pingCmd,
                logDbCmd
            };
            // Global options are defined on the root but are accepted by every descendant command,
            // nested log-db subcommands included. This is why every handler's leading string
            // parameters can receive them.
            rootCommand.AddGlobalOption(new Option<string>(new[] { "--settings-file", "-s" }, "Override default path for RtsSettings.json file"));
            rootCommand.AddGlobalOption(new Option<string>(new[] { "--internal-settings-file", "-is" }, "Override default path for InternalSettings.json file"));
            // No default server is applied here, and an omitted --server reaches handlers as null.
            rootCommand.AddGlobalOption(new Option<string>(new[] { "--server"}, "Name of RTS server to use.  'default' server is used if option not specified"));

            return rootCommand;
        }
    }
}
