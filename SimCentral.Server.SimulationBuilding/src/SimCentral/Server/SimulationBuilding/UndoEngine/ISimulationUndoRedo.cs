using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.UndoEngine
{
    /// <summary>
    /// A simulation's undo and redo tracking, as the simulation's objects record changes through it
    /// (the application services' SimulationUndoRedo, handed to the simulation).
    /// </summary>
    public interface ISimulationUndoRedo
    {
        /// <summary>Records the unit of work's change to the object.</summary>
        void Track(UnitOfWorkMsg unitOfWorkMsg, ISimObject simObject);

        /// <summary>Records a command (e.g. "RUN", "FOR") with its arguments.</summary>
        void Track(string commandName, string arg1, string arg2 = null, string arg3 = null, string arg4 = null);

        void TrackSimTime();

        void TrackConnector(IPortConnector connector, string key);

        void TrackSimulationUpdate(int sessionId, UnitOfWorkMsg work, ItemMsg dirtyItem);

        void TrackLibraryUpdateForUndoRedoStack(UnitOfWorkMsg unitOfWork);

        void SetCustomData(string customData);

        void CommitTrackChanges();

        void ClearAllUndoRedoStack();

        Task<AnalyzeAndSolveResult> UpdateSimulationOnUndoRedo(UnitOfWorkMsg work, int sessionId);

        IHintedSnapshot HintedSnapshot { get; }

        IScenarioRunEngineMediator RunEngineMediator { get; }

        IActionStack UndoStack { get; }

        IActionStack RedoStack { get; }

        /// <summary>The simulation's scenarios in the given run state.</summary>
        System.Collections.Generic.IEnumerable<Scenario> Get(ScenarioRunState scenarioRunState);
    }
}
