/*
 * Command that saves a help file for a model in a library and then persists the library.
 * ExecuteTask looks the library up in the session, marks repository libraries as being modified
 * and saves through a HelpFile backed by a HelpRepository. It then chains Persist onto the result
 * task, queues it and answers with the saved version. Persist decides from the prefix of the
 * library name whether to save the owning simulation or the library file.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;

using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.LibraryManagement.Repository;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Interfaces;
#endregion

namespace SimCentral.Server.FrontEnd.Commands.Library
{
    public class SaveHelpCmd : Command
    {
        #region Fields & properties

        private readonly string libraryName;
        private readonly string modelName;
        private readonly IEnumerable<byte> content;
        private readonly int version;        
        private readonly UnitOfWorkMsg work;        

        public SaveHelpMsg ResultMsg { get; set; }
        #endregion

        #region Constructors
        public SaveHelpCmd(string libraryName, string modelName, int version, IEnumerable<byte> content, UnitOfWorkMsg work, SessionDetail sessionDetail)
            : base(sessionDetail)
        {
            // Validation failures dispose the partly built command before rethrowing, since the
            // base constructor has already run. Only libraryName and content are checked.
            try
            {
                if (string.IsNullOrEmpty(libraryName))
                    throw new ArgumentException("Name of the help file cannot be null or empty.");

                if (content == null)
                    throw new ArgumentException("Content cannot be null or empty.");
            }
            catch
            {
                Dispose();
                throw;
            }

            this.libraryName = libraryName;
            this.modelName = modelName;
            this.version = version;
            this.content = content;
            this.work = work;            
        }
        #endregion

        #region Overrides

        protected override void ExecuteTask(out IResponse response)
        {
            LibraryManagement.Engineering.Library library = SimSession.FindLibrary(libraryName);
            // Only libraries in the Lib namespace are flagged as modified in the repository. This
            // call runs before the null check on library below.
            if (work.Namespace == NamespaceKey.NamespacePrefix.Lib)
            {
                LibrarySupport.RepositoryLibraryBeingModified(this, SessionDetail.SimSession, library);
            }

            // If no library is found, nothing is saved or queued, and the response still reports
            // Success with version 0.
            Task<AnalyzeAndSolveResult> resultTask = AnalyzeAndSolveResult.CompletedTask;
            var version = 0;
            if (library != null)
            {
                IHelpFile helpFile = new HelpFile(new HelpRepository());
                // The response reports the int returned by Save, not the requested version field.
                version = helpFile.Save(SessionDetail.SessionId, libraryName, modelName, this.version, content, work, library);
                
                resultTask = resultTask.With(Persist(library));
                FfTaskItems.AnalyzeAndSolveResultTask.Add(resultTask);
            }
 
            response = new SaveHelpMsg()
            {
                LibraryName = libraryName,
                ModelName = modelName,
                Version = version,
                
                CommandStatus = SaveHelpMsg.CmdStatus.Success
            };                   
        }
        #endregion Overrides


        /// <summary>
        ///     Persists the specified library.
        /// </summary>
        /// <param name="library">The library.</param>
        /// <returns>Whether or not the library was saved.</returns>
        [MustUseReturnValue]
        public Task<Saved> Persist(LibraryManagement.Engineering.Library library)
        {
            // SaveHasError is returned when a Sim-prefixed library's owner is not an ISimulation,
            // or when no library file is found.
            Task<Saved> result = System.Threading.Tasks.Task.FromResult(Saved.SaveHasError);
            // Splitting on both ':' and '.' turns a name "A:B.C" into the parts A, B and C. A is
            // tested against the Sim prefix; otherwise B names the library file to fetch.
            string[] libNames = libraryName.Split(new[]{':','.'});
            if (libNames[0] == Shared.NamespaceKey.NamespacePrefix.Sim.ToString())
            {
                if (library.Owner is SimulationBuilding.Engineering.Simulations.ISimulation simulation)
                {
                    result = simulation.Save();
                }
            }
            else
            {
                ILibraryFile libFile = LibManager.FetchLibraryFile(libNames[1]);
                if (libFile != null)
                {
                    // The return value of libFile.Persist is not used. Success is reported as an
                    // already completed task once the call returns.
                    libFile.Persist(library);
                    result = System.Threading.Tasks.Task.FromResult(Saved.SaveSuccessful);
                }
            }

            return result;
        }
    }
}
