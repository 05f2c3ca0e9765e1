/*
 * Builds the server environment the simulation-building tests run in. The Session constructor
 * points SIMCENTRAL_TEST_REPOSITORY at a fresh temp folder, composes MEF over the library,
 * repository, shared, simulation-manager and solver assemblies plus any extra parts, and copies
 * the standard libraries, the test's own libraries and the Process template into that tree. It
 * then gives the manager RecordingCommunication and LicensedSession, registers session Id, sets
 * the same channel on each static SessionService it uses, and initializes LibManager. Subclasses
 * call NewSimulation, BuildFeedValveProduct and Specify. Dispose closes the manager and resets the
 * static state before deleting the folder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Engineering.Visitors;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.Repository;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.SimulationBuilding.Tests
{
    /// <summary>The session's channel to its clients (069's SimSession.Communication), recording what is sent.</summary>
    public class RecordingCommunication : ICommunication
    {
        /// <summary>
        /// Full and delta updates both land here, in the order they were sent.
        /// </summary>
        public List<WorkInProgress> Updates { get; } = new List<WorkInProgress>();

        public void SendUpdate(WorkInProgress work) => Updates.Add(work);

        public void SendDeltaUpdate(WorkInProgress work) => Updates.Add(work);

        /// <summary>
        /// Client notifications are dropped; only updates are recorded.
        /// </summary>
        public void NotifyClients(object sender, UnitOfWorkMsg work)
        {
        }

        public void NotifyClient(int sessionId, object sender, UnitOfWorkMsg work)
        {
        }
    }

    /// <summary>The client session (069's SimSession) as the test's own setup: behind the licence check.</summary>
    public class LicensedSession : ISimSessionInternal
    {
        public int SessionId => Session.Id;

        public SessionDetail GetSessionDetail() => default(SessionDetail);

        /// <summary>
        /// Always grants the licence with an empty message.
        /// </summary>
        public bool CheckOutBaseLicense(out string userMessage)
        {
            userMessage = string.Empty;
            return true;
        }

        public string Ping(string p) => p;

        public string Diagnostics(string options) => string.Empty;

        /// <summary>
        /// Both feature checks reuse the base-licence check, so every feature counts as licensed.
        /// </summary>
        public bool IsFeatureLicensedWithThrottle(CalnoRa.Lic.Id prodId, out string userMessage) => CheckOutBaseLicense(out userMessage);

        public bool IsFeatureLicensed(CalnoRa.Lic.Id prodId, out string userMessage) => CheckOutBaseLicense(out userMessage);
    }

    /// <summary>
    /// The server's parts as a session joins them (069 SimSession): MEF over the server assemblies, a repository
    /// tree of its own with the standard library and the templates installed, the session's channel handed to the
    /// simulation manager and the library helpers. A test may add server assemblies to the parts (the server's
    /// MefPartsAssemblies), such as 058's application services.
    /// </summary>
    public abstract class Session : IDisposable
    {
        /// <summary>
        /// The only session Id; LicensedSession and the manager registration both use it.
        /// </summary>
        public const int Id = 1;

        protected const int SessionId = Id;

        /// <summary>
        /// A GUID-named folder per instance, so each test's installed libraries and simulations are
        /// separate.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "scsim-" + Guid.NewGuid().ToString("N"));

        /// <summary>
        /// Overloads let a subclass pass only extra parts or only library file names; each forwards
        /// to the private constructor with an empty array for the other.
        /// </summary>
        protected Session()
            : this(new Assembly[0], new string[0])
        {
        }

        protected Session(params Assembly[] parts)
            : this(parts, new string[0])
        {
        }

        protected Session(params string[] libraries)
            : this(new Assembly[0], libraries)
        {
        }

        /// <param name="libraries">The test's own libraries (in Data/), installed beside the standard ones.</param>
        private Session(Assembly[] parts, string[] libraries)
        {
            // Must precede composition, because the repository environment read below places its
            // directories under this root.
            Environment.SetEnvironmentVariable("SIMCENTRAL_TEST_REPOSITORY", root);
            MefBootstrap.TryInitialize(new[]
            {
                typeof(LibManager).Assembly, typeof(LibraryRepository).Assembly, typeof(IApplicationState).Assembly,
                typeof(SimManager).Assembly, typeof(global::SolutionEngine.SolutionEngine.SystemSolver).Assembly,
            }.Concat(parts));
            var environment = ServiceProvider.Instance.GetService<IRepositoryEnvironment>();
            // Standard libraries are copied from their shipped paths before any test library.
            foreach (var standard in LibManager.ResStdLibs.Values)
            {
                Install(standard.Path, environment.LibraryDirectory);
            }

            foreach (var library in libraries)
            {
                // Test libraries are looked up under Data in the output folder.
                Install(@"Data\" + library, environment.LibraryDirectory);
            }

            Install(@"SimulationTemplates\Process.xml", environment.SimulationTemplateDirectory);
            // The manager comes from the container so it shares the composed repository and
            // library parts.
            Manager = ServiceProvider.Instance.GetService<ISimulationManager>();
            var communication = new RecordingCommunication();
            Manager.Communication = communication;
            Manager.SimSession = new LicensedSession();
            // The session must be registered under SessionId, which the factory and
            // ConnectTwoModels calls pass.
            Manager.RegisterSimSession(SessionId, Manager.SimSession);
            // These static hooks are process-wide; each is pointed at the recording channel so
            // that code can send updates during tests.
            ConnectionStateVariable.SessionService = communication;
            ModelCompileMethods.SessionService = communication;
            ModelConnectionMethods.SessionService = communication;
            ModelEquationMethods.SessionService = communication;
            ModelUpdateMethods.SessionService = communication;
            ModelValidateMethods.SessionService = communication;
            LibraryFile.SessionService = communication;
            SimObject.SessionService = communication;
            LibManager.SessionService = communication;
            CompileUpdatesVisitor.SessionService = communication;
            VariableLoadMethods.SessionService = communication;
            // The manager is handed to LibManager before Reset and Initialize load the libraries
            // copied above.
            LibManager.ServerManaers = Manager;
            LibManager.Reset();
            LibManager.Initialize(SessionId);
        }

        protected ISimulationManager Manager { get; }

        /// <summary>
        /// Copies a shipped file from the output folder into folder, keeping its file name.
        /// </summary>
        private static void Install(string shipped, string folder)
        {
            Directory.CreateDirectory(folder);
            // Backslashes in the shipped path become the platform separator, so the Windows-style
            // paths also work elsewhere.
            var file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, shipped.Replace('\\', Path.DirectorySeparatorChar));
            // File.Copy without overwrite throws if a file of the same name is already there, so
            // two libraries with one file name cannot both be installed.
            File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
        }

        /// <summary>A new simulation from the Process template, as the front end's commands create one.</summary>
        protected static ISimulation NewSimulation() => SimulationBuildingFactory.CreateSimulation(SessionId, "ada", "Process");

        /// <summary>Feed F1, valve V1 and product P1 of the process library, joined by streams as the front end's commands join them.</summary>
        protected IPortConnector[] BuildFeedValveProduct(ISimulation simulation)
        {
            // Models are added in order (F1, V1, P1) and named explicitly, so the port names below
            // resolve.
            var flowsheet = ((ISimulationInternal)simulation).MainIFlowsheet;
            foreach (var (type, name) in new[] { ("Feed", "F1"), ("Valve", "V1"), ("Product", "P1") })
            {
                flowsheet.AddModelInstance("Lib:process." + type, new GraphicalProperties(), SessionId, name);
            }

            // Each ConnectTwoModels call receives its own ref variable for the stream name.
            string first = null, second = null;
            // Returns the two connectors in connection order: F1 to V1, then V1 to P1.
            return new[]
            {
                Manager.ConnectTwoModels(SessionId, simulation.Name, "F1.Out", "V1.In", ref first, "Lib:process.Stream", null, true),
                Manager.ConnectTwoModels(SessionId, simulation.Name, "V1.Out", "P1.In", ref second, "Lib:process.Stream", null, true),
            };
        }

        /// <summary>Fixes the variables (the client's IsFixed change) and sets their values, which solves the simulation.</summary>
        protected static void Specify(ISimulation simulation, params (string name, double value)[] fixes)
        {
            // Every variable is first marked specified in the current mode, then all values are
            // set in a single call.
            var internalSimulation = (ISimulationInternal)simulation;
            var flowsheet = internalSimulation.MainIFlowsheet;
            foreach (var (name, _) in fixes)
            {
                flowsheet.FindVariable(name).UpdateIsSpecifiedInMode(internalSimulation.CurrentSimulationMode, true, null, internalSimulation);
            }

            // Names and values are passed as parallel arrays in the order given.
            flowsheet.SetVariableValue(fixes.Select(f => f.name).ToArray(), fixes.Select(f => f.value).ToArray());
        }

        public void Dispose()
        {
            ((SimManager)Manager).CloseSimulationManager(SessionId);
            LibManager.Reset();
            MefBootstrap.DisposeContainer();
            SystemVariableTypes.Reset();
            Directory.Delete(root, true);
        }
    }
}
