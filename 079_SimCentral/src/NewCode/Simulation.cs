namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.SimulationBuilding.Managers;
    using System.Collections.Generic;
    using SimCentral.Server.Shared;
    using IParameterInstance = SimCentral.Server.SimulationBuilding.Interfaces.IParameterInstance;
    using IEquation = SimCentral.Server.SimulationBuilding.Interfaces.IEquation;
    using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;

    /// <summary>
    /// The simulation as the model kernel (ModelKernel, Submodel, the parameters and ports) works on it:
    /// the simulation of Engineering.Simulations, made through <see cref="CreateInstance"/> so that
    /// every simulation the manager holds is one.
    /// </summary>
    public partial class Simulation : SimCentral.Server.SimulationBuilding.Engineering.Simulations.Simulation, SimCentral.Server.SimulationBuilding.Interfaces.ISimulationInternal
    {
        /// <summary>
        /// Initializes a new simulation of the given name, held by the given manager.
        /// </summary>
        protected Simulation(string name, ISimulationManager simManager, IUomManager uomManager)
            : base(name, simManager, uomManager)
        {
            this.mainFlowsheet = new Flowsheet(this, MainFlowsheetName);
        }

        /// <summary>Every variable of the simulation by object id: its model kernel and its index in the kernel's variables.</summary>
        public new Dictionary<long, (ISimObject simObject, int index)> PrimaryKeyVariableDictionary { get; } = new Dictionary<long, (ISimObject simObject, int index)>();

        public new Dictionary<long, IParameterInstance> PrimaryKeyParameterDictionary { get; } = new Dictionary<long, IParameterInstance>();

        public new Dictionary<long, IEquation> PrimaryKeyEquationDictionary { get; } = new Dictionary<long, IEquation>();

        public new Dictionary<long, IExternal> PrimaryKeyExternalDictionary { get; } = new Dictionary<long, IExternal>();

        /// <summary>The name of every simulation's main flowsheet (keys such as "Sim1.Main.Pump1").</summary>
        public const string MainFlowsheetName = "Main";

        /// <summary>
        /// Creates a new, empty simulation (its main flowsheet is added by the template or the loader).
        /// </summary>
        public static Simulation CreateInstance(string name, ISimulationManager simManager, IUomManager uomManager)
        {
            return new Simulation(name, simManager, uomManager);
        }
    }
}
