namespace SimCentral.Server.SimulationBuilding.Engineering.Parameters
{
    using System;
    using System.Collections.Generic;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using LmParameterFactory = SimCentral.Server.LibraryManagement.Engineering.Parameters.ParameterFactory;

    /// <summary>
    /// The simulation's mode as the parameter "MODE" that conditions test (for example
    /// MODE == "Dynamics"): its value is the simulation's current mode. The conditions that test
    /// it are kept, by model and condition index, so that a mode change can evaluate them again.
    /// </summary>
    public class ModeParameter : NewCode.EnumParameter
    {
        private readonly ISimulationInternal simulation;

        public ModeParameter(ISimulationInternal simulation)
            : base(simulation as NewCode.Simulation, null, LmParameterFactory.CreateEmptyModeParameter())
        {
            this.simulation = simulation;
        }

        /// <summary>The conditions that test the mode: the owning model's object id and the condition's index in it.</summary>
        public HashSet<(long modelObjectId, int conditionIndex)> ReferencedBy { get; } = new HashSet<(long modelObjectId, int conditionIndex)>();

        public override object InstanceValue => this.simulation.CurrentSimulationMode.ToString();

        public void AddReferencedBy(long modelObjectId, int conditionIndex) => this.ReferencedBy.Add((modelObjectId, conditionIndex));

        public override bool TestEqual(string expression, string obj) => string.Equals((string)this.InstanceValue, obj, StringComparison.OrdinalIgnoreCase);
    }
}
