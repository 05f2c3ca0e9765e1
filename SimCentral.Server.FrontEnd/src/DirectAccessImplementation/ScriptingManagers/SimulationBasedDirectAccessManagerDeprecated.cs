/*
 * Same request entry point as SimulationBasedDirectAccessManager, for managers whose handlers are
 * synchronous functions of the request and the simulation. ExecuteRequest does the same shape
 * checks, simulation lookup, timeout handling and cleanup. ProcessRequest looks up the handler by
 * method name and calls it directly, with no stop-integrating or undo/redo handling and no
 * cancellation token. The handler's response is wrapped in a completed task.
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

    public abstract class SimulationBasedDirectAccessManagerDeprecated : IDirectAccessManager
    {
        /// <summary>
        /// Handlers take only the request and the simulation and return the response directly.
        /// </summary>
        protected abstract IReadOnlyDictionary<string, Func<Request, ISimulation, Response>> RequestProcessors { get; }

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

            ApiValidator.ValidateForSimulationName(request.Parameters[0], out var sim);

            try
            {
                using (var cancelationTokenSource = new CancellationTokenSource(TimeSpan.FromMilliseconds(request.Timeout)))
                {
                    // The handler runs synchronously inside this delegate; the token source goes
                    // only to ExecuteTask, not to the handler.
                    var response = await TaskUtils.ExecuteTask(() => this.ProcessRequest(request, simSession, sim), request.Timeout, cancelationTokenSource).ConfigureAwait(false);
                    return response;
                }
            }
            catch (TimeoutException e)
            {
                LogUtilities.LogDebug("** TimeoutException: in {0}  {1}", request.MethodName, e);
                // Cleanup matches the asynchronous base: simulation activities are cancelled and
                // the async save task closed, then the exception is rethrown.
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

        private Task<Response> ProcessRequest(Request request, SimSession simSession, ISimulation sim)
        {
            string methodName = request.MethodName;
            Response returnResponse = null;

            if (RequestProcessors.TryGetValue(methodName, out var processor))
            {
                // Called synchronously, so an exception from the handler is thrown straight out of
                // ProcessRequest instead of being stored in the returned task.
                returnResponse = processor.Invoke(request, sim);
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Method = {0} is not valid method", methodName));
            }

            return Task.FromResult(returnResponse);
        }
    }
}
