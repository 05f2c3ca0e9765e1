/*
 * Builds a model instance's contents from a library template: parameters (scalars, then arrays),
 * conditions, variables, equations, ports, external DLL interfaces, and connections of the
 * "Parameter", "Variable", "Port" and "Model" kinds. Most copy steps, apart from parameters,
 * conditions and variables, are gated by the named condition through IsConditionInstanceTrue. That
 * method treats an empty or unknown condition name as true, so conditions must already be in
 * ConditionDictionary for gating to exclude anything. Parameter connections also push source
 * values into targets and report whether the owning model needs recompiling. Further helpers
 * create dummy ports on demand with evenly spaced positions, record equation variables while solve
 * on sufficiency is off, remove a child's vertices from the main flowsheet key graph, resolve the
 * model template, and check licensing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Math.Graph;
using Ixvoto.Utilities.DependencyContainer;
using NextGenServices.Contract.ISimSessionService;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.ExternalEquations;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities;
using GraphicalContainer = SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// The base class of all kind of models, flowsheet, unit, streams and other models
    /// </summary>
    public abstract partial class ModelBase : GraphicalContainer, IErrorReport, IIntModelBase
    {
        /// <summary>
        /// Returns the port named portName if KernelDeprecated already holds one; otherwise it
        /// creates the port, gives it the three graphical objects "Icons", "MyCanvas" and
        /// "ParentCanvas", places it by direction and respaces its siblings.
        /// </summary>
        private ModelBase CreatePortOnDemand(string portName, DirectionType portDirection)
        {
            // The lookup is by name only, so a later call with the same name but a different
            // direction returns the existing port with its original direction and position
            // unchanged.
            if (!KernelDeprecated.PortInstanceDictionary.Contains(portName))
            {
                var port = KernelDeprecated.AddPort(portName, null);
                port.Direction = portDirection;
                // Stores a fixed icon markup string under the "Default" key of the new port's
                // "Icons" graphical object.
                port.AddGraphicalObject("Icons").SetSValue("Default", "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\r\n        <Viewbox xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" IsHitTestVisible=\"False\">\r\n            <Canvas Width=\"68.214\" Height=\"68.215\">\r\n                <Path StrokeThickness=\"3.0\" Stroke=\"#ff2a2928\" StrokeMiterLimit=\"1.0\" Data=\"F1 M 34.107,1.500 C 52.116,1.500 66.714,16.099 66.714,34.108 C 66.714,52.116 52.116,66.715 34.107,66.715 C 16.099,66.715 1.500,52.116 1.500,34.108 C 1.500,16.099 16.099,1.500 34.107,1.500 Z\">\r\n                    <Path.Fill>\r\n                        <LinearGradientBrush MappingMode=\"Absolute\" StartPoint=\"2223.677,3390.323\" EndPoint=\"2223.677,2902.325\">\r\n                            <LinearGradientBrush.GradientStops>\r\n                                <GradientStop Offset=\"0.00\" Color=\"#ff5a5a5a\"/>\r\n                                <GradientStop Offset=\"0.53\" Color=\"#fffdfdfd\"/>\r\n                                <GradientStop Offset=\"1.00\" Color=\"#ff5a5a5a\"/>\r\n                            </LinearGradientBrush.GradientStops>\r\n                            <LinearGradientBrush.Transform>\r\n                                <MatrixTransform Matrix=\"0.134,0.000,0.000,0.134,-263.059,-386.359\" />\r\n                            </LinearGradientBrush.Transform>\r\n                        </LinearGradientBrush>\r\n                    </Path.Fill>\r\n                </Path>\r\n                <Path Fill=\"#ff000000\" Stroke=\"#ff2a2928\" Data=\"F1 M 19.942,49.342 L 30.499,33.439 L 20.877,18.873 L 28.094,18.873 L 34.107,27.960 L 40.121,18.873 L 47.337,18.873 L 37.715,33.439 L 48.273,49.342 L 40.789,49.342 L 34.107,38.919 L 27.292,49.342 L 19.942,49.342 Z\"/>\r\n            </Canvas>\r\n        </Viewbox>");
                port.AddGraphicalObject("MyCanvas");
                var portGraphicalObject = port.AddGraphicalObject("ParentCanvas");
                // Inlet ports get X = 0. Every other direction gets X =
                // OutputPortXDimensionOfDummyModel, so outlets line up in one column.
                if (portDirection == DirectionType.Inlet)
                {
                    portGraphicalObject.DoublesDictionary["X"] = 0;

                }
                else
                {
                    portGraphicalObject.DoublesDictionary["X"] = OutputPortXDimensionOfDummyModel;
                }

                // Runs after the new port is added so that the new port is counted in the spacing
                // and every port of that direction moves to its new slot.
                AdjustPortsYDimension(portDirection);

                return port;
            }
            else
            {
                return KernelDeprecated.PortInstanceDictionary[portName];
            }
        }

        /// <summary>
        /// Spreads all ports of one direction evenly down the dummy model's height, leaving equal
        /// gaps at the top and bottom.
        /// </summary>
        private void AdjustPortsYDimension(DirectionType portDirection)
        {
            // ToArray fixes the enumeration order, so slot i is assigned by the dictionary's
            // iteration order.
            var ports = KernelDeprecated.PortInstanceDictionary.Where(p => p.Direction == portDirection).ToArray();
            for (var i = 0; i < ports.Length; i++)
            {
                // Multiplies before dividing. For example, with HeightOfDummyModel = 100 and three
                // inlet ports, the Y values are 100*1/4 = 25, 100*2/4 = 50 and 100*3/4 = 75.
                ports[i].GraphicalObjectsDictionary["ParentCanvas"].DoublesDictionary["Y"] = HeightOfDummyModel * (i + 1) / (ports.Length + 1);
            }
        }

        #region Methods
        /// <summary>
        /// Records the variables of the equation as changed while solve on sufficiency is disabled.
        /// </summary>
        /// <param name="equationInstance"></param>
        public static void SetStaleVariablesInEquation(Equation equationInstance)
        {
            // A null equation is ignored. Variables are recorded only when the top object is an
            // ISimulation that is not in Dynamics mode and has solve on sufficiency disabled.
            if (equationInstance == null)
            {
                return;
            }

            var sim = equationInstance.TopObject as ISimulation;
            if (sim != null && ((ISimulationInternal)sim).CurrentSimulationMode != SimulationMode.Dynamics && sim.IsSolveOnSufficiencyDisabled)
            {
                VariableChangedWhileSolveOnSufficiencyOff(equationInstance, sim);
            }
        }

        /// <summary>
        /// Adds every variable name of the equation's SolnEquation to the simulation's shared
        /// collection, and does nothing when SolnEquation is null.
        /// </summary>
        private static void VariableChangedWhileSolveOnSufficiencyOff(Equation equationInstance, ISimulation simulation)
        {
            if (equationInstance.SolnEquation == null)
            {
                return;
            }
            foreach (var varNameInEquation in equationInstance.SolnEquation.VarNamesInEquation)
            {
                // Locks on the collection itself for each add, so concurrent equations feeding the
                // same simulation do not interleave their writes.
                lock (simulation.VariablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff)
                {
                    simulation.VariablesNameInEquationTemplateThatChangedWhileSolveOnSufficiencyOff.Add(varNameInEquation);
                }
            }
        }

        /// <summary>
        /// Does nothing when the top object is not a simulation, because GetFlowsheetKeyGraph then
        /// returns null.
        /// </summary>
        private void RemoveVertexesOfChild(PrimaryKey primaryKey)
        {
            var keyGraph = GetFlowsheetKeyGraph();
            if (keyGraph != null)
            {
                // GetVerticesToRemove materialises its result with ToList, so this loop does not
                // enumerate graph.Vertices while RemoveVertex changes it.
                foreach (var vertex in GetVerticesToRemove(primaryKey, keyGraph))
                {
                    keyGraph.RemoveVertex(vertex);
                }
            }
        }

        /// <summary>
        /// Picks the vertex whose OriginalFullName equals the key exactly, plus every descendant.
        /// For example, "F1.Pump1" removes "F1.Pump1" and "F1.Pump1.Inlet" but not "F1.Pump10".
        /// Union drops duplicates. primaryKey must be a NameKey, because the direct cast throws
        /// otherwise.
        /// </summary>
        private static IEnumerable<IVertex<RelativeKey>> GetVerticesToRemove(PrimaryKey primaryKey, RelativeKeyGraph graph)
        {
            return GetVertices(primaryKey, graph)
                .Union(graph.Vertices.Where(v => v.Value.OriginalFullName.Equals(((NameKey)primaryKey).OriginalKey, StringComparison.Ordinal)))
                .ToList();
        }

        private static IEnumerable<IVertex<RelativeKey>> GetVertices(PrimaryKey primaryKey, RelativeKeyGraph graph)
        {
            // The appended "." and the ordinal, case-sensitive comparison limit matches to true
            // children, never to siblings that merely share a name prefix.
            return graph.Vertices.Where(v => v.Value.OriginalFullName.StartsWith(((NameKey)primaryKey).OriginalKey + ".", StringComparison.Ordinal));
        }

        /// <summary>
        /// Every flowsheet-level graph lookup goes through the top simulation's MainFlowsheet, not
        /// through this model.
        /// </summary>
        private RelativeKeyGraph GetFlowsheetKeyGraph()
        {
            var simulation = TopObject as ISimulation;
            if (simulation != null)
            {
                return simulation.MainFlowsheet.RelativeKeyGraph;
            }
            return null;
        }

        public ModelInstance AddNewModelInstance(string name, NameKey newModelType)
        {
            return kernel.AddNewModelInstance(name, newModelType);
        }

        /// <summary>
        /// This is copying parameters from the template, scalars first and then arrays.
        /// </summary>
        /// <param name="template"></param>
        public void CopyParametersFromTemplate(LmModelBase template, IGlobalsContainer gVars)
        {
            // Every parameter with an empty or null Dimension is added before any parameter that
            // has a Dimension.
            CopyParametersFromTemplate(template, gVars, true); //Scalar
            CopyParametersFromTemplate(template, gVars, false); //Arrays
        }

        /// <summary>
        /// A parameter matches exactly one of the two passes, so each parameter is added once
        /// across the pair of calls. A template with no parameters adds nothing.
        /// </summary>
        private void CopyParametersFromTemplate(LmModelBase template, IGlobalsContainer gVars, bool addScalars)
        {

            foreach (var parameterTemplate in template.ParameterDictionary.Cast<IParameter>())
            {
                if ((addScalars && string.IsNullOrEmpty(parameterTemplate.Dimension))
                    || (!addScalars && !string.IsNullOrEmpty(parameterTemplate.Dimension))) //we want array parameters
                {
                    // The new parameter is owned by this model, takes the template's name and
                    // keeps a reference to its template.
                    var newParameter = new Parameter(this, ((ISimObject)parameterTemplate).Name, parameterTemplate);
                    this.kernel.AddParameter(newParameter);
                }
            }
        }

        public bool CheckLicense(int sessionId, IServerManagers serverManagers)
        {
            // Only the token-status flag decides the result: when it is set the model counts as
            // licensed, otherwise the required license name is stored and false is returned.
            var (modelLicenseName, isKepModel, useTokenStatusForLicenseOption) = ModelLicenseManager.CheckLicense(this.ModelTypePrimaryKey, sessionId, serverManagers);
            if (useTokenStatusForLicenseOption)
            {
                return true;
            }

            this.RequiredLicenseName = modelLicenseName;
            return false;
        }

        /// <summary>
        /// If we cannot find the model type on the LM then we return false
        /// Background: there is an edge case when when the model has been deleted from the LM
        /// while a sim has already been instantiated. We have to handle this case gracefully
        /// </summary>
        public bool TryFindModelTemplate(out LmModelBase template)
        {
            // ModelTypeDeleted is true only when no source object was found at all.
            ISimObject ret = ModelCompileMethods.GetModelTypeSource(this, true);
            ModelTypeDeleted = ret == null;

            if (!ModelTypeDeleted)
            {
                // A source that exists but is not an LmModelBase yields template = null and false,
                // while ModelTypeDeleted stays false.
                template = ret as LmModelBase;
                return template != null;
            }
            else
            {
                template = null;
                return false;
            }
        }

        /// <summary>
        /// Every condition template becomes a ConditionInstance. No condition filters this step,
        /// since conditions are what the later copy steps test.
        /// </summary>
        internal void CopyConditionsFromTemplate(LmModelBase template)
        {
            foreach (ConditionTemplate conditionTemplate in template.ConditionDictionary)
            {
                ConditionInstance conditionInstance = new ConditionInstance(this, conditionTemplate.Name, conditionTemplate);
                this.kernel.AddCondition(conditionInstance);
            }

        }
        /// <summary>
        /// An empty, whitespace or unknown condition name counts as true. A known condition returns
        /// its cached LastEvaluatedValue, not a fresh Value.
        /// </summary>
        public bool IsConditionInstanceTrue(string conditionName)
        {
            if (!string.IsNullOrWhiteSpace(conditionName))
            {
                if (ConditionDictionary.TryGetSimObject(conditionName, out var conditionInstance))
                {
                    return ((ConditionInstance)conditionInstance).LastEvaluatedValue;
                }
            }
            return true;
        }

        /// <summary>
        /// Same fallback to true as IsConditionInstanceTrue, but it reads the instance's Value
        /// property instead of LastEvaluatedValue.
        /// </summary>
        public bool IsConditionInstanceTrueOnReevaluation(string conditionName)
        {
            if (!string.IsNullOrWhiteSpace(conditionName))
            {
                if (ConditionDictionary.TryGetSimObject(conditionName, out var conditionInstance))
                {
                    return ((ConditionInstance)conditionInstance).Value;
                }
            }
            return true;
        }

        /// <summary>
        /// Because previous recompilations are not effected from conditions with Start argument (on second attempt of this recompilation).
        /// </summary>
        /// <param name="conditionName"></param>
        /// <returns></returns>
        public bool IsConditionInstanceTrueExcludingNumberOfConnectionsAttribute(string conditionName)
        {
            // Starts at true so that missing names and NumberOfConnections-based conditions both
            // pass.
            bool result = true;
            if (!string.IsNullOrWhiteSpace(conditionName))
            {
                if (ConditionDictionary.TryGetSimObject(conditionName, out var conditionInstance))
                {
                    var test = (ConditionInstance)conditionInstance;
                    // A condition whose expression contains ".NumberOfConnections" in any letter
                    // case, such as "Inlet.NumberOfConnections > 0", is treated as true whatever
                    // its value.
                    if (StringUtilities.Contains(test.Expression, ".NumberOfConnections", StringComparison.OrdinalIgnoreCase) == false)
                    {
                        result = test.Value;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Create ModelInstance for ModelInstance's templates
        /// </summary>
        public ModelInstance CreateSubModelInstance(LmModelBase submodelTemplate)
        {
            // The implementation type decides both whether ModelTypeParameter is resolved and
            // which instance class is built.
            var submodelImplType = ModelCompileMethods.GetChildModelImplementationType(submodelTemplate);
            ModelInstance submodelInstance = null;

            var modelTypeTemplate = submodelTemplate;
            string modelTypePath = null;
            if (!string.IsNullOrEmpty(submodelTemplate.ModelTypeParameter) && (submodelImplType == ModelImplementationType.ModelInstanceModel || submodelImplType == ModelImplementationType.ModelInstanceContainer))
            {
                // There are three outcomes. Found and resolved: that template becomes the type
                // template. Found but unresolved: the parameter's instance value string is used as
                // a type path. Not found: the method returns null without creating anything.
                var modelTemplate = ModelCompileMethods.ResolveModelTypeParamToModelTemplate(this, submodelTemplate.ModelTypeParameter, out var hasParameterFound, out var isParameterDataTypeStringWithoutAnyValue);
                if (hasParameterFound)
                {
                    if (modelTemplate != null)
                    {
                        modelTypeTemplate = modelTemplate;
                    }
                    else
                    {
                        var refParameter = ParameterDictionary.FirstOrDefault(w => w.Name == submodelTemplate.ModelTypeParameter);
                        // If no parameter of that exact name is in ParameterDictionary,
                        // modelTypePath stays null and the submodel's own template keeps serving
                        // as the type template.
                        modelTypePath = refParameter?.InstanceValue.ToString();
                    }
                }
                else
                {
                    return null; // Early Exit. Parameter or parameter Dimension not found.
                }
            }

            switch (submodelImplType)
            {
                case ModelImplementationType.ModelInstanceModel:
                    // Only this case applies modelTypePath, replacing the type key that the
                    // constructor derived from modelTypeTemplate.
                    submodelInstance = new ModelInstance(this, submodelTemplate.OriginalSubmodelLastName, modelTypeTemplate, submodelTemplate);
                    if (!string.IsNullOrEmpty(modelTypePath))
                    {
                        submodelInstance.ModelTypePrimaryKey = PrimaryKey.CreatePrimaryKey(modelTypePath);
                    }
                    AddModelInstance(submodelInstance);
                    break;

                case ModelImplementationType.ModelInstanceContainer:
                    submodelInstance = new ModelInstanceContainer(this, submodelTemplate.OriginalSubmodelLastName, modelTypeTemplate, false, submodelTemplate); // to store Templates, for evaluating convertion from ModelInstance to FlowsheetInstance
                    AddModelInstance(submodelInstance);
                    break;

                    // Do not handle ModelImplementationType.FlowsheetModel
            }

            // Any implementation type not listed, FlowsheetModel included, leaves submodelInstance
            // null, adds nothing and skips this assignment.
            if (submodelInstance != null)
            {
                submodelInstance.ModelTypeParameter = submodelTemplate.ModelTypeParameter;
            }

            return submodelInstance;  // Return null for the FlowsheetInstance children.
        }

        public IVariableInstance CreateVariableInstance(VariableTemplate variableTemplate)
        {
            // The variable is registered with the kernel before being returned, so callers get an
            // instance that is already part of this model.
            VariableInstance variable = new VariableInstance(this, ((ISimObject)variableTemplate).Name, variableTemplate);
            this.kernel.AddVariable(variable);
            return variable;
        }
        internal void CopyEquationsFromTemplate(LmModelBase template)
        {
            // Equations are filtered by their condition's LastEvaluatedValue. Before conditions
            // are copied, every equation passes, because unknown names count as true.
            foreach (ILmEquation equationTemplate in template.EquationDictionary)
            {
                if (IsConditionInstanceTrue(((ISimObject)equationTemplate).ConditionName))
                {
                    CreateEquationInstance((EquationTemplate)equationTemplate);
                }
            }
        }

        private void CreateEquationInstance(EquationTemplate equationTemplate)
        {
            // Equations are named after their template and registered with the kernel; no
            // duplicate check is made here.
            var equation = new EquationInstance(this, equationTemplate.Name, equationTemplate);
            this.kernel.AddEquation(equation);
        }
        public FlowsheetEquation CreateOrUpdateEquationInstance(string name, string formula)
        {
            // Unlike template equations, this one is built from a raw formula and goes through
            // AddOrUpdateEquation, so the kernel handles a name that is already present.
            var equation = new FlowsheetEquation(this, name, formula);
            this.kernel.AddOrUpdateEquation(equation);
            return equation;
        }

        /// <summary>
        /// An overloaded method to create port instance from templates during source model copying.
        /// </summary>
        public PortInstance CreatePortInstance(PortType portTemplate, List<string> connectedStreams)
        {
            // The port is named by the template's OriginalSubmodelLastName. The line styling casts
            // the PortType to LmModelBase, so the template must be one or the cast throws.
            var port = new PortInstance(this, ((ISimObject)portTemplate).OriginalSubmodelLastName, portTemplate)
            {
                PortLineColor = ((LmModelBase)portTemplate).PortLineColor,
                portLineStyle = ((LmModelBase)portTemplate).PortLineStyle,
                PortLineThickness = ((LmModelBase)portTemplate).PortLineThickness
            };
            this.kernel.AddPortInstance(port);

            // Connects each stream name in list order, after the port is registered with the
            // kernel.
            connectedStreams.ForEach(stream =>
            {
                port.Connect(stream);
            });

            // Coordinates are copied last, from the template's "ParentCanvas" to the instance's
            // "ParentCanvas".
            UpdatePortCoordinates(portTemplate, port);

            return port;
        }

        private static void UpdatePortCoordinates(PortType portTemplate, PortInstance port)
        {
            var parentCanvas = port.GetGraphicalObject("ParentCanvas");
            UpdateCoordinates(((SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer)portTemplate).GetGraphicalObject("ParentCanvas"), parentCanvas);
        }

        public PortConnector AddNewConnector(string name)
        {
            // The direct cast means this only works when this model is a Flowsheet; on any other
            // model it throws InvalidCastException.
            var connector = new PortConnector((Flowsheet)this, name);
            this.kernel.AddConnector(connector);
            return connector;
        }

        /// <summary>
        /// This only creates connections that are ParameterConnection.
        /// It may make a condition instance false, but dosnt matter(in the current design all the 
        /// connections are reevaluated when a change happens).
        /// </summary>
        /// <param name="template"></param>
        public bool CopyParameterConnectionsFromTemplate(ModelType template)
        {
            // A null template adds nothing and reports that no recompilation is needed.
            if (template == null) return false;

            bool needOwnerRecompilation = false;

            // Only "Parameter" connections whose condition is currently true are created. The flag
            // is threaded through each call and, once true, stays true.
            foreach (var connectionTemplate in ConnectionDictionaryParameters(template))
            {
                if (IsConditionInstanceTrue(((ISimObject)connectionTemplate).ConditionName))
                {
                    needOwnerRecompilation = NeedOwnerRecompilation(template, connectionTemplate, needOwnerRecompilation);
                }
            }
            return needOwnerRecompilation;
        }

        private bool NeedOwnerRecompilation(ModelType template, IConnection connectionTemplate, bool needOwnerRecompilation)
        {
            // The connection is created and registered even when the template reports
            // ConnectionError; the error only skips value propagation.
            Connection connection = CreateConnectionFromTemplate(connectionTemplate);
            if (!connectionTemplate.ConnectionError)
            {
                var parameterTo = (Parameter)connection.ConnectionTo.SimObject;
                var parameterFrom = (Parameter)connection.ConnectionFrom.SimObject;

                // When both ends exist and their values differ, the source value is copied to the
                // target. Recompilation is then needed only if the target belongs to this model
                // and either the template marks that parameter as requiring recompile or it is a
                // ChemicalComponent parameter.
                if (parameterTo != null
                       && parameterFrom != null
                       && !parameterTo.InstanceValue.Equals(parameterFrom.InstanceValue))
                {
                    parameterTo.SetInstanceValue(parameterFrom.InstanceValue);
                    needOwnerRecompilation = needOwnerRecompilation
                        || parameterTo.Owner.Equals(this)
                        && (template.DoesParameterRequiresRecompile(parameterTo.Name)
                            || parameterTo.ParameterDataType == ParameterDataType.ChemicalComponent);

                }
                else if (!needOwnerRecompilation
                         && parameterFrom == null
                         && parameterTo != null
                         && parameterTo.ParameterDataType == ParameterDataType.ChemicalComponent
                         && !parameterTo.InstanceValue.Equals(parameterTo.Template.InstanceValue))
                {
                    needOwnerRecompilation = DoesSubmodelBasedOnFluidTypeModelTypeRequireUpdating(parameterTo);
                }
            }

            return needOwnerRecompilation;
        }

        /// <summary>
        /// Returns true at the first submodel whose current ModelTypePrimaryKey is not equivalent
        /// to the model type derived from the fluid parameter. Otherwise it returns false,
        /// including when no submodels exist.
        /// </summary>
        private bool DoesSubmodelBasedOnFluidTypeModelTypeRequireUpdating(Parameter targetParameter)
        {
            foreach (ModelBase modelInstance in ModelInstanceDictionary)
            {
                // The match is a case-insensitive prefix, so a target named "Fluid" also matches
                // submodels whose ModelTypeParameter starts with "Fluid2".
                if ((!string.IsNullOrEmpty(modelInstance.ModelTypeParameter))
                    && (modelInstance.ModelTypeParameter.StartsWith(targetParameter.Name, StringComparison.OrdinalIgnoreCase)))
                {
                    var modelTypePath = ModelCompileMethods.GetFluidBasedModelType(targetParameter, modelInstance.ModelTypeParameter);
                    if (!targetParameter.TestSimObjectTypeEquivalence(modelInstance.ModelTypePrimaryKey.OriginalKey, modelTypePath))
                    {
                        return true; // The subflowsheet is linked to the wrong model type
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// All four connection filters here use exact, case-sensitive string equality on
        /// ConnectionType, so "parameter" would not match "Parameter".
        /// </summary>
        private static IEnumerable<IConnection> ConnectionDictionaryParameters(ModelType template)
        {
            return template.ConnectionDictionary.Where(c => c.ConnectionType == "Parameter");
        }

        /// <summary>
        /// A null template is ignored. Connections whose names already exist in
        /// ConnectionDictionary are skipped, so repeated calls do not create duplicates.
        /// </summary>
        public void CopyVariableConnectionsFromTemplate(ModelType template)
        {
            if (template == null) return;

            foreach (var connectionTemplate in ConnectionDictionaryVariable(template))
            {
                if (!ConnectionDictionary.Contains(((ISimObject)connectionTemplate).Name))
                {
                    if (IsConditionInstanceTrue(((ISimObject)connectionTemplate).ConditionName))
                    {
                        CreateConnectionFromTemplate(connectionTemplate);
                    }
                }
            }
        }

        private static IEnumerable<IConnection> ConnectionDictionaryVariable(ModelType template)
        {
            return template.ConnectionDictionary.Where(c => c.ConnectionType == "Variable");
        }

        /// <summary>
        /// Port connections go through ConnectionFactory rather than the kernel, and each one is
        /// still gated by its condition.
        /// </summary>
        public void CreatePortConnectionsFromTemplate(LmModelBase template)
        {
            foreach (var connectionTemplate in ConnectionTemplatesPort(template))
            {
                AddSimObjOnTrue(connectionTemplate);
            }
        }

        public bool CreateModelConnectionsFromTemplate(LmModelBase template, Dictionary<string, LmModelBase> allSubmodelTypes)
        {
            // The flag becomes true for every Model-kind template enumerated, even when its
            // condition is false or the factory returns nothing. It therefore reports that such
            // templates exist, not that connections were added.
            bool addedModelConnections = false;
            foreach (var connectionTemplate in ConnectionTemplatesModel(template))
            {
                AddSimObjOnTrue(connectionTemplate);
                addedModelConnections = true;
            }
            return addedModelConnections;
        }

        private static IEnumerable<IConnection> ConnectionTemplatesPort(LmModelBase template)
        {
            return template.ConnectionDictionary.Where(c => c.ConnectionType == "Port");
        }

        private static IEnumerable<IConnection> ConnectionTemplatesModel(LmModelBase template)
        {
            return template.ConnectionDictionary.Where(c => c.ConnectionType == "Model");
        }

        /// <summary>
        /// Unlike parameter and variable connections, these are built by ConnectionFactory and
        /// added through AddSimObject. A null result from the factory is silently dropped.
        /// </summary>
        private void AddSimObjOnTrue(IConnection connectionTemplate)
        {
            //current condition instance value
            if (IsConditionInstanceTrue(((ISimObject)connectionTemplate).ConditionName))
            {
                var connectionInstance = SimCentral.Server.SimulationBuilding.Engineering.Connections.ConnectionFactory.Create(this, connectionTemplate);
                if (connectionInstance != null)
                {
                    AddSimObject(connectionInstance);
                }
            }
        }

        public virtual ISimObject GetSimObject(ItemMsg itemMsg)
        {
            // The success flag is discarded, and whatever TryGetSimObject wrote to simObject for
            // itemMsg.Name is returned.
            _ = TryGetSimObject(itemMsg.Name, out var simObject);
            return simObject;
        }

        public virtual ISimObject GetSimObject(long objectId)
        {
            // Resolves a numeric handle through the primary key dictionary and returns null when
            // the handle is unknown.
            return base.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out ISimObject simObject) ? simObject : null;
        }

        /// <summary>
        /// Shared by the parameter and variable connection copies. Each connection is registered
        /// with the kernel before the caller inspects its ends.
        /// </summary>
        private Connection CreateConnectionFromTemplate(IConnection connectionTemplate)
        {
            var connection = new Connection(this, connectionTemplate);
            this.kernel.AddConnection(connection);
            return connection;
        }

        public void CopyExternalDllFromTemplate(LmModelBase template)
        {
            // External DLL interfaces are gated by their condition's cached value, just like
            // equations.
            foreach (SimCentral.Server.LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface externalDllInterfaceTemplate in template.ExternalDllInterfaceDictionary)
            {
                if (IsConditionInstanceTrue(((ISimObject)externalDllInterfaceTemplate).ConditionName))
                {
                    CreateExternalDllInterfaceFromTemplate(externalDllInterfaceTemplate);
                }
            }
        }

        private void CreateExternalDllInterfaceFromTemplate(SimCentral.Server.LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface externalDllInterfaceTemplate)
        {
            // The instance is both registered with the kernel and passed to AddExternalToInstance,
            // and both steps are needed for the interface to be attached.
            var externalDllInterfaceInstance = new SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.ExternalDllInterface(this, ((ISimObject)externalDllInterfaceTemplate).Name, externalDllInterfaceTemplate);
            this.kernel.AddExternalDllInterface(externalDllInterfaceInstance);
            this.AddExternalToInstance(externalDllInterfaceInstance);
        }

        public IVariableInstance TryAddVariable(string name)
        {
            // Returns the existing variable when the kernel has it. For a FlowsheetModel
            // implementation, however, AddVariable is called whether or not the name already
            // exists.
            if (this.kernel.TryGetVariable(name, out var variable) == false || this.Implementation == ModelImplementationType.FlowsheetModel)
            {
                variable = AddVariable(name);
            }

            return variable;
        }

        public IParameterInstance TryAddParameter(string name)
        {
            // Adds a parameter only when the kernel has none of that name; otherwise the existing
            // one is returned unchanged.
            if (this.kernel.TryGetParameter(name, out var parameter) == false)
            {
                parameter = AddParameter(name);
            }

            return parameter;
        }

        /// <summary>
        /// Sets all five Allow flags to true, letting this model hold equations, externals, ports,
        /// submodels and variables.
        /// </summary>
        private void InitializeCorePart()
        {
            AllowEquations = true;
            AllowExternals = true;
            AllowPorts = true;
            AllowSubmodels = true;
            AllowVariables = true;
        }
    }
}
    #endregion
