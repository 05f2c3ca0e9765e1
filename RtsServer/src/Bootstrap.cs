/*
 * Drives the server process from command-line parsing to a running gRPC listener. Main decides
 * whether the process counts as a service, builds the command tree and lets the parser call Run
 * for the serve command. Run stores the chosen paths and server name in the container settings,
 * initializes the context, starts the web UI process and the log client, then either hands over to
 * the service host or serves directly on a port. The static runtime settings must be assigned in
 * Main before anything reads RunningAsService.
 */
using RtsTaskCommon;
using SimCentral.Rts.Shared.Container;
using SimCentral.Rts.ServerLib;
using SimCentral.Rts.Shared.Settings;
using SimCentral.Rts.Shared.Port;
using SimCentral.Rts.Shared.Logging;
using Grpc.Core;
using SimCentral.Rts.Shared.Net;
using SimCentral.Shared.ProcessSupport;
using System;
using System.Composition;
using System.Composition.Hosting;
using System.CommandLine;
using System.CommandLine.Invocation;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reactive.Concurrency;
using System.Threading.Tasks;

namespace RtsServer
{
	/// <summary>
	/// Exported as a shared part, so every import within one container gets this same instance.
	/// </summary>
	[Export, Shared]
	public class Bootstrap
	{
		/// <summary>
		/// Static so the static RunningAsService property can read it; it stays null until Main
		/// assigns it, and the RuntimeSettings export returns whatever is assigned when it is read.
		/// </summary>
		static ServerRuntimeSettings runtimeSettings { get; set; }
		readonly ContainerSettings containerSettings;
		readonly InternalSettingsService internalSettingsService;
		readonly CommonContext ctx;
		readonly IExternalDependencies ex;
		readonly ExportFactory<RtsServerPort> rtsServerPortFactory;
		readonly GrpcCommon grpcCommon;
		readonly Lazy<WindowsService> windowsService;
		readonly LoggerUtilities loggerUtilities;
		readonly ProcessService processService;
		readonly RtsSettingsService rtsSettingsService;
		public Common Common { get; }

		/// <summary>
		/// Publishes the process-wide runtime settings and the default Rx scheduler to other parts
		/// of the container.
		/// </summary>
		[Export]
		public ServerRuntimeSettings RuntimeSettings => runtimeSettings;

		[Export]
		public IScheduler DefaultScheduler => Scheduler.Default;

		private static bool RunningAsService => runtimeSettings.RunningAsService;
		private Serilog.ILogger Log => loggerUtilities.LoggerSession.Log;
		private InternalSettings Internal => internalSettingsService.InternalSettings;

		[ImportingConstructor]
		public Bootstrap(ContainerSettings containerSettings, CommonContext ctx, InternalSettingsService internalSettingsService,
			IExternalDependencies ex, ExportFactory<RtsServerPort> rtsServerPortFactory, Common common, GrpcCommon grpcCommon, Lazy<WindowsService> windowsService,
			LoggerUtilities loggerUtilities, ProcessService processService, RtsSettingsService rtsSettingsService)
		{
			// Written into the injected settings object itself, so any part holding the same
			// instance sees the application name and the reload flag.
			containerSettings.ReloadRtsSettings = true;
			containerSettings.AppName = Program.AppName;
			this.containerSettings = containerSettings;
			this.ctx = ctx;
			this.internalSettingsService = internalSettingsService;
			this.ex = ex;
			this.rtsServerPortFactory = rtsServerPortFactory;
			this.Common = common;
			this.grpcCommon = grpcCommon;
			this.windowsService = windowsService;
			this.loggerUtilities = loggerUtilities;
			this.processService = processService;
			this.rtsSettingsService = rtsSettingsService;
		}


		public int Main(string[] args)
		{
			try
			{
				using CompositionHost container = Composition.CreateCompositionContext(Composition.ReferencedAssemblies);
				Bootstrap bootstrap = container.GetExport<Bootstrap>();

				Common.InitializeCurrentCulture();

				// A variable value that parses to 1 forces a plain process; otherwise the process
				// counts as a service only when it is not user-interactive. For example,
				// RTSSERVER_FORCE_RUN_AS_PROCESS=1 gives false even without a desktop, while an
				// unset or non-numeric value falls back to the interactive check.
				runtimeSettings = new ServerRuntimeSettings
				{
					RunningAsService = (Environment.GetEnvironmentVariable("RTSSERVER_FORCE_RUN_AS_PROCESS") is string runAsServiceStr && int.TryParse(runAsServiceStr, out int runAsService) && runAsService == 1) ? false : !Environment.UserInteractive,
				};

				// Started as a service with no arguments, the serve command is supplied so Run is
				// still reached.
				if (runtimeSettings.RunningAsService && args.Length == 0)
				{
					args = new string[] { "serve" };
				}

				RootCommand rootCommand = SetupCommands();
				rootCommand.Description = $"{containerSettings.AppName} {Common.GetVersionChannelAndCommitId()}";
				// Runs only when no subcommand is given, and just prints a hint.
				rootCommand.Handler = CommandHandler.Create(() =>
				{
					Console.WriteLine("type --help or /?");
				});
				// Blocks until the chosen handler finishes; the parser's result becomes the
				// process exit code.
				return rootCommand.InvokeAsync(args).Result;
			}
			catch (Exception ex)
			{
				// Prints the message and rethrows so the failure still ends the process.
				Console.WriteLine(ex.Message);
				throw;
			}
		}

		private RootCommand SetupCommands()
		{
			// Run's parameters are bound by name to the global options below, so renaming either
			// side breaks the binding.
			Command commandServe = new("serve", "Run as server -- waits for commands from external client")
			{
				Handler = CommandHandler.Create<string, string, string>(Run),
			};
			RootCommand rootCommand = new RootCommand("")
			{
				commandServe,
			};
			// An option left off the command line binds as null, and Run passes that on unchanged
			// into the container settings.
			rootCommand.AddGlobalOption(new Option<string>(new string[] { "--settings-file", "-s" }, "Override default path for RtsSettings.json file"));
			rootCommand.AddGlobalOption(new Option<string>(new string[] { "--internal-settings-file", "-is" }, "Override default path for InternalSettings.json file"));
			rootCommand.AddGlobalOption(new Option<string>(new string[] { "--server" }, "Name of RTS server to use.  'default' server is used if option not specified"));

			return rootCommand;
		}

		/// <summary>
		/// Resolved lazily, so the service implementation is only created when Serve first reads
		/// Value.
		/// </summary>
		[Import]
		public Lazy<IRtsServerSvc> RtsServerSvcImpl { get; set; }

		/// <summary>
		/// Entry point after parsing parameters
		/// </summary>
		/// <param name="settingsFile"></param>
		/// <param name="internalSettingsFile"></param>
		/// <param name="server"></param>
		private void Run(string settingsFile, string internalSettingsFile, string server)
		{
			// Stored first, ahead of every later step in Run.
			containerSettings.InstanceQualifier = server;
			containerSettings.RtsSettingsFilePath = settingsFile;
			containerSettings.InternalSettingsFilePath = internalSettingsFile;

			Initialize();

			// Started before serving; its failures are caught and logged inside LaunchWebServer,
			// so they do not stop Run.
			LaunchWebServer();

			// The log client starts on a thread-pool continuation about half a second later,
			// without blocking Run and without observing its failures.
			_ = Task.Delay(500).ContinueWith(_ =>
			{
				ctx.StartLogClient();
			});

			if (RunningAsService)
			{
				windowsService.Value.RunAsService();
			}
			else
			{
				// The port export lives only while Serve runs and is disposed once Serve returns.
				using (Export<RtsServerPort> serverPort = rtsServerPortFactory.CreateExport())
				{
					serverPort.Value.Initialize(ctx.ResolvedName);
					loggerUtilities.HandleException(() => Serve(serverPort.Value));
				}
			}
		}

		private void Initialize()
		{
			try
			{
				// Prints the full exception, stack included, before rethrowing it to the caller.
				ctx.Initialize(false);
			}
			catch (Exception ex)
			{
				Console.WriteLine("{0}", ex);
				throw;
			}
		}

		/// <summary>
		/// Binds the service once, then tries to listen, retrying only when binding fails and the
		/// configured port is "auto". Returns true whatever the outcome; success or failure is only
		/// logged.
		/// </summary>
		public bool Serve(AutoPort autoPort)
		{
			Log.Information("Serve:");
			Log.Information("  running as: {0}", RunningAsService ? "Service" : "Interactive process");
			Log.Information("  settingsFile: {0}", rtsSettingsService.RtsSettings.RtsSettingsPath);
			Log.Information("  internalSettingsFile: {0}", Internal.InternalSettingsPath);
			Log.Information("  server: {0}", ctx.ResolvedName);

			if (!RunningAsService)
			{
				// Sets the window title only for an interactive process.
				Console.Title = string.Format(CultureInfo.InvariantCulture, "RTS Server: {0}", ctx.ResolvedName);
			}

			// Both event names depend on the service mode, so they are computed with the same flag
			// that is passed to listening.
			var startupEventName = autoPort.GetEventFullName(AutoPort.EventId.StartupIndicator, RunningAsService);
			var shutdownEventName = autoPort.GetEventFullName(AutoPort.EventId.ShutdownIndicator, RunningAsService);
			Log.Verbose("startupEventName: {0}, shutdownEventName: {1}", startupEventName, shutdownEventName);
			var rtsService = RtsServerSvcImpl.Value;
			rtsService.Initialize();
			ServerServiceDefinition serverServiceDefinition = rtsService.Bind();

			var rtsServer = rtsSettingsService.GetRtsServer(ctx.ResolvedName);

			bool serveSucceeded = false;
			for (int i = 0; i < rtsSettingsService.RtsSettings.auto_port_retryCount; i++)
			{
				// Port data is written on every attempt so a failed bind can move to another port;
				// a false result ends the loop without serving.
				bool firstPort = autoPort.WritePortData(Internal.server_starting_port, rtsServer.port, shutdownEventName, RunningAsService);
				if (!firstPort)
				{
					break; // fatal error
				}

				var grpcListenResult = grpcCommon.GrpcListen(rtsService, startupEventName, shutdownEventName, rtsServer.host, autoPort.ConnectionInfo.PortNumber, new[] { serverServiceDefinition }, RunningAsService);
				if (grpcListenResult == GrpcCommon.GrpcListenResponse.FailedToBindPort && rtsServer.port == "auto")
				{
					// Example with auto_port_retryCount 3: failed binds at i=0 and i=1 each wait
					// schedulegap_timeout, and the one at i=2 logs the give-up message. With a
					// count of 0 the loop never runs and "Could not Serve" is logged.
					if (i == rtsSettingsService.RtsSettings.auto_port_retryCount - 1)
					{
						Log.Information("Could not allocate port after {0} retries", rtsSettingsService.RtsSettings.auto_port_retryCount);
					}
					else
					{
						Task.Delay(Internal.schedulegap_timeout).Wait();
					}
				}
				else
				{
					// Any other listen result, including a fatal one, counts as served and stops
					// the loop; FailedToBindPort on a fixed port also lands here.
					serveSucceeded = true;
					break; // success or fatal error (eg. fail to load server credentials)
				}
			}
			if (!serveSucceeded)
			{
				Log.Information("Could not Serve");
			}
			else
			{
				Log.Information("Serve completed");
			}
			return true;
		}

		// auto-start rts web application
		private void LaunchWebServer()
		{
			// A missing web.config beside the executable counts as an xcopy deployment, which gets
			// the Development environment argument.
			bool IsWebServerXcopyDeployed(string webServerPath)
			{
				string dir = Path.GetDirectoryName(webServerPath);
				return !File.Exists(Path.Combine(dir, "web.config"));
			}

			// Checks the default instance's web host port data to see whether a web UI is already
			// active; the port object is disposed on return.
			bool GetRtsWebUiPortDataActive()
			{
				using var autoPort = new RtsWebHostPort(rtsSettingsService, internalSettingsService, loggerUtilities, processService);
				autoPort.Initialize("default");
				return autoPort.IsPortDataActive();
			}

			// Resolution order: a rooted setting becomes a full path; if that file is missing,
			// which is always so for a relative setting since the path is still empty, the value
			// is resolved against the settings location, then against the binaries folder. If
			// every step yields empty, the throw below is caught and logged.
			string webserver_exepath = string.Empty;
			try
			{
				if (Path.IsPathRooted(Internal.webserver_exepath))
				{
					webserver_exepath = Path.GetFullPath(Internal.webserver_exepath);
				}

				if (!File.Exists(webserver_exepath))
				{
					webserver_exepath = rtsSettingsService.ResolvePathRelativeSettings(Internal.webserver_exepath);
				}

				if (string.IsNullOrEmpty(webserver_exepath))
				{
					webserver_exepath = RtsSettingsService.ResolvePathRelativeBin(Internal.webserver_exepath);
				}

				if (string.IsNullOrEmpty(webserver_exepath))
				{
					throw new InvalidOperationException("Could not resolve: " + Internal.webserver_exepath);
				}

				// Example: with no web.config and extra args "--x", the result is "--environment
				// Development --x"; with a web.config it is " --x".
				string arguments = IsWebServerXcopyDeployed(webserver_exepath) ? "--environment Development" : string.Empty;
				if (!string.IsNullOrEmpty(Internal.webserver_additionalcommandlineargs))
				{
					arguments += $" {Internal.webserver_additionalcommandlineargs}";
				}

				// for now, no multi-instance support for RtsWeb
				// RtsWeb will not start more than one instances, so not necessary to lauch it while running the first time
				if (GetRtsWebUiPortDataActive())
				{
					Log.Warning("RtsWebUI already running");
					return;
				}

				Log.Information("Launch RtsWebUI.  Exe path: {WebServerExePath}, Args: {Args}", webserver_exepath, arguments);

				// Exit callback: code 2 means the port is in use and stops relaunching; any other
				// code waits the configured delay and calls LaunchWebServer again, which repeats
				// path resolution and the already-running check.
				IOsProcess webServerProcess = ex.CreateProcess(webserver_exepath,
					arguments,
					ProcessWindowStyle.Minimized,
					async (exitCode) =>
					{
						if (exitCode == 2)
						{
							Log.Warning("Cannot launch RtsWebUI, the port is already in use.");
							return;
						}
						else
						{
							Log.Information("RtsWebUI exited with code {ExitCode}. Relaunching it in {Rtswebserver_relaunch_delay_milliseconds} milliseconds.", exitCode, Internal.rtswebserver_relaunch_delay_milliseconds);

							await Task.Delay(Internal.rtswebserver_relaunch_delay_milliseconds)
								.ConfigureAwait(continueOnCapturedContext: false);

							LaunchWebServer();
						}
					}
					);

				// A process that fails to start is logged with id -1.
				bool processStarted = webServerProcess.StartProcess(true);
				Log.Information("RTS Web Server Process started: {WebServerExePath}, Process ID: {Pid}", webserver_exepath, processStarted ? webServerProcess.Id : -1);
			}
			catch (System.ComponentModel.Win32Exception e)
			{
				// A Win32Exception is logged by message only and any other failure with the full
				// exception; neither is rethrown.
				Log.Error("Win32Exception: exePath: '{WebServerExePath}', {Message}", webserver_exepath, e.Message);
			}
			catch (Exception e)
			{
				Log.Error("exePath: '{WebServerExePath}'", webserver_exepath);
				loggerUtilities.LogException(e);
			}
		}
	}
}
