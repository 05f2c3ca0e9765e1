using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Groups;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;

namespace SimCentral.Server.LibraryManagement.Engineering.Models
{
    [DebuggerDisplay("{Owner.Name} {Owner.Implementation} {Owner.ModelType} ModelKernel")]
    public partial class ModelKernel
    {
        private readonly SimObjectListDictionary<ISimObject> children = new SimObjectListDictionary<ISimObject>();
        private readonly LmSimObjectDictionary<IParameter> parameterDictionary = new LmSimObjectDictionary<IParameter>();
        private readonly LmSimObjectDictionary<IAbstractCondition> conditionDictionary = new LmSimObjectDictionary<IAbstractCondition>();
        private readonly LmSimObjectDictionary<IConnection> connectionDictionary = new LmSimObjectDictionary<IConnection>();
        private readonly SimObjectListDictionary<IVariable> variableDictionary = new SimObjectListDictionary<IVariable>();
        private readonly LmSimObjectDictionary<ILmEquation> equationDictionary = new LmSimObjectDictionary<ILmEquation>();
        private readonly LmSimObjectDictionary<LmModelBase> modelTemplateDictionary = new LmSimObjectDictionary<LmModelBase>();
        private readonly LmSimObjectDictionary<LmModelBase> portTemplateDictionary = new LmSimObjectDictionary<LmModelBase>();
        private readonly LmSimObjectDictionary<ExternalDllInterface> externalDllInterfaceDictionary = new LmSimObjectDictionary<ExternalDllInterface>();
        private readonly LmSimObjectDictionary<FluidType> fluidTypesDictionary = new LmSimObjectDictionary<FluidType>();
        private readonly LmSimObjectDictionary<CustomMessageType> customMessageTypeDictionary = new LmSimObjectDictionary<CustomMessageType>();
        private readonly LmSimObjectDictionary<IGroup> groupsDictionary = new LmSimObjectDictionary<IGroup>();

        private readonly LmSimObjectDictionary<LmModelBase> allSubmodelsDictionary = new LmSimObjectDictionary<LmModelBase>();
        private readonly Dictionary<DictionaryKey, ISimObjectDictionary> keyTypeToDictionaryMap = new Dictionary<DictionaryKey, ISimObjectDictionary>();
        
        public ModelKernel(LmModelBase owner)
        {
            Owner = owner;
            InitializeSimObjectDictionaryMap();
        }

        private void InitializeSimObjectDictionaryMap()
        {
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyParameter, parameterDictionary);
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyConnection, connectionDictionary);
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyExternal, externalDllInterfaceDictionary);

            AddVariableKey();
            AddEquationKey();
            AddModelKey();
            AddConditionKey();
            AddPortKey();
            
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyCustomMessageType, customMessageTypeDictionary);
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyGroup, groupsDictionary);
        }

        private void AddVariableKey()
        {
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyVariable, variableDictionary);
        }
        
        private void AddEquationKey()
        {
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyEquation, equationDictionary);
        }

        private void AddPortKey()
        {
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyPortTemplate, portTemplateDictionary);
        }

        private void AddModelKey()
        {
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyModelTemplate, modelTemplateDictionary);
        }

        private void AddConditionKey()
        {
            keyTypeToDictionaryMap.Add(DictionaryKey.KeyCondition, conditionDictionary);
        }

        #region Dictionaries Properties with readonly access to collections
        public ILmReadOnlySimObjectDictionary<IParameter> ParameterDictionary => parameterDictionary;
        public ILmReadOnlySimObjectDictionary<IAbstractCondition> ConditionDictionary => conditionDictionary;
        public ILmReadOnlySimObjectDictionary<IConnection> ConnectionDictionary => connectionDictionary;
        public IReadOnlySimObjectListDictionary<IVariable> VariableDictionary => variableDictionary;
        public ILmReadOnlySimObjectDictionary<ILmEquation> EquationDictionary => equationDictionary;
        public ILmReadOnlySimObjectDictionary<LmModelBase> ModelTemplateDictionary => modelTemplateDictionary;
        public ILmReadOnlySimObjectDictionary<LmModelBase> PortTemplateDictionary => portTemplateDictionary;
        public ILmReadOnlySimObjectDictionary<LmModelBase> AllSubmodelsDictionary => allSubmodelsDictionary;
        public ILmReadOnlySimObjectDictionary<ExternalDllInterface> ExternalDllInterfaceDictionary => externalDllInterfaceDictionary;
        public ILmReadOnlySimObjectDictionary<FluidType> FluidTypesDictionary => fluidTypesDictionary;
        public ILmReadOnlySimObjectDictionary<CustomMessageType> CustomMessageTypeDictionary => customMessageTypeDictionary;
        public ILmReadOnlySimObjectDictionary<IGroup> GroupsDictionary => groupsDictionary;

        /// <summary>
        /// Gets a Dictionary on LmModelBase based on original model type (Condition, Variable, etc)
        /// </summary>
        public ISimObjectDictionary GetSimObjectDictionaryOfType(Type type)
        {
            return keyTypeToDictionaryMap[TypeId.GetKeyType(type)];
        }

        public bool TryGetSimObjectRecursive<T>(ILmReadOnlySimObjectDictionary<T> simObjects, string name, out T simObject) where T : ISimObject
        {
            if (simObjects.TryGetSimObject(name, out simObject))
            {
                return true;
            }

            foreach (var subModel in AllSubmodelsDictionary)
            {
                var simObjectDictionary = subModel.KernelDeprecated.GetSimObjectDictionaryOfType(typeof(T)) as ILmReadOnlySimObjectDictionary<T>;
                if (subModel.KernelDeprecated.TryGetSimObjectRecursive(simObjectDictionary, name, out simObject))
                {
                    return true;
                }
            }

            return false;
        }

        public bool TryGetSimObjectRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out List<T> simObject) where T : ISimObject
        {
            if (simObjects.TryGetSimObjects(name, out simObject))
            {
                return true;
            }

            foreach (var subModel in AllSubmodelsDictionary)
            {
                var simObjectDictionary = subModel.KernelDeprecated.GetSimObjectDictionaryOfType(typeof(T)) as IReadOnlySimObjectListDictionary<T>;
                if (subModel.KernelDeprecated.TryGetSimObjectRecursive(simObjectDictionary, name, out simObject))
                {
                    return true;
                }
            }

            return false;
        }

        public bool TryGetSimObjectRecursive<T>(IReadOnlySimObjectListDictionary<T> simObjects, string name, out T simObject) where T : ISimObject
        {
            if (simObjects.TryGetSimObject(name, out simObject))
            {
                return true;
            }

            foreach (var subModel in AllSubmodelsDictionary)
            {
                var simObjectDictionary = subModel.KernelDeprecated.GetSimObjectDictionaryOfType(typeof(T)) as IReadOnlySimObjectListDictionary<T>;
                if (subModel.KernelDeprecated.TryGetSimObjectRecursive(simObjectDictionary, name, out simObject))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        #region Read From views
        public IEnumerable<LmModelBase> ModelAndPortTemplates => ModelTemplateDictionary.Concat(PortTemplateDictionary);

        private IEnumerable<LmModelBase> ModelsDeprecated => SimObjects.OfType<LmModelBase>();

        public IEnumerable<LmModelBase> ImmediateSubmodels => ModelsDeprecated.Where(e =>
            e.Implementation == LmModelImplementationType.TemplateModel ||
            e.Implementation == LmModelImplementationType.InstanceModel ||
            e.Implementation == LmModelImplementationType.ModelReference ||
            e.Implementation == LmModelImplementationType.SpecializedModelReference);

        public IList<IParameter> ParametersRecursive
        {
            get
            {
                var parameters = parameterDictionary.CloneValues();
                foreach (var submodel in AllSubmodelsDictionary)
                {
                    parameters.AddRange(submodel.ParametersRecursive);
                }
                return parameters;
            }
        }

        public IList<IAbstractCondition> ConditionsRecursive
        {
            get
            {
                var conditions = conditionDictionary.CloneValues();
                foreach (var submodel in AllSubmodelsDictionary)
                {
                    conditions.AddRange(submodel.ConditionsRecursive);
                }
                return conditions;
            }
        }

        public IList<IConnection> ConnectionsRecursive
        {
            get
            {
                var connections = connectionDictionary.CloneValues();
                foreach (var submodel in AllSubmodelsDictionary)
                {
                    connections.AddRange(submodel.ConnectionsRecursive);
                }
                return connections;
            }
        }

        public List<IVariable> VariablesRecursive
        {
            get
            {
                var variables = variableDictionary.AllValues;
                foreach (var submodel in AllSubmodelsDictionary)
                {
                    variables.AddRange(submodel.VariablesRecursive);
                }
                return variables;
            }
        }

        public IList<LmModelBase> PortsRecursive
        {
            get
            {
                var ports = portTemplateDictionary.CloneValues();
                foreach (var submodel in AllSubmodelsDictionary)
                {
                    ports.AddRange(submodel.PortsRecursive);
                }
                return ports;
            }
        }

        /// <summary>
        /// Return a non-distinct list of all submodels and their submodels, excluding ports
        /// </summary>
        public IList<LmModelBase> SubmodelsRecursive
        {
            get
            {
                var submodels = allSubmodelsDictionary.Where(b => !(b is PortType)).ToList();

                foreach (var subModel in allSubmodelsDictionary.Where(b => !(b is PortType)))
                {
                    submodels.AddRange(subModel.SubmodelsRecursive);
                }
                return submodels;
            }
        }

        public IList<ExternalDllInterface> ExternalDllInterfacesRecursive
        {
            get
            {
                var externalDllInterfaces = externalDllInterfaceDictionary.ToList();
                foreach (var submodel in AllSubmodelsDictionary)
                {
                    externalDllInterfaces.AddRange(submodel.ExternalDllInterfacesRecursive);
                }
                return externalDllInterfaces;
            }
        }

        private static bool IsPort(LmModelImplementationType implementationType) => implementationType == LmModelImplementationType.PortModel || implementationType == LmModelImplementationType.PortModelInstance;

        public static bool IsPortTemplate(ISimObject simObject)
        {
            var m = simObject as LmModelBase;
            if (m == null)
            {
                return false;
            }

            return m.Implementation == LmModelImplementationType.PortModel;
        }

        public bool IsPortInstance(string name)
        {
            return IsPortInstance(GetSimObject(name));
        }

        public static bool IsPortInstance(ISimObject simObject)
        {
            var m = simObject as LmModelBase;
            if (m == null)
            {
                return false;
            }

            return m.Implementation == LmModelImplementationType.PortModelInstance;
        }
        #endregion

        #region Have object BOOLEAN queries, using the have nomenclature to highlight distinction not have. Have query
        public bool HaveSimObjects()
        {
            return children.Any();
        }

        public bool HaveSimObject(string name)
        {
            AssertUtilities.IsNotNullOrEmpty(name);
            return children.Contains(name);
        }

        public bool HaveSimObject(long objectId)
        {
            return children.Contains(objectId);
        }

        public bool HaveSubmodel(string name)
        {
            AssertUtilities.IsNotNullOrEmpty(name);
            return children.OfType<LmModelBase>().Any(submodel => string.Equals(submodel.OriginalSubmodelLastName, name, StringComparison.OrdinalIgnoreCase));
        }

        public List<ISimObject> GetSimObjects(string name)
        {
            AssertUtilities.IsTrue(HaveSimObject(name));
            return children[name];
        }

        public ISimObject GetSimObject(string name)
        {
            AssertUtilities.IsTrue(HaveSimObject(name));
            return children[name][0];
        }

        public ISimObject GetSimObject(long objectId)
        {
            AssertUtilities.IsTrue(HaveSimObject(objectId));
            return children.GetSimObject(objectId);
        }

        public bool TryGetSimObjects(string name, out List<ISimObject> simObject)
        {
            return children.TryGetSimObjects(name, out simObject);
        }

        public bool TryGetSimObject(string name, out ISimObject simObject)
        {
            return children.TryGetSimObject(name, out simObject);
        }

        public static bool TryGetSimObject<T>(ILmReadOnlySimObjectDictionary<T> simObjectDictionary, string name, out T simObject) where T : ISimObject
        {
            return simObjectDictionary.TryGetSimObject(name, out simObject);
        }

        public static bool TryGetSimObjects<T>(IReadOnlySimObjectListDictionary<T> simObjectDictionary, string name, out List<T> simObjects) where T : ISimObject
        {
            return simObjectDictionary.TryGetSimObjects(name, out simObjects);
        }

        public static bool TryGetSimObject<T>(IReadOnlySimObjectListDictionary<T> simObjectDictionary, string name, out T simObject) where T : ISimObject
        {
            return simObjectDictionary.TryGetSimObject(name, out simObject);
        }

        public bool HaveParameter(string name)
        {
            AssertUtilities.IsNotNullOrEmpty(name);
            return ParameterDictionary.Contains(name);
        }

        public bool HaveCondition(string name) => ConditionDictionary.Contains(name);

        public bool HaveVariable(string name)
        {
            AssertUtilities.IsNotNullOrEmpty(name);
            return VariableDictionary.Contains(name);
        }

        public bool HaveScalarVariable(string name)
        {
            return VariableDictionary.TryGetSimObjects(name, out var list) && list.Any(v => string.IsNullOrEmpty(v.Dimension));
        }
        #endregion

        #region Get object Object Queries
        public IParameter GetParameter(string name)
        {
            AssertUtilities.IsTrue(HaveParameter(name));
            return ParameterDictionary[name];
        }

        public List<IVariable> GetVariable(string name)
        {
            AssertUtilities.IsTrue(HaveVariable(name));
            return VariableDictionary[name];
        }
        #endregion

        #region Try Object from list object Query
        public bool TryGetParameter(string name, out IParameter parameter)
        {
            return TryGetSimObject(ParameterDictionary, name, out parameter);
        }

        public bool TryGetCondition(string name, out IAbstractCondition abstractCondition) => TryGetSimObject(ConditionDictionary, name, out abstractCondition);

        public bool TryGetConnection(string name, out IConnection connection) => TryGetSimObject(ConnectionDictionary, name, out connection);

        public bool TryGetVariable(string name, out List<IVariable> variable)
        {
            return TryGetSimObjects(VariableDictionary, name, out variable);
        }

        public bool TryGetVariable(string name, out IVariable variable)
        {
            return TryGetSimObject(VariableDictionary, name, out variable);
        }

        public bool TryGetEquation(string name, out ILmEquation equation) => TryGetSimObject(EquationDictionary, name, out equation);

        public bool TryGetExternalDllInterface(string name, out ExternalDllInterface externalDllInterface)
        {
            return TryGetSimObject(ExternalDllInterfaceDictionary, name, out externalDllInterface);
        }
        #endregion

        #region Children
        /// <summary>
        /// Dictionary of all the children of this object (variables, submodels, etc)
        /// </summary>
        public SimObjectListDictionary<ISimObject> SimObjects => children;

        public IEnumerable<string> SimObjectNames => children.Names;

        public void AddChild(ISimObject simObject)
        {
            if (simObject.Owner != null && Owner != simObject.Owner)
            {
                throw new ArgumentException(StringUtilities.FormatWith(
                    "ModelKernel.AddChild this owner {0} does not match the child owner {1}",
                    Owner.PrimaryKey.FullName, simObject.Owner.PrimaryKey.FullName));
            }

            var graphicalObject = simObject as LmGraphicalObject;
            if (graphicalObject == null)
            {
                AddSimObject(simObject);
            }
            else
            {
                Owner.GraphicalObjectsDictionary.Add(graphicalObject.Name, graphicalObject);
            }
        }

        public LmModelBase AddModel(string name, PrimaryKey newModelType, LmModelImplementationType implementationType)
        {
            var isTemplate = Owner.IsTemplate();
            var isTemplateType = LmModelBase.IsTemplateImplementationType(implementationType);

            AssertUtilities.IsTrue(!isTemplateType || isTemplate, "A template cannot be added to an instance.");
            AssertUtilities.IsTrue(!isTemplate || isTemplateType, "An instance cannot be added to a template.");
            AssertUtilities.IsTrue(implementationType != LmModelImplementationType.UnknownImplementationType, "Model.ImplementationType.Unknown is not allowed.");

            if (!AllowSubmodels)
            {
                throw new InvalidOperationException(StringUtilities.FormatWith("Invalid Operation for the Implementation: {0}", Owner.Implementation));
            }

            if (string.IsNullOrEmpty(name))
            {
                var nameRoot = GetNameRoot(newModelType, implementationType);

                if (implementationType == LmModelImplementationType.ModelReference)
                {
                    nameRoot = "S";
                }

                if (!string.IsNullOrEmpty(nameRoot))
                {
                    var index = nameRoot.LastIndexOf('.');
                    if (index >= 0)
                    {
                        nameRoot = nameRoot.Substring(index + 1);
                    
                    }
                }

                name = UniqueName(nameRoot);
            }

            if (!ModelValidateMethods.ValidateNewName(Owner, name))
            {
                throw new ArgumentException(StringUtilities.FormatWith("Can't add a new model with name {0} to model {1}", name, Owner.Name), "name");
            }

            var model = ModelFactory.CreateModel(Owner, name, implementationType, newModelType);
            AddChild(model);
            Owner.SetNeedsSolveAnalyzeForTopObject();

            return model;
        }

        private static string GetNameRoot(PrimaryKey newModelType, LmModelImplementationType implementationType)
        {
            if (newModelType == null)
            {
                switch (implementationType)
                {
                    case LmModelImplementationType.PortModel:
                    case LmModelImplementationType.PortModelInstance:
                        return "Port";

                    case LmModelImplementationType.TemplateModel:
                    case LmModelImplementationType.InstanceModel:
                        return "Model";

                    default:
                        return "UnknownType";
                }
            }

            return newModelType.LastName;
        }

        public PortType AddPortDeclaration(string name, PrimaryKey type)
        {
            if (!AllowPorts)
            {
                throw new InvalidOperationException(
                    StringUtilities.FormatWith("Invalid Operation for the Implementation: {0}", Owner.Implementation));
            }

            if (!Owner.IsTemplate())
            {
                throw new InvalidOperationException(
                    StringUtilities.FormatWith("Only allowed to add Port Declarations to Model Types: {0}", Owner.Implementation));
            }

            var port = (PortType)AddModel(name, type, LmModelImplementationType.PortModel);
            port.Direction = LmModelDirectionType.Both;
            port.PortDeclarationConnections = LmModelBase.PortDeclarationConnectionsType.Single;
            return port;
        }

        public virtual LmModelBase AddModel(string name)
        {
            var implementationType = Owner.Implementation;
            return AddModel(name, implementationType);
        }

        public LmModelBase AddModel(string name, LmModelImplementationType implementationType)
        {
            if (!AllowSubmodels)
            {
                throw new InvalidOperationException(
                    StringUtilities.FormatWith("Invalid Operation for the Implementation: {0}", implementationType));
            }

            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Custom");
            }

            var mb = ModelFactory.CreateModel(Owner, name, implementationType);

            AddChild(mb);
            return mb;
        }

        public ModelType AddModelTemplate(string name, LmModelBase source)
        {
            if (!Owner.IsTemplate())
            {
                throw new ArgumentException("Model.AddModelTemplate can only be invoked on a model templates");
            }

            return (ModelType)AddModel(name, source, LmModelImplementationType.TemplateModel);
        }

        public LmModelBase AddModel(string name, LmModelBase source, LmModelImplementationType targetImplementation)
        {
            if (!AllowSubmodels)
            {
                throw new InvalidOperationException(StringUtilities.FormatWith("Invalid Operation for the classification: {0}", Owner.Implementation));
            }

            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "Model has a null or blank name");
            }

            CheckName("Model", name);

            var mb = ModelFactory.CreateModel(Owner, name, source, targetImplementation, true);
            AddChild(mb);
            return mb;
        }

        private void CheckName(string typeName, string name)
        {
            if (children.TryGetSimObject(name, out var existingObject))
            {
                throw new ArgumentException(StringUtilities.FormatWith(
                    "{0}({1}) has the same name as an existing {2} in model {3}", typeName, name, existingObject.ItemType, Owner.Name), "name");
            }
        }
        
        private void CheckForDuplicateVariableName(string name)
        {
            if (children.TryGetSimObjects(name, out var listOfExisting) && string.IsNullOrEmpty(listOfExisting[0].ConditionName) && Owner.Implementation != LmModelImplementationType.TemplateModel)
            {
                throw new ArgumentException(StringUtilities.FormatWith("Variable({0}) has the same name as an existing Variable in model {1} for a different type", name, Owner.Name), "name");
            }
        }
        
        public IParameter AddParameter(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Param");
            }
            else
            {
                CheckName("Parameter", name);
            }

            var parameter = LmParameterShared.CreateLmParameter(Owner, name);
            AddChild(parameter);
            return parameter;
        }

        public ConditionTemplate AddConditionTemplate(string name) => AddConditionTemplate(name, null);

        public ConditionTemplate AddConditionTemplate(string name, string expression)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Cond");
            }
            else
            {
                CheckName("Condition", name);
            }

            var conditionTemplate = new ConditionTemplate(Owner, name, expression);
            AddChild(conditionTemplate);
            return conditionTemplate;
        }
        
        public IVariable AddVariable(string name) => AddVariable(name, null);

        public IVariable AddVariable(string name, string varType)
        {
            if (!AllowVariables)
            {
                throw new InvalidOperationException(StringUtilities.FormatWith("Invalid Operation for the Implementation: {0}", Owner.Implementation));
            }

            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Var");
            }
            else
            {
                CheckForDuplicateVariableName(name);
            }

            var variable = new VariableTemplate(Owner, name, varType);
            AddChild(variable);
            return variable;
        }
        
        public IVariable AddSystemVariable(string name, string varType)
        {
            if (!AllowVariables)
            {
                throw new InvalidOperationException(StringUtilities.FormatWith("Invalid Operation for the Implementation: {0}", Owner.Implementation));
            }

            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Var");
            }
            else
            {
                CheckForDuplicateVariableName(name);
            }

            var variable = new SystemVariableTemplate(Owner, name, varType);
            AddChild(variable);
            return variable;
        }

        public ExternalDllInterface AddExternalDllInterface(string name) => AddExternalDllInterface(name, null, null);

        public ExternalDllInterface AddExternalDllInterface(string name, string dllName, string className)
        {
            if (!AllowExternals)
            {
                throw new InvalidOperationException(StringUtilities.FormatWith("Invalid Operation for the Implementation: {0}", Owner.Implementation));
            }

            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Ext");
            }
            else
            {
                CheckName("ExternalDllInterface", name);
            }

            var externalDllInterface = new ExternalDllInterface(Owner, name, dllName, className);
            AddChild(externalDllInterface);
            return externalDllInterface;
        }

        public IConnection AddConnection(string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Conn");
            }
            else
            {
                CheckName("Connection", name);
            }

            var connection = ConnectionShared.CreateConnection(Owner, name, connectionType, connectionFrom, connectionTo);
            AddChild(connection);
            return connection;
        }

        public IConnection AddInternalConnection([NotNull] string name, string connectionType, RelativeKey connectionFrom, RelativeKey connectionTo)
        {
            CheckName("Connection", name);
            var connection = ConnectionShared.CreateInternalConnection(Owner, name, connectionType, connectionFrom, connectionTo);
            AddChild(connection);
            return connection;
        }

        public void CopyConstructorChildren(ModelKernel source, bool instantiate)
        {
            foreach (var simObject in source.SimObjects)
            {
                ISimObject newSimObject = null;

                if (simObject is LmModelBase srcSubModel)
                {
                    var classification = ModelCompileMethods.GetChildModelImplementationType(Owner, srcSubModel);

                    if (LmModelBase.IsTemplateImplementationType(classification))
                    {
                        newSimObject = ModelFactory.CreateModel(Owner, srcSubModel.Name, srcSubModel, classification, instantiate);

                        if (srcSubModel.Name != srcSubModel.OriginalSubmodelLastName)
                        {
                            newSimObject.OriginalSubmodelLastName = srcSubModel.OriginalSubmodelLastName;
                        }

                        if (newSimObject is ILmModelBase svcModel)
                        {
                            svcModel.ModelTypeParameter = srcSubModel.ModelTypeParameter;
                        }
                    }
                    else
                    {
                        newSimObject = ModelFactory.CreateModel(Owner, srcSubModel.OriginalSubmodelLastName, srcSubModel, classification, instantiate);
                    }
                }
                else
                {
                    if (simObject is VariableTemplate srcVariable)
                    {
                        // An expanded Instance of a Model Template or Port Template can have a Variable Template Copy
                        if (Owner.Implementation == LmModelImplementationType.TemplateModel || Owner.Implementation == LmModelImplementationType.PortModel)
                        {
                            newSimObject = new VariableTemplate(Owner, srcVariable.Name, srcVariable);
                        }
                    }
                    else
                    {
                        newSimObject = simObject.CopyItem(Owner, simObject.Name);
                    }
                }

                if (newSimObject != null)
                {
                    AddChild(newSimObject);
                }
            }
        }

        public void UpdateAllowChildrenTypesProperties(LmModelImplementationType implementationType)
        {
            if (IsPort(implementationType))
            {
                AllowVariables = true;
                AllowEquations = false;
                AllowSubmodels = false;
                AllowPorts = false;
                AllowExternals = false;

                Owner.AllowLineStyles = true;
            }
            else
            {
                AllowVariables = true;
                AllowEquations = true;
                AllowSubmodels = true;
                AllowPorts = true;
                AllowExternals = true;

                Owner.AllowLineStyles = false;
            }
        }

        public ILmEquation AddEquation(string name, string formula, bool runChecks)
        {
            if (!AllowEquations)
            {
                throw new InvalidOperationException(StringUtilities.FormatWith("Invalid Operation for the Implementation: {0}", Owner.Implementation));
            }

            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Eqn");
            }
            else
            {
                CheckName("Equation", name);
            }

            var equationObject = EquationFactory.Factory(Owner, name, formula);
            AddChild(equationObject);

            if (runChecks)
            {
                equationObject.CheckEquation();
            }

            return equationObject;
        }

        public string UniqueName(string root)
        {
            var i = 0;
            string name = null;

            do
            {
                ++i;
                var nextname = StringUtilities.FormatWith("{0}{1}", root, i);
                if (!children.Contains(nextname) && !Owner.GraphicalObjectsDictionary.ContainsKey(nextname))
                {
                    name = nextname;
                }
            }
            while (name == null);

            return name;
        }

        public ISimObject RemoveChild(string name)
        {
            if (!children.TryGetSimObjects(name, out var existingObjects))
            {
                throw new KeyNotFoundException(StringUtilities.FormatWith("Model({0}) doesn't have an existing child", name));
            }

            if (existingObjects.Count > 1)
            {
                throw new Exception("Cannot remove multiple object at once");
            }

            existingObjects[0].PreDelete();

            RemoveSimObject(name);
            Owner.PrimaryKeyDictionary.RemoveTree(existingObjects[0]);

            Owner.SetNeedsSolveAnalyzeForTopObject();
            return existingObjects[0];
        }

        public ISimObject RemoveChildById(string name, long objectId)
        {
            if (!children.TryGetSimObject(name, objectId, out var existingObject))
            {
                LogUtilities.LogDebug(StringUtilities.FormatWith("Model({0}) doesn't have an existing child", name));
                return null;
            }

            existingObject.PreDelete();

            RemoveSimObject(name, objectId);
            Owner.PrimaryKeyDictionary.RemoveTree(existingObject);

            Owner.SetNeedsSolveAnalyzeForTopObject();
            return existingObject;
        }

        public ISimObject CopyChild(ISimObject source, string newName)
        {
            if (source == null)
            {
                throw new ArgumentNullException("source", "Need to provide a source equation on Copy");
            }

            if (source is LmModelBase && string.IsNullOrEmpty(newName))
            {
                newName = UniqueName(source.Name);
            }

            if (!ModelValidateMethods.ValidateNewName(Owner, newName))
            {
                throw new ArgumentException(StringUtilities.FormatWith("Child({0}) has an invalid name in model {1}", newName, Owner.Name), newName);
            }

            var child = source.CopyItem(Owner, newName);
            AddChild(child);
            return child;
        }

        public void UpdateSolverVariableNames()
        {
            foreach (var o in SimObjects)
            {
                if (o is IVariable v)
                {
                    v.UpdateSolverVariableNames();
                }
                else if (o is LmModelBase submodel)
                {
                    submodel.KernelDeprecated.UpdateSolverVariableNames();
                }
            }
        }

        /// <summary>
        /// Gets the child with the given name; null when that child is a submodel that has a submodel name
        /// </summary>
        public ISimObject GetChildByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (children.TryGetSimObject(name, out var child))
            {
                if (child is LmModelBase submodel && submodel.SubmodelNameNotNull)
                {
                    return null;
                }
            }

            return child;
        }

        public List<ISimObject> GetChildrenByName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name", "GetChildByName(null)");
            }

            if (children.TryGetSimObjects(name, out var child))
            {
                if (child[0] is LmModelBase submodel && submodel.SubmodelNameNotNull)
                {
                    return null;
                }
            }

            return child;
        }

        /// <summary>
        /// Gets the child with the given name, or else the submodel with that original submodel name.
        /// </summary>
        public ISimObject GetChildBySubmodelName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            if (!children.TryGetSimObject(name, out var child))
            {
                child = AllSubmodelsDictionary.FirstOrDefault(o => o.OriginalSubmodelLastName.Equals(name, StringComparison.OrdinalIgnoreCase));
            }

            return child;
        }

        public IEnumerable<ISimObject> GetChildrenBySubmodelName(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return null;
            }

            return children.TryGetSimObjects(name, out var subModels) ? subModels : allSubmodelsDictionary.Where(o => o.OriginalSubmodelLastName.Equals(name, StringComparison.OrdinalIgnoreCase));
        }

        public ISimObject RenameChild(ISimObject child, string newName)
        {
            if (child == null)
            {
                throw new ArgumentNullException("simObject", "RenameChild: simObject is null");
            }

            var oldName = child.Name;

            if (string.IsNullOrEmpty(newName))
            {
                throw new ArgumentNullException("newName", "RenameChild: newName is null");
            }

            var isSameNameButDifferentCase = newName.Equals(oldName, StringComparison.OrdinalIgnoreCase);

            // Hard code for small case variable rename where the new name is same as old name...
            // Its not *new name*, but different case with variables
            if (!ModelValidateMethods.ValidateNewName(Owner, newName) && !isSameNameButDifferentCase)
            {
                throw new ArgumentException(StringUtilities.FormatWith("RenameChild: '{0}' already exists in this model: '{1}'", newName, Owner.Name), "newName");
            }

            LmModelBase.ValidateNameRule(newName, child);

            if (isSameNameButDifferentCase)
            {
                child.Name = newName;
            }
            else
            {
                if (!child.AllowDuplicates && children.Contains(newName))
                {
                    return child;
                }

                RemoveSimObject(oldName, child.ObjectId);
                child.Name = newName;

                try
                {
                    AddSimObject(child);
                }
                catch (Exception)
                {
                    child.Name = oldName;
                    AddSimObject(child);
                    throw;
                }
            }

            return child;
        }
        #endregion

        #region Properties
        public LmModelBase Owner { get; set; }

        #region Implementation Allowances
        public bool AllowVariables { get; set; }
        public bool AllowEquations { get; set; }
        public bool AllowSubmodels { get; set; }
        public bool AllowPorts { get; set; }
        public bool AllowExternals { get; set; }
        public bool AllowConnections { get; set; }
        #endregion
        #endregion
            
        #region Model Kernel Dictionary Methods

        public static bool IsModelTemplate(ISimObject simObject)
        {
            var m = simObject as LmModelBase;
            if (m == null)
            {
                return false;
            }

            return m.Implementation == LmModelImplementationType.TemplateModel;
        }

        public static bool IsModelInstance(ISimObject simObject)
        {
            var m = simObject as LmModelBase;
            if (m == null)
            {
                return false;
            }

            return m.Implementation == LmModelImplementationType.InstanceModel;
        }
        
        /// <summary>
        /// Some simObjects are not children and must be added to and removed from their own dictionaries
        /// </summary>
        public void AddHiddenSimObject(ISimObject simObject)
        {
            if (simObject is FluidType fluidType)
            {
                fluidTypesDictionary.Add(simObject.Name, fluidType);
            }
        }

        private void UpdateSequanceWhenParameter(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject is IParameter parameter)
            {
                if (parameterDictionary.Any())
                {
                    maxId = this.parameterDictionary.Max(item => item.SequenceId);
                }

                parameter.SequenceId = parameter.SequenceId != 0 ? parameter.SequenceId : ++maxId;
            }
        }

        private void UpdateSequenceIdForCondition(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject.ItemType == SimObject.ItemTypes.Condition)
            {
                if (conditionDictionary.Any())
                {
                    maxId = conditionDictionary.Max(item => item.SequenceId);
                }

                if (updatedSimObject.SequenceId == 0)
                {
                    updatedSimObject.SequenceId = ++maxId;
                }
            }
        }

        private void UpdateSequanceWhenConnection(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject is IConnection connection)
            {
                if (connectionDictionary.Any())
                {
                    maxId = this.connectionDictionary.Max(item => item.SequenceId);
                }

                connection.SequenceId = connection.SequenceId != 0 ? connection.SequenceId : ++maxId;
            }
        }

        private void UpdateSequanceWhenModelVariable(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject is IVariable variable)
            {
                if (variableDictionary.Any())
                {
                    maxId = this.variableDictionary.Max(item => item.SequenceId);
                }

                variable.SequenceId = variable.SequenceId != 0 ? variable.SequenceId : ++maxId;
            }
        }

        private void UpdateSequanceWhenModelEquation(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject is ILmEquation equation)
            {
                if (equationDictionary.Any())
                {
                    maxId = this.equationDictionary.Max(item => item.SequenceId);
                }

                equation.SequenceId = equation.SequenceId != 0 ? equation.SequenceId : ++maxId;
            }
        }

        private void UpdateSequanceWhenModelModel(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (IsModelTemplate(updatedSimObject) && updatedSimObject is LmModelBase model)
            {
                if (modelTemplateDictionary.Any())
                {
                    maxId = this.modelTemplateDictionary.Max(item => item.SequenceId);
                }

                model.SequenceId = model.SequenceId != 0 ? model.SequenceId : ++maxId;
            }
        }

        private void UpdateSequanceWhenModelPort(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (IsPortTemplate(updatedSimObject) && updatedSimObject is LmModelBase port)
            {
                if (portTemplateDictionary.Any())
                {
                    maxId = this.portTemplateDictionary.Max(item => item.SequenceId);
                }

                port.SequenceId = port.SequenceId != 0 ? port.SequenceId : ++maxId;
            }
        }

        private void UpdateSequanceWhenModelExternalDllInterface(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject is ExternalDllInterface externalDllInterface)
            {
                if (externalDllInterfaceDictionary.Any())
                {
                    maxId = this.externalDllInterfaceDictionary.Max(item => item.SequenceId);
                }

                externalDllInterface.SequenceId = externalDllInterface.SequenceId != 0 ? externalDllInterface.SequenceId : ++maxId;
            }
        }

        private void UpdateSequenceIdForCustomMessage(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject.ItemType == SimObject.ItemTypes.CustomMessage)
            {
                if (customMessageTypeDictionary.Any())
                {
                    maxId = customMessageTypeDictionary.Max(item => item.SequenceId);
                }

                if (updatedSimObject.SequenceId == 0)
                {
                    updatedSimObject.SequenceId = ++maxId;
                }
            }
        }

        private void UpdateSequenceIdForGroup(ISimObject updatedSimObject)
        {
            var maxId = 0;
            if (updatedSimObject.ItemType == SimObject.ItemTypes.Group)
            {
                if (groupsDictionary.Any())
                {
                    maxId = groupsDictionary.Max(item => item.SequenceId);
                }

                if (updatedSimObject.SequenceId == 0)
                {
                    updatedSimObject.SequenceId = ++maxId;
                }
            }
        }

        private void UpdateSimObjectSequenceId(ISimObject simObject)
        {
            UpdateSequanceWhenParameter(simObject);
            UpdateSequenceIdForCondition(simObject);
            UpdateSequanceWhenConnection(simObject);
            UpdateSequanceWhenModelVariable(simObject);
            UpdateSequanceWhenModelEquation(simObject);
            UpdateSequanceWhenModelModel(simObject);
            UpdateSequanceWhenModelPort(simObject);
            UpdateSequanceWhenModelExternalDllInterface(simObject);
            UpdateSequenceIdForCustomMessage(simObject);
            UpdateSequenceIdForGroup(simObject);
        }

        public void RemoveHiddenSimObject(ISimObject simObject)
        {
            if (simObject is FluidType)
            {
                fluidTypesDictionary.Remove(simObject.Name);
            }
        }

        public void RemoveSimObject(string name)
        {
            var simObject = GetSimObject(name);
            RemoveSimObject(name, simObject.ObjectId, simObject);
        }

        public void RemoveSimObject(string name, long objectId)
        {
            var simObject = GetSimObject(objectId);
            RemoveSimObject(name, objectId, simObject);
        }

        private void RemoveSimObject(string name, long objectId, ISimObject simObject)
        {
            children.Remove(name, objectId);

            DictionaryKey key = TypeId.GetKeyType(simObject.GetType());
            if (keyTypeToDictionaryMap.TryGetValue(key, out ISimObjectDictionary simObjectDictionary))
            {
                simObjectDictionary.Remove(name, objectId);
            }

            if (simObject is LmModelBase)
            {
                allSubmodelsDictionary.Remove(simObject.Name);
            }
        }

        internal LmModelBase GetSubModelByOriginalSubmodelLastName(string originalSubmodelLastName)
        {
            return allSubmodelsDictionary.FirstOrDefault(o => o.OriginalSubmodelLastName.Equals(originalSubmodelLastName, StringComparison.OrdinalIgnoreCase));
        }

        public void PreDelete()
        {
            equationDictionary.PreDelete();
            parameterDictionary.PreDelete();
            variableDictionary.PreDelete();

            equationDictionary.Clear();
            parameterDictionary.Clear();
            variableDictionary.Clear();

            PreDeleteConnectorAndconnections();
            PreDeleteTemplateAndInstances();

            allSubmodelsDictionary.PreDelete();
            allSubmodelsDictionary.Clear();

            externalDllInterfaceDictionary.PreDelete();
            externalDllInterfaceDictionary.Clear();

            fluidTypesDictionary.PreDelete();
            fluidTypesDictionary.Clear();

            groupsDictionary.Clear();

            children.PreDelete();
            children.Clear();
        }

        private void PreDeleteConnectorAndconnections()
        {
            conditionDictionary.PreDelete();
            conditionDictionary.Clear();

            connectionDictionary.PreDelete();
            connectionDictionary.Clear();
        }

        private void PreDeleteTemplateAndInstances()
        {
            modelTemplateDictionary.PreDelete();
            modelTemplateDictionary.Clear();

            portTemplateDictionary.PreDelete();
            portTemplateDictionary.Clear();
        }

        internal enum DictionaryKey
        {
            KeyParameter,
            KeyCondition,
            KeyConnection,
            KeyVariable,
            KeyEquation,
            KeyModelTemplate,
            KeyPortTemplate,
            KeyExternal,
            KeyFluidTypes,
            KeyCustomMessageType,
            KeyGroup
        }

        internal class TypeId
        {
            private static readonly Dictionary<Type, DictionaryKey> KeyTypeValueDictionary;

            [GeneratedCode("Exclude from Code Metrics Calculation - Method Class Coupling is 33.  Justification: Cannot simplify without removing readonly field modifiers", "0.0.0.0")]
            static TypeId()
            {
                KeyTypeValueDictionary = new Dictionary<Type, DictionaryKey>
                {
                    // Parameter
                    {typeof(LmParameter), DictionaryKey.KeyParameter},
                    {typeof(IParameter), DictionaryKey.KeyParameter},
                    // Condition
                    {typeof(ConditionTemplate), DictionaryKey.KeyCondition},
                    {typeof(IConditionTemplate), DictionaryKey.KeyCondition},
                    {typeof(AbstractCondition), DictionaryKey.KeyCondition},
                    {typeof(IAbstractCondition), DictionaryKey.KeyCondition},
                    //Connection
                    {typeof(LmConnection), DictionaryKey.KeyConnection},
                    {typeof(IConnection), DictionaryKey.KeyConnection},
                    {typeof(LmConnectionToAncestor), DictionaryKey.KeyConnection},
                    // Variable
                    {typeof(VariableTemplate), DictionaryKey.KeyVariable},
                    {typeof(IVariableTemplate), DictionaryKey.KeyVariable},
                    {typeof(SystemVariableTemplate), DictionaryKey.KeyVariable},
                    {typeof(Variable), DictionaryKey.KeyVariable},
                    {typeof(IVariable), DictionaryKey.KeyVariable},
                    // Equation
                    {typeof(EquationTemplate), DictionaryKey.KeyEquation},
                    {typeof(IEquationTemplate), DictionaryKey.KeyEquation},
                    {typeof(LmEquation), DictionaryKey.KeyEquation},
                    {typeof(ILmEquation), DictionaryKey.KeyEquation},
                    // Model
                    {typeof(ModelType), DictionaryKey.KeyModelTemplate},
                    {typeof(IModelType), DictionaryKey.KeyModelTemplate},
                    {typeof(LmModelBase), DictionaryKey.KeyModelTemplate},
                    {typeof(ILmModelBase), DictionaryKey.KeyModelTemplate},
                    //Port
                    {typeof(PortType), DictionaryKey.KeyPortTemplate},
                    {typeof(IPortType), DictionaryKey.KeyPortTemplate},
                    // External Dll Interface
                    {typeof(ExternalDllInterface), DictionaryKey.KeyExternal},
                    {typeof(IExternalDllInterface), DictionaryKey.KeyExternal},
                    // Fluids
                    {typeof(FluidType), DictionaryKey.KeyFluidTypes},
                    {typeof(IFluidType), DictionaryKey.KeyFluidTypes},
                    // Message
                    {typeof(CustomMessageType), DictionaryKey.KeyCustomMessageType},
                    {typeof(ICustomMessageType), DictionaryKey.KeyCustomMessageType},
                    // Groups
                    {typeof(Group), DictionaryKey.KeyGroup},
                    {typeof(IGroup), DictionaryKey.KeyGroup},
                };
            }

            internal static DictionaryKey GetKeyType(Type type)
            {
                return KeyTypeValueDictionary[type];
            }
        }
        #endregion Model Kernel Dictionary Methods

        #region Custom Messages
        public CustomMessageType AddCustomMessageType(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Msg");
            }
            else
            {
                CheckName("CustomMessage", name);
            }

            var message = new CustomMessageType(Owner, name);
            AddChild(message);
            return message;
        }
        #endregion

        public IGroup AddGroup(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                name = UniqueName("Group");
            }
            else
            {
                CheckName("Group", name);
            }

            var group = new Group((IModelType)Owner, name);
            AddChild(group);
            return group;
        }
    }
}
