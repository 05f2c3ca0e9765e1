/*
 * Flowsheet members are served by passing most calls to the kernel in Model, graphic calls to
 * graphicalContainer, and id lookups to Simulation.PrimaryKeyDictionary. The conversions by name
 * turn names into object ids through the flowsheet's children, call the conversions by id, and
 * turn the returned ids back into names. System equations live in a map keyed by name without
 * case. TotalizeSystemEquations works through that map and then empties SystemVariablesChanged.
 * Children added or removed directly must be graphical containers; any other child throws.
 */
namespace NewCode
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using Ixvoto.Utilities;
    using NextGenServices.Contract.ISimSessionService.Messages;
    using SimCentral.Server.LibraryManagement.Engineering.Models;
    using SimCentral.Server.LibraryManagement.Interfaces;
    using SimCentral.Server.Shared;
    using SimCentral.Server.SimulationBuilding.Engineering.Equations;
    using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
    using SimCentral.Server.SimulationBuilding.Engineering.Models;
    using SimCentral.Server.SimulationBuilding.Engineering.Trends;
    using SimCentral.Server.SimulationBuilding.Interfaces;
    using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
    using IExternal = SimCentral.Server.SimulationBuilding.Interfaces.IExternal;
    using RelativeKeyGraph = SimCentral.Server.SimulationBuilding.Engineering.Models.RelativeKeyGraph;
    using ExternalEquationSetTypeError = SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations.ExternalEquationSetTypeError;
    using Severity = SimSci.SimCentral.Interfaces.Severity;

    /// <summary>
    /// The flowsheet members answered from its kernel (Model), its own graphics, its simulation's key
    /// dictionary and its plots, and its totalized system equations.
    /// </summary>
    public partial class Flowsheet
    {
        /// <summary>
        /// Keys ignore case, so "Flow" and "flow" name the same entry; TotalizeModelEquations also
        /// matches its key against the equation instance name without case.
        /// </summary>
        private readonly Dictionary<string, ISystemEquation> systemVariableEquationsMap = new Dictionary<string, ISystemEquation>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Left null until the RelativeKeyGraph property first reads it and creates it.
        /// </summary>
        private RelativeKeyGraph relativeKeyGraph;

        #region IModelBase and IModelInstance (from the kernel)

        public IReadOnlySimObjectDictionary<IVariableInstance> VariableDictionary => this.Model.VariableDictionary;

        /// <summary>
        /// Flattens the kernel array of each submodel into one sequence. For example, two submodels
        /// holding 1 and 2 kernels give 3 entries. A null Models list gives an empty sequence, and
        /// a null Arr.Element adds nothing for that submodel.
        /// </summary>
        public IEnumerable<IModelBase> AllSubmodels => this.Model.Models?.SelectMany(s => s.Arr.Element ?? Array.Empty<ModelKernel>()).Cast<IModelBase>() ?? Enumerable.Empty<IModelBase>();

        public IEnumerable<IExternal> Externals => this.Model.Externals;

        public bool HasFluidMixed => this.Model.HasFluidMixed;

        public bool HasDynamicConnectionError => this.Model.HasDynamicConnectionError;

        public bool HasInternalPortConnectorWarning => this.Model.HasInternalPortConnectorWarning;

        public string ErrorDueToConnectedParameters => this.Model.ErrorDueToConnectedParameters;

        /// <summary>The main flowsheet stands at the top: its submodel path is empty.</summary>
        public string GetSubmodelFullName() => string.Empty;

        public void Compile(WorkInProgress work, ICompileOptions compileOptions) => this.Model.Compile(work, compileOptions);

        /// <summary>
        /// True when the kernel has sim objects or the flowsheet holds any graphical container
        /// objects, so a flowsheet with only plots or tables still counts.
        /// </summary>
        public bool HaveSimObjects() => this.Model.HaveSimObjects() || this.graphicalContainerObjects.Count > 0;

        public IFluidType FindFluidType(string fluidTypeName) => this.Model.FindFluidType(fluidTypeName);

        public void UpdateChildrenModelTypeMissing() => this.Model.UpdateChildrenModelTypeMissing();

        public string GetModelNotSolvedToolTip(string errorLevel, ISimulationInternal simulation) => this.Model.GetModelNotSolvedToolTip(errorLevel, simulation);

        public string GetDynamicConnectionErrorForTooltip() => this.Model.GetDynamicConnectionErrorForTooltip();

        /// <summary>The flowsheet's model type is the simulation's own, never deleted.</summary>
        public string GetModelTypeDeletedTooltip() => string.Empty;

        /// <summary>
        /// Returns null rather than an empty dictionary, so callers must test for null.
        /// </summary>
        public ILmReadOnlySimObjectDictionary<IGroup> GetGroupsFromModelType() => null;

        /// <summary>The main flowsheet shows no icon of its own.</summary>
        public void LoadIcon()
        {
        }

        public void AddMissingFluidType(string fluidTypeName)
        {
            // The Contains check stops the same key from being added twice, as judged by the
            // collection's equality for NameKey.
            var key = new NameKey(fluidTypeName);
            if (!this.MissingFluidTypes.Contains(key))
            {
                this.MissingFluidTypes.Add(key);
            }
        }

        public void RemoveMissingFluidType(string fluidTypeName)
        {
            this.MissingFluidTypes.Remove(new NameKey(fluidTypeName));
        }

        /// <summary>The main flowsheet's ports are its kernel's (none unless the flowsheet was made a submodel).</summary>
        public void AssemblePorts(XNamespace ns, XElement element)
        {
            // A kernel with zero ports writes no Ports element at all, rather than an empty one.
            if (this.Model.PortCount <= 0)
            {
                return;
            }

            var ports = new XElement(ns + "Ports");
            foreach (Port port in this.Model.Ports)
            {
                ports.Add(ModelImportExportMethods.AssembleModelXmlMsg(port, ns, "Port", null, this.Simulation, string.Empty));
            }

            // The filled Ports element is attached to the target element once, after every port
            // has been serialised into it.
            ModelImportExportMethods.AddXmlElements(element, ports);
        }

        /// <summary>The flowsheet counts its connections through its kernel.</summary>
        int IModelBase.ConnectionCount
        {
            get => this.ConnectionCount;
            // Only the getter is usable; any assignment through the interface throws.
            set => throw new NotSupportedException("A flowsheet counts its connections through its kernel.");
        }

        bool IModelBase.ModelTypeMissing
        {
            get => this.ModelTypeMissing;
            // The getter reads ModelTypeMissing, while the setter writes ModelTypeDeleted.
            set => this.ModelTypeDeleted = value;
        }

        /// <summary>The main flowsheet is never hidden.</summary>
        bool IModelInstance.IsHiddenModel
        {
            get => this.IsHiddenModel;
            set
            {
                // Assigning false is accepted and ignored; only true throws, so the flowsheet
                // stays visible.
                if (value)
                {
                    throw new NotSupportedException("The main flowsheet cannot be hidden.");
                }
            }
        }

        /// <summary>
        /// The direct cast throws InvalidCastException when the source is not an LmModelBase.
        /// </summary>
        IModelInstance IModelInstance.AddModelInstance(string name, ILmModelBase source) => this.AddModelInstance(name, (LmModelBase)source);

        public bool IsChildInSelfOrImmediateSubModels(string flattenName) => this.Model.IsChildInSelfOrImmediateSubModels(flattenName);

        /// <summary>
        /// Returns null when no graphical object has that name, and the same holds for the strings
        /// overload below.
        /// </summary>
        public Dictionary<string, double> GetGraphicalDoubles(string graphicObjectName) => this.GetGraphicalObject(graphicObjectName)?.DoublesDictionary;

        public Dictionary<string, string> GetGraphicalStrings(string graphicObjectName) => this.GetGraphicalObject(graphicObjectName)?.StringsDictionary;

        public void SetGraphicalPositionSize(Dictionary<string, double> doubleProperties)
        {
            // Only the graphical object keyed "ParentCanvas" is updated. Null properties or a
            // missing canvas make this a silent no-op, and Revision rises only when an update
            // happened.
            if (doubleProperties != null && this.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out ICanvasGraphicalObject canvas))
            {
                canvas.UpdateDoubles(doubleProperties);
                canvas.Revision++;
            }
        }

        public void SetGraphicalStyleColorLabel(Dictionary<string, string> stringProperties)
        {
            if (stringProperties != null && this.GraphicalObjectsDictionary.TryGetValue("ParentCanvas", out ICanvasGraphicalObject canvas))
            {
                canvas.UpdateStrings(stringProperties);
                canvas.Revision++;
            }
        }

        #endregion

        #region IGraphicalContainer (the flowsheet's own graphics)

        public ICanvasGraphicalObject FirstCanvasGraphicalObject() => this.graphicalContainer.FirstCanvasGraphicalObject();

        public ICanvasGraphicalObject AddGraphicalObject(IGraphicalContainer owner, string name) => this.graphicalContainer.AddGraphicalObject(owner, name);

        /// <summary>
        /// The second result of the container call is discarded; only the success flag is returned.
        /// </summary>
        public bool RemoveGraphicalObject(string name) => this.graphicalContainer.RemoveGraphicalObject(name, out _);

        public void LoadGraphicData() => this.graphicalContainer.LoadGraphicData(this);

        /// <summary>
        /// A name counts as taken if either the graphics or the sim objects already use it.
        /// </summary>
        public bool IsNameInUse(string name) => this.graphicalContainer.IsNameInUse(name) || this.HaveSimObject(name);

        #endregion

        #region Plots

        public IPlot AddTrend()
        {
            Trend trend = Trend.AddTrend(this, null);
            // The new trend's Revision is raised once after creation.
            trend.Revision++;
            return trend;
        }

        public IPlotReference AddTrendReference(string trendName, GraphicalProperties position) => TrendReference.AddTrendReference(this, trendName, position);

        public Profile AddProfile(string name) => Profile.AddProfile(this, name);

        public void AddProfileReference(string profileName, GraphicalProperties graphicalProperties) => ProfileReference.AddProfileReference(this, profileName, graphicalProperties);

        public void RenameProfileVariableItemsWhenModelIsRenamed(string existingModelName, string newModelName)
        {
            foreach (Profile profile in this.GetProfiles())
            {
                profile.RenameVariableItemsWhenModelIsRenamed(existingModelName, newModelName, false);
            }
        }

        public void RenameProfileVariableItemsWhenVariableIsRenamed(string existingVariableName, string newVariableName)
        {
            foreach (Profile profile in this.GetProfiles())
            {
                profile.RenameVariableItemsWhenVariableIsRenamed(existingVariableName, newVariableName);
            }
        }

        #endregion

        #region Sim objects of the flowsheet

        public ISimObject GetSimObject(long objectId)
        {
            // An unknown handle yields null instead of throwing.
            return this.Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(objectId, out ISimObject simObject) ? simObject : null;
        }

        /// <summary>Finds a child of the flowsheet (a model, connector, plot, table or graphic) by name.</summary>
        public bool TryGetSimObject(string parentCanvas, out ISimObject model)
        {
            // Kernel children are searched first. Graphical container objects are searched only
            // when that fails, matching the name without case, and the first match wins.
            if (this.TryGetChildByName(parentCanvas, out model))
            {
                return true;
            }

            model = this.graphicalContainerObjects.FirstOrDefault(g => string.Equals(g.Name, parentCanvas, StringComparison.OrdinalIgnoreCase));
            return model != null;
        }

        /// <summary>The flowsheet's objects the data name (by name; a graphic of a model when the data names one).</summary>
        public List<ISimObject> GetSimObjectInstances(IEnumerable<SimObjectData> models)
        {
            // Names that match nothing are skipped, so the result can be shorter than the input;
            // duplicates in the input produce duplicate entries.
            var result = new List<ISimObject>();
            foreach (SimObjectData data in models)
            {
                if (this.TryGetSimObject(data.Name, out ISimObject simObject))
                {
                    result.Add(simObject);
                }
            }

            return result;
        }

        public IVariableInstance FindVariable(string modelName, string variableName)
        {
            // A null or empty model name looks up the bare variable name. Otherwise the names are
            // joined with a dot, so "Pump1" and "Speed" give "Pump1.Speed".
            return string.IsNullOrEmpty(modelName) ? this.FindVariable(variableName) : this.FindVariable(modelName + "." + variableName);
        }

        public IVariableInstance FindVariable(IModelInstance modelInstance, string variableName)
        {
            // The prefix is null when the instance is null or not an IModelBase, and it is empty
            // for this main flowsheet. In both cases the variable name is looked up unqualified.
            string prefix = (modelInstance as IModelBase)?.GetSubmodelFullName();
            return this.FindVariable(string.IsNullOrEmpty(prefix) ? variableName : prefix + "." + variableName);
        }

        /// <summary>Marks a connection model's graphic with the flowsheet it is drawn on.</summary>
        public void SetOwnerFlowsheetIdToConnectionModel(string ownerFlowsheetId, ISimObject model)
        {
            // Nothing happens unless the model is an IModelBase whose "ParentCanvas" graphic is an
            // ICanvasGraphicalObject.
            if (model is IModelBase modelBase && modelBase.GetGraphicalObject("ParentCanvas") is ICanvasGraphicalObject canvas)
            {
                // The indexer overwrites any earlier owner id rather than throwing on an existing
                // key.
                canvas.StringsDictionary["OwnerFlowsheetId"] = ownerFlowsheetId;
                canvas.Revision++;
            }
        }

        /// <summary>Forgets the error of the named object's external equation set (it was fixed or removed).</summary>
        public void ClearExternalErrors(string objectName)
        {
            // The error entry is kept and reset to no severity and no message; an unknown object
            // name changes nothing.
            if (this.externalEquationSetTypeErrors.TryGetValue(objectName, out ExternalEquationSetTypeError error))
            {
                error.Severity = Severity.None;
                error.Message = string.Empty;
            }
        }

        /// <summary>Disconnects the connectors whose ends no longer lead to a port.</summary>
        public void DisconnectInvalidPorts()
        {
            // ToList copies the connectors first, so changes to Connectors during disconnection do
            // not disturb the loop. A null list is treated as empty.
            foreach (Connector connector in this.Model.Connectors?.ToList() ?? new List<Connector>())
            {
                // A connector missing either end is disconnected, even if the other end is still
                // attached.
                if (connector.FromPortModel == null || connector.ToPortModel == null)
                {
                    this.DisconnectPortConnection(connector, null, null, false);
                }
            }
        }

        public void DisconnectPortConnection(string modelName, string portName, string portValue)
        {
            // Only the first connector whose name matches without case is disconnected; no match
            // does nothing.
            var connector = this.Model.Connectors?.FirstOrDefault(c => string.Equals(c.Name, modelName, StringComparison.OrdinalIgnoreCase));
            if (connector != null)
            {
                this.DisconnectPortConnection(connector, portName, portValue, true);
            }
        }

        #endregion

        #region Model conversion

        // The conversions by name go through the conversions by id: the names are looked up among
        // the flowsheet's children and the converted objects are reported by name.
        public Task<AnalyzeAndSolveResult> HideModelByName(IList<string> modelNames, IHintedSnapshot snapshot, out IList<string> convertedModels, out IList<string> modelsInSeries, out ModelConversionError modelConversionError)
        {
            // The out values for series models and the conversion error come straight from the
            // id-based call; only the converted ids are mapped back to names.
            var task = this.HideModelById(this.GetChildIds(modelNames), snapshot, out var convertedIds, out modelsInSeries, out modelConversionError);
            convertedModels = this.GetNames(convertedIds);
            return task;
        }

        public Task<AnalyzeAndSolveResult> ShowModelByName(IList<string> modelNames, IHintedSnapshot snapshot, out IList<string> convertedModels)
        {
            var task = this.ShowModelById(this.GetChildIds(modelNames), snapshot, out var convertedIds);
            convertedModels = this.GetNames(convertedIds);
            return task;
        }

        public Task<AnalyzeAndSolveResult> MakeModelByName(IList<string> connectorNames, string connectionModelTypeName, ISnapshot snapshot, out IList<string> convertedConnectionModels)
        {
            var task = this.MakeModelById(this.GetChildIds(connectorNames), connectionModelTypeName, snapshot, out var convertedIds);
            convertedConnectionModels = this.GetNames(convertedIds);
            return task;
        }

        /// <summary>An entry may carry a ";model" suffix; only the connector name before it is used.</summary>
        public Task<AnalyzeAndSolveResult> RemoveModelByName(IList<string> modelNames, ISnapshot snapshot, out IList<string> convertedConnectors)
        {
            // Each entry is cut at its first ';', so "Conn1;model" becomes "Conn1", and an entry
            // without ';' is kept whole. A null list reaches GetChildIds as null, which treats it
            // as empty.
            var task = this.RemoveModelById(this.GetChildIds(modelNames?.Select(n => n.Split(';')[0])), snapshot, out var convertedIds);
            convertedConnectors = this.GetNames(convertedIds);
            return task;
        }

        /// <summary>
        /// Names that resolve to no child become -1 and are filtered out. For example, ["A",
        /// "missing", "B"] gives the ids of A and B in that order.
        /// </summary>
        private IList<long> GetChildIds(IEnumerable<string> names) =>
            (names ?? Enumerable.Empty<string>()).Select(n => this.TryGetChildByName(n, out var child) ? child.ObjectId : -1).Where(id => id != -1).ToList();

        /// <summary>
        /// Ids no longer in the key dictionary are dropped, and the remaining names keep the order
        /// of the ids.
        /// </summary>
        private IList<string> GetNames(IEnumerable<long> ids) =>
            ids.Select(id => this.Simulation.PrimaryKeyDictionary.TryGetValueFromHandle(id, out ISimObject simObject) ? simObject.Name : null).Where(n => n != null).ToList();

        #endregion

        #region System variables and equations (totalizers)

        /// <summary>
        /// The graph is created on first access and the same instance is returned afterwards.
        /// </summary>
        public RelativeKeyGraph RelativeKeyGraph => this.relativeKeyGraph ??= new RelativeKeyGraph();

        public IDictionary<string, ISystemEquation> SystemVariableEquationsMap => this.systemVariableEquationsMap;

        /// <summary>
        /// Variable names in this set are compared without case.
        /// </summary>
        public ISet<string> SystemVariablesChanged { get; } = new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>Totalizes the system equations whose variables changed; returns their names.</summary>
        public IEnumerable<string> TotalizeSystemEquations()
        {
            // ToList fixes the selection before totalizing, so the names returned are exactly
            // those totalized. For example, counters {A: 2, B: 0} totalize only A and return
            // ["A"].
            var changed = this.systemVariableEquationsMap.Where(e => e.Value.Counter > 0).ToList();
            foreach (KeyValuePair<string, ISystemEquation> entry in changed)
            {
                entry.Value.Totalize();
            }

            // The whole change set is cleared, whichever equations were selected above.
            this.SystemVariablesChanged.Clear();
            return changed.Select(e => e.Key).ToList();
        }

        /// <summary>The system equations of the flowsheet (all, or the one the equation instance feeds).</summary>
        public IDictionary<string, ISystemEquation> TotalizeModelEquations(EquationInstance eqnInstance = null)
        {
            if (eqnInstance == null)
            {
                // A fresh copy with the same case-insensitive comparer is returned, so changes to
                // it do not touch the map.
                return new Dictionary<string, ISystemEquation>(this.systemVariableEquationsMap, StringComparer.OrdinalIgnoreCase);
            }

            // Gives at most one entry, because map keys are unique without case, and an empty
            // dictionary when nothing matches. The result uses the default case-sensitive
            // comparer.
            return this.systemVariableEquationsMap.Where(e => string.Equals(e.Key, eqnInstance.Name, StringComparison.OrdinalIgnoreCase)).ToDictionary(e => e.Key, e => e.Value);
        }

        #endregion

        #region IIntModelBase

        public void CompileExternals() => this.Model.CompileExternals();

        public void UpdateInstanceWhenFluidComponentsChange() => this.Model.UpdateInstanceWhenFluidComponentsChange();

        public void UpdateDeleteModelType(SimCentral.Server.SimulationBuilding.Engineering.Simulations.ISimulation sim)
        {
            // A null Models list is treated as empty, so no submodel is updated.
            foreach (Submodel submodel in this.Model.Models ?? new List<Submodel>())
            {
                submodel.UpdateDeleteModelType(sim);
            }
        }

        /// <summary>Plots, tables and diagrams are children of the flowsheet's graphics; other children come through its kernel's type.</summary>
        public void AddChild(ISimObject simObject)
        {
            // Only graphical containers are added here; any other object, including null, ends in
            // NotSupportedException, whose message tolerates a null name.
            if (simObject is SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer graphical)
            {
                this.AddToGraphicalContainerCollection(graphical);
                return;
            }

            throw new NotSupportedException(StringUtilities.FormatWith("'{0}' is added to the flowsheet through its type.", simObject?.Name));
        }

        public void RemoveChild(ISimObject child)
        {
            // Removal follows the same rule: graphical containers leave the collection, and
            // anything else throws.
            if (child is SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer graphical)
            {
                this.RemoveFromGraphicalContainerCollection(graphical);
                return;
            }

            throw new NotSupportedException(StringUtilities.FormatWith("'{0}' is removed from the flowsheet through its type.", child?.Name));
        }

        /// <summary>The flowsheet keeps its variable references as graphics (AddVariableReference); nothing more to add.</summary>
        public void AddVariableReferences(WorkInProgress work)
        {
        }

        public void UpdateSuppressedPropagationModelType(NameKey newSuppressedPropagationModelType) => this.Model.UpdateSuppressedPropagationModelType(newSuppressedPropagationModelType);

        public void UpdateSuppressedPropagationFluidType(NameKey newSuppressedPropagationFluidType) => this.Model.UpdateSuppressedPropagationFluidType(newSuppressedPropagationFluidType);

        public bool UpdateSuppressedPropagationCurveType(NameKey newSuppressedPropagationCurveType) => this.Model.UpdateSuppressedPropagationCurveType(newSuppressedPropagationCurveType);

        public void ClearSuppressedPropagationModelType() => this.Model.ClearSuppressedPropagationModelType();

        public void ClearSuppressedPropagationFluidType() => this.Model.ClearSuppressedPropagationFluidType();

        public void ClearSuppressedPropagationCurveType() => this.Model.ClearSuppressedPropagationCurveType();

        #endregion

        #region IErrorState

        public IErrorState CreatePersistedErrorState() => this.Model.CreatePersistedErrorState();

        /// <summary>
        /// Equal when the other object is this flowsheet itself or its kernel, compared by
        /// reference only.
        /// </summary>
        public bool Equals(IErrorState other) => ReferenceEquals(this, other) || ReferenceEquals(this.Model, other);

        #endregion
    }
}
