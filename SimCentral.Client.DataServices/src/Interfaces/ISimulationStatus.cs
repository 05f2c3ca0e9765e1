namespace SimCentral.Client.DataServices.Interfaces
{
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Errors;

    /// <summary>
    /// The ISimulationStatus interface.
    /// </summary>
    public interface ISimulationStatus
    {
        /// <summary>
        /// Gets a value indicating whether is simulation square.
        /// </summary>
        bool IsSimulationSquare { get; }

        /// <summary>
        /// Gets a value indicating whether is simulation solved.
        /// </summary>
        bool IsSimulationSolved { get; }

        /// <summary>
        /// Gets a value indicating whether dynamic steps fails due to a fault.
        /// </summary>
        bool DynamicsNextStepFails { get; }
        
        /// <summary>
        /// Gets or sets a value indicating whether dynamic step size reduction in progress
        /// </summary>
        bool DynamicStepSizeReductionInProgress { get; set; }

        /// <summary>
        /// Gets or sets DynamicStepSizeReductionInProgressMsg
        /// </summary>
        string DynamicStepSizeReductionInProgressMsg { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the simulation going stale due to AssignedValue changes or not.
        /// </summary>
        bool IsSimulationStale { get; set; }

        /// <summary>
        /// Gets or sets the Error.
        /// </summary>
        string Error { get; set; }

        /// <summary>
        /// Gets an informative message for the current solution status to be set as a tool tip.
        /// </summary>
        string SolutionStatusTooltipForNotSolved { get; }

        /// <summary>
        /// Gets an informative message for the current solution status to be set as a tool tip.
        /// </summary>
        string SolutionStatusTooltipBadSpecifications { get; }

        /// <summary>
        /// Gets an informative message for the current solution status to be set as a tool tip.
        /// </summary>
        string SolutionStatusTooltipForInputDataRequired { get; }

        /// <summary>
        /// Gets an informative message for DynamicsNextStepFails.
        /// </summary>
        string DynamicsNextStepFailsErrorMsg { get; }

        /// <summary>
        /// Gets a value indicating whether there are Fluid propery errors present from IsfError result.
        /// </summary>
        bool HasFluidErrors { get; }

        /// <summary>
        /// Gets a value indicating whether there are Fluid propery warnings present from IsfWarn result.
        /// </summary>
        bool HasFluidWarnings { get; }

        /// <summary>
        /// Gets or sets the NotSolvedTooltip.
        /// </summary>
        string NotSolvedTooltip { get; set; }

        /// <summary>
        /// Gets an informative message for Simulation Model Type DeletedTooltip.
        /// </summary>
        string ModelTypeDeletedToolTip { get; }

        /// <summary>
        /// Sets the PrecedenceError irrespective of current value.
        /// When we send UOW and server returns with precedence change error, we
        /// need to make sure that we update the UI accordingly.
        /// </summary>
        void SetPrecedenceError();

        /// <summary>
        /// Gets the PrecedenceError.
        /// </summary>
        ModelErrorType PrecedenceError { get; }

        /// <summary>
        /// Gets the InputError.
        /// </summary>
        ModelErrorType InputError { get; }

        /// <summary>
        /// Gets the SecondPrecedenceErrorInfo, which will show the second precedence error along with name of the error object in tool tip.
        /// </summary>
        IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo { get; }

        /// <summary>
        /// Gets or sets the custom message for tooltip text. If set to full, the banner will show a warning icon and the resulting summary.
        /// </summary>
        string CustomMessageTooltip { get; set; }

        /// <summary>
        /// Sets the SimulationErrorsSummary.
        /// </summary>
        /// <param name="resultsSummary">The resulting summary to set</param>
        void SetSimulationErrorsSummary(string resultsSummary);
    }
}
