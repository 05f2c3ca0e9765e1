using System;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using JetBrains.Annotations;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.Test.API.Diagram
{
    /// <summary>
    /// The flowsheet of an open simulation as a diagram: its models (with their model types as the
    /// web diagram names them) and its connectors.
    /// </summary>
    [ExportManager("Diagram", "")]
    public class DiagramManager : IHelper
    {
        private readonly IClientDataModel clientDataModel;

        [ImportingConstructor]
        internal DiagramManager([NotNull] IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        /// <summary>
        /// The models of the main flowsheet: name and model type.
        /// </summary>
        public Task<object> GetModels(dynamic input)
        {
            IFlowsheet flowsheet = this.GetFlowsheet((string)input.simulation);
            return Task.FromResult<object>(flowsheet.Submodels.Select(m => (object)new { name = m.Name, modelType = m.FullModelTypeWeb() }).ToArray());
        }

        /// <summary>
        /// The model types the main flowsheet's models have, each once.
        /// </summary>
        public Task<object> GetModelTypes(dynamic input)
        {
            IFlowsheet flowsheet = this.GetFlowsheet((string)input.simulation);
            return Task.FromResult<object>(flowsheet.Submodels.Select(m => m.FullModelTypeWeb()).Distinct().ToArray());
        }

        /// <summary>
        /// The connectors of the main flowsheet by name.
        /// </summary>
        public Task<object> GetConnectors(dynamic input)
        {
            IFlowsheet flowsheet = this.GetFlowsheet((string)input.simulation);
            return Task.FromResult<object>(flowsheet.Connectors.Select(c => (object)new { name = c.Name }).ToArray());
        }

        private IFlowsheet GetFlowsheet(string simulationName)
        {
            ISimulation simulation = this.clientDataModel.OpenSims.FirstOrDefault(s => string.Equals(s.Name, simulationName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("simulation doesn't exists", nameof(simulationName));
            return simulation.MainFlowsheet;
        }
    }
}
