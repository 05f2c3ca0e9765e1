namespace SimCentral.Server.SimulationBuilding.Interfaces
{
    using System.Collections.Generic;
    using SimCentral.Server.LibraryManagement.Interfaces;

    /// <summary>
    /// Interface for globals container which is implemented in <see cref="SimulationModel.GlobalsContainer"/>.
    /// </summary>
    public interface IGlobalsContainer
    {
        /// <summary>
        /// Gets the dictionary of global parameter instances.
        /// </summary>
        IDictionary<string, List<IParameterInstance>> GlobalParametersRef { get; }

        /// <summary>
        /// Gets the dictionary of global variable instances.
        /// </summary>
        IDictionary<string, List<long>> GlobalVariablesRef { get; }

        /// <summary>
        /// Gets or sets a value indicating whether the flowsheet is ready to be synced.
        /// </summary>
        bool IsReadyToBeSynced { get; set; }

        /// <summary>
        /// Adds a global parameter instance to globals container.
        /// </summary>
        /// <param name="parameterInstance">Parameter instance.</param>
        void AddGlobalParameter(IParameterInstance parameterInstance);

        /// <summary>
        /// Removes a global parameter instance from globals container.
        /// </summary>
        /// <param name="parameterInstance">Parameter instance.</param>
        void RemoveGlobalParameter(IParameterInstance parameterInstance);

        /// <summary>
        /// Updates a global parameter instance reference in globals container.
        /// </summary>
        /// <param name="parameterInstance">Parameter instance.</param>
        void UpdateGlobalParameterReference(IParameterInstance parameterInstance);

        /// <summary>
        /// Adds a global variable in globals container by object id.
        /// </summary>
        /// <param name="varType">Variable type.</param>
        /// <param name="objectId">Object id of the variable.</param>
        void AddGlobalVariable(IVariable varType, long objectId);

        /// <summary>
        /// Adds a global variable in globals container by global variable name.
        /// </summary>
        /// <param name="varName">Name of the variable.</param>
        /// <param name="globalVarName">Globals property name of the variable.</param>
        void AddGlobalVariable(string varName, string globalVarName);

        /// <summary>
        /// Removes a global variable in globals container by object id.
        /// </summary>
        /// <param name="objectId">Object id of the variable.</param>
        void RemoveGlobalVariable(long objectId);

        /// <summary>
        /// Overrides IsTrackingGlobalOff property in a parameter instance to be false or vice versa.
        /// </summary>
        /// <param name="trackable">The trackable object.</param>
        /// <param name="isTrackingGlobalOff">Boolean value to be assigned to IsTrackingGlobalOff property.</param>
        void OverrideIsTrackingGlobalOff(ITrackable trackable, bool isTrackingGlobalOff);

        /// <summary>
        /// Syncs all globals states including variable's locked state, value & units, param's value.
        /// </summary>
        /// <remarks>
        /// This method is now used in many places:
        /// 1) flowsheet contact to sync flowsheet globals before adding model instance,
        /// then link the model instance from globals; update model when flattening new
        /// 2) base model contact to sync globals after compile, change unit of model's variable to defult unit
        /// </remarks>
        void SyncGlobalsStates(IModelBase modelBase = null);

        /// <summary>
        /// Sync global parameters right after compiling flowsheet to populate model from globals
        /// or reset after reverting to a history configuration.
        /// </summary>
        void SyncGlobalParametersFrom(ITrackable trackable);

        /// <summary>
        /// Syncs global variables by object id.
        /// </summary>
        /// <param name="objectId">The object id of the variable.</param>
        void SyncGlobalVariablesFrom(long objectId);

        /// <summary>
        /// Syncs a global variable and variables with the same tag with it. The first variable
        /// with the same tag will be synced to all rest variables based on the current global
        /// states with the global variable name.
        /// </summary>
        /// <param name="objectId">The object id of the variable.</param>
        void SyncGlobalVariable(long objectId);

        /// <summary>
        /// Syncs global variable value after a variable's value is changed.
        /// As variables and parameters are connected with DataSource in C++ Engine,
        /// after a property variable's value is changed, the whole TTreeEquation will
        /// be rebuilt again with re-link all variables and parameters in this DataSource.
        /// It can be also understood as refreshing all variables' value.
        /// </summary>
        void SyncGlobalVariableValueInFlattenedModel(string variableName, double variableValue, int offsetIndex);

        /// <summary>
        /// Refreshes the stale status of the variables that depend on the named variable.
        /// </summary>
        void UpdateStaleStatusForDependentVars(string variableName);
    }
}
