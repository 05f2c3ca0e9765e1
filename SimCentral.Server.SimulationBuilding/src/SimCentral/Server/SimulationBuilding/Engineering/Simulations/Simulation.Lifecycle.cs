namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Ixvoto.Utilities.Saving;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering;
    using SimCentral.Server.LibraryManagement.Managers;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
    using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SimCentral.Server.SimulationBuilding.Repository;

    /// <summary>
    /// The simulation's life with its manager and repository: its main flowsheet, saving (now or
    /// queued), renaming, closing and deleting, its libraries by name, and the objects its visitors
    /// and units of work reach.
    /// </summary>
    public partial class Simulation
    {
        private readonly object saveQueueSync = new object();
        private Task<Saved> queuedSave;
        private bool queuedSaveStarted;

        /// <summary>The simulation's own library ("Models"), which holds its simulation-specific model types.</summary>
        protected const string SimulationLibraryName = "Models";

        /// <summary>The main flowsheet ("Main"), made by the kernel simulation once the simulation's library exists.</summary>
        protected IInternalFlowsheet mainFlowsheet;

        public IInternalFlowsheet MainFlowsheet => this.mainFlowsheet;

        public IFlowsheet MainIFlowsheet => this.mainFlowsheet as IFlowsheet;

        /// <summary>The simulation time (the main flowsheet's variable t).</summary>
        public IVariableInstance Time => this.MainIFlowsheet?.FindVariable("t");

        /// <summary>The simulation time step (the main flowsheet's parameter dt).</summary>
        public IParameterInstance Dt => this.MainIFlowsheet?.FindParameter("dt");

        public double TimeStep => this.Dt == null ? 0 : Convert.ToDouble(this.Dt.InstanceValue, System.Globalization.CultureInfo.InvariantCulture);

        public IEnumerable<IModelBase> FlowsheetModelsRecursive => this.mainFlowsheet?.AllSubmodels ?? Enumerable.Empty<IModelBase>();

        public List<ModelBase> FlowsheetModels
        {
            get
            {
                var models = new List<ModelBase>();
                foreach (ModelBase model in this.mainFlowsheet?.ImmediateSubmodels ?? Enumerable.Empty<ModelBase>())
                {
                    this.GetModelRecursive(models, model);
                }

                return models;
            }
        }

        public List<IParameterInstance> FlowsheetParameters => this.mainFlowsheet?.ParametersRecursive.ToList() ?? new List<IParameterInstance>();

        public List<IVariableInstance> FlowsheetVariables => this.mainFlowsheet?.VariablesRecursive.ToList() ?? new List<IVariableInstance>();

        /// <summary>The flowsheet's externals whose parameters can be set from outside (their equation set names them).</summary>
        public List<ExternalEquations.External> FlowsheetExternalsWithSettableParameters =>
            this.FlowsheetModelsRecursive.SelectMany(m => m.Externals).OfType<ExternalEquations.External>().Where(e => e.ExternalEquationSetContainer?.ExternalParameterNames != null).ToList();

        /// <summary>Adds the model and its submodels, depth first, to the list.</summary>
        public void GetModelRecursive(List<ModelBase> modelList, ModelBase model)
        {
            modelList.Add(model);
            foreach (ModelBase submodel in model.ImmediateSubmodels)
            {
                this.GetModelRecursive(modelList, submodel);
            }
        }

        public ModelBase RenameFlowsheet(string newName)
        {
            this.mainFlowsheet.Name = newName;
            return this.mainFlowsheet as ModelBase;
        }

        public void VisitSimulation(ISimObjectVisitor visitor)
        {
            visitor.VisitSimulation(this);
        }

        /// <summary>A simulation visitor visits the simulation as such, as a flowsheet visitor visits a flowsheet.</summary>
        public override void Accept(ISimObjectBaseVisitor visitor)
        {
            base.Accept(visitor);
            if (visitor is ISimObjectVisitor simObjectVisitor)
            {
                this.VisitSimulation(simObjectVisitor);
            }
        }

        #region Libraries by name

        /// <summary>Uses the named library of the library manager in the simulation (null when there is none).</summary>
        public Library AddLibrary(string libName)
        {
            Library library = LibManager.FetchLibrary(libName);
            return library == null ? null : this.AddLibrary(library);
        }

        /// <summary>
        /// Uses the libraries the simulation was associated with (its template's, or all when it
        /// references every library) and saves it.
        /// </summary>
        public Task<Saved> AssociateLibraryNames()
        {
            foreach (string libName in this.AssociatedLibraryNames.ToList())
            {
                this.AddLibrary(libName);
            }

            return this.Save(false);
        }

        #endregion

        #region Saving

        /// <summary>The simulation as its .simx document.</summary>
        public XDocument GetXDocForSave(bool needsReadLock = false)
        {
            XNamespace ns = NxgFileConstants.NamespaceV2;
            return new XDocument(SimulationImportExportMethods.AssembleSimulationXmlMsgWithReadLock(this, ns, needsReadLock));
        }

        /// <summary>Saves the simulation through its manager (its default snapshot taken first when asked).</summary>
        public Task<Saved> Save(bool isPersistSnapshot = true)
        {
            return this.SimManager.SaveAsync(this, isPersistSnapshot);
        }

        /// <summary>
        /// Writes the simulation to the repository on a background task; a save asked for while one is
        /// queued and not yet begun joins it, one asked for while a save is writing follows it.
        /// </summary>
        public Task<Saved> QueueSave()
        {
            lock (this.saveQueueSync)
            {
                if (this.queuedSave != null && !this.queuedSave.IsCompleted && !this.queuedSaveStarted)
                {
                    return this.queuedSave;
                }

                this.TasksMonitor.Increment();
                this.queuedSaveStarted = false;
                this.queuedSave = (this.queuedSave ?? Task.FromResult(Saved.No)).ContinueWith(_ =>
                {
                    try
                    {
                        lock (this.saveQueueSync)
                        {
                            this.queuedSaveStarted = true;
                        }

                        XDocument doc = this.GetXDocForSave(true);
                        this.SimManager.SaveXmlDocument(doc, this.Name, SimulationRepositoryUtility.GetMetadata(this));
                        return Saved.Yes;
                    }
                    finally
                    {
                        this.TasksMonitor.Decrement();
                    }
                }, TaskScheduler.Default);
                return this.queuedSave;
            }
        }

        /// <summary>Waits for a queued save to end (before the simulation closes).</summary>
        public void CloseAsyncSaveTask()
        {
            Task<Saved> save;
            lock (this.saveQueueSync)
            {
                save = this.queuedSave;
            }

            save?.Wait();
        }

        #endregion

        #region Closing, deleting, renaming

        /// <summary>
        /// Closes the simulation for the session; when no other session holds it, it is closed and its
        /// resources freed. Returns whether it was closed.
        /// </summary>
        public bool Close(int sessionId)
        {
            if (this.isClosed)
            {
                return true;
            }

            if (!this.SimManager.CloseSimulation(sessionId, this))
            {
                return false;
            }

            this.IsClosing = true;
            this.CloseAsyncSaveTask();
            this.isClosed = true;
            this.Dispose();
            return true;
        }

        /// <summary>Deletes the simulation (closing it first) from the repository.</summary>
        public void Delete(int sessionId)
        {
            this.SimManager.DeleteSimulation(sessionId, this.Name);
        }

        /// <summary>Refuses to delete a simulation another session has open.</summary>
        public void FailOnDelete()
        {
            throw new InvalidOperationException(string.Format(System.Globalization.CultureInfo.InvariantCulture, "The simulation '{0}' is open in another session and cannot be deleted.", this.Name));
        }

        public bool IsSimulationOpenedInAnotherSession(int sessionId)
        {
            return this.SimManager.IsSimulationOpenedInAnotherSession(sessionId, this.Name);
        }

        public Task<Saved> Rename(int sessionId, string newName)
        {
            return this.SimManager.MoveSimulation(sessionId, this.Name, newName);
        }

        /// <summary>After the simulation was renamed: its simulation library takes the new name in its key.</summary>
        public void UpdateOnSimRename(string oldName)
        {
            this.NewName = null;
            this.ClearPrimaryKeyCache();
            foreach (Library library in this.libraries.Values)
            {
                library.ClearPrimaryKeyCache();
            }
        }

        public void ClearUndoRedoStacks()
        {
            this.UndoRedoService?.PreDeleteUndoRedoStack();
        }

        #endregion

        #region Scenarios and history

        public ISimObject GetScenario(string scenarioName)
        {
            return this.scenarios.FirstOrDefault(s => string.Equals(s.Name, scenarioName, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Parses every scenario's commands again (after names in the simulation changed).</summary>
        public void ParseScenarios(bool canStopRecordingIfRunning = true)
        {
            foreach (Scenario scenario in this.scenarios)
            {
                scenario.Parse(canStopRecordingIfRunning);
            }
        }

        public Task<Saved> RemoveHistory(long objectId)
        {
            this.SimulationDynamic.RemoveHistory(objectId);
            return this.Save(false);
        }

        #endregion
    }
}
