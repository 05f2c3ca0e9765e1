/*
 * Declares the timer callbacks of a simulation runner: stop, a dynamics run taking a cancellation
 * token, a single step, and a run over a span with a pause check. Each returns Task<Saved> marked
 * MustUseReturnValue.
 */
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    public interface ISimulationRunner
    {
        [MustUseReturnValue]
        Task<Saved> OnTimerStop();

        [MustUseReturnValue]
        Task<Saved> OnTimerEventRunDynamics(System.Threading.CancellationToken waitCancellationToken);

        [MustUseReturnValue]
        Task<Saved> OnTimerEventSingleStep();

        [MustUseReturnValue]
        Task<Saved> RunDynamicsFor(double span, System.Func<bool> isPaused);
    }
}
