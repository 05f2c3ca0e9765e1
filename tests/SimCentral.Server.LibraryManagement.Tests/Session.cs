/*
 * Sets up the shared environment for the library tests. Each instance points the repository at its
 * own temporary folder and starts the MEF container over the server assemblies and this test
 * assembly. It gives every static SessionService a RecordingCommunication that keeps the updates
 * sent. Dispose undoes this by resetting the static state and deleting the folder. Because the
 * SessionService fields and the container are static, two instances alive at once would overwrite
 * each other's setup.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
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

namespace SimCentral.Server.LibraryManagement.Tests
{
    /// <summary>The host's application state (079's ApplicationState is not in this build).</summary>
    [Export(typeof(IApplicationState))]
    public class RecordingApplicationState : IApplicationState
    {
        public List<string> Reasons { get; } = new List<string>();

        /// <summary>
        /// True once any reason has been recorded. ClientDisconnectionReason then gives the latest
        /// reason, and null while the list is empty.
        /// </summary>
        public bool ClientDisconnectionRequested => Reasons.Count > 0;

        public string ClientDisconnectionReason => Reasons.LastOrDefault();

        public void RequestDisconnection(string reason) => Reasons.Add(reason);
    }

    /// <summary>The session's channel to its clients (069's SimSession.Communication), recording what is sent.</summary>
    public class RecordingCommunication : ICommunication
    {
        /// <summary>
        /// Full and delta updates land in the same list, so tests see both kinds without telling
        /// them apart.
        /// </summary>
        public List<WorkInProgress> Updates { get; } = new List<WorkInProgress>();

        public void SendUpdate(WorkInProgress work) => Updates.Add(work);

        public void SendDeltaUpdate(WorkInProgress work) => Updates.Add(work);

        public void NotifyClients(object sender, UnitOfWorkMsg work)
        {
        }

        public void NotifyClient(int sessionId, object sender, UnitOfWorkMsg work)
        {
        }
    }

    /// <summary>
    /// The server's parts as a session joins them: MEF over the library, repository and shared
    /// assemblies, a repository tree of its own (RepositoryPath), and the session's channel handed to
    /// the library helpers (069 SimSession.InitializeCommunicationForLibs).
    /// </summary>
    public abstract class Session : IDisposable
    {
        protected const int SessionId = 1;

        /// <summary>
        /// A fresh GUID-named folder for each instance, so tests never share repository files.
        /// </summary>
        private readonly string root = Path.Combine(Path.GetTempPath(), "sclib-" + Guid.NewGuid().ToString("N"));

        protected Session()
        {
            // Set first, before the container is built and the repository environment is fetched,
            // so both run with this instance's root in place.
            Environment.SetEnvironmentVariable("SIMCENTRAL_TEST_REPOSITORY", root);
            MefBootstrap.TryInitialize(new[] { typeof(LibManager).Assembly, typeof(LibraryRepository).Assembly, typeof(IApplicationState).Assembly, GetType().Assembly });
            var communication = new RecordingCommunication();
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
            // Clears whatever an earlier Session left in LibManager before the library folder is
            // resolved.
            LibManager.Reset();
            Libs = ServiceProvider.Instance.GetService<IRepositoryEnvironment>().LibraryDirectory;
            Directory.CreateDirectory(Libs);
        }

        /// <summary>The repository's library folder.</summary>
        protected string Libs { get; }

        /// <summary>
        /// Manifest paths use backslashes. They are turned into the platform's separator and
        /// resolved against the test's base directory.
        /// </summary>
        protected static string Shipped(string manifestPath) =>
            Path.Combine(AppDomain.CurrentDomain.BaseDirectory, manifestPath.Replace('\\', Path.DirectorySeparatorChar));

        public void Dispose()
        {
            // Tears down in order: libraries reset, container disposed, variable types reset, then
            // the whole root folder deleted recursively.
            LibManager.Reset();
            MefBootstrap.DisposeContainer();
            SystemVariableTypes.Reset();
            Directory.Delete(root, true);
        }
    }
}
