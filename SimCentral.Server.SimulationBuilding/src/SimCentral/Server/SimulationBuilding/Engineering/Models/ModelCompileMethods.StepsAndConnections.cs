/*
 * Carries models through the second, third and fourth compile steps, and keeps port connection
 * counts and fluid types in line with what the models declare. Each step processor drains a
 * SimObjectCollection by removing its bottom object until the collection returns null. The third
 * step queues each processed model's owner, so processing climbs the ownership chain. Step two can
 * push more models back into secondPass: the owners at both ends of a port connector, or an owner
 * whose fluid changed. Step three runs per-model updates and then marks the model and its contents
 * dirty in the WorkInProgress, while step four only refreshes variable connections. Parameter
 * connections are checked for matching data types and compared by value.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;

using Ixvoto.Math;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Curves;
using SimCentral.Server.LibraryManagement.Engineering.Fluids;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.SimulationBuilding.Engineering.Collections;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.SimulationBuilding.Engineering.Errors;
using SimCentral.Server.SimulationBuilding.Engineering.Visitors;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;

using SolutionEngine;
using SimCentral.Server.SimulationBuilding.Engineering.Simulations;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Utilities;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;

using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Variables;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
    public static partial class ModelCompileMethods
	{

        #region First step Methods

        /// <summary>
        /// Queues the connector named by a port instance for the second pass. It returns without
        /// queuing when model2 is not a PortInstance, or when GetConnectorFromName finds no
        /// connector for its ConnectorName.
        /// </summary>
        private static void AddPortInstanceConnector(SimObjectCollection secondPass, ModelBase model2) {
            PortInstance portInstance = model2 as PortInstance;
            // The null test short-circuits, so ConnectorName is only read for a real PortInstance.
            if (portInstance == null || !CompileUpdatesVisitor.GetConnectorFromName(model2, 
                                                           portInstance.ConnectorName, 
                                                           out PortConnector connector)) {
                return;
            }
            secondPass.Add(connector, -1);
        }

        /// <summary>
        /// True only for a model nested inside another model (its owner is neither a Flowsheet nor
        /// a Simulation) that is not a PortConnector and whose parameter count differs from pCount.
        /// For example, pCount 3 with 4 parameters now gives true. Top-level models and connectors
        /// always give false.
        /// </summary>
        private static bool DidSubmodelChangeItsParameterList(ModelBase model2, int pCount) {
            return !(model2.Owner is Flowsheet) && !(model2.Owner is Simulation)
                   && !(model2 is PortConnector) && pCount != model2.ParameterDictionary.Count;
        }

        #endregion

        #region Third step Methods

        /// <summary>
        /// Drains thirdPass bottom-first, running StepThree on each model and then queuing its
        /// owner, so each model pulls its parent in after it. The walk ends as soon as stopModel
        /// has been processed, and any entries still queued stay in thirdPass.
        /// </summary>
        private static void ProcessThirdStep(SimObjectCollection thirdPass, WorkInProgress work, ModelBase stopModel) {
            for (ModelBase current = thirdPass.RemoveBottomObject(); current != null;
                current = thirdPass.RemoveBottomObject()) {
                StepThree(current, work);
                // The check comes after StepThree, so stopModel itself is updated but its owner is
                // never queued.
                if (current == stopModel) {
                    break;
                }
                // Queuing the owner makes the loop climb the hierarchy one level per processed
                // model. An owner that is not a ModelBase becomes null here.
                ModelBase parentModel = current.Owner as ModelBase;
                thirdPass.Add(parentModel, -1);
            }
        }

        /// <summary>
        /// Uses the same bottom-first drain as ProcessThirdStep but has no stop model. Each
        /// processed model is also recorded in a fresh collection, which is returned so the caller
        /// knows which models went through StepThree.
        /// </summary>
        private static SimObjectCollection ProcessThirdStepExt(SimObjectCollection thirdPass, WorkInProgress work) {
            SimObjectCollection stepThreeSimObjects = new SimObjectCollection();
            for (ModelBase current = thirdPass.RemoveBottomObject(); current != null;
                current = thirdPass.RemoveBottomObject()) {
                StepThree(current, work);
                ModelBase parentModel = current.Owner as ModelBase;
                // An owner whose Implementation is InterfaceOnly is not queued, so the upward walk
                // stops below it. A null owner passes this test and is handed to Add.
                if (parentModel == null || parentModel.Implementation != ModelImplementationType.InterfaceOnly) {
                    thirdPass.Add(parentModel, -1);    
                }
                stepThreeSimObjects.Add(current, -1);
            }
            return stepThreeSimObjects;
        }

        #endregion

        #region Fourth step methods

        /// <summary>
        /// Drains fourthPass bottom-first and applies StepFour to each model. Unlike step three it
        /// queues nothing new, so it ends once the collection is empty.
        /// </summary>
        public static void ProcessFourthStep(SimObjectCollection fourthPass) {
            for (ModelBase current = fourthPass.RemoveBottomObject(); current != null;
                current = fourthPass.RemoveBottomObject()) {
                StepFour(current);
            }
        }

        #endregion

        #region Second step methods

        /// <summary>
        /// Public entry to step two. It uses CompileOptions.Default and returns the private
        /// overload's list, which may be null.
        /// </summary>
        public static List<Connection> StepTwo(ModelBase model, WorkInProgress work, SimObjectCollection secondPass) {
            // The using block disposes the CompilingActivity even when the inner step throws.
            using (new CompilingActivity(model)) {
                return StepTwo(model, work, CompileOptions.Default, secondPass);
            }
        }

        /// <summary>
        /// Picks the step-two handling by model kind. Models with a model type key are compiled
        /// against their type source and flowsheets yield null. Port connectors queue the owners at
        /// both ends and compile their own parameters, variables and connections. Any other model
        /// yields null.
        /// </summary>
        private static List<Connection> StepTwo(
            ModelBase model, 
            WorkInProgress work, 
            ICompileOptions compileOptions,
            SimObjectCollection secondPass) {
            // This test comes before the kind tests, so any model with a ModelTypePrimaryKey takes
            // this path whatever its kind.
            if (model.ModelTypePrimaryKey != null) {
                return StepTwoModelsWithModelTypes(model, work, compileOptions, secondPass);
            }
            if (model is Flowsheet) { 
                return null;
            }
            if (model is PortConnector modelConnector) {
                // Internal port connectors never queue the owners at their ends.
                if (!(modelConnector is InternalPortConnector)) {
                    AddConnectionForPortConnection(secondPass, modelConnector);
                }
                // Ordinary connectors are always compiled. An internal one is skipped, falling
                // through to null, when the options set DoNotUpdateInternalPortConnectors.
                if (!(modelConnector is InternalPortConnector) || !compileOptions.DoNotUpdateInternalPortConnectors) {
                    return CompilePortConnector(work, modelConnector);
                }
            }
            return null;
        }

        /// <summary>
        /// Queues the owning models of both ends so they are revisited in the second pass. An end
        /// with no port key or no resolved SimObject is skipped, and an owner that is not a
        /// ModelBase is passed on as null.
        /// </summary>
        private static void AddConnectionForPortConnection(
            SimObjectCollection secondPass, 
            PortConnector modelConnector) { 
            if (modelConnector.FromPort?.SimObject != null) {
                ModelBase fromModel = modelConnector.FromPort.SimObject.Owner as ModelBase;
                secondPass.Add(fromModel, -1);
            }
            if (modelConnector.ToPort?.SimObject != null) {
                ModelBase toModel = modelConnector.ToPort.SimObject.Owner as ModelBase;
                secondPass.Add(toModel, -1);
            }
        }

        #endregion

        #region Update primitive models step methods

        /// <summary>
        /// Per-model update for step three. A model with a model type is refreshed only when its
        /// type still exists and its Implementation is Automatic or Compiled. Flowsheets only get
        /// equations expanded over array elements. Other models, except port connectors, get their
        /// connections' error state cleared. After any branch, every model gets port counts,
        /// derivative variables and dirty marks applied.
        /// </summary>
        private static void StepThree(ModelBase model, WorkInProgress work) {
            if (model.ModelTypePrimaryKey != null) {
                bool compiled = model.Implementation == ModelImplementationType.Automatic
                                || model.Implementation == ModelImplementationType.Compiled;

                // A deleted model type, or any Implementation other than Automatic or Compiled,
                // skips all five refreshes, but the shared tail below still runs.
                if (!model.ModelTypeDeleted && compiled) {
                    CompileParametersVariablesForFluidType(model);
                    ExpandEquationForArrayElements(model);
                    UpdateExternalDllInterface(model);
                    CompileExternalForDirtyParameters(model);
                    CheckConnectionsInModel(model);
                }
            } else if (model is Flowsheet) {
                ExpandEquationForArrayElements(model);
            } else if (!(model is PortConnector)) {
                CheckConnectionsInModel(model);
            }
            // Runs for every model kind; for a flowsheet the callee returns at once.
            UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnections(model);

            CreateDerivativeVariables(model);

            // Called after the other updates, so the dirty marks cover the model's dictionaries as
            // they stand at the end of the step.
            AddChildrenToWork(model, work);
        }

        /// <summary>
        /// Forces each non-multiple port instance touched by a port connection to a count of one;
        /// IsMultiple ports are never changed. When one end is a model-level port, the
        /// submodel-side port is set only if that model-level end already has ConnectionCount above
        /// zero. When neither end is model-level, both ends are set. A null key or an unresolved
        /// SimObject makes this a no-op. Example: from "In", to "Pump1.In" with In at 2 sets
        /// Pump1.In to 1.
        /// </summary>
        public static void UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(RelativeKey from, RelativeKey to,
            bool noCompilation = false) {
            if (from == null || to == null || to.SimObject == null || from.SimObject == null) {
                return;
            }
            if (IsPortOnModelGivenPortConnectionRelativePath(from.RelativePath)) {
                // Precondition: the model-level end resolves to a ModelBase and the dotted end to
                // a PortInstance, or the casts throw InvalidCastException.
                if (((ModelBase) from.SimObject).ConnectionCount > 0
                    && IsPortOnSubModelGivenPortConnectionRelativePath(to.RelativePath)) {
                    PortInstance portInstance = (PortInstance) to.SimObject;
                    if (!portInstance.IsMultiple) {
                        SetConnectionCountToOneOnPort(noCompilation, portInstance);
                    }
                }
            } else if (IsPortOnModelGivenPortConnectionRelativePath(to.RelativePath)) {
                if (((ModelBase) to.SimObject).ConnectionCount > 0
                    && IsPortOnSubModelGivenPortConnectionRelativePath(from.RelativePath)) {
                    PortInstance portInstance = (PortInstance) from.SimObject;
                    if (!portInstance.IsMultiple) {
                        SetConnectionCountToOneOnPort(noCompilation, portInstance);
                    }
                }
            } else {
                PortInstance fromPort = (PortInstance) from.SimObject;
                PortInstance toPort = (PortInstance) to.SimObject;
                if (!fromPort.IsMultiple) {
                    SetConnectionCountToOneOnPort(noCompilation, fromPort);
                }
                if (!toPort.IsMultiple) {
                    SetConnectionCountToOneOnPort(noCompilation, toPort);
                }
            }
        }

        /// <summary>
        /// Same branch structure as the bool overload, but instead of forcing one it adds
        /// numberOfConnections to each affected non-multiple port's current count. The result is
        /// stored through SetConnectionCountOfPortWithOutModelCompilation. For example, a port at 1
        /// with numberOfConnections of -1 ends at 0.
        /// </summary>
        public static void UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnectionWithOutCompilation(RelativeKey from,
            RelativeKey to, int numberOfConnections) {
            if (from == null || to == null || to.SimObject == null || from.SimObject == null) {
                return;
            }
            if (IsPortOnModelGivenPortConnectionRelativePath(from.RelativePath)) {
                if (((ModelBase) from.SimObject).ConnectionCount > 0
                    && IsPortOnSubModelGivenPortConnectionRelativePath(to.RelativePath)) {
                    PortInstance portInstance = (PortInstance) to.SimObject;
                    if (!portInstance.IsMultiple) {
                        portInstance.SetConnectionCountOfPortWithOutModelCompilation(
                            portInstance.ConnectionCount + numberOfConnections);
                    }
                }
            } else if (IsPortOnModelGivenPortConnectionRelativePath(to.RelativePath)) {
                if (((ModelBase) to.SimObject).ConnectionCount > 0
                    && IsPortOnSubModelGivenPortConnectionRelativePath(from.RelativePath)) {
                    PortInstance portInstance = (PortInstance) from.SimObject;
                    if (!portInstance.IsMultiple) {
                        portInstance.SetConnectionCountOfPortWithOutModelCompilation(
                            portInstance.ConnectionCount + numberOfConnections);
                    }
                }
            } else {
                // The ModelBase casts below read the same objects as fromPort and toPort, so each
                // port's own count is the one incremented.
                PortInstance fromPort = (PortInstance) from.SimObject;
                PortInstance toPort = (PortInstance) to.SimObject;
                if (!fromPort.IsMultiple) {
                    fromPort.SetConnectionCountOfPortWithOutModelCompilation(
                        ((ModelBase) from.SimObject).ConnectionCount + numberOfConnections);
                }
                if (!toPort.IsMultiple) {
                    toPort.SetConnectionCountOfPortWithOutModelCompilation(
                        ((ModelBase) to.SimObject).ConnectionCount + numberOfConnections);
                }
            }
        }

        /// <summary>
        /// Adds numberOfConnections straight to ConnectionCount, including on IsMultiple ports, and
        /// does not require the model-level end to have any connections. When one end is
        /// model-level only the submodel end changes; otherwise both ends change. A null key or
        /// unresolved SimObject is a no-op.
        /// </summary>
        public static void UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(RelativeKey from, RelativeKey to,
            int numberOfConnections) {
            if (from == null || to == null || to.SimObject == null || from.SimObject == null) {
                return;
            }
            if (IsPortOnModelGivenPortConnectionRelativePath(from.RelativePath)) {
                if (IsPortOnSubModelGivenPortConnectionRelativePath(to.RelativePath)) {
                    ((ModelBase) to.SimObject).ConnectionCount += numberOfConnections;
                }
            } else if (IsPortOnModelGivenPortConnectionRelativePath(to.RelativePath)) {
                if (IsPortOnSubModelGivenPortConnectionRelativePath(from.RelativePath)) {
                    ((ModelBase) from.SimObject).ConnectionCount += numberOfConnections;
                }
            } else {
                ModelBase fromModelInstance = (ModelBase) from.SimObject;
                ModelBase toModelInstance = (ModelBase) to.SimObject;
                fromModelInstance.ConnectionCount += numberOfConnections;
                toModelInstance.ConnectionCount += numberOfConnections;
            }
        }

        /// <summary>
        /// A non-empty path with no dot, such as "Inlet", names a port on the model itself. Null or
        /// empty gives false.
        /// </summary>
        public static bool IsPortOnModelGivenPortConnectionRelativePath(string relativePath) {
            return !string.IsNullOrEmpty(relativePath) && !relativePath.Contains('.');
        }

        /// <summary>
        /// A path containing a dot, such as "Pump1.Inlet", names a port on a submodel. Null or
        /// empty gives false, so an empty path is neither kind.
        /// </summary>
        public static bool IsPortOnSubModelGivenPortConnectionRelativePath(string relativePath) {
            return !string.IsNullOrEmpty(relativePath) && relativePath.Contains('.');
        }

        /// <summary>
        /// noCompilation chooses SetConnectionCountOfPortWithOutModelCompilation over assigning the
        /// ConnectionCount property; both paths set the count to one.
        /// </summary>
        private static void SetConnectionCountToOneOnPort(bool noCompilation, PortInstance port) {
            if (noCompilation) {
                port.SetConnectionCountOfPortWithOutModelCompilation(1);
            } else {
                port.ConnectionCount = 1;
            }
        }

        #endregion

        #region Variable connection evaluation steps

        /// <summary>
        /// Step four consists only of refreshing the model's variable connections.
        /// </summary>
        private static void StepFour(ModelBase model) {
            UpdateVariableConnections(model);
        }

        #endregion

        /// <summary>
        /// Applies the force-to-one rule to both ends of every port connector the model holds.
        /// Flowsheets are skipped entirely.
        /// </summary>
        private static void UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnections(ModelBase model) {
            if (model is Flowsheet) {
                return;
            }
            foreach (PortConnector portConnector in model.ModelConnectorDictionary) {
                // The literal false binds to the bool overload rather than the int one, so counts
                // are set to one through the property instead of being incremented.
                UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnection(portConnector.FromPort,
                    portConnector.ToPort, false);
            }
        }

        /// <summary>
        /// Step-two path for models that reference a model type. It resolves the type source,
        /// records whether it is missing, compiles the model against it and reconciles fluid types.
        /// It returns the parameter connections whose two ends now hold different values, or null.
        /// </summary>
        private static List<Connection> StepTwoModelsWithModelTypes(
            ModelBase model,
            WorkInProgress work,
            ICompileOptions compileOptions,
            SimObjectCollection secondPass) {

            ISimObject modelTypeSource = GetModelTypeSource(model, true);
            // A missing source flags ModelTypeDeleted. The owner's missing-type state is refreshed
            // in both cases before the early return below.
            if (modelTypeSource == null) {
                model.ModelTypeDeleted = true;
            } else {
                model.ModelTypeDeleted = false;
            }
            model.UpdateOwnerChildrenModelTypeMissing();

            if (model.ModelTypeDeleted) {
                return null;
            }

            // With a non-null source ModelTypeDeleted is already false here, so the recomputation
            // inside CompileModelWithModelType leaves it unchanged and its dirty marking does not
            // fire on this path.
            CompileModelWithModelType(model, modelTypeSource, work, compileOptions);

            // When the model's first fluid type changed and its owner is not already in
            // ModelsBeingProcessedInSecondStep, the owner is queued with ForcedDepthOffset to be
            // compiled again in step two. The Contains test prevents re-queuing an owner already
            // in progress, and the cast assumes the owner is a ModelBase.
            if (CompileFluidTypesAndDetermineIfFluidIsChanged(model) 
                && !ModelsBeingProcessedInSecondStep.Contains<ISimObject>(model.Owner)) {
                secondPass.Add((ModelBase) model.Owner, ForcedDepthOffset);
            }

            // Runs after fluid types are reconciled, so parameters and variables pick up the
            // model's current fluid types.
            CompileParametersVariablesForFluidType(model);
            model.UpdateMissingCurveTypes();
            return FindDirectedConnectionsThatChanged(model);
        }

        /// <summary>
        /// Compiles a port connector's parameters, variables and connections through
        /// ModelConnectorMethods, then its fluid types and fluid-dependent parameters. It returns a
        /// new list of its connections, or null when it has none.
        /// </summary>
        public static List<Connection> CompilePortConnector(WorkInProgress work, PortConnector portConnector) {
            ModelConnectorMethods.CompilePortConnectorParameters(portConnector, work);
            ModelConnectorMethods.CompilePortConnectorVariables(portConnector, work);
            ModelConnectorMethods.CompilePortConnectorConnections(portConnector, work);

            CompileFluidTypes(portConnector);
            CompileParametersVariablesForFluidType(portConnector);
            if (portConnector.ConnectionDictionary.Count > 0) {
                return portConnector.ConnectionDictionary.ToList();
            }
            return null;
        }

        /// <summary>
        /// Returns the key's SimObject only when it is a Parameter. A null key, an unresolved key
        /// or another object type each give null.
        /// </summary>
        private static Parameter FindParameter(RelativeKey key) {
            if (key == null) {
                return null;
            }
            if (key.SimObject is Parameter parameter) {
                return parameter;
            }
            return null;
        }

        /// <summary>
        /// For each connection that passes CheckConnectionForErrors, it pushes the source
        /// parameter's InstanceValue into the main flowsheet's RelativeKeyGraph at the target and
        /// marks the target dirty. The target is re-addressed by a key built from its owner and
        /// name. If the graph has nothing under that key, ConnectionTo is replaced by it and both
        /// ends are added to the connection graph before the value update.
        /// </summary>
        private static void ProcessChangedConnections(
            IEnumerable<Connection> listOfConnections, 
            SimObjectCollection secondPass, 
            WorkInProgress work) {
            foreach (Connection connection in listOfConnections) {
                // CheckConnectionForErrors returns true on error, so only error-free connections
                // reach the body, and they always have both parameters set.
                if (!CheckConnectionForErrors(connection, out Parameter connectionFrom, out Parameter connectionTo)) {
                    RelativeKey newToKey = new RelativeKey(connectionTo.Owner, new[] {connectionTo.Name});

                    object parameterValue = connectionFrom.InstanceValue;
                    RelativeKeyGraph graph = connectionTo.MainFlowsheet().RelativeKeyGraph;
                    ISimObject simObject = graph.Find(newToKey)?.Value.SimObject;
                    if (simObject == null) {
                        connection.ConnectionTo = newToKey;
                        connection.AddSimObjectsToConnectionGraph(connection.ConnectionFrom, connection.ConnectionTo);
                    }
                    graph.UpdateParameterGraph(newToKey, parameterValue, false, secondPass);
                    work.AddDirtyItem(connectionTo);
                }
            }
        }

        /// <summary>
        /// Collects the model's Parameter connections whose two parameters hold unequal
        /// InstanceValue, compared with object.Equals so boxed values compare by value. Connections
        /// found to be in error are gathered and passed to DeleteChildFromDictionary. It returns
        /// null rather than an empty list.
        /// </summary>
        private static List<Connection> FindDirectedConnectionsThatChanged(ModelBase model) {
            List<Connection> listOfConnections = new List<Connection>();
            List<ISimObject> connectionsWithErrors = new List<ISimObject>();
            foreach (Connection connection in model.ConnectionDictionary) {
                // Non-parameter connections are skipped, so ValidateVariableConnection is never
                // reached from this loop.
                if (connection.ConnectionType != "Parameter") {
                    continue;
                }
                ConnectionsWithErrors(model, connection, connectionsWithErrors,
                    out Parameter parameter, out Parameter connectionTo);
                // Both outputs are null for any connection in error, so only valid pairs are
                // compared.
                if (parameter == null || connectionTo == null)
                {
                    continue;
                }

                if (!Equals(parameter.InstanceValue, connectionTo.InstanceValue)) {
                    listOfConnections.Add(connection);
                }
            }
            // Erroneous connections are handed over only after the loop, so the connection
            // dictionary is not changed while the foreach still enumerates it.
            DeleteChildFromDictionary(model, null, connectionsWithErrors);
            return listOfConnections.Count > 0 ? listOfConnections : null;
        }

        /// <summary>
        /// Runs the error check and, on error, nulls both outputs. The connection is collected only
        /// when neither end's model is a container; when either is, the error is ignored without
        /// collecting. On success the outputs keep the parameters the check produced.
        /// </summary>
        private static void ConnectionsWithErrors(ModelBase model, Connection connection,
            List<ISimObject> connectionsWithErrors, out Parameter fromParameter, out Parameter toParameter) {
            if (CheckConnectionForErrors(connection, out fromParameter, out toParameter)) {
                FindToFromModels(model, connection, out ModelBase fromModel, out ModelBase toModel);
                if ((fromModel != null && fromModel.IsContainer()) ||
                    (toModel != null && toModel.IsContainer())) {
                    fromParameter = null;
                    toParameter = null;
                }
                else {
                    connectionsWithErrors.Add(connection);
                    fromParameter = null;
                    toParameter = null;
                }
            }
        }

        /// <summary>
        /// Finds each end's model from the text before the first dot of its RelativePath, such as
        /// "Pump1" from "Pump1.Speed". It looks first among model instances, then among port
        /// instances. A null key leaves that end null.
        /// </summary>
        private static void FindToFromModels(ModelBase model, Connection connection, out ModelBase fromModel, out ModelBase toModel) {
            fromModel = null;
            toModel = null;
            if (connection.ConnectionFrom != null) {
                string fromModelName = connection.ConnectionFrom.RelativePath.Split(new[] {'.'})[0];
                if (!model.ModelInstanceDictionary.TryGetSimObject(fromModelName, out fromModel))
                {
                    model.PortInstanceDictionary.TryGetSimObject(fromModelName, out fromModel);
                }
            }
            if (connection.ConnectionTo == null) {
                return;
            }
            string toModelName = connection.ConnectionTo.RelativePath.Split(new[] {'.'})[0];
            if (!model.ModelInstanceDictionary.TryGetSimObject(toModelName, out toModel))
            {
                model.PortInstanceDictionary.TryGetSimObject(toModelName, out toModel);
            }
        }

        /// <summary>
        /// Returns true when the connection cannot serve as a parameter connection. That covers a
        /// type other than "Parameter" (a "Variable" connection is validated on the way), an end
        /// that is not a resolved Parameter, differing data types, UpdateParameterConnection
        /// reporting failure, and a target owner that is null or a template.
        /// </summary>
        private static bool CheckConnectionForErrors(Connection connection, out Parameter fromParameter,
            out Parameter toParameter) {
            if (connection.ConnectionType != "Parameter") {
                fromParameter = null;
                toParameter = null;
                if (connection.ConnectionType == "Variable") {
                    ValidateVariableConnection(connection);
                }
                return true;
            }
            fromParameter = FindParameter(connection.ConnectionFrom);
            if (fromParameter == null) {
                toParameter = null;
                return true;
            }

            toParameter = FindParameter(connection.ConnectionTo);
            if (toParameter == null) {
                return true;
            }

            if (!Equals(fromParameter.ParameterDataType, toParameter.ParameterDataType)) {
                return true;
            }

            ModelBase toModel = toParameter.Owner as ModelBase;
            ModelBase fromModel = fromParameter.Owner as ModelBase;

            // The parameters go by ref, so the outputs callers receive are whatever
            // UpdateParameterConnection leaves in them.
            bool error = !connection.UpdateParameterConnection(ref fromParameter, ref toParameter, toModel, fromModel);

            // A connection into a template model counts as an error even after a successful
            // update.
            return error || toModel == null || toModel.IsTemplate();
        }

        /// <summary>
        /// Resets each end of a variable connection whose owning model reports no SimObjects
        /// through HaveSimObjects. If either end was reset, it refreshes the variable connections
        /// of the connection's owner once. A connection with a null end is left alone.
        /// </summary>
        private static void ValidateVariableConnection(Connection connection) {
            if (connection == null || connection.ConnectionFrom == null || connection.ConnectionTo == null) {
                return;
            }
            bool errorDetected = false;
            if (connection.ConnectionFrom.SimObject != null) {
                ModelBase fromModel = connection.ConnectionFrom.SimObject.Owner as ModelBase;
                if (fromModel != null && !fromModel.HaveSimObjects()) {
                    connection.ResetConnectionFrom();
                    errorDetected = true;
                }
            }
            if (connection.ConnectionTo.SimObject != null) {
                ModelBase toModel = connection.ConnectionTo.SimObject.Owner as ModelBase;
                if (toModel != null && !toModel.HaveSimObjects()) {
                    connection.ResetConnectionTo();
                    errorDetected = true;
                }
            }
            if (errorDetected) {
                // Both ends are checked before this one refresh, so a connection that lost both
                // ends triggers a single update.
                UpdateVariableConnections(connection.Owner as ModelBase);
            }
        }

        /// <summary>
        /// This has to be done outSide, that's why AddChildren is here and not in the loop
        /// </summary>
        private static void AddChildrenToWork(ModelBase model, WorkInProgress work) {
            // Marks every variable, parameter, equation and connection of the model dirty, then
            // the model itself.
            foreach (IVariableInstance variable in model.VariableDictionary) {
                work.AddDirtyItem(variable);
            }
            foreach (IParameterInstance parameter in model.ParameterDictionary) {
                work.AddDirtyItem(parameter);
            }
            foreach (Equation equation in model.EquationDictionary) {
                work.AddDirtyItem(equation);
            }
            foreach (Connection connection in model.ConnectionDictionary) {
                work.AddDirtyItem(connection);
            }
            work.AddDirtyItem(model);
        }

        /// <summary>
        /// Copies ModelTypeDeleted into ModelTypeDeletedSave for non-template models only;
        /// templates keep their saved value.
        /// </summary>
        private static void TrackModelTypeDeleted(ModelBase model) {
            if (!model.IsTemplate()) {
                model.ModelTypeDeletedSave = model.ModelTypeDeleted;
            }
        }

        #region Recompile Fluid types
        /// <summary>
        /// Checks for the current and new fluid types to determine if a fluid change event should be triggered.
        /// </summary>
        public static bool CompileFluidTypesAndDetermineIfFluidIsChanged(ModelBase subModel) {
            // Compares the first fluid type before and after the deletes and inserts. It returns
            // true only when both exist, they differ by !=, and the model's owner is not an
            // IFlowsheet. Going from no fluid type to one, or losing the only one, gives false.
            using (new CompilingActivity(subModel)) {
                FluidType currentFluidType = subModel.FluidTypesDictionary.FirstOrDefault();
                // Deletes run before inserts, so stale entries are gone before the missing ones
                // are added and the post-update first entry is read.
                CompileFluidTypeDeletes(subModel);
                CompileFluidTypesInsert(subModel);
                FluidType newFluidType = subModel.FluidTypesDictionary.FirstOrDefault();

                if (currentFluidType != null && newFluidType != null && newFluidType != currentFluidType
                    && !(subModel.Owner is IFlowsheet)) {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Same delete-then-insert reconciliation without the change test, inside a
        /// CompilingActivity scope for the model.
        /// </summary>
        public static void CompileFluidTypes(ModelBase model) {
            using (new CompilingActivity(model)) {
                CompileFluidTypeDeletes(model);
                CompileFluidTypesInsert(model);
            }
        }

        internal static void CompileFluidTypeDeletes(ModelBase model) {
            // Removes each hidden fluid type that the model's parameters no longer name, that has
            // no owner, or that FindFluidType can no longer resolve by its original name key. A
            // null FluidTypesDictionary is skipped.
            IReadOnlyCollection<string> fluidTypeNames = model.GetFluidTypeNamesFromParameters();
            if (model.FluidTypesDictionary != null) {
                // ToList takes a snapshot, so RemoveHiddenSimObject can change the dictionary
                // during the loop.
                foreach (FluidType fluidType in model.FluidTypesDictionary.ToList()) {
                    // The cast assumes every fluid type's PrimaryKey is a NameKey.
                    string fluidName = ((NameKey) fluidType.PrimaryKey).OriginalKey;
                    if (!fluidTypeNames.Contains(fluidName) || fluidType.Owner == null) {
                        model.RemoveHiddenSimObject(fluidType);
                    } else if (model.FindFluidType(((NameKey) fluidType.PrimaryKey).OriginalKey) == null) {
                        model.RemoveHiddenSimObject(fluidType);
                    }
                }
            }
        }
        /// <summary>
        /// Description: This function finds fluid types which do not have a reference in Simulation
        /// 	for fluid types specified in the parameters of the model. 
        ///			If a library reference a fluid from the library is added.
        ///			Else a stock fluid is added (not specified in libraries)
        /// </summary>
        /// <param name="model"> The <see cref="ModelBase"/> to compile the fluids. </param>
        public static void CompileFluidTypesInsert(ModelBase model) {
            // missingFluidKeys gathers the library keys for names that resolve to a fluid type,
            // and missingFluidTypes the keys for names the library could not supply. Both lists go
            // to UpdateMissingFluidTypes at the end.
            List<NameKey> missingFluidTypes = new List<NameKey>();
            List<NameKey> missingFluidKeys = new List<NameKey>();
            IReadOnlyCollection<string> fluidTypeNames = model.GetFluidTypeNamesFromParameters();
            foreach (string fluidTypeName in fluidTypeNames) {
                // A fluid type the model can already find only has its instance-id reference added
                // to the simulation.
                FluidType fluidType = model.FindFluidType(fluidTypeName);
                if (fluidType != null) {
                    model.AddFluidInstanceIdReferenceToSimulation(fluidType);
                    missingFluidKeys.Add(model.FindSimObjectTypeByNameKeyInLibrary<FluidType>(fluidTypeName).Value);
                } else {
                    KeyValuePair<FluidType, NameKey> item = model.FindSimObjectTypeByNameKeyInLibrary<FluidType>(fluidTypeName);
                    // A library hit is inserted into the model, while a miss still records
                    // item.Value in missingFluidTypes.
                    if (item.Key != null) {
                        CompileFluidTypeInsert(model, item.Key);
                        missingFluidKeys.Add(item.Value);
                    } else {
                        missingFluidTypes.Add(item.Value);
                    }
                    // With a library key, the key's FirstName is added to the simulation's
                    // LibrariesInUse, and a key listed in SuppressedPropagationFluidTypes is
                    // marked on the model. The casts assume TopObject is an ISimulation that also
                    // implements ISimulationInternal.
                    if (item.Value != null) {
                        ISimulation simulation = (ISimulation) model.TopObject;
                        ((ISimulationInternal) simulation).LibrariesInUse.Add(item.Value.FirstName);
                        if (simulation.SuppressedPropagationFluidTypes.Contains(item.Value)) {
                            model.UpdateSuppressedPropagationFluidType(item.Value);
                        }
                    }
                }
            }
            model.UpdateMissingFluidTypes(missingFluidTypes, missingFluidKeys);
            // Suppressed fluid types marked during the loop are cleared only after
            // UpdateMissingFluidTypes has run.
            if (model.SuppressedPropagationFluidTypesCount > 0) {
                model.ClearSuppressedPropagationFluidType();
            }
        }

        #endregion

        /// <summary>
        /// Clears the error flag, tooltip and error message on each user-created connection with
        /// both ends set. System-generated or half-set connections keep their state.
        /// </summary>
        public static void CheckConnectionsInModel(ModelBase model) {
            foreach (Connection connection in model.ConnectionDictionary) {
                if (!connection.SystemGenerated && connection.ConnectionFrom != null &&
                    connection.ConnectionTo != null) {
                    connection.SetError(false);
                    connection.SetTooltip(null);
                    connection.ClearErrorMessage();
                }
            }
        }

        /// <summary>
        /// Compiles the model from its library model type, targeting Interface when the model
        /// already is Interface and Compiled otherwise, then clears its suppressed model-type and
        /// curve-type propagation markers. If the deleted state flips, the model is marked dirty
        /// and IsValidAsSubmodel follows whether a source exists.
        /// </summary>
        private static void CompileModelWithModelType(ModelBase model, ISimObject modelTypeSource, WorkInProgress work,
            ICompileOptions compileOptions) {
            ModelImplementationType compiled = ModelImplementationType.Compiled;

            if (model.Implementation == ModelImplementationType.Interface) {
                compiled = ModelImplementationType.Interface;
            }

            bool modelTypeDeletedSave = model.ModelTypeDeleted;
            model.ModelTypeDeleted = modelTypeSource == null;

            if (modelTypeDeletedSave != model.ModelTypeDeleted) {
                work.AddDirtyItem(model);
                model.IsValidAsSubmodel = modelTypeSource != null;
            }

            // A source that is not an LmModelBase becomes null for the update call.
            LmModelBase sourceModel = modelTypeSource as LmModelBase;
            CompileModelForModelUpdates(model, sourceModel, work, compiled, compileOptions);

            if (model.SuppressedPropagationModelTypesCount > 0) {
                model.ClearSuppressedPropagationModelType();
            }
            if (model.SuppressedPropagationCurveTypesCount > 0) {
                model.ClearSuppressedPropagationCurveType();
            }
        }

        /// <summary>
        /// Convenience overload that passes CompileOptions.Default.
        /// </summary>
        private static void CompileModelForModelUpdates(ModelBase model, LmModelBase sourceModel,
            WorkInProgress work, ModelImplementationType targetImplementation) {
            CompileModelForModelUpdates(model, sourceModel, work,
                targetImplementation, CompileOptions.Default);
        }
    }
}
