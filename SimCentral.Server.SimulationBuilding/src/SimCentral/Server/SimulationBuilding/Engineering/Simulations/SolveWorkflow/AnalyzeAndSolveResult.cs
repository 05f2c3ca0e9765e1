/*
 * An immutable record of one analyze-and-solve run. It holds the request type and separate flags
 * for analysis success and solve success.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Simulations.SolveWorkflow
{
    using System.ComponentModel;

    [ImmutableObject(true)]
    public class AnalyzeAndSolveResult
    {
        public AnalyzeAndSolveResult(bool isSolvedSuccessful,
            AnalyzeAndSolveRequest requestType,
            bool isAnalyzedSuccessful)
        {
            this.IsSolvedSuccessful = isSolvedSuccessful;
            this.RequestType = requestType;
            this.IsAnalyzedSuccessful = isAnalyzedSuccessful;
        }

        public AnalyzeAndSolveRequest RequestType { get; }

        public bool IsSolvedSuccessful { get; }

        public bool IsAnalyzedSuccessful { get; }
    }
}
