using System.Collections.Generic;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Errors;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Declarations;
using SimCentral.Client.DataServices.DataModel.Templates;
using SimCentral.Client.DataServices.ModelVisitors;

namespace SimCentral.Client.DataServices.Interfaces
{
    /// <summary>
    /// The Model interface
    /// </summary>
    public interface IModel : IGraphicalContainer, IGraphicalObject, IFlippable, IDataExtension, IBasicErrorProvider
    {
        /// <summary>Whether the object has an error (one member for the container and error provider views).</summary>
        new bool IsError { get; }

        /// <summary>
        /// The user-specified prefix that the server should use when naming instances of the model
        /// </summary>
        string NamePrefix { get; set; }

        /// <summary>
        /// The user-specified starting number that the server should use when naming instances of the model
        /// </summary>
        int? NameStartingNumber { get; set; }

        /// <summary>
        /// Server parameter that selects which type this model is.
        /// </summary>
        string ModelTypeParameter { get; set; }

        /// <summary>
        /// These flags show the model's current status; the error type list that goes with them is
        /// held in ErrorList.
        /// </summary>
        bool InputError { get; }

        /// <summary>
        /// True when the model has one or more unconnected ports.
        /// </summary>
        bool Disconnected { get; }

        /// <summary>
        /// True when a change to a fluid type has not yet reached this model.
        /// </summary>
        bool UnPropagatedFluidTypeError { get; }

        bool UnPropagatedCurveTypeError { get; }

        bool UnPropagatedModelTypeError { get; }

        bool InputWarning { get; }

        bool ThermoWarning { get; }

        bool NotSolved { get; }

        /// <summary>
        /// True when results are out of date with the current inputs.
        /// </summary>
        bool Stale { get; }

        bool CustomWarning { get; }

        bool CustomError { get; }

        /// <summary>
        /// An Editable Model Input Error Message.
        /// </summary>
        string InputErrorMessage { get; }

        /// <summary>
        /// An Editable Model Input Warning Message.
        /// </summary>
        string InputWarningMessage { get; }

        /// <summary>
        /// An Editable Model Not Solved message .
        /// </summary>
        string NotSolvedMessage { get; }

        /// <summary>
        /// An Editable Model Stale message .
        /// </summary>
        string StaleMessage { get; }

        /// <summary>
        /// Message shown when the model is disconnected.
        /// </summary>
        string DisconnectedMessage { get; }

        /// <summary>
        /// True when the model's children are loaded only when its tree node is expanded.
        /// </summary>
        bool IsLoadedOnExpand { get; set; }

        /// <summary>
        /// This count is implemented to know if popup has been closed.
        /// </summary>
        int PopupClosedCount { get; set; }

        /// <summary>
        /// This property is for hiding a model in the UI
        /// </summary>
        bool HideModel { get; set; }

        /// <summary>
        /// Set when the model template defines a fluid.
        /// </summary>
        bool HasFluidInTemplate { get; set; }

        /// <summary>
        /// Set when the model template defines a curve.
        /// </summary>
        bool HasCurveInTemplate { get; set; }

        /// <summary>
        /// Status text shown while a connection is being made.
        /// </summary>
        string ConnectingMessage { get; set; }

        /// <summary>
        /// The error that ranks highest and so is the one shown first.
        /// </summary>
        ModelErrorType PrecedenceError { get; set; }

        /// <summary>
        /// The next error in rank, shown in the second tooltip.
        /// </summary>
        IErrorInfo<ModelErrorType> SecondPrecedenceErrorInfo { get; set; }

        /// <summary>
        /// Message that explains the thermo warning.
        /// </summary>
        string ThermoWarningMessage { get; }

        /// <summary>
        /// An Editable Model Warning Message.
        /// </summary>
        string CustomWarningMessage { get; }
        /// <summary>
        /// An Editable Model Error Message.
        /// </summary>
        string CustomErrorMessage { get; }

        /// <summary>
        /// Equations that belong directly to this model.
        /// </summary>
        SimObjectCollection<IEquation> Equations { get; }

        /// <summary>
        /// All current errors; the Error flag is true when this list is not empty.
        /// </summary>
        IErrorInfoCollection ErrorList { get; }

        /// <summary>
        /// External DLL interfaces used by the model.
        /// </summary>
        SimObjectCollection<ExternalDllInterface> Externals { get; }

        /// <summary>
        /// True indicates that there is at least one error in this model's ErrorList
        /// </summary>
        bool Error { get; }
        /// <summary>
        /// Name of the error kind that is currently shown.
        /// </summary>
        string ErrorType { get; }

        /// <summary>
        /// True when the type this model is based on has been deleted from the library.
        /// </summary>
        bool ModelTypeDeleted { get; }

        /// <summary>
        /// Child models nested inside this model.
        /// </summary>
        SimObjectCollection<IModel> Submodels { get; }

        /// <summary>
        /// Port templates that come from the model definition.
        /// </summary>
        SimObjectCollection<PortTemplate> PortTemplates { get; }

        /// <summary>
        /// Ports declared on this model.
        /// </summary>
        SimObjectCollection<IPortDeclaration> PortDeclarations { get; }

        /// <summary>
        /// Ports placed on this model's canvas.
        /// </summary>
        SimObjectCollection<IPortInstance> PortInstances { get; }

        /// <summary>
        /// Connector instances placed inside this model.
        /// </summary>
        SimObjectCollection<IConnectorInstance> Connectors { get; }

        /// <summary>
        /// Links drawn between ports.
        /// </summary>
        SimObjectCollection<Connection> Connections { get; }

        /// <summary>
        /// Messages defined by the user for this model.
        /// </summary>
        SimObjectCollection<ICustomMessage> CustomMessages { get; }

        /// <summary>
        /// The user-editable "sheet" metaphor.
        /// </summary>
        SimObjectCollection<IGroup> Groups { get; }

        /// <summary>
        /// The number of subequations.
        /// </summary>
        int NumberOfEquations { get; }

        /// <summary>
        /// The number of subexternals.
        /// </summary>
        int NumberOfExternals { get; }

        /// <summary>
        /// The number of submodels.
        /// </summary>
        int NumberOfSubmodels { get; }

        /// <summary>
        /// The number of connectors.
        /// </summary>
        int NumberOfConnectors { get; }

        /// <summary>
        /// The name of the port to which this model is connected.
        /// </summary>
        string PortName { get; set; }

        /// <summary>
        /// The number of variables.
        /// </summary>
        int NumberOfVariables { get; }

        /// <summary>
        /// The number of parameters.
        /// </summary>
        int NumberOfParameters { get; }

        /// <summary>
        /// The number of number of declared conditions.
        /// </summary>
        int NumberOfConditions { get; }

        /// <summary>
        /// The count of the number of model connections. This counter is used to generate a sequence number in the
        /// label drawn beside a connection instance.
        /// </summary>
        int NumberOfConnections { get; }

        /// <summary>
        /// Flag to identify a connection model.
        /// </summary>
        bool IsConnectionModel { get; set; }

        /// <summary>
        /// Flag to identify a replaceable model.
        /// </summary>
        bool IsReplaceableModel { get; set; }

        /// <summary>
        /// Tooltip text shown for the model.
        /// </summary>
        string ToolTip { get; set; }

        /// <summary>
        /// Second precedence tooltip
        /// </summary>
        string SecondPrecedenceToolTip { get; }

        /// <summary>
        /// fluid type
        /// </summary>
        string FluidType { get; set; }

        /// <summary>
        /// Must be one of ClassificationTypes.
        /// </summary>
        string Classification { get; set; }

        /// <summary>
        /// Must be one of ImplementationTypes.
        /// </summary>
        string Implementation { get; set; }

        /// <summary>
        /// Means that the model is a valid submodel in the currently
        /// selected parent model.
        /// </summary>
        bool IsValidAsSubmodel { get; set; }

        /// <summary>
        /// Allowed values for Classification.
        /// </summary>
        List<string> ClassificationTypes { get; }

        /// <summary>
        /// Allowed values for Implementation.
        /// </summary>
        List<string> ImplementationTypes { get; }
        
        /// <summary>
        /// Allowed direction values for port declarations.
        /// </summary>
        List<string> DirectionTypes { get; }

        /// <summary>
        /// Allowed connection kinds for port declarations.
        /// </summary>
        List<string> PortDeclarationConnectionsTypes { get; }

        /// <summary>
        /// Variables declared in this model.
        /// </summary>
        SimObjectCollection<IVariable> Variables { get; }

        /// <summary>
        /// Parameters declared in this model.
        /// </summary>
        SimObjectCollection<IParameter> Parameters { get; }

        /// <summary>
        /// Conditions declared in this model.
        /// </summary>
        SimObjectCollection<ConditionDeclaration> ConditionDeclarations { get; }

        /// <summary>
        /// True when the model can be edited at the top level.
        /// </summary>
        bool TopEditable { get; }

        /// <summary>
        /// These Allow flags gate delete, rename, copy and description edits in the user interface.
        /// </summary>
        bool AllowDelete { get; }

        /// <summary>
        /// True when a submodel may be added to this model.
        /// </summary>
        bool PedroCanAddSubmodel { get; }

        /// <summary>
        /// Gets or sets a value indicating whether [extension model].
        /// </summary>
        /// <value>
        /// <c>true</c> if [extension model]; otherwise, <c>false</c>.
        /// </value>
        bool ExtensionModel { get; set; }

        /// <summary>
        /// Gets or sets a value indicating the names of submodels that extend an extension model.
        /// </summary>
        /// <value>
        /// A delimited string of submodel names that extends an extension model.
        /// </value>
        string ExtensionSubmodelNames { get; set; }

        /// <summary>
        /// True when the model may be renamed.
        /// </summary>
        bool AllowRename { get; }

        /// <summary>
        /// True when the model may be copied.
        /// </summary>
        bool AllowCopy { get; }

        /// <summary>
        /// True when the model's description may be changed.
        /// </summary>
        bool AllowChangeDescription { get; }

        /// <summary>
        /// Explains why a submodel failed validation.
        /// </summary>
        string SubmodelValidationMsg { get; set; }

        /// <summary>
        /// Name of the condition for the submodel being edited.
        /// </summary>
        string ConditionName { get; set; }

        /// <summary>
        /// Name of the submodel being edited.
        /// </summary>
        string SubmodelName { get; set; }

        /// <summary>
        /// Shows how far the model has got in updating from the server.
        /// </summary>
        ModelUpdateState State { get; }

        /// <summary>
        /// Allowed dimension values, held in one string.
        /// </summary>
        string DimensionChoices { get; set; }

        /// <summary>
        /// The dimension that is currently selected.
        /// </summary>
        string Dimension { get; set; }

        /// <summary>
        /// Dictionary cache of Variable names to containing IModel instance.
        /// </summary>
        /// <remarks>Note that the cache will ONLY be populated for the active model, as
        /// that's where it will be needed.</remarks>
        IDictionary<string, IModel> VarLookupCache { get; }

        /// <summary>
        /// Dictionary cache of Parameter names to containing IModel instance.
        /// </summary>
        /// <remarks>Note that the cache will ONLY be populated for the active model, as
        /// that's where it will be needed.</remarks>
        IDictionary<string, IModel> ParamLookupCache { get; }

        /// <summary>
        /// Looks up a model under this model by its name.
        /// </summary>
        IModel FindModel(string modelName);

        /// <summary>
        /// These lookups accept either the server object id or the name.
        /// </summary>
        IEquation GetEquation(long objectId);
        IEquation GetEquation(string name);

        IVariable GetVariable(long objectId);
        IVariable GetVariable(string name);

        IParameter GetParameter(long objectId);
        IParameter GetParameter(string name);
        /// <summary>
        /// Visits each child element of the model and passes it to the visitor.
        /// </summary>
        void VisitModelChildren(IModelChildVisitor visitor);

        /// <summary>
        /// Gets or sets a value indicating whether one or more model icons have been
        /// updated since the last visit to the model tree nodes. Thus it instructs the model tree
        /// to refresh the node.
        /// </summary>
        /// <value>
        /// <c>true</c> if [model icon is updated]; otherwise, <c>false</c>.
        /// </value>
        bool IsModelIconUpdated { get; set; }

        /// <summary>
        /// True when ErrorList holds an error of the given type.
        /// </summary>
        bool HasError(ModelErrorType typeError);

        /// <summary>
        /// Sends the change of one model type property to the server; the result tells whether it
        /// succeeded.
        /// </summary>
        bool ChangeModelType(string key, string value);

        /// <summary>
        /// Moves a port icon to the given end points x,y and x2,y2.
        /// </summary>
        bool ChangePortGraphicalData(string iconKey, double x, double y, double x2, double y2);

        /// <summary>
        /// Updates string values on the named graphical object on the server.
        /// </summary>
        Task<bool> ChangeModelGraphicalStringValue(Dictionary<string, string> strings, string graphicalObjectName);

        /// <summary>
        /// Looks up a port instance by its name.
        /// </summary>
        IPortInstance GetPortInstance(string name);
        /// <summary>
        /// Finds the port instance that the named connector is attached to.
        /// </summary>
        IPortInstance FindPortInstanceForConnector(string name);

        /// <summary>
        /// Moves the icon on the parent canvas using position values and flags.
        /// </summary>
        void MoveIconOnParentCanvas(
            string iconKey,
            Dictionary<string, double> graphicDoubles,
            Dictionary<string, bool> graphicBools = null);

        /// <summary>
        /// Removes the flowsheet variables on model delete.
        /// </summary>
        /// <param name="modelKey">The model key.</param>
        void RemoveFlowsheetVariablesOnModelDelete(string modelKey);

        /// <summary>
        /// Updates the preference for the specified model element
        /// </summary>
        /// <param name="strings">The strings.</param>
        /// <returns> True if successful, false otherwise </returns>
        bool UpdatePreference(Dictionary<string, string> strings);

        /// <summary>
        ///     Called objects are created for use in the paste, paste as new, and when a
        ///     model is renamed.
        /// </summary>
        /// <param name="objType"> </param>
        /// <param name="modelType"> </param>
        /// <param name="graphicDoubles"> dictionary of doubles </param>
        /// <param name="graphicStrings"> dictionary of strings </param>
        bool CreateObject(string objType, string modelType = null, Dictionary<string, double> graphicDoubles = null, Dictionary<string, string> graphicStrings = null);

        /// <summary>
        /// Creates a submodel of the given type on the server that extends this model.
        /// </summary>
        Task CreateExtensionSubmodelOnServer(string modelType);

        /// <summary>
        /// Deletes an extending submodel on the server by its name.
        /// </summary>
        Task DeleteExtensionSubmodelOnServer(string extendingSubmodelName);
        /// <summary>
        /// Called after a Model is created or updated. A flag tells if the server
        /// should check for validation.
        /// </summary>
        /// <param name="modelTemplate">The template for a related model</param>
        bool RequestServerValidation(IModel modelTemplate);

        /// <summary>
        /// Copies value of properties from related model template.
        /// </summary>
        IModel Resolve();

        /// <summary>
        /// Removes every graphical object from the model.
        /// </summary>
        void ClearGraphicalObjects();
    }
}
