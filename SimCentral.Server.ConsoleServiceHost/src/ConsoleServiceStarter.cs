/*
 * Starts the console-hosted server process. Main raises the pool's minimum worker threads and
 * applies environment defaults. It then reads ServerEnvironmentMode and the shutdown event name
 * from the app settings. MainSetup claims a named manual-reset event, so a second instance stops
 * at once. Endpoints come from every MEF-exported IEndPointsProvider. RunServer then runs one-time
 * configuration, completes Gate, which was registered with SimSession.CommunicationGates before
 * any endpoint existed, and blocks until Enter or the shutdown event; a normal stop closes the
 * endpoints in reverse order, while an exception aborts them instead.
 */
namespace SimCentral.Server.ConsoleServiceHost
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Composition.Hosting;
    using System.Configuration;
    using System.Diagnostics;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;

    using SimCentral.Server.FrontEnd;
    using SimCentral.Server.FrontEndServiceWrapper.Hosting;
    using SimCentral.Server.Shared;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.Logging;
    using SimCentral.PlatformAbstractions.Interfaces.Threading;
    using SimCentral.PlatformAbstractions.Threading;

    public class ConsoleServiceStarter : SimCentralServiceBaseClass
    {
        private static string currentEnvironmentType;

        private static string serverShutdownEventName;

        private ConsoleServiceStarter()
        {
        }

        private static readonly TaskCompletionSource<bool> Gate = new TaskCompletionSource<bool>();

        /// <summary>
        /// The pool threads the server starts with. Each session's net.tcp channels, the endpoints' listeners and
        /// the folder watchers hold a pool thread each, and a library's save (LibraryRepository.Save) blocks one
        /// while its write runs on another; Mono did not add threads past the minimum, so with two sessions
        /// that write waited until one of them left.
        /// </summary>
        private const int MinimumWorkerThreads = 100;

        private static void Main(string[] args)
        {
            // Only the worker minimum changes: SetMinThreads sets both minimums at once, so the
            // current completion-port minimum is read back and passed in unchanged.
            ThreadPool.GetMinThreads(out _, out int completionPortThreads);
            ThreadPool.SetMinThreads(MinimumWorkerThreads, completionPortThreads);

            // #370795 Making the environment variable set up in this library 
            // than the application configuration file
            SetEnvironmentVariableForLicensing();

            // SimCentral#368358-Default application variables when environment variable is not specified
            EnvironmentVariables.SetDefaultValuesIfUnspecified();

            // Compared case-sensitively with "Cloud" in MainSetup and RunServerConfiguration; a
            // missing setting is null, which counts as not Cloud, so the file logger and library
            // conversion both run.
            currentEnvironmentType = ConfigurationManager.AppSettings["ServerEnvironmentMode"];

           string serverShutdownEventNameFromConfig = ConfigurationManager.AppSettings["ServerShutdownEventName"];
           // A missing setting stays null here and MainSetup substitutes its built-in name;
           // otherwise any %NAME% references in the value are expanded first.
           serverShutdownEventName = serverShutdownEventNameFromConfig != null ? Environment.ExpandEnvironmentVariables(serverShutdownEventNameFromConfig) : null;

            IEventWaitHandleWrapper eventWaitHandle;
            // True means another process already holds the shutdown event; Main then returns
            // before logging or endpoints are set up, and Environment.Exit is never reached.
            if (MainSetup(out eventWaitHandle))
            {
                return;
            }

            LogUtilities.LogInfo("SimCentral Instance environment variable set to {0}", EnvironmentVariables.GetSimCentralInstance());
            LogUtilities.LogInfo("Auto shutdown when no sims open: '{0}'", EnvironmentVariables.GetAutoShutdownWhenNoSimsOpenToggle());
            LogUtilities.LogInfo("Auto import preference: '{0}'", EnvironmentVariables.GetAutoImportPreference());
        
            List<IEndPoint> endpoints = null;
            try
            {
                // Gate is registered before any endpoint is created and stays incomplete until
                // RunServer has finished RunServerConfiguration; an exception before that point
                // leaves it incomplete.
                SimSession.CommunicationGates.Add(Gate);

                endpoints = GetEndpoints();

                // With no endpoints Main returns here: the finally block still runs MainCleanup,
                // whose abort loop does nothing on the empty list, and Environment.Exit is
                // skipped.
                if (endpoints.Count == 0)
                {
                    return;
                }

                // Prompt mode needs exactly one argument equal to prompt in any letter case, e.g.
                // PROMPT; no arguments, or prompt plus another argument, waits for the shutdown
                // event instead.
                RunServer(endpoints, eventWaitHandle, args.Length == 1 && args[0].ToLowerInvariant() == "prompt");

                endpoints = null; // so we don't attempt to close or abort them below
            }
            catch (Exception e)
            {
                // If GetEndpoints returned, endpoints still holds the list here, so MainCleanup
                // aborts each one; the rethrow skips Environment.Exit.
                LogUtilities.LogInfo("entering ConsoleServiceStarter 'catch' block");
                LogUtilities.LogError(e);
                throw;
            }
            finally
            {
                MainCleanup(endpoints);
            }

            // Reached only after a normal stop; it ends the process with code 0 even while other
            // foreground threads are still running.
            Environment.Exit(0);
        }

        /// <summary>
        /// Runs from Main's finally block on every path after MainSetup returned false; the list is
        /// non-null only when RunServer did not complete, hence Abort rather than Close, and the
        /// log is flushed last so the leaving line is written out.
        /// </summary>
        private static void MainCleanup(List<IEndPoint> endpoints)
        {
            LogUtilities.LogInfo("entering ConsoleServiceStarter 'finally' block");
            if (endpoints != null)
            {
                LogUtilities.LogInfo("entering host.Abort()");
                foreach (var endpoint in endpoints)
                {
                    endpoint.Abort();
                }
                LogUtilities.LogInfo("leaving host.Abort()");
            }

            LogUtilities.LogInfo("leaving ConsoleServiceStarter.Main() (Process ID : {0})", Process.GetCurrentProcess().Id);

            LogUtilities.Flush();
        }

        /// <summary>
        /// The MefPartsAssemblies and ExperimentalFeatures settings go to InitializeMef before the
        /// CompositionContainer is fetched from ServiceProvider.Instance.
        /// </summary>
        private static List<IEndPoint> GetEndpoints()
        {
            InitializeMef(
                ConfigurationManager.AppSettings["MefPartsAssemblies"],
                ConfigurationManager.AppSettings["ExperimentalFeatures"]);

            // create end points
            var mefContainer = ServiceProvider.GetService<CompositionContainer>(ServiceProvider.Instance);

            return CreateEndpoints(mefContainer);
        }

        /// <summary>
        /// Concatenates each provider's endpoints in the order the exports come back; that order
        /// matters because CloseEndpoints closes last to first, so with
        /// SelfHostedWcfEndPointService IBrowse closes first and ISimSession last.
        /// </summary>
        private static List<IEndPoint> CreateEndpoints(CompositionContainer mefContainer)
        {
            var endPoints = new List<IEndPoint>();

            var endPointsProviders = mefContainer.GetExportedValues<IEndPointsProvider>(); // CRS-3965

            // create all the endpoints
            foreach (var endPointsProvider in endPointsProviders)
            {
                endPoints.AddRange(endPointsProvider.CreateEndPoints());
            }

            return endPoints;
        }

        // Determine if another instance of the server is running.
        // see #385936: if user sends kill signal to the Server, server will shutdown.
        private static bool MainSetup(out IEventWaitHandleWrapper eventWaitHandle)
        {
            // Used when the app settings give no name.
            serverShutdownEventName = serverShutdownEventName ?? "NGS_SimMgmtService_ShutdownEvent";

            // Determine if another instance of the server is running.
            // see #385936: if user sends kill signal to the Server, server will shutdown.
            bool createNew;
            // Creates or opens a named, initially unsignaled manual-reset event; createNew is
            // false when an event of this name already exists, which is how a running instance is
            // detected. Once set, it stays signaled.
            eventWaitHandle = new ThreadingFactory().CreateEventWaitHandle(
                false,
                EventResetMode.ManualReset,
                serverShutdownEventName,
                out createNew);
            if (!createNew)
            {
                // Trace is used because the file logger and InitializeLogging have not run yet.
                Trace.WriteLine("Another instance of the server is running. Current process will shutdown.");
                return true;
            }

            // log directory
            Environment.CurrentDirectory = System.IO.Path.GetDirectoryName(
                System.Reflection.Assembly.GetExecutingAssembly().Location);

            if (currentEnvironmentType != "Cloud")
            {
                LogConfigurationUtilities.AttachFileLogger(false);
            }

            InitializeLogging("ConsoleService Host");

            LogUtilities.LogInfo("entering ConsoleServiceStarter.Main()");

            SystemEnvironment.HandleTempOverride();

            LogUtilities.LogInfo("ServerShutdownEventName: {0}".FormatWith(serverShutdownEventName));

            // Named before LogThreadInformation so the logged details carry the name.
            Thread.CurrentThread.Name = "Main Application Thread (Console Service Host)";
            ThreadUtilities.LogThreadInformation("Thread.CurrentThread", Thread.CurrentThread);

            InitializeLocalization();
            return false;
        }

        public static void RunServer(
            IReadOnlyList<IEndPoint> endPoints,
            IEventWaitHandleWrapper eventWaitHandle,
            bool prompt)
        {
            // Configuration runs before Gate completes and before any wait, so an exception here
            // reaches Main with Gate still incomplete.
            RunServerConfiguration();
            
            // SetResult throws InvalidOperationException once a result is set, so RunServer can
            // complete only once per process.
            Gate.SetResult(true);

            if (prompt)
            {
                LogUtilities.WriteLine("Hit Enter to stop the service...");
                // Returns on Enter, or at once with null when standard input is already at its
                // end, e.g. redirected from an empty source.
                Console.ReadLine();
            }
            else
            {
                WaitforShutdown(eventWaitHandle);
            }

            // Close is the graceful shutdown, unlike the Abort that MainCleanup uses after an
            // exception.
            CloseEndpoints(endPoints);

            LogUtilities.LogDebug("leaving RunServer()");
        }

        private static void CloseEndpoints(IReadOnlyList<IEndPoint> endPoints)
        {
            // close the services in reverse order, so that the services they depend on aren't closed first
            foreach (var endpoint in endPoints.Reverse())
            {
                endpoint.Close();
            }
        }

        private static void WaitforShutdown(IEventWaitHandleWrapper eventWaitHandle)
        {
            // wait for shutdown event
            using (eventWaitHandle)
            {
                LogUtilities.WriteLine("Waiting for shutdown event...");
                // Blocks with no timeout until any process sets the named event.
                eventWaitHandle.WaitOne();
                LogUtilities.WriteLine("Shutdown event received!  Shutting down...");
            }
        }

        private static void RunServerConfiguration()
        {
            LogUtilities.LogDebug("entering RunServer()");

            // Library conversion is skipped in Cloud mode; the undo/redo length is configured in
            // every mode.
            if (currentEnvironmentType != "Cloud")
            {
                ConvertSimCentralLibraries();
            }

            ConfigureUndoRedoStackLength();
        }

        private static void ConfigureUndoRedoStackLength()
        {
            var undoRedoStackSize = ConfigurationManager.AppSettings["UndoRedoStackSize"];

            // A missing or empty setting leaves StackLength as it is.
            if (!string.IsNullOrEmpty(undoRedoStackSize))
            {
                // Parsed with the invariant culture, so "50" gives 50 under any locale; a
                // non-numeric or out-of-range value throws, which reaches Main's catch, is logged
                // and rethrown, and leaves Gate incomplete.
                Ixvoto.Utilities.UndoRedo.UndoRedoStackInfo.StackLength = Convert.ToInt32(undoRedoStackSize, System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
