namespace SimCentral.Client.DataServices.Interfaces
{
    using DataModel;

    /// <summary>
    /// The ISimulationScenario interface.
    /// </summary>
    public interface ISimulationScenario : ISimObject
    {
        /// <summary>
        /// Marks the currentscenario as complete and request to create a new scenario on the server.
        /// </summary>
        void CreateScenario();

        /// <summary>
        /// Gets or sets a value indicating whether is scenario running.
        /// </summary>
        bool IsScenarioRunning { get; set; }

        /// <summary>
        /// Gets the scenario collection.
        /// </summary>
        /// <value>
        /// The scenario collection.
        /// </value>
        SimObjectCollection<IScenario> Scenarios { get; }
    }
}
