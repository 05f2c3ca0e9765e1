namespace SimCentral.Server.SimulationBuilding.Engineering.CaseStudy
{
    using System.ComponentModel.Composition;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The simple sample genertaor factory
    /// </summary>
    [Export(typeof(ICaseSamplingFactory))]
    public class FullFactorialSamplingFactory : ICaseSamplingFactory
    {
        /// <summary>
        /// Create a case generator instance for simple cases
        /// </summary>
        /// <param name="caseStudy">The case study instance</param>
        /// <returns>The simple Case Generator instance</returns>
        public ICaseSampleGenerator CreateInstance(ICaseStudy caseStudy)
        {
            // Each call returns a new generator bound to the given case study.
            return new FullFactorialSampleGenerator(caseStudy);
        }
    }
}
