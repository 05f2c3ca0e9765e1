/*
 * Exposes an analyzer's results and an AnalyzerErrorCode telling whether analysis failed.
 */
using Ixvoto.Math;

namespace SimCentral.Server.Solver.Interfaces
{
    public interface IAnalyzer
    {
        IAnalyzerResults AnalyzerResults { get; }

        AnalyzerErrorCode GetErrorStatus();
    }
}
