namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;

    /// <summary>
    /// Interface defining history data configurations.
    /// </summary>
    public interface IHistoryConfiguration
    {
        /// <summary>
        /// Gets or sets the end time (s) for this change to take effect.
        /// </summary>
        double ToDuration { get; set; }

        /// <summary>
        /// Gets or sets the start time (s) for this change to take effect.
        /// </summary>
        double FromDuration { get; set; }

        /// <summary>
        /// Gets or sets the frequency for zero order sampling.
        /// </summary>
        double Frequency { get; set; }

        /// <summary>
        /// Gets or sets the desired number of points taking effect.
        /// </summary>
        int NumberOfPoints { get; set; }

        /// <summary>
        /// Duration corresponding to this configurations.
        /// </summary>
        double Duration { get; }

        /// <summary>
        /// Factor to multiply number of stores points for improved buffering.
        /// </summary>
        int Multiple { get; set; }

        /// <summary>
        /// Object id of this configuration.
        /// </summary>
        long ObjectId { get; }

        /// <summary>
        /// Name of this configuration. IHistoryConfigurations looks configurations up by it.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Sets Multiple and updates the integer property map passed in.
        /// </summary>
        void UpdateMultiple(int multiple, Dictionary<string, int> ints);

        /// <summary>
        /// Sets the desired number of points.
        /// </summary>
        void UpdatePoints(int numberofPoints);

        /// <summary>
        /// Gets or sets revision of history out of complete solve.
        /// </summary>
        int Revision { get; set; }
    }
}
