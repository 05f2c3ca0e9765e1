namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    using System;
    using System.Collections.Generic;
    using System.Threading;
    using System.Threading.Tasks;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    /// <summary>
    /// The direct-access manager SimSession names "IModelManager". It serves the direct-access methods
    /// declared on it (none yet), so a request to it reports that its method is not found.
    /// </summary>
    public class ModelManager : SimulationBasedDirectAccessManager
    {
        public ModelManager()
        {
            RequestProcessors = DirectAccessMethodAttribute.Discover(this);
        }

        protected override IReadOnlyDictionary<string, (IDirectAccessMethodDefinition methodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>> executeDirectAccessMethod)> RequestProcessors { get; }
    }
}
