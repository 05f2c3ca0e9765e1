namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    /// <summary>
    /// Orders analyze-and-solve handlers and marks which ones may abort.
    /// </summary>
    public interface IAnalyzeAndSolveEventHandlerMetadata
    {
        /// <summary>
        /// The order in which the prepare for solving event is triggered.
        /// </summary>
        int Order { get; }
        
        /// <summary>
        /// Whether or not this handler can cause analyze and solve to abort when PrepareForSolving is triggered.
        /// </summary>
        bool CanAbort { get; }
    }
}
