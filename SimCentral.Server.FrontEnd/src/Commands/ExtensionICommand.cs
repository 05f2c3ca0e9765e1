/*
 * Blocks until a command's queued work is done: it drains the analyze-and-solve bag, waiting on
 * each result and then on the saved task that result carries, and afterwards waits on the generic
 * tasks.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities.Tasks;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands
{
    public static class ExtensionICommand
    {
        public static void WaitForFfTasks(this ICommand cmd)
        {
            var analyzeAndSolveResultTasks = cmd.FfTaskItems.AnalyzeAndSolveResultTask;
            while (!analyzeAndSolveResultTasks.IsEmpty)
            {
                if (analyzeAndSolveResultTasks.TryTake(out var analyzeAndSolveResult))
                {
                    // The outer WaitMax waits for the result task; its value's SavedTask is then
                    // waited on with the same arguments.
                    TaskHelper.WaitMax(TaskHelper.WaitMax(analyzeAndSolveResult, -2, 600000).Result.Value.SavedTask, -2, 600000);
                }
            }
            TaskHelper.WaitMax((IEnumerable<Task>)cmd.FfTaskItems.GenericTasks, -2, 600000);
        }
    }
}
