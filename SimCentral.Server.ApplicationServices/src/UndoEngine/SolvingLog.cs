using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

namespace SimCentral.Server.ApplicationServices.UndoEngine
{
    /// <summary>
    /// Logs a simulation's solve events: the undo engine's restored solve reports them as a solve would.
    /// </summary>
    internal static class SolvingLog
    {
        public static void LogPreparingToSolveEvent(ISimulation simulation)
        {
            LogUtilities.LogInfo("Simulation {0}: preparing to solve", simulation.Name);
        }

        public static void LogSolveDoneEvent(ISimulation simulation, string result)
        {
            LogUtilities.LogInfo("Simulation {0}: solve done, {1}", simulation.Name, result);
        }
    }

    /// <summary>
    /// An IDisposable whose Dispose does nothing, for a tracking scope that has nothing to commit.
    /// </summary>
    internal sealed class DisposeNothing : System.IDisposable
    {
        public static readonly System.IDisposable DoNothingOnDispose = new DisposeNothing();

        public void Dispose()
        {
        }
    }
}
