/*
 * Builds JSON attribute payloads for simulation hierarchy objects and wraps each one as a single
 * string Value for the browse front end. GetAttributes first looks for a graphical serializer
 * registered for the object's item type and adds its graphic objects to the serializer's JSON.
 * Without such a serializer it switches on item type and builds anonymous objects for models
 * (connectors, flowsheets, ports, ordinary models), variables, parameters, equations and variable
 * references, which the base class's jsonUtil turns into text. GetSimulationVariablesFlattenNames
 * separately walks a simulation's variable and parameter dictionaries and writes a JSON list of
 * full names by hand. It keeps a per-simulation buffer-size hint in a dictionary that is locked,
 * because MEF shares one instance of this factory.
 */
using Newtonsoft.Json.Linq;
using NewCode;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.FrontEnd.References;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Solver.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Text;
using ItemTypes = SimCentral.Server.Shared.SimObject.ItemTypes;

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    /// <summary>
    /// Shared creation policy makes MEF hand out one instance per container, so the
    /// variableListLastSize dictionary is seen by every caller and is only touched under a lock.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HierarchyGraphicalAttributesObjectFactory : AttributesObjectFactoryBase
    {
        /// <summary>
        /// Keyed by each serializer's RelatedType; GetAttributes uses a match here in place of the
        /// built-in item-type switch.
        /// </summary>
        readonly Dictionary<ItemTypes, IGraphicalEntitySerializer> serializers;
        /// <summary>
        /// StringBuilder capacity hints keyed by simulation id; a missing entry makes
        /// GetSimulationVariablesFlattenNames start at 50 characters.
        /// </summary>
        readonly Dictionary<long, int> variableListLastSize = new Dictionary<long, int>();

        /// <summary>
        /// With the graphical serializers the server's MEF container exports.
        /// </summary>
        public HierarchyGraphicalAttributesObjectFactory()
            : this(DependencyContainer.ServiceProvider.GetService<System.ComponentModel.Composition.Hosting.CompositionContainer>().GetExportedValues<IGraphicalEntitySerializer>().ToArray())
        {
        }

        /// <summary>
        /// MEF calls this constructor with every exported IGraphicalEntitySerializer.
        /// </summary>
        [ImportingConstructor]
        public HierarchyGraphicalAttributesObjectFactory([ImportMany]
        IGraphicalEntitySerializer[] serializerList)
        {
            // ToDictionary throws ArgumentException if two serializers report the same
            // RelatedType, so each item type may have at most one serializer.
            serializers = serializerList.ToDictionary(a => a.RelatedType);
        }

        /// <summary>
        /// Always returns a collection holding exactly one TypeString value, the JSON text for
        /// simObject; optionalOwner is only used for variables and parameters.
        /// </summary>
        public override ValueCollection GetAttributes(ISimObject simObject, ISimulation simulation, ISimObject optionalOwner = null)
        {
            var result = new ValueCollection();
            string strData;
            var fetchType = simObject.ItemType;
            if (serializers.TryGetValue(fetchType, out IGraphicalEntitySerializer serializer))
            {
                // The serializer's object becomes a JObject so extra properties can be attached
                // before it is written out as text.
                var json = JObject.FromObject(serializer.GetJson(simObject));
                // Containers get a GraphicObjects property from the serializer, and standalone
                // canvas objects get a GraphicObject trimmed to the serializer's default size; any
                // other object keeps just the serializer's JSON.
                if (simObject is IGraphicalContainer graphicalContainer)
                {
                    json["GraphicObjects"] = JObject.FromObject(serializer.GetGraphicalObjects(graphicalContainer));
                }
                else if (simObject is ICanvasGraphicalObject canvasGraphicalObject)
                {
                    // GetDefaultSize returns a pair: Item1 is passed as width and Item2 as height
                    // to Trim.
                    var defaults = serializer.GetDefaultSize();
                    var defaultWidth = defaults.Item1;
                    var defaultHeight = defaults.Item2;
                    json["GraphicObject"] = JObject.FromObject(canvasGraphicalObject.Trim(defaultWidth, defaultHeight));
                }
                strData = json.ToString();
            }
            else
            {
                // Fallback when no serializer covers the type. For Variable and Parameter,
                // optionalOwner is cast to IModelBase, so a non-null owner of another type throws
                // InvalidCastException while null passes through.
                switch (fetchType)
                {
                    case ItemTypes.Model:
                        strData = jsonUtil.GetJsonString(GetAttributesObjectForModel(simObject));
                        break;
                    case ItemTypes.Variable:
                        // Simulation must be non-null when simObject is an IVariableInstance,
                        // because the variable payload reads its CurrentSimulationMode and
                        // MainFlowsheet.
                        strData = jsonUtil.GetJsonString(GetAttributesForVariable(simObject, (IModelBase)optionalOwner, simulation));
                        break;
                    case ItemTypes.Parameter:
                        strData = jsonUtil.GetJsonString(HierarchialAttributesObjectFactory.GetAttributesForParameter(simObject, (IModelBase)optionalOwner));
                        break;
                    case ItemTypes.Equation:
                        strData = jsonUtil.GetJsonString(HierarchialAttributesObjectFactory.GetAttributesForEquation(simObject));
                        break;
                    case ItemTypes.VariableReference:
                        // The as cast yields null for an object that is not a VariableReference,
                        // and GetVariableReferenceAttributes then returns null.
                        strData = jsonUtil.GetJsonString(GetVariableReferenceAttributes(simObject as VariableReference));
                        break;
                    default:
                        strData = jsonUtil.GetJsonString(GetDefaultAttributes(simObject));
                        break;
                }
            }

            AttributeValuesAdd(result, strData);
            return result;
        }

        /// <summary>
        /// Wraps the JSON text as the single string Value that callers of this factory read.
        /// </summary>
        static void AttributeValuesAdd(ValueCollection attributeValues, string jsonString)
        {
            attributeValues.Add(new Value { DataType = ValueDataType.TypeString, Item = jsonString});
        }

        /// <summary>
        /// For callers that have already resolved the referenced object and its variable type, so
        /// GetVariableReferenceObject is not called again.
        /// </summary>
        public ValueCollection GetAttributes(VariableReference variableReference, object referenceObject, string variableType)
        {
            var strData = jsonUtil.GetJsonString(GetVariableReferenceAttributes(variableReference, referenceObject, variableType));
            var result = new ValueCollection();
            result.Add(new Value { DataType = ValueDataType.TypeString, Item = strData });
            return result;
        }

        /// <summary>
        /// Returns null for anything that is not an IModelBase. Connection models that have a
        /// referenced model instance get the full connection payload. Other connection models must
        /// implement IPortConnector, or the explicit cast throws. Every other implementation goes
        /// through GetModelAttributes.
        /// </summary>
        static object GetAttributesObjectForModel(ISimObject simObject)
        {
            if (!(simObject is IModelBase model))
            {
                return null;
            }

            var objectKey = simObject.ObjectId;

            if (model.Implementation == ModelImplementationType.ConnectionModel)
            {
                if (model is IConnectionModel connector && connector.ReferencedModelInstance != null)
                {
                    return GetConnectionModelAttributes(simObject, connector, objectKey, connector.ReferencedModelInstance);
                }

                return GetConnectorAttributes(simObject, (IPortConnector)model, objectKey);
            }

            return GetModelAttributes(simObject, model, objectKey);
        }

        static object GetConnectorAttributes(ISimObject simObject, IPortConnector connector, long objectKey)
        {
            // Placeholder paths stay in the payload when the matching port key is null, because
            // GetPortName only overwrites them for a non-null key.
            string fromName = "<FromPath>";
            string toName = "<ToPath>";

            GetPortName(connector.ToPort, ref toName);
            GetPortName(connector.FromPort, ref fromName);

            // Both port model keys fall back to 0 when the connector has no model on that side.
            return new
            {
                ItemTypeString = "Connector",
                ObjectKey = objectKey,
                simObject.Name,
                simObject.Revision,
                simObject.SequenceId,
                FromPortPath = fromName,
                ToPortPath = toName,
                connector.HasMultiplePortSwitch,
                GraphicObjects = connector.GraphicalObjectsDictionary.GetGraphicalObjects(),
                UsingModelInstance = "Connector",
                simObject.Description,
                Icon = connector.ExtractIconForGraphicalObject(),
                FromPortModelKey = connector.FromPortModel?.ObjectId ?? 0,
                ToPortModelKey = connector.ToPortModel?.ObjectId ?? 0
            };
        }
        /// <summary>
        /// Resolves both port paths the same way as GetConnectorAttributes, then treats the
        /// referenced model instance as the using model; it is cast to IModelBase here and back to
        /// IModelInstance when its type full name is read.
        /// </summary>
        static object GetConnectionModelAttributes(ISimObject simObject, IConnectionModel connector, long objectKey, IModelInstance usingModelInstance)
        {
            string fromName = "<FromPath>";
            string toName = "<ToPath>";

            GetPortName(connector.ToPort, ref toName);
            GetPortName(connector.FromPort, ref fromName);
            IModelBase usingModelBase = (IModelBase)usingModelInstance;

            return GetConnectionModelAttributes(simObject, connector, objectKey, fromName, toName, usingModelBase);
        }

        /// <summary>
        /// Reads connector.ReferencedModelInstance.Name without a null check;
        /// GetAttributesObjectForModel only calls in here after checking that instance is not null.
        /// </summary>
        static object GetConnectionModelAttributes(ISimObject simObject, IConnectionModel connector,
                                                           long objectKey, string fromName, string toName,
                                                           IModelBase usingModelBase)
        {
            return new
            {
                ItemTypeString = "Connector",
                ObjectKey = objectKey,
                ModelName = connector.ReferencedModelInstance.Name,
                Name = connector.Name,
                simObject.Revision,
                simObject.SequenceId,
                FromPortPath = fromName,
                ToPortPath = toName,
                GraphicObjects = connector.GraphicalObjectsDictionary.GetGraphicalObjects(),
                UsingModelInstance = "Connector",
                UsingModel = usingModelBase.Description,
                UsingModelReference = new
                {
                    ObjectKey = usingModelBase.ObjectId,
                    Name = usingModelBase.Name,
                    FullName = ((IModelInstance)usingModelBase).ModelTypePrimaryKey?.FullName
                },
                Icon = connector.ExtractIconForGraphicalObject(),
                FromPortModelKey = connector.FromPortModel?.ObjectId ?? 0,
                ToPortModelKey = connector.ToPortModel?.ObjectId ?? 0
            };
        }

        /// <summary>
        /// Sets the path from the key's RelativePath, but for a port element it reports the
        /// containing port's path instead, so connections to single elements show the parent port.
        /// </summary>
        private static void GetPortName(RelativeKey relativeKey, ref string relativePortPath)
        {
            if (relativeKey != null)
            {
                relativePortPath = relativeKey.RelativePath;
                if (relativeKey.SimObject is PortInstance portInstance && portInstance.IsPortElement)
                {
                    relativePortPath = portInstance.Container.RelativePath;
                }
            }
        }

        /// <summary>
        /// Dispatches on implementation type: flowsheets and ports get their own payloads, and
        /// everything else gets the generic model payload.
        /// </summary>
        static object GetModelAttributes(ISimObject simObject, IModelBase model, long objectKey)
        {
            object result;
            var modelImplementation = model.Implementation;
            switch (modelImplementation)
            {
                case ModelImplementationType.Flowsheet:
                    result = GetFlowsheetTypeAttributes(simObject, model, objectKey);
                    break;
                case ModelImplementationType.Port:
                    result = AttributeObjectFactoryHelper.GetPortAttributes(simObject, model as IPortInstance, objectKey);
                    break;
                default:
                    result = GetModelTypeAttributes(simObject, model, objectKey);
                    break;
            }
            return result;
        }

        /// <summary>
        /// Reads simObject.Owner.ObjectId, so the model must have an owner.
        /// </summary>
        static object GetModelTypeAttributes(ISimObject simObject, IModelBase model, long objectKey)
        {
            // ExtensionModelCount carries a string of names, not a count; IsExtended and
            // ExtendingSubmodelName are fixed values.
            return new
            {
                simObject.ItemTypeString,
                ObjectKey = objectKey,
                simObject.Name,
                simObject.SequenceId,
                IsExtended = false,
                ExtendingSubmodelName = string.Empty,
                Icon = model.ExtractIconForGraphicalObject(),
                ModelTypePath = model.ModelTypePrimaryKey?.FullName,
                OwnerKey = simObject.Owner.ObjectId,
                Description = model.Description,
                model.HasFluidInTemplate,
                model.ConnectionCount,
                model.HasCurveInTemplate,
                model.IconWidth,
                model.IconHeight,
                Attributable = true,
                ExtensionModelCount = GetExtendingSubmodelNames(model)
            };
        }

        /// <summary>
        /// Joins the names of direct child models flagged ExtensionModel with commas; for two such
        /// children named A and B it returns "A,B", and with none it returns an empty string.
        /// </summary>
        static string GetExtendingSubmodelNames(IModelBase modelInstance)
        {
            return string.Join(",", modelInstance.GetModels().Where(a => a.ExtensionModel).Select(a => a.Name));
        }

        /// <summary>
        /// Unlike the generic model payload, this one hard-codes OwnerKey to 0, adds the
        /// flowsheet's graphic objects and the original submodel full name, and leaves out
        /// Attributable and ExtensionModelCount.
        /// </summary>
        static object GetFlowsheetTypeAttributes(ISimObject simObject, IModelBase model, long objectKey)
        {
            return new
            {
                ItemTypeString = "Flowsheet",
                ObjectKey = objectKey,
                simObject.Name,
                simObject.SequenceId,
                IsExtended = false,
                ExtendingSubmodelName = string.Empty,
                Icon = model.ExtractIconForGraphicalObject(),
                OriginalSubmodelFullName = model.OriginalSubmodelFullName,
                ModelTypePath = model.ModelTypePrimaryKey?.FullName,
                OwnerKey = 0,
                GraphicObjects = model.GraphicalObjectsDictionary.GetGraphicalObjects(),
                Description = model.Description,
                model.HasFluidInTemplate,
                model.ConnectionCount,
                model.HasCurveInTemplate,
                model.IconWidth,
                model.IconHeight
            };
        }

        /// <summary>
        /// Objects that are not IVariableInstance get only type, key and name, with the type under
        /// ItemType rather than ItemTypeString.
        /// </summary>
        static object GetAttributesForVariable(ISimObject simObject, ISimObject optionalOwner = null, ISimulation simulation = null)
        {
            if (!(simObject is IVariableInstance variable))
            {
                return new
                {
                    ItemType = simObject.ItemTypeString,
                    ObjectKey = simObject.ObjectId,
                    simObject.Name
                };
            }
            // The owner chain is built first and is embedded as the Models list of the full
            // payload.
            var subModelHierarchy = GetSubModelHierarchy(variable);
            return NewAttributesForVariable(simObject, optionalOwner, variable, subModelHierarchy, simulation);
        }

        /// <summary>
        /// Most flags are evaluated for simulation.CurrentSimulationMode. OwnerKey prefers
        /// optionalOwner and falls back to the variable's own owner.
        /// </summary>
        static object NewAttributesForVariable(ISimObject simObject, ISimObject optionalOwner, IVariableInstance variable, List<object> models, ISimulation simulation)
        {
            var arraySize = variable.ArraySize;
            // The overridden-in-mode result is emitted as SelectedMode and is also passed to the
            // spec-set lookup that produces DefaultSpecSetValue.
            var selectedMode = variable.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode);
            // ElementCount clamps a non-positive ArraySize to 0 (for example -1 becomes 0). System
            // variables get int.MinValue as DefaultSpecSetValue and skip the spec-set manager
            // lookup on the main flowsheet.
            return new
            {
                simObject.ItemTypeString,
                ObjectKey = simObject.ObjectId,
                simObject.Name,
                simObject.SequenceId,
                VariableDescription = simObject.Description,
                Units = variable.DisplayUnits,
                variable.IsScalar,
                variable.IsCompositional,
                IsSelectedForTable = variable.IsSpecifiedInMode(simulation.CurrentSimulationMode),
                variable.Fixable,
                variable.Freeable,
                IsFlowsheetVariable = variable.IsFlowSheetVariable(),
                ToolTip = variable.ToolTip,
                IsVariableNetworkPortVariable = optionalOwner is IPortConnector,
                variable.VarType,
                OwnerKey = optionalOwner?.ObjectId ?? variable.Owner.ObjectId,
                Description = variable.ToolTip,
                variable.DisplayUnits,
                variable.InternalUnit,
                VarTypeAttribute = GetVarTypeAttribute(variable),
                variable.Group,
                variable.IsFavorite,
                variable.IsSetByUser,
                variable.IsChangeRequired,
                variable.MinUseTheValue,
                variable.MaxUseTheValue,
                variable.IsFavoriteOverridden,
                Models = models,
                variable.MaxValue,
                variable.MinValue,
                SelectedMode = selectedMode,
                IsExplicitlySpecified = variable.IsSpecifiedOverriddenForScalarAndArray(simulation.CurrentSimulationMode),
                SelectionFlag = variable.GetSpecificationLockInCurrentMode(simulation.CurrentSimulationMode).ToString(),
                SelectionFromType = variable.GetSpecificationFromTypeInCurrentMode(simulation.CurrentSimulationMode),
                variable.IsTrackingDefault,
                variable.DefaultValue,
                variable.DefaultUnit,
                variable.IsUomSetByUser,
                ElementCount = (arraySize > 0) ? arraySize : 0,
                DefaultSpecSetValue = (variable is ISystemVariable)
                                ? int.MinValue
                                : SimCentral.Server.SimulationBuilding.ModelExtensionHelper.GetSpecSetManager(simulation.MainFlowsheet).GetSpecSetForVariable(variable.ObjectId, simulation.CurrentSimulationMode, selectedMode, variable.IsScalar),
                HasInputError = variable.HasInputError()
            };
        }

        /// <summary>
        /// SolverVariableType.Invalid is reported as an empty string, and any other value as its
        /// enum name.
        /// </summary>
        static string GetVarTypeAttribute(IVariableInstance variable)
        {
            return variable.VarTypeAttribute == SolverVariableType.Invalid
                ? string.Empty
                : variable.VarTypeAttribute.ToString();
        }

        /// <summary>
        /// Returns null for a null dictionary. Otherwise only the "ParentCanvas" entry is trimmed
        /// to the given defaults, and every other entry is trimmed with NaN width and height.
        /// </summary>
        public static object GetGraphicObjects(Dictionary<string, ICanvasGraphicalObject> graphicalObjectsDictionary, double defaultWidth, double defaultHeight)
        {
            if (graphicalObjectsDictionary == null)
            {
                return null;
            }
            var result = new Dictionary<string, object>(graphicalObjectsDictionary.Count);
            foreach (var keyValue in graphicalObjectsDictionary)
            {
                result.Add(keyValue.Key,
                    keyValue.Key == "ParentCanvas"
                        ? keyValue.Value.Trim(defaultWidth, defaultHeight)
                        : keyValue.Value.Trim(double.NaN, double.NaN));
            }

            return result;
        }

        /// <summary>
        /// Resolves the referenced object and its variable type from the reference's own "Name"
        /// value, then builds the same shape as the three-argument overload.
        /// </summary>
        static object GetVariableReferenceAttributes(VariableReference variableReference)
        {
            if (variableReference == null)
            {
                return null;
            }

            var reference = GetVariableReferenceObject(variableReference, out string varType);
            var objectKey = variableReference.ObjectId;
            return new
            {
                ItemType = variableReference.ItemTypeString,
                ObjectKey = objectKey,
                Name = variableReference.Name,
                Reference = reference,
                GraphicObject = variableReference.Trim(double.NaN, double.NaN),
                VarRefDisplayUnit = variableReference.VarRefDisplayUnit,
                VarType = varType
            };
        }

        static object GetVariableReferenceAttributes(VariableReference variableReference, object referenceObject, string variableType)
        {
            if (variableReference == null)
            {
                return null;
            }

            return new
            {
                ItemType = variableReference.ItemTypeString,
                ObjectKey = variableReference.ObjectId,
                Name = variableReference.Name,
                Reference = referenceObject,
                GraphicObject = variableReference.Trim(double.NaN, double.NaN),
                VarRefDisplayUnit = variableReference.VarRefDisplayUnit,
                VarType = variableType
            };
        }

        /// <summary>
        /// Builds the whole list into one string value, keyed by the simulation id in
        /// invariant-culture text and stamped with FlowsheetVarsRevId as its revision.
        /// </summary>
        public EntityInfo GetSimulationVariablesFlattenNames(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation simulation)
        {
            int lastSize;
            // The lock only guards the size dictionary; the list itself is built outside it, so
            // concurrent calls can build in parallel.
            lock (variableListLastSize)
            {
                if (!variableListLastSize.TryGetValue(simulation.ObjectId, out lastSize))
                {
                    lastSize = 50;
                }
            }

            // The hint is only initial capacity; the StringBuilder still grows if the output is
            // longer.
            var sb = new StringBuilder(lastSize);
            sb.Append("{\"ItemType\":\"VariableList\",\"VariableList\":[");
            GetSimulationVariablesFlattenNamesGetVariableList(sb, simulation);
            sb.Append("]}");

            var result = sb.ToString();
            lock (variableListLastSize)
            {
                // The cast truncates: a 1005-character result stores 1105 (from 1105.5).
                variableListLastSize[simulation.ObjectKey] = (int)(result.Length * 1.1); // Grow result count between successive calls.
            }

            var info = new EntityInfo
            {
                UniqueKey = simulation.ObjectId.ToString(CultureInfo.InvariantCulture),
                ValueCollection = new ValueCollection { new Value { DataType = ValueDataType.TypeString, Item = result } },
                Revision = simulation.FlowsheetVarsRevId
            };
            return info;
        }

        private static void GetSimulationVariablesFlattenNamesGetVariableList(StringBuilder sb, ISimulation simulation)
        {
            // One owner-name cache spans both passes, so each owning model's submodel full name is
            // computed at most once per call; variables are written before parameters.
            var modelNamesCache = new Dictionary<long, string>();
            GetVariableListFlowsheetVariables(sb, simulation, modelNamesCache);
            GetVariableListFlowsheetParameters(sb, simulation, modelNamesCache);
        }

        private static void GetVariableListFlowsheetVariables(StringBuilder sb, ISimulation simulation, Dictionary<long, string> modelNamesCache)
        {
            // Flattened array names seen so far in this call, so each one is emitted only the
            // first time it appears.
            var distinctArrayNamesCache = new HashSet<string>(simulation.PrimaryKeyVariableDictionary.Count);
            foreach (var item in simulation.PrimaryKeyVariableDictionary)
            {
                // Each dictionary value pairs an owning object with an index into that owner's
                // variable storage; the owner must be a ModelKernel or the cast throws.
                var (simObject, index) = item.Value;
                var container = (ModelKernel)simObject;

                if (!modelNamesCache.TryGetValue(container.ObjectId, out var simObjectOwnerFullName))
                {
                    simObjectOwnerFullName = container.GetSubmodelFullName();
                    modelNamesCache.Add(container.ObjectId, simObjectOwnerFullName);
                }

                // Bound by ref so the entry is read in place and can be passed on by ref to
                // VariableSvc.GetElementName.
                ref var v = ref container.Variables.A[index];
                if (v.IsArrayVariableWithNoElements)
                {
                    continue;
                }

                // Top-level variables keep their bare name; an owner named F1.Pump and variable T
                // give F1.Pump.T.
                var vectorFullName = string.IsNullOrEmpty(simObjectOwnerFullName)
                    ? v.Name
                    : simObjectOwnerFullName + "." + v.Name;
                // The bracket test covers the whole path, so a bracket in the owner's name also
                // counts as an array here.
                var isArray = vectorFullName.Contains('[');
                var isFirstVectorFullArrayName = false;
                string simArrayListFlatFullName = null;

                // Only owned names with a bracket get a flattened name. HashSet.Add returns false
                // for a repeat, so only the first variable producing a given flattened name writes
                // its root entry and sets isFirstVectorFullArrayName.
                if (!string.IsNullOrEmpty(simObjectOwnerFullName) & isArray)
                {
                    simArrayListFlatFullName = SimObjectNameParser.RemoveSquareBracketsAndTextWithin(vectorFullName);
                    if (distinctArrayNamesCache.Add(simArrayListFlatFullName))
                    {
                        isFirstVectorFullArrayName = true;
                        BuildVarParamInfo(simArrayListFlatFullName, v.ItemTypeString, null, true, sb);
                    }
                }

                // Non-scalar variables also get a root entry under their real full name, after any
                // flattened root.
                if (!v.IsScalar)
                {
                    BuildVarParamInfo(vectorFullName, v.ItemTypeString, null, true, sb);
                }

                var variableDataArray = v.GetVariableDataArray();
                // One non-root entry per data element. When this variable introduced a flattened
                // name and is not scalar, each element also gets a root-flagged entry under the
                // flattened name plus its component name in brackets.
                for (var elementIndex = 0; elementIndex < variableDataArray.Length; elementIndex++)
                {
                    var originalFullName = !string.IsNullOrEmpty(simObjectOwnerFullName)
                        ? simObjectOwnerFullName + "." + VariableSvc.GetElementName(ref v, container, elementIndex)
                        : VariableSvc.GetElementName(ref v, container, elementIndex);
                    if (isFirstVectorFullArrayName && !v.IsScalar)
                    {
                        BuildVarParamInfo(simArrayListFlatFullName + "[" + v.GetElementComponentName(elementIndex, false) + "]", v.ItemTypeString, null, true, sb);
                    }
                    BuildVarParamInfo(originalFullName, v.ItemTypeString, null, false, sb);
                }
            }
        }

        /// <summary>
        /// Parameters may have no owner, in which case their bare name is used; the cache is shared
        /// with the variable pass.
        /// </summary>
        private static void GetVariableListFlowsheetParameters(StringBuilder sb, ISimulation simulation, Dictionary<long, string> modelNamesCache)
        {
            foreach (var item in simulation.PrimaryKeyParameterDictionary)
            {
                if (item.Value.IsArrayParameterWithNoElements)
                {
                    continue;
                }
                var itemTypeString = item.Value.ItemTypeString;
                string simObjectOwnerFullName = null;
                if (item.Value.Owner != null)
                {
                    var container = (ModelKernel)item.Value.Owner;
                    if (!modelNamesCache.TryGetValue(container.ObjectId, out simObjectOwnerFullName))
                    {
                        simObjectOwnerFullName = container.GetSubmodelFullName();
                        modelNamesCache.Add(container.ObjectId, simObjectOwnerFullName);
                    }
                }
                var vectorFullName = string.IsNullOrEmpty(simObjectOwnerFullName)
                    ? item.Value.Name
                    : simObjectOwnerFullName + "." + item.Value.Name;

                if (!item.Value.IsScalar)
                {
                    BuildVarParamInfo(vectorFullName, itemTypeString, item.Value.ParameterType, true, sb);
                }
                // The loop runs ArraySize times. Scalar parameters reuse the plain name on every
                // pass, and array parameters append each element's component name in brackets.
                var count = item.Value.ArraySize;
                for (var i = 0; i < count; i++)
                {
                    // When the element list is non-empty, elements whose state is
                    // ParameterStateNull are left out of the list.
                    if (item.Value.ArrayElements != null && item.Value.ArrayElements.Count > 0 && item.Value.ArrayElements[i] is ParameterStateNull)
                    {
                        continue;
                    }
                    var originalFullName = vectorFullName;
                    if (!item.Value.IsScalar)
                    {
                        originalFullName = vectorFullName + "[" + item.Value.GetElementComponentName(i) + "]";
                    }
                    BuildVarParamInfo(originalFullName, itemTypeString, item.Value.ParameterType, false, sb);
                }
            }
        }

        /// <summary>
        /// Appends one object followed by a comma. For example, ("F.T", "Variable", null, false)
        /// appends {"OriginalFullName":"F.T","EOType":"Variable","IsVectorRoot":false}, and a
        /// non-empty parameterType adds a ParameterType field before IsVectorRoot.
        /// </summary>
        private static void BuildVarParamInfo(string originalFullName, string eoType, string parameterType, bool isVectorRoot, StringBuilder sb)
        {
            sb.Append("{\"OriginalFullName\":\"");
            sb.Append(originalFullName);
            sb.Append("\",\"EOType\":\"");
            sb.Append(eoType);
            if (!String.IsNullOrEmpty(parameterType))
            {
                sb.Append("\",\"ParameterType\":\"");
                sb.Append(parameterType);
            }
            if (isVectorRoot)
            {
                sb.Append("\",\"IsVectorRoot\":true},");
            }
            else
            {
                sb.Append("\",\"IsVectorRoot\":false},");
            }
        }

        /// <summary>
        /// The reference's "Name" string value is taken as the selected variable's full name, and
        /// ReferenceObject resolves the object and sets varType.
        /// </summary>
        internal static object GetVariableReferenceObject(VariableReference reference, out string varType)
        {
            var selectedVariableFullName = reference.GetSValue("Name");
            return ReferenceObject.GetReferenceObject(reference, selectedVariableFullName, out varType);
        }

        /// <summary>
        /// Walks upward from the variable's owner, nearest first, and stops at the first owner that
        /// is not a ModelBase, because the as cast then yields null.
        /// </summary>
        public static List<object> GetSubModelHierarchy(ISimObject variable)
        {
            var models = new List<object>();

            for (var owner = variable.Owner; owner != null; owner = owner.Owner)
            {
                var model = GetSubModelAttributes(owner as ModelBase);
                if (model == null)
                {
                    break;
                }
                models.Add(model);
            }

            return models;
        }

        /// <summary>
        /// Every non-null model needs an owner, since its OwnerKey is read directly.
        /// Port-implementation models must be PortInstance objects or the cast throws, and they add
        /// IsMultiple and IsPortElement to the common fields.
        /// </summary>
        internal static object GetSubModelAttributes(IModelBase model)
        {
            if (model == null)
            {
                return null;
            }
            var objectKey = model.ObjectId;

            if (model.Implementation != ModelImplementationType.Port)
            {
                return new
                {
                    ItemType = model.ItemTypeString,
                    ObjectKey = objectKey,
                    Name = model.Name,
                    OwnerKey = model.Owner.ObjectId,
                    Type = model.Implementation.ToString()
                };
            }
            var port = (PortInstance)model;

            return new
            {
                ItemType = model.ItemTypeString,
                ObjectKey = objectKey,
                Name = model.Name,
                OwnerKey = model.Owner.ObjectId,
                Type = model.Implementation.ToString(),
                IsMultiple = port.IsMultiple,
                IsPortElement = port.IsPortElement
            };
        }
    }

}
