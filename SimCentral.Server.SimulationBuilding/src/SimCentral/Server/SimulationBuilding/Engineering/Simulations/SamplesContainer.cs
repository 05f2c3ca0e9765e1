using SimCentral.Server.SimulationBuilding.Engineering.Historian;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations
{
    /// <summary>Provide an internal gateway connecting the point sample data to the overall Simulation sample data container.</summary>
    internal class SamplesContainer
    {
        /// <summary>
        /// The simulation-wide sample data collection the point samples connect to.
        /// </summary>
        public readonly ISampleDataCollection SampleDataCollection;
        /// <summary>
        /// Sample data for the points, held alongside the simulation collection.
        /// </summary>
        public readonly SimSampleDataCollection PointsSamples;

        /// <summary>
        /// Both collections are kept as given; null is not rejected.
        /// </summary>
        public SamplesContainer(
            SimSampleDataCollection pointsSamples,
            ISampleDataCollection sampleDataCollection)
        {
            PointsSamples = pointsSamples;
            SampleDataCollection = sampleDataCollection;
        }
    }
}
