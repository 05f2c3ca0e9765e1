/*
 * Pairs an analyze-and-solve status with a task that yields the save outcome, so a caller can read
 * the status while saving still runs. The default value has a null task and status Failed, because
 * Failed is the enum's zero member.
 */
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public struct AnalyzeAndSolveResult
    {
        public Task<Saved> SavedTask;
        public AnalyzeAndSolveStatus AnalyzeAndSolveStatus;

        public AnalyzeAndSolveResult(Task<Saved> savedTask = null, AnalyzeAndSolveStatus analyzeAndSolveStatus =  AnalyzeAndSolveStatus.Failed)
        {
            SavedTask = savedTask;
            AnalyzeAndSolveStatus = analyzeAndSolveStatus;
        }

        public static AnalyzeAndSolveResult Default => default(AnalyzeAndSolveResult);

        public static AnalyzeAndSolveResult Completed 
        {
            get
            {
                var result = Default;
                result.SavedTask = Task.FromResult(Saved.Ok);
                result.AnalyzeAndSolveStatus = AnalyzeAndSolveStatus.Succeeded;
                return result;
            }
        }

        public AnalyzeAndSolveResult Value
        {
            get
            {
                var copy = this;
                // Only a null task is replaced, with a finished Saved.Ok task; a running or
                // faulted task is kept, and this value itself stays unchanged.
                copy.SavedTask = SavedTask ?? Task.FromResult(Saved.Ok);
                return copy;
            }
        }

        public static Task<AnalyzeAndSolveResult> CompletedTask => Task.FromResult(Completed);
    }
}
