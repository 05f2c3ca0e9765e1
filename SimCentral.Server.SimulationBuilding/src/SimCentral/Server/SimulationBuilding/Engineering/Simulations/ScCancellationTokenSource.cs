/*
 * Wraps a CancellationTokenSource for one simulation and adds debug logging. Cancel logs and then
 * cancels the inner source, and Register attaches callbacks to the inner token.
 * IsCancellationRequested is true when the inner source was cancelled or when the simulation is
 * closing, so polling code also stops for a closing simulation.
 */
using System;
using System.Threading;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>
    /// The ScCancellationTokenSource wraps a CancellationTokenSource and logs when cancellation is requested or the simulation is closing.
    /// </summary>
    public class ScCancellationTokenSource : ICancellationTokenSource
    {
        private readonly ISimulation simulation;
        private readonly CancellationTokenSource cancellationTokenSource;

        public ScCancellationTokenSource(ISimulation simulation)
        {
            this.simulation = simulation;

            cancellationTokenSource = new CancellationTokenSource();
        }

        /// <summary>
        /// The inner source cancels itself after ms milliseconds; for example, 5000 triggers
        /// cancellation about five seconds after construction.
        /// </summary>
        public ScCancellationTokenSource(ISimulation simulation, int ms)
        {
            this.simulation = simulation;

            cancellationTokenSource = new CancellationTokenSource(ms);
        }

        public void Cancel()
        {
            LogUtilities.LogDebug($"ICancellationTokenSource.Cancel  " +
                                  $"Cancelation requested");
            
            cancellationTokenSource.Cancel();
        }

        public CancellationTokenRegistration Register(Action callback)
        {
            // Callbacks fire only on real cancellation, either Cancel or a timeout, and not when
            // the simulation starts closing.
            return cancellationTokenSource.Token.Register(callback);
        }

        public bool IsCancellationRequested {
            get
            {
                // A closing simulation counts as a cancellation request as well.
                if (cancellationTokenSource.IsCancellationRequested || ((ISimulationInternal)simulation).IsClosing)
                {
                    // The ", sim closing" suffix appears only when closing is what makes the
                    // result true.
                    LogUtilities.LogDebug($"ICancellationTokenSource.IsCancellationRequested - true" +
                                          $"{(((ISimulationInternal)simulation).IsClosing ? ",  sim closing" : string.Empty)}");
                }

                // The cast requires the simulation to also implement ISimulationInternal;
                // otherwise it throws InvalidCastException.
                return cancellationTokenSource.IsCancellationRequested || ((ISimulationInternal)simulation).IsClosing;
            }
        }
    }
}
