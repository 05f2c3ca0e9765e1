namespace SimCentral.Server.FrontEnd.Commands.Library
{
    using System;
    using System.IO;
    using System.Threading.Tasks;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using Ixvoto.RuleEngine.RulesFramework;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using Ixvoto.Utilities.Saving;
    using LibraryManagement.Managers;
    using LibraryManagement.Repository;
    using Shared;
    using SimulationBuilding.Interfaces;
    using SimulationBuilding.Managers;

    /// <summary>
    /// Import Library Command extends from Command.
    /// </summary>
    public class ImportLibraryCmd : Command
    {
        private readonly string importLibraryName;
        /// <summary>
        /// The command owns this buffer and releases it in Dispose.
        /// </summary>
        private readonly Stream importLibraryStream = new MemoryStream();

        /// <summary>
        /// Initializes a new instance of the <see cref="ImportLibraryCmd"/> class.
        /// </summary>
        /// <param name="libraryName">The library name.</param>
        /// <param name="sessionDetail">The session detail.</param>
        /// <exception cref="System.ArgumentException">
        /// Name of import Library file name must not be null or empty
        /// </exception>
        public ImportLibraryCmd(string libraryName, SessionDetail sessionDetail)
            : base(sessionDetail)
        {
            try
            {
                if (string.IsNullOrEmpty(libraryName))
                {
                    throw new ArgumentException("Name of import Library file name must not be null or empty");
                }
            }
            catch
            {
                this.Dispose();
                throw;
            }

            this.importLibraryName = libraryName;
        }

        /// <summary>
        /// Gets or sets the result MSG.
        /// </summary>
        /// <value>
        /// The result MSG.
        /// </value>
        public ImportLibraryMsg ResultMsg { get; set; }

        /// <summary>
        /// Reads the stream.
        /// </summary>
        /// <param name="stream">The stream.</param>
        /// <exception cref="System.ArgumentNullException">stream, Import Simulation stream must not be null </exception>
        public void ReadImportStream(Stream stream)
        {
            if (stream == null)
            {
                throw new ArgumentNullException("stream", "Import Simulation stream must not be null ");
            }

            // The source is rewound first, so its whole content is copied whatever its position
            // was. The stream must therefore support seeking.
            stream.Position = 0;
            stream.CopyTo(this.importLibraryStream);
        }

        /// <summary>
        /// Executes the task
        /// </summary>
        /// <param name="response">The response.</param>
        protected override void ExecuteTask(out IResponse response)
        {
            Task<AnalyzeAndSolveResult> resultTask = AnalyzeAndSolveResult.CompletedTask;
            // The import must run first because it sets ResultMsg, whose Name is used on the next
            // line.
            resultTask = resultTask.With(this.ImportLibrary());
            var libraryMsg = this.ResultMsg;
            resultTask = resultTask.With(ImportLibraryFacade.AddLibraryToOpenSimulations(libraryMsg.Name));

            this.FfTaskItems.AnalyzeAndSolveResultTask.Add(resultTask);
            response = libraryMsg;
        }

        [JetBrains.Annotations.MustUseReturnValue]
        private Task<Saved> ImportLibrary()
        {
            var libName = this.importLibraryName;

            // Since we create a MemoryStream, validate the file name with SimulationManager which uses InMemoryRepository Now.
            if (DependencyContainer.ServiceProvider.GetService<INamingRuleFactory>(DependencyContainer.ServiceProvider.Instance).GetSimulationNameRule().Validate(this.importLibraryName).IsInvalid ||
                DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).HasSimulation(this.importLibraryName) ||
                LibManager.ContainsName(this.importLibraryName))
            {
                // An invalid name, or one already used by a simulation or a library, is replaced
                // with the next generated library name.
                libName = LibraryFile.FindNextName();
            }

            return this.ImportLibrary(libName);
        }

        /// <summary>
        /// Imports the library by name
        /// </summary>
        /// <param name="expectedName">The expected name.</param>
        [JetBrains.Annotations.MustUseReturnValue]
        private Task<Saved> ImportLibrary(string expectedName)
        {
            Task<Saved> result;
            var libFile = LibManager.ImportLibrary(this.SessionDetail.SessionId, expectedName, this.importLibraryStream);
            if (libFile != null)
            {
                // A null library file throws instead of importing.
                result = this.ImportLibraryAndSendUpdate(libFile, expectedName);
            }
            else
            {
                throw new Exception(StringUtilities.FormatWith("Import library command failed for {0}, session id {1}", this.importLibraryName, this.SessionDetail.SessionId));
            }

            // A null task counts as already saved.
            return result ?? System.Threading.Tasks.Task.FromResult(Saved.Already);
        }

        [JetBrains.Annotations.MustUseReturnValue]
        private Task<Saved> ImportLibraryAndSendUpdate(ILibraryFile file, string expectedName)
        {
            Task<Saved> result;
            try
            {
                result = this.CompileAnalyzeAllSimsAndSendUpdate(file.Library.Name);
            }
            catch (Exception e)
            {
                LogUtilities.LogError("Error occurred in CompileAnalyzeAllSimsAndSendUpdate while importing library. Deleting the library from repository. {0}", e.GetType().Name);
                // The imported library is removed when recompiling the open simulations fails, so
                // no partial import remains; the original error is logged by type name only.
                LibManager.DeleteLibrary(this.SessionDetail.SessionId, expectedName);

                throw new Exception(StringUtilities.FormatWith("Import library command failed for {0}, session id {1}", this.importLibraryName, this.SessionDetail.SessionId));
            }

            this.CommandState = new InternalCommandState(StatusMsg.State.Success, this.CommandState.CommandStatus, this.CommandState.History);
            // Clients hear of the new library only after the recompile has succeeded.
            Communication.NotifyClients(null, file.Library.UnitOfWorkMsgForCreate); // Workorder925:  Inform user about new library imported
            this.ResultMsg = new ImportLibraryMsg { Name = file.Library.Name, ImportStatus = ImportLibraryMsg.ImpStatus.FileImported };

            return result ?? System.Threading.Tasks.Task.FromResult(Saved.Already);
        }

        /// <summary>
        /// Compiles and analyzes all simulation for the library which are opened in a session
        /// </summary>
        /// <param name="libName">libName</param>
        [JetBrains.Annotations.MustUseReturnValue]
        private Task<Saved> CompileAnalyzeAllSimsAndSendUpdate(string libName)
        {
            WorkInProgress wInProgress = new WorkInProgress();
            var task = DependencyContainer.ServiceProvider.GetService<ISimulationManager>(DependencyContainer.ServiceProvider.Instance).CompileAndAnalyzeAllSims(this.SessionDetail.SessionId, wInProgress, libName);
            // The progress object is sent right after the compile starts, while the returned task
            // may still be running.
            Communication.SendUpdate(wInProgress);

            return task;
        }

        /// <summary>
        /// Dispose of import library.
        /// </summary>
        /// <param name="disposing">if set to <c>true</c> [disposing].</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this.importLibraryStream.Dispose();
            }

            base.Dispose(disposing);
        }
    }
}
