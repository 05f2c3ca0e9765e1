/*
 * Keeps, for one owning model, a name-keyed dictionary for each kind of child, and sends most
 * adds, removals and renames to the right one through DictionaryOf, which picks it by the object's
 * runtime type. Name lookups scan the dictionaries in a fixed order and ignore case. Recursive
 * lists and searches walk submodels and ports through each child's own Kernel. UniqueName makes
 * new names that clash with neither children nor the owner's graphical objects. PreDelete ends the
 * kernel's use: it pre-deletes the children the owner owns, then empties every dictionary.
 */
namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using SimCentral.Server.LibraryManagement.Engineering.Fluids;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Engineering.Variables;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
    using SimCentral.Server.SimulationBuilding.Engineering.Connections;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Engineering.Variables;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using LibraryModelKernel = SimCentral.Server.LibraryManagement.Engineering.Models.ModelKernel;

    /// <summary>
    /// The children of an older <see cref="ModelBase"/> (the simulation side of the library's ModelKernel): one
    /// name-keyed dictionary per kind (variables, parameters, equations, submodels, ports, connectors, ...).
    /// A connector's variable and parameter dictionaries are those of its From port.
    /// </summary>
    public class ModelBaseKernel
    {
        /// <summary>
        /// DictionaryOf sends every ModelBase here that is not caught first by the PortConnector or
        /// PortInstance cases.
        /// </summary>
        internal readonly SimObjectDictionary<ModelBase> modelInstanceDictionary = new SimObjectDictionary<ModelBase>();
        /// <summary>
        /// Holds PortInstance objects. They share the ModelBase element type with submodels but are
        /// kept apart, so the two can be walked separately (see Recursive with withPorts).
        /// </summary>
        internal readonly SimObjectDictionary<ModelBase> portInstanceDictionary = new SimObjectDictionary<ModelBase>();
        private readonly SimObjectDictionary<PortConnector> connectors = new SimObjectDictionary<PortConnector>();
        private readonly SimObjectDictionary<Equation> equations = new SimObjectDictionary<Equation>();
        private readonly SimObjectDictionary<AbstractCondition> conditions = new SimObjectDictionary<AbstractCondition>();
        private readonly SimObjectDictionary<Connection> connections = new SimObjectDictionary<Connection>();
        private readonly SimObjectDictionary<ExternalDllInterface> externals = new SimObjectDictionary<ExternalDllInterface>();
        private readonly SimObjectDictionary<VariableReference> variableReferences = new SimObjectDictionary<VariableReference>();
        private readonly SimObjectDictionary<Trend> trends = new SimObjectDictionary<Trend>();
        private readonly SimObjectDictionary<TrendReference> trendReferences = new SimObjectDictionary<TrendReference>();
        private readonly SimObjectDictionary<Profile> profiles = new SimObjectDictionary<Profile>();
        /// <summary>
        /// Catch-all for any object DictionaryOf does not recognise. It still takes part in name
        /// lookups, HaveSimObjects and PreDelete.
        /// </summary>
        private readonly SimObjectDictionary<ISimObject> others = new SimObjectDictionary<ISimObject>();
        /// <summary>
        /// Not part of Dictionaries, so GetChildByName, HaveSimObjects, UniqueName and PreDelete's
        /// pre-delete pass never see fluid types. Only AddHiddenSimObject, RemoveHiddenSimObject
        /// and the final Clear touch it.
        /// </summary>
        private readonly SimObjectDictionary<FluidType> fluidTypes = new SimObjectDictionary<FluidType>();

        public ModelBaseKernel(ModelBase owner)
        {
            Owner = owner;
        }

        public ModelBase Owner { get; }

        /// <summary>
        /// These flags are set by UpdateAllowChildrenTypesProperties; none of the add methods below
        /// read them.
        /// </summary>
        public bool AllowVariables { get; set; }
        public bool AllowEquations { get; set; }
        public bool AllowSubmodels { get; set; }
        public bool AllowPorts { get; set; }
        public bool AllowExternals { get; set; }
        public bool AllowConnections { get; set; }

        #region Dictionaries
        /// <summary>
        /// Unlike the other dictionaries, these two are settable properties, so the instance can be
        /// swapped. DictionaryOf casts them back to ISimObjectDictionary to add or remove, so any
        /// object assigned here must also implement that interface, or the cast throws.
        /// </summary>
        public IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary { get; set; } = new SimObjectDictionary<IVariableInstance>();
        public IReadOnlySimObjectDictionary<IParameterInstance> ParameterDictionary { get; set; } = new SimObjectDictionary<IParameterInstance>();
        public IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary => modelInstanceDictionary;
        public IReadOnlySimObjectDictionary<ModelBase> PortInstanceDictionary => portInstanceDictionary;
        public IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary => connectors;
        public IReadOnlySimObjectDictionary<Equation> EquationDictionary => equations;
        public IReadOnlySimObjectDictionary<AbstractCondition> ConditionDictionary => conditions;
        public IReadOnlySimObjectDictionary<Connection> ConnectionDictionary => connections;
        public IReadOnlySimObjectDictionary<ExternalDllInterface> ExternalDllInterfaceDictionary => externals;
        public IReadOnlySimObjectDictionary<VariableReference> VariableReferenceDictionary => variableReferences;
        public IReadOnlySimObjectDictionary<Trend> TrendDictionary => trends;
        public IReadOnlySimObjectDictionary<TrendReference> TrendReferenceDictionary => trendReferences;
        public IReadOnlySimObjectDictionary<Profile> ProfileDictionary => profiles;
        public IReadOnlySimObjectDictionary<FluidType> FluidTypesDictionary => fluidTypes;

        /// <summary>
        /// Submodels come first, then ports. Lookups over this sequence therefore prefer a submodel
        /// to a port.
        /// </summary>
        public IEnumerable<ModelBase> ModelAndPortInstances => modelInstanceDictionary.Concat(portInstanceDictionary);
        public IEnumerable<ModelBase> ImmediateSubmodels => modelInstanceDictionary;

        /// <summary>
        /// Built anew on each access, so a reassigned variable or parameter dictionary is picked up
        /// at once. The order sets precedence in GetChildByName when two kinds hold the same name:
        /// variables win, then parameters, equations, ports, submodels and so on, with others last.
        /// </summary>
        private IEnumerable[] Dictionaries => new IEnumerable[]
        {
            VariableDictionary, ParameterDictionary, equations, portInstanceDictionary, modelInstanceDictionary, connections, conditions,
            externals, variableReferences, connectors, trends, trendReferences, profiles, others
        };

        /// <summary>
        /// Nothing is cached; each use re-enumerates every dictionary.
        /// </summary>
        private IEnumerable<ISimObject> SimObjects => Dictionaries.SelectMany(d => d.Cast<ISimObject>());

        /// <summary>
        /// A PortInstance is stored in a ModelBase dictionary, so its case has to come before the
        /// ModelBase case, or ports would be filed among submodels.
        /// </summary>
        private ISimObjectDictionary DictionaryOf(ISimObject simObject)
        {
            switch (simObject)
            {
                case PortConnector _: return connectors;
                case PortInstance _: return portInstanceDictionary;
                case ModelBase _: return modelInstanceDictionary;
                case IVariableInstance _: return (ISimObjectDictionary)VariableDictionary;
                case IParameterInstance _: return (ISimObjectDictionary)ParameterDictionary;
                case Equation _: return equations;
                case AbstractCondition _: return conditions;
                case Connection _: return connections;
                case ExternalDllInterface _: return externals;
                case VariableReference _: return variableReferences;
                case TrendReference _: return trendReferences;
                case Trend _: return trends;
                case Profile _: return profiles;
                // Any unmatched type, a plot for instance, is filed under others rather than
                // rejected.
                default: return others;
            }
        }
        #endregion

        #region Recursive lists
        /// <summary>The kernel's own items, then those of its submodels and (unless excluded) ports, recursively.</summary>
        private List<T> Recursive<T>(Func<ModelBaseKernel, IEnumerable<T>> items, bool withPorts = true)
        {
            // With withPorts false, ports and everything beneath them are skipped at every level,
            // not only at the top.
            var submodels = withPorts ? ModelAndPortInstances : modelInstanceDictionary;
            // The order is depth-first: own items first, then each submodel's subtree in turn. For
            // example, a kernel with equation E1 and a submodel holding E2 yields [E1, E2]. A new
            // list is built on each call, so callers can change it without touching any kernel.
            return items(this).Concat(submodels.SelectMany(m => m.Kernel.Recursive(items, withPorts))).ToList();
        }

        public IList<Equation> EquationsRecursive => Recursive(k => k.equations);
        public IList<IParameterInstance> ParametersRecursive => Recursive(k => k.ParameterDictionary);
        public IList<AbstractCondition> ConditionsRecursive => Recursive(k => k.conditions);
        /// <summary>
        /// Connectors are not in ModelAndPortInstances, so the connections held in each connector's
        /// own kernel are added here explicitly; the recursion alone would miss them.
        /// </summary>
        public IList<Connection> ConnectionsRecursive => Recursive(k => k.connections.Concat(k.connectors.SelectMany(c => c.Kernel.connections)));
        /// <summary>
        /// Connectors of nested kernels are reached through submodels and ports. A connector's own
        /// kernel is not searched for further connectors.
        /// </summary>
        public IList<PortConnector> ConnectorsRecursive => Recursive(k => k.connectors);
        public IList<IVariableInstance> VariablesRecursive => Recursive(k => k.VariableDictionary);
        public IReadOnlyList<IVariableInstance> VariablesRecursiveExcludePorts => Recursive(k => k.VariableDictionary, false);
        public IReadOnlyList<IParameterInstance> ParametersRecursiveExcludePorts => Recursive(k => k.ParameterDictionary, false);
        public IList<ExternalDllInterface> ExternalDllInterfacesRecursive => Recursive(k => k.externals);
        public IList<Trend> TrendsRecursive => Recursive(k => k.trends);
        #endregion

        #region Queries
        /// <summary>
        /// True if any child sits in any of Dictionaries. Fluid types and graphical objects do not
        /// count.
        /// </summary>
        public bool HaveSimObjects() => SimObjects.Any();

        public bool HaveSimObject(string name) => GetChildByName(name) != null;

        public bool HaveSubmodel(string name) => modelInstanceDictionary.Contains(name);

        public ISimObject GetSimObject(string name) => GetChildByName(name);

        /// <summary>
        /// A null or empty name returns null without scanning. Otherwise every child is scanned
        /// linearly, and the first case-insensitive match in Dictionaries order wins.
        /// </summary>
        public ISimObject GetChildByName(string name) =>
            string.IsNullOrEmpty(name) ? null : SimObjects.FirstOrDefault(o => string.Equals(o.Name, name, StringComparison.OrdinalIgnoreCase));

        /// <summary>
        /// Falls back to matching OriginalSubmodelLastName, looking at submodels before ports.
        /// Other kinds of children are not checked in the fallback.
        /// </summary>
        public ISimObject GetChildBySubmodelName(string name) => GetChildByName(name) ?? GetSubModelByOriginalSubmodelLastName(name);

        public ModelBase GetSubModelByOriginalSubmodelLastName(string name) =>
            ModelAndPortInstances.FirstOrDefault(m => string.Equals(m.OriginalSubmodelLastName, name, StringComparison.OrdinalIgnoreCase));

        public bool TryGetSimObject(string name, out ISimObject simObject) => (simObject = GetChildByName(name)) != null;

        /// <summary>
        /// Looks only among parameters. A variable or equation with the same name is not returned.
        /// </summary>
        public IParameterInstance GetParameter(string name) => ParameterDictionary.TryGetSimObject(name, out var parameter) ? parameter : null;

        /// <summary>
        /// Returns the first parameter of the type in dictionary order, or null if there is none.
        /// </summary>
        public IParameterInstance GetParameterByType(ParameterDataType type) => ParameterDictionary.FirstOrDefault(p => p.ParameterDataType == type);

        public bool TryGetParameter(string name, out IParameterInstance parameter) => ParameterDictionary.TryGetSimObject(name, out parameter);

        public bool TryGetCondition(string name, out AbstractCondition condition) => conditions.TryGetSimObject(name, out condition);

        public bool TryGetConnection(string name, out Connection connection) => connections.TryGetSimObject(name, out connection);

        public bool TryGetVariable(string name, out IVariableInstance variable) => VariableDictionary.TryGetSimObject(name, out variable);

        public bool TryGetEquation(string name, out Equation equation) => equations.TryGetSimObject(name, out equation);

        public bool TryGetExternalDllInterface(string name, out ExternalDllInterface externalDllInterface) => externals.TryGetSimObject(name, out externalDllInterface);

        /// <summary>Looks in the given dictionary, then in the same kind of dictionary of each submodel and port, recursively.</summary>
        public bool TryGetSimObjectRecursive<T>(IReadOnlySimObjectDictionary<T> simObjects, string name, out T simObject) where T : class, ISimObject
        {
            // A hit in the given dictionary wins before any descendant is searched.
            if (simObjects.TryGetSimObject(name, out simObject))
            {
                return true;
            }

            foreach (var submodel in ModelAndPortInstances)
            {
                // In each child kernel, takes the first dictionary in Dictionaries order whose
                // element type is T. A child with no dictionary of that kind is skipped; its
                // subtree is not searched. The search is depth-first and returns on the first hit.
                var dictionary = submodel.Kernel.Dictionaries.OfType<IReadOnlySimObjectDictionary<T>>().FirstOrDefault();
                if (dictionary != null && submodel.Kernel.TryGetSimObjectRecursive(dictionary, name, out simObject))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>The connection model in the connectors whose referenced (hidden) model has the name.</summary>
        public static bool GetConnectorFromReferenceModelInstance(IReadOnlySimObjectDictionary<PortConnector> connectors, string name, out PortConnector connector)
        {
            // Connectors that are not ConnectionModel are ignored. Because string.Equals(null,
            // null) is true, a null name matches a connection model with no referenced model.
            connector = connectors.FirstOrDefault(c => c is ConnectionModel model && string.Equals(model.ReferencedModelInstance?.Name, name, StringComparison.OrdinalIgnoreCase));
            return connector != null;
        }

        /// <summary>
        /// Returns the original name when it is free, else root followed by the first free number from the
        /// starting number (names of children and graphical objects are taken).
        /// </summary>
        public string UniqueName(string root, string originalName = null, int nameStartingNumber = 1)
        {
            // A null, empty or taken original name falls through to numbering.
            if (!string.IsNullOrEmpty(originalName) && !IsNameInUse(originalName))
            {
                return originalName;
            }

            // The loop has no upper bound and ends at the first free name. For example, with root
            // "Var", start 1 and Var1 and Var2 taken, it returns "Var3". Invariant culture keeps
            // the digits plain whatever the locale.
            for (var i = nameStartingNumber; ; i++)
            {
                var name = root + i.ToString(CultureInfo.InvariantCulture);
                if (!IsNameInUse(name))
                {
                    return name;
                }
            }
        }

        /// <summary>
        /// Children are compared ignoring case through GetChildByName; graphical objects are
        /// compared by the key rule of that dictionary.
        /// </summary>
        private bool IsNameInUse(string name) => HaveSimObject(name) || Owner.GraphicalObjectsDictionary.ContainsKey(name);
        #endregion

        #region Adding children
        /// <summary>Graphical objects go to the owner's graphical objects; everything else to the dictionary of its kind.</summary>
        public void AddChild(ISimObject simObject)
        {
            // A VariableReference is graphical, yet it is kept in variableReferences so name
            // lookups and recursive searches can find it.
            if (simObject is ICanvasGraphicalObject graphicalObject && !(simObject is VariableReference))
            {
                Owner.GraphicalObjectsDictionary.Add(graphicalObject.Name, graphicalObject);
            }
            else
            {
                AddSimObject(simObject);
            }
        }

        /// <summary>
        /// The key is the object's name at the time it is added. A later rename must therefore
        /// remove and re-add the object, which RenameChild does.
        /// </summary>
        public void AddSimObject(ISimObject simObject) => DictionaryOf(simObject).Add(simObject.Name, simObject);

        /// <summary>
        /// Hands back the same object with its own static type, so the factory methods below can
        /// add and return it in one expression.
        /// </summary>
        private T Add<T>(T simObject) where T : ISimObject
        {
            AddSimObject(simObject);
            return simObject;
        }

        /// <summary>Fluid types are not children; they are kept in their own dictionary.</summary>
        public void AddHiddenSimObject(ISimObject simObject)
        {
            if (simObject is FluidType fluidType)
            {
                fluidTypes.Add(fluidType.Name, fluidType);
            }
        }

        /// <summary>
        /// Removes by the object's current name. Other kinds of objects are ignored, as in
        /// AddHiddenSimObject.
        /// </summary>
        public void RemoveHiddenSimObject(ISimObject simObject)
        {
            if (simObject is FluidType)
            {
                fluidTypes.Remove(simObject.Name);
            }
        }

        public ModelBase AddModel(string name) => AddModel(name, ModelImplementationType.ModelInstance);

        public ModelBase AddModel(string name, ModelImplementationType implementationType) => AddModel(name, null, implementationType);

        /// <summary>
        /// A null name becomes the first free "Model" number, for example "Model1".
        /// </summary>
        public ModelBase AddModel(string name, PrimaryKey newModelType, ModelImplementationType implementationType) =>
            Add(ModelFactory.CreateModel(Owner, name ?? UniqueName("Model"), implementationType, newModelType));

        /// <summary>A model instance of the library model, not yet added.</summary>
        public ModelInstance CreateModel(LmModelBase modelTemplate, string name) =>
            (ModelInstance)ModelFactory.CreateModel(Owner, name ?? UniqueName(modelTemplate.Name), modelTemplate, ModelImplementationType.ModelInstance, true);

        public ModelBase AddExtendingSubmodel(LmModelBase modelTemplate, string name) => Add(CreateModel(modelTemplate, name));

        public ModelInstance AddModelInstance(string name, PrimaryKey newModelType) => (ModelInstance)AddModel(name, newModelType, ModelImplementationType.ModelInstance);

        public IModelInstance AddModelInstance(string name, LmModelBase source) => (IModelInstance)Add(CreateModel(source, name));

        public void AddModelInstance(ModelInstance modelInstance) => AddSimObject(modelInstance);

        /// <summary>
        /// Unlike the other add methods, the name is used as given; a null name does not get a
        /// generated one.
        /// </summary>
        public ModelInstance AddNewModelInstance(string name, NameKey newModelType) => Add(new ModelInstance(Owner, name, newModelType));

        public PortInstance AddPort(string name, PrimaryKey type) => Add(new PortInstance(Owner, name ?? UniqueName("Port"), type));

        public void AddPortInstance(PortInstance port) => AddSimObject(port);

        /// <summary>
        /// The cast to ModelBase throws InvalidCastException for any other type.
        /// </summary>
        public void ReplacePortInstance(string name, ISimObject portInstance) => portInstanceDictionary.Replace(name, (ModelBase)portInstance);

        /// <summary>
        /// The name is always numbered from the template name: a template "Inlet" gives "Inlet1",
        /// or the next free number if that is taken.
        /// </summary>
        public ModelBase AddConnector(LmModelBase portTemplate) =>
            Add(ModelFactory.CreateModel(Owner, UniqueName(portTemplate.Name), portTemplate, ModelImplementationType.PortConnector, true));

        public void AddConnector(PortConnector connector) => AddSimObject(connector);

        /// <summary>A connection model over a hidden model of the named model type.</summary>
        public PortConnector AddConnectionModel(string name, string usingModelTypeName, string hiddenModelName) =>
            AddConnectionModel(name, Add(CreateModel(((Flowsheet)Owner).FindModelType(usingModelTypeName), hiddenModelName)));

        /// <summary>
        /// Owner must be an IFlowsheet and usedModel an IModelInstance; otherwise the casts throw.
        /// A null name becomes a "Connector" number.
        /// </summary>
        public PortConnector AddConnectionModel(string name, IModelBase usedModel) =>
            Add(new ConnectionModel((IFlowsheet)Owner, name ?? UniqueName("Connector"), (IModelInstance)usedModel));

        public IVariableInstance AddVariable(string name) => AddVariable(name, null);

        /// <summary>
        /// A null name becomes a "Var" number, and varType may be null (see the one-argument
        /// overload).
        /// </summary>
        public IVariableInstance AddVariable(string name, string varType) => Add(new VariableInstance(Owner, name ?? UniqueName("Var"), varType));

        public void AddVariable(VariableInstance variable) => AddSimObject(variable);

        public Parameter AddParameter(string name) => Add(new Parameter(Owner, name ?? UniqueName("Param")));

        public void AddParameter(Parameter parameter) => AddSimObject(parameter);

        public void AddCondition(AbstractCondition condition) => AddSimObject(condition);

        public IEquation AddEquation(string name, string formula) => Add(new EquationInstance(Owner, name ?? UniqueName("Eqn"), formula));

        public void AddEquation(Equation equation) => AddSimObject(equation);

        /// <summary>
        /// Replaces an equation of the same name instead of adding a second one. This bypasses
        /// DictionaryOf because the target dictionary is known.
        /// </summary>
        public void AddOrUpdateEquation(Equation equation) => equations.AddOrUpdate(equation.Name, equation);

        public Connection AddConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo, bool internalConnection) =>
            Add(new Connection(Owner, name ?? UniqueName("Connection"), connectionType, connectionFrom, connectionTo, internalConnection));

        public void AddConnection(Connection connection) => AddSimObject(connection);

        public ExternalDllInterface AddExternalDllInterface(string name) => AddExternalDllInterface(name, string.Empty, string.Empty);

        public ExternalDllInterface AddExternalDllInterface(string name, string dllName, string className) =>
            Add(new ExternalDllInterface(Owner, name ?? UniqueName("External"), dllName, className));

        public void AddExternalDllInterface(ExternalDllInterface externalDllInterface) => AddSimObject(externalDllInterface);

        /// <summary>
        /// With a null newName the source name is used as the numbering root, so copying "Pump"
        /// gives "Pump1" or the next free number. AddChild sends graphical copies to the owner's
        /// graphical objects.
        /// </summary>
        public ISimObject CopyChild(ISimObject source, string newName)
        {
            var child = source.CopyItem(Owner, newName ?? UniqueName(source.Name));
            AddChild(child);
            return child;
        }

        /// <summary>
        /// The library template's children as simulation instances: parameters, conditions, variables,
        /// equations, ports, submodels and externals.
        /// </summary>
        public void CopyConstructorChildren(LibraryModelKernel source, bool instantiate)
        {
            // The order is parameters, conditions, variables, equations, ports, submodels, then
            // externals; each step runs through the owner's own creation methods.
            var template = source.Owner;
            Owner.CopyParametersFromTemplate(template, null);
            Owner.CopyConditionsFromTemplate(template);
            // Only VariableTemplate entries are instantiated; other entries in the source variable
            // dictionary are skipped.
            foreach (var variableTemplate in source.VariableDictionary.OfType<VariableTemplate>())
            {
                Owner.CreateVariableInstance(variableTemplate);
            }

            Owner.CopyEquationsFromTemplate(template);
            // Only PortType entries become port instances, each given its own empty list.
            foreach (var portTemplate in source.PortTemplateDictionary.OfType<PortType>())
            {
                Owner.CreatePortInstance(portTemplate, new List<string>());
            }

            foreach (var submodelTemplate in source.ModelTemplateDictionary)
            {
                Owner.CreateSubModelInstance(submodelTemplate);
            }

            Owner.CopyExternalDllFromTemplate(template);
        }

        public void UpdateAllowChildrenTypesProperties(ModelImplementationType implementationType)
        {
            // A port may hold variables but no equations, submodels, ports or externals, and only
            // ports allow line styles. AllowConnections is left unchanged.
            var isPort = ModelBase.IsPort(implementationType);
            AllowVariables = true;
            AllowEquations = AllowSubmodels = AllowPorts = AllowExternals = !isPort;
            Owner.AllowLineStyles = isPort;
        }

        public void UpdateSolverVariableNames()
        {
            foreach (var variable in VariableDictionary)
            {
                // Variables without a state are skipped. The recursion goes through submodels and
                // ports but not through connectors.
                variable.VariableState?.UpdateSolverVariableNames();
            }

            foreach (var submodel in ModelAndPortInstances)
            {
                submodel.Kernel.UpdateSolverVariableNames();
            }
        }
        #endregion

        #region Removing children
        public void RemoveSimObject(string name)
        {
            // The lookup ignores case, but removal uses the name as passed. An unknown name does
            // nothing.
            var simObject = GetChildByName(name);
            if (simObject != null)
            {
                DictionaryOf(simObject).Remove(name);
            }
        }

        public void RemoveChild(ISimObject child) => RemoveSimObject(child.Name);

        public void RemoveModel(ModelBase model) => RemoveSimObject(model.Name);

        public void RemoveSubmodel(IModelBase model) => RemoveSimObject(model.Name);

        /// <summary>
        /// A plot is removed from whichever dictionary DictionaryOf picks for its type, others by
        /// default.
        /// </summary>
        public void RemovePlot(IPlot plot) => RemoveSimObject(plot.Name);

        /// <summary>The connectors of the port's flowsheet let go of the port.</summary>
        public static void RemovePortFromConnector(PortInstance port)
        {
            // The port's owner's owner is taken as the flowsheet. If either owner is null or not a
            // ModelBase, the loop runs over an empty list. ToList fixes the set of connectors
            // before any reset runs.
            var flowsheet = port.Owner?.Owner as ModelBase;
            foreach (var connector in flowsheet?.ModelConnectorDictionary.ToList() ?? new List<PortConnector>())
            {
                // Both checks run, so a connector with this port at both ends has both ends reset.
                if (connector.FromPort?.SimObject == port)
                {
                    connector.ResetFromPort(port.IsPortElement);
                }

                if (connector.ToPort?.SimObject == port)
                {
                    connector.ResetToPort(port.IsPortElement);
                }
            }
        }

        /// <summary>Renames the child, keeping it under its new name; a taken name is refused when nameCheck is set.</summary>
        public ISimObject RenameChild(string oldName, string newName, bool nameCheck)
        {
            // A missing child throws KeyNotFoundException rather than returning null.
            var child = GetChildByName(oldName) ?? throw new KeyNotFoundException("Model(" + Owner.Name + ") has no child " + oldName);
            // A rename that only changes case, such as "pump" to "Pump", skips the check, since
            // the name in use would be the child itself.
            if (nameCheck && !string.Equals(oldName, newName, StringComparison.OrdinalIgnoreCase) && IsNameInUse(newName))
            {
                throw new ArgumentException("RenameChild: '" + newName + "' already exists in this model: '" + Owner.Name + "'", nameof(newName));
            }

            // The entry is removed under the old name before Name changes, then re-added so its
            // key follows the new name.
            DictionaryOf(child).Remove(oldName);
            child.Name = newName;
            AddSimObject(child);
            return child;
        }

        /// <summary>
        /// Pre-deletes the children this model owns and empties the kernel (a connector's shared variable
        /// and parameter dictionaries are let go, not emptied).
        /// </summary>
        public void PreDelete()
        {
            // Only children owned by this kernel's Owner are pre-deleted. The list is taken before
            // any PreDelete call, so the loop works on a fixed set.
            foreach (var simObject in SimObjects.Where(o => o.Owner == Owner).ToList())
            {
                simObject.PreDelete();
            }

            // These two are replaced rather than cleared, so any object still holding the old
            // instances keeps their entries.
            VariableDictionary = new SimObjectDictionary<IVariableInstance>();
            ParameterDictionary = new SimObjectDictionary<IParameterInstance>();
            modelInstanceDictionary.Clear();
            portInstanceDictionary.Clear();
            connectors.Clear();
            equations.Clear();
            conditions.Clear();
            connections.Clear();
            externals.Clear();
            variableReferences.Clear();
            trends.Clear();
            trendReferences.Clear();
            profiles.Clear();
            others.Clear();
            // Fluid types are cleared but were not pre-deleted, because SimObjects does not
            // include them.
            fluidTypes.Clear();
        }
        #endregion
    }
}
