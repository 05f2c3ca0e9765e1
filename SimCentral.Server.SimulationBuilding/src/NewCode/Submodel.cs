using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Ixvoto.RuleEngine;
using Ixvoto.Utilities;
using MoreLinq.Extensions;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.HistorianProvider.Interfaces;
using SimCentral.Server.IConfig;
using SimCentral.Server.LibraryManagement;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.LibraryManagement.Engineering.Connections;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Graphical;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Repository.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SolutionEngine;
using SolutionEngine.Factory;
using System.Collections.Concurrent;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
using IGraphicalObject = SimCentral.Server.LibraryManagement.Interfaces.IGraphicalObject;
using LmGraphicalContainer = SimCentral.Server.LibraryManagement.Engineering.Graphical.GraphicalContainer;
using Parameter = SimCentral.Server.SimulationBuilding.Engineering.Parameters.Parameter;
using PropagationReason = SimCentral.Server.LibraryManagement.Interfaces.SimulationReferenceSupport.PropagationReason;
using StringUtilities = Ixvoto.Utilities.StringUtilities;
using Ixvoto.Utilities.DependencyContainer;
using IModelType = SimCentral.Server.LibraryManagement.Engineering.Models.IModelType;
using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;
using ModelCompileMethods = SimCentral.Server.SimulationBuilding.Engineering.Models.ModelCompileMethods;

namespace NewCode
{
    /// <summary>
    ///     This models is a combination of modelBase and modelType with its hierarchy
    /// </summary>
    [DebuggerDisplay("{Name} Submodel --> Type {ModelType}")]
    public partial class Submodel : ISubmodel
    {
        /// <summary>
        ///     public  so that we can access for optimization methods
        /// </summary>
        public ArraySupport<ModelKernel> Arr;

        public IModelType Type;

        private GraphicalContainer graphicalContainer;

        private readonly IDataExtension modelDataExtension;

        /// <summary>
        ///     We save the information of the model Instance which contains the connectionParameter referencing this submodel
        ///     We need this, because the model instance might change when the connection parameter change
        /// </summary>
        private HashSet<(ModelKernel ModelInstance, IConnection SrcConnection)> connectionSources;

        private NameKey modelTypePrimaryKey;

        private string description;

        private int revision;

        /// <summary>
        ///     Missing fluid types of all submodels.
        /// </summary>
        private HashSet<string> missingFluidTypes;

        /// <summary>
        ///     Missing curve types of all submodels.
        /// </summary>
        private HashSet<string> missingCurveTypes;

        /// <summary>
        /// Each instance takes the next object id from the simulation and registers itself in the
        /// simulation's primary key dictionary at once, so later lookups by handle can find it.
        /// PreDelete removes that registration.
        /// </summary>
        public Submodel(ISimulation sim, ModelKernel owner)
        {
            if (Common.FlagCountInstances) {
                Common.GSubmodelCount++;
            }

            Type = null;
            modelDataExtension = new DataExtension();
            ObjectId = sim.GetNextObjectCount();
            sim.PrimaryKeyDictionary.AddWithoutCheckingTopObject(this);
            Owner = owner;
        }

        public void UpdateRelatedConnection(Simulation sim, ModelKernel m)
        {
            // The stored connection sources are passed on, so connections that name this submodel
            // can be rebuilt after its elements change.
            m.UpdateRelatedConnection(sim, connectionSources, Type);
        }

        public HashSet<(ModelKernel ModelInstance, IConnection SrcConnection)> ConnectionSources { get { return connectionSources; } }

        public Dictionary<string, HashSet<long>> ReferencedByEquation { get; private set; }

        public bool IsModelReference()
        {
            return GetExtension<IModelReference>()?.SourceModelConnections?.Count > 0;
        }

        /// <summary>
        /// Add object id of equation which have the value of this modelinstance.
        /// This is required for reference handling
        /// </summary>
        public void AddReferencedByEquation(string varName, long equationObjectId)
        {
            // The map is created lazily and stays null until the first equation registers. Readers
            // such as UpdateRelatedEquation check for null.
            if (ReferencedByEquation == null) {
                ReferencedByEquation = new Dictionary<string, HashSet<long>>();
            }
            // The same equation id added twice for one variable is stored once, because the ids
            // are held in a set.
            if (ReferencedByEquation.TryGetValue(varName, out var hashSet)) {
                hashSet.Add(equationObjectId);
            } else {
                hashSet = new HashSet<long> { equationObjectId };
                ReferencedByEquation.Add(varName, hashSet);
            }
        }

        /// <summary>
        /// Remove object id of equation which have the value of this modelinstance.
        /// This is required for reference handling
        /// </summary>
        public void RemoveReferencedByEquation(string varName, long equationObjectId)
        {
            // Unknown variable names, and a map that was never created, are ignored. The empty set
            // left after the last removal stays in the map.
            if (ReferencedByEquation != null && ReferencedByEquation.TryGetValue(varName, out var hashSet)) {
                hashSet.Remove(equationObjectId);
            }
        }

        /// <summary>
        ///     Check if the this is an array of model or not
        /// </summary>
        /// <returns>Bool: true if the the submodel has an ArrayIndexType or it is not "undefined"</returns>
        public bool IsArray()
        {
            ArrayIndexType ind = Arr.IndexType;

            // Undefined counts as "not an array", the same as None. UpdateModelType sets the index
            // type to Undefined while the type is being replaced.
            return (ind != ArrayIndexType.None) && (ind != ArrayIndexType.Undefined);
        }

        /// <summary>
        ///     Get the Dimension of the submodel
        /// </summary>
        /// <returns>Integer : Size of the array</returns>
        public int ArraySize()
        {
            return ArraySupportSvc<ModelKernel>.Size(ref Arr);
        }

        /// <summary>
        ///     Predelete function to delete required objects/fields.
        /// </summary>
        /// <param name="sim"> Required simulation. </param>
        public void PreDelete(Simulation sim)
        {
            // The registration is removed first, so handles that are looked up during the rest of
            // the delete no longer resolve to this submodel.
            sim.PrimaryKeyDictionary.RemoveItem(this);

            // A submodel that is the target of a model reference (it has source connections) does
            // not own its elements, so its children are only cleared when there are no source
            // connections.
            if (GetExtension<IModelReference>() is { } modelReference) {
                if (!(modelReference.SourceModelConnections?.Count > 0)) {
                    ClearAllChildren(sim);
                }

                if (modelReference.TargetModelConnections?.Count > 0) {
                    // Handles that no longer resolve are skipped, because the referenced submodel
                    // may already have been deleted.
                    foreach (long handle in modelReference.TargetModelConnections.ToList()) { // Copy it to avoid a 'collection modified' exception when orphan model is removed in next line.
                        if (!sim.PrimaryKeyDictionary.TryGetValueFromHandle(handle, out var target)) {
                            continue;
                        }

                        ModelKernel.InnerRemoveModelConnection(sim, this, (Submodel)target);
                    }
                }
            } else {
                ClearAllChildren(sim);
            }
        }

        public void ClearAllChildren(Simulation sim)
        {
            // An empty submodel, whose type was never resolved or was reset, has no children to
            // delete.
            if (Arr.Element == null) {
                return;
            }

            foreach (ModelKernel element in Arr.Element) {
                element.PreDelete(sim);
            }
        }


        public void UpdateDimension(Simulation sim, ModelKernel m, List<string> newArrayIndexes, int index = -1)
        {
            // The length before the resize is kept so that only the newly appended tail gets the
            // add handlers.
            int oldLength = Arr.Element is { Length: > 0 } ? Arr.Element.Length : 0;
            // Port connection processing stays off while the elements are replaced. It is turned
            // back on before the connections are rebuilt.
            m.IgnorePortConnectionProcessing = true;

            // A negative index means a plain resize to the new count. Otherwise the element at
            // that index is resized around and the later elements are moved.
            if (index < 0) {
                SubmodelSvc.Resize(this, sim, m, newArrayIndexes.Count);
            } else {
                ModelKernel[] oldArrayElements = Arr.Element;
                SubmodelSvc.Resize(this, sim, m, newArrayIndexes.Count, index);

                if (oldArrayElements != null) {
                    // Each slot from the index onward takes the old element one position further
                    // along and is renumbered. This needs the old array to be at least one longer
                    // than the new count.
                    for (int i = index; i < newArrayIndexes.Count; i++) { //previous instances get shifted right.
                        Arr.Element[i] = oldArrayElements[i + 1];
                        Arr.Element[i].Index = (short)i;
                    }
                }
            }

            // The array index names (E3) must be set before the connections and equations are
            // refreshed, because those use the new names.
            Arr.IndexInfo.E3 = newArrayIndexes;
            m.IgnorePortConnectionProcessing = false;
            m.UpdateRelatedConnection(sim, connectionSources, Type);
            // Equations take their dimension from the first element, so an empty array skips the
            // equation update.
            UpdateRelatedEquation(sim, Arr.Element is { Length: > 0 } ? Arr.Element[0] : null);

            // Handlers run only when the array grew. For example, going from 2 to 5 elements
            // invokes them for elements 2, 3 and 4.
            if ((Arr.Element is { Length: > 0 } ? Arr.Element.Length : 0) > oldLength) {
                // InvokeEventHandlersOnAdd(), InvokeSubmodelEventHandlersOnAdd(), and InvokeEquationEventHandlersOnAdd().
                ModelHelpers.InvokeEventHandlersOnAddSubModel(m, Arr.Element.AsSpan(oldLength).ToArray());
            }
        }

        /// <summary>
        /// Recomputes the size of the array from its index source. An integer array evaluates the
        /// type's compiled dimension expression, and a fluid-indexed array takes one element per
        /// fluid component.
        /// </summary>
        public void UpdateDimension(Simulation sim, ModelKernel m, AbstractParameter sourceParam)
        {
            int newDim = 0;
            IFluidType newFluid = null;
            if (Arr.IndexType == ArrayIndexType.Integer) {
                Func<IDictionary<string, ISimObjectInConditionExpressions>, int> exCode = Type.DimensionExpressionCompiledCode;
                List<string> exParaName = Type.ParameterNames;
                // Without a compiled expression the new size stays 0.
                if (exCode != null) {
                    ParameterDictionary parameterDict = SubmodelSvc.BuildParameterDictionaryForDimExpression(m, sim, exParaName);
                    // A negative result is clamped, so -3 gives an empty array instead of a
                    // failing resize.
                    newDim = Math.Max(0, exCode(parameterDict)); // If the expression result is less than zero then zero will be assign as the size.
                }
            } else {
                // The source parameter is cast to a fluid type parameter whenever the index type
                // is not Integer.
                newFluid = ((FluidTypeParameter)sourceParam).FluidType;
                newDim = newFluid.FluidComponentDictionary.Count;
                // The element array and the previous fluid are cleared before the resize, so
                // Resize builds the array fresh instead of reusing the old one.
                Arr.Element = null; // The Resize method checks for absence of a temp array via Arr.Element == null.
                Arr.IndexInfo.E2 = null;
            }

            m.IgnorePortConnectionProcessing = true;
            SubmodelSvc.Resize(this, sim, m, newDim);
            if (Arr.IndexType == ArrayIndexType.Integer) {
                // The stored index info is updated only after the resize. It records the integer
                // size (E1) or the fluid (E2), depending on the index type.
                Arr.IndexInfo.E1 = newDim;
            } else {
                Arr.IndexInfo.E2 = newFluid;
            }

            // set IgnorePortConnectorProcessing = false to prepare for connecting port arrays with port level
            // statements using their array naming convention (e.g. connect b1.pin[0] in b2.pin[0] [...]).
            m.IgnorePortConnectionProcessing = false;
            m.UpdateRelatedConnection(sim, connectionSources, Type);
            UpdateRelatedEquation(sim, Arr.Element is { Length: > 0 } ? Arr.Element[0] : null);
        }

        /// <summary> When the array increases, UpdateSubmodelDimension has already called ModelHelpers.InvokeEventHandlersOnAddSubModel() for every added element in the array.
        /// This function copies the nonzero values in the last instance into the highest index instances, and then calls ModelHelpers.InvokeEventHandlersOnAddSubModel() </summary>
        public void InvokeHandlersForIntegerBasedArrayOfSubmodels(Simulation sim, ModelKernel m, int previousSize, int newSize)
        {
            if (Arr.IndexType == ArrayIndexType.Integer) {
                // Values are copied only for integer-indexed arrays. The add handlers run only for
                // the elements beyond previousSize.
                ValuesCopier.CopyValuesForArrayOfSubmodels(this, sim, previousSize, newSize);

                if (newSize > previousSize) {
                    // InvokeEventHandlersOnAdd(), InvokeSubmodelEventHandlersOnAdd(), and InvokeEquationEventHandlersOnAdd().
                    ModelHelpers.InvokeEventHandlersOnAddSubModel(m, Arr.Element.AsSpan(previousSize).ToArray());
                }
            }
        }

        public void UpdateRelatedEquation(Simulation sim, ModelKernel varModelKernel)
        {
            // Nothing is updated before the first equation has registered, or when the array is
            // empty.
            if (ReferencedByEquation != null && varModelKernel != null) {
                foreach (KeyValuePair<string, HashSet<long>> kv in ReferencedByEquation) {
                    foreach (long varHandle in kv.Value) {
                        if (!sim.PrimaryKeyEquationDictionary.TryGetValue(varHandle, out var equation)) {
                            continue;
                        }

                        // An equation is updated only if it belongs to the element, to its owner
                        // or to the owner's owner, or if this submodel is a model reference.
                        if (!ReferenceEquals(varModelKernel, equation.Owner) && !ReferenceEquals(varModelKernel.Owner, equation.Owner) && !ReferenceEquals(varModelKernel.Owner.Owner, equation.Owner) && !IsModelReference()) {
                            continue; // The submodel's parent equation is not participating.
                        }

                        ((Equation)equation).UpdateVariableDimension(kv.Key, varModelKernel);
                    }
                }
            }
        }

        public string CanvasBackgroundColor { get; set; }

        /// <summary>
        /// This throws when no graphical container has been assigned yet.
        /// GraphicalObjectsDictionary uses the null-conditional form instead.
        /// </summary>
        public IEnumerable<ICanvasGraphicalObject> GraphicalObjects => graphicalContainer.GraphicalObjects;

        public ModelImplementationType Implementation => ModelImplementationType.SubModel;

        public string ModelType => ModelTypePrimaryKey.FullName;

        public ILmModelBase SourceModelType { get; private set; }

        /// <summary>
        /// Is it Hidden Model or not
        /// </summary>
        public bool IsHiddenModel { get; set; }

        /// <summary>
        ///     set the source: if submodel is linked to model type, isCloneType should be false.
        ///     if the model type Model could be deleted by user, isCloneType should be true.
        /// </summary>
        public void SetModelTypeSource(Simulation sim, ILmModelBase type, bool isCloneType = false)
        {
            // The back reference is moved from the old source type to the new one, so deleting a
            // type can find the submodels that use it.
            SourceModelType?.RemoveReferencedBy(sim.ObjectId, ObjectId);
            SourceModelType = type;
            type?.AddReferencedBy(sim.ObjectId, ObjectId);
            // A clone keeps the key it had before, so the submodel still reports the name of the
            // type that was replaced.
            if (!isCloneType) {
                // Without a source type, the key comes from the declared type: its model type key
                // if it has one, otherwise its own primary key.
                modelTypePrimaryKey = SourceModelType == null ? Type.ModelTypePrimaryKey ?? Type.PrimaryKey : SourceModelType.PrimaryKey;
            }
        }

        public string Name
        {
            get => SubmodelSvc.GetBaseName(this);
        }

        public string GetName()
        {
            return Name;
        }

        public int SequenceId { get; set; }

        public ISimObject Owner { get; }

        public int Revision
        {
            get
            {
                int rev = revision;
                // The revision includes the source type's revision. For example, a local revision
                // of 3 with a source revision of 5 reads as 8, so a change to the type also counts
                // as a change to the submodel.
                return SourceModelType == null ? rev : rev + SourceModelType.Revision;
            }

            // Only the local part is stored, so the source revision is taken off the value written.
            set => revision = value - (SourceModelType?.Revision ?? 0);
        }

        public long ObjectId { get; }

        public ISimObject TopObject
        {
            get { return SimObjectKernel.TopObject(this); }
        }

        public string OriginalSubmodelLastName
        {
            get => Name;
        }

        public SimObject.ItemTypes ItemType
        {
            get { return SimObject.ItemTypes.Model; }
        }

        public bool IsLibraryNameSpace
        {
            get { return false; }
        }

        public KeyDictionary PrimaryKeyDictionary
        {
            get { return null; }
            set { }
        }

        public NameKey ModelTypePrimaryKey
        {
            get {
                // A cached key is used unless the source type lives in the simulation namespace.
                // Simulation types can be renamed, so their key is recomputed on every read.
                if (modelTypePrimaryKey is not null && SourceModelType?.KeyNamespace != NamespaceKey.KeyNamespace.Simulation) {
                    return modelTypePrimaryKey;
                }
                modelTypePrimaryKey = SourceModelType == null ? Type.ModelTypePrimaryKey ?? Type.PrimaryKey : SourceModelType.PrimaryKey;
                return modelTypePrimaryKey;
            }
        }

        /// <summary>
        /// SourceModelType index in Repository database.
        /// </summary>
        public NameKey SourceNameKey
        {
            // This throws when the submodel has no source type, and so do SourceObjectId and
            // SourceRevision.
            get => SourceModelType.PrimaryKey;
        }

        /// <summary>
        /// The description of this subModel (subModels may be cloned so store here)
        /// </summary>
        public string Description
        {
            get {
                // The description falls back to the source type's description until one is set. An
                // empty value is looked up again on every read.
                if (string.IsNullOrEmpty(description)) {
                    description = SourceModelType?.Description;
                }

                return description;
            }
            set => description = value;
        }

        /// SourceModelType index in Repository database.
        public long SourceObjectId
        {
            get => SourceModelType.ObjectId;
        }

        /// SourceModelType revision so that we know it is up to date. 
        public int SourceRevision
        {
            get => SourceModelType.Revision;
        }

        public string ItemTypeString
        {
            get
            {
                return "Model";
            }
        }

        public bool SystemGenerated { get; }

        public IReadOnlyDictionary<System.Type, object> DataExtensions
        {
            get
            {
                return modelDataExtension.DataExtensions;
            }
        }

        public IReadOnlyDictionary<string, object> NamedDataExtensions
        {
            get
            {
                return modelDataExtension.NamedDataExtensions;
            }
        }

        public Dictionary<string, ICanvasGraphicalObject> GraphicalObjectsDictionary => graphicalContainer?.GraphicalObjectsDictionary;

        public IList<IVariableInstance> VariablesRecursive
        {
            get
            {
                // This needs at least one element. The array members below all answer for element
                // 0.
                return Arr.Element[0].VariablesRecursive;
            }
        }

        public int NumberOfOverSpecifications { get; set; }

        public int NumberOfUnderSpecifications { get; set; }

        public int DegreesOfFreedom { get; set; }

        IEnumerable<IParameterInstance> IModelBase.GetParameters()
        {
            return GetParameters();
        }

        public IList<IModelBase> AllPortInstancesRecursive
        {
            get
            {
                IList<IModelBase> portInstances = Arr.Element[0].AllPortInstancesRecursive;

                return portInstances;
            }
        }

        public double IconWidth { get { return 50; } }

        public double IconHeight { get { return 68; } }

        /// <summary>
        /// Determine if curve exist in the submodel template
        /// </summary>
        public bool HasCurveInTemplate => SourceModelType != null && SourceModelType.HasCurveParameter;

        public int ConnectionCount
        {
            get
            {
                return 0;
            }
        }

        /// <summary>
        ///     Check if the model type has been set to a simulation model.
        ///     We then have to check if the parameter containing the model type in the template is visible.
        /// </summary>
        public string FindReplaceableTypeName(out IInternalParameterInstance param, out string fluidReplaceableModelType)
        {
            // The method returns a prefixed model type name, or null when the type comes from no
            // visible parameter. It also returns the owning parameter, and the fluid-derived name
            // when a fluid supplied it.
            param = null;
            fluidReplaceableModelType = null;
            if (Type.ModelTypeParameter != null) {
                // For example, "Fld.Properties.LI" looks up the parameter "Fld". The text after
                // the first dot, "Properties.LI", then asks the fluid for the published type.
                int index = Type.ModelTypeParameter.IndexOf('.');   // Check if parameter has any suffix, like Fld.Properties.LI, search for the parameter Fld without suffix.
                if (index > 0) {
                    param = ((ModelKernel)Owner).Parameters.FirstOrDefault(p => p.Name == Type.ModelTypeParameter.Substring(0, index));
                } else {
                    param = ((ModelKernel)Owner).Parameters.FirstOrDefault(p => p.Name == Type.ModelTypeParameter);
                }

                if (param != null) {
                    if (param is FluidTypeParameter fluidParameterValue) {
                        IFluidType fluid = fluidParameterValue.FluidType;
                        if (fluid != null) {
                            int delimiter = Type.ModelTypeParameter.IndexOf('.');
                            // If the name has no dot, the delimiter is -1 and the whole name is
                            // passed on.
                            fluidReplaceableModelType = fluid.PublishedText(Type.ModelTypeParameter.Substring(delimiter + 1, Type.ModelTypeParameter.Length - delimiter - 1));
                            if (!string.IsNullOrEmpty(fluidReplaceableModelType)) {
                                fluidReplaceableModelType = AddPrefixToModelTypeName(fluidReplaceableModelType, fluid.KeyNamespace, fluid.TopObject.Name);
                                return fluidReplaceableModelType;
                            }
                        }
                    }

                    // A fluid that publishes nothing falls through to the parameter's own value.
                    // That value must be a string, or the cast throws.
                    var modelTypeValue = (string)param.InstanceValue;
                    if (!string.IsNullOrEmpty(modelTypeValue)) {
                        // More than one dot means the name includes a simulation name. For
                        // example, "S1.Models.Pump" gets the Sim prefix, while "Lib1.Pump" gets
                        // the Lib prefix.
                        if (modelTypeValue.Count(c => c == '.') > 1) {
                            modelTypeValue = NamespaceKey.NamespacePrefix.Sim + modelTypeValue;
                        } else {
                            modelTypeValue = NamespaceKey.NamespacePrefix.Lib + modelTypeValue;
                        }

                        return modelTypeValue;
                    }
                }
            }

            return null;
        }


        private string AddPrefixToModelTypeName(string modelTypeName, NamespaceKey.KeyNamespace parentKeyNameSpace, string parentTopObjectName)
        {
            // Three cases by the number of parts. A bare type name is placed under the parent's
            // namespace. "Models.X" belongs to the simulation and any other two-part name to a
            // library. With three or more parts, the name is the simulation's only if the first
            // part matches the current simulation's name, ignoring case.
            string[] nameSplit = modelTypeName.Split('.');
            if (nameSplit.Length < 2) {
                //no library. Must have been designed in custom server. So it would be in the Simulation namespace.
                modelTypeName =
                    parentKeyNameSpace == NamespaceKey.KeyNamespace.Simulation
                    ? NamespaceKey.NamespacePrefix.Sim + "Models." + modelTypeName
                        : NamespaceKey.NamespacePrefix.Lib + parentTopObjectName + "." + modelTypeName;
            } else if (nameSplit.Length == 2) {
                //Library with Model or Fluid.
                modelTypeName =
                    nameSplit[0].Equals("models", StringComparison.OrdinalIgnoreCase)
                    ? NamespaceKey.NamespacePrefix.Sim + modelTypeName
                        : NamespaceKey.NamespacePrefix.Lib + modelTypeName;
            } else //have a SimulationName and must be a model defined in a simulation that is being used here.
            {
                ISimulation sim = ((ModelKernel)Owner).GetSimulation();
                modelTypeName =
                    nameSplit[0].Equals(sim.Name, StringComparison.OrdinalIgnoreCase)
                        ? NamespaceKey.NamespacePrefix.Sim + modelTypeName
                        : NamespaceKey.NamespacePrefix.Lib + modelTypeName;
            }

            return modelTypeName;
        }

        /// <summary>
        /// Determine if fluid exist in the submodel template
        /// </summary>
        public bool HasFluidInTemplate => SourceModelType != null && SourceModelType.HasFluidParameter;

        /// <summary>
        /// Are we an extension model?
        /// </summary>
        public bool ExtensionModel { get; set; }

        /// <summary>
        /// Extensions are stored by type in the shared data extension. GetExtension reads them back
        /// the same way.
        /// </summary>
        public void AddExtension<T>(T dataExtension)
            where T : class
        {
            modelDataExtension.AddExtension(dataExtension);
        }

        public void AssembleConnectionModelVariables(XNamespace ns, XElement pElement)
        {
            // Only an empty Variables element is added here, and only when there are variables.
            if (VariableCount > 0) {
                var variables = new XElement(ns + "Variables");
                pElement.Add(variables);
            }
        }

        public void AssembleVariables(XNamespace ns, XElement pElement)
        {
            Arr.Element[0].AssembleVariables(ns, pElement);
        }

        /// <summary>
        /// An empty array gives null. The other lookups below return empty collections instead.
        /// </summary>
        public IPortConnector FindConnectorByName(string connectorName)
        {
            return Arr.Element?[0].FindConnectorByName(connectorName);
        }

        public IEnumerable<IModelBase> GetConnectors()
        {
            // An empty array gives no connectors.
            return Arr.Element != null ? Arr.Element[0].GetConnectors() : Array.Empty<IModelBase>();
        }

        /// <summary>
        /// Provide the graphic that is displayed when the submodel is added to the model palette.
        /// </summary>
        public string GetDefaultIcon()
        {
            return @"<?xml version=""1.0"" encoding=""UTF-8""?>
            <Viewbox xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" Stretch=""Uniform"">
            <Canvas Width=""100"" Height=""100"">
		            <Path StrokeThickness=""2.5"" Stroke=""#FF000000"" StrokeLineJoin=""Round"" StrokeStartLineCap=""Round"" StrokeEndLineCap=""Round"" Data=""m 10 15 c 0 -19 80 -20 80 0 0 22.6 0 44 0 70 0 20 -80 20 -80 0 0 -26 0 -47.6 0 -70 z"">
			            <Path.Fill>
				            <LinearGradientBrush MappingMode=""Absolute"" StartPoint=""302.354,-546.078"" EndPoint=""371.102,-546.078"">
					            <LinearGradientBrush.GradientStops>
						            <GradientStop Offset=""0.00"" Color=""#ff57585a""/>
						            <GradientStop Offset=""0.53"" Color=""#ffffffff""/>
						            <GradientStop Offset=""1.00"" Color=""#ff57585a""/>
					            </LinearGradientBrush.GradientStops>
					            <LinearGradientBrush.Transform>
						            <MatrixTransform Matrix=""1.000,0.000,-0.000,-1.000,-286.729,-485.000"" />
					            </LinearGradientBrush.Transform>
				            </LinearGradientBrush>
			            </Path.Fill>
		            </Path>
	            </Canvas>
            </Viewbox>";
        }

        public IEnumerable<IEquation> GetEquations()
        {
            return Arr.Element != null ? Arr.Element[0].GetEquations() : Array.Empty<IEquation>();
        }

        public T GetExtension<T>()
            where T : class
        {
            return modelDataExtension.GetExtension<T>();
        }

        /// <summary>
        /// Gets or sets the GraphicalContainer associated with this instance.
        /// </summary>
        /// <returns>The GraphicalContainer associated with this instance.</returns>
        public IGraphicalContainer GraphicalContainer
        {
            get => graphicalContainer;
            set => graphicalContainer = (GraphicalContainer)value;
        }

        public string RequiredLicenseName { get; set; }

        /// <summary>
        /// The cast lets the empty array and the element's externals share one return type.
        /// </summary>
        public IEnumerable<IExternal> Externals => Arr.Element == null ? (IEnumerable<IExternal>)Array.Empty<IExternal>() : Arr.Element[0].Externals;

        public IEnumerable<IModelBase> AllArrayElements => Arr.Element;

        public IEnumerable<IModelBase> AllSubmodels { get; }

        /// <summary>
        /// Updates the submodel if the model type is changed.
        /// Called from <see cref="ModelKernel.VariableChange"/> - when a model type parameter changes value.
        /// </summary>
        /// <param name="sim"> Required simulation object.</param>
        /// <param name="m">Parent modelKernel of submodel.</param>
        /// <param name="modelTypeParameter">The model type parameter</param>
        internal void UpdateModelType(Simulation sim, ModelKernel m, AbstractParameter modelTypeParameter)
        {
            // The model type parameter is captured before anything is reset, because the fluid
            // branch parses it.
            string stingAssociatedWithtype = Type.ModelTypeParameter;   // In sub model current model type parameter. 
            string newModelTypeValue = (string)modelTypeParameter.InstanceValue;    // The new model type value.
            // The old elements are kept so that the user's overrides can be restored onto the new
            // ones after the type changes.
            var oldArrayElements = Arr.Element;

            // When the new model type string is null, the model type parameter's value was either changed to null or set to a simulation model that was deleted.
            // In that case, if the simulation model type is actually missing, leave it alone.  This results in the submodel's sim model type being replaced with type from repository.
            var resolvedType = (ILmModelBase)null;
            var fluid = (IFluidType)null;
            // An empty new value with a known source type means the parameter was cleared. If the
            // source type is the type's own default, nothing changes. Otherwise the method falls
            // back to the source type's original key.
            if (SourceModelType != null && string.IsNullOrEmpty(newModelTypeValue)) {
                if (((NameKey)SourceModelType.PrimaryKey).Equals(Type.ModelTypePrimaryKey)) {  // ModelType is not overridden at this level.
                    return;
                }
                newModelTypeValue = ((NameKey)SourceModelType.PrimaryKey).OriginalKey;
            } else if (modelTypeParameter is FluidTypeParameter modelTypeParameterFluid) {
                // Example Fluid.Type = Properties.LI, ModelType = Fluid.LI, ara result is Properties
                // Example Fluid.Type = V100.Properties.LI, ModelType = V100.Fluid.LI, ara result is Properties
                int indexOfFirstDot = stingAssociatedWithtype.IndexOf('.');
                string fluidStateName = stingAssociatedWithtype.Substring(indexOfFirstDot + 1);
                fluid = modelTypeParameterFluid.FluidType;
                if (fluid != null) {
                    resolvedType = SimCentral.Server.LibraryManagement.Engineering.Models.ModelCompileMethods.ResolveModeltypeForModelAssociatedWithFluidTypeIncludingFallbackToSubmodelsFluidState(fluid, fluidStateName);
                    // The library name is the text before the first dot of the new value, so the
                    // value must contain a dot.
                    sim.LibrariesInUse.Add(newModelTypeValue.Substring(0, newModelTypeValue.IndexOf('.')));   // Select library name without namespace from new model type.
                    // When the fluid gives no type, the declared model type is used instead.
                    if (resolvedType == null && !string.IsNullOrEmpty(Type.ModelType)) {
                        resolvedType = sim.FindModelType(Type.ModelType);
                        int namespaceDelimiterIndex = Type.ModelType.IndexOf(NamespaceKey.NamespaceDelimiter);
                        // The library name is the text between the namespace delimiter and the
                        // first dot of the declared type name.
                        sim.LibrariesInUse.Add(Type.ModelType.Substring(namespaceDelimiterIndex + 1, Type.ModelType.IndexOf('.') - namespaceDelimiterIndex - 1));   // Select library name without namespace.
                    }

                    // The fluid resolved to the same key as the current source type, so the
                    // elements are kept. Only a different instance of that type is swapped in, and
                    // the deleted flag is cleared.
                    if (resolvedType != null && SourceModelType != null && ((NameKey)resolvedType.PrimaryKey).Equals(SourceModelType.PrimaryKey)) {
                        if (!ReferenceEquals(resolvedType, SourceModelType)) {
                            SetModelTypeSource(sim, resolvedType);
                        }

                        ModelTypeDeleted = false;
                        return;
                    }
                }
            }

            // The old children are deleted and the array info is reset before the new type builds
            // its array. SetupArrayInfo starts again from an Undefined index.
            ClearAllChildren(sim);
            Arr.Element = null;
            Arr.IndexInfo = default;
            Arr.IndexType = ArrayIndexType.Undefined;
            // The recorded missing fluids belonged to the old elements, so they are dropped
            // together with the elements.
            missingFluidTypes = null;

            // A cleared type gives an empty graphic and an array that is set up from the declared
            // type's dimension only.
            if (string.IsNullOrEmpty(newModelTypeValue)) {
                SetModelTypeSource(sim, null);
                GraphicalContainer = new GraphicalContainer();
                SubmodelSvc.SetupArrayInfo(this, Type.Dimension, m, sim);
            } else if (modelTypeParameter is FluidTypeParameter) {
                UpdateModelTypeBasedOnFluidTypeParameter(sim, m, oldArrayElements, resolvedType, fluid);
            } else {
                UpdateModelTypeBasedOnParameter(sim, m, newModelTypeValue, oldArrayElements);
            }

            // The simulation revision is raised for every path that got this far, which includes
            // every reset.
            sim.Revision++;
        }

        /// <summary>
        /// When model type is redefined, this function resets all sub-model properties accordingly.
        /// </summary>
        private void UpdateModelTypeBasedOnParameter(Simulation sim, ModelKernel m, string newModelTypeValue, ModelKernel[] oldArrayElements)
        {
            ILmModelBase resolvedType;

            int indexOfFirstDot = newModelTypeValue.IndexOf('.');
            // A single dot means a library type, such as "Lib1.Pump", which is looked up with the
            // Lib prefix. More dots mean a simulation type, looked up with the Sim prefix.
            if (newModelTypeValue.IndexOf('.', indexOfFirstDot + 1) == -1) {  // There is no other dot in the model type string.
                resolvedType = sim.FindModelType(NamespaceKey.NamespacePrefix.Lib + newModelTypeValue);
                sim.LibrariesInUse.Add(newModelTypeValue.Substring(0, newModelTypeValue.IndexOf('.')));   // Select library name without namespace from new model type.
                if (resolvedType == null && !string.IsNullOrEmpty(Type.ModelType)) {
                    resolvedType = sim.FindModelType(Type.ModelType);
                    int namespaceDelimiterIndex = Type.ModelType.IndexOf(NamespaceKey.NamespaceDelimiter);
                    sim.LibrariesInUse.Add(Type.ModelType.Substring(namespaceDelimiterIndex + 1, Type.ModelType.IndexOf('.') - namespaceDelimiterIndex - 1));   // Select library name without namespace.
                }
            } else {
                resolvedType = sim.FindModelType(NamespaceKey.NamespacePrefix.Sim + newModelTypeValue);
            }

            // A lookup that fails leaves the previous source type in place, so the check below may
            // still find one.
            if (resolvedType != null) {
                SetModelTypeSource(sim, resolvedType);
            }

            if (SourceModelType != null) {
                // The original key is compared, not the full name, so a renamed but compatible
                // type still counts as found. If the keys differ, the source that was found is a
                // fallback and the type is reported as deleted.
                ModelTypeDeleted = ((NameKey)SourceModelType.PrimaryKey).OriginalKey != newModelTypeValue;   // Use OriginalKey instead of fullname to take BackForwardCompatible simulation into considerations such as model.V100 --> V100.Modeling.Processes.Streams.Internal.V100.FluidFlow
                GraphicalContainer = new GraphicalContainer(this, (LmGraphicalContainer)SourceModelType);
                // The array is built from the new type before the connections, the equations and
                // the restored values, because each of those steps works on the new elements.
                SubmodelSvc.SetupArrayInfo(this, Type.Dimension, m, sim);
                m.UpdateRelatedConnection(sim, connectionSources, Type);
                UpdateRelatedEquation(sim, Arr.Element is { Length: > 0 } ? Arr.Element[0] : null);
                RestoreUserOverrideValues(sim, oldArrayElements);
            } else {
                ModelTypeDeleted = true;
                GraphicalContainer = new GraphicalContainer();
                SubmodelSvc.SetupArrayInfo(this, Type.Dimension, m, sim);
            }
        }

        /// <summary>
        /// When model type is redefined, this method resets all sub-model properties according to 
        /// type cause by fluid type parameter.
        /// </summary>
        private void UpdateModelTypeBasedOnFluidTypeParameter(Simulation sim, ModelKernel m, ModelKernel[] oldArrayElements, ILmModelBase resolvedType, IFluidType fluid)
        {
            // A fluid whose model type was not resolved leaves the source type unchanged.
            if (fluid != null) {
                if (resolvedType != null) {
                    SetModelTypeSource(sim, resolvedType);
                }
            } else if (!string.IsNullOrEmpty(Type.ModelType)) {
                resolvedType = sim.FindModelType(Type.ModelType);
                int namespaceDelimiterIndex = Type.ModelType.IndexOf(NamespaceKey.NamespaceDelimiter);
                sim.LibrariesInUse.Add(Type.ModelType.Substring(namespaceDelimiterIndex + 1, Type.ModelType.IndexOf('.') - namespaceDelimiterIndex - 1));   // Select library name without namespace.
                if (resolvedType != null) {
                    SetModelTypeSource(sim, resolvedType);
                }
            }

            if (SourceModelType != null) {
                // The type counts as present only if it was resolved and came either from the
                // fluid or from a declared model type.
                ModelTypeDeleted = !((resolvedType != null) && ((fluid != null) || (Type.ModelType != null)));
                GraphicalContainer = new GraphicalContainer(this, (LmGraphicalContainer)SourceModelType);
                SubmodelSvc.SetupArrayInfo(this, Type.Dimension, m, sim);
                m.UpdateRelatedConnection(sim, connectionSources, Type);
                UpdateRelatedEquation(sim, Arr.Element is { Length: > 0 } ? Arr.Element[0] : null);
                RestoreUserOverrideValues(sim, oldArrayElements);
            } else {
                ModelTypeDeleted = true;
                GraphicalContainer = new GraphicalContainer();
                SubmodelSvc.SetupArrayInfo(this, Type.Dimension, m, sim);
            }
        }

        /// <summary>
        /// Gets Graphical Doubles.
        /// </summary>
        /// <returns>
        /// The <see cref="Dictionary"/>.
        /// </returns>
        public Dictionary<string, double> GetGraphicalDoubles()
        {
            ICanvasGraphicalObject gObj = GetGraphicalObject("ParentCanvas");
            return gObj?.DoublesDictionary;
        }

        /// <summary>
        /// Gets the first canvas graphical object.
        /// </summary>
        /// <returns>
        /// The <see cref="ICanvasGraphicalObject"/>.
        /// </returns>
        public ICanvasGraphicalObject FirstCanvasGraphicalObject()
        {
            return graphicalContainer.FirstCanvasGraphicalObject();
        }

        /// <summary>
        /// Gets the graphical object with the given name.
        /// </summary>
        /// <returns>
        /// The <see cref="ICanvasGraphicalObject"/>.
        /// </returns>
        public ICanvasGraphicalObject GetGraphicalObject(string name)
        {
            return graphicalContainer.GetGraphicalObject(name);
        }

        public Dictionary<string, string> GetGraphicalStrings()
        {
            // This throws when there is no canvas object. GetGraphicalDoubles returns null in that
            // case.
            return graphicalContainer.FirstCanvasGraphicalObject().StringsDictionary;
        }

        public ILmReadOnlySimObjectDictionary<IGroup> GetGroupsFromModelType()
        {
            return SourceModelType?.GroupsDictionary;
        }

        public string GetSubmodelFullName()
        {
            return Arr.Element == null ? Name : Arr.Element[0].GetSubmodelFullName();
        }

        public string GetElementName(short index)
        {
            return SubmodelSvc.GetElementName(this, index);
        }

        public IEnumerable<IModelBase> GetModels()
        {
            return Arr.Element != null ? Arr.Element[0].GetModels() : Array.Empty<IModelBase>();
        }

        public IEnumerable<IModelBase> GetAllModels()
        {
            return Arr.Element == null ? Array.Empty<IModelBase>() : Arr.Element[0].GetAllModels();
        }

        public IEnumerable<IInternalParameterInstance> GetParameters()
        {
            return Arr.Element != null ? Arr.Element[0].GetParameters() : Array.Empty<IInternalParameterInstance>();
        }

        public IEnumerable<IConditionInstance> GetConditions()
        {
            return Arr.Element != null ? Arr.Element[0].GetConditions() : Array.Empty<IConditionInstance>();
        }

        public IEnumerable<IModelBase> GetPorts()
        {
            return Arr.Element != null ? Arr.Element[0].GetPorts() : Array.Empty<IModelBase>();
        }

        public IEnumerable<IVariableInstance> GetVariables()
        {
            return Arr.Element != null ? Arr.Element[0].GetVariables() : Array.Empty<IVariableInstance>();
        }

        public IVariableInstance GetFirstVariable(string name)
        {
            // Unlike GetFirstOrDefaultVariable, this throws for an empty array.
            return Arr.Element != null ? Arr.Element[0].GetFirstVariable(name) : throw new InvalidOperationException();
        }

        public IVariableInstance GetFirstOrDefaultVariable(string name)
        {
            return Arr.Element != null ? Arr.Element[0].GetFirstOrDefaultVariable(name) : null;
        }

        public bool IsContainer()
        {
            // VM cannot call modelKernel.IsContainer(), can it? It asks Port to paint, the Port asks Submodel
            // whether it is container asking this question.
            return false;
        }

        /// <summary>
        /// Set size and position values to canvas graphic entities.
        /// </summary>
        public void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
        {
            SetGraphicalPositionSize(doubleProperties, this);
        }

        /// <summary>
        /// Set size and position values to canvas graphic entities.
        /// </summary>
        public static void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties, IModelBase model)
        {
            if (doubleProperties == null) {
                return;
            }

            foreach (string key in doubleProperties.Keys) {
                double value = doubleProperties[key];
                // Keys have the form "GD:objectName:property". Keys without a colon, or with
                // another first token, are skipped. A key with a colon but fewer than three parts
                // throws.
                if (StringUtilities.Contains(key, ':')) {
                    string[] splitKeys = key.Split(':');
                    string objectType = splitKeys[0];
                    string objectName = splitKeys[1];
                    string propertyName = splitKeys[2];
                    if (objectType == "GD") {
                        // A missing graphical object is created on first use.
                        ICanvasGraphicalObject graphicalObject = ((IGraphicalContainer)model).GetGraphicalObject(objectName) ?? ((IGraphicalContainer)model).AddGraphicalObject(objectName);
                        graphicalObject.SetDValue(propertyName, value);
                        graphicalObject.Revision++; // graphical revision change does not increment model.Revision. We don't need to do anything; the graphical changes are saved by SaveFlowsheetObjects(), called locally in DoSilently()
                    }
                }
            }
        }

        /// <summary>
        /// Set color or text graphic data for canvas objects to submodel
        /// </summary>
        public void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties)
        {
            if (stringProperties == null) {
                return;
            }

            foreach (string key in stringProperties.Keys) {
                string value = stringProperties[key];
                if (StringUtilities.Contains(key, ':')) {
                    string[] splitKeys = key.Split(':');
                    string objectType = splitKeys[0];
                    string objectName = splitKeys[1];
                    string propertyName = splitKeys[2];
                    if (objectType == "GD") {
                        ICanvasGraphicalObject graphicalObject = GetGraphicalObject(objectName) ?? AddGraphicalObject(objectName);
                        graphicalObject.UpdateStrings(new Dictionary<string, string> { { propertyName, value } });
                        graphicalObject.Revision++; // graphical revision change does not increment model.Revision. We don't need to do anything; the graphical changes are saved by SaveFlowsheetObjects(), called locally in DoSilently()
                    }
                }
            }
        }

        public bool TryGetChildByName(string childName, out ISimObject child)
        {
            return Arr.Element[0].TryGetChildByName(childName, out child);
        }

        public bool TryGetChildBySubmodelName(string childName, out ISimObject child)
        {
            try {
                // FirstOrDefault returns null when an element cannot be found.
                child = Arr.Element.FirstOrDefault(a => a.Name.Equals(childName,StringComparison.OrdinalIgnoreCase));
                return child != null;
            } catch (ArgumentException) {
                child = null;
                return false;
            }
        }

        /// <summary>
        /// Adds the graphical object.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <returns>
        /// The <see cref="ICanvasGraphicalObject"/>.
        /// </returns>
        public ICanvasGraphicalObject AddGraphicalObject(string name)
        {
            return graphicalContainer.AddGraphicalObject(this, name);
        }

        public string GetName(ISimObject optionalOwner)
        {
            return Name;
        }

        public Dictionary<string, double> GetGraphicalDoubles(string graphicObjectName)
        {
            return GetGraphicalObject(graphicObjectName)?.DoublesDictionary;
        }

        public Dictionary<string, string> GetGraphicalStrings(string graphicObjectName)
        {
            return GetGraphicalObject(graphicObjectName)?.StringsDictionary;
        }

        public string GetCurrentIconNameFromConditions(IGraphicalObject iconsTemplateObject)
        {
            // Conditions not available for submodel, so return null
            return null;
        }
        public string GetCurrentIconNameFromConditions()
        {
            // This needs a source type. Without one it throws, and without an "Icons" object it
            // returns null.
            if (SourceModelType.GraphicalObjectsDictionary.TryGetValue("Icons", out IGraphicalObject iconsTemplateObject)) {
                return GetCurrentIconNameFromConditions(iconsTemplateObject);
            }

            return null;
        }

        private string GetLibraryPath(out string lastName)
        {
            var type = FindReplaceableTypeName(out _, out var fluidReplaceableModelType);
            // When no parameter supplies the type, the cached primary key name is used. The name
            // must contain a dot.
            if (string.IsNullOrEmpty(type)) {
                type = modelTypePrimaryKey?.FullName;
            }

            int dotIdx = type.LastIndexOf('.');
            // The last name is the part after the final dot. For example, "Lib:Pkg.Pump" gives
            // "Pump" and the path "Lib:Pkg".
            lastName = type.Substring(dotIdx + 1);
            return type.Substring(0, dotIdx);
        }

        public string GetModelTypeDeletedTooltip()
        {
            string lastName;
            string path = GetLibraryPath(out lastName);
            string tooltip = "Disconnected";

            // The tooltip stays "Disconnected" unless the path contains a namespace delimiter. A
            // set license name switches the library tooltip to the unlicensed text.
            string[] libtoks = path.Split(NamespaceKey.NamespaceDelimiter);
            if (libtoks.Length >= 2) {
                string tok = libtoks[0];
                string libName = libtoks[1];
                if (tok == "Lib") {
                    tooltip = string.IsNullOrEmpty(this.RequiredLicenseName)
                                  ? string.Format(CultureInfo.InvariantCulture, "Model type {0} not found in the Repository Library {1}.", lastName,
                                                  libName)
                                  : string.Format(CultureInfo.InvariantCulture, "Model type {0} inaccessible in unlicensed Library {1}.  Acquire the following license: {2}", lastName,
                                                  libName, this.RequiredLicenseName);
                } else {
                    // For simulation types, only the part of the library before its first dot is
                    // shown.
                    tooltip = string.Format(CultureInfo.InvariantCulture, "Model type {0} not found in the {1} Simulation Library.", lastName, libName.Split('.')[0]);
                }
            }

            return tooltip;
        }

        internal void UpdateDimensionStreamName(short index, string cName)
        {
            // Indexes beyond the stored names are ignored, and so is an array without index names.
            if (Arr.IndexInfo.E3?.Count > index) {
                Arr.IndexInfo.E3[index] = cName;
            }
        }

        public void GetRollupOfCustomMessages(ref PooledStringBuilder custErrorStringBuilder, ref PooledStringBuilder custWarningStringBuilder)
        {
            return;
        }

        public void RenameDefaultInTypeParameters(string oldSimName, string newSimName)
        {
            foreach (ModelKernel element in Arr.Element) {
                element.RenameDefaultInTypeParameters(oldSimName, newSimName);
            }
        }

        public void RestoreUserOverrideValues(Simulation simulation, ModelKernel[] oldArrayElm)
        {
            // Without old elements there is nothing to restore. This is the case for a first
            // assignment.
            if (oldArrayElm == null) {
                return;
            }

            // Elements are matched by position only, up to the shorter array. Nested submodels and
            // ports are matched by position too, and restored recursively.
            for (int i = 0; i < oldArrayElm.Length; i++) {
                if (i >= Arr.Element.Length) {
                    break;
                }

                ModelKernel oldElement = oldArrayElm[i];
                AbstractParameter.RestoreUserOverrideParameters(simulation, this, Arr.Element[i], oldElement);
                Variable.RestoreUserOverrideVariables(simulation, Arr.Element[i], oldElement);
                int len = Arr.Element[i].Models.Count;
                for (int j = 0; j < oldElement.SubmodelCount; j++) {
                    if (len <= j) {
                        break;
                    }

                    Arr.Element[i].Models[j].RestoreUserOverrideValues(simulation, oldElement.Models[j].Arr.Element);
                }

                len = Arr.Element[i].Ports.Count;
                for (int j = 0; j < oldElement.PortCount; j++) {
                    if (len <= j) {
                        break;
                    }

                    Arr.Element[i].Ports[j].RestoreUserOverrideValues(simulation, oldElement.Ports[j].Arr.Element);
                }
            }
        }

        public void UpdateDeleteModelType(ISimulation sim)
        {
            //This is called by Simulation.Update model type, which is never called by prepare migration.
            //However, if it is ever changed to be called by prepare migration, then
            //UpdateDeleteModelType must be called explicitly by prepare migration.

            //SM.ModelType must already be set to a sim model type here: Simulation.DeleteModelType applies to all sim models only.
            //The Lib model types don't have $Models folders and are never updated (i.e. never have submodels which can mismatch).
            //SM.ModelType != null IFF SM.Type.Parameter 1 contains a sim model type and SM.Type.Parameters = null
            //This ensures that SaveXML will assemble this as a link to an existing sim model
            string fieldName = FindReplaceableTypeName(out var param, out var fluidReplaceableModelType);
            if (fluidReplaceableModelType != null) {
                fieldName = fluidReplaceableModelType;
            }

            // The name falls back from the declared type's last name to the field name without its
            // first segment.
            string smName = Type.ModelTypePrimaryKey?.LastName ?? fieldName?.Substring(fieldName.IndexOf('.') + 1) ?? "CloneType";
            // A local copy of the deleted type is made and kept as a clone, so the submodel stays
            // usable and still keeps its old key.
            var newType = new ModelType(SourceModelType.Owner, smName, (LmModelBase)SourceModelType, false);
            SetModelTypeSource((Simulation)sim, newType, true);

            // The clone is not referenced by the type store, so deleting the type again does not
            // touch this submodel.
            SourceModelType.RemoveReferencedBy(sim.ObjectId, ObjectId);
            if (fieldName != null) {
                //reset Type.parameters(1) to a string. See description above.
                ((BaseParameter<string>)param).UpdateReference((ModelKernel)Owner, (Simulation)sim);
            }

            ModelTypeDeleted = true;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is has a custom message.
        /// </summary>
        public bool HasCustomErrorMessage
        {
            get =>
                Arr.Element != null &&
                Arr.Element.Any(a => a.HasCustomErrorMessage);
        }
        /// <summary>
        /// Gets the custom error message.
        /// </summary>
        public string CustomErrorMessage => Arr.Element?.FirstOrDefault(a => !string.IsNullOrEmpty(a.CustomErrorMessage))?.CustomErrorMessage;


        /// <summary>
        /// Gets a value indicating whether this instance is has a custom message.
        /// </summary>
        public bool HasCustomWarningMessage
        {
            get =>
                Arr.Element != null &&
                Arr.Element.Any(a => a.HasCustomWarningMessage);
        }
        /// <summary>
        /// Gets the custom warning message.
        /// </summary>
        public string CustomWarningMessage =>
            Arr.Element?.FirstOrDefault(a => !string.IsNullOrEmpty(a.CustomWarningMessage))?.CustomWarningMessage;

        public bool IgnoreFirstSave { get; set; }

        public IList<VariableReference> VariableReferences { get; }

        public IEnumerable<ModelBase> ImmediateSubmodels { get; }

        public IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary { get; }

        public IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary { get; }

        public void AddConnectionReferenceToUpdate(ModelKernel connectionParentModelKernel, IConnection connectionType)
        {
            // The set is created lazily. Adding the same model and connection pair twice stores it
            // once.
            connectionSources ??= new HashSet<(ModelKernel ModelInstance, IConnection SrcConnection)>();
            connectionSources.Add((connectionParentModelKernel, connectionType));
        }

        /// <summary>
        /// Add a graphic for a model reference by copying an existing graphical object of this submodel.
        /// </summary>
        /// <param name="graphicalObjectName">The name of the graphical object to copy.</param>
        /// <param name="graphicalProperties">Attributes such as Position and Width for the new graphic.</param>
        public string AddModelReference(string graphicalObjectName, GraphicalProperties graphicalProperties)
        {
            // A missing template graphic throws, and nothing is added.
            if (!GraphicalObjectsDictionary.TryGetValue(graphicalObjectName, out var simMapGo)) {
                throw new KeyNotFoundException(nameof(graphicalObjectName));
            }

            // The name comes from the first element, so it does not clash with existing graphics.
            string newName = Arr.Element[0].UniqueName("Graphic");
            var newGraphicalObject = (ICanvasGraphicalObject)simMapGo.CopyItem(this, newName);

            SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalObject.SetGraphicalObjectData(graphicalProperties, newGraphicalObject, 0, 0);

            GraphicalObjectsDictionary.Add(newName, newGraphicalObject);
            newGraphicalObject.Revision++;
            return newGraphicalObject.Name;
        }

        public IEnumerable<IModelBase> GetAllSubmodels()
        {
            return Arr.Element == null ? Array.Empty<IModelBase>() : Arr.Element[0].GetAllSubmodels();
        }

        public IModelBase FindModelKernel(string flattenName)
        {
            return Arr.Element[0]?.FindModelKernel(flattenName);
        }

        public IModelBase InstantiateExtendedSubModel(ISimulationInternal simulation, IModelType modelType, string instanceName = null)
        {
            return Arr.Element?[0].InstantiateExtendedSubModel(simulation, modelType, instanceName);
        }

        public IList<string> ResolveModelRefNames(ISimulation sim)
        {
            var modelRefNames = new List<string>();

            //Go up; pick up refname on each level
            //Don't ever go above the main flowsheet

            //Start below the flowsheet, so we know modelRef SMs are containers; then go on up
            Submodel smModelRef = this;

            var switchNames = new List<string>();

            // The loop walks up the owners until the owner sits directly on the main flowsheet. At
            // each level it collects the full names of the submodels that reference it.
            while (true) {
                var containingModel = (ModelKernel)smModelRef.Owner;

                //Top most item is the modelKernel of the simulation object, with a container set to '"Simulation Flowsheet.  Done.
                if (containingModel.container is Flowsheet) {
                    break;
                }
                IModelReference modelReference = ModelReferenceHelper.GetModelReference(smModelRef);
                if (modelReference.TargetModelConnections?.Count > 0) {
                    foreach (long handle in modelReference.TargetModelConnections) {
                        if (!sim.PrimaryKeyDictionary.TryGetValueFromHandle(handle, out var simObject)) {
                            // Handles that no longer resolve are skipped, because the referencing
                            // submodel may have been deleted.
                            continue; // sm was already deleted by user (handling this normally: we see reference but sm doesn't exist)
                        }

                        var sm = (Submodel)simObject;
                        if (!(sm.Owner is ModelKernel model)) {
                            continue;
                        }

                        string name = model.GetSubmodelFullName() + "." + sm.Name;
                        if (switchNames.Any()) {
                            // The names of the levels already passed are appended, so the
                            // reference name leads down to this submodel. For example, "A.B" plus
                            // "c.d" gives "A.B.c.d".
                            name += "." + string.Join(".", switchNames);
                        }

                        modelRefNames.Add(name);
                    }
                }

                // Each level's name is inserted at the front, so the path reads from the outermost
                // level to the innermost.
                switchNames.Insert(0, smModelRef.Name);
                smModelRef = (Submodel)containingModel.container;
            }

            return modelRefNames;
        }

        /// <summary>
        ///     If the model type of this submodel is equal to missing model type. Add submodel to dictionary for report
        /// </summary>
        public IEnumerable<string> MissingModelTypes
        {
            get
            {
                // An unlicensed type is reported before a deleted one. The entry is tab-separated
                // into kind, license and type.
                if ((RequiredLicenseName != null) && (ModelType != null)) {
                    // if the model type has a race attribute, is within the library, and the user lacks a license to access 
                    // the race. The model type is therefore missing to this user. Note that simulation license only apply
                    // to model types that are submodels of the simulation: the models base in the library are always accessible
                    // to the simulation (the model library manager prevents removing libraries while a simulation is open). 
                    yield return "Unlicensed\t" + this.RequiredLicenseName + "\t" + this.ModelType;
                } else if (ModelTypeDeleted && ModelType != null) { // if the model type of this sub-model is a simulation model type that has been deleted, the submodel will have the deleted attribute.
                    if (string.IsNullOrEmpty(Type.ModelTypeParameter)) {
                        yield return ModelType;
                    } else {
                        string fieldName = FindReplaceableTypeName(out var param, out var fluidReplaceableModelType);
                        if (fieldName != null) {
                            yield return fieldName;
                        } else {
                            yield return ModelType;
                        }
                    }
                }

                // look for missingModelTypes in submodels of this one
                if ((SourceModelType != null) && (Arr.Element != null) && (Arr.Element.Length > 0)) {
                    var es = Arr.Element[0];
                    for (int i = 0; i < es.SubmodelCount; i++) {
                        IEnumerable<string> models = es.Models[i].MissingModelTypes;
                        if (models != null) {
                            foreach (string name in models) {
                                yield return name;
                            }
                        }
                    }

                    for (int i = 0; i < es.PortCount; i++) {
                        IEnumerable<string> ports = es.Ports[i].MissingModelTypes;
                        if (ports != null) {
                            foreach (string name in ports) {
                                yield return name;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        ///     Store the missing fluid types for this submodel. 
        /// </summary>
        public IList<NameKey> MissingFluidTypes { get; }
        /// <summary>
        /// Returns Missing fluid count for submodel and child port.
        /// </summary>
        public int GetFluidCount(HashSet<string> missingFluids)
        {
            int missingFluidsCount = 0;
            if (missingFluidTypes != null) {
                // Only names not yet in the shared set are counted, and then they are added to it.
                // For example, if this level has {A, B} and a child has {B, C}, the total is 3.
                missingFluidsCount = missingFluidTypes.Except(missingFluids).Count();
                missingFluids.UnionWith(missingFluidTypes);
            }

            if (Arr.Element != null) {
                foreach (var value in Arr.Element) {
                    // Null elements are counted as zero. Ports count towards missing fluids but
                    // not towards missing curves.
                    missingFluidsCount += value != null
                        ? value.Models.Sum(m => m.GetFluidCount(missingFluids))
                        + value.Ports.Sum(p => p.GetFluidCount(missingFluids)) : 0;
                }
            }

            return missingFluidsCount;
        }

        public int GetMissingCurveCount(HashSet<string> missingCurves)
        {
            int missingCurvesCount = 0;
            if (missingCurveTypes != null) {
                missingCurvesCount = missingCurveTypes.Except(missingCurves).Count();
                missingCurves.UnionWith(missingCurveTypes);
            }

            if (Arr.Element != null) {
                foreach (var value in Arr.Element) {
                    missingCurvesCount += value != null
                                       ? value.Models.Sum(m => m.GetMissingCurveCount(missingCurves)) : 0;
                }
            }

            return missingCurvesCount;
        }

        /// <summary>
        ///     Holds number of Missing fluid count for submodel and child port.
        /// </summary>
        public int MissingFluidTypesCount { get { return GetFluidCount(new()); } }

        /// <summary>
        ///     Holds the missing curve type tool tip for submodel and child submodels.
        /// </summary>
        public string MissingCurveTypeTooltip { get { return GetCurveTypeMissingTooltip(); } }

        /// <summary>
        /// Record if the type of this model has been deleted from the sim model store. 
        /// In this case, the ModelType (full name) will still have the model type name of the deleted type.
        /// </summary>
        public bool ModelTypeDeleted { get; set; }

        /// <summary>
        /// true if model type was not found in repo or simulation. Check for mixed flags to know if any child has the problem.
        /// </summary>
        public bool ModelTypeMissing
        {
            get
            {
                // Once deleted, the submodel reports missing without looking further. Otherwise it
                // is missing if any nested submodel or port is missing, found recursively.
                if (ModelTypeDeleted == false) {
                    return Arr.Element != null
                        && Array.Exists(Arr.Element, mk => mk != null && (mk.Models.Exists(m => m.ModelTypeMissing) || mk.Ports.Exists(p => p.ModelTypeMissing)));
                } else {
                    return true;
                }
            }
        }

        /// <summary>
        /// true if fluid was not found in repo or simulation on models, ports or fluids types. Check for mixed flags to know if any child has the problem.
        /// </summary>
        public bool HasFluidTypeMissing
        {
            get
            {
                if (missingFluidTypes != null && missingFluidTypes.Count > 0) {
                    return true;
                }

                if (Arr.Element != null) {
                    foreach (var value in Arr.Element) {
                        // A null element throws here, although the nested checks allow null
                        // children.
                        if (value.Models.Exists(m => m != null ? m.HasFluidTypeMissing : false) || value.Ports.Exists(m => m != null ? m.HasFluidTypeMissing : false)) {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// true if curve was not found in repo on models.
        /// </summary>
        public bool HasCurveTypeMissing
        {
            get
            {
                if (missingCurveTypes != null && missingCurveTypes.Count > 0) {
                    return true;
                }

                if (Arr.Element != null) {
                    foreach (var value in Arr.Element) {
                        if (value != null) {
                            foreach (var m in value.Models) {
                                if (m.HasCurveTypeMissing) {
                                    return true;
                                }
                            }
                        }
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Gets Missing fluid type tool-tip text.
        /// </summary>
        public string GetFluidTypeMissingTooltip()
        {
            HashSet<string> missingFluids = new HashSet<string>();
            // The shared set is filled by the counting pass. The tooltip names only one of the
            // missing types.
            if (GetFluidCount(missingFluids) <= 0) {
                return string.Empty;
            }
            var typeKey = missingFluids.FirstOrDefault();
            return CalculateTooltip(typeKey, "Fluid type");
        }

        /// <summary>
        /// Gets Missing curve type tool-tip text.
        /// </summary>
        private string GetCurveTypeMissingTooltip()
        {
            var missingCurves = new HashSet<string>();
            if (GetMissingCurveCount(missingCurves) <= 0) {
                return string.Empty;
            }
            var typeKey = missingCurves.FirstOrDefault();
            return CalculateTooltip(typeKey, "Curve type");
        }

        /// <summary>
        /// Calculate the appropriate tool tip string for missing fluid or curve types.
        /// </summary>
        private string CalculateTooltip(string typeKey, string prefix)
        {
            // A missing key gives an empty tooltip.
            if (typeKey == null) {
                return string.Empty;
            }

            string tooltipTemplate;
            string library, type;
            int libDotIndex;
            // One dot means a repository type, "prefix + library.type". Otherwise the library is
            // the text before the first dot and the type is the text after the last dot. The
            // prefix length is skipped in both cases.
            if (typeKey.Count(c => c == '.') == 1) // Repository model type: check if package is there..
            {
                int startIndexOfLibraryName = NamespaceKey.NamespacePrefix.Lib.Length;
                libDotIndex = typeKey.IndexOf('.');
                library = typeKey.Substring(startIndexOfLibraryName, libDotIndex - startIndexOfLibraryName); // Select Library name between namespace and dot character.
                int startIndexOfTypeName = startIndexOfLibraryName + library.Length + 1; // Plus 1 for dot character.
                type = typeKey.Substring(startIndexOfTypeName, typeKey.Length - startIndexOfTypeName);
                tooltipTemplate = "{0} {1} not found in the Repository Library {2}.";   // prefix type fullName library 
            } else {
                int startIndexOfSimName = NamespaceKey.NamespacePrefix.Sim.Length;
                libDotIndex = typeKey.IndexOf('.');
                library = typeKey.Substring(startIndexOfSimName, libDotIndex - startIndexOfSimName);
                libDotIndex = typeKey.LastIndexOf('.');
                type = typeKey.Substring(libDotIndex + 1, typeKey.Length - libDotIndex - 1);
                tooltipTemplate = "{0} {1} not found in the {2} Simulation Library.";
            }

            return string.Format(CultureInfo.InvariantCulture, tooltipTemplate, prefix, type, library);
        }

        /// <summary>
        /// Update himself and child missing submodel, ports, model with the available simulation or repository model type.
        /// </summary>
        internal bool UpdateMissingTypes(Simulation simulation, ModelKernel parentModel, MissingTypesDataHelper missingTypesDataHelper, ref bool updatedMissingTypes)
        {
            // The repair only runs when the type is found again. Without a match the submodel
            // stays unchanged, apart from the fluid and curve pass at the end.
            if (ModelTypeDeleted) {
                string fieldName = FindReplaceableTypeName(out var fieldParam, out var fluidReplaceableModelType);
                // A type supplied by a parameter is repaired by re-resolving that parameter, not
                // by swapping the type here.
                if (fieldName != null) {
                    ((BaseParameter<string>)fieldParam).UpdateReference(parentModel, simulation);
                } else {
                    var modelType = simulation.FindModelType(modelTypePrimaryKey.ToString());

                    if (modelType != null) {
                        var flowsheet = (Flowsheet)simulation.MainFlowsheet;
                        // The graphic strings and positions are taken before the elements are
                        // deleted, so the new graphic keeps its place and labels.
                        var strings = GetGraphicalStrings();
                        var graphicalProperties = GetGraphicalProperties();
                        var ins = new List<(string FromPort, string ToPort, IPortConnector PortConnector, Dictionary<string, double> DoubleDictionary, Dictionary<string, string> StringDictionary)>();

                        // We're resetting the entire ModelKernel instance, so all the variable results (along with the param and uom data) are going to get deleted.
                        // We don't want that, because we want to keep the user's values.  So, we record the data that we need to put the data back in.
                        foreach (ModelKernel ob in Arr.Element) {
                            missingTypesDataHelper.RecordVarParamUomData(simulation, ob);
                        }

                        // Gets data for the model's connector(the connector between 2 submodels) and the port connector.
                        // We're resetting the entire ModelKernel instance, so the connector and port connector are being deleted (and the port too).
                        // We don't want to lose our connections, so we record the data that we need to reconnect the model later.
                        GetDataForModelConnectors(simulation, Arr.Element[0], IsHiddenModel, modelType, ins, missingTypesDataHelper);

                        // The connectors must be recorded before they are disconnected, because
                        // disconnecting deletes them.
                        DisconnectConnectorAndUpdateConnectorPosition(simulation, Arr.Element[0], IsHiddenModel, false);

                        // Record data to reconnect on isCutInfo false.
                        missingTypesDataHelper.AddConnectorData(new ConnectorDataCacheItem { Submodel = this, Port = null, ConnectorInfo = ins });

                        // Callling ModelKernel.PreDelete and Flowsheet.HandleModelDelete is required here because
                        // ModelKerne.PreDelete checks if the parent simobject is a Flowsheet then Flowwsheet.HandleModelDelete 
                        // is called to delete the comment that was attached to the model being removed.
                        foreach (ModelKernel element in Arr.Element) {
                            // The elements must be deleted before the array is reset. Otherwise
                            // their registrations and flowsheet comments would be left behind.
                            element.PreDelete(simulation);
                            Flowsheet.HandleModelDelete(element);
                        }

                        Arr.Element = null;
                        Arr.IndexInfo = default;
                        Arr.IndexType = ArrayIndexType.Undefined; // This was done in UpdateModelType(), but it's necessary here also.
                        missingFluidTypes = null;

                        // The type and the graphic are replaced before SetupArrayInfo, which
                        // builds the new elements from them.
                        SetModelTypeSource(simulation, modelType);
                        ChangeTheCanvasGraphicalObjectBasedOnModelType(this, modelType, graphicalProperties, strings);
                        ModelTypeDeleted = false;
                        SubmodelSvc.SetupArrayInfo(this, Type.Dimension, parentModel, simulation);

                        // After the values are restored, update the UOM based on the stored value in IParameter.
                        foreach (ModelKernel element in Arr.Element) {
                            missingTypesDataHelper.UpdateParameterValues(simulation, element);
                        }

                        updatedMissingTypes = true;
                        simulation.Revision++;
                    }
                }
            } else if (ModelTypeMissing) {
                // A submodel whose own type is fine but has missing children passes the repair
                // down to each nested submodel and port.
                foreach (ModelKernel element in Arr.Element) {
                    foreach (var subModel in element.Models) {
                        subModel.UpdateMissingTypes(simulation, element, missingTypesDataHelper, ref updatedMissingTypes);
                    }

                    foreach (var port in element.Ports) {
                        port.UpdateMissingTypes(simulation, element, missingTypesDataHelper, ref updatedMissingTypes);
                    }
                }
            }

            // The fluid and curve repair runs on every path, including after a type swap.
            UpdateMissingFluidAndCurveTypes(simulation, missingTypesDataHelper, ref updatedMissingTypes);
            return updatedMissingTypes;
        }


        // Update missing fluid and curve types for model kernel of submodel and also update other sub-models.
        private void UpdateMissingFluidAndCurveTypes(Simulation simulation, MissingTypesDataHelper missingTypesDataHelper, ref bool updatedMissingTypes)
        {
            if (Arr.Element != null) {
                // The missing sets for this level are passed in together with the elements, before
                // the nested submodels are visited.
                ModelKernel.UpdateMissingFluidCurveType(simulation, Arr.Element, missingFluidTypes, missingCurveTypes, ref updatedMissingTypes);
            }

            // The nested submodels and ports are also repaired here, so after a missing-type pass
            // they are visited a second time.
            if (Arr.Element != null) {
                foreach (ModelKernel element in Arr.Element) {
                    foreach (Submodel subModel in element.Models) {
                        subModel.UpdateMissingTypes(simulation, element, missingTypesDataHelper, ref updatedMissingTypes);
                    }

                    foreach (Port port in element.Ports) {
                        port.UpdateMissingTypes(simulation, element, missingTypesDataHelper, ref updatedMissingTypes);
                    }
                }
            }
        }

        private GraphicalProperties GetGraphicalProperties()
        {
            GraphicalProperties gp;
            // Without a parent canvas, default properties are used.
            ICanvasGraphicalObject cgo = this.GraphicalContainer.GetGraphicalObject("ParentCanvas");
            if (cgo != null) {
                gp = new GraphicalProperties() {
                    X = cgo.GetDValue("X"),
                    Y = cgo.GetDValue("Y"),
                    Width = cgo.GetDValue("Width"),
                    Height = cgo.GetDValue("Height"),
                    InitialWidth = cgo.GetDValue("InitialWidth"),
                    InitialHeight = cgo.GetDValue("InitialHeight"),
                    IsObstacle = cgo.GetSValue("Obstacle"),
                    FlipX = cgo.GetSValue("FlipX") != null ? "-1" : null,
                    FlipY = cgo.GetSValue("FlipY") != null ? "-1" : null
                };
            } else {
                gp = new GraphicalProperties();
            }

            return gp;
        }

        /// <summary>
        /// Add fluid type to missing fluid list.
        /// </summary>
        /// <param name="fluidTypeName">Name of fluid type.</param>
        public void AddMissingFluidType(string fluidTypeName)
        {
            if (missingFluidTypes == null) {
                missingFluidTypes = new HashSet<string>();
            }

            // Adding a name twice keeps one entry. The set is created on the first add.
            missingFluidTypes.Add(fluidTypeName);
        }

        /// <summary>
        /// Remove fluid type from missing fluid list.
        /// </summary>
        /// <param name="fluidTypeName">Name of fluid type.</param>
        public void RemoveMissingFluidType(string fluidTypeName)
        {
            // Removing from a set that was never created does nothing.
            missingFluidTypes?.Remove(fluidTypeName);
        }

        /// <summary>
        /// Add curve type to missing curve list.
        /// </summary>
        /// <param name="curveTypeName">Name of curve type.</param>
        public void AddMissingCurveType(string curveTypeName)
        {
            if (missingCurveTypes == null) {
                missingCurveTypes = new HashSet<string>();
            }

            missingCurveTypes.Add(curveTypeName);
        }

        /// <summary>
        /// Remove curve type from missing curve list.
        /// </summary>
        /// <param name="curveTypeName">Name of curve type.</param>
        public void RemoveMissingCurveType(string curveTypeName)
        {
            missingCurveTypes?.Remove(curveTypeName);
        }

        internal static void GetDataForModelConnectors(Simulation simulation, ModelKernel modelKernel, bool IsHiddenModel, ILmModelBase newModelType, IList<(string FromPort, string ToPort, IPortConnector PortConnector, Dictionary<string, double> DoubleDictionary, Dictionary<string, string> StringDictionary)> reconnectInfo, MissingTypesDataHelper missingTypesDataHelper)
        {
            if (IsHiddenModel) {
                // A hidden model is linked through a connection model that references it. That
                // connector must exist, or the code below throws.
                var connector = (ConnectorModel)((Flowsheet)simulation.MainFlowsheet).GetConnectors().OfType<IConnectionModel>().FirstOrDefault(c => c.ReferencedModelInstance.Equals(modelKernel));

                string fromName = ((IPortConnector)connector).FromPort?.RelativePath;
                string toName = ((IPortConnector)connector).ToPort?.RelativePath;

                var doubles = connector.GetGraphicalDoubles();
                var strings = connector.GetGraphicalStrings();

                reconnectInfo.Add((fromName, toName, connector, doubles, strings));

                // The values of both end ports are recorded, because the connector is deleted and
                // then rebuilt.
                missingTypesDataHelper.RecordVarParamUomData(simulation, connector.FromPortModel);

                missingTypesDataHelper.RecordVarParamUomData(simulation, connector.ToPortModel);
            } else {
                // Only ports that have connections are recorded.
                var ports = modelKernel.Ports.Where(a => a.ConnectionCount > 0);

                foreach (var p in ports) {
                    GetConnectorDataForPortConnectors(simulation, p, reconnectInfo, missingTypesDataHelper);
                }
            }
        }

        internal static void GetConnectorDataForPortConnectors(Simulation simulation, Port aPort, IList<(string FromPort, string ToPort, IPortConnector PortConnector, Dictionary<string, double> DoubleDictionary, Dictionary<string, string> StringDictionary)> connectInfo, MissingTypesDataHelper missingTypesDataHelper)
        {
            foreach (var m in aPort.Arr.Element) {
                simulation.PrimaryKeyDictionary.TryGetValueFromHandle(m.ConnectorId, out var cInfo);
                // Only connectors that sit on the main flowsheet are recorded. Unresolved
                // connector handles are skipped.
                if (cInfo != null && ((ModelKernel)cInfo.Owner).container is Flowsheet) {
                    IPortConnector pc = (IPortConnector)cInfo;
                    // The dictionaries are copied, so the recorded values survive when the
                    // connector is deleted.
                    var doubles = ((Connector)pc).GetGraphicalDoubles().ToDictionary(doubles => doubles.Key, doubles => doubles.Value);
                    var strings = ((Connector)pc).GetGraphicalStrings().ToDictionary(strings => strings.Key, strings => strings.Value);

                    // The matching end is recorded and the other end is left null, so reconnection
                    // knows which side to rebuild.
                    if (pc.FromPortModel == m) {
                        connectInfo.Add((pc.FromPort.RelativePath, null, pc, doubles, strings));

                        missingTypesDataHelper.RecordVarParamUomData(simulation, pc.FromPortModel);
                    } else if (pc.ToPortModel == m) {
                        connectInfo.Add((null, pc.ToPort.RelativePath, pc, doubles, strings));

                        missingTypesDataHelper.RecordVarParamUomData(simulation, pc.ToPortModel);
                    }
                }
            }
        }

        public static void DisconnectConnectorAndUpdateConnectorPosition(Simulation simulation, ModelKernel modelKernel, bool IsHiddenModel, bool solve = true, ICanvasGraphicalObject graphicalObject = null)
        {
            var flowsheet = (Flowsheet)simulation.MainFlowsheet;
            if (IsHiddenModel) {
                var connector = (ConnectorModel)((Flowsheet)simulation.MainFlowsheet).GetConnectors().OfType<IConnectionModel>().FirstOrDefault(c => c.ReferencedModelInstance.Equals(modelKernel));
                // The referenced model is kept when the connector is deleted, because the element
                // is deleted separately.
                connector.KeepReferencedModel = true;
                flowsheet.Model.DeleteConnector(simulation, connector);
            } else {
                flowsheet.DisconnectConnectorAndUpdateConnectorPosition(modelKernel, solve, graphicalObject);
            }
        }

        public static void ReconnectPortConnectionsFromReconnectionInfo(Flowsheet flowsheet, ModelKernel modelKernel, bool IsHiddenModel, IList<(string FromPort, string ToPort, IPortConnector PortConnector, Dictionary<string, double> DoubleDictionary, Dictionary<string, string> StringDictionary)> reconnectInfo)
        {
            foreach (var info in reconnectInfo) {
                string cName = info.PortConnector.Name;
                var doubleDict = info.DoubleDictionary;
                var strings = info.StringDictionary;

                if (IsHiddenModel) {
                    IPortConnector connectionModel = flowsheet.AddConnectionModel(cName, modelKernel);
                    // This waits on the asynchronous connection. The name may be changed by the
                    // call, so it is reused for positioning.
                    _ = flowsheet.AddPortConnectionAsync(info.FromPort, info.ToPort, ref cName, null, ref connectionModel).Result;
                } else {
                    // Only the recorded end is reconnected, and the other end stays open.
                    if (info.FromPort != null) {
                        flowsheet.AddPortConnection(info.FromPort, null, ref cName);
                    } else {
                        flowsheet.AddPortConnection(null, info.ToPort, ref cName);
                    }
                }

                // The graphic values saved earlier are put back on the rebuilt connector.
                flowsheet.SetPortConnectorPositions(cName, "ParentCanvas", doubleDict, string.Empty, string.Empty, strings);
                info.PortConnector.Revision++;
            }
        }

        public static void ChangeTheCanvasGraphicalObjectBasedOnModelType(Submodel smInstance, ILmModelBase lmType, GraphicalProperties gp, IReadOnlyDictionary<string, string> strings)
        {
            // A fresh graphic is built from the new type. It uses the saved properties, and the
            // saved strings then override the type's values.
            smInstance.GraphicalContainer = new GraphicalContainer(smInstance, (LmGraphicalContainer)lmType, gp);
            var cgo = smInstance.FirstCanvasGraphicalObject();
            foreach (var s in strings) {
                cgo.SetSValue(s.Key, s.Value);
            }

            cgo.Revision++;
        }
    }
}
