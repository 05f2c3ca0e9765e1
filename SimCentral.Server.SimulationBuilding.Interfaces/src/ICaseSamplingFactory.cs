/*
 * Creates a case sample generator bound to the given case study.
 */
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ICaseSamplingFactory
    {
        ICaseSampleGenerator CreateInstance(ICaseStudy caseStudy);
    }
}
