/*
 * Generates the sample cases of one case study; the token lets a caller stop generation.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ICaseSampleGenerator
    {
        ICaseStudy CaseStudy { get; }

        Task<bool> GenerateCases(CancellationToken stopCancellationToken);
    }
}
