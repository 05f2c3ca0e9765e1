namespace SimCentral.Client.DataServices.Interfaces
{
    using System.Threading.Tasks;
    using static DataModel.Trend;
    using Helpers;

    /// <summary>
    /// The ISimulationDynamic interface.
    /// </summary>
    public interface ISimulationDynamic
    {
        /// <summary>
        /// Gets the dt parameter.
        /// </summary>
        IParameter DtParameter { get; }

        /// <summary>
        /// Gets the Time variable of simulation object.
        /// </summary>
        IVariable TimeVariable { get; }

        /// <summary>
        /// Gets or sets the CurrentDynamicsMode.
        /// </summary>
        DynamicsMode CurrentDynamicsMode { get; set; }

        /// <summary>
        /// Gets a value indicating whether is fast time.
        /// </summary>
        bool IsFastTime { get; }

        /// <summary>
        /// Gets the time series data of currently available trends.
        /// </summary>
        string ResetTimeSeries { get; }

        /// <summary>
        /// Reset dynamic time series values to the changes made.
        /// </summary>
        void ResetTimeVariable();

        /// <summary>
        /// Asynchronously change the fast time setting for dynamics.
        /// </summary>
        /// <param name="value">The value to set fast time to..</param>
        /// <returns><![CDATA[A task containing an boolean flag taking on the value true or false depending on if the update was successful.]]></returns>
        Task<bool> UpdateFastTime(bool value);

        /// <summary>
        /// Runs the simulation for one step.
        /// </summary>
        /// <returns><![CDATA[An awaitable task with an output boolean which is true if the simulation was able to run for one step.]]></returns>
        Task<bool> RunSingleStep();

        /// <summary>
        /// Simulate the model out a certain time span.
        /// </summary>
        /// <param name="span">The amount of time to step.</param>
        /// <returns><![CDATA[An awaitable task with an output boolean which is true if the simulation was able to run for the specified amount of time steps.]]></returns>
        Task<bool> RunFor(double span);

        /// <summary>
        /// Gets the history configurations.
        /// </summary>
        IHistoryConfigurations HistoryConfigurations { get; }
    }
}
