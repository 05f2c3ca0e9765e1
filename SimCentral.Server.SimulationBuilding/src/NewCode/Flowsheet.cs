/*
 * Holds one flowsheet: a ModelKernel built in the constructor, plus a model type named
 * "MainFlowsheetType" in the simulation's first library, which starts with the time variable t and
 * the step parameter dt. Runtime additions such as variables, parameters, equations and mode
 * conditions are first added to SourceModelType and then instantiated into Model. After that, the
 * models from Model.ModelsRecursive are asked to refresh their connections to the new item. Most
 * status, identity and report members simply delegate to Model or to the owning Simulation. Layout
 * preferences are stored as lowercase strings on a "ParentCanvas" graphical object.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Server.LibraryManagement.Engineering;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Solver.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;

    #pragma warning disable 1591

    /// <summary>
    /// Represents a Flowsheet such as Main
    /// </summary>
    public partial class Flowsheet : IInternalFlowsheet, IModelKernelProvider
    {
        /// <summary>
        /// Fixed instance names for the diagnostic, solver and optimization settings models,
        /// exposed as public constants.
        /// </summary>
        public const string DiagnosticModelName = "DiagnosticSettings1";
        public const string SolverSettingsModelName = "SolverSettings1";
        public const string OptimizationModelName = "OptimizationSettings1";
        /// <summary>
        /// The kernel that holds this flowsheet's variables, parameters, equations and conditions;
        /// the error flags, reports, ObjectId and GetModelKernel all read from it.
        /// </summary>
        public ModelKernel Model = null;
        private const string VariableReferencePrefix = "VariableRef ";
        private const string ConnectionModelNamePrefix = "ConnModel";

        // flowsheet members
        private string name;
        private string description;

        private GraphicalContainer graphicalContainer = null;
        /// <summary>
        /// Names of top-level parameters waiting for a connection check. The set is created on the
        /// first add and compares names case-insensitively; while it is null, the members that read
        /// it treat it as empty.
        /// </summary>
        private ISet<string> topLevelParametersPendingProcessing;

        /// <summary>
        /// FlowSheetCopyPaste holds the helper object for copying objects to flowsheet
        /// </summary>
        private IFlowSheetCopyPaste flowSheetCopyPaste;

        public bool IsAutoSaveModeEnabled { get; set; } = true;

        /// <summary>
        /// Library names are matched ignoring case, but the model type names on the next line use
        /// the default comparer and so must match case exactly.
        /// </summary>
        private readonly HashSet<string> diagnosticsOrSettingLibraryNames = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {"Settings", "DiagLib"};
        private readonly HashSet<string> diagnosticsOrSettingModelTypeNames = new HashSet<string>() {"SolverSettings", "DiagnosticSettings", "OptimizationSettings", "OptSetA", "DynamicSettings"};

        /// <summary>
        /// The order matters here: SourceModelType must exist before AddTimeVariable and
        /// AddDtParameter write to it, and both must run before the Instantiate calls so that t and
        /// dt become instances in Model.
        /// </summary>
        public Flowsheet(Simulation sim, string fsName)
        {
            Model = new ModelKernel(sim, this, 0, null, null);

            // The name is sanitized here, just as the Name and Description setters sanitize the
            // values they are given.
            this.name = SimObject.SanitizeString(fsName);

            this.Simulation = sim;
            this.GraphicalContainer = new GraphicalContainer();
            flowSheetCopyPaste = new FlowSheetCopyPaste(this);

            // First() throws InvalidOperationException if the simulation has no libraries, so a
            // flowsheet cannot be built before at least one library is loaded.
            this.SourceModelType = new ModelType(this.Simulation.Libraries.First(), "MainFlowsheetType") { IsFlowsheetModelType = true };

            AddTimeVariable();
            AddDtParameter();

            // Instantiate variables & parameters from type
            Model.InstantiateVariablesFromType(sim);
            Model.InstantiateParametersFromType(sim);

            // Since we won't be running a solve on this "trivial" model, we need to mark its Exercised flag so that
            // QueryValues doesn't run a solve.
            Model.Variables.A[0].SetSolvedStatus(SolvedStatusReason.NotSolved, string.Empty, sim, 0);
            // Subscribes this instance to the static ExternalDllLifetimeManager event, so errors
            // raised for external equation set types reach OnExternalEqnSetTypeErrored.
            SimCentral.Server.LibraryManagement.Engineering.ExternalEquations.ExternalDllLifetimeManager.ExternalEqnSetTypeErrored += OnExternalEqnSetTypeErrored;
        }

        /// <summary>
        /// Adds the differential time variable t and marks it active in the Process, FluidFlow and
        /// Dynamics modes, unlike user variables from AddVariable, which are inactive in all three.
        /// </summary>
        private void AddTimeVariable()
        {
            var tVar = this.SourceModelType.AddVariable("t", "Time");
            tVar.VarTypeAttribute = SolverVariableType.Differential;
            tVar.Process = true;
            tVar.FluidFlow = true;
            tVar.Dynamics = true;
            tVar.Description = "Simulation Time";
        }

        /// <summary>
        /// Declares dt as a real time parameter shown in seconds, with default 0.1 and allowed
        /// range 1e-9 to 1e9.
        /// </summary>
        private void AddDtParameter()
        {
            var dtParameter = this.SourceModelType.AddParameter("dt");
            dtParameter.ParameterDataType = LmParameterDataType.Real;
            dtParameter.ParameterType = "Time";
            dtParameter.DefaultValue = (double)0.1;
            dtParameter.Description = "Simulation Time Step";
            dtParameter.DisplayUnits = "s";
            dtParameter.DefaultMinValue = 1.0e-9;
            dtParameter.DefaultMaxValue = 1.0e9;
            dtParameter.AddReferencedBy(-1, ReferenceByType.Link);
        }

        /// <summary>
        /// Returns true when the parameter's owner is a model whose type name is in
        /// diagnosticsOrSettingModelTypeNames, or whose type's owner name is in
        /// diagnosticsOrSettingLibraryNames. For example, a type named "SolverSettings" matches
        /// while "solversettings" does not, but a library named "diaglib" matches "DiagLib".
        /// Parameters owned by something other than an IModelBase, or by a model with no source
        /// type, return false.
        /// </summary>
        public bool IsDiagnosticOrSettingsParameter(IParameterInstance parameter)
        {
            // The cast to ISimObject throws if the parameter instance does not implement it.
            if (((ISimObject)parameter).Owner is IModelBase owningModel)
            {
                var owningModelType = owningModel.SourceModelType;
            
                if (owningModelType != null)
                {
                    if (this.diagnosticsOrSettingModelTypeNames.Contains(owningModelType.Name) 
                        || this.diagnosticsOrSettingLibraryNames.Contains(owningModelType.Owner.Name))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public string ModelInstanceReport(string header = "Nothing", bool showModelTooltip = false, bool showVariableValues = true, ISimulationInternal simulation = null)
        {
            return Model.ModelInstanceReport(header, showModelTooltip, showVariableValues, simulation);
        }

        public string ModelInstanceReportWithOptions(ISimulationInternal simulation, IModelInstanceReportStructureOptions options, string header = "Nothing")
        {
            return Model.ModelInstanceReportWithOptions(simulation, options, header);
        }

        /// <summary>
        /// Gets the source model type.
        /// </summary>
        /// <value>The type.</value>
        public ILmModelBase SourceModelType { get; private set; }

        /// <summary>
        /// Gets the submodels.
        /// </summary>
        /// <value>The submodels.</value>
        public IReadOnlyDictionary<string, IIntModelBase> Submodels => this.submodels;
        
        /// <summary>
        /// Gets the trends.
        /// </summary>
        public IEnumerable<Trend> Trends => this.graphicalContainerObjects.OfType<Trend>();

        /// <summary>
        /// Gets the profiles.
        /// </summary>
        public IEnumerable<Profile> Profiles => this.graphicalContainerObjects.OfType<Profile>();

        /// <summary>
        /// Adds a variable to the graphical connectors.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="varType">Type of the variable.</param>
        /// <returns>IVariableInstance.</returns>
        public IVariableInstance AddVariable(string name, string varType)
        {
            // A null or empty name skips the lookup, so each such call adds a new variable.
            if (!string.IsNullOrEmpty(name))
            {
                // A name that already exists in Model returns that child and adds nothing to the
                // type, so repeated calls with the same name add the variable only once.
                if (Model.TryGetChildByName(name, out var existingVar))
                {
                    return (VariableWrapper)existingVar;
                }
            }

            // New user variables are inactive in the Process, FluidFlow and Dynamics modes and
            // have an empty description until they are edited.
            var variable = this.SourceModelType.AddVariable(name, varType);
            variable.Process = false;
            variable.FluidFlow = false;
            variable.Dynamics = false;
            variable.Description = String.Empty;

            Model.AddVariable(this.Simulation, variable);
            // The wrapper addresses the variable by position, which is taken to be the last index
            // once Model.AddVariable has run.
            var varInst = Model.VariableCount - 1;
            // Re-checks equations that referred to this name before the variable existed, then
            // lets every model update its connections to it.
            Model.CheckEquationsWithMissingVariablesOrParameters(variable.OriginalSubmodelLastName);
            CheckVariableConnections(this.Simulation, variable);
            return new VariableWrapper(Model, varInst);
        }

        /// <summary>
        /// Adds the parameter.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="parameterDataType">Type of the parameter data.</param>
        /// <returns>IInternalParameterInstance.</returns>
        public IInternalParameterInstance AddParameter(string name, string parameterDataType)
        {
            // If the name is already taken, CreateParameterType drops it, so this call always asks
            // the type for a new parameter instead of returning the existing one as AddVariable
            // does.
            var paramType = CreateParameterType(name, parameterDataType);
            var inst = Model.InstantiateParameterFromType(this.Simulation, paramType);
            ((AbstractParameter)inst).SetType(this.Simulation, Model);

            Model.CheckEquationsWithMissingVariablesOrParameters(paramType.OriginalSubmodelLastName);

            // Only names queued through AddToTopLevelParameterPendingProcessing are checked. A
            // name is removed from the queue only when no model reports a connection update; with
            // a count of 2, for example, it stays queued.
            if (IsTopLevelParameterPendingProcessing(inst))
            {
                if (CheckParameterConnections(this.Simulation, paramType) == 0)
                {
                    RemoveFromTopLevelParameterPendingProcessing(inst.Name);
                }
            }

            return inst;
        }

        /// <summary>
        /// Update variable connections with newly added/removed variable
        /// </summary>
        public void CheckVariableConnections(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation sim, IVariable variable)
        {
            // Call UpdateRelatedVariableConnectionFromType on each model in the flowsheet
            foreach(var model in Model.ModelsRecursive)
            {
                // Every nested model gets the chance to connect to the new or removed variable,
                // whether or not it refers to it.
                model.UpdateRelatedVariableConnectionFromType(sim, variable);
            }
        }

        /// <summary>
        /// Updates the related equation.
        /// </summary>
        /// <param name="sim">sim</param>
        /// <param name="variableParameterName">Name of the variable parameter.</param>
        public void UpdateRelatedEquation(Simulation sim, string variableParameterName)
        {
            // Does nothing when Model.Equations is null. Equations whose template has no
            // SolnEquation are skipped.
            if (this.Model.Equations != null)
            {
                foreach (Equation equation in this.Model.Equations)
                {
                    // The cast throws if an equation's template is not an ILmEquation.
                    var type = ((ILmEquation)equation.GetTemplate()).SolnEquation;
                    if (type != null)
                    {
                        // An equation that already maps the name only gets its dimension updated.
                        // Every other equation with a SolnEquation is told the name is missing and
                        // passes that on.
                        if (type.VariableMaps.ContainsValue(variableParameterName))
                        {
                            equation.UpdateVariableDimension(variableParameterName, this.Model);
                        }
                        else
                        {
                            equation.AddMissingVariableAndPropagate(variableParameterName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adding a name that is already present, in any letter case, leaves the set unchanged.
        /// </summary>
        public void AddToTopLevelParameterPendingProcessing(string paramName)
        {
            if (this.topLevelParametersPendingProcessing == null)
            {
                this.topLevelParametersPendingProcessing = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            }
            this.topLevelParametersPendingProcessing.Add(paramName);
        }

        /// <summary>
        /// Does nothing if no name has ever been queued.
        /// </summary>
        internal void RemoveFromTopLevelParameterPendingProcessing(string paramName)
        {
            this.topLevelParametersPendingProcessing?.Remove(paramName);
        }

        /// <summary>
        /// Check parameter connections. Used when a non-simconnect parameter is added or deleted
        /// </summary>
        internal int CheckParameterConnections(Simulation sim, IParameter parameter)
        {
            // Adds up the update counts from all nested models; AddParameter treats a total of
            // zero as "no connection found".
            int count = 0;

            foreach(var model in Model.ModelsRecursive)
            {
                count += model.UpdateTopLevelParameterConnectionsForMatchingParam(sim, parameter);
            }

            return count;
        }

        private bool IsTopLevelParameterPendingProcessing(IParameterInstance parameter)
        {
            // The compare ignores case, so a pending "Flow1" matches a parameter named "FLOW1". A
            // null set yields null and therefore false.
            return this.topLevelParametersPendingProcessing?.FirstOrDefault(p => p.Equals(parameter.Name, StringComparison.OrdinalIgnoreCase)) !=
                   null;
        }

        /// <summary>
        /// Turns a duplicate name into null before calling SourceModelType.AddParameter, so the
        /// taken name is never passed on again.
        /// </summary>
        private IParameter CreateParameterType(string name, string parameterDataType)
        {
            if (!string.IsNullOrEmpty(name))
            {
                if (this.SourceModelType.HaveParameter(name))
                {
                    name = null;
                }
            }
            var paramType = this.SourceModelType.AddParameter(name);
            paramType.ParameterType = parameterDataType;
            return paramType;
        }

        public IFlowsheetEquation AddFlowsheetEquation(string name, string formula,  GraphicalProperties position = null)
        {
            // The template is added first; the instance created below is bound to it through
            // SetType.
            var q = this.SourceModelType.AddEquation(name, formula);

            // When the list has to be created, it is sized from the type's current equation count.
            Model.Equations ??= new List<IEquation>(this.SourceModelType.EquationDictionary.Count);

            var modeStr = this.Simulation.CurrentSimulationMode.ToString();
            // Each equation starts out active only in the current simulation mode. In Dynamics
            // mode, for example, it uses the condition "Dynamics" with the expression "Mode =
            // Dynamics", which is created only the first time it is needed.
            DefineModeSpecificCondition(modeStr, "Mode = " + modeStr);
            q.ConditionName = modeStr;
            // A SolnEquation that lists totalized variable names produces a
            // FlowsheetTotalizedEquation; any other case, including a null SolnEquation, produces
            // a plain FlowsheetEquation.
            var fsEqn = q.SolnEquation?.TotalizedVariableNames == null //For now we'll treat equations without an Solnequation as a regular equation.
                            ? new FlowsheetEquation(this.Simulation)
                            : new FlowsheetTotalizedEquation(this.Simulation);
            fsEqn.SetType(q, Model, Simulation);
            Model.Equations.Add(fsEqn);

            // The simulation takes the new equation at its next solve, as it takes a new model.
            Simulation.SetNeedsSolveAnalyzeForTopObject(true, true, true);

            if (position != null)
            {
                // Graphical data is set only when a position is given.
                GraphicalObject.SetGraphicalObjectData(position, fsEqn, 30, 140);
            }
            return fsEqn;
        }

        public void ChangeFlowsheetEquation(IFlowsheetEquation equation, String formula)
        {

            // The same template is kept, and it is reused by any replacement equation created
            // below.
            var eqTemplate = equation.GetTemplate();

            ((ILmEquation)eqTemplate).Formula = formula;
            // The cached solution elements are invalidated before the totalized check below, which
            // reads SolnEquation from the template that now carries the new formula.
            equation.InvalidateSolnEquationElements();
            // This switch goes one way only: a plain equation becomes totalized, but a totalized
            // equation whose formula loses its totalized variables stays a
            // FlowsheetTotalizedEquation.
            if (((ILmEquation)eqTemplate).SolnEquation?.TotalizedVariableNames != null && equation as FlowsheetTotalizedEquation == null)
            {
                //Equation now has totalized variables, replace it with a totalized equation.
                this.Simulation.Flowsheet.DeleteObjects(new List<long> {equation.ObjectId});
                // The old object is deleted by its ObjectId, and a new object is appended to
                // Model.Equations and bound to the same template on the next line.
                equation = new FlowsheetTotalizedEquation(this.Simulation);
                Model.Equations.Add(equation);
            }
            ((Equation)equation).SetType(eqTemplate, Model, this.Simulation);

            // Update EquatorStatus with the new status
            equation.GetAndSetFlowsheetEquationStatus();
            ((ISimObject)equation).Revision++;
            // Both the equation and the flowsheet revisions are bumped so that each change is
            // visible on both.
            Revision++;
        }

        public void ChangeFlowsheetEquation(IFlowsheetEquation fsEqn, string mode, bool isActive)
        {
            // Sets the flag for a single mode, then rebuilds the equation's condition from all
            // three flags.
            fsEqn.UpdateForActiveSimulationMode(mode, isActive);
            UpdateFlowsheetEqnForModes(fsEqn);
        }

        public void UpdateFlowsheetEqnForModes(IFlowsheetEquation fsEqn)
        {
            // Mode names are collected in the fixed order Process, FluidFlow, Dynamics, so the
            // same set of active modes always gives the same condition name.
            var activeModes = new List<string>();
            var modeExpressions = new List<string>();
            // Equations in error have their solution elements invalidated before the condition
            // changes.
            if (((IEquation)fsEqn).EquationError)
            {
                fsEqn.InvalidateSolnEquationElements();
            }
            if (fsEqn.IsActiveInProcessMode)
            {
                activeModes.Add("Process");
                modeExpressions.Add("Mode = Process");
            } 
            if (fsEqn.IsActiveInFluidFlowMode)
            {
                activeModes.Add("FluidFlow");
                modeExpressions.Add("Mode = FluidFlow");
            } 
            if (fsEqn.IsActiveInDynamicsMode)
            {
                activeModes.Add("Dynamics");
                modeExpressions.Add("Mode = Dynamics");
            }

            // With Process and Dynamics active, for example, this gives the name "ProcessDynamics"
            // and the expression "Mode = Process OR Mode = Dynamics"; equations with the same
            // active modes share that one condition.
            var combinedMode = string.Join(string.Empty, activeModes);
            var combinedExpression = string.Join(" OR ", modeExpressions);
            DefineModeSpecificCondition(combinedMode, combinedExpression);
            fsEqn.GetTemplate().ConditionName = combinedMode;

            // Update EquatorStatus with the new status
            fsEqn.GetAndSetFlowsheetEquationStatus();
            ((ISimObject)fsEqn).Revision++;
            Revision++;
        }

        public void RenameFlowsheetEquation(IFlowsheetEquation fsEqn, string newName)
        {
            // Validation runs on the current and new names before the template is renamed.
            this.ValidateFlowsheetChildrenOnRename(((ISimObject)fsEqn).Name, newName, fsEqn);
            this.SourceModelType.RenameChild(fsEqn.GetTemplate(),newName );
            ((ISimObject)fsEqn).Revision++;
            Revision++;
        }

        /// <summary>
        /// Creates a condition only once per name. The template, its instance in Model.Conditions
        /// and a first evaluation against Model are all done together. If the name already exists,
        /// the expression passed in is ignored and the first definition stays.
        /// </summary>
        private void DefineModeSpecificCondition(string condnName, string expression)
        {
            if (!this.SourceModelType.TryGetCondition(condnName, out _))
            {
                var condition = this.SourceModelType.AddConditionTemplate(condnName);
                condition.Expression = expression;
                var conditionInstance = new Condition(condition);
                Model.Conditions ??= new List<IConditionInstance>();
                Model.Conditions.Add(conditionInstance);
                conditionInstance.EvaluateCondition(Model, this.Simulation);
            }
            
        }

        public bool IgnoreFirstSave { get; set; }

        public IEnumerable<ModelBase> ImmediateSubmodels {get;}

        public IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary { get;}

        public IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary { get;}

        /// <summary>
        /// These four preference getters return true when there is no parent canvas, no stored
        /// value, or a value that does not parse as a boolean. Reading never creates the canvas,
        /// but setting does.
        /// </summary>
        public bool AvoidObstacles
        {
            get => this.GetPreferenceValue("AvoidObstacles");
            set => this.SetPreferenceValue("AvoidObstacles", value);
        }

        public bool ShowConnectorLabel
        {
            get => this.GetPreferenceValue("ShowConnectorLabel");
            set => this.SetPreferenceValue("ShowConnectorLabel", value);
        }

        public bool ShowModelLabel
        {
            get => this.GetPreferenceValue("ShowModelLabel");
            set => this.SetPreferenceValue("ShowModelLabel", value);
        }

        public bool IsLabelPositionLocked
        {
            get => this.GetPreferenceValue("IsLabelPositionLocked");
            set => this.SetPreferenceValue("IsLabelPositionLocked", value);
        }

       public IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary { get; }

        /// <summary>
        /// Tables and SubFlowsheets are taken from graphicalContainer, while Trends and Profiles
        /// come from the graphicalContainerObjects list.
        /// </summary>
        public IEnumerable<ITable> Tables => this.graphicalContainer.GraphicalObjects.OfType<ITable>();
        public IEnumerable<IGraphicalFlowsheet> SubFlowsheets => this.graphicalContainer.GraphicalObjects.OfType<IGraphicalFlowsheet>();
        public bool IsHiddenModel
        {
            get
            {
                return false;
            }
        }
        public NameKey ModelTypePrimaryKey
        {
            get
            {
                return null;
            }
        }

        public int SequenceId
        {
            get;set;
        }

        /// <summary>
        /// Owner and TopObject both return the simulation, so the flowsheet is the top model
        /// directly below it.
        /// </summary>
        public ISimObject Owner
        {
            get
            {
                return this.Simulation;
            }
        }

        public int Revision { get; set; }

        public long ObjectId => this.Model.ObjectId;

        public ISimObject TopObject
        {
            get
            {
                return this.Simulation;
            }
        }

        /// <summary>
        /// Both original full names are just the flowsheet's own name.
        /// </summary>
        public string OriginalFullName
        {
            get
            {
                return this.name;
            }
        }

        public string OriginalSubmodelFullName
        {
            get
            {
                return this.name;
            }
        }

        public SimObject.ItemTypes ItemType
        {
            get
            {
                return SimObject.ItemTypes.Model;
            }
        }

        public NamespaceKey.KeyNamespace KeyNamespace
        {
            get
            {
                return NamespaceKey.KeyNamespace.Solution;
            }
        }

        public bool IsLibraryNameSpace => false;

        /// <summary>
        /// Keys are looked up in the simulation's dictionary, since this flowsheet keeps none of
        /// its own.
        /// </summary>
        public KeyDictionary PrimaryKeyDictionary
        {
            get
            {
                return this.Owner.PrimaryKeyDictionary;
            }
        }

        public string Description
        {
            get
            {
                return this.description;
            }
            set
            {
                this.description = SimObject.SanitizeString(value);
            }
        }

        public string ItemTypeString
        {
            get
            {
                return "Model";
            }
        }

        public bool SystemGenerated { get; }

        /// <summary>
        /// Both extension views and AddExtension use the single flowSheetDataExtension instance.
        /// </summary>
        public IReadOnlyDictionary<Type, object> DataExtensions
        {
            get
            {
                return this.flowSheetDataExtension.DataExtensions;
            }
        }

        public IReadOnlyDictionary<string, object> NamedDataExtensions
        {
            get
            {
                return this.flowSheetDataExtension.NamedDataExtensions;
            }
        }

        private readonly Dictionary<string, SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.ExternalEquationSetTypeError> externalEquationSetTypeErrors = new Dictionary<string, SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.ExternalEquationSetTypeError>();
        private readonly Dictionary<string, HashSet<long>> externalSimObjectsMap = new Dictionary<string, HashSet<long>>();
        /// <summary>
        /// Submodel names are compared case-insensitively; Submodels exposes this dictionary
        /// read-only.
        /// </summary>
        private readonly Dictionary<string, IIntModelBase> submodels = new Dictionary<string, IIntModelBase>(StringComparer.OrdinalIgnoreCase);
        private readonly List<SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer> graphicalContainerObjects = new List<SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer>();
        private readonly IDataExtension flowSheetDataExtension = new DataExtension();

        public string Name { get { return this.name; } set { this.name = SimObject.SanitizeString(value); } }

        public IErrorState ErrorState
        {
            get
            {
                return Model.ErrorState;
            }
        }

        public void AddExtension<T>(T dataExtension) where T : class
        {
            this.flowSheetDataExtension.AddExtension(dataExtension);
        }

        /// <summary>
        /// Add the IModelInstance to the Flowsheet
        /// this function is really responsible for all the "how many connectors does modeltype have,
        /// instantiate those connectors and add em to the dictionaries" stuff.
        /// we'll try to lean on the instance machinery here instead of building an instance and
        /// then deciding what lives on the flowsheet
        /// </summary>
        /// <param name="instanceName">the name used in the library (".flatjson/LMP files)</param>
        /// <param name="modelType">Template instance</param>
        public IModelInstance AddModelInstance(string instanceName, LmModelBase modelType)
        {
            // Passes on the type's full primary-key name with a null second argument. The cast
            // throws if the type's PrimaryKey is not a NameKey.
            return this.AddModelInstance(((NameKey)modelType.PrimaryKey).FullName, null, instanceName);
        }

        /// <summary>
        /// Gets a value indicating whether this instance has input error.
        /// </summary>
        /// <value><c>true</c> if this instance has input error; otherwise, <c>false</c>.</value>
        public bool HasInputError
        {
            get
            {
                return Model.HasInputError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has parser error.
        /// </summary>
        /// <value><c>true</c> if this instance has parser error; otherwise, <c>false</c>.</value>
        public bool HasParserError
        {
            get
            {
                return Model.HasParserError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has input range error.
        /// </summary>
        /// <value><c>true</c> if this instance has input range error; otherwise, <c>false</c>.</value>
        public bool HasInputOutOfRangeError
        {
            get
            {
                return Model.HasInputOutOfRangeError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has corr range error.
        /// </summary>
        /// <value><c>true</c> if this instance has corr range error; otherwise, <c>false</c>.</value>
        public bool HasCorrOutOfRangeError
        {
            get
            {
                return Model.HasCorrOutOfRangeError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has specification error.
        /// </summary>
        /// <value><c>true</c> if this instance has specification error; otherwise, <c>false</c>.</value>
        public bool HasSpecificationError
        {
            get
            {
                return Model.HasSpecificationError;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has stale error.
        /// </summary>
        /// <value><c>true</c> if this instance has stale error; otherwise, <c>false</c>.</value>
        public bool HasStaleError
        {
            get
            {
                // Also reports stale when the solver's analysis exists and any variable's solved
                // status is VariablesNotSolved. With no analysis, only the model's own flag
                // counts.
                return Model.HasStaleError || (this.Simulation.SolnSimulation.Analyzable != null && this.Simulation.SolnSimulation.Analyzable.VariablesSolvedStatus.Any(a => a == SolvedStatusReason.VariablesNotSolved));
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance has solver error.
        /// </summary>
        /// <value><c>true</c> if this instance has solver error; otherwise, <c>false</c>.</value>
        public bool HasSolverError
        {
            get
            {
                return Model.HasSolverError;
            }
        }

        /// <summary>
        /// Fills in the summary output for canvasitem, which is the same as
        /// collectedInstances.
        /// </summary>
        public string ErrorStateSummary()
        {
            return Model.ErrorStateSummary();
        }

        /// <summary>
        /// Fills in the summary output for canvasitem, which is the same as
        /// collectedInstances.
        /// </summary>
        public string ErrorStateSummaryWithNumberOfChildrenInError()
        {
            return Model.ErrorStateSummaryWithNumberOfChildrenInError();
        }

        /// <summary>
        /// Returns the same kernel as the public Model field.
        /// </summary>
        public ModelKernel GetModelKernel()
        {
            return this.Model;
        }

        public ILmModelBase Type => this.SourceModelType;

        /// <summary>
        /// bool.ToString gives "True" or "False", which is stored as "true" or "false";
        /// bool.TryParse in GetPreferenceValue reads either case. The revision bump marks the
        /// flowsheet as changed.
        /// </summary>
        private void SetPreferenceValue(string key, bool value)
        {
            this.ParentCanvas.StringsDictionary[key] = value.ToString(CultureInfo.InvariantCulture).ToLowerInvariant();
            this.Revision++;
        }

        private bool GetPreferenceValue(string key)
        {
            if (this.HasParentCanvas && this.ParentCanvas.StringsDictionary.TryGetValue(key, out var value))
            {
                if (bool.TryParse(value, out var valueBool))
                {
                    return valueBool;
                }
            }

            return true;
        }

        /// <summary>
        /// The canvas object is created on first access. The indexer after the check relies on
        /// AddGraphicalObject registering the object under the key "ParentCanvas".
        /// </summary>
        private ICanvasGraphicalObject ParentCanvas
        {
            get
            {
                if (!this.GraphicalObjectsDictionary.ContainsKey("ParentCanvas"))
                {
                    this.AddGraphicalObject("ParentCanvas");
                }
                return this.GraphicalObjectsDictionary["ParentCanvas"];
            }
        }

        private bool HasParentCanvas => this.GraphicalObjectsDictionary.ContainsKey("ParentCanvas");
    }
}
