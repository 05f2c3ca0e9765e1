/*
 * Provides the shared request entry point for simulation-based direct access managers.
 * ExecuteRequest checks the request shape, resolves the first parameter to the target simulation,
 * and runs ProcessRequest under a timeout and cancellation token. ProcessRequest finds the handler
 * by method name in the subclass's RequestProcessors table, applies its stop-integrating and
 * undo/redo settings, then awaits it. On a timeout the simulation's activities are cancelled and
 * its async save task closed before the exception is rethrown.
 */
namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.Logging;
    using JetBrains.Annotations;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.FrontEnd.DirectAccessImplementation;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using static DirectAccessMethodAttribute;

    public abstract class SimulationBasedDirectAccessManager : IDirectAccessManager
    {
        protected abstract IReadOnlyDictionary<string, (IDirectAccessMethodDefinition methodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>> executeDirectAccessMethod)> RequestProcessors { get; }

        /// <summary>
        /// A missing method name or a null parameter array returns null rather than throwing, while
        /// an empty array throws ArgumentException.
        /// </summary>
        public async Task<Response> ExecuteRequest(Request request, SimSession simSession)
        {
            if (request.MethodName.IsNullOrEmpty() || request.Parameters == null)
            {
                return null;
            }

            LogUtilities.LogDebug("Processing direct access request {0} with timeout {1}", request.MethodName, request.Timeout);

            // parameter count check
            if (request.Parameters.Length < 1)
            {
                throw new ArgumentException(
                    string.Format(
                        CultureInfo.InvariantCulture,
                        "Incorrect number of parameters. Expected minimum of {0} parameter Found {1}",
                        1,
                        request.Parameters.Length));
            }

            // Parameters[0] is always the simulation name, so handlers read their own arguments
            // from index 1 on.
            ApiValidator.ValidateForSimulationName(request.Parameters[0], out var sim);

            try
            {
                // Timeout is read as milliseconds. The same source goes to TaskUtils.ExecuteTask
                // and its token to the handler, so the handler can see the cancellation.
                using (var cancelationTokenSource = new CancellationTokenSource(TimeSpan.FromMilliseconds(request.Timeout)))
                {
                    var response = await TaskUtils.ExecuteTask(() => this.ProcessRequest(simSession, request, sim, cancelationTokenSource.Token), request.Timeout, cancelationTokenSource).ConfigureAwait(false);
                    return response;
                }
            }
            catch (TimeoutException e)
            {
                LogUtilities.LogDebug("** TimeoutException: in {0}  {1}", request.MethodName, e);
                // Runs before the rethrow so the simulation's running activities are cancelled and
                // its save task closed; subclasses may override this cleanup.
                this.OnTimeoutException(request, sim, e);
                throw;
            }
        }

        protected virtual void OnTimeoutException(Request request, ISimulation simulation, TimeoutException e)
        {
            var simAct = simulation.SimulationActivities();
            simAct.Cancel();
            ((ISimulationInternal)simulation).CloseAsyncSaveTask();
        }

        private async Task<Response> ProcessRequest(ISimSessionInternal simSession, Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            string methodName = request.MethodName;
            Response returnResponse = null;

            // An unknown method name throws ArgumentException rather than returning an error
            // response.
            if (RequestProcessors.TryGetValue(methodName, out var processor))
            {
                // Integration is stopped before the handler runs when the method definition asks
                // for it.
                if (processor.methodDefinition.StopIntegrating)
                {
                    ((ISimObject)sim).StopIntegrating();
                }

                switch (processor.methodDefinition.UndoRedo)
                {
                    case UndoRedoWorkFlow.TrackAndCommit:
                    {
                        throw new NotImplementedException();
                    }
                    // ClearStack empties the simulation's undo and redo stacks before the handler
                    // runs; DoNothing leaves them as they are.
                    case UndoRedoWorkFlow.ClearStack:
                    {
                        ((ISimulationInternal)sim).ClearUndoRedoStacks();
                        break;
                    }
                    case UndoRedoWorkFlow.DoNothing:
                    {
                        break;
                    }
                }

                // Only the response part of the handler's result is returned to the caller.
                returnResponse = (await processor.executeDirectAccessMethod(simSession, request, sim, cancellationToken)).response;
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Method = {0} is not valid method", methodName));
            }

            return returnResponse;
        }
    }
}
