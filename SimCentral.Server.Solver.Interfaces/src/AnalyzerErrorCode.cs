/*
 * Analyzer outcome codes, where Success aliases NoError (0) and AnalyzerFailed aliases Failed (1).
 */
namespace SimCentral.Server.Solver.Interfaces
{
    public enum AnalyzerErrorCode
    {
        NoError = 0,
        Success = NoError,
        Failed = 1,
        AnalyzerFailed = Failed
    }
}
