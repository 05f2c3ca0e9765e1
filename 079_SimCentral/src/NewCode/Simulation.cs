namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.SimulationBuilding.Managers;

    /// <summary>
    /// The simulation as the model kernel (ModelKernel, Submodel, the parameters and ports) works on it:
    /// the simulation of Engineering.Simulations, made through <see cref="CreateInstance"/> so that
    /// every simulation the manager holds is one.
    /// </summary>
    public partial class Simulation : SimCentral.Server.SimulationBuilding.Engineering.Simulations.Simulation
    {
        /// <summary>
        /// Initializes a new simulation of the given name, held by the given manager.
        /// </summary>
        protected Simulation(string name, ISimulationManager simManager, IUomManager uomManager)
            : base(name, simManager, uomManager)
        {
            this.mainFlowsheet = new Flowsheet(this, MainFlowsheetName);
        }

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
