/*
 * Base for managers whose handlers act on a named library. ExecuteRequest checks the request,
 * resolves the library from parameter [0] and the simulation manager from the service container.
 * It then runs ProcessRequest through TaskUtils.ExecuteTask with the request's timeout.
 * ProcessRequest looks the method name up in the subclass's RequestProcessors table, stops the
 * library integrating when the attribute asks, awaits the handler and returns only its response.
 */
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Saving;
using JetBrains.Annotations;
using NextGenServices.Contract.ISimSessionService.Messages;
using System;
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json;
using SimCentral.Server.ApplicationServices.UoWProcessor;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.LibraryManagement.Managers;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Factory;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.SimulationBuilding.Managers;

namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("ReSharper", "Unity.IncorrectMethodSignature")]
    public abstract class LibraryBasedDirectAccessManager : IDirectAccessManager
    {
        /// <summary>
        /// Names are matched exactly; a table built by DiscoverLibrary uses the default,
        /// case-sensitive comparer.
        /// </summary>
        protected abstract System.Collections.Generic.IReadOnlyDictionary<string, (IDirectAccessMethodDefinition, Func<ISimSessionInternal, Request, ILibrary, ISimulationManager, CancellationToken, Task<DirectAccessMethodReturnValue>>)> RequestProcessors { get; }

        /// <param name="request">The incoming request</param>
        public async Task<Response> ExecuteRequest(Request request,
            SimSession simSession)
        {
            // A missing method name or a null parameter array yields a null response, not an
            // error.
            if (CollectionUtilities.IsNullOrEmpty(request.MethodName) || request.Parameters == null)
            {
                return null;
            }

            LogUtilities.LogDebug("Processing direct access request {0} with timeout {1}",
                request.MethodName, request.Timeout);

            // An empty parameter array is an error, since [0] must name the library.
            if (request.Parameters.Length < 1)
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Incorrect number of parameters. Expected minimum of {0} parameter " +
                    "Found {1}",
                    1, request.Parameters.Length));
            }

            //throws exception if name is invalid or library not found
            ApiValidator.ValidateForLibraryName(request.Parameters[0], out var library);

            var simulationManager = DependencyContainer.ServiceProvider.Instance.GetService<ISimulationManager>();

            // The token source cancels itself after Timeout milliseconds and is disposed when the
            // block ends.
            try
            {
                using CancellationTokenSource cancelationTokenSource = new CancellationTokenSource(TimeSpan.FromMilliseconds(request.Timeout));

                // ExecuteTask blocks this thread until the handler finishes or the timeout passes,
                // so the await sees an already completed task; a timeout comes out as a
                // TimeoutException thrown directly.
                var response = await TaskUtils.ExecuteTask(() => ProcessRequest(simSession, request, library, simulationManager, cancelationTokenSource.Token), request.Timeout, cancelationTokenSource).ConfigureAwait(false);
                return response;
            }
            catch (TimeoutException e)
            {
                // Timeouts are logged at debug level and rethrown unchanged.
                LogUtilities.LogDebug("** TimeoutException: in {0}  {1}",
                    request.MethodName, e);
                throw;
            }
        }

        private async Task<Response> ProcessRequest(ISimSessionInternal simSessionInternal, Request request, ILibrary library, ISimulationManager simulationManager, CancellationToken cancellationToken)
        {
            var methodName = request.MethodName;
            Response response = null;
            if (RequestProcessors.TryGetValue(methodName, out var methodHandler))
            {
                // Integration is stopped before the handler runs, not after.
                if (methodHandler.Item1.StopIntegrating)
                {
                    library.StopIntegrating();
                }

                var returnValue =
                    await methodHandler.Item2.Invoke(simSessionInternal, request, library, simulationManager, cancellationToken).ConfigureAwait(false);

                // The rest of the handler's return value is dropped here.
                response = returnValue.response;
            }
            else
            {
                // An unknown method name throws instead of returning a null response.
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture,
                    "Method = {0} is not valid method",
                    methodName));
            }
            return response;
        }

        protected LibraryBasedDirectAccessManager()
        {
        }
    }
}
