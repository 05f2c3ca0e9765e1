/*
 * Wraps a client entity-data collection and a caller-supplied async action in a command. Executing
 * it starts the action inside a diagnostic measure block named by the debug name and the
 * collection type. The resulting task goes into the command's analyze-and-solve bag, where
 * WaitForFfTasks later waits on it.
 */
using System;
using System.Threading.Tasks;
using Ixvoto.Utilities.Logging;
using static Ixvoto.Utilities.Logging.LogUtilities;
using Ixvoto.Utilities.Logging.Measure;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.FrontEnd.Commands
{
    public class GenericEntityCommand<T> : Command where T : class
    {
        private readonly Func<T, Task<AnalyzeAndSolveResult>> genericAction;
        private readonly string debugName;
        private readonly T entityDataCollection;

        public GenericEntityCommand(string debugName,
            T entityDataCollection,
            SessionDetail sessionDetail,
            Func<T, Task<AnalyzeAndSolveResult>> genericAction) : base(sessionDetail)
        {
            this.genericAction = genericAction;
            this.debugName = debugName;
            this.entityDataCollection = entityDataCollection;
        }

        protected override void ExecuteTask(out IResponse response)
        {
            // The lock is a static field of a generic class, so it is shared by every
            // GenericEntityCommand with the same T. Only the part of the action that runs before
            // its first await is serialized.
            lock (commandLock)
            {
                // No direct response; the result reaches callers through the task added to the
                // bag.
                response = null;
                var task = DoTheWork();
                FfTaskItems.AnalyzeAndSolveResultTask.Add(task);
            }
        }

        private static readonly object commandLock = new object();

        private async Task<AnalyzeAndSolveResult> DoTheWork()
        {
            // The using encloses the await, so the measure block covers the whole asynchronous
            // action, not just its start.
            using (DiagCommunication.Measure.Block(debugName, typeof(T).Name))
            {
                return await genericAction(entityDataCollection);
            }
        }
    }
}
