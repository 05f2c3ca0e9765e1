namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixvoto.Utilities.Errors;
    using Newtonsoft.Json;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Errors;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The direct-access manager SimSession names "IModelManager". It serves the direct-access methods
    /// declared on it; a request for another method reports that its method is not found.
    /// </summary>
    public class ModelManager : SimulationBasedDirectAccessManager
    {
        public ModelManager()
        {
            RequestProcessors = DirectAccessMethodAttribute.Discover(this);
        }

        protected override IReadOnlyDictionary<string, (IDirectAccessMethodDefinition methodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>> executeDirectAccessMethod)> RequestProcessors { get; }

        /// <summary>
        /// The badges of the main flowsheet, or of its model or connector of that name, in the order 049
        /// reads them (InputError, NotSolved, Stale, InputWarning, Disconnected, CustomError, CustomWarning),
        /// from the errors the server gives the client's model; "False" for a name it does not hold.
        /// </summary>
        [DirectAccessMethod(stopIntegrating: false, undoRedo: DirectAccessMethodAttribute.UndoRedoWorkFlow.DoNothing)]
        public Task<DirectAccessMethodReturnValue> GetModelBadgeStatus(ISimSessionInternal session, Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            ApiValidator.ValidateForString(request.Parameters[1], out var modelName, "modelName");
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, isReadLock: true))
            {
                var flowsheet = sim.MainFlowsheet;
                IModelBase model = string.Equals(modelName, flowsheet.Name, StringComparison.OrdinalIgnoreCase) ? flowsheet
                    : flowsheet.FindModelKernel(modelName) ?? flowsheet.FindConnectorByName(modelName);
                if (model == null)
                {
                    return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(bool.FalseString));
                }

                var errors = model.ModelErrorList(sim).Select(error => error.ErrorType).ToList();
                var badges = new[] { ModelErrorType.InputError, ModelErrorType.NotSolved, ModelErrorType.Stale, ModelErrorType.InputWarning, ModelErrorType.Disconnected, ModelErrorType.CustomError, ModelErrorType.CustomWarning };
                return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(badges.Select(errors.Contains).ToArray())));
            }
        }
    }
}
