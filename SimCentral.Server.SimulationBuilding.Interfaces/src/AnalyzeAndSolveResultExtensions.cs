/*
 * Merges analyze-and-solve results held in tasks, so several steps can be awaited as one. Each
 * With overload skips an input that is null or already finished, and otherwise joins both inputs
 * through Task.WhenAll and Unwrap. Unwrap folds an array of results into one result: Succeeded
 * only if every status is, with a save task built from all the inner save tasks.
 */
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;

// ReSharper disable once CheckNamespace
namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    public static class AnalyzeAndSolveResultExtensions
    {
        #region AnalyzeAndSolveResult based extension using TaskXxx<AnalyzeAndSolve> tasks

        public static Task<AnalyzeAndSolveResult> With([CanBeNull] this Task<AnalyzeAndSolveResult> @this, [CanBeNull] Task<AnalyzeAndSolveResult> other)
        {
            // && binds tighter than ||, so the done checks run only for a non-null task;
            // RanToCompletion goes first because IsDoneResult reads Result, which would block on
            // an unfinished task. If both inputs are done, @this is returned.
            if (other == null || RanToCompletion(other) && IsDoneResult(other))
            {
                return @this;
            }
            if (@this == null || RanToCompletion(@this) && IsDoneResult(@this))
            {
                return other;
            }
            // Example: if @this is still running and other finished with Failed, both are kept, so
            // the merged status is Failed.
            return Task.WhenAll(@this, other).Unwrap();
        }

        public static Task<AnalyzeAndSolveResult> With([CanBeNull] this Task<AnalyzeAndSolveResult> @this, [CanBeNull] Task<Saved> other)
        {
            // A finished save task is dropped whatever Saved value it holds, unlike the check used
            // for result tasks.
            if (other == null || other.Status == TaskStatus.RanToCompletion)
            {
                return @this;
            }
            // The save task is wrapped as a Succeeded result so it merges like any other, leaving
            // the merged status to depend only on @this.
            Task<AnalyzeAndSolveResult> otherTask = Task.FromResult(new AnalyzeAndSolveResult
            {
                AnalyzeAndSolveStatus = AnalyzeAndSolveStatus.Succeeded,
                SavedTask = other
            });
            if (@this == null)
            {
                return otherTask;
            }
            if (RanToCompletion(@this) && IsDoneResult(@this))
            {
                return otherTask;
            }
            return Task.WhenAll(@this, otherTask).Unwrap();
        }

        /// <summary>
        /// True only when the outer task and the save task inside its result have both completed
        /// without fault or cancellation; the result's SavedTask must not be null, since its Status
        /// is read unchecked.
        /// </summary>
        private static bool RanToCompletion(this Task<AnalyzeAndSolveResult> @this)
        {
            // ReSharper disable once InvertIf
            if (@this.Status == TaskStatus.RanToCompletion)
            {
                return @this.Result.SavedTask.Status == TaskStatus.RanToCompletion;
            }
            return false;
        }

        private static bool IsDoneResult(this Task<AnalyzeAndSolveResult> @this)
        {
            return @this.Result.AnalyzeAndSolveStatus == AnalyzeAndSolveStatus.Succeeded &&
                   @this.Result.SavedTask.Result.NormalCompletion();
        }

        #endregion

        #region Unwrapping of tasks inside tasks

        public static Task<AnalyzeAndSolveResult> Unwrap(this Task<AnalyzeAndSolveResult[]> mainList)
        {
            return Task.Run(() =>
            {
                // Blocks a pool thread until every result is in; if any task in the array faulted,
                // Wait throws and the returned task faults as well.
                mainList.Wait();
                AnalyzeAndSolveResult result = AnalyzeAndSolveResult.Default;
                result.SavedTask = Task.Run(() =>
                    Task.WhenAll(mainList.Result.Select(d => d.SavedTask).ToArray()).FromResult());
                // All over an empty array is true, so an empty array gives Succeeded.
                result.AnalyzeAndSolveStatus = mainList.Result.All(d=> d.AnalyzeAndSolveStatus == AnalyzeAndSolveStatus.Succeeded)
                    ? AnalyzeAndSolveStatus.Succeeded
                    : AnalyzeAndSolveStatus.Failed;
                return result;
            });
        }

        #endregion
    }
}
