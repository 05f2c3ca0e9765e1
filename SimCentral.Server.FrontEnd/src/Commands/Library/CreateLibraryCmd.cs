namespace SimCentral.Server.FrontEnd.Commands.Library
{
    using System;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Ixvoto.RuleEngine.RulesFramework;
    using Ixvoto.Utilities;
    using LibraryManagement.Managers;
    using LibraryManagement.Repository;
    using Shared;
    using SimulationBuilding.Interfaces;

    /// <summary>
    /// Create Library Command extends from Command.
    /// </summary>
    public class CreateLibraryCmd : Command
    {
        private readonly string libName;

        /// <summary>
        /// Initializes a new instance of the <see cref="CreateLibraryCmd"/> class.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="sessionDetail">The session detail.</param>
        public CreateLibraryCmd(string name, SessionDetail sessionDetail)
            : base(sessionDetail)
        {
            this.libName = name;
        }

        /// <summary>
        /// Executes the task.
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void ExecuteTask(out IResponse response)
        {
            // The repository is marked as being modified before the library is created.
            LibrarySupport.RepositoryLibraryBeingModified(this, SessionDetail.SimSession, null);
            // A null or empty name falls back to the next free library name.
            string libName = string.IsNullOrEmpty(this.libName) ? LibraryFile.FindNextName() : this.libName;
            response = this.CreateLibrary(libName);
            // Every open simulation that does not reference all libraries gains the new one.
            this.FfTaskItems.AnalyzeAndSolveResultTask.Add(AnalyzeAndSolveResult.CompletedTask.With(ImportLibraryFacade.AddLibraryToOpenSimulations(libName)));
        }

        /// <summary>
        /// Creates the library.
        /// </summary>
        /// <param name="name">The name.</param>
        public IResponse CreateLibrary(string name)
        {
            UnitOfWorkMsg uow;
            var libFile = LibManager.CreateLibrary(this.SessionDetail.SessionId, name);
            if (libFile != null)
            {
                uow = libFile.Library.UnitOfWorkMsgForCreate;
                // Clients are notified of the new library before the response returns.
                Communication.NotifyClients(null, uow);
            }
            else
            {
                // A null library file is turned into an exception naming the library and the
                // session.
                throw new Exception(StringUtilities.FormatWith("Create Library failed for {0}, {1}", name, this.SessionDetail.SessionId));
            }

            return uow;
        }
    }
}
