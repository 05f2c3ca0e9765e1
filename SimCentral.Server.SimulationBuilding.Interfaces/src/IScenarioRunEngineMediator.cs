/*
 * Contract for a read-only tick count, a settable nullable last solve status, a two-flag status
 * relay and an advance call.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface IScenarioRunEngineMediator
    {
        bool? LastSolveStatus { get; set; }
        long Tick { get; }
        void RelaySolveStatus(bool isSolveRequired, bool solveStatus);
        void Next();
    }
}
