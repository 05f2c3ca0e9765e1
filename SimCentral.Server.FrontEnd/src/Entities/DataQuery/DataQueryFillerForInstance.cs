/*
 * Answers a data query against one model instance by turning the requested child types (self,
 * model, port, connector, variable, parameter) into arrays of info objects. FillFieldsCollections
 * sends each child type to a builder. The builder walks the model's submodels, ports, connectors,
 * variables or parameters and fills only the fields that were asked for, matched without regard to
 * case; field names it does not know are ignored. A field list holding just "*" expands to every
 * property of the target info type through FilterFieldsForType. Connection models are resolved to
 * their referenced model instance, so names and model types come from that instance. Submodel
 * queries recurse back through FillFieldsCollections, and builders return null rather than an
 * empty list when nothing matches.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Logging;
using NewCode;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Scripting.Interface;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;
using VariableData = NewCode.VariableData;

namespace SimCentral.Server.FrontEnd.Entities.DataQuery
{
	/// <summary>
	///     Class for filling out grid information with all fields.
	/// </summary>
	public static class DataQueryFillerForInstance
	{
		/// <summary>
		///     Will query the instance model data when you provide an instance and a collection of ChildTypes.
		/// </summary>
		/// <param name="childTypes">Collection of ChildType from the Swagger DataQuery Request body.</param>
		/// <param name="model">The model instance that we are to query.</param>
		/// <param name="simulation">The simulation than contains this model instance.</param>
		/// <returns>will fill all fields in the childTypes collection that exists in the model instance.</returns>
		public static ModelEntities FillFieldsCollections(IList<ChildType> childTypes, IModelBase model,
			ISimulation simulation)
		{
			// Each supported child type writes one property of this result, so a child type
			// repeated in the request overwrites what the earlier one wrote.
			var modelEntities = new ModelEntities();
			foreach (var childType in childTypes)
			{
				// get each field requested for each type
				var type = childType.type.ToLowerInvariant();
				var fields = childType.fields;
				// preload the submodelquery if it exists, 
				// and also is a property we need to check when the unrolled property __submodelquery__ is called
				var submodelquery = childType.submodelquery;
				switch (type)
				{
					case "self":
						// only want ModelInfo fields for this situation
						fields = FilterFieldsForType(fields, typeof(ModelInfo));
						// if this is a connection model we will want the info from the reffered to model
						modelEntities.self = GetModelInfo(model, fields, simulation, model as IConnectionModel);
						// no sub queries allowed in self
						break;
					case "model":
						// only want ModelInfo fields for this situation
						fields = FilterFieldsForType(fields, typeof(ModelInfo));
						// The null-conditional leaves model null when there are no submodels and
						// no resolvable connectors, because GetModelInfos returns null in that
						// case.
						modelEntities.model = GetModelInfos(model, childTypes, simulation, fields, submodelquery)
							?.ToArray();
						break;
					case "port":
						modelEntities.port = GetPortInfos(model, fields, simulation)?.ToArray();
						break;
					case "connector":
						modelEntities.connector = GetConnectorInfos(model, simulation, fields)?.ToArray();
						break;
					case "variable":
						modelEntities.variable = GetVariableInfo(simulation, model, fields)?.ToArray();
						break;
					case "parameter":
						modelEntities.parameter = GetParameterInfo(model, fields)?.ToArray();
						break;
					// An unknown type stops the whole request at once: properties filled by
					// earlier child types are kept, but child types listed after it are never
					// processed.
					default:
						LogUtilities.LogError("Unsupported type '{0} in Simulation area", type);
						return modelEntities;
				}
			}

			return modelEntities;
		}

		/// <summary>
		/// Builds one ModelInfo for each submodel of the resolved parent, then one for each
		/// connector on the parent that resolves to a connection model. Submodels are taken from
		/// GetModelBase(parentModel), but connectors are taken from parentModel itself.
		/// </summary>
		private static IList<ModelInfo> GetModelInfos(IModelBase parentModel, IList<ChildType> childTypes,
			ISimulation simulation, IList<string> fields,
			IList<ChildType> submodelquery)
		{
			List<ModelInfo> modelInfo = null;
			var models = GetModelBase(parentModel).GetModels();
			foreach (var model in models)
			{
				var modelInfoModel = GetModelInfo(model, fields, simulation, model as IConnectionModel);
				if (modelInfo == null) modelInfo = new List<ModelInfo>();
				modelInfo.Add(modelInfoModel);
				// if submodelquery is not null, then we need to query the submodels of the model instance
				// all properties underneit the __submodelquery__ property applies to the parent model, strange but true.
				if (submodelquery != null)
				{
					// Only IIntModelBase models can be descended into. The nested result is stored
					// in lists and uses the resolved model as the new parent, so the recursion can
					// go as deep as the model tree.
					if (model is IIntModelBase intModelBase)
						modelInfoModel.lists = FillFieldsCollections(submodelquery, GetModelBase(intModelBase), simulation);
				}
			}


			var connectors = parentModel.GetConnectors();
			foreach (var connector in connectors)
			{
				// if this port is a connection model then we need to get the model instance
				// the fields requested should apply to the referenced model instance and not IConnectionModel
				var connectionModel = (connector as IPortConnector)?.InterpolateToConnectionModel();
				if (connectionModel != null)
				{
					// The connection model is passed separately, so name, fullname and modeltype
					// come from its referenced instance, while the other fields come from
					// GetModelBase(connector).
					var modelInfoModel = GetModelInfo(connector, fields, simulation, connectionModel);
					if (modelInfo == null) modelInfo = new List<ModelInfo>();
					modelInfo.Add(modelInfoModel);
					// if submodelquery is not null, then we need to query the submodels of the model instance
					// all properties underneit the __submodelquery__ property applies to the parent model, strange but true.
					if (submodelquery != null)
					{
						if (connector is IIntModelBase intModelBase)
							modelInfoModel.lists = FillFieldsCollections(submodelquery, GetModelBase(intModelBase), simulation);
					}
				}
			}


			// Null, not an empty list, when nothing was added; callers rely on ?. to keep the
			// array null.
			return modelInfo;
		}


		/// <summary>
		/// Builds the simulation name, then the main flowsheet name, then the submodel path. For
		/// example, simulation "Sim1", flowsheet "Main" and submodel path "Pump1.Inlet" give
		/// "Sim1.Main.Pump1.Inlet". A flowsheet, or an empty submodel path, gives just "Sim1.Main".
		/// </summary>
		private static string GetFullName(IModelBase model, ISimulation simulation)
		{
			var fullName = simulation.Name + "." + simulation.MainFlowsheet.Name;
			var subModelFullName = string.Empty;
			if (!(model is IFlowsheet))
				subModelFullName = model.GetSubmodelFullName();
			if (!string.IsNullOrEmpty(subModelFullName))
				fullName = fullName + "." + subModelFullName;
			return fullName;
		}

		/// <summary>
		///     This will return a ModelInfo with the requested data populated.
		/// </summary>
		/// <param name="modelBase">the model we will query.</param>
		/// <param name="fields">collection of fields requested.</param>
		/// <param name="simulation">the simulation requested(needed for some properties).</param>
		/// <param name="connectionModel"></param>
		/// <returns>a ModelInfo filled from the request.</returns>
		private static ModelInfo GetModelInfo(IModelBase modelBase, IList<string> fields, ISimulation simulation,
			IConnectionModel connectionModel = null)
		{
			// symbol is the resolved model used by most fields; connectionModel is only consulted
			// for name, fullname and modeltype.
			var symbol = GetModelBase(modelBase);
			var classDisplayAndAlarmMap = new ModelInfo();
			foreach (var field in fields)
				switch (field.ToLowerInvariant())
				{
					case "name":
						classDisplayAndAlarmMap.name = connectionModel == null
							? symbol.Name
							: connectionModel.ReferencedModelInstance.Name;
						break;
					case "fullname":
						classDisplayAndAlarmMap.fullname = connectionModel == null
							? GetFullName(symbol, simulation)
							: connectionModel.ReferencedModelInstance.OriginalFullName;
						break;
					case "description":
						classDisplayAndAlarmMap.description = symbol.Description;
						break;
					case "ownerfullname":
						// An owner that is the simulation itself reports just the simulation name,
						// a missing owner reports null, and any other owner gets a full dotted
						// name.
						classDisplayAndAlarmMap.ownerfullname = ReferenceEquals(symbol.Owner, simulation)
							? simulation.Name
							: symbol.Owner == null
								? null
								: GetFullName((IModelBase)symbol.Owner, simulation);
						break;
					case "itemtype":
						classDisplayAndAlarmMap.itemtype = symbol.ItemTypeString;
						break;
					case "modeltype":
						// With a connection model, the referenced instance's model type key is
						// read without a null check, unlike the plain branch.
						classDisplayAndAlarmMap.modeltype = connectionModel == null
							? symbol.ModelTypePrimaryKey?.FullName
							: connectionModel != null
								? connectionModel.ReferencedModelInstance.ModelTypePrimaryKey.FullName
								: null;
						break;
					case "isreplacedmodel":
						// A model counts as replaced when its source model type carries a
						// non-empty type parameter.
						classDisplayAndAlarmMap.isreplacedmodel = !string.IsNullOrEmpty(symbol.SourceModelType?.ModelTypeParameter);
						break;
					case "extensionmodel":
						classDisplayAndAlarmMap.extensionmodel = symbol.ExtensionModel;
						break;
					case "submodelcount":
						// Need to count only models connectors, that are attached to a model
						var connectorCount = GetActualConnectorCount(symbol);
						classDisplayAndAlarmMap.submodelcount =
							connectorCount + symbol.GetModels().Count();
						break;
					case "portcount":
						classDisplayAndAlarmMap.portcount = symbol.GetPorts().Count();
						break;
					case "connectorcount":
						classDisplayAndAlarmMap.connectorcount = symbol.GetConnectors().Count();
						break;
					case "variablecount":
						// Counts array elements rather than variables, matching the rows
						// GetVariableInfo produces.
						classDisplayAndAlarmMap.variablecount = GetVariableCount(simulation, symbol);
						break;
					case "parametercount":
						classDisplayAndAlarmMap.parametercount = GetParameterCount(symbol);
						break;
				}

			return classDisplayAndAlarmMap;
		}

		/// <summary>
		/// Connectors that are not IPortConnector, and port connectors that do not interpolate to a
		/// connection model, are excluded.
		/// </summary>
		private static int GetActualConnectorCount(IModelBase model)
		{
			return model.GetConnectors().OfType<IPortConnector>().Count(port => port.InterpolateToConnectionModel() != null);
		}

		/// <summary>
		///     This will return a IList of PortInfo with the requested data populated for ports.
		/// </summary>
		/// <param name="parentModel">the model with ports(could be a connector with ports too).</param>
		/// <param name="fields">collection of fields requested.</param>
		/// <param name="simulation">the simulation requested(needed for some properties).</param>
		/// <returns>a <code>IList<PortInfo></code> filled from the request.</returns>
		private static IList<PortInfo> GetPortInfos(IModelBase parentModel, IList<string> fields,
			ISimulation simulation)
		{
			// Expands "*" into every PortInfo property name before the field loop.
			fields = FilterFieldsForType(fields, typeof(PortInfo));
			List<PortInfo> ports = null;
			var modelPorts = parentModel.GetPorts();

			IPortInstance portInstance;
			// add the rest of the information if it exists
			foreach (var param in modelPorts)
			{
				// Reset on every pass so that a non-port entry never reuses the previous port's
				// instance.
				portInstance = null;
				// when we call UnrollConnectionModelsToReferencedInstance it will unroll the port(its really a connector acting as a port)
				// but only returns the variables and parameters, so the connector information is lost.
				if (param.Implementation == ModelImplementationType.Port)
					portInstance = param as IPortInstance;

				// Only Port implementations yield an IPortInstance; for other entries, ismultiple
				// and isportelement fall back to false.
				var portInfo = new PortInfo();
				foreach (var field in fields)
					switch (field.ToLowerInvariant())
					{
						case "name":
							portInfo.name = param.Name;
							break;
						case "porttype":
							portInfo.porttype = param.ModelTypePrimaryKey?.FullName;
							break;
						case "direction":
							// Direction and orientation are only available on ModelKernel; any
							// other entry reports an empty string.
							portInfo.direction = param is ModelKernel modelBase ? modelBase.Direction.ToDeclaredName() : string.Empty;
							break;
						case "orientation":
							portInfo.orientation = param is ModelKernel modelKernel ? modelKernel.Orientation.ToString() : string.Empty;
							break;
						case "ismultiple":
							portInfo.ismultiple = portInstance?.IsMultiple ?? false;
							break;
						case "isportelement":
							portInfo.isportelement = portInstance?.IsPortElement ?? false;
							break;
						case "isreplacedmodel":
							portInfo.isreplacedmodel = !string.IsNullOrEmpty(param.SourceModelType?.ModelTypeParameter);
							break;
						case "description":
							portInfo.description = param.Description;
							break;
						case "fullname":
							portInfo.fullname = GetFullName(param, simulation);
							break;
						case "ownerfullname":
							portInfo.ownerfullname = param.Owner == null ? null : GetFullName((IModelBase)param.Owner, simulation);
							break;
						case "extensionmodel":
							portInfo.extensionmodel = param.ExtensionModel;
							break;
					}

				// The list is created lazily, so a model with no ports returns null.
				if (ports == null) ports = new List<PortInfo>();
				ports.Add(portInfo);
			}

			return ports;
		}

		/// <summary>
		///     This will return a IList of ConnectorInfo with the requested data populated for connections.
		/// </summary>
		/// <param name="parentModel">the model with connectors.</param>
		/// <param name="simulation">the simulation requested(needed for some properties).</param>
		/// <param name="fields">collection of fields requested.</param>
		/// <returns>a <code>IList<ConnectorInfo></code> filled from the request.</returns>
		private static IList<ConnectorInfo> GetConnectorInfos(IModelBase parentModel, ISimulation simulation,
			IList<string> fields)
		{
			fields = FilterFieldsForType(fields, typeof(ConnectorInfo));
			List<ConnectorInfo> connectors = null;
			var modelConnectors = parentModel.GetConnectors();
			foreach (var param in modelConnectors)
			{
				// port is null for connectors that are not IPortConnector. In that case name falls
				// back to param.Name, implementation and modeltype are null, and from and to
				// receive a null port.
				var port = param as IPortConnector;
				var connectorInfo = new ConnectorInfo();
				foreach (var field in fields)
				{
					// Evaluated for every field, inside the loop, because GetConnectorPortName
					// takes port by ref and may replace it; fields handled after "from" or "to"
					// then see the current port.
					var connectionModel = port?.InterpolateToConnectionModel();
					switch (field.ToLowerInvariant())
					{
						case "name":
							connectorInfo.name = connectionModel == null ? param.Name : connectionModel.ReferencedModelInstance.Name;
							break;
						case "connectortype":
							connectorInfo.connectortype = param.ModelTypePrimaryKey?.FullName;
							break;
						case "description":
							connectorInfo.description = param.Description;
							break;
						case "from":
							// The "<FromPath>" and "<ToPath>" markers select which end of the
							// connector is named.
							connectorInfo.from = Port.GetConnectorPortName(simulation, ref port, "<FromPath>");
							break;
						case "to":
							connectorInfo.to = Port.GetConnectorPortName(simulation, ref port, "<ToPath>");
							break;
						case "implementation":
							connectorInfo.implementation = port?.Implementation.ToString();
							break;
						case "modeltype":
							connectorInfo.modeltype = connectionModel != null
								? connectionModel.ReferencedModelInstance.ModelTypePrimaryKey.FullName
								: null;
							break;
					}
				}

				if (connectors == null) connectors = new List<ConnectorInfo>();
				connectors.Add(connectorInfo);
			}

			return connectors;
		}

		/// <summary>
		/// Fills one VariableInfo for a variable, or for one element of it. An index of -1 together
		/// with a default VariableData stands for an array variable that has no elements.
		/// </summary>
		private static VariableInfo BuildVariableInfo(ISimulation simulation, IList<string> fields,
			IVariableInstance variable, VariableData variableElement, int variableDataArrayIndex = -1)
		{
			var ret = new VariableInfo();
			foreach (var field in fields)
			{
				// Recomputed for each field, but it depends only on the current mode. It is used
				// by isspecifiedoverridden and specset.
				var isSpecifiedOverriddenInSimMode = variable.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode);

				// A ref local to the underlying variable, passed by ref to the element-name and
				// specified-state calls below.
				ref var localVariable = ref VariableSvc.GetVariableRef(variable);
				switch (field.ToLowerInvariant())
				{
					case "name":
						// The default VariableData marks the no-element case and gives the plain
						// variable name; otherwise the name is built for the element at the given
						// index.
						if (variableElement.Equals(default(VariableData)))
							ret.name = variable.GetName(variable.Owner);
						else
							ret.name = VariableSvc.GetElementName(ref localVariable, (ModelKernel)variable.Owner, variableDataArrayIndex);
						break;
					case "vartype":
						ret.vartype = variable.VarType;
						break;
					case "description":
						ret.description = variable.Description;
						break;
					case "specified":
						// Only VariableWrapper variables report a per-element specified state;
						// every other variable reports false.
						ret.specified = variable is VariableWrapper wrapper
							? (bool?)variableElement.IsSpecifiedInMode(simulation.CurrentSimulationMode, ref localVariable)
							: false;
						break;
					case "value":
						// Prefers the element stored in the variable's state array at this index,
						// and falls back to GetValue with the same index when there is no state or
						// no element.
						VariableData? varElement = localVariable.State?.Arr.Element?[variableDataArrayIndex];
						if (varElement == null)
							ret.value = localVariable.GetValue(variableDataArrayIndex);
						else
							ret.value = varElement.Value.Value;
						break;
					case "uom":
						ret.uom = variable.InternalUnit;
						break;
					case "group":
						ret.group = variable.Group;
						break;
					case "units":
						ret.units = variable.DisplayUnits;
						break;
					case "isscalar":
						ret.isscalar = variable.IsScalar;
						break;
					case "iscompositional":
						ret.iscompositional = variable.IsCompositional;
						break;
					case "fixable":
						ret.fixable = variable.Fixable;
						break;
					case "freeable":
						ret.freeable = variable.Freeable;
						break;
					case "isfixedindeterministic":
						ret.isfixedindeterministic = localVariable.GetIsFixedIndeterministic(simulation.CurrentSimulationMode);
						break;
					case "fluidtypelinkvariable":
						ret.fluidtypelinkvariable = localVariable.Declaration.FluidTypeLinkVariable;
						break;
					case "precision":
						ret.precision = variable.Precision;
						break;
					case "vartypestatustooltip":
						ret.vartypestatustooltip = variable.VarTypeStatusToolTip;
						break;
					case "invalidminmaxtooltip":
						ret.invalidminmaxtooltip = variable.InvalidMinMaxTooltip;
						break;
					case "usingvalue":
						ret.usingvalue = !variable.IsTrackingDefault;
						break;
					case "specificationlockincurrentmode":
						ret.specificationlockincurrentmode = variable.GetSpecificationLockInCurrentMode().ToString();
						break;
					case "specificationfromtypeincurrentmode":
						ret.specificationfromtypeincurrentmode = variable.GetSpecificationFromTypeInCurrentMode();
						break;
					case "isminmaxinvalided":
						ret.isminmaxinvalided = variable.IsMinMaxInvalid;
						break;
					case "tooltip":
						ret.tooltip = variable.ToolTip;
						// Tooltip fallback: the variable's own text first, then the underlying
						// variable's, then its variable type's; the first one that is not empty
						// wins.
						if (!string.IsNullOrEmpty(ret.tooltip)) break;
						ret.tooltip = localVariable.ToolTip;
						if (!string.IsNullOrEmpty(ret.tooltip)) break;
						ret.tooltip = localVariable.LmVariableType.ToolTip;
						break;
					case "defaultvalue":
						// The instance default is used once the variable is user-set, has state or
						// is compositional; otherwise the variable type's default is reported.
						if (variable.IsSetByUser || localVariable.State != null || localVariable.IsCompositional)
							ret.defaultvalue = variable.DefaultValue;
						else
							ret.defaultvalue = localVariable.LmVariableType.DefaultValue;
						break;
					case "dimension":
						ret.dimension = variable.Dimension;
						break;
					case "internalunit":
						ret.internalunit = variable.InternalUnit;
						break;
					case "vartypeattribute":
						// Unknown is sent as an empty string instead of its enum name.
						ret.vartypeattribute = variable.VarTypeAttribute == SolverVariableType.Unknown
							? string.Empty
							: variable.VarTypeAttribute.ToString();
						break;
					case "isfavorite":
						ret.isfavorite = variable.IsFavorite;
						break;
					case "issetbyuser":
						ret.issetbyuser = variable.IsSetByUser;
						break;
					case "ischangerequired":
						ret.ischangerequired = variable.IsChangeRequired;
						break;
					case "usingminvalue":
						ret.usingminvalue = variable.MinUseTheValue;
						break;
					case "usingmaxvalue":
						ret.usingmaxvalue = variable.MaxUseTheValue;
						break;
					case "isfavoriteoverridden":
						ret.isfavoriteoverridden = variable.IsFavoriteOverridden;
						break;
					case "maxvalue":
						ret.maxvalue = variable.MaxValue;
						break;
					case "minvalue":
						ret.minvalue = variable.MinValue;
						break;
					case "isspecifiedoverridden":
						ret.isspecifiedoverridden = isSpecifiedOverriddenInSimMode;
						break;

					case "isspecifiedoverriddendirectly":
						ret.isspecifiedoverriddendirectly = string.Join(
							",", Enumerable.Range(0, 3).Select(simMode => variable.IsSpecifiedOverriddenForScalarAndArray((SimulationMode)simMode)));
						break;
					case "isvalueoutofrange":
						ret.isvalueoutofrange = variable.ErrorState != null && variable.ErrorState.HasInputOutOfRangeError;
						break;
					case "istrackingdefault":
						ret.istrackingdefault = variable.IsTrackingDefault;
						break;
					case "isvalueconfirmationrequired":
						ret.isvalueconfirmationrequired = variable.HasInputError();
						break;
					case "defaultunit":
						ret.defaultunit = variable.DefaultUnit ?? string.Empty;
						break;
					case "isuomsetbyuser":
						ret.isuomsetbyuser = variable.IsUomSetByUser;
						break;
					case "isinvariant":
						ret.isinvariant = variable.IsInvariant;
						break;
					case "istrackingglobal":
						ret.istrackingglobal = variable.IsGlobal;
						break;
					case "istrackingglobaloff":
						ret.istrackingglobaloff = variable.IsTrackingGlobalOff;
						break;
					case "arraysize":
						var rawSize = variable.ArraySize;
						// A zero or negative size is reported as 0.
						ret.arraysize = rawSize > 0 ? rawSize : 0;
						break;
					case "specset":
						var mainFlowsheet = simulation.MainIFlowsheet;
						// System variables get int.MinValue instead of a spec set. All others ask
						// the spec set manager, passing the mode, the override flag, the scalar
						// flag and the element index.
						ret.specset = mainFlowsheet.IsSystemVariable(variable.ObjectId)
							? int.MinValue
							: simulation.MainFlowsheet.GetSpecSetManager().GetSpecSetForVariable(variable.ObjectId,
								simulation.CurrentSimulationMode, isSpecifiedOverriddenInSimMode, variable.IsScalar,
								variableDataArrayIndex);
						break;
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets variable info for a model
		/// </summary>
		/// <param name="simulation"></param>
		/// <param name="model"></param>
		/// <param name="fields"></param>
		/// <returns></returns>
		private static IList<VariableInfo> GetVariableInfo(ISimulation simulation, IModelBase model,
			IList<string> fields)
		{
			// Fields are filtered once here for all variables; parameters instead filter inside
			// BuildParameterInfo on every call.
			fields = FilterFieldsForType(fields, typeof(VariableInfo));
			List<VariableInfo> variableInfos = null;
			var variables = model.GetVariables();
			foreach (var variable in variables)
			{
				// Every variable except an empty array gets one row for each entry of its data
				// array. An empty array variable gets a single row with a default element and
				// index -1.
				if (!variable.IsArrayVariableWithNoElements)
				{
					var variables1 = VariableSvc.GetVariableRef(variable).GetVariableDataArray();
					for (var i = 0; i < variables1.Length; i++)
					{
						var variableElement = variables1[i];
						// Passing i ties name, value and specset to element i.
						var variableInfo = BuildVariableInfo(simulation, fields, variable, variableElement, i);
						if (variableInfos == null)
							variableInfos = new List<VariableInfo>();
						variableInfos.Add(variableInfo);
					}
				}
				else
				{
					var variableInfo = BuildVariableInfo(simulation, fields, variable, default(VariableData));
					if (variableInfos == null)
						variableInfos = new List<VariableInfo>();
					variableInfos.Add(variableInfo);
				}
			}


			return variableInfos;
		}

		/// <summary>
		/// Mirrors the rows that GetVariableInfo emits. For example, a variable whose data array
		/// holds 4 entries plus one empty array variable gives 5.
		/// </summary>
		private static int GetVariableCount(ISimulation simulation, IModelBase model)
		{
			return model.GetVariables().Sum(variable =>
				variable.IsArrayVariableWithNoElements
					? 1
					: VariableSvc.GetVariableRef(variable).GetVariableDataArray().Length);
		}

		/// <summary>
		/// The fields are re-filtered on every call, so "*" expands again for each parameter or
		/// element.
		/// </summary>
		private static ParameterInfo BuildParameterInfo(IList<string> fields, IParameterInstance parameter,
			int paramElementIndex = -1)
		{
			fields = FilterFieldsForType(fields, typeof(ParameterInfo));
			var ret = new ParameterInfo();
			foreach (var field in fields)
				switch (field.ToLowerInvariant())
				{
					case "name":
						var name = parameter.GetName(parameter.Owner);
						// Element rows are named like "Name[component]", where the component name
						// comes from the parameter for that index.
						ret.name = paramElementIndex > -1
							? name + "[" + parameter.GetElementComponentName(paramElementIndex) + "]"
							: name;
						break;
					case "paramtype":
						ret.paramtype = parameter.LmParameterType.ParameterType;
						break;
					case "description":
						ret.description = parameter.Description;
						break;
					case "value":
						// An element row of a double-valued parameter reads the typed element
						// value, while other element rows use the persistence form of the element.
						// Scalar rows return the instance value as is.
						ret.value = paramElementIndex > -1
							? parameter.InstanceValue is double
								? ((IInternalParameterInstance)parameter).GetValue<double>(paramElementIndex)
								: ((IParameterInstance)parameter).GetElementValueForPersistence(paramElementIndex)
							: parameter.InstanceValue;
						break;
					case "uom":
						ret.uom = parameter.InternalUnit;
						break;
					case "group":
						ret.group = parameter.Group;
						break;
					case "units":
						ret.units = parameter.DisplayUnits;
						break;
					case "allowuomedit":
						ret.allowuomedit = parameter.AllowUomEdit;
						break;
					case "internalunit":
						ret.internalunit = parameter.InternalUnit;
						break;
					case "serverparameterdatatypes":
						ret.serverparameterdatatypes = Parameter.ParameterDataTypes;
						break;
					case "isparameterenumerationtype":
						ret.isparameterenumerationtype = parameter.IsEnumerationTypeParameter;
						break;
					case "isparameterreadonly":
						ret.isparameterreadonly = parameter.IsParameterReadOnly;
						break;
					case "ischangerequiredonly":
						ret.ischangerequiredonly = parameter.IsChangeRequired;
						break;
					case "isfavorite":
						ret.isfavorite = parameter.IsFavorite;
						break;
					case "issetbyuser":
						ret.issetbyuser = parameter.IsSetByUser;
						break;
					case "defaultvalue":
						ret.defaultvalue = parameter.DefaultValue;
						break;
					case "defaultmaxvalue":
						ret.defaultmaxvalue = parameter.MaxValue;
						break;
					case "defaultminvalue":
						ret.defaultminvalue = parameter.MinValue;
						break;
					case "isfavoriteoverridden":
						ret.isfavoriteoverridden = parameter.IsFavoriteOverridden;
						break;
					case "defaultunit":
						ret.defaultunit = parameter.DefaultUnit ?? string.Empty;
						break;
					case "isuomsetbyuser":
						ret.isuomsetbyuser = parameter.IsUomSetByUser;
						break;
					case "invarianttype":
						ret.invarianttype = parameter.InvariantType.ToString();
						break;
					case "isscalar":
						ret.isscalar = parameter.IsScalar;
						break;
					case "dimension":
						ret.dimension = parameter.Dimension;
						break;
					case "istrackingglobal":
						ret.istrackingglobal = parameter.IsTrackingGlobal;
						break;
					case "istrackingglobaloff":
						ret.istrackingglobaloff = parameter.IsTrackingGlobalOff;
						break;
				}

			return ret;
		}

		/// <summary>
		/// Gets the paramter info given an instance of a model
		/// </summary>
		/// <param name="model"></param>
		/// <param name="fields"></param>
		/// <returns></returns>
		private static IList<ParameterInfo> GetParameterInfo(IModelBase model, IList<string> fields)
		{
			List<ParameterInfo> parameterInfos = null;
			var parameters = model.GetParameters();
			foreach (var parameter in parameters)
			{
				// A non-scalar parameter yields ArraySize rows, one per element index; a size of
				// zero or less yields none.
				if (!parameter.IsScalar)
				{
					var size = parameter.ArraySize;
					for (var i = 0; i < size; i++)
					{
						var paramInfo = BuildParameterInfo(fields, parameter, i);
						if (parameterInfos == null)
							parameterInfos = new List<ParameterInfo>();
						parameterInfos.Add(paramInfo);
					}
				}
				else
				{
					// Scalars use the default index of -1, which selects the plain name and the
					// instance value.
					var paramInfo = BuildParameterInfo(fields, parameter);
					if (parameterInfos == null)
						parameterInfos = new List<ParameterInfo>();
					parameterInfos.Add(paramInfo);
				}
			}


			return parameterInfos;
		}

		private static int GetParameterCount(IModelBase model)
		{
			// Matches the rows of GetParameterInfo for positive sizes. For example, two scalars
			// and one array of size 3 give 5.
			return model.GetParameters().Sum(parameter => parameter.IsScalar ? 1 : parameter.ArraySize);
		}

		/// <summary>
		/// Due to Swagger generation problems, I have created a __fields__ field in Swagger that contains all fields
		/// that we convert the list to the appropriate Type.
		/// </summary>
		/// <param name="fields">Collection of fields that is passed into the api from __fields__</param>
		/// <param name="type">The Type to look for all possible properties</param>
		/// <returns>collection of fields</returns>
		public static IList<string> FilterFieldsForType(this IList<string> fields, Type type)
		{
			// Expansion happens only when the list holds exactly one entry equal to "*". A "*"
			// mixed with other names is passed through unchanged and matches no case.
			if (fields.Count == 1 && fields[0] == "*")
			{
				// Property names keep their declared case; the builders lower-case each field
				// before matching.
				var properties = type.GetProperties()
					.Select(a => a.Name)
					.ToArray();
				return properties;
			}

			return fields;
		}

		private static IModelBase GetModelBase(IModelBase model)
		{
			// A connection model whose referenced instance is an IModelBase is replaced by that
			// instance; anything else is returned unchanged.
			var symbol = model as IConnectionModel;
			if (symbol != null && symbol.ReferencedModelInstance is IModelBase connectionModelInstance)
				return connectionModelInstance;
			return model;
		}
	}
}
