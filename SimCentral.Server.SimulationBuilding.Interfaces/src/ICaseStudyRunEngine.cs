/*
 * Runs the bound case study until it is done or the token stops it.
 */
using System.Threading;
using System.Threading.Tasks;

namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public interface ICaseStudyRunEngine
    {
        ICaseStudy CaseStudy { get; }

        Task<bool> RunCaseStudy(CancellationToken stopCancellationToken);
    }
}
