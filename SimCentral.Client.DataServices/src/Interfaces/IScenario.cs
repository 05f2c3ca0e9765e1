namespace SimCentral.Client.DataServices.Interfaces
{
    using DataModel;
    using DataModel.IDataAndIBrowseAttributes;
    using System.Threading.Tasks;

    /// <summary>
    /// The IScenario interface.
    /// </summary>
    public interface IScenario : ISimObjectEntity, IDataPointsEntity
    {
        /// <summary>
        /// Gets the scenario command collection.
        /// </summary>
        /// <value>
        /// The scenario command collection.
        /// </value>
        SimObjectCollection<IScenarioCommand> ScenarioCommands { get; }

        /// <summary>
        /// Gets RunState.
        /// </summary>
        ScenarioRunState RunState { get; }

        /// <summary>
        /// Gets ErrorMessage.
        /// </summary>
        string ErrorMessage { get; }

        /// <summary>
        /// Gets a value indicating whether the scenario's error type is stale or not.
        /// </summary>
        bool IsStaleError { get; }
        
        /// <summary>
        /// Gets a value indicating whether the scenario's error type is Parser Error or not.
        /// </summary>
        bool IsParserError { get; }
        
        /// <summary>
        /// Gets a value indicating whether the scenario's error type is Input Error or not.
        /// </summary>
        bool IsInputError { get; }

        /// <summary>
        /// Gets a value indicating whether the scenario's error type is Solver Error or not.
        /// </summary>
        bool IsSolverError { get; }

        /// <summary>
        /// Create a new scenario command
        /// </summary>
        /// <param name="sequenceId">The sequence identifier.</param>
        Task<bool> CreateScenarioCommand(int sequenceId);
    }
}
