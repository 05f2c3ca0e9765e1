namespace NewCode
{
    using SimCentral.Server.LibraryManagement.Shared.Uom;
    using SimCentral.Server.SimulationBuilding.Managers;
    using System.Collections.Generic;
    using System.Linq;
    using SimCentral.Server.Shared;
    using IParameterInstance = SimCentral.Server.SimulationBuilding.Interfaces.IParameterInstance;
    using IEquation = SimCentral.Server.SimulationBuilding.Interfaces.IEquation;
    using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;
    using IVariableInstance = SimCentral.Server.SimulationBuilding.Interfaces.IVariableInstance;

    /// <summary>
    /// The simulation as the model kernel (ModelKernel, Submodel, the parameters and ports) works on it:
    /// the simulation of Engineering.Simulations, made through <see cref="CreateInstance"/> so that
    /// every simulation the manager holds is one.
    /// </summary>
    public partial class Simulation : SimCentral.Server.SimulationBuilding.Engineering.Simulations.Simulation, SimCentral.Server.SimulationBuilding.Interfaces.ISimulationInternal, SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation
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

        /// <summary>
        /// An object of the simulation by its id; an equation is kept in the equations' own dictionary, a flowsheet
        /// equation inactive in the current mode only on the flowsheet.
        /// </summary>
        public new bool TryGetValueFromHandle(long objectId, out ISimObject simObject)
        {
            if (base.TryGetValueFromHandle(objectId, out simObject))
            {
                return true;
            }

            simObject = (this.PrimaryKeyEquationDictionary.TryGetValue(objectId, out var equation) ? equation : this.Flowsheet.Model.Equations?.FirstOrDefault(e => e.ObjectId == objectId)) as ISimObject;
            return simObject != null;
        }

        /// <summary>The parameter whose change the user asked for, while it is being applied (null otherwise).</summary>
        public new IParameterInstance ParameterThatIsBeingChangedByUser { get; set; }

        public new bool HasUserInvokedChangeParameter => this.ParameterThatIsBeingChangedByUser != null;

        /// <summary>The fluid type a fluid-type parameter change is applying, and whether it is a new type.</summary>
        public new (SimCentral.Server.LibraryManagement.Interfaces.IFluidType fluidType, bool isType) NewFluidTypeBeingApplied { get; set; }

        /// <summary>
        /// Checks the main flowsheet's own equations again against its variables (those in error, or every one with
        /// checkValidEquations), and gives the ones checked.
        /// </summary>
        public new IList<IEquation> CheckFlowsheetEquations(bool checkValidEquations = false)
        {
            var checkedEquations = this.Flowsheet.Model.Equations?.OfType<FlowsheetEquation>().Where(e => checkValidEquations || e.EquationError).ToList() ?? new List<FlowsheetEquation>();
            checkedEquations.ForEach(e => e.GetAndSetFlowsheetEquationStatus());
            return checkedEquations.Cast<IEquation>().ToList();
        }

        /// <summary>
        /// A variable changed after the simulation was flattened: the flattened model holds the values it was made
        /// with, so it is made, analysed and solved again.
        /// </summary>
        public new void UpdateFlattenedModelForVariableChange(IVariableInstance resolvedVariable, SimCentral.Server.Solver.Interfaces.IAnalyzable flattenedModel, string propertyName, string arrayIndexName = null)
        {
            this.SolnSimulation.NeedsFlattening = true;
            this.SolnSimulation.NeedsAnalyzing = true;
            this.SolnSimulation.NeedsSolving = true;
        }

        /// <summary>The main flowsheet, as the model kernel works on it.</summary>
        public Flowsheet Flowsheet => (Flowsheet)this.mainFlowsheet;

        /// <summary>Fluid-type property values (e.g. component molecular weights) by "FluidType.Property", read once from the external fluid library.</summary>
        public Dictionary<string, Dictionary<string, double>> FluidPropertiesData { get; } = new Dictionary<string, Dictionary<string, double>>();

        /// <summary>The value an integer parameter had before its last change, by the parameter's object id.</summary>
        public Dictionary<long, int> IntegerParameterPreviousValues { get; } = new Dictionary<long, int>();

        /// <summary>A type (fluid, curve, ...) held by this simulation, by its name under the simulation.</summary>
        public T FindTypeInLibrary<T>(string typeName) where T : class
        {
            if (string.IsNullOrEmpty(typeName))
            {
                return null;
            }

            var key = new PrimaryKey(NamespaceKey.KeyNamespace.Sim, typeName.Split(NameKey.PrimaryKeyDelimiterChar));
            return this.PrimaryKeyDictionary.TryGetValueFromName(key, out var simObject) ? simObject as T : null;
        }

        /// <summary>Flowsheet equations name models in their formulas, so renaming a model needs a new analysis when there are any.</summary>
        public bool CheckIfAnalyzeIsRequiredDueToFlowsheetEquations() => this.Flowsheet.Model.Equations?.Any(e => e is FlowsheetEquation) == true;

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
