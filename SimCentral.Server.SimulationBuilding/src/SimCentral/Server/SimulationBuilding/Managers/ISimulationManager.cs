/*
 * Declares the simulation manager's contract. It keeps the open simulations, each paired with the
 * ids of the sessions holding it. It creates, opens, finds, fetches, updates, saves, moves,
 * deletes and closes them by name, handle or session. Changes arrive as UnitOfWorkMsg values, and
 * many of the updating and saving calls return a Task<Saved> that callers may await or leave
 * running. It also exposes the services that implementations lean on, such as the repositories,
 * loader, tracked task factories and session link.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.RuleEngine.RulesFramework;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Saving;
using Ixvoto.Utilities.Tracked;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Utilities;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SimulationBuilder;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Managers
{
    /// <summary>
    /// The server's simulations: creating, opening, finding, saving and closing them for the sessions
    /// that hold them, and applying units of work to them (SimManager).
    /// </summary>
    public interface ISimulationManager : IServerManagers
    {
        /// <summary>The open simulations, each with the sessions that hold it.</summary>
        IList<Tuple<ISimulationInternal, IList<int>>> Simulations { get; set; }

        INamingRuleFactory NamingRuleFactory { get; }

        ISimulationPropertiesRepository SimulationPropertiesRepository { get; }

        IApplicationState ApplicationState { get; }

        SimulationLoader SimulationLoader { get; }

        ICommunication Communication { get; set; }

        ISimSessionInternal SimSession { get; set; }

        ITrackedTaskFactory TrackedTaskFactory { get; }

        ITrackedTaskFactory TrackedFFTaskFactory { get; }

        IExperimentalFeatures ExperimentalFeatures { get; }

        bool InTestHarness { get; set; }

        bool IsTesting { get; }

        /// <summary>
        /// An out parameter must be assigned before the method returns, so the simulation is usable
        /// while the returned save task may still be running. SimulationBuildingFactory discards
        /// that task. C# forbids out and ref parameters on async methods, so an implementation
        /// cannot simply be declared async.
        /// </summary>
        Task<Saved> CreateSimulation(int sessionId, string creator, out ISimulation simulation);

        /// <summary>
        /// Same contract as the overload above, plus a template id; SimulationBuildingFactory is
        /// the shown caller that passes it straight through.
        /// </summary>
        Task<Saved> CreateSimulation(int sessionId, string creator, string templateId, out ISimulation simulation);

        /// <summary>
        /// Returns the ISimulation itself rather than a Task; OpenSimulation is the variant
        /// documented to wait until the simulation is solved.
        /// </summary>
        ISimulation OpenSimulationAsync(int sessionId, string name);

        /// <summary>Opens the simulation for the session and waits until it is ready (solved).</summary>
        ISimulation OpenSimulation(int sessionId, string name);

        bool HasSimulation(string name);

        /// <summary>
        /// Two lookups by different keys: this one by simulation name, the next by a long handle.
        /// </summary>
        ISimulation FindSimulation(string simName);

        ISimulation FindSimulation(long handle);

        /// <summary>
        /// Narrows the name lookup to the simulation held by one session id, since Simulations
        /// pairs each simulation with a list of sessions.
        /// </summary>
        ISimulation FindSimulationInSession(string simName, int sessionId);

        SimulationMsg GetSimulation(string name);

        void AddSessionToSimulationSession(int session, ISimulation simulation);

        void RegisterSimSession(int sessionId, ISimSessionInternal simSession);

        void UnregisterSimSession(int sessionId);

        /// <summary>
        /// Neither FetchSimulation overload has a return value, so whatever it produces must come
        /// back through the list, the unit of work or state it changes; the handle form also takes
        /// a session id.
        /// </summary>
        void FetchSimulation(NameKey nameKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work);

        void FetchSimulation(HandleKey handleKey, List<ItemMsg> cleanItems, UnitOfWorkMsg work, int sessionId);

        HandleKey GetNewHandleKey(string space, long topKey, long key);

        Task<Saved> UpdateFromUnitOfWork(int sessionId, UnitOfWorkMsg work);

        Task<Saved> UpdateSimulation(int sessionId, UnitOfWorkMsg work, bool canTrackUndoRedo);

        Task<Saved> UpdateUomSimulation(int sessionId, UnitOfWorkMsg work);

        /// <summary>
        /// checkLibrary defaults to false, so callers that omit it skip whatever library check the
        /// implementation ties to that flag.
        /// </summary>
        Task<Saved> UpdateSimulationAfterLibraryChange(WorkInProgress work, UnitOfWorkMsg unitOfWork, ISimulationInternal simulation, bool checkLibrary = false);

        Task<Saved> UpdateAllSimulationAfterLibraryChange(int sessionId, WorkInProgress work, UnitOfWorkMsg unitOfWork, bool isLibraryRename, bool checkLibrary = false);

        void AnalyzeAndSolveAllSimulationsWhenThPServerUserLibChanged();

        Task<Saved> SaveSimulation(ISimulation simulation);

        Task<Saved> SaveAsync(ISimulation simulation, bool isPersistSnapshot);

        void SaveXmlDocument(System.Xml.Linq.XDocument xDocForSave, string name, ISimulationProperties properties);

        void DeleteSimulation(int sessionId, string name);

        bool IsSimulationOpenedInAnotherSession(int sessionId, string name);

        Task<Saved> MoveSimulation(int sessionId, string oldName, string newName);

        void ValidateForExistingSimName(string newName);

        /// <summary>
        /// Two close overloads: this one takes the simulation and reports a bool; the next takes a
        /// name and reports nothing.
        /// </summary>
        bool CloseSimulation(int sessionId, ISimulation simulation);

        void CloseSimulation(int sessionId, string name);

        bool IsBusy();

        bool ValidateMissingLibraries(string simName, ISimSessionInternal simSession, out string missingLibraryNames);

        bool ReplaceMissingLibrariesWithMappedLibraries(string simName, string missingLibraryNames, string mappedLibraryNames);

        /// <summary>
        /// connectorName is passed by ref, so the implementation can hand back a different name
        /// than the one given; dotNotSolve defaults to false.
        /// </summary>
        IPortConnector ConnectTwoModels(int sessionId, string simulationName, string fromPort, string toPort, ref string connectorName, string usingModelTypeName, string hiddenModelName, bool dotNotSolve = false);

        /// <summary>
        /// Returns a Task but takes two ref parameters, so, as with CreateSimulation, an
        /// implementation cannot be a plain async method.
        /// </summary>
        Task<AnalyzeAndSolveResult> ConnectTwoModelsAsync(int sessionId, string simulationName, string fromPort, string toPort, ref string connectorName, string usingModelTypeName, ref IPortConnector portConnector);

        /// <summary>The repository the simulations are kept in.</summary>
        ISimulationRepository SimulationRepository { get; }

        bool CloseSimulationManager(int sessionId);

        Task<Saved> CompileAndAnalyzeAllSims(int sessionId, WorkInProgress work, string libName);
    }
}
