/*
 * Runs an update unit of work sent by a client. The constructor validates the message and records
 * a client id, disposing itself if any step throws. ExecuteTask holds a lock shared by every
 * instance while it builds an UpdateUoWProcessor from the composed providers and payload runners.
 * Under that lock it checks repository-library modification, decodes and processes the message,
 * and queues the resulting task. It then renames a stashed simulation if one is being renamed, and
 * notifies the client about missing models after a model or port is added. The client id is also
 * inserted into history text when a general exception is rewritten.
 */
using System;
using System.Linq;
using Ixvoto.Utilities;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.ApplicationServices;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.ApplicationServices.UserRole;
using SimCentral.Server.FrontEnd.Commands.Utilities;
using SimCentral.Server.LibraryManagement.Engineering;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.Commands.UnitOfWork
{
    /// <summary>
    /// Encapsulates an update service unit of work command
    /// </summary>
    public class UpdateUnitOfWorkCmd : Command
    {
        /// <summary>
        /// Static, so ExecuteTask runs one update at a time across all instances in the process.
        /// </summary>
        public static object CommandLock { get; } = new object();
        private readonly IVersionManager versionManager;
        private readonly IRoleManager roleManager;
        private string client;

        /// <summary>
        /// The simulation manager
        /// </summary>
        private readonly ISimulationManager simulationManager;

        private readonly ISimulationRepository simulationRepository;

        /// <summary>
        /// Initializes a new instance of the <see cref="UpdateUnitOfWorkCmd"/> class.
        /// </summary>
        /// <param name="simulationManager">The simulation manager.</param>
        /// <param name="work">The unit of work from the incoming message.</param>
        /// <param name="sessionDetail">Detail of session.</param>
        /// <param name="rep">Repository object to use.</param>
        /// <param name="versionManager">Reference to version manager to support temporarily stashed sims.</param>
        /// <param name="roleManager"></param>
        public UpdateUnitOfWorkCmd(ISimulationManager simulationManager, UnitOfWorkMsg work, SessionDetail sessionDetail, ISimulationRepository rep,
            IVersionManager versionManager, IRoleManager roleManager)
            : base(sessionDetail)
        {
            // A constructor that throws hands no instance back, so Dispose runs here; throw;
            // rethrows the original exception with its stack trace.
            try
            {
                UnitOfWorkValidation.Validate(work);
                this.simulationManager = simulationManager;
                simulationRepository = rep;
                Work = work;
                this.versionManager = versionManager;
                this.roleManager = roleManager;
                // Must come after Work is assigned, because SetClientId reads it.
                SetClientId();
            }
            catch (Exception)
            {
                Dispose();
                throw;
            }
        }

        /// <summary>
        /// Only the first dirty item and the first new item are inspected. When both carry
        /// ClientID, the new item's value wins because it is assigned second.
        /// </summary>
        private void SetClientId()
        {
            if (Work.DirtyItems?.Length > 0 && Work.DirtyItems[0].Strings != null && Work.DirtyItems[0].Strings.TryGetValue("ClientID", out var clientIdRaw))
            {
                client = clientIdRaw;
            }
            if (HasClientIdInNewItems())
            {
                // The indexer cannot throw here, because HasClientIdInNewItems has already
                // confirmed the key exists.
                client = Work.NewItems[0].Strings["ClientID"];
            }
        }

        private bool HasClientIdInNewItems()
        {
            return Work.NewItems?.Length > 0 && Work.NewItems[0].Strings != null && Work.NewItems[0].Strings.ContainsKey("ClientID");
        }


        /// <summary>
        /// Gets the message containing the model data
        /// </summary>
        public UnitOfWorkMsg Work { get; }

        /// <summary>
        /// Execute the command
        /// </summary>
        /// <param name="response">the message to the user</param>
        protected override void ExecuteTask(out IResponse response)
        {
            lock (CommandLock)
            {
                AssertUtilities.IsNotNull(Work); //This is guarded against by validate above

                UpdateUoWProcessor updateUoWProcessor = CreateUpdateUoWProcessor(Work, simulationManager,
                    simulationRepository, roleManager, SessionDetail.SessionId, true);

                // Runs before the message is decoded and processed, so library-edit handling
                // happens ahead of the update itself.
                CheckRepositoryLibraryBeingModified(updateUoWProcessor);

                UpdateUoWProcessor.MessageType messageType =
                    updateUoWProcessor.DecodeMessage(out IBaseSimulationData parseData);

                var task = updateUoWProcessor.ProcessUnitOfWork(parseData, messageType, false, true);

                // The task is not awaited; it is only added to
                // FfTaskItems.AnalyzeAndSolveResultTask before the command continues.
                FfTaskItems.AnalyzeAndSolveResultTask.Add(task);

                StashSimulationOnRename();

                if (messageType == UpdateUoWProcessor.MessageType.AddModelOrPortToSimulation)
                {
                    var addModelToSimulationData = parseData as AddModelToSimulationData;
                    // If parseData is not an AddModelToSimulationData, the as-cast yields null and
                    // null names are passed on.
                    NotifyClientForMissingModel(addModelToSimulationData?.SimulationName, addModelToSimulationData?.TemplateName);
                }
            }

            // Results reach the client through other channels, so no response is returned.
            response = null;
        }

        /// <summary>
        /// Virtual, so a derived command can supply its own processor. If no CompositionContainer
        /// is registered, parts is null and both collections are passed as null.
        /// </summary>
        protected virtual UpdateUoWProcessor CreateUpdateUoWProcessor(UnitOfWorkMsg unitOfWork,
            ISimulationManager localSimulationManager,
            ISimulationRepository localSimulationRepository, IRoleManager localRoleManager, int localSessionId,
            bool localUndoRedo)
        {
            // The extensions' item providers and payload runners (exported by the server's parts and add-ins).
            var parts = Ixvoto.Utilities.DependencyContainer.ServiceProvider.GetService<System.ComponentModel.Composition.Hosting.CompositionContainer>();
            return new UpdateUoWProcessor(unitOfWork, localSimulationManager,
                    localSimulationRepository, localRoleManager, localSessionId, localUndoRedo,
                    parts?.GetExportedValues<ApplicationServices.UoWProcessor.Extensibility.IUOWProvider>(),
                    parts?.GetExports<ApplicationServices.UoWProcessor.Extensibility.IUOWPayloadRunner, ApplicationServices.UoWProcessor.Extensibility.IUOWPayloadRunnerMetadata>());
        }

        /// <summary>
        /// Exits early for library removals, for updates that are not repository-library updates,
        /// and when CanEditLibrary is present and false. Only then is ModificationCheck consulted.
        /// </summary>
        private void CheckRepositoryLibraryBeingModified(UpdateUoWProcessor updateUoWProcessor)
        {
            if (IsLibraryDeleteCommand()) return;
            if (!updateUoWProcessor.IsRepositoryLibraryUpdate()) return; // Not a repository library modification
            string strCanEditLibrary = HasCanEditLibraryTag();
            // bool.Parse is case-insensitive, so "False" returns here and "true" continues; a
            // value other than true or false throws FormatException.
            if (!string.IsNullOrEmpty(strCanEditLibrary) && !bool.Parse(strCanEditLibrary)) return; //Has the can edit library tag and it's false
            ModificationCheck check = new ModificationCheck(Work);
            if (check.IsBeingModified())
            {
                string commandName = LibraryCommandGetName();

                // Without a name, a null library is passed to RepositoryLibraryBeingModified.
                SimCentral.Server.LibraryManagement.Engineering.Library library = string.IsNullOrEmpty(commandName)
                    ? null
                    : LibManager.FetchLibrary(new PrimaryKey(Work.Namespace, commandName).FirstName);

                LibrarySupport.RepositoryLibraryBeingModified(this, SessionDetail.SimSession, library);
            }
        }

        /// <summary>
        /// Takes the first model whose ModelType matches templateName, ignoring case. If no model
        /// matches, null is passed as the missing-type list.
        /// </summary>
        private void NotifyClientForMissingModel(string simulationName, string templateName)
        {
            ISimulation simulation = simulationManager.FindSimulation(simulationName);
            var newModel =
                simulation.MainFlowsheet.GetAllModels()
                    .FirstOrDefault(t => string.Equals(t.ModelType, templateName, StringComparison.OrdinalIgnoreCase));
            simulation.NotifyClientForMissingModelTypes(newModel?.MissingModelTypes, SessionDetail.SessionId);
        }

        private string LibraryCommandGetName()
        {
            // Work.NameKey is preferred; the first dirty item's name is used only when NameKey is
            // empty and the message is a library modify command.
            string nameInRemove = Work.NameKey;
            if (string.IsNullOrEmpty(nameInRemove) && IsLibraryModifyCommand())
            {
                nameInRemove = Work.DirtyItems[0].Name;
            }
            return nameInRemove;
        }

        private string HasCanEditLibraryTag()
        {
            if (Work.DirtyItems == null) return string.Empty;
            string strCanEditLibrary = string.Empty;
            // All stops at the first item whose Strings holds the key, so strCanEditLibrary keeps
            // that item's value. For items [no strings, {CanEditLibrary: "false"}] the method
            // returns "false".
            if (Work.DirtyItems.All(a => a.Strings == null || !a.Strings.TryGetValue("CanEditLibrary", out strCanEditLibrary)))
            {
                return string.Empty;
            }
            return strCanEditLibrary;
        }

        private bool IsLibraryDeleteCommand()
        {
            return IsLibraryCommand(Work.RemovedItems);
        }

        private bool IsLibraryModifyCommand()
        {
            return IsLibraryCommand(Work.DirtyItems);
        }

        /// <summary>
        /// All four conditions must hold, and only the first item's ItemType is checked.
        /// </summary>
        private bool IsLibraryCommand(ItemMsg[] items)
        {
            return Work.Namespace == NamespaceKey.NamespacePrefix.Lib
                              && Work.ItemType == "Libraries"
                              && items != null && items.Length > 0
                              && items[0].ItemType == "Library";
        }
        /// <summary>
        /// Acts only on the first dirty item with a Rename string, only for Simulation messages,
        /// and only when the version manager has a stash under the old name.
        /// </summary>
        private void StashSimulationOnRename()
        /// <summary>
        /// Rename a simulation that has been temporarily stashed due to solving a previous version.
        /// </summary>
        {
            if (Work.DirtyItems != null)
            {
                var renamed = Work.DirtyItems.FirstOrDefault(d => d.Strings != null && d.Strings.ContainsKey("Rename"));
                if (Work.ItemType == "Simulation" && renamed != null)
                {
                    string oldName = renamed.Name;
                    if (versionManager.HasStash(oldName))
                    {
                        versionManager.RenameSimulation(oldName, renamed.Strings["Rename"]);
                    }
                }
            }
        }

        [MustUseReturnValue]
        protected override string RewriteHistoryOnGeneralException(string history)
        {
            if (!string.IsNullOrWhiteSpace(client))
            {
                // Inserts the client id and '+' after the first colon. For example, "Update:
                // failed" with client "abc" becomes "Update:abc+ failed". A colon at index 0 or no
                // colon leaves the history unchanged.
                int spaceIdx = history.IndexOf(':');
                if (spaceIdx > 0)
                {
                    history = history.Insert(spaceIdx + 1, client + '+');
                }
            }
            return history;
        }
    }
}
