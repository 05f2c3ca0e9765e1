namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Threading.Tasks;
    using Helpers;

    /// <summary>
    /// The ISimulationSolver interface.
    /// </summary>
    public interface ISimulationSolver
    {
        /// <summary>
        /// Interrupts the solver.
        /// </summary>
        void InterruptSolver();

        /// <summary>
        /// Gets or sets a value indicating whether the model is in ExtendedManual mode.
        /// </summary>
        bool IsExtendedManualMode { get; set; }

        /// <summary>
        /// Gets or sets the solve sufficiency mode.
        /// </summary>
        CommonConstants.SolveSufficiencyEnabled SolveSufficiencyMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether ExtendedManual mode gave inconclusive result.
        /// </summary>
        bool ExtendedManualModeInconclusive { get; }

        /// <summary>
        /// Sets a new solve sufficiency mode and requests a model execution.
        /// </summary>
        /// <param name="selectedMode">The selected mode.</param>
        /// <returns>An awaitable task.</returns>
        Task RequestUpdateSolveSufficient(CommonConstants.SolveSufficiencyEnabled selectedMode);

        /// <summary>
        /// Asynchronously triggers a solve on manual mode.
        /// </summary>
        /// <returns>True or false.</returns>
        Task<bool> TriggerManualSolve();

        /// <summary>
        /// Requests the update extended manual mode.
        /// </summary>
        /// <param name="isExtendedManualMode">if set to <c>true</c> [is extended manual mode].</param>
        /// <returns>A awaitable task.</returns>
        Task RequestUpdateExtendedManualMode(bool isExtendedManualMode);
    }
}
