namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using JetBrains.Annotations;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Server.Shared;

    /// <summary>
    /// Flowsheet interface.
    /// </summary>
    public interface IFlowsheet : IModelBase, IModelInstance, ISimObject, IDataExtension, IGraphicalContainer, ISystemObjectsContainer, IFlowSheetCopyPaste
    {
        /// <summary>
        /// Copy simObjects from flowsheet
        /// Traverses the connectors/graphical connectors/submodel instances/graphical instances
        /// </summary>
        /// <param name="simObjectKeys">List of simobject keys to copy</param>
        /// <returns>Payload for copy operation</returns>
        string Copy(IEnumerable<string> simObjectKeys);

        /// <summary>
        /// <para>Gets or sets a value indicating whether or not the lines can depict the visual element as "hullding" over obstacles
        /// or not. when true it indicates that the lines will indicate an "avoid obstacles" behavior.</para>
        /// <para>false value would mean that the 'line of sight' has no rules on obstacles.</para>
        /// </summary>
        /// <remarks>There's no actual implementation behind this getter/setter, it's synonomous with a schema property. The implementation
        /// is purely visual, which is managed in the front-end web client. However, as a general rule, I've taken care to scope setters in
        /// the 'SimulationBuilding' assembly to avoid those changes from being exposed publicly within the interface.</remarks>
        bool AvoidObstacles { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the connector label should be displayed or not.
        /// </summary>
        /// <remarks>
        /// We don't need an implementation for this as it has no consequence on the back-end, and the only thing we did was ensuring the setter was stored so it is parsed in the message payload.
        /// </remarks>
        bool ShowConnectorLabel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the model label should be displayed or not.
        /// </summary>
        /// <remarks>
        /// We don't need an implementation for this as it has no consequence on the back-end, and the only thing we did was ensuring the setter was stored so it is parsed in the message payload.
        /// </remarks>
        bool ShowModelLabel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the position of labels are locked or not.
        /// </summary>
        /// <remarks>
        /// We don't need an implementation for this as it has no consequence on the back-end, and the only thing we did was ensuring the setter was stored so it is parsed in the message payload.
        /// </remarks>
        bool IsLabelPositionLocked { get; set; }

        /// <summary>
        /// Async version of AddModelInstance. The new instance is returned through the out
        /// parameter before the returned analysis task finishes.
        /// </summary>
        Task<AnalyzeAndSolveResult> AddModelInstanceAsync(string modelType, GraphicalProperties graphicalProperties, string instanceName, out IModelInstance modelInstance, ISimulationInternal simulation, int sessionId);

        /// <summary>
        /// Add a model instance to the flowsheet.
        /// </summary>
        /// <param name="modelType">Name of the model type to instantiate.</param>
        /// <param name="graphicalProperties">Properties such as a position and size on canvas.</param>
        /// <param name="instanceName">Name of the model instance to be added. Default as null.</param>
        /// <returns>New model instance object.</returns>
        /// <remarks>Cloned in SimObjectDataExtension.AddModelInstance</remarks>
        IModelInstance AddModelInstance(string modelType, GraphicalProperties graphicalProperties, string instanceName = null, bool isSimulationImport = false);

        /// <summary>
        /// Add a model instance to the flowsheet.
        /// </summary>
        /// <param name="modelType">Name of the model type to instantiate.</param>
        /// <param name="graphicalProperties">Properties such as a position and size on canvas.</param>
        /// <param name="sessionId">Connection id</param>
        /// <param name="instanceName">Name of the model instance to be added. Default as null.</param>
        /// <returns>New model instance object.</returns>
        /// <remarks>Cloned in SimObjectDataExtension.AddModelInstance</remarks>
        IModelInstance AddModelInstance(string modelType, GraphicalProperties graphicalProperties, int sessionId, string instanceName = null, bool isSimulationImport = false);

        /// <summary>
        /// Adds a drawing shape to the flowsheet.
        /// </summary>
        /// <param name="shapeType">Type of shape.</param>
        /// <param name="position">Properties such as a position and size on canvas.</param>
        /// <returns>The added drawing shape.</returns>
        IShape AddShape(ShapeType shapeType, GraphicalProperties position);

        /// <summary>
        /// Adds a variable reference to the flowsheet.
        /// </summary>
        /// <param name="varRefName">Tag name of the variable reference.</param>
        /// <param name="position">Properties such as a position and size on canvas.</param>
        /// <param name="referencedObjName">Tag name of the object which this variable reference refers to.</param>
        /// <returns>The added variable reference.</returns>
        IVariableReference AddVariableReference(string varRefName, GraphicalProperties position, string referencedObjName = null);

        /// <summary>
        /// Adds a trend reference to the flowsheet.
        /// </summary>
        /// <param name="trendName">The tag name of the trend reference.</param>
        /// <param name="position">Properties such as a position and size on canvas.</param>
        /// <returns>The added trend reference.</returns>
        IPlotReference AddTrendReference(string trendName, GraphicalProperties position);

        /// <summary>
        /// Adds a model reference to the flowsheet.
        /// </summary>
        /// <param name="modelName">Flattened name of the model object which this model reference refers to.</param>
        /// <param name="graphicalObjectName">Tag name of the graphical object which this model reference refers to.</param>
        /// <param name="graphicalProperties">Properties such as a position and size on canvas.</param>
        /// <returns>Canvas graphical name of added model reference.</returns>
        string AddModelReference(string modelName, string graphicalObjectName, GraphicalProperties graphicalProperties);

        /// <summary>
        /// Key method to add a ProfileReference onto the flowsheet.
        /// </summary>
        /// <param name="profileName">Name of the profile to be added.</param>
        /// <param name="graphicalProperties">The graphical information: position, size, z-index.</param>
        void AddProfileReference(string profileName, GraphicalProperties graphicalProperties);

        /// <summary>
        /// Add a Trend to the flowsheet.
        /// </summary>
        /// <returns>The added trend object.</returns>
        IPlot AddTrend();

        /// <summary>
        /// Delete the specified model instances from this flowsheet.
        /// </summary>
        /// <param name="models">Collections of model instances to delete.</param>
        void DeleteModelInstance(IEnumerable<SimObjectData> models);

        /// <summary>
        /// Delete all objects with the specified IDs.
        /// </summary>
        void DeleteObjects(IList<long> objectIds);

        /// <summary>
        /// Renames a model instance.
        /// </summary>
        /// <param name="currentName">The model's current name.</param>
        /// <param name="newName">The model's new name.</param>
        /// <param name="simObject">Renamed ISimObject.</param>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> RenameModelInstance(string currentName, string newName, out ISimObject simObject);

        /// <summary>
        /// Renames a graphical object.
        /// </summary>
        /// <param name="currentName">The graphical object's current name.</param>
        /// <param name="newName">The graphical object's new name. </param>
        void RenameGraphicalObject(string currentName, string newName);

        /// <summary>
        /// Get a simobject given the ObjectId
        /// </summary>
        /// <param name="objectId">Object Id for the simulation object to get, 0 for none</param>
        /// <returns>The simobject matching the ObjectId</returns>
        ISimObject GetSimObject(long objectId);

        /// <summary>
        /// Adds a portConnection missed default properties and update the missed ones from given.
        /// </summary>
        /// <param name="fromPort">"From" port for the stream.</param>
        /// <param name="toPort">"To" port for the stream.</param>
        /// <param name="connectorName">Is updated in the method with the name of the connector object that was added.</param>
        /// <param name="usingModelTypeName">If specified a model will be created as conduit between the from and to port, otherwise a direct connection will be created.</param>
        /// <param name="hiddenModelName">Name of the model that should be marked as internal and not shown to the user.</param>
        /// <param name="doNotSolve">Forces the connections not to solve</param>
        /// <returns>The created port connector.</returns>
        IPortConnector AddPortConnection(
           string fromPort, string toPort, ref string connectorName, string usingModelTypeName = null, string hiddenModelName = null, bool doNotSolve = false);

        /// <summary>
        /// Disconnects a port connection.
        /// </summary>
        /// <param name="modelName">The model name.</param>
        /// <param name="portName">The port name.</param>
        /// <param name="portValue">Port type for disconnection</param>
        void DisconnectPortConnection(string modelName, string portName, string portValue);

        /// <summary>
        /// Set port connector positions if provided.
        /// </summary>
        /// <param name="portConnectionName">port Connection to set position for.</param>
        /// <param name="graphicalObjectType">Is part of the control point key name for the graphical object lookup.</param>
        /// <param name="positions">Positions for the connection to set.</param>
        /// <param name="fromReference">From the sim object.</param>
        /// <param name="toReference">To the sim object.</param>
        /// <param name="strings">Black box data for the connector.</param>
        /// <param name="connector">Possible property package connector associated with this connector.</param>
        /// <exception cref="ArgumentNullException">
        ///     If any of the arguments besides 'positions' is null.
        /// </exception>
        void SetPortConnectorPositions(
            string portConnectionName,
            string graphicalObjectType,
            Dictionary<string, double> positions,
            string fromReference,
            string toReference,
            Dictionary<string, string> strings = null,
            IModelBase connector = null);

        /// <summary>
        /// Disconnect a port connection.
        /// </summary>
        /// <param name="portConnector">The port connector to disconnect</param>
        void DisconnectPortConnection(IPortConnector portConnector, string portName, string portValue, bool solve = true);

        /// <summary>
        /// Find a parameter by its object id.
        /// </summary>
        /// <param name="parameterId">Object id of the parameter.</param>
        /// <returns>The parameter instance.</returns>
        IParameterInstance FindParameterWithParameterId(long parameterId);

        /// <summary>
        /// Find a parameter by flattened (unique) name.
        /// </summary>
        /// <param name="parameterName">Flattened path of the parameter.</param>
        /// <returns>The parameter instance.</returns>
        IParameterInstance FindParameter(string parameterName);

        /// <summary>
        /// Find a ModelInstance by its tag name.
        /// </summary>
        IModelInstance FindModel(string modelName);

        /// <summary>
        /// Finds a model by object id instead of by name.
        /// </summary>
        IModelInstance FindModelWithModelId(long modelId);

        /// <summary>
        /// Find a model instance by flattened (unique) name.
        /// </summary>
        /// <param name="modelName">Flattened path of the model instance.</param>
        /// <returns>The model instance.</returns>
        IModelInstance FindModelInstance(string modelName);

        /// <summary>
        /// Find a model port instance by flattened (unique) name.
        /// </summary>
        /// <param name="modelName">Flattened path of the model instance.</param>
        /// <returns>The port instance.</returns>
        IPortInstance FindPortInstance(string modelName);

        /// <summary>
        /// Find a shape by shape name.
        /// </summary>
        /// <param name="shapeName">Name of the shape.</param>
        /// <returns>The corresponding shape object.</returns>
        IShape FindShape(string shapeName);

        /// <summary>
        /// Find a trend by flattened (unique) name.
        /// </summary>
        /// <param name="trendName">Name of the trend object.</param>
        /// <returns>The trend object.</returns>
        IPlot FindTrend(string trendName);

        /// <summary>
        /// Find a profile by flattened (unique) name.
        /// </summary>
        /// <param name="profileName">Name of the profile object.</param>
        /// <returns>The profile object.</returns>
        IPlot FindProfile(string profileName);

        /// <summary>
        /// FInd plot by uniqueName.
        /// </summary>
        IPlot FindPlot(string plotName);

        /// <summary>
        /// Find a variable reference by the name.
        /// </summary>
        /// <param name="variableReferenceName">Name of the variable reference.</param>
        /// <returns>The instance of variable reference.</returns>
        IVariableReference FindVariableReference(string variableReferenceName);

        /// <summary>
        /// Find a variable reference by the display name.
        /// </summary>
        /// <param name="variableReferenceDisplayName">Display name of the variable reference.</param>
        /// <returns>The instance of variable reference.</returns>
        IVariableReference FindVariableReferenceByDisplayName(string variableReferenceDisplayName);

        /// <summary>
        /// Find a variable in a nested model by flattened unique name.
        /// </summary>
        /// <param name="modelInstance">The model instance.</param>
        /// <param name="variableName">Name of variable.</param>
        /// <returns>The variable.</returns>
        [Obsolete("Method should not be used in perf branch.")]
        IVariableInstance FindVariable(IModelInstance modelInstance, string variableName);

        /// <summary>
        /// Find a variable by flattened (unique) name.
        /// </summary>
        /// <param name="variableName">Flattened path of the variable.</param>
        /// <returns>The variable instance.</returns>
        IVariableInstance FindVariable(string variableName);

        /// <summary>
        /// Returns one value per name, in the same order as varNames. unitNames, when given, is
        /// taken to match varNames by position.
        /// </summary>
        double[] GetVariableValue(string[] varNames, string[] unitNames = null);

        (bool foundAtLeastOneVariableWritable, bool wasAbleToSetValue) SetVariableValue(string[] varNames, double[] varValues, string[] unitNames = null);

        /// <summary>
        /// Given the fully flattened name for a variable (which includes an array index [0] at the end of the name),
        /// find the material type and property name for the given flattened name (which must be within a <see cref="MaterialVariable" />).
        /// <para>
        /// For example, if given the flattened name for a material variable of "N.CurResult.Mole[0]" it would return a variable data of the model variables for N.CurResult and
        /// the remainder of the path which would then be "Mole".
        /// </para>
        /// </summary>
        (IVariableData variableInstance, string variableDataName, string remainderName) FindVariableData(string flattenName);

        /// <summary>
        /// Find a variable by flattened (unique) name.
        /// </summary>
        /// <param name="modelName">Name of the model.</param>
        /// <param name="variableName">Flattened path of the variable.</param>
        /// <returns>The variable instance.</returns>
        IVariableInstance FindVariable(string modelName, string variableName);

        /// <summary>
        /// Finds a flattened equation object by its unique graphical name.
        /// </summary>
        /// <param name="equationName">The flattened unique equation name.</param>
        /// <returns>The equation graphical object.</returns>
        /// <remarks>The naming of the graphical object is ([ModelName]).[ObjectId]</remarks>
        ICanvasGraphicalObject FindEquation(string equationName);

        /// <summary>
        /// Flag for the variable to change.
        /// </summary>
        /// <param name="variable">Variable of interest.</param>
        /// <param name="propertyName">Variable property.</param>
        /// <param name="arrayIndexName">The array index name only if it is an array, defaults to null if not.</param>
        void ChangeVariable(IVariableInstance variable, string propertyName = null, string arrayIndexName = null);

        /// <summary>
        /// Change the type for a specific instance.
        /// </summary>
        /// <param name="modelInstanceName">The name of the instance.</param>
        /// <param name="modelTypeName">The name of the model.</param>
        void ChangeModelType(string modelInstanceName, string modelTypeName);

        /// <summary>
        /// Gets the status for all current errors in the flowsheet.
        /// </summary>
        /// <returns>Dictionary of all errors.</returns>
        Dictionary<string, string> GetErrorsSummary();

        /// <summary>
        /// Clears external errors for the sim object.
        /// </summary>
        /// <param name="objectName">External Sim object name.</param>
        void ClearExternalErrors(string objectName);

        /// <summary>
        /// Hides the given list of models and converts them into internal models.
        /// </summary>
        /// <param name="modelNames">The list of models to be hidden.</param>
        /// <param name="convertedModels">The output list of converted model names.</param>
        /// <param name="modelsInSeries">The output list of models to disconnect and reconnect.</param>
        /// <param name="modelConversionError">The model conversion error.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> HideModelByName(
        IList<string> modelNames,
        IHintedSnapshot snapshot,
        out IList<string> convertedModels,
        out IList<string> modelsInSeries,
        out ModelConversionError modelConversionError);

        /// <summary>
        /// Hides the given list of models and converts them into internal models.
        /// </summary>
        /// <param name="modelIds">The list of modelIds to be hidden.</param>
        /// <param name="convertedModels">The output list of converted model IDs.</param>
        /// <param name="modelsInSeries">The output list of models to disconnect and reconnect.</param>
        /// <param name="modelConversionError">The model conversion error.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> HideModelById(
        IList<long> modelIds,
        IHintedSnapshot snapshot,
        out IList<long> convertedModels,
        out IList<string> modelsInSeries,
        out ModelConversionError modelConversionError);

        /// <summary>
        /// Show the models by the given model names
        /// </summary>
        /// <param name="modelNames">The list of models to be shown, which are hidden currently.</param>
        /// <param name="convertedModels">The output list of converted model names.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> ShowModelByName(IList<string> modelNames, IHintedSnapshot snapshot, out IList<string> convertedModels);

        /// <summary>
        /// Show the models by the given model IDs
        /// </summary>
        /// <param name="modelIds">The list of models to be shown, which are hidden currently.</param>
        /// <param name="convertedModels">The output list of converted model IDs.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> ShowModelById(IList<long> modelIds, IHintedSnapshot snapshot, out IList<long> convertedModels);

        /// <summary>
        /// Convert the given list of connectors into connection models.
        /// </summary>
        /// <param name="connectorNames">The list of connectors to be converted.</param>
        /// <param name="connectionModelTypeName">The type name of the connection model.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <param name="convertedConnectionModels">The output list of converted connection model names.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> MakeModelByName(
       IList<string> connectorNames,
       string connectionModelTypeName,
       ISnapshot snapshot,
       out IList<string> convertedConnectionModels);

        /// <summary>
        /// Convert the given list of connectors into connection models.
        /// </summary>
        /// <param name="connectorIds">The list of connectors to be converted.</param>
        /// <param name="connectionModelTypeName">The type name of the connection model.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <param name="convertedConnectionModels">The output list of converted connection model IDs.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> MakeModelById(
        IList<long> connectorIds,
        string connectionModelTypeName,
        ISnapshot snapshot,
        out IList<long> convertedConnectionModels);

        /// <summary>
        /// Remove the given list of hidden internal models and convert them into external connectors.
        /// </summary>
        /// <param name="modelNames">The list of internal models to be converted.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <param name="convertedConnectors">The output list of converted connector names.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> RemoveModelByName(
        IList<string> modelNames,
        ISnapshot snapshot,
        out IList<string> convertedConnectors);

        /// <summary>
        /// Remove the given list of hidden internal models and convert them into external connectors.
        /// </summary>
        /// <param name="modelIds">The list of internal models to be converted.</param>
        /// <param name="snapshot">The state change tracker.</param>
        /// <param name="convertedConnectors">The output list of converted connector names.</param>
        /// <returns>The async analysis.</returns>
        [MustUseReturnValue]
        Task<AnalyzeAndSolveResult> RemoveModelById(
        IList<long> modelIds,
        ISnapshot snapshot,
        out IList<long> convertedConnectors);

        /// <summary>
        /// Gets ExternalDLL type error list.
        /// </summary>
        /// <remarks>
        /// Once we support multiple external parameter sets then this should also check further conditions.
        /// </remarks>
        /// <returns>The list of errors formatted.</returns>
        IList<IExternalEquationSetTypeError> GetExternalEqnSetTypeErrors();

        /// <summary>
        /// Method to rename the Profile variable items, when model sim object name changed in flowsheet.
        /// </summary>
        /// <param name="existingModelName">existing model sim object instance name.</param>
        /// <param name="newModelName">New model sim object intance name.</param>
        /// <remarks>This API call has been added because to update the scalar variables related to profile on SimObject Rename call.</remarks>
        void RenameProfileVariableItemsWhenModelIsRenamed(string existingModelName, string newModelName);

        /// <summary>
        /// Method to rename the Profile variable items, when variable sim object name changed in flowsheet.
        /// </summary>
        /// <param name="existingVariableName">existing variable sim object name.</param>
        /// <param name="newVariableName">New variable sim object name.</param>
        /// <remarks>This API call has been added to update the Profile scaler variable names when variable sim object name changed.</remarks>
        void RenameProfileVariableItemsWhenVariableIsRenamed(string existingVariableName, string newVariableName);

        /// <summary>
        /// Adds a table to the flowsheet canvas.
        /// </summary>
        /// <param name="tableName">The name of the table.</param>
        /// <param name="position">The location to add the table at.</param>
        /// <returns>The added table.</returns>
        ITable AddTable(string tableName, GraphicalProperties position);

        /// <summary>
        /// Returns the table with this name.
        /// </summary>
        ITable GetTable(string tableName);

        /// <summary>
        /// API method for adding BVLE diagram to flowsheet.
        /// </summary>
        /// <param name="uniqueName">Unique name of the BVLE diagram.</param>
        /// <param name="position"><see cref="GraphicalProperties" /> position.</param>
        /// <returns>Added <see cref="IBVLEDiagram" />.</returns>
        IBVLEDiagram AddBVLE(string uniqueName, GraphicalProperties position = null);

        /// <summary>
        /// Gets a dictionary of tables.
        /// </summary>
        IEnumerable<ITable> Tables { get; }

        /// <summary>
        /// Gets a dictionary of heat curves.
        /// </summary>
        IEnumerable<IHeatCurve> HeatCurves { get; }

        /// <summary>
        /// Gets a dictionary of phase envelopes.
        /// </summary>
        IEnumerable<IPhaseEnvelope> PhaseEnvelopes { get; }

        /// <summary>
        /// Gets a dictionary of BVLE diagrams.
        /// </summary>
        IEnumerable<IBVLEDiagram> BVLEDiagrams { get; }

        /// <summary>
        /// Gets a dictionary of TernayPhaseEnveolopes.
        /// </summary>
        IEnumerable<ITernaryPhaseDiagram> TernaryPhaseDiagrams { get; }

        /// <summary>
        /// Gets a dictionary of subflowsheets.
        /// </summary>
        IEnumerable<IGraphicalFlowsheet> SubFlowsheets { get; }

        /// <summary>
        /// Execute the flowsheet rename logic.
        /// </summary>
        void UpdateOnSimRename();

        /// <summary>
        /// Invoke Disconnect on invalid ports in the flowsheet.
        /// </summary>
        void DisconnectInvalidPorts();

        /// <summary>
        /// Adds a heat curve. A null position falls back to the default placement.
        /// </summary>
        IHeatCurve AddHeatCurve(string name, GraphicalProperties positionl = null);

        /// <summary>
        /// Returns the heat curve with this name.
        /// </summary>
        IHeatCurve GetHeatCurve(string heatCurveName);

        /// <summary>
        /// Adds a phase envelope. The position is optional.
        /// </summary>
        IPhaseEnvelope AddPhaseEnvelope(string name, GraphicalProperties position = null);

        /// <summary>
        /// Returns the phase envelope with this name.
        /// </summary>
        IPhaseEnvelope GetPhaseEnvelope(string phaseEnvelopeName);

        /// <summary>
        /// Adds a BVLE diagram. The position is optional.
        /// </summary>
        IBVLEDiagram AddBVLEDiagram(string name, GraphicalProperties position = null);

        /// <summary>
        /// Returns the BVLE diagram with this name.
        /// </summary>
        IBVLEDiagram GetBVLEDiagram(string bvleCurveName);

        /// <summary>
        /// Adds a ternary phase diagram. The position is optional.
        /// </summary>
        ITernaryPhaseDiagram AddTernaryPhaseDiagram(string name, GraphicalProperties position = null);

        /// <summary>
        /// Returns the ternary phase diagram with this name.
        /// </summary>
        ITernaryPhaseDiagram GetTernaryPhaseDiagram(string ternaryPhaseName);

        /// <summary>
        /// Adds a subflowsheet at the given position. The position is required here.
        /// </summary>
        IGraphicalFlowsheet AddSubFlowsheet(string name, GraphicalProperties position);

        /// <summary>
        /// Returns the subflowsheet with this name.
        /// </summary>
        IGraphicalFlowsheet GetFlowsheet(string flowsheetName);

        /// <summary>
        /// Records which flowsheet owns the given connection model.
        /// </summary>
        void SetOwnerFlowsheetIdToConnectionModel(string ownerFlowsheetId, ISimObject model);

        /// <summary>
        /// Tries to get the simulation object from the simulation object collection.
        /// </summary>
        /// <param name="parentCanvas">parentCanvas to be passed by which is used as the key in the dictionary.</param>
        /// <param name="model">if pentCanvas exists in the dictionary, The simulation object will be set in this param otherwise it will be null.</param>
        /// <returns>TRUE if found otherwise FALSE.</returns>
        bool TryGetSimObject(string parentCanvas, out ISimObject model);

        /// <summary>
        /// Maps the given object data to their live sim objects.
        /// </summary>
        List<ISimObject> GetSimObjectInstances(IEnumerable<SimObjectData> models);

        /// <summary>
        /// Remove the connector which needs to be deleted.
        /// </summary>
        /// <param name="outStream">Object to be deleted.</param>
        void RemoveConnector(IPortConnector outStream);

        /// <summary>
        /// The method that sets the fromPort and toPort of a connector.
        /// </summary>
        /// <param name="portConnector">This is an existing reference(object) of a connector connecting two ports on the flowsheet </param>
        /// <param name="fromPort">This is the source batch port</param>
        /// <param name="toPort">This is the destination batch port</param>
        /// <remarks>
        /// This is specifically to achieve more graceful deprecation of modifying a read-only connector when the ports on it change</remarks>
        void ReconnectConnector(IPortConnector portConnector, string fromPort, string toPort);

        /// <summary>
        /// Method that GetSISOConnectorsToBeHandled
        /// </summary>
        /// <param name="model">ISimObject for connectionModel</param>
        /// <param name="gName">graphicalName of the connector representing Port Parameter</param>
        (IPortConnector inConnector, IPortConnector outConnector) GetSISOConnectorsToBeHandled(ISimObject model, string gName);

        /// <summary>
        /// Call model instance RenameFlowsheetVarParam of the variableOrParameter owner
        /// </summary>
        /// <param name="variableOrParameter">variable internal or variable instance</param>
        /// <param name="newName">new name</param>
        void RenameFlowsheetVarParam(ISimObject variableOrParameter, string newName);

        /// <summary>
        /// Starts tracking an external object name for this parameter. Pair each call with
        /// UnTrackExternalSimObject.
        /// </summary>
        void TrackExternalSimObject(string simObjectName, long parameterObjectId);

        /// <summary>
        /// Stops the tracking set up by TrackExternalSimObject for the same name and parameter id.
        /// </summary>
        void UnTrackExternalSimObject(string simObjectName, long parameterObjectId);

        /// <summary>
        /// True when the object id belongs to a system variable.
        /// </summary>
        bool IsSystemVariable(long objectId);

        /// <summary>
        /// Moves tracking from the old external object name to the new one when that object is
        /// renamed.
        /// </summary>
        void UpdateTrackingOfExternalSimObject(string oldSimObjectName, string newSimObjectName);
    }
}
