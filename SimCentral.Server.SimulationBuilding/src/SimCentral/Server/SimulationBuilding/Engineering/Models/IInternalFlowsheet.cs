/*
 * Declares the internal contracts for flowsheet models. A kind-of-change enum, a model-instance
 * interface and a flowsheet interface are defined here. The model-instance interface merges
 * several public interfaces and adds child management, external compilation and type-suppression
 * controls. The flowsheet interface builds on it with profiles, connectors, flowsheet equations,
 * parameters, graphical containers and cached equation maps. No member has a body here, so call
 * order and shared state are set by the implementing classes.
 */
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Groups;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Interfaces;
using System.Collections.Generic;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Newtonsoft.Json;
using System;
using JetBrains.Annotations;
using NewCode;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
using GraphicalContainer = SimCentral.Server.SimulationBuilding.Engineering.Graphical.GraphicalContainer;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Four kinds of change with default values New = 0, Dirty = 1, Delete = 2 and Rename = 3.
    /// Reordering the members changes those numbers for any code that stores or compares them as
    /// integers.
    /// </summary>
    public enum TypeOfChange
    {
        New,
        Dirty,
        Delete,
        Rename
    }

    /// <summary>
    /// IGraphicalContainer in this list resolves through the using alias at the top to the type in
    /// the Interfaces namespace, whatever else the imported namespaces hold.
    /// </summary>
    public interface IIntModelBase : IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer
    {
        IEnumerable<Trend> GetTrends();

        IEnumerable<Profile> GetProfiles();

        IEnumerable<IConditionInstance> GetConditions();

        void UpdateDeleteModelType(ISimulation sim);

        #region ToRemove
        /// <summary>
        /// IgnoreFirstSave is the only settable member in this region. Each custom message is
        /// read-only and comes as a Has flag paired with its text.
        /// </summary>
        bool IgnoreFirstSave { get; set; }

        bool HasCustomErrorMessage { get; }

        string CustomErrorMessage { get; }

        bool HasCustomWarningMessage { get; }

        string CustomWarningMessage { get; }
        #endregion

        void AddChild(ISimObject simObject);

        void RemoveChild(ISimObject child);

        /// <summary>
        /// Model, fluid and curve types each get an update and a clear member for suppressed
        /// propagation. Only the curve update returns a bool, so only there can a caller learn the
        /// outcome.
        /// </summary>
        void UpdateSuppressedPropagationModelType(NameKey newSuppressedPropagationModelType);

        void CompileExternals();

        void UpdateInstanceWhenFluidComponentsChange();

        void ClearSuppressedPropagationFluidType();

        void UpdateSuppressedPropagationFluidType(NameKey newSuppressedPropagationFluidType);

        void ClearSuppressedPropagationCurveType();

        bool UpdateSuppressedPropagationCurveType(NameKey newSuppressedPropagationCurveType);

        void ClearSuppressedPropagationModelType();

        #region ToRemove
        /// <summary>
        /// Obsolete is given a message but no error flag, so remaining callers still build and get
        /// only a compiler warning.
        /// </summary>
        [Obsolete("Perf: Use Flowsheet.AddVariableReference() instead. ")]
        void AddVariableReferences(WorkInProgress work);

        [Obsolete("Perf: Use Flowsheet.FindVariableReference() instead. ")]
        IList<VariableReference> VariableReferences { get; }

        IEnumerable<ModelBase> ImmediateSubmodels { get; }

        [Obsolete("Perf: IReadOnlySimObjectDictionary should not be used anymore")]
        IReadOnlySimObjectDictionary<ModelBase> ModelInstanceDictionary { get; }

        [Obsolete("Perf: IReadOnlySimObjectDictionary should not be used anymore")]
        IReadOnlySimObjectDictionary<PortConnector> ModelConnectorDictionary { get; }
        #endregion
    }

/// <summary>
/// A flowsheet is itself an IIntModelBase, so every model-instance member above applies to it too,
/// along with the flowsheet, system-object, copy-paste and error-state contracts.
/// </summary>
public interface IInternalFlowsheet : IIntModelBase, IFlowsheet, ISystemObjectsContainer, IFlowSheetCopyPaste, IErrorState
{
    Profile AddProfile(string name);

    IEnumerable<Trend> Trends { get; }

    IEnumerable<Profile> Profiles { get; }

    void AddToGraphicalContainerCollection(GraphicalContainer graphicalContainerObject);

    void RemoveFromGraphicalContainerCollection(GraphicalContainer graphicalContainerObject);

    void RenameGraphicalContainerObject(string oldName, string newName);

    bool IsDiagnosticOrSettingsParameter(IParameterInstance parameter);

    RelativeKeyGraph RelativeKeyGraph { get; }

    bool IsAutoSaveModeEnabled { get; set; }

    /// <summary>
    /// Return ITable by objectId
    /// </summary>
    /// <param name="objectId">objectId of ITable</param>
    ITable GetTableByObjectId(long objectId);
    /// <summary>
    /// Gets all model instances
    /// </summary>
    /// <param name="modelTypeName">The full path to the model type</param>
    /// <returns>Returns list of model instances</returns>
    List<IModelBase> GetInstancesOfType(string modelTypeName);

    /// <summary>
    /// Gets all connectors with
    /// </summary>
    /// <param name="connectorName">The full path to the connector model</param>
    /// <returns>Returns the list of connectors</returns>
    List<IModelBase> GetConnectors(string connectorName);

    void ValidateCustomMessages();

    LmModelBase FindModelType(string modelType);

    /// <summary>
    /// C# forbids ref parameters on async methods, so an implementation cannot be marked async and
    /// must write connectorName and portConnector before it returns the task. Analysis, solving and
    /// saving are requested by default, and hiddenModelName defaults to null.
    /// </summary>
    Task<AnalyzeAndSolveResult> AddPortConnectionAsync(string fromPort, string toPort,
                                                 ref string connectorName, string usingModelTypeName,
                                                 ref IPortConnector portConnector, bool bAnalyzeSolveAndSave = true, string hiddenModelName = null);

    IInternalParameterInstance AddParameter(string name, string parameterDataType);

    IPortConnector AddNewConnector(string name);

    IPortConnector AddConnectionModel(string name);

    IPortConnector AddConnectionModel(string name, IModelBase usedModel);

    IFlowsheetEquation AddFlowsheetEquation(string name, string formula, GraphicalProperties position = null);

    /// <summary>
    /// The two ChangeFlowsheetEquation overloads differ by arguments: one takes a new formula, the
    /// other a mode name and an active flag.
    /// </summary>
    void ChangeFlowsheetEquation(IFlowsheetEquation equation, string formula);
    void ChangeFlowsheetEquation(IFlowsheetEquation fsEqn, string mode, bool isActive);
    void UpdateFlowsheetEqnForModes(IFlowsheetEquation fsEqn);

    void RenameFlowsheetEquation(IFlowsheetEquation fsEqn, string newName);

    /// <summary>
    /// Add the topLevelParameter with paramName key in the pending queue for Type rehydration
    /// This can be used as an optimization when we know it is the toplevel parameter
    /// and we know what parameter val is needed to be updated.
    /// This logic will be applied by SimulationManager later during the type rehydration.
    /// e.g. arf event after api resetting a topLevelParameter and scenario change will invoke this method.
    /// </summary>
    /// <param name="paramName"></param>
    void AddToTopLevelParameterPendingProcessing(string paramName);

    Dictionary<IFluidType, int> MapOfFluidTypesRevisions { get; }

    IDictionary<string, Equations.EquationInstance> EquationsTotalized { get; }
    bool RefreshTotalizedEqnCache { get; set; }

    /// <summary>
    /// eqnInstance is optional and defaults to null. The result maps string keys to system
    /// equations, the same shape as SystemVariableEquationsMap below.
    /// </summary>
    IDictionary<string, ISystemEquation> TotalizeModelEquations(Equations.EquationInstance eqnInstance = null);

    string GetStaleErrorToolTip(string errorLevel);

    int DisplayDegreesOfFreedom { get; set; }

    IDictionary<string, ISystemEquation> SystemVariableEquationsMap { get; }

    bool HasUnexpectedExceptionError { get; set; }

    /// <summary>
    /// A read-only view keyed by string. The mutating members sit on IIntModelBase, such as
    /// AddChild and RemoveChild.
    /// </summary>
    IReadOnlyDictionary<string, IIntModelBase> Submodels { get; }

    void RestorePortStartEndPointAfterReconnect(IPortConnector connectorRetained, IPortConnector connectorDeleted, bool isTheDownStreamRetained);
}
}
