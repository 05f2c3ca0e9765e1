/*
 * Turns one simulation object into a JSON attribute payload for the browse client, wrapped as a
 * single string value in a ValueCollection. GetAttributes first looks for an entity serializer
 * registered for the object's item type. If none is found, it switches on the item type to a
 * private or static helper that builds an anonymous object, and jsonUtil turns that object into
 * the JSON string. The remaining public methods build the same one-value shape for a flowsheet
 * stub and for single elements of vector equations, variables and parameters. The serializer
 * dictionary is filled once in the constructor and only read after that.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Base.V3.Contracts;
using SimCentral.Server.IDataAndIBrowse.NuGet.ASB.Services.Browse.V3.Contracts;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.FrontEnd.Entities;
using SimCentral.Server.Shared;
using SimCentral.Server.Solver.Interfaces;
using Ixvoto.Utilities;
using NewCode;
using Newtonsoft.Json;

#endregion

namespace SimCentral.Server.FrontEnd.IBrowseImplementation.ObjectFactories
{
    /*
     This AttributeObjectFactory is responsible for creating data objects
     containing 'lazily loaded' data about various Simulation objects such as Models, Variables etc.

     Attribute objects are lazily loaded when the user clicks on that item in the client
     and attempts to display its attributes.
     */

    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    internal class HierarchialAttributesObjectFactory : AttributesObjectFactoryBase
    {
        /// <summary>
        /// Maps each item type to the serializer whose RelatedType matches it. GetAttributes
        /// consults it before its own switch, so an entry here overrides the built-in helper for
        /// that type.
        /// </summary>
        private readonly Dictionary<SimObject.ItemTypes, IEntitySerializer> serializers;


        /// <summary>
        /// With the entity serializers the server's MEF container exports.
        /// </summary>
        public HierarchialAttributesObjectFactory()
            : this(DependencyContainer.ServiceProvider.GetService<System.ComponentModel.Composition.Hosting.CompositionContainer>().GetExportedValues<IEntitySerializer>("Entity").ToArray())
        {
        }

        /// <summary>
        /// MEF calls this constructor and passes every IEntitySerializer exported under the
        /// "Entity" contract. The parameterless constructor gets the same list by asking the
        /// composition container directly.
        /// </summary>
        [ImportingConstructor]
        public HierarchialAttributesObjectFactory([ImportMany("Entity")] IEntitySerializer[] serializerList)
        {
            // ToDictionary throws ArgumentException if two serializers report the same
            // RelatedType, so at most one serializer may claim each item type. An empty list gives
            // an empty map, and then every item type goes through the switch in GetAttributes.
            this.serializers = serializerList.ToDictionary(a => a.RelatedType);
        }

        /// <summary>
        /// The method to return the attributes for the given simObject 
        /// </summary>
        /// <param name="simObject">The simObject for which the attributes are needed</param>
        /// <param name="simulation">The simulation to which the simObject belongs</param>
        /// <param name="optionalOwner">The owner of the simObject</param>
        /// <returns>The value collection containing the attributes values for the given simObject</returns>
        public override ValueCollection GetAttributes(ISimObject simObject, ISimulation simulation, ISimObject optionalOwner = null)
        {
            // The collection always ends up holding exactly one string Value, whichever branch
            // produces the JSON.
            var attributes = new ValueCollection();

            string attrString;

            // A registered serializer wins even for the item types the switch also handles. For
            // example, a serializer with RelatedType Model makes the Model case below unreachable.
            if (this.serializers.TryGetValue(simObject.ItemType, out var serializer))
            {
                attrString = this.jsonUtil.GetJsonString(serializer.GetJson(simObject));
            }
            else
            {
                // Model, Port and Connector share one helper, which tells them apart by the
                // model's Implementation rather than by ItemType.
                switch (simObject.ItemType)
                {
                    case SimObject.ItemTypes.Model:
                    case SimObject.ItemTypes.Port:
                    case SimObject.ItemTypes.Connector:
                        attrString = this.jsonUtil.GetJsonString(GetAttributesObjectForModel(simObject, simulation, optionalOwner));
                        break;
                    case SimObject.ItemTypes.Variable:
                        // The owner is cast with a plain cast. A null owner passes through as
                        // null, and an owner that is not an IModelBase throws InvalidCastException
                        // before any JSON is built.
                        attrString = this.jsonUtil.GetJsonString(GetAttributesForVariable(simObject, simulation, (IModelBase)optionalOwner));
                        break;
                    case SimObject.ItemTypes.Parameter:
                        // Same owner cast as the variable case. The parameter helper also accepts
                        // a null owner and then takes the owner key from the parameter itself.
                        attrString = this.jsonUtil.GetJsonString(GetAttributesForParameter(simObject, (IModelBase)optionalOwner));
                        break;
                    case SimObject.ItemTypes.Equation:
                        attrString = this.jsonUtil.GetJsonString(GetAttributesForEquation(simObject));
                        break;
                    case SimObject.ItemTypes.VariableProfileItem:
                        // Only profile variable items reach this helper, which casts the object to
                        // ProfileVariableItem.
                        attrString = this.jsonUtil.GetJsonString(GetVariableItemObject(simObject, simulation));
                        break;
                    default:
                        // Any item type that has neither a serializer nor a case here falls back
                        // to the default attribute shape.
                        attrString = this.jsonUtil.GetJsonString(GetDefaultAttributes(simObject));
                        break;
                }
            }

            // The whole attribute object travels as one JSON string marked TypeString, so the
            // client parses the JSON itself instead of reading separate typed values.
            attributes.Add(new Value { DataType = ValueDataType.TypeString, Item = attrString });

            return attributes;
        }

        /// <summary>
        /// The method to create and return the 'attributes' containing the essential flowsheet info for the given flowsheet
        /// Extracts and returns all the essential flowsheet info based on a 'default contract'.
        /// </summary>
        public EntityInfo GetFlowsheetEntityForLazyLoad(IFlowsheet mainFlowsheet, bool isLazyLoading = false)
        {
            // This check runs before any member of the flowsheet is read.
            AssertUtilities.IsNotNull(mainFlowsheet, "mainFlowsheet != null for lazy loading");
            ValueCollection valueCollection = new ValueCollection();
            // Only three fields are sent here: the calc mode marker "Flowsheet", the flowsheet's
            // key and the lazy-loading flag. The rest of the flowsheet's details are left for
            // later requests.
            var attributes = new { CalcMode = "Flowsheet", SimObjectKey = mainFlowsheet.ObjectId, IsLazyLoading = isLazyLoading };

            string jsonValue = jsonUtil.GetJsonString(attributes);
            valueCollection.Add(new Value { DataType = ValueDataType.TypeString, Item = jsonValue });

            // The unique key is the flowsheet's ObjectId formatted with the invariant culture, so
            // it reads the same on every server locale. The flowsheet's revision is copied onto
            // the entity.
            return new EntityInfo { UniqueKey = mainFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture), ValueCollection = valueCollection, Revision = mainFlowsheet.Revision };

        }

        /// <summary>
        /// Returns the hierarchial attribute object for the given equaiton.
        /// </summary>
        public ValueCollection GetHierarchialAttributesForVectorElement(IEquation equationObject, int i, ISimulation simulation, string indexName)
        {
            // Describes element i of a vector equation. The formula and the variable names are
            // resolved for that one index, and the simulation is needed to build the formula.
            ValueCollection valueCollection = new ValueCollection();

            // ToolTip is sent as an empty string here. The EquationData overload below sends the
            // tooltip stored on the data instead.
            var stringValue = new
            {
                ItemTypeString = equationObject.ItemTypeString,
                SimObjectKey = equationObject.ObjectId,
                UniqueIndexName = indexName,
                ToolTip = "",
                Formula = equationObject.GetFormula(i, simulation),
                Variables = equationObject.GetVariableNames(i)
            };

            string jsonValue = jsonUtil.GetJsonString(stringValue);

            valueCollection.Add(new Value { DataType = ValueDataType.TypeString, Item = jsonValue });

            return valueCollection;
        }

        /// <summary>
        /// Returns the hierarchial attribute object for given equation data.
        /// </summary>
        public ValueCollection GetHierarchialAttributesForVectorElement(EquationData equationData)
        {
            ValueCollection valueCollection = new ValueCollection();

            // All values come from precomputed EquationData, and the key and item type are taken
            // from its Owner equation. This keeps the JSON field names identical to the
            // index-based overload, so the client reads both the same way.
            var stringValue = new
            {
                ItemTypeString = equationData.Owner.ItemTypeString,
                SimObjectKey = equationData.Owner.ObjectId,
                UniqueIndexName = equationData.UniqueIndexName,
                ToolTip = equationData.ToolTip,
                Formula = equationData.Formula,
                Variables = equationData.GetVariableNames()
            };

            string jsonValue = jsonUtil.GetJsonString(stringValue);

            valueCollection.Add(new Value { DataType = ValueDataType.TypeString, Item = jsonValue });

            return valueCollection;
        }

        /// <summary>
        /// Returns the hierarchial attribute object for vectorially specified variable element.
        /// </summary>
        public ValueCollection GetHierarchicalAttributesForVectorElement(IVariableData variableData, IVariableInstance varInstance, int sequenceId, ISimulation simulation)
        {
            ValueCollection valueCollection = new ValueCollection();
            // Whether this element's specification is overridden in the current mode is computed
            // once. It is sent to the client and also passed to the spec-set lookup.
            bool isSetOverriddenScalarArray = variableData.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode);

            // The spec-set lookup gets this element's Index. GetAttributesForVariable passes -1
            // for the whole variable, so element and whole-variable lookups use different indexes.
            int specSetId = simulation.MainFlowsheet.GetSpecSetManager().GetSpecSetForVariable(varInstance.ObjectId, simulation.CurrentSimulationMode, isSetOverriddenScalarArray, varInstance.IsScalar, variableData.Index);

            // TrackingIndex echoes the sequenceId the caller passed, and the same id picks the
            // element's component name. HasInputError is evaluated against the owning variable
            // instance.
            var stringValue = new
            {
                ItemTypeString = varInstance.ItemTypeString,
                SimObjectKey = varInstance.ObjectId,
                UniqueIndexName = varInstance.GetElementComponentName(sequenceId, true),
                IsSpecificationWrong = variableData.IsSpecificationWrong,
                Fixable = variableData.Fixable,
                Freeable = variableData.Freeable,
                IsSetByUser = variableData.IsSetByUser,
                IsSetScalarArrayInMode = isSetOverriddenScalarArray,
                SpecSetId = specSetId,
                IsTrackingDefault = variableData.IsTrackingDefault,
                HasInputOutOfRangeError = variableData.HasInputOutOfRangeError,
                HasInputError = variableData.HasInputError(varInstance),
                TrackingIndex = sequenceId

            };

            string jsonValue = jsonUtil.GetJsonString(stringValue);
            valueCollection.Add(new Value { DataType = ValueDataType.TypeString, Item = jsonValue });

            return valueCollection;
        }

        #region Helpers

        /// <summary>
        /// This method is used to get attributes for model objects
        /// It can either get attributes for modelBase objects like variables, equations etc.
        ///               or it can get attributes for iconized models like connectors, input/ouput pins
        /// </summary>
        /// <param name="simObject">The model for which attributes are needed.</param>
        /// <param name="simulation">The simulation object the model belongs.</param>
        /// <returns> returns object containing attributes for model</returns>
        private static object GetAttributesObjectForModel(ISimObject simObject, ISimulation simulation, ISimObject optionalOwner = null)
        {
            // Callers reach here for Model, Port and Connector items. Anything that is not an
            // IModelBase yields null instead of an attribute object.
            IModelBase model = simObject as IModelBase;

            if (model == null)
            {
                return null;
            }

            // The object's own ObjectId becomes the SimObjectKey in whichever attribute shape is
            // built below.
            long key = simObject.ObjectId;
            // UserElement and Connector models are treated as connectors and cast to IPortConnector;
            // one that does not implement it makes the cast throw.
            if (model.Implementation is ModelImplementationType.UserElement or ModelImplementationType.Connector)
            {
                return GetAttributeObjectForConnector(simObject, key, (IPortConnector)model, simulation);
            }
            else
            {
                return GetAttributeObjectForModel(simObject, model, key, optionalOwner);
            }
        }


        /// <summary>
        /// This method is used to get attributes for model base objects
        /// </summary>
        /// <param name="simObject">The modelBase item for which attributes are needed.</param>
        /// <param name="model">The equivalent model object for the modelbase item.</param>
        /// <param name="objectKey">The object key for the modelbase item.</param>
        /// <returns> returns an object containing attributes for the model</returns>
        private static object GetAttributeObjectForModel(ISimObject simObject, IModelBase model, long objectKey, ISimObject optionalOwner = null)
        {
            // A Port model whose object is not an IPortInstance skips the port shape. It falls
            // through to the general model shape with IsPort false and IsModel true.
            if (model.Implementation == ModelImplementationType.Port)
            {
                IPortInstance portInstance = model as IPortInstance;
                if (portInstance != null)
                {
                    // A port always reports its model's Owner as OwnerObjectKey, even when an
                    // optional owner was passed. It adds direction, orientation, multiplicity and
                    // connection count, and sends no GraphicObjects.
                    var portAttribute = new
                    {
                        ItemTypeString = simObject.ItemTypeString,
                        SimObjectKey = objectKey,
                        Name = simObject.Name,
                        SequenceId = simObject.SequenceId,
                        Description = simObject.Description,
                        ModelType = model.ModelTypePrimaryKey?.FullName,
                        OwnerObjectKey = model.Owner.ObjectId,
                        IsPort = true,
                        Direction = portInstance.Direction.ToDeclaredName(),
                        Orientation = portInstance.Orientation.ToString(),
                        IsMultiple = portInstance.IsMultiple,
                        IsPortElement = portInstance.IsPortElement,
                        // Its connectors, as the canvas's port entity counts them (the client's port reads it).
                        ConnectionCount = AttributeObjectFactoryHelper.GetConnectionCount(portInstance),
                        Icon = AttributeObjectFactoryHelper.ExtractIconForGraphicalObject(model),
                        IsLibraryModel = !string.IsNullOrEmpty(model.SourceModelType?.ModelTypeParameter),
                        Extensions = model.ExtensionModel,
                        IsModel = false
                    };
                    return portAttribute;
                }
            }

            // In the general model shape, an optional owner, when given, replaces the model's
            // Owner in OwnerObjectKey. IsLibraryModel is true only when the source model type has
            // a non-empty ModelTypeParameter.
            var attribute = new
            {
                ItemTypeString = simObject.ItemTypeString,
                SimObjectKey = objectKey,
                Name = simObject.Name,
                SequenceId = simObject.SequenceId,
                Description = simObject.Description,
                ModelType = model.ModelTypePrimaryKey?.FullName,
                OwnerObjectKey = ((optionalOwner != null) ? optionalOwner.ObjectId : model.Owner.ObjectId),
                IsPort = false,
                Icon = AttributeObjectFactoryHelper.ExtractIconForGraphicalObject(model),
                // Its canvas graphics ("ParentCanvas"), which the client's model takes.
                GraphicObjects = model.GraphicalObjectsDictionary.GetGraphicalObjects(),
                IsLibraryModel = !string.IsNullOrEmpty(model.SourceModelType?.ModelTypeParameter),
                Extensions = model.ExtensionModel,
                IsModel = true
            };

            return attribute;
        }

        /// <summary>
        /// This method is used to get attributes for connectors and input/output pins
        /// </summary>
        /// <param name="simObject">The simObject to query its attributes</param>
        /// <param name="objectKey">The object key</param>
        /// <param name="model">The IModel object</param>
        /// <param name="simulation">The simulation object</param>
        /// <returns>Returns an object with connector attributes</returns>
        private static object GetAttributeObjectForConnector(ISimObject simObject, long objectKey, IPortConnector model, ISimulation simulation)
        {
            // A connection model names the model it uses as the canvas's connector entity does
            // (HierarchyGraphicalAttributesObjectFactory), which the client's connector reads.
            var usingModel = model.InterpolateToConnectionModel()?.ReferencedModelInstance;
            // ItemTypeString is fixed to "Connector", so UserElement models sent here are also
            // labelled as connectors. From and To are resolved against the simulation with the
            // literal path templates shown. ModelName and UsingModelReference stay null when the
            // connector does not resolve to a connection model with a referenced model.
            var attribute = new
            {
                ItemTypeString = "Connector",
                SimObjectKey = objectKey,
                Name = simObject.Name,
                Description = model.Description,
                SequenceId = simObject.SequenceId,
                From = NewCode.Port.GetConnectorPortName(simulation, ref model, "<FromPath>"),
                To = NewCode.Port.GetConnectorPortName(simulation, ref model, "<ToPath>"),
                Icon = AttributeObjectFactoryHelper.ExtractIconForGraphicalObject((IModelBase)model),
                // Its canvas graphic (its route and bend points), which the client's connector takes.
                GraphicObjects = ((IModelBase)model).GraphicalObjectsDictionary.GetGraphicalObjects(),
                ModelPrimaryKey = model.Implementation.ToString(),
                ModelName = usingModel?.Name,
                UsingModelReference = usingModel == null ? null : new { ObjectKey = usingModel.ObjectId, usingModel.Name, FullName = usingModel.ModelTypePrimaryKey?.FullName }
            };

            return attribute;
        }

        /// <summary>
        /// This method is used to get model variable attributes
        /// </summary>
        /// <param name="simObject">The simObject for which attributes are needed.</param>
        /// <param name="simulation">The simulation object the model belongs.</param>
        /// <returns> returns object containing attributes for model</returns>
        private static object GetAttributesForVariable(ISimObject simObject, ISimulation simulation, IModelBase optionalOwner = null)
        {
            // The plain cast throws InvalidCastException if a non-variable object reaches this
            // helper.
            IVariableInstance varInstance = (IVariableInstance)simObject;

            // A variable seen through a port connector is a proxy for the underlying variable. In
            // that case the client gets a proxy id as its key, so the key differs from that of the
            // same variable seen on its own model.
            bool isProxy = optionalOwner is IPortConnector;

            string ownerName = simObject.GetName(optionalOwner);
            // For example, with a connector owner the key is ProxyObjectId.GetProxyId(ObjectId).
            // With a model owner, or with no owner, the key is ObjectId itself.
            var ownerObjectKey = isProxy ? ProxyObjectId.GetProxyId(simObject.ObjectId) : simObject.ObjectId;

            // ArraySize is clamped below at zero, so a negative size on a non-array variable is
            // sent as 0.
            int arraySize = varInstance.ArraySize;
            bool isSetOverriddenScalarArray = varInstance.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode);
            // OwnerObjectKey is -1 when no owner was passed. TypicalRangeToolTip is empty while
            // the value is in range, and HasTypicalRangeError is its inverse. VarTypeAttribute is
            // empty for Regular variables and holds the enum name otherwise. The spec-set lookup
            // uses index -1 for the whole variable.
            var genericDefinition = new
            {
                ItemTypeString = simObject.ItemTypeString,
                Name = ownerName,
                SimObjectKey = ownerObjectKey,
                Revision = simObject.Revision,

                IsScalar = varInstance.IsScalar,
                TrackingIndex = varInstance.SequenceId,
                IsVector = varInstance.IsCompositional,
                OwnerObjectKey = (optionalOwner != null) ? optionalOwner.ObjectId : -1,
                IsPort = (optionalOwner is IPortConnector),
                ArraySize = arraySize > 0 ? arraySize : 0,
                MinUseTheValue = varInstance.MinUseTheValue,
                MaxUseTheValue = varInstance.MaxUseTheValue,
                MaxValue = varInstance.MaxValue,
                MinValue = varInstance.MinValue,
                DisplayUnits = varInstance.DisplayUnits,
                Type = varInstance.VarType,
                ToolTip = GetStateAndDerivativeVarTooltip(varInstance, simulation),
                TypicalRangeToolTip = (varInstance.IsValueInRange() ? string.Empty : GetServerVarTooltip(varInstance)),
                ValueUnits = varInstance.DisplayUnits,
                InternalUnit = varInstance.InternalUnit,
                DefaultUnits = varInstance.DefaultUnit,
                DefaultValue = varInstance.DefaultValue,
                Description = varInstance.Description,
                IsFavorite = varInstance.IsFavorite,
                IsFavoriteOverridden = varInstance.IsFavoriteOverridden,
                IsInvariant = varInstance.IsInvariant,
                IsSetByUser = varInstance.IsSetByUser,
                IsTrackingDefault = varInstance.IsTrackingDefault,
                IsSetOverriddenScalarArray = isSetOverriddenScalarArray,
                IsSetOverriddenScalarArrayInMode = varInstance.IsSpecifiedOverriddenForScalarAndArray(simulation.CurrentSimulationMode),
                SpecificationLockType = varInstance.GetSpecificationLockInCurrentMode(simulation.CurrentSimulationMode).ToString(),
                SpecificationTypeInMode = varInstance.GetSpecificationFromTypeInCurrentMode(simulation.CurrentSimulationMode),
                Group = varInstance.Group,
                HasTypicalRangeError = !varInstance.IsValueInRange(),
                IsChangeRequired = varInstance.IsChangeRequired,
                HasInputError = varInstance.HasInputError(),
                IsTrackingGlobal = varInstance.IsTrackingGlobal,
                IsTrackingGlobalOff = varInstance.IsTrackingGlobalOff,
                SpecSetId = simulation.MainFlowsheet.GetSpecSetManager().GetSpecSetForVariable(varInstance.ObjectId, simulation.CurrentSimulationMode, isSetOverriddenScalarArray, varInstance.IsScalar, -1),
                VarTypeAttribute = varInstance.VarTypeAttribute == SolverVariableType.Regular ? "" : varInstance.VarTypeAttribute.ToString()
            };

            return genericDefinition;
        }

        /// <summary>
        /// Builds the out-of-range message from MinValue and MaxValue, adding the internal unit
        /// after each bound when one is set.
        /// </summary>
        private static string GetServerVarTooltip(IVariableInstance newVariable)
        {
            // With no internal unit the unit placeholders are dropped. For example, a min of 0 and
            // a max of 100 give "Value must be between 0 and 100.", and with unit K the text
            // becomes "Value must be between 0 K and 100 K."
            if (string.IsNullOrEmpty(newVariable.InternalUnit))
            {
                return "Value must be between {0} and {1}.".FormatWith(newVariable.MinValue, newVariable.MaxValue);
            }

            return "Value must be between {0} {1} and {2} {3}.".FormatWith(newVariable.MinValue, newVariable.InternalUnit, newVariable.MaxValue, newVariable.InternalUnit);
        }

        private static string GetStateAndDerivativeVarTooltip(IVariableInstance newVariable, ISimulation simulation)
        {
            // Tests run in order, and the first match wins. A state variable outside Dynamics
            // mode, or one that already has a tooltip, is not a derivative, so it ends in the last
            // branch and keeps its own ToolTip.
            string toolTip;
            // The state message appears only in Dynamics mode and only when no tooltip is already
            // set. A derivative variable gets its message in every mode and replaces any existing
            // tooltip.
            if (simulation.CurrentSimulationMode == NextGenServices.Contract.ISimSessionService.Messages.SimulationMode.Dynamics
                && string.IsNullOrEmpty(newVariable.ToolTip)
                && newVariable.VarTypeAttribute == SolverVariableType.State)
            {
                toolTip = "Variable '" + newVariable.Name + "' is a state variable and cannot be specified.";
            }
            else if (newVariable.VarTypeAttribute == SolverVariableType.Derivative)
            {
                toolTip = "Variable '" + newVariable.Name + "' is a derivative variable and cannot be specified.";
            }
            else
            {
                // Regular and algebraic variables, and state variables not caught above, return
                // their own ToolTip unchanged, which may be null or empty.
                toolTip = newVariable.ToolTip;
            }

            return toolTip;
        }

        /// <summary>
        /// This method is used to get the variable elements for given vectorial variable.
        /// </summary>
        /// <param name="variable">The variable from which element details are needed.</param>
        public static object GetVariableElements(IVariableInstance variable)
        {
            // Both casts assume the kernel types: the owner must be a ModelKernel and the variable
            // a VariableWrapper. Any other implementation throws InvalidCastException here or a
            // few lines below.
            NewCode.ModelKernel model = (NewCode.ModelKernel)variable.Owner;
            var simulation = model.GetSimulation();
            bool specTypeInMode = variable.GetSpecificationFromTypeInCurrentMode(simulation.CurrentSimulationMode);
            ISpecSetManager ssm = simulation.MainFlowsheet.GetSpecSetManager();
            List<IVariableData> lVarDataList = new List<IVariableData>();
            List<object> lElements = new List<object>();

            string subModelFullName = model.GetSubmodelFullName();
            // The element names below are read through a reference to the wrapper's underlying
            // variable, which is passed by ref to GetElementName.
            ref NewCode.Variable newVar = ref ((NewCode.VariableWrapper)variable).VariableRef;


            int arrayLen;

            bool isVectorChangeApplicable;
            {

                // Collects the element data for indexes 0 to ArraySize-1. An array size of zero
                // leaves the list empty, so the method returns an empty list.
                arrayLen = variable.ArraySize;
                for (int i = 0; i < arrayLen; i++)
                {
                    lVarDataList.Add(variable.GetArrayElement(i));
                }
            }

            // A change is possible only when the lock in the current mode is ChangeSpecification
            // and exactly one element matches the variable's specification type. For example, with
            // flags [true, false, false] and a type of true the count is 1, so the change applies.
            // With [true, true, false] the count is 2 and no element may change.
            isVectorChangeApplicable = (VariableSpecificationLockOptions.ChangeSpecification == variable.GetSpecificationLockInCurrentMode(simulation.CurrentSimulationMode)
                                    && lVarDataList.Count(ve => ve.IsSpecifiedInMode(simulation.CurrentSimulationMode) == specTypeInMode) == 1);

            // Each element becomes one entry, in index order. SpecSetId uses the element's own
            // Index and its own override flag.
            foreach (IVariableData lVarData in lVarDataList)
            {
                string lVarName = NewCode.VariableSvc.GetElementName(ref newVar, model, lVarData.Index);
                // The tooltip is the submodel's full name, a dot, then the element name. For
                // example, submodel "Pump1" and element "T[1]" give "Pump1.T[1]".
                string tag = subModelFullName + "." + lVarName;
                bool isSetOverriddenScalarArray = lVarData.IsSpecifiedOverriddenInMode(simulation.CurrentSimulationMode);

                // IsChangeAllowed is true for at most one element: the single element whose
                // specified state matches, and only when the vector-wide check above passed.
                lElements.Add(new
                {
                    ComponentName = lVarData.ComponentName,
                    Name = lVarData.Name,
                    IsSetOverriddenScalarArray = isSetOverriddenScalarArray,
                    SpecSetId = ssm.GetSpecSetForVariable(variable.ObjectId, simulation.CurrentSimulationMode, isSetOverriddenScalarArray, variable.IsScalar, lVarData.Index),
                    ToolTip = tag,
                    IsChangeAllowed = ((isVectorChangeApplicable) && (lVarData.IsSpecifiedInMode(simulation.CurrentSimulationMode) == specTypeInMode))
                });
            }

            return lElements;
        }

        /// <summary>
        /// This method is used to get model parameter attributes
        /// </summary>
        /// <param name="simObject">The simObject for which parameter attributes are needed.</param>
        /// <param name="optionalOwner">The optional owner for the simObject.</param>
        /// <returns> returns object containing attributes for model</returns>
        public static object GetAttributesForParameter(ISimObject simObject, IModelBase optionalOwner = null)
        {
            // Objects that are not internal parameter instances get a minimal shape with only item
            // type, key and owner-relative name. That shape has no proxy handling.
            IInternalParameterInstance parameter = simObject as IInternalParameterInstance;
            if (parameter == null)
            {
                // Here the name is resolved against the optional owner, which may be null.
                var simpleParameterAttribute = new
                {
                    ItemTypeString = simObject.ItemTypeString,
                    SimObjectKey = simObject.ObjectId,
                    Name = simObject.GetName(optionalOwner)
                };

                return simpleParameterAttribute;
            }

            // Uses the same proxy rule as variables: seen through a port connector, the parameter
            // is keyed by its proxy id.
            bool isProxy = optionalOwner is IPortConnector;

            var ownerObjectKey = isProxy ? ProxyObjectId.GetProxyId(simObject.ObjectId) : simObject.ObjectId;

            // ComparePrecision reads the static Parameter.ParameterDataTypes, so it carries the
            // same value for every parameter. DefaultValue, Max and Min are typed as object, so
            // the serializer writes whatever runtime value each holds. OwnerObjectKey falls back
            // to the parameter's Owner when no optional owner is given.
            var attribute = new
            {
                ItemTypeString = simObject.ItemTypeString,
                SimObjectKey = ownerObjectKey,
                Name = simObject.GetName(optionalOwner),
                Revision = simObject.Revision,
                SequenceId = parameter.SequenceId,
                Description = parameter.Description,
                DisplayUnits = parameter.DisplayUnits,
                ParameterType = parameter.ParameterType,
                OwnerObjectKey = (optionalOwner != null) ? optionalOwner.ObjectId : parameter.Owner.ObjectId,
                ValueUnits = parameter.DisplayUnits,
                AllowUomEdit = parameter.AllowUomEdit,
                InternalUnit = parameter.InternalUnit,
                Color = parameter.GetBadgeColor(),
                Items = parameter.ParameterEnumValues,
                ComparePrecision = Parameter.ParameterDataTypes,
                IsEnum = parameter.IsEnumerationTypeParameter,
                IsHidden = parameter.IsParameterReadOnly,
                IsChangeRequired = parameter.IsChangeRequired,
                IsFavorite = parameter.IsFavorite,
                IsSetByUser = parameter.IsSetByUser,
                DefaultValue = (object)parameter.DefaultValue,
                Max = (object)parameter.MaxValue,
                Min = (object)parameter.MinValue,
                IsFavoriteOverride = parameter.IsFavoriteOverridden,
                DefaultUnits = parameter.DefaultUnit,
                IsUomSet = parameter.IsUomSetByUser,
                InvariantType = parameter.InvariantType,
                IsScalar = parameter.IsScalar,
                Dimension = parameter.Dimension,
                Group = parameter.Group,
                IsTrackingGlobal = parameter.IsTrackingGlobal,
                IsTrackingGlobalOff = parameter.IsTrackingGlobalOff
            };

            return attribute;
        }

        /// <summary>
        /// Returns the hierarchial attribute object for vectorially specified paramater element.
        /// </summary>
        public ValueCollection GetHierarchialAttributesForVectorElement(IInternalParameterInstance parameter, int sequenceId)
        {
            // Describes one element of a vector parameter. Its component name, value and user-set
            // flag are all looked up by the same sequenceId, which is also echoed back as
            // TrackingIndex.
            ValueCollection valueCollection = new ValueCollection();

            // There is no spec-set or override data in this shape, unlike the variable element,
            // because only the value and its user-set flag are sent per element.
            var stringValue = new
            {
                ItemTypeString = parameter.ItemTypeString,
                SimObjectKey = parameter.ObjectId,
                UniqueIndexName = parameter.GetElementComponentName(sequenceId),
                ElementValue = parameter.GetElementValue(sequenceId),
                IsSetByUser = parameter.GetElementIsSetByUser(sequenceId),
                TrackingIndex = sequenceId
            };

            string jsonValue = jsonUtil.GetJsonString(stringValue);
            valueCollection.Add(new Value { DataType = ValueDataType.TypeString, Item = jsonValue });

            return valueCollection;
        }

        /// <summary>
        /// This method is used to get Equation attributes
        /// </summary>
        /// <param name="simObject">The simObject for which parameter attributes are needed.</param>
        /// <returns> returns object containing attributes for model</returns>
        public static object GetAttributesForEquation(ISimObject simObject)
        {
            // Flowsheet equations are tested first and get the richer shape, with per-mode
            // activity flags and the Trim(NaN, NaN) result. Only objects that fail this test reach
            // the IEquation check.
            IFlowsheetEquation flowSheetEquation = simObject as IFlowsheetEquation;
            if (flowSheetEquation != null)
            {
                var attribute = new
                {
                    ItemTypeString = simObject.ItemTypeString,
                    SimObjectKey = simObject.ObjectId,
                    Name = simObject.Name,
                    SequenceId = simObject.SequenceId,
                    Formula = flowSheetEquation.Formula,
                    IsCompositional = flowSheetEquation.IsEquationCompositional(),
                    UseTheFormulaResult = flowSheetEquation.Trim(double.NaN, double.NaN),
                    IsActiveProcessMode = flowSheetEquation.IsActiveInProcessMode,
                    IsActiveFluidFlowMode = flowSheetEquation.IsActiveInFluidFlowMode,
                    IsActiveDynamicMode = flowSheetEquation.IsActiveInDynamicsMode,
                    UniqueIndexName = flowSheetEquation.VariableNames,
                };
                return attribute;
            }

            // Other equations get the same base fields without the mode flags or the trim result.
            // In both shapes UniqueIndexName carries the equation's VariableNames.
            IEquation eq = simObject as IEquation;
            if (eq != null)
            {
                var attribute = new
                {
                    ItemTypeString = simObject.ItemTypeString,
                    SimObjectKey = simObject.ObjectId,
                    Name = simObject.Name,
                    SequenceId = simObject.SequenceId,
                    Formula = eq.Formula,
                    IsCompositional = eq.IsEquationCompositional(),
                    UniqueIndexName = eq.VariableNames
                };
                return attribute;
            }


            // Objects that are neither kind of equation serialize as an empty JSON object instead
            // of null.
            return new { };
        }

        /// <summary>
        /// Profile items carry a cached reference name that is qualified here with the simulation
        /// and main flowsheet names.
        /// </summary>
        private static object GetVariableItemObject(ISimObject simObject, ISimulation simulation)
        {
            // The plain cast throws InvalidCastException for any object that is not a
            // ProfileVariableItem.
            var profileVariableItem = (ProfileVariableItem)simObject;
            // VariablePrimaryKey joins the simulation name, main flowsheet name and cached
            // reference name with dots, for example "Sim1.Flowsheet.Pump1.P". IsValidSimObject and
            // ErrorMessage are passed through so the client can show a profile entry whose
            // reference no longer resolves.
            var attribute = new
            {
                ItemTypeString = profileVariableItem.ItemTypeString,
                SimObjectKey = profileVariableItem.ObjectId,
                Name = simObject.Name,
                VariablePrimaryKey = simulation.Name + "." + simulation.MainIFlowsheet.Name + "." + profileVariableItem.CachedReferenceName,
                OwnerObjectKey = profileVariableItem.Owner.ObjectId,
                Description = profileVariableItem.Description,
                IsValidSimObject = profileVariableItem.IsValidSimObject,
                ErrorMessage = profileVariableItem.ErrorMessage
            };

            return attribute;
        }

        #endregion Helpers
    }
}
