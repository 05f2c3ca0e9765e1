namespace NewCode
{
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;

    /// <summary>
    /// Interface for registering for messages for connect to group.
    /// </summary>
    public interface IConnectionEventHandler
    {
        /// <summary>
        /// Stuff to do when connected in group.
        /// </summary>
        /// <param name="simulation">Simulation running</param>
        /// <param name="model">Model object</param>
        /// <param name="variable">Actual variable.</param>
        void ConnectedInGroup(ISimulation simulation, ModelKernel model, ref Variable variable);
    }
}
