namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using Newtonsoft.Json;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using static DirectAccessMethodAttribute;

    /// <summary>
    /// The direct-access manager SimSession names "IThermoDiagramManager": the thermo diagrams of a simulation's
    /// main flowsheet by the type key the client sends (the item type: HeatCurve, PhaseEnvelope, BVLEDiagram,
    /// TernaryPhaseDiagram), their names and each one's Excel workbook.
    /// </summary>
    public class ThermoDiagramManager : SimulationBasedDirectAccessManager
    {
        public ThermoDiagramManager()
        {
            RequestProcessors = DirectAccessMethodAttribute.Discover(this);
        }

        protected override IReadOnlyDictionary<string, (IDirectAccessMethodDefinition methodDefinition, Func<ISimSessionInternal, Request, ISimulation, CancellationToken, Task<DirectAccessMethodReturnValue>> executeDirectAccessMethod)> RequestProcessors { get; }

        /// <summary>
        /// Names of the simulation's thermo diagrams of one type: parameters simulation name, type key; the
        /// payload is the JSON array of the names.
        /// </summary>
        [NotNull]
        [DirectAccessMethod(stopIntegrating: false, undoRedo: UndoRedoWorkFlow.DoNothing)]
        public Task<DirectAccessMethodReturnValue> GetThermoDiagramNames(ISimSessionInternal session, [NotNull] Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 2);
            ApiValidator.ValidateForString(request.Parameters[1], out var thermoDiagramType, "thermoDiagramType");

            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim, isReadLock: true))
            {
                return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(GetThermoDiagrams(sim, thermoDiagramType).Select(d => d.Name))));
            }
        }

        /// <summary>
        /// A thermo diagram's Excel workbook (its specification and its calculated curves): parameters simulation
        /// name, diagram name, type key; the payload is the workbook's bytes as JSON (base64).
        /// </summary>
        [NotNull]
        [DirectAccessMethod(stopIntegrating: false, undoRedo: UndoRedoWorkFlow.DoNothing)]
        public Task<DirectAccessMethodReturnValue> GetThermoDiagramExcel(ISimSessionInternal session, [NotNull] Request request, ISimulation sim, CancellationToken cancellationToken)
        {
            ApiValidator.ValidateNumberOfParametersToBeEqual(request.Parameters.Length, 3);
            ApiValidator.ValidateForString(request.Parameters[1], out var thermoDiagramName, "thermoDiagramName");
            ApiValidator.ValidateForString(request.Parameters[2], out var thermoDiagramType, "thermoDiagramType");

            // The workbook is made from the diagram's results, which calculates the diagram when its
            // specification or fluid changed.
            using (new SimulationBuilder.RequiredSimLocker((ISimulationInternal)sim))
            {
                var diagram = GetThermoDiagrams(sim, thermoDiagramType).FirstOrDefault(d => d.Name.Equals(thermoDiagramName, StringComparison.OrdinalIgnoreCase));
                if (diagram == null)
                {
                    return Task.FromResult(ReturnHelper.AsError("Could not get " + thermoDiagramType + ": " + thermoDiagramName));
                }

                using (var excel = ((IInternalThermoDiagrams)diagram).GenerateExcelFile())
                using (var bytes = new MemoryStream())
                {
                    excel.CopyTo(bytes);
                    return Task.FromResult(ReturnHelper.AsSuccessfulReadOnlyRequest(JsonConvert.SerializeObject(bytes.ToArray())));
                }
            }
        }

        private static IEnumerable<ISimObject> GetThermoDiagrams(ISimulation sim, string thermoDiagramType)
        {
            var flowsheet = ((ISimulationInternal)sim).MainIFlowsheet;
            switch (thermoDiagramType)
            {
                case nameof(SimObject.ItemTypes.HeatCurve):
                    return flowsheet.HeatCurves;
                case nameof(SimObject.ItemTypes.PhaseEnvelope):
                    return flowsheet.PhaseEnvelopes;
                case nameof(SimObject.ItemTypes.BVLEDiagram):
                    return flowsheet.BVLEDiagrams;
                case nameof(SimObject.ItemTypes.TernaryPhaseDiagram):
                    return flowsheet.TernaryPhaseDiagrams;
                default:
                    throw new ArgumentException("Not a thermo diagram type: " + thermoDiagramType);
            }
        }
    }
}
