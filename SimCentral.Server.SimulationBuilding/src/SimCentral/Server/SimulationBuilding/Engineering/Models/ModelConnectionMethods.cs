using System;
using System.Collections.Generic;
using System.Linq;
using Ixvoto.Utilities.Memory;
using NextGenServices.Contract.ISimSessionService.Messages;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    /// <summary>
    /// Calling any member of this class raises an obsolete warning at the call site.
    /// </summary>
    [Obsolete("ModelConnectionMethods is deprecated in perf, there is no replacement")]
    public static class ModelConnectionMethods
    {
        /// <summary>
        /// Checks all passed connections and returns the list of invalid connections.
        /// This allows for the loading and modification of a simulation when one
        /// composite models changes in such a way that some of these connections become
        /// invalid.
        /// </summary>
        /// <param name="connections"></param>
        /// <returns>List of invalid connections</returns>
        public static List<Connection> CheckConnectionsStatic(IEnumerable<Connection> connections)
        {
            // A connection counts as invalid only when clearing its error message changes its
            // tooltip; a connection whose tooltip is unchanged is skipped.
            var invalidConnections = new List<Connection>();
            foreach (var connection in connections)
            {
                // The tooltip is captured before ClearErrorMessage because that call can change
                // it, and the comparison depends on the value from before.
                string saveTooltip = connection.ToolTip;
                connection.ClearErrorMessage();
                if (saveTooltip != connection.ToolTip)
                {
                    invalidConnections.Add(connection);
                }
            }
            return invalidConnections;
        }

        /// <summary>
        /// checks all passed connections and adds the invalid connections to the work as dirty items
        /// </summary>
        /// <param name="connections"></param>
        /// <param name="work"></param>
        public static void CheckConnections(IEnumerable<Connection> connections, WorkInProgress work)
        {
            // Each invalid connection is added once as a dirty item; an empty input adds nothing.
            var invalidConnections = CheckConnectionsStatic(connections);
            foreach (var invalidConnection in invalidConnections)
            {
                work.AddDirtyItem(invalidConnection);
            }
        }

        /// <summary>
        /// checks all passed connections and adds the invalid connections to a new work in progress
        /// </summary>
        /// <param name="connections"></param>
        public static void CheckConnectionsAndUpdateUnitOfWork(IEnumerable<Connection> connections)
        {
            // The work object is created here and dropped when this method returns, so only the
            // side effects of checking the connections remain.
            var work = new WorkInProgress();
            CheckConnections(connections, work);
        }

        public static void CheckConnectionsFromUnitOfWork(ModelBase model, UnitOfWorkMsg work)
        {
            // Only the first matching kind of change is handled and the rest are skipped. Checks
            // run in order: variable rename, delete, add and type change, then the same for
            // parameters, then submodel rename or model type change.
            if (HasRenamedVariables(work, out string oldVariableName, out string newVariableName))
            {
                // A rename is tested before delete and add, so the other cases are never reached
                // when a rename is also present in the same message.
                UpdateConnectionsOnRenamingVariable(model, oldVariableName, newVariableName);
                return;
            }

            if (HasDeletedVariables(work, out string variableName))
            {
                UpdateConnectionsOnRemovingVariable(model, variableName);
                return;
            }

            if (HasNewVariables(work, out variableName))
            {
                UpdateConnectionsOnAddingVariable(model.ConnectionsRecursive, variableName);
                return;
            }

            if (HasVariableTypeChanged(work, out variableName))
            {
                UpdateConnectionsOnVariableTypeChange(model.ConnectionsRecursive, variableName);
                return;
            }

            if (HasRenamedParameters(work, out string oldParameterName, out string newParameterName))
            {
                UpdateConnectionsOnRenamingParameter(model, oldParameterName, newParameterName);
                return;
            }

            if (HasNewParameters(work, out string parameterName))
            {
                UpdateConnectionsOnAddingParameter(model.ConnectionsRecursive, parameterName);
                return;
            }

            if (HasDeletedParameters(work, out parameterName))
            {
                UpdateConnectionsOnRemovingParameter(model, parameterName);
                return;
            }

            if (HasParameterTypeChanged(work, out parameterName))
            {
                UpdateConnectionsOnParameterTypeChange(model.ConnectionsRecursive, parameterName);
                return;
            }

            // Submodel renames and model type changes have no targeted update, so every connection
            // of the model is rechecked.
            if (HasRenamedSubmodels(work) || HasChangedModelType(work))
            {
                CheckConnectionsAndUpdateUnitOfWork(model.ConnectionsRecursive);
                return;
            }
        }

        /// <summary>
        /// This method has an empty body; callers get no propagation from it and the list is left
        /// unchanged.
        /// </summary>
        internal static void PropagateModelConnectionsAndAddToNotInitializedModelConnections(
            ModelBase model, ref IList<Connection> notInitializedModelConnections)
        {
        }

        /// <summary>
        /// This method will remove all model connections that had previously not been added to the graph. At this point in the simulation
        /// initialization execution all connections are verified and if they point to valid locations they are propagated.
        /// </summary>
        /// <param name="mainFlowsheet">Main flowsheet of the simulation</param>
        /// <param name="notInitializedModelConnections"></param>
        internal static void RemoveFromNotInitializedModelConnections(Flowsheet mainFlowsheet, IList<Connection> notInitializedModelConnections)
        {
            // A null or empty list is a no-op.
            if (notInitializedModelConnections != null && notInitializedModelConnections.Any())
            {
                // Handled connections are collected first and removed afterwards, because removing
                // from the list inside the foreach would invalidate the enumerator.
                var connectionsToBeRemovedList = new List<Connection>();
                foreach (var connection in notInitializedModelConnections)
                {
                    // some connections have been marked as cannot be added to graph and those are never handled
                    // but the rest need to be handled
                    if (!connection.CannotBeAddedToGraph)
                    {
                        // before adding to graph, first make sure that the sim objects that are connected are added to graph
                        connection.AddSimObjectsToConnectionGraph(connection.ConnectionFrom, connection.ConnectionTo);
                        PropagateModelConnection(mainFlowsheet, connection);
                        connectionsToBeRemovedList.Add(connection);
                    }
                }
                // Connections flagged CannotBeAddedToGraph stay in the list.
                notInitializedModelConnections.ListRemoveRange(connectionsToBeRemovedList);
            }
        }

        /// <summary>
        /// This method will take all model connections and add them to the connectionGraph.
        /// </summary>
        /// <param name="model">model in which the connections on the composite model should be propagated</param>
        internal static void PropagateModelConnections(ModelBase model)
        {
            // Connections flagged CannotBeAddedToGraph are excluded, matching the guard in
            // PropagateModelConnection.
            IEnumerable<Connection> modelConnections = model.ConnectionsRecursive.Where(c => c.IsModelConnection && !c.CannotBeAddedToGraph);
            // The cast assumes the model's top object is an ISimulation; any other top object
            // throws InvalidCastException.
            IInternalFlowsheet topMainFlowsheet = ((ISimulation)model.TopObject).MainFlowsheet;
            foreach (var connection in modelConnections)
            {
                topMainFlowsheet.RelativeKeyGraph.UpdateModelConnectionsGraph(connection);
            }
        }

        /// <summary>
        /// propagate model connections for the graph
        /// </summary>
        /// <param name="fs">target graph</param>
        /// <param name="modelConnection">the connection to be propagated</param>
        internal static void PropagateModelConnection(Flowsheet fs, Connection modelConnection)
        {
            if (modelConnection.CannotBeAddedToGraph)
            {
                return;
            }
            fs.RelativeKeyGraph.UpdateModelConnectionsGraph(modelConnection);
        }

        #region Message Helpers

        private static bool HasDeletedParameters(
            UnitOfWorkMsg work,
            out string parameterName)
        {
            return HasDeletedVariableOrParameter(work, "Parameter", out parameterName);
        }

        private static bool HasDeletedVariables(
            UnitOfWorkMsg work,
            out string variableName)
        {
            return HasDeletedVariableOrParameter(work, "Variable", out variableName);
        }

        /// <summary>
        /// Only the first removed item of the given type is reported; any further removals in the
        /// same message are ignored.
        /// </summary>
        private static bool HasDeletedVariableOrParameter(
            UnitOfWorkMsg work,
            string itemType,
            out string name)
        {
            name = null;

            // A null work or null RemovedItems returns false with name left null.
            if (work?.RemovedItems != null
             && work.RemovedItems.Any(wi => wi.ItemType == itemType))
            {
                name = work.RemovedItems.First(wi => wi.ItemType == itemType).Name;
                return true;
            }

            return false;
        }

        private static bool HasNewParameters(
            UnitOfWorkMsg work,
            out string parameterName)
        {
            return HasNewVariableOrParameter(work, out parameterName, "Parameter");
        }

        private static bool HasNewVariables(
            UnitOfWorkMsg work,
            out string variableName)
        {
            return HasNewVariableOrParameter(work, out variableName, "Variable");
        }

        /// <summary>
        /// Only the first new item of the given type is reported; others in the same message are
        /// ignored.
        /// </summary>
        private static bool HasNewVariableOrParameter(
            UnitOfWorkMsg work,
            out string variableName,
            string itemType)
        {
            variableName = null;

            if (work?.NewItems != null
             && work.NewItems.Any(wi => wi.ItemType == itemType))
            {
                variableName = work.NewItems.First(wi => wi.ItemType == itemType).Name;
                return true;
            }

            return false;
        }

        private static bool HasRenamedParameters(
            UnitOfWorkMsg work,
            out string oldParameterName,
            out string newParameterName)
        {
            return HasRenamedVariableOrParameter(work, out oldParameterName, out newParameterName, "Parameter");
        }

        private static bool HasRenamedVariables(
            UnitOfWorkMsg work,
            out string oldVariableName,
            out string newVariableName)
        {
            return HasRenamedVariableOrParameter(work, out oldVariableName, out newVariableName, "Variable");
        }

        /// <summary>
        /// A rename is recognised by a "Rename" entry in the dirty item's strings, holding the new
        /// name, while the item's Name holds the old one. Only the first such item is returned.
        /// </summary>
        private static bool HasRenamedVariableOrParameter(
            UnitOfWorkMsg work,
            out string oldName,
            out string newName,
            string itemType)
        {
            newName = null;
            oldName = null;

            if (work?.DirtyItems != null)
            {
                foreach (var wi in work.DirtyItems.Where(wi => wi.ItemType == itemType
                                                           && wi.Strings != null))
                {
                    // TryGetValue sets newName to null when the key is missing, so a failed lookup
                    // does not leave a stale value.
                    if (wi.Strings.TryGetValue("Rename", out newName))
                    {
                        oldName = wi.Name;
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool HasVariableTypeChanged(
            UnitOfWorkMsg work,
            out string variableName)
        {
            return HasVariableOrParameterTypeChanged(work, "Variable", "ServerVarType", out variableName);
        }

        private static bool HasParameterTypeChanged(
            UnitOfWorkMsg work,
            out string parameterName)
        {
            return HasVariableOrParameterTypeChanged(work, "Parameter", "ServerParameterType", out parameterName);
        }

        /// <summary>
        /// A type change is recognised by the presence of the attribute key, not by its value; only
        /// the first matching dirty item is reported.
        /// </summary>
        private static bool HasVariableOrParameterTypeChanged(
            UnitOfWorkMsg work,
            string itemType,
            string attributeName,
            out string simObjectName)
        {
            simObjectName = null;

            if (work?.DirtyItems != null)
            {
                foreach (var wi in work.DirtyItems.Where(wi => wi.ItemType == itemType
                                                           && wi.Strings != null))
                {
                    if (wi.Strings.ContainsKey(attributeName))
                    {
                        simObjectName = wi.Name;
                        return true;
                    }
                }
            }

            return false;
        }

        private static bool HasRenamedSubmodels(UnitOfWorkMsg work)
        {
            if (work?.DirtyItems != null)
            {
                return work.DirtyItems.Any(wi => wi.ItemType == "Model"
                                              && wi.Strings != null
                                              && wi.Strings.ContainsKey("SubmodelName"));
            }

            return false;
        }

        private static bool HasChangedModelType(UnitOfWorkMsg work)
        {
            if (work?.DirtyItems != null)
            {
                return work.DirtyItems.Any(wi => wi.ItemType == "Model"
                                              && wi.Strings != null
                                              && wi.Strings.ContainsKey("ModelType"));
            }

            return false;
        }

        #endregion

        #region Connection Update Helpers

        /// <summary>
        /// Checks if there any broken connections (probably to variables that were removed from the model
        /// but not just renamed) that can be re-generated because of these added variables.
        /// </summary>
        /// <param name="connections">connections of the model instance where the variables where added</param>
        /// <param name="variableName">name of the added variables</param>
        private static void UpdateConnectionsOnAddingVariable(
            IEnumerable<Connection> connections,
            in string variableName)
        {
            // A HashSet binds each owning model only once, even when it owns several repaired
            // connections.
            var modelsWithNewlyGeneratedConnections = new HashSet<ModelBase>();
            foreach (var connection in connections)
            {
                // Only system-generated variable connections already in error whose target path
                // matches the added name are retried, compared case-insensitively.
                if (connection.SystemGenerated
                    && connection.IsVariableConnection
                    && connection.ConnectionError
                    && connection.SourceType.ConnectionTo.RelativePath.Equals(variableName, StringComparison.OrdinalIgnoreCase))
                {
                    // this connection had an error which may have been caused by the new variable which just had been added
                    // if that is the case the connection error should no longer exist
                    CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                    // Only connections that compiled without error cause a rebind; ones that still
                    // fail are left as they are.
                    if (!connection.ConnectionError)
                    {
                        // The cast assumes the owner of a variable connection is a ModelBase.
                        modelsWithNewlyGeneratedConnections.Add((ModelBase)connection.Owner);
                    }
                }
            }

            foreach (var model in modelsWithNewlyGeneratedConnections)
            {
                // Binding runs after the loop so each model is bound once, after all of its
                // connections have been recompiled.
                model.BindConnections(false);
            }
        }

        /// <summary>
        /// Checks if there any broken connections (probably to parameters that were removed from the model
        /// but not just renamed) that can be re-generated because of these added parameters.
        /// </summary>
        /// <param name="connections">connections of the model instance where the parameters where added</param>
        /// <param name="parameterName">name of the added parameters</param>
        private static void UpdateConnectionsOnAddingParameter(
            IEnumerable<Connection> connections,
            in string parameterName)
        {
            // Unlike the variable case, no models are rebound here; repaired parameter connections
            // are only recompiled.
            foreach (var connection in connections)
            {
                if (connection.SystemGenerated
                    && connection.IsParameterConnection
                    && connection.ConnectionError
                    && connection.SourceType.ConnectionTo.RelativePath.Equals(parameterName, StringComparison.OrdinalIgnoreCase))
                {
                    // this connection had an error which may have been caused by the new parameter which just had been added
                    // if that is the case the connection error should no longer exist
                    CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                }
            }
        }

        /// <summary>
        /// Copies each connection's source parameter value onto its target. Both ends must be
        /// parameter instances, or the casts throw.
        /// </summary>
        private static void ProcessAffectedParameterConnections(IEnumerable<Connection> connectionsForProcessing)
        {
            foreach (var affectedConnection in connectionsForProcessing)
            {
                object parameterValue = ((IParameterInstance)affectedConnection.ConnectionFrom.SimObject).InstanceValue;
                ((IParameterInstance)affectedConnection.ConnectionTo.SimObject).SetValueAndUpdate(parameterValue);
            }
        }

        /// <summary>
        /// Checks if there any renamed variables that should update the existing SystemGenerated connections or if any variables have been renamed to something that could be a valid connection endpoint.
        /// </summary>
        /// <param name="model">model instance where the variables where renamed</param>
        /// <param name="oldVariableName">the variable to which a connection should be updated</param>
        /// <param name="newVariableName">the renamed variable. It can be the future host of a connection</param>
        private static void UpdateConnectionsOnRenamingVariable(
            ModelBase model,
            in string oldVariableName,
            in string newVariableName)
        {
            var modelsWithNewlyGeneratedConnections = new HashSet<ModelBase>();

            foreach (var connection in model.ConnectionsRecursive)
            {
                if (connection.SystemGenerated && connection.IsVariableConnection)
                {
                    // An errored connection whose target matches the new name may now resolve, so
                    // it is recompiled. An error-free connection that matches the old name falls
                    // through to the disconnect branch.
                    if (connection.ConnectionError && connection.SourceType.ConnectionTo.RelativePath.Equals(newVariableName, StringComparison.OrdinalIgnoreCase))
                    {
                        // this connection had an error caused by renaming a component to what could be a valid endpoint
                        // if that is the case the connection error should no longer exist
                        CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                        if (!connection.ConnectionError)
                        {
                            modelsWithNewlyGeneratedConnections.Add((ModelBase)connection.Owner);
                        }
                    }
                    else if (connection.ConnectionFrom.Parent == model && connection.SourceType.ConnectionTo.RelativePath.Equals(oldVariableName, StringComparison.OrdinalIgnoreCase))
                    {
                        // this variable is connected to a system generated connection. This connection has to be disconnected
                        // and marked as broken by calling the connection.SetError(true) method
                        model.TryGetVariable(newVariableName, out IVariableInstance newVariableInstance);
                        var connectedVariableInstance = (IVariableInstance)connection.ConnectionTo.SimObject;
                        // Both ends must still report connected variables; otherwise nothing is
                        // disconnected and the error flag is not set.
                        if (newVariableInstance != null && connectedVariableInstance != null && newVariableInstance.HasConnectedVariables && connectedVariableInstance.HasConnectedVariables)
                        {
                            newVariableInstance.Disconnect(connectedVariableInstance, false);
                            connection.SetError(true);
                        }
                    }
                }
            }

            foreach (var model1 in modelsWithNewlyGeneratedConnections)
            {
                model1.BindConnections(false);
            }
        }

        /// <summary>
        /// Checks if there any renamed parameters that should update the existing SystemGenerated connections or if any parameters have been renamed to something that could be a valid connection endpoint.
        /// </summary>
        /// <param name="model">model instance where the parameters where renamed</param>
        /// <param name="oldParameterName">the parameter to which a connection should be updated</param>
        /// <param name="newParameterName">the renamed parameter. It can be the future host of a connection</param>
        private static void UpdateConnectionsOnRenamingParameter(
            ModelBase model,
            in string oldParameterName,
            in string newParameterName)
        {
            // Only the last matching source key is kept, so only one vertex is removed even if
            // several connections matched the old name.
            RelativeKey fromKey = null;
            var affectedConnections = new List<Connection>();

            foreach (var connection in model.ConnectionsRecursive)
            {
                if (connection.SystemGenerated && connection.IsParameterConnection)
                {
                    if (connection.ConnectionError && connection.SourceType.ConnectionTo.RelativePath.Equals(newParameterName, StringComparison.OrdinalIgnoreCase))
                    {
                        // this connection had an error caused by renaming a component to what could be a valid endpoint
                        // the connection error should no longer exist, and we should check if value of the parameters need update
                        CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                        if (!connection.ConnectionError)
                        {
                            affectedConnections.Add(connection);
                        }
                    }
                    else if (connection.ConnectionFrom.Parent == model && connection.SourceType.ConnectionTo.RelativePath.Equals(oldParameterName, StringComparison.OrdinalIgnoreCase))
                    {
                        // this parameter is connected to a system generated connection.
                        // This connection has to be disconnected by removing it from the graph
                        CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                        // Removing the vertex is deferred until after the loop, so the graph does
                        // not change while the connections are still being enumerated.
                        fromKey = connection.ConnectionFrom;
                    }
                }
            }

            if (fromKey != null)
            {
                // remove vertex from graph
                model.MainFlowsheet().RelativeKeyGraph.RemoveVertexWithoutRemovingEdges(fromKey);
            }

            // Values are copied only after all renames and vertex removals are done, so each
            // repaired target receives the current source value.
            ProcessAffectedParameterConnections(affectedConnections);
        }

        /// <summary>
        /// Checks if there any removed variables which were a source/target of a SystemGenerated connection.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="variableName"></param>
        private static void UpdateConnectionsOnRemovingVariable(ModelBase model, string variableName)
        {
            // No graph vertex is removed here; variable connections are only recompiled.
            foreach (var connection in model.ConnectionsRecursive)
            {
                if (connection.SystemGenerated
                    && connection.IsVariableConnection
                    && connection.ConnectionFrom.Parent == model
                    && connection.SourceType.ConnectionTo.RelativePath.Equals(variableName,
                        StringComparison.OrdinalIgnoreCase))
                {
                    // the removed variable was connected by a SystemGenerated connection. Checking
                    // if we should update the SystemGenerated connection information
                    CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                }
            }
        }

        /// <summary>
        /// Checks if there any removed parameters which were a source/target of a SystemGenerated connection.
        /// </summary>
        /// <param name="model"></param>
        /// <param name="parameterName"></param>
        private static void UpdateConnectionsOnRemovingParameter(
            ModelBase model,
            string parameterName)
        {
            // As with rename, only the last matching source key is recorded and removed.
            RelativeKey fromKey = null;

            foreach (var connection in model.ConnectionsRecursive)
            {
                if (connection.SystemGenerated
                    && connection.IsParameterConnection
                    && connection.ConnectionFrom.Parent == model
                    && connection.SourceType.ConnectionTo.RelativePath.Equals(parameterName,
                        StringComparison.OrdinalIgnoreCase))
                {
                    // the removed parameter was connected by a SystemGenerated connection.
                    // CompileConnectionUpdates will remove it from connections list.
                    // Checking if we should update the SystemGenerated connection information
                    CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                    fromKey = connection.ConnectionFrom;
                }
            }

            if (fromKey != null)
            {
                //remove vertex from graph
                model.MainFlowsheet().RelativeKeyGraph.RemoveVertexWithoutRemovingEdges(fromKey);
            }
        }

        /// <summary>
        /// Check if a connection should be updated because a variable was changed.
        /// </summary>
        /// <param name="connections">connections of the model instance where the variables where changed</param>
        /// <param name="variableName">name of the variable where the type was changed</param>
        private static void UpdateConnectionsOnVariableTypeChange(
            IEnumerable<Connection> connections,
            in string variableName)
        {
            // Unlike the rename case, this runs whether or not the connection was in error,
            // because a type change can also break a connection that worked.
            var modelsWithUpdatedConnections = new HashSet<ModelBase>();

            foreach (var connection in connections)
            {
                if (connection.SystemGenerated
                    && connection.IsVariableConnection
                    && connection.SourceType.ConnectionTo.RelativePath.Equals(variableName,
                    StringComparison.OrdinalIgnoreCase))
                {
                    // here a connection could be created, broken, updated...
                    CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                    // Only connections left without error lead to a rebind of their owning model.
                    if (!connection.ConnectionError)
                    {
                        modelsWithUpdatedConnections.Add((ModelBase)connection.Owner);
                    }
                }
            }

            foreach (var model in modelsWithUpdatedConnections)
            {
                model.BindConnections(false);
            }
        }

        /// <summary>
        /// Check if a connection should be updated because a parameter was changed.
        /// </summary>
        /// <param name="connections">connections of the model instance where the parameters where changed</param>
        /// <param name="parameterName">name of the parameter where the type was changed</param>
        private static void UpdateConnectionsOnParameterTypeChange(
            IEnumerable<Connection> connections,
            in string parameterName)
        {
            // Parameter connections that stay valid after the type change have their values copied
            // across; failed ones are skipped.
            var affectedConnectionList = new List<Connection>();

            foreach (var connection in connections)
            {
                if (connection.SystemGenerated
                    && connection.IsParameterConnection
                    && connection.SourceType.ConnectionTo.RelativePath.Equals(parameterName,
                    StringComparison.OrdinalIgnoreCase))
                {
                    // here a connection could be created, broken, updated...
                    CompileUpdatesVisitor.CompileConnectionUpdates(connection, connection.SourceType);
                    if (!connection.ConnectionError)
                    {
                        affectedConnectionList.Add(connection);
                    }
                }
            }
            ProcessAffectedParameterConnections(affectedConnectionList);
        }

        #endregion
    }
}
