/*
 * Counts run-engine steps with a thread-safe tick, raised on construction, on each relayed solve
 * status and on each Next call, and keeps whether the last step counts as solved.
 */
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    public class RunEngineMediator : IScenarioRunEngineMediator
    {
        private long tick;

        public bool? LastSolveStatus { get; set; }

        public long Tick { get { return System.Threading.Interlocked.Read(ref tick); } }

        public RunEngineMediator()
        {
            // A new instance starts at tick 1.
            System.Threading.Interlocked.Increment(ref tick);
        }

        public virtual void RelaySolveStatus(bool isSolveRequired, bool solveStatus = true)
        {
            // A step with no solve needed counts as solved; otherwise the reported status is kept,
            // so (true, false) stores false.
            this.LastSolveStatus = !isSolveRequired || solveStatus;
            System.Threading.Interlocked.Increment(ref tick);
        }

        public virtual void Next()
        {
            System.Threading.Interlocked.Increment(ref tick);
        }
    }
}
