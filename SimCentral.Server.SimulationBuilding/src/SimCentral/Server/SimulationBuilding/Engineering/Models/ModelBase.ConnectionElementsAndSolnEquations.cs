/*
 * Gives a model the means to expand one connection into per-element internal connections, to
 * gather its solution equations, and to walk its submodel and port tree. Most capability flags and
 * the recursive collections are read from and written to the kernel, not this object.
 * UpdateConnectionElements resolves each endpoint's first path segment to a submodel or port.
 * SetupConnectionElements then picks a case and builds the wanted set of element names with their
 * endpoint pairs, and AddOrRemoveConnectionElementInstances brings connection.Instances into line
 * with it. FetchSolnEquations appends to a list held on the top-level simulation, so each
 * equation's Index depends on everything gathered before it.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Globalization;
    using System.Linq;
    using Ixvoto.Utilities;
    using SimCentral.Server.Shared;
    using SimCentral.Server.Solver.Interfaces;
    using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using SolutionEngine;
    using SolutionEngine.SolutionEngine;
    using ModelKernel = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelBaseKernel;

    public abstract partial class ModelBase : GraphicalContainer, IErrorReport, IIntModelBase
    {
        public void RemoveModelAndSubmodelTypeReferencesInSimulation()
        {
            // The cast throws InvalidCastException if the top object is not an ISimulation.
            var parentSimulationObject = (ISimulation)this.TopObject;
            // Every descendant submodel and port is handled before the model itself, so its own
            // references are removed last.
            foreach (var childModel in this.DeepFirstSubmodelsAndPorts())
            {
                childModel.RemoveInstanceAndChildReferencesInSimulation(parentSimulationObject);
            }

            this.RemoveInstanceAndChildReferencesInSimulation(parentSimulationObject);
        }

        public string ValidationMsg
        {
            get => this.validationMsg;

            set => this.validationMsg = value;
        }

        public bool IsValidAsSubmodel
        {
            get => isValidAsSubmodel;

            set => isValidAsSubmodel = value;
        }

        public bool AllowSubmodels
        {
            // The Allow* flags live on the kernel, so whatever reads the kernel sees the same
            // values.
            get => this.kernel.AllowSubmodels;

            set => this.kernel.AllowSubmodels = value;
        }

        public bool AllowPorts
        {
            get => this.kernel.AllowPorts;

            set => this.kernel.AllowPorts = value;
        }

        /// <summary>
        /// Unlike the other Allow flags, this one is stored on the model and not on the kernel.
        /// </summary>
        public bool AllowLineStyles { get; set; }

        public bool AllowEquations
        {
            get => this.kernel.AllowEquations;

            set => this.kernel.AllowEquations = value;
        }

        public bool AllowConnections
        {
            get => this.kernel.AllowConnections;

            set => this.kernel.AllowConnections = value;
        }

        public bool AllowExternals
        {
            get => this.kernel.AllowExternals;

            set => this.kernel.AllowExternals = value;
        }

        public bool AllowVariables
        {
            get => this.kernel.AllowVariables;

            set => this.kernel.AllowVariables = value;
        }

        public string PortLineStyle
        {
            get
            {
                return this.portLineStyle;
            }

            set
            {
                this.portLineStyle = value;
                // Revision is bumped on every assignment, even when the value has not changed, so
                // the change is tracked for any write to the port line style.
                this.Revision++;
            }
        }

        public string PortLineThickness
        {
            get
            {
                return this.portLineThickness;
            }

            set
            {
                this.portLineThickness = value;
                this.Revision++;
            }
        }

        public string PortLineColor
        {
            get
            {
                return this.portLineColor;
            }

            set
            {
                this.portLineColor = value;
                this.Revision++;
            }
        }

        public ModelImplementationType Implementation => implementation;

        public int NumberOfOverSpecifications
        {
            get;
            set;
        }

        public int NumberOfUnderSpecifications
        {
            get;
            set;
        }

        /// <summary>
        /// Returns the kernel itself rather than a copy, so callers can change the state that the
        /// Allow flags and recursive collections read.
        /// </summary>
        public ModelKernel KernelDeprecated => this.kernel;

        public DirectionType Direction
        {
            get => this.direction;

            set => this.direction = value;
        }

        public Orientation Orientation
        {
            get => this.orientation;

            set => this.orientation = value;
        }

        public bool IsBeingDisconnected
        {
            get;
            set;
        }

        public int ConnectionCount
        {
            get => this.connectionCount;

            set
            {
                // While a switch from single to multiple is in progress, writes are dropped and
                // the old count stays.
                if (this.SwitchFromSingleToMultipleInProgress)
                {
                    return;
                }

                // Assigning the current value does nothing, so no recompilation happens.
                if (this.connectionCount != value)
                {
                    // Negative counts are clamped, so assigning -1 stores 0; if the count was
                    // already 0 this still passes the inequality check and can trigger a compile.
                    this.connectionCount = value < 0 ? 0 : value;
                    // A recompile happens only for a port instance whose owner is a ModelBase that
                    // is not marked for deletion and has a condition that reads the connection
                    // count.
                    if (!(this is PortInstance) || !(this.Owner is ModelBase m) || m.MarkToBeDeleted || !m.HasAnyConditionBasedOnNumberOfConnections())
                    {
                        return;
                    }

                    // Recompiling the owner lets conditions that test NumberOfConnections take the
                    // new count into account.
                    ModelCompileMethods.Compile(m, new WorkInProgress());
                }
            }
        }

        /// <summary>
        /// Keeps the same in-progress guard and clamping as the ConnectionCount setter, but writes
        /// even an unchanged value and never compiles the owner.
        /// </summary>
        public void SetConnectionCountOfPortWithOutModelCompilation(int numberOfConnections)
        {
            if (this.SwitchFromSingleToMultipleInProgress)
            {
                return;
            }

            this.connectionCount = numberOfConnections < 0 ? 0 : numberOfConnections;
        }

        public bool HasAnyConditionBasedOnNumberOfConnections()
        {
            // Only ConditionInstance entries count, and the test is a case-insensitive substring
            // match, so an expression such as "P1.numberofconnections > 1" matches.
            return this.ConditionDictionary.OfType<ConditionInstance>().Any(condition => condition.Expression.Contains(".NumberOfConnections", StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>
        /// Lazily yields the solution equations of every recursive equation, followed by all
        /// recursive external equations.
        /// </summary>
        public IEnumerable<ISolnEquation> EquationsAndExternalEquationsRecursive =>
            this.EquationsRecursive.SelectMany(e => e.SolnEquations).Concat(this.ExternalEquationsRecursive);

        /// <summary>
        /// A lazy depth-first iterator that yields this model's own externals first, then those of
        /// each submodel, then those of each port, each nested level being enumerated in full.
        /// </summary>
        public IEnumerable<ISolnEquation> ExternalEquationsRecursive
        {
            get
            {
                foreach (External external in this.externals)
                {
                    foreach (ISolnEquation solutionEquation in external.ExternalEquations)
                    {
                        yield return solutionEquation;
                    }
                }

                foreach (ModelBase submodel in this.ModelInstanceDictionary)
                {
                    var childExternals = submodel.ExternalEquationsRecursive;
                    foreach (ISolnEquation solutionEquation in childExternals)
                    {
                        yield return solutionEquation;
                    }
                }

                foreach (ModelBase submodel in this.PortInstanceDictionary)
                {
                    var childExternals = submodel.ExternalEquationsRecursive;
                    foreach (ISolnEquation solutionEquation in childExternals)
                    {
                        yield return solutionEquation;
                    }
                }
            }
        }

        public SolnEquations FetchSolnEquations()
        {
            // Model equations are added before externals; that order also makes sure the
            // simulation's shared list exists, because only the equation pass creates it when it
            // is null.
            var solutionEquations = new SolnEquations();
            this.AddEquationsToSolutionEquations(solutionEquations);
            this.AddExternalEquationsToSolutionEquations(solutionEquations);
            return solutionEquations;
        }

        public virtual bool UpdateConnectionElements(Connection connectionParent, RelativeKey fromElement, RelativeKey toElement)
        {
            // Internal connections and missing endpoints are not expanded, and the caller gets
            // false.
            if (connectionParent.InternalConnection || fromElement == null || toElement == null)
            {
                return false;
            }

            // Only the first dotted segment names the model, so "Pump1.Inlet" looks up "Pump1".
            var connectionFromPathStr = fromElement.RelativePath.Split('.');
            var connectionToPathStr = toElement.RelativePath.Split('.');
            var connectionFromName = connectionFromPathStr[0];
            var connectionToName = connectionToPathStr[0];

            ModelBase fromModel;
            // A submodel with the name takes precedence over a port with the same name.
            if (!this.ModelInstanceDictionary.TryGetSimObject(connectionFromName, out fromModel))
            {
                this.PortInstanceDictionary.TryGetSimObject(connectionFromName, out fromModel);
            }

            ModelBase toModel;
            if (!this.ModelInstanceDictionary.TryGetSimObject(connectionToName, out toModel))
            {
                this.PortInstanceDictionary.TryGetSimObject(connectionToName, out toModel);
            }

            return this.SetupConnectionElements(connectionParent, fromModel, toModel, fromElement, toElement);
        }

        public virtual bool IsContainer()
        {
            return false;
        }

        public virtual void Cleanup()
        {
        }

        private bool SetupConnectionElements(Connection connection, ModelBase fromModel, ModelBase toModel, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            // The leaf is the last dotted segment, so "Pump1.Inlet" gives "Inlet"; it is reused as
            // the element-side member name.
            var fromLeafSimObjectName = connectionFrom.RelativePath.Split('.').Last();
            var toLeafSimObjectName = connectionTo.RelativePath.Split('.').Last();

            // Both endpoints being containers gives one-to-one pairing of elements, and a
            // container on one side only gives one connection per element of that side.
            if (fromModel != null && fromModel.IsContainer() && toModel != null && toModel.IsContainer())
            {
                this.SetupConnectionElementsWhenConnectionFromAndConnectionToAreContainers(connection, fromModel, toModel, fromLeafSimObjectName, toLeafSimObjectName);

                return true;
            }

            if (fromModel != null && fromModel.IsContainer())
            {
                this.SetupConnectionElementsWhenConnectionFromIsContainer(connection, fromModel, connectionTo, fromLeafSimObjectName);

                return true;
            }

            if (toModel != null && toModel.IsContainer())
            {
                this.SetupConnectionElementsWhenConnectionToIsContainer(connection, toModel, connectionFrom, toLeafSimObjectName);

                return true;
            }

            // When neither endpoint is a container, element instances left over from an earlier
            // expansion are all removed and true is returned; with none left over, false is
            // returned.
            if (connection != null && connection.Instances.Count > 0)
            {
                var tobeRemovedConnections = new List<Connection>();
                // A copy is iterated because each removal takes the element out of its parent's
                // Instances list, which is this same collection.
                tobeRemovedConnections.AddRange(connection.Instances);
                this.RemoveConnectionElement(tobeRemovedConnections);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Pairs elements by position in the two index-name sequences; with from indices a, b, c
        /// and to indices x, y the result is two pairs, "From[a]"→"To[x]" and "From[b]"→"To[y]".
        /// </summary>
        private void SetupConnectionElementsWhenConnectionFromAndConnectionToAreContainers(Connection connection, ModelBase fromModel, ModelBase toModel, string fromLeafSimObjectName, string toLeafSimObjectName)
        {
            var currentSetOfConnections = new Dictionary<string, Tuple<RelativeKey, RelativeKey>>();

            using (var fromElementIndexEnumerator = fromModel.ElementsIndexNames.GetEnumerator())
            using (var toElementIndexEnumerator = toModel.ElementsIndexNames.GetEnumerator())
            {
                while (fromElementIndexEnumerator.MoveNext())
                {
                    var fromElementIndexName = fromElementIndexEnumerator.Current;
                    var fromInstanceName = $"{fromModel.Name}[{fromElementIndexName}]";
                    var connectionFromPath = new RelativeKey(this, new[] { fromInstanceName, fromLeafSimObjectName });
                    // When the to side runs out, the loop stops and any extra from elements stay
                    // unconnected; extra to elements are never reached.
                    if (!toElementIndexEnumerator.MoveNext())
                    {
                        break;
                    }

                    var toElementIndexName = toElementIndexEnumerator.Current;
                    var toInstanceName = $"{toModel.Name}[{toElementIndexName}]";
                    var connectionToPath = new RelativeKey(this, new[] { toInstanceName, toLeafSimObjectName });
                    // The element name is built from the connection name and both relative paths,
                    // so it changes whenever either endpoint path changes.
                    var connectionElementname = GenerateConnectionElementName(connection.Name, connectionFromPath.RelativePath, connectionToPath.RelativePath);

                    // Dictionary.Add throws ArgumentException if two pairs produce the same
                    // element name.
                    currentSetOfConnections.Add(connectionElementname, new Tuple<RelativeKey, RelativeKey>(connectionFromPath, connectionToPath));
                }
            }

            this.AddOrRemoveConnectionElementInstances(connection, currentSetOfConnections);
        }

        /// <summary>
        /// One source is connected to every element of the container on the to side, each keyed by
        /// its own generated name.
        /// </summary>
        private void SetupConnectionElementsWhenConnectionToIsContainer(Connection connection, ModelBase toModel, RelativeKey connectionFrom, string toLeafSimObjectName)
        {
            var currentSetOfConnections = new Dictionary<string, Tuple<RelativeKey, RelativeKey>>();
            foreach (var modelInstance in toModel.Elements)
            {
                var instanceName = modelInstance.Name;
                var connectionToPath = new RelativeKey(this, new[] { instanceName, toLeafSimObjectName });
                var connectionElementname = GenerateConnectionElementName(connection.Name, connectionFrom.RelativePath, connectionToPath.RelativePath);
                currentSetOfConnections.Add(connectionElementname, new Tuple<RelativeKey, RelativeKey>(connectionFrom, connectionToPath));
            }

            this.AddOrRemoveConnectionElementInstances(connection, currentSetOfConnections);
        }

        /// <summary>
        /// Every element of the container on the from side is connected to the same single target.
        /// </summary>
        private void SetupConnectionElementsWhenConnectionFromIsContainer(Connection connection, ModelBase fromModel, RelativeKey connectionTo, string fromLeafSimObjectName)
        {
            var currentSetOfConnections = new Dictionary<string, Tuple<RelativeKey, RelativeKey>>();

            foreach (var modelInstance in fromModel.Elements)
            {
                var instanceName = modelInstance.Name;
                var connectionFromPath = new RelativeKey(this, new[] { instanceName, fromLeafSimObjectName });
                var connectionElementname = GenerateConnectionElementName(connection.Name, connectionFromPath.RelativePath, connectionTo.RelativePath);
                currentSetOfConnections.Add(connectionElementname, new Tuple<RelativeKey, RelativeKey>(connectionFromPath, connectionTo));
            }

            this.AddOrRemoveConnectionElementInstances(connection, currentSetOfConnections);
        }

        private void AddOrRemoveConnectionElementInstances(Connection connection, Dictionary<string, Tuple<RelativeKey, RelativeKey>> currentSetOfConnections)
        {
            // Existing element instances whose names are no longer wanted are removed first, so
            // the missing-name check below runs against only the kept instances.
            var tobeRemovedConnections = GetToBeRemovedConnectionElements(connection, currentSetOfConnections);
            this.RemoveConnectionElement(tobeRemovedConnections);
            // Names wanted but not yet present among the instances are the ones to create.
            var missingConnections = currentSetOfConnections.Keys.Except(connection.Instances.Select(e => e.Name));
            this.AddConnectionElement(connection, currentSetOfConnections, missingConnections);
        }

        private void AddConnectionElement(Connection connection, Dictionary<string, Tuple<RelativeKey, RelativeKey>> currentSetOfConnections, IEnumerable<string> missingConnections)
        {
            // Each missing name is looked up again in the wanted set to get its endpoint pair.
            foreach (var missingConnectionName in missingConnections)
            {
                this.AddConnectionElement(connection, currentSetOfConnections[missingConnectionName].Item1, currentSetOfConnections[missingConnectionName].Item2, missingConnectionName);
            }
        }

        private void RemoveConnectionElement(IEnumerable<Connection> tobeDeletedConnections)
        {
            foreach (var tobeDeletedConnection in tobeDeletedConnections)
            {
                this.RemoveConnectionElement(tobeDeletedConnection);
            }
        }

        /// <summary>
        /// For connection "C1", from "A[1].Out" and to "B.In", this gives "C1_A[1].Out_B.In".
        /// </summary>
        protected static string GenerateConnectionElementName(string connectionName, string fromConnectionElementName, string toConnectionElementName)
        {
            return string.Join("_", connectionName, fromConnectionElementName, toConnectionElementName);
        }

        private static void UpdateInstanceValue(RelativeKey fromPath, RelativeKey toPath)
        {
            // Values are synchronized only when both endpoints resolve to parameter instances;
            // otherwise nothing happens.
            if (!(toPath.SimObject is IParameterInstance toParameter) ||
                !(fromPath.SimObject is IParameterInstance fromParameter))
            {
                return;
            }

            // A Boolean target that differs from its default while the source is still at its
            // default keeps its value, and only its badge is refreshed.
            if (toParameter.State.ParameterDataType == ParameterDataType.Boolean && !Equals(toParameter.InstanceValue, toParameter.DefaultValue) && Equals(fromParameter.InstanceValue, fromParameter.DefaultValue))
            {
                toParameter.UpdateBadgeColor();
            }
            else if (fromParameter.IsSetByUser || toParameter.IsSetByUser)
            {
                toParameter.SetInstanceValue(fromParameter.InstanceValue);
            }
        }

        private static IEnumerable<Connection> GetToBeRemovedConnectionElements(Connection connection, IReadOnlyDictionary<string, Tuple<RelativeKey, RelativeKey>> currentSetOfConnections)
        {
            var connectionsToBeRemoved = new List<Connection>();
            // Any existing instance whose name is missing from the wanted set is returned for
            // removal.
            foreach (var element in connection.Instances)
            {
                if (!currentSetOfConnections.ContainsKey(element.Name))
                {
                    connectionsToBeRemoved.Add(element);
                }
            }

            return connectionsToBeRemoved;
        }

        private void RemoveConnectionElement(Connection connection)
        {
            // The connection is reset against this model, then detached as a child, then dropped
            // from its parent connection's Instances list.
            connection.ResetConnection(this);
            this.RemoveChild(connection);
            connection.ParentOfInternalConnection.Instances.Remove(connection);
        }

        private Connection AddInternalConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            // Element connections are created through the kernel under the generated name, with
            // the given type and endpoints.
            return this.kernel.AddConnection(name, connectionType, connectionFrom, connectionTo, true);
        }

        private void AddConnectionElement(Connection connection, RelativeKey fromPath, RelativeKey toPath, string name)
        {
            var connectionType = connection.ConnectionType;
            switch (connectionType)
            {
                // Variable elements are created with no duplicate check.
                case "Variable":
                    {
                        Connection variableConnection = this.AddInternalConnection(name, "Variable", fromPath, toPath);
                        variableConnection.ParentOfInternalConnection = connection;
                        connection.Instances.Add(variableConnection);
                        break;
                    }

                case "Parameter":
                    {
                        // A parameter element whose endpoint full names match an existing instance
                        // is not created again, even when its generated name differs.
                        if (connection.Instances.Any(e => e.ConnectionFrom.OriginalFullName == fromPath.OriginalFullName && e.ConnectionTo.OriginalFullName == toPath.OriginalFullName))
                        {
                            // existing valid connection
                            return;
                        }

                        Connection parameterConnection = this.AddInternalConnection(name, "Parameter", fromPath, toPath);
                        connection.Instances.Add(parameterConnection);
                        parameterConnection.ParentOfInternalConnection = connection;
                        // After the element is linked, the parameter values at both ends are
                        // synchronized.
                        UpdateInstanceValue(fromPath, toPath);
                        break;
                    }

                default:
                    // Any type other than Variable or Parameter throws, with a message formatted
                    // in the invariant culture.
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Invalid connection type {0}.", connectionType));
            }
        }

        /// <summary>
        /// Externals are not checked for structural errors: every external equation that is not
        /// pruned goes into both the returned set and the shared simulation list.
        /// </summary>
        private void AddExternalEquationsToSolutionEquations(SolnEquations solnEquations)
        {
            var simulation = this.TopObject as ISimulation;
            if (this.Externals == null)
            {
                return;
            }

            foreach (var external in this.externals)
            {
                foreach (var equation in external.ExternalEquations)
                {
                    if (equation.IsPruned)
                    {
                        continue;
                    }

                    // The index is the shared list's count before the add, so it equals the
                    // equation's position; with four already present it gets 4.
                    equation.Index = simulation.SolnEquationsWithOutStructuralErrors.Count;
                    solnEquations.Add(equation);
                    equation.SetSolvedStatus(ErrorType.None, string.Empty);
                    simulation.SolnEquationsWithOutStructuralErrors.Add(equation);
                }

                ((IClosedFormSolvableEquationSet)external.ExternalEquationSetContainer)?.ResetKnownAndFixedVarIndexes();
            }
        }

        /// <summary>
        /// Non-pruned equations from instances that are part of the solution always go into the
        /// returned set, but only those with no structural error are numbered and added to the
        /// shared simulation list.
        /// </summary>
        [SuppressMessage("Design", "DEVVIP20003: Switch statement should have a default case", Justification = "No need for default case in this switch. If need to add a default case, need to see if there is a need to reset the index and remove it from the SolnEquationsWithOutStructuralErrors in the simulation object.")]
        private void AddEquationsToSolutionEquations(SolnEquations solnEquations)
        {
            var simulation = (ISimulation)this.TopObject;
            // The shared list is created here when absent, so that the external pass that runs
            // later can append to it.
            if (simulation.SolnEquationsWithOutStructuralErrors == null)
            {
                simulation.SolnEquationsWithOutStructuralErrors = new SolnEquations();
            }

            foreach (var equation in this.EquationDictionary)
            {
                // Entries that are not EquationInstance, or that are excluded from the solution,
                // are skipped along with all their solution equations.
                if (!(equation is EquationInstance equationInstance) || !equationInstance.IsEquationPartOfSolution())
                {
                    continue;
                }

                foreach (var solnEquation in equation.SolnEquations)
                {
                    if (solnEquation.IsPruned)
                    {
                        continue;
                    }

                    if (!solnEquation.HasStructuralError)
                    {
                        solnEquation.SetSolvedStatus(ErrorType.None, string.Empty);
                        // As for externals, the index is the equation's position in the shared
                        // list.
                        solnEquation.Index = simulation.SolnEquationsWithOutStructuralErrors.Count;
                        simulation.SolnEquationsWithOutStructuralErrors.Add(solnEquation);
                    }
                    else
                    {
                        // Equations with a structural error get -5 instead of a list position and
                        // stay out of the shared list.
                        solnEquation.Index = -5;
                    }

                    solnEquations.Add(solnEquation);
                }
            }
        }

        /// <summary>
        /// Gets all equations (recursively) within the model.
        /// </summary>
        public IList<Equation> EquationsRecursive => this.kernel.EquationsRecursive;

        /// <summary>
        /// Gets all parameters (recursively) within the model.
        /// </summary>
        public IList<IParameterInstance> ParametersRecursive => this.kernel.ParametersRecursive;

        /// <summary>
        /// Gets all conditions (recursively) within the model.
        /// </summary>
        public IList<AbstractCondition> ConditionsRecursive => this.kernel.ConditionsRecursive;

        /// <summary>
        /// Gets all connections (recursively) within the model.
        /// </summary>
        public IList<Connection> ConnectionsRecursive => this.kernel.ConnectionsRecursive;

        /// <summary>
        /// Gets all connectors (recursively) within the model
        /// </summary>
        public IList<PortConnector> ConnectorsRecursive => this.kernel.ConnectorsRecursive;

        /// <summary>
        /// A new list is built on every access, so changes to it are not kept.
        /// </summary>
        public IList<VariableReference> VariableReferences =>
            this.GetGraphicalObjectsVariableReferences().ToList();

        private IEnumerable<VariableReference> GetGraphicalObjectsVariableReferences()
        {
            // Only variable-reference graphics are kept, except any object named "Icons".
            return this.GraphicalObjectsDictionary.Values.Where(graphicalObject =>
                    graphicalObject.Name != "Icons" &&
                    graphicalObject.ItemType == SimObject.ItemTypes.VariableReference)
                .Select(graphicalObject => graphicalObject as VariableReference);
        }

        [SuppressMessage("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification = "ok to return complex nested generic type")]
        public IList<IModelBase> AllPortInstancesRecursive
        {
            get
            {
                // An explicit stack avoids recursion; ports are collected from this model and
                // every nested submodel, but ports are never pushed, so ports inside ports are not
                // gathered.
                var stack = new Stack<ModelBase>();
                var modelBases = new List<IModelBase>();
                stack.Push(this);
                while (stack.Count > 0)
                {
                    ModelBase modelBase = stack.Pop();
                    modelBases.AddRange(modelBase.PortInstanceDictionary);
                    foreach (var childModel in modelBase.ModelInstanceDictionary)
                    {
                        // The stack is last-in, first-out, so the last submodel pushed is the
                        // first whose ports are collected.
                        stack.Push(childModel);
                    }
                }

                return modelBases;
            }
        }

        /// <summary>
        /// Gets all variables (recursively) within the model.
        /// </summary>
        public IList<IVariableInstance> VariablesRecursive => this.kernel.VariablesRecursive;

        public IReadOnlyList<IVariableInstance> VariablesRecursiveExcludePorts => this.kernel.VariablesRecursiveExcludePorts;

        public IReadOnlyList<IParameterInstance> ParametersRecursiveExcludePorts => this.kernel.ParametersRecursiveExcludePorts;
        public IList<ExternalDllInterface> ExternalDllInterfacesRecursive => kernel.ExternalDllInterfacesRecursive;

        public IList<Trend> TrendsRecursive => kernel.TrendsRecursive;

        /// <summary>
        /// Builds a pre-order list: the model comes first, then its submodels, ports and
        /// connectors, each followed by its own descendants; a passed-in list is appended to and
        /// returned.
        /// </summary>
        public virtual IReadOnlyList<ModelBase> AllModelsRecursive(List<ModelBase> models = null)
        {
            models = models ?? new List<ModelBase>();
            models.Add(this);
            this.AllModelsChildrenRecursive(models);
            return models;
        }

        public void AllModelsChildrenRecursive(List<ModelBase> models)
        {
            foreach (ModelBase model in this.ModelInstanceDictionary)
            {
                model.AllModelsRecursive(models);
            }

            foreach (ModelBase model in this.PortInstanceDictionary)
            {
                model.AllModelsRecursive(models);
            }

            // Connectors are walked as well, so their own recursive results are included in the
            // list.
            foreach (PortConnector connector in this.ModelConnectorDictionary)
            {
                connector.AllModelsRecursive(models);
            }
        }

        /// <summary>
        /// Returns a sequeue of inner submodels
        /// </summary>
        public IEnumerable<ModelBase> ImmediateSubmodels => this.kernel.ImmediateSubmodels;

        public int DegreesOfFreedom { get; set; }

        /// <summary>
        /// Null when no model type key has been set.
        /// </summary>
        public string ModelType => modelType?.FullName;

        public NameKey ModelTypePrimaryKey
        {
            get
            {
                return modelType;
            }

            set
            {
                this.modelType = value;
                // The key is stored before SetModelType runs, so that call sees the new value.
                this.SetModelType();
            }
        }

        /// <summary>
        /// Only code in the same assembly can change the submodel name.
        /// </summary>
        public string SubmodelName { get => submodelName; internal set => submodelName = value; }
    }
}
