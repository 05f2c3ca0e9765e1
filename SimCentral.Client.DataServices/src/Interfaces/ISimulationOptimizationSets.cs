namespace SimCentral.Client.DataServices.Interfaces
{
    using System.ComponentModel;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;

    /// <summary>
    /// The ISimulationOptimizationSets interface.
    /// </summary>
    public interface ISimulationOptimizationSets : ISetContext<ISimulationOptimizationSets, ISimulation>, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets the Optimization sets.
        /// </summary>
        SimObjectCollection<IOptimizationSet> OptimizationSets { get; }

        /// <summary>
        /// Creates an optimization set.
        /// </summary>
        /// <returns>The asynchronous task with boolean flag true if the optimization set was successfully created on the server.</returns>
        Task<bool> CreateOptimizationSet();

        /// <summary>
        /// Gets a value indicating whether any optimization set is running.
        /// </summary>
        bool IsOptimizationSetRunning { get; }
    }
}
