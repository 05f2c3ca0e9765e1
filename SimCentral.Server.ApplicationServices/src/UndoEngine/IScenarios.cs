/*
 * Declares scenario operations by scenario id: add, copy, get, update and delete scenarios, and
 * add, update and delete their commands. It also records a step from parsed simulation data and
 * its message type, and asynchronously handles a run-state change, returning an analyze-and-solve
 * result.
 */
using System.Threading.Tasks;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.SimulationBuilding.Engineering.Scenarios;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// The scenarios of a simulation as its undo/redo service (SimulationUndoRedo) keeps and records them.
    /// </summary>
    public interface IScenarios
    {
        void Add();

        void Delete(long scenarioId);

        void CopyItem(long scenarioId);

        void RecordStep(BaseSimulationData simulationData, UpdateUoWProcessor.MessageType messageType);

        Task<AnalyzeAndSolveResult> ProcessScenarioRunStateChange(int sessionId, ScenarioRunState scenarioRunState, IScenario scenario);

        /// <summary>
        /// Takes only a scenario id; the overload that also takes a command id addresses one
        /// command within that scenario.
        /// </summary>
        void Update(long scenarioId, SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data.PropertyCollection propertyCollection);

        void AddCommand(long scenarioId, int sequenceId);

        void Update(long scenarioId, long commandId, SimCentral.Server.IConfig.NuGet.ASB.Entities.V1.Data.PropertyCollection propertyCollection);

        Scenario Get(long scenarioId);

        /// <summary>
        /// Overload of Delete(long) that also takes a command id under the scenario.
        /// </summary>
        void Delete(long scenarioId, long commandId);
    }
}
