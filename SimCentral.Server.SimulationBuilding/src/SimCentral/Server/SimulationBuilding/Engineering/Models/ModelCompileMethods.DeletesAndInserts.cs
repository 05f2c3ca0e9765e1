using System;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Interfaces;
using SimCentral.Server.Shared;
using SimCentral.Server.SimulationBuilding.Engineering.Equations;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Conditions;
using SimCentral.Server.SimulationBuilding.Engineering.ExternalEquations;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering;
using AbstractCondition = SimCentral.Server.SimulationBuilding.Engineering.Conditions.AbstractCondition;

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
  public static partial class ModelCompileMethods
  {
    private static bool IsSystemCreatedOrPridezaAddedSimObject(ISimObject simObject)
    {
      var port = simObject as PortInstance;
      if (port != null && port.IsPortElement)
        return true;

      //the same thing for connection element. we Identified connection element as internalConnections at the moment.
      var connection = simObject as Connection;
      if (connection != null && connection.InternalConnection)
        return true;
      
      var connectionElement = simObject as InternalPortConnector;
      if (connectionElement != null && connectionElement.IsConnectionElement)
        return true;

      var modelInstance = simObject as ModelInstance;
      if (modelInstance != null)
      {
        if (modelInstance.IsArrayElementInSubmodelsContainer() || modelInstance.ExtensionModel)
          return true;
      }

      return false;
    }

    private static bool IsPortConnection(ISimObject libObjectSimObject)
    {
      var c = libObjectSimObject as LibraryManagement.Interfaces.IConnection;
      return c != null && c.IsPortConnection;
    }

    private static void CompileDeletesForGraphicalObject(ISet<ISimObject> deletedElementsList, ISimObject simObject)
    {
      var variable = simObject as IVariableInstance;
      if (variable != null)
      {
        var model = simObject.Owner as ModelBase;

        // Loop through GraphicalObjectsDictionary
        if (model != null)
        {
          foreach (var graphicalObject in model.GraphicalObjectsDictionary.Values)
          {
            AddDeletedGraphicalObject(deletedElementsList, graphicalObject, variable);
          }
        }
      }
    }

    private static void AddDeletedGraphicalObject(ISet<ISimObject> deletedElementsList, ICanvasGraphicalObject graphicalObject, IVariableInstance variable)
    {
      // Only plot items whose Name matches the variable's flattened name are marked for deletion.
      if (((ISimObject)graphicalObject).ItemType != SimObject.ItemTypes.GraphicalPlotVar ||
          graphicalObject.GetSValue("Name") != variable.FlattenName())
      {
        return;
      }

      // Add to DeletedList if does not already exist
      deletedElementsList.Add((ISimObject)graphicalObject);
    }

    private static void DeleteChildExceptConnectionsFromDictionary(ModelBase model, HashSet<ISimObject> deletedElementsList)
    {
      // Cannot have modified collection error when in foreach as connection gets deleted and removed from dictionary
      foreach (var simObject in deletedElementsList.ToList())
      {

        // connections deleted by using graph in previous step
        if (simObject.ItemType == SimObject.ItemTypes.Connection) continue;
        DeleteSimObject(model, null,simObject);

        // Remove current element from deletedList
        deletedElementsList.Remove(simObject);
      }
    }

    public static void DeleteChildFromDictionary(ModelBase model, WorkInProgress work, IEnumerable<ISimObject> deletedElementsList)
    {
      foreach (var libraryObject in deletedElementsList)
      {
        DeleteSimObject(model, work, libraryObject);

        //add removed simobject into list if work is avaliable
        work?.AddRemovedItem(libraryObject);
      }
    }

    internal static void DeleteSimObject(ModelBase model, WorkInProgress work, ISimObject simObject)
    {
      switch (simObject.ItemType)
      {
        case SimObject.ItemTypes.Variable:
          {
            // Remove from model dictionary
            model.RemoveChild(simObject);
            break;
          }
        case SimObject.ItemTypes.Connection:
          // Elements and graph links are removed first, then the connection is reset and marked,
          // and only then taken out of the model dictionary.
          DeleteConnectionElements(model, (Connection)simObject);

          //Reset connection so that we delete the sim view of connection and then delete from the model dictionary
          ResetConnection((Connection)simObject);
          ((Connection)simObject).MarkToBeDeleted = true;
          model.RemoveChild(simObject);
          break;
        case SimObject.ItemTypes.TotalizedVariable:
          {
            var variable = (IVariableInstance)simObject;
            //Reset Variable Connection so that connection with the variable are deleted
            DeleteVariableFromConnection(variable);

            //remove variable from totalization collection
            SystemVariableRecorder.RecordTotalizedVariable(variable, false);

            // Remove from model dictionary
            model.RemoveChild(simObject);
            break;
          }
        case SimObject.ItemTypes.Parameter:
          {
            DeleteParameterFromConnectionsRelativeKeyGraph(simObject as Parameter, work);

            // Remove from model dictionary
            model.RemoveChild(simObject);
            break;
          }
        case SimObject.ItemTypes.ExternalDllInterface:
          {
            //cleanup the external instance from root model and remove it from model dictionary
            model.RemoveExternalFromInstance(simObject as ExternalDllInterface);
            model.RemoveChild(simObject);

            break;
          }
        case SimObject.ItemTypes.GraphicalPlotVar:
          {
            model.GraphicalObjectsDictionary.Remove(simObject.Name);
            break;
          }
        case SimObject.ItemTypes.Equation:
          {
            model.RemoveChild(simObject);
            ((EquationInstance)simObject).RecordTotalizedEquation(true);
            break;
          }
        case SimObject.ItemTypes.Model:
          {
            var submodel = (ModelBase)simObject;
            submodel.MarkToBeDeleted = true;

            //deleting internal port connector targeting the submodel's port(simobject) before deleting the port
            //(if any we are going to use the simObject since they are not model instances or ModelConnectors)
            ResetInternalPortConnector(simObject);
            DisconnectInternalPortConnectorBeforeRemovingTargetPort(simObject as PortInstance);

            DeleteContainerElements(model, work, simObject);
            var removedConnections = submodel.ConnectionDictionary.ToList();
            DeleteChildFromDictionary(submodel, work, removedConnections);

            foreach (var c in removedConnections)
            {
              // Both ends of each removed connection are dropped from the main flowsheet's
              // relative key graph, so no vertex keeps pointing into the deleted submodel.
              var graph = c.MainFlowsheet().RelativeKeyGraph;
              graph.RemoveVertexByValue(c.ConnectionTo);
              graph.RemoveVertexByValue(c.ConnectionFrom);
            }

            //Only delete details of internals?
            if (!submodel.IsModelReference)
            {
              DeleteChildFromDictionary(submodel, work, submodel.Children.ToList());
            }

            // The submodel is removed from its parent only after its own children, connections and
            // container elements are gone, so those steps can still reach it through its
            // dictionaries.
            model.RemoveChild(simObject);
            break;
          }
        default:
          {
            model.RemoveChild(simObject);
            break;
          }
      }
    }

    private static void DisconnectInternalPortConnectorBeforeRemovingTargetPort(PortInstance portInstance)
    {
      if (portInstance == null) return;

      var parentModel = portInstance.Owner as ModelBase;
      if (parentModel == null) return;
      var ownerModel = parentModel.Owner as ModelBase;

      // Not valid when ownerModel is equal to/derived from Flowsheet or is null
      if (ownerModel == null || ownerModel is Flowsheet || !ownerModel.ModelConnectorDictionary.TryGetSimObject(portInstance.ConnectorName, out PortConnector connector)) return;

      // Connector must be connected to both fromPort and toPort to retrieve both models 
      if (connector.FromPort == null || connector.ToPort == null) return;

      //We need to update the connection count before deleting the PortConnector if is not connected anymore.
      UpdateConnectionCountOnSubmodelsPortsBasedOnPortConnectionWithOutCompilation(connector.FromPort, connector.ToPort, -1);

      // Only the end that points at the deleted port is cleared; the other end stays attached.
      if (connector.FromPort.SimObject == portInstance)
      {
        //Reset the target port connector  
        connector.FromPort = null;
      }
      else if (connector.ToPort.SimObject == portInstance)
      {
        //Reset the target port
        connector.ToPort = null;
      }
    }

    private static void ResetInternalPortConnector(ISimObject simObject)
    {
      var internalConnector = simObject as InternalPortConnector;
      internalConnector?.ResetConnection();
    }

    public static void DeleteConnectionElements(ModelBase model, Connection connection)
    {
      if (connection.Instances.Count > 0)
      {
        // A new work object is passed, so these removed elements are not recorded in the caller's
        // work.
        DeleteChildFromDictionary(model, new WorkInProgress(), connection.Instances.ToList());
        connection.Instances.Clear();
      }

      if (connection.InternalConnection)
        connection.ParentOfInternalConnection.Instances.Remove(connection);
    }

    private static void DeleteContainerElements(ModelBase model, WorkInProgress work, ISimObject simObject)
    {
      var submodel = simObject as ModelBase;
      if (submodel?.IsContainer() == true && submodel.Elements != null)
      {
        // Once the submodel is removed, all of the connections traversing the boundary are removed.
        // This can trigger an exception in the optimizer valuedDispatch.  Cleanup dispatch order.
        submodel.Cleanup();

        DeleteChildFromDictionary(model, work, submodel.Elements);

        if (model is ModelInstance modelInstance)
          modelInstance.SubmodelsArrayContainers.Remove(submodel.Name);
      }
    }

    private static void ResetConnection(Connection connection)
    {
      var model = (ModelBase)connection.Owner;
      connection.ResetConnection(model);
    }

    private static void DeleteVariableFromConnection(IVariableInstance variable)
    {
      var topModel = ((ModelBase)variable.Owner).FindTopModelWithChildren();
      ISimObject simObject = variable;

      // #FNCS-E2E-33 When a variable is deleted, we iterate the parent models of the variable up to the root model, 
      // and reset the variable connections(ConnectionFrom and ConnectionTo) if they contain the same variable as one of the connections, 
      // then remove variable from their connected graph

      //ConnectedVariableInstances.Count <= 1 => Just this Variable. No Connections for this variable
      if (variable.ConnectedVariableInstancesGraph == null || variable.ConnectedVariableInstancesGraph.Count <= 1)
        ResetAllVariableConnectionCacheWhereVariableIsUsed(variable, simObject, topModel);
      else
        ResetAllVariableConnectionWhereVariableIsUsed(variable, simObject, topModel);

    }

    private static void ResetAllVariableConnectionCacheWhereVariableIsUsed(IVariableInstance variable, ISimObject currentSimObject, ModelBase topModel)
    {
      // Walks owners upward from the variable and stops at the top model, so connections held in
      // the top model itself are never visited.
      while (currentSimObject != topModel)
      {
        var currentModel = (ModelBase)currentSimObject.Owner;

        //iterate all connections of the model containing variable
        foreach (var connection in currentModel.ConnectionDictionary)
        {
          // The else means a connection whose both ends held this variable only has its From side
          // cleared.
          if (connection.ConnectionFrom != null && connection.ConnectionFrom.PreviousSimObject == variable)
          {
            connection.ConnectionFrom.PreviousSimObject = null;
          }
          else
            if (connection.ConnectionTo != null && connection.ConnectionTo.PreviousSimObject == variable)
          {
            connection.ConnectionTo.PreviousSimObject = null;
          }
        }

        //iterate all connections of the model containing variable
        foreach (var connector in currentModel.ModelConnectorDictionary)
          foreach (var connection in connector.ConnectionDictionary)
          {
            if (connection.ConnectionFrom != null && connection.ConnectionFrom.PreviousSimObject == variable)
            {
              connection.ConnectionFrom.PreviousSimObject = null;
            }
            else
              if (connection.ConnectionTo != null && connection.ConnectionTo.PreviousSimObject == variable)
            {
              connection.ConnectionTo.PreviousSimObject = null;
            }
          }

        //reset current SimObject to Owner to iterate its models containing variable
        currentSimObject = currentModel;
      }
    }

    private static void ResetAllVariableConnectionWhereVariableIsUsed(IVariableInstance variable, ISimObject currentSimObject,
      ModelBase topModel)
    {
      while (currentSimObject != topModel)
      {
        var currentModel = (ModelBase)currentSimObject.Owner;

        //iterate all connections of the model containing variable
        foreach (var connection in currentModel.ConnectionDictionary)
        {
          ResetVariableConnectionIfVariableIsUsedInConnection(variable, connection, currentModel);
        }


        //iterate all connections of the model containing variable
        foreach (var connector in currentModel.ModelConnectorDictionary)
          foreach (var connection in connector.ConnectionDictionary)
          {
            ResetVariableConnectionIfVariableIsUsedInConnection(variable, connection, currentModel);
          }

        //reset current SimObject to Owner to iterate its models containing variable
        currentSimObject = currentModel;
      }
    }

    internal static void ResetVariableConnectionIfVariableIsUsedInConnection(IVariableInstance variable, Connection connection, ModelBase owner)
    {
      //connection should not be parameter
      if (connection.IsParameterConnection)
        return;

      var variableInConnectionFrom = GetVariable(connection.ConnectionFrom);
      var variableInConnectionTo = GetVariable(connection.ConnectionTo);

      //Variable is In ConnectionFrom
      if (variableInConnectionFrom == variable)
      {
        connection.ResetConnection(owner);
        connection.ConnectionFrom.PreviousSimObject = null;
      }

      //Variable is In ConnectionTo
      if (variableInConnectionTo == variable)
      {
        connection.ResetConnection(owner);
        connection.ConnectionTo.PreviousSimObject = null;
      }

    }

    private static void DeleteParameterFromConnectionsRelativeKeyGraph(Parameter parameter, WorkInProgress work)
    {
      var topModel = ((ModelBase)parameter.Owner).FindTopModelWithChildren();
      var mainFlowsheet = topModel.MainFlowsheet();
      var connections = topModel.ConnectionsRecursive.Where(connection => connection.IsParameterConnection).ToList();

      // find removed connection
      if (work != null)
      {
        var removedConnections = work.RemovedItems.OfType<Connection>().Where(conn => conn.IsParameterConnection);
        connections.AddRange(removedConnections);
      }

      foreach (var connection in connections)
      {
        var connectionFrom = GetParameter(connection.ConnectionFrom);
        var connectionTo = GetParameter(connection.ConnectionTo);

        //remove vertex for connection from and connection to if simobject is same as parameter
        if (connectionFrom == parameter)
        {
          // The vertex is removed only if present, so calling this for both ends or for several
          // connections is harmless.
          RemoveParameterFromRelativeKeyGraph(parameter, mainFlowsheet);

          //Reset the ConnectionFrom 
          connection.ConnectionFrom.PreviousSimObject = null;

          //Remove the parameter connection if is removed from previous parameterConnector and it is a system created connection.
          RemoveIfItIsConnectionElement(connection);
        }

        if (connectionTo == parameter)
        {
          RemoveParameterFromRelativeKeyGraph(parameter, mainFlowsheet);

          //Reset the ConnectionTo 
          connection.ConnectionTo.PreviousSimObject = null;
          //Remove the parameter connection if is removed from previous parameterConnector and it is a system created connection.
          RemoveIfItIsConnectionElement(connection);


        }
      }
    }

    private static void RemoveIfItIsConnectionElement(Connection connection)
    {
      // Only system created internal connections are dropped; template connections stay with their
      // From or To reference cleared.
      if (connection.InternalConnection)
      {
        connection.ParentOfInternalConnection.Instances.Remove(connection);
        var parentOwner = (ModelBase)connection.Owner;
        parentOwner.RemoveChild(connection);
      }

    }

    private static void RemoveParameterFromRelativeKeyGraph(Parameter parameter, IInternalFlowsheet rootModel)
    {
      var relativeKey = new RelativeKey(parameter.Owner, parameter.Name);
      // RelativeKey is built from owner and name, so the lookup relies on value equality with the
      // key already stored in the graph.
      if (rootModel.RelativeKeyGraph.ContainsValue(relativeKey))
        rootModel.RelativeKeyGraph.RemoveVertexByValue(relativeKey);
    }

    private static IVariableInstance GetVariable(RelativeKey key)
    {
      return key?.SimObject as IVariableInstance;
    }

    private static Parameter GetParameter(RelativeKey key)
    {
      return key?.SimObject as Parameter;
    }

    public static Dictionary<string, ISimObject> BuildTrueConditionLowerSubmodelLastNames(ModelBase model, LmModelBase modelTemplate)
    {
      // Names compare case-insensitively, so "UGC" and "ugc" count as the same submodel.
      var results = new Dictionary<string, ISimObject>(StringComparer.OrdinalIgnoreCase);

      foreach (ISimObject libObject in modelTemplate.SimObjects)
      {
        // If object passes condition critera
        if (TestSimObjectCondition(model, libObject.ConditionName))
        {
          // Make sure it was the first instance found that passed
          if (!results.TryAdd(libObject.OriginalSubmodelLastName, libObject))
          {
            string error = $"Sub Model Name '{libObject.OriginalSubmodelLastName}' can only be conditionally enabled once (see sub models {libObject.Name} and {results[libObject.OriginalSubmodelLastName].Name}";
            model.AddErrorMessage(error);
          }
        }
      }

      // Return dictionary with the lowerName, original libObject name that was included based on condition
      // e.g. UGC got removed and the result for UGC will contains UGC_prop1
      return results;
    }

    internal static List<ModelBase> CompileInserts(ModelBase model, WorkInProgress work, LmModelBase sourceModel,
        Dictionary<string, ISimObject> checkConditionResult)
    {

      var pendingInsertedSimObjectList = new List<ISimObject>();
      //This is a workaround to prevent crashing when element of array deleted and created again
      if (IsMultiportContainer(model))
        return null;

      // Check if object was deleted that needs to be added
      foreach (var lowerNameValuePair in checkConditionResult)
        if (!model.HaveSimObject(lowerNameValuePair.Key))
          pendingInsertedSimObjectList.Add(lowerNameValuePair.Value);


      var insertedVariables = new List<LibraryManagement.Interfaces.IVariable>();
      var insertedEquations = new List<LibraryManagement.Interfaces.ILmEquation>();
      var insertedExternals = new List<LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface>();
      var insertedConnections = new List<LibraryManagement.Interfaces.IConnection>();
      var insertedModels = new List<LmModelBase>();

      foreach (var libObject in pendingInsertedSimObjectList)
      {
        CompileInserts2(libObject, insertedVariables, insertedEquations, insertedExternals, insertedModels, insertedConnections);
      }

      //model should be created and initialized befor relink in order to be accessed in a link
      var createdChildModels = CompileInsertsChildModels(model, work, insertedModels);

      //propagate inserted model connections => internal model connections
      ModelConnectionMethods.PropagateModelConnections(model);

      foreach (LibraryManagement.Interfaces.IVariable variable in insertedVariables)
      {
        //check if variable condition is true, otherwise skip the insert
        //when either original model or model template of inserted model is ModelTemplate or PortTemplate
        //we need to skip the CheckCondition because the condition always return false and the variable misses.
        if (AreModelAndModelTemplateBothModelTemplateOrPortTemplate(model, sourceModel)
          || TestSimObjectCondition(model, variable.ConditionName))
        {
          //variable should be created befor connection
          CompileVariableInsert(model, work, variable, true);
        }
      }

      foreach (var equation in insertedEquations)
      {
        if (TestSimObjectCondition(model, equation.ConditionName))
        {
          CompileEquationInsert(model, work, equation);
        }
      }

      // create remaining externals
      model.CreateExternals();

      foreach (var external in insertedExternals)
      {
        if (TestSimObjectCondition(model, external.ConditionName))
        {
          CompileExternalInsert(model, work, external);
        }
      }

      // Connections come last, once every variable, equation and external they may point at
      // exists.
      ProcessInsertedConnections(model, insertedConnections);

      return createdChildModels;
    }

    private static void ProcessInsertedConnections(ModelBase model, IEnumerable<LibraryManagement.Interfaces.IConnection> insertedConnections)
    {
      List<Connection> tobeSetConnections = null;
      var topFlowsheet = ((Simulations.ISimulation)model.TopObject).MainFlowsheet;
      foreach (var connection in insertedConnections)
      {
        if (TestSimObjectCondition(model, connection.ConditionName))
        {
          var basicConnection = CompileConnectionInsert(model, connection, null, false) as Connection;
          if (basicConnection != null)
          {
            // The list is created lazily; when no connection compiles, the propagation loop is
            // skipped entirely.
            tobeSetConnections = tobeSetConnections ?? new List<Connection>();

            tobeSetConnections.Add(basicConnection);
          }
        }
      }
      //after all connections are inserted we add them to the RelativeKey Graph 
      //or set the MainManager for multiple connections to ParameterConnector
      //we didn't add individual connections of multiple connections to the RelativeKeyGraph
      //because we thought it was unnecessary. 
      if (tobeSetConnections != null)
        foreach (var connection in tobeSetConnections)
        {
          SetParameterValueAndPropagate(connection);
        }
    }

    private static List<ModelBase> CompileInsertsChildModels(ModelBase model, WorkInProgress work, IEnumerable<LmModelBase> insertedModels)
    {
      //Some submodels may have same lowerName for example ugc_prop and UGC in mpcc
      //so we need to check the lowerName of submodels separately.
      var originalSubmodelLastNames = new Dictionary<string, LmModelBase>();

      //this is list of model that are visible after  applying condition
      var createdModels = new List<ModelBase>();

      foreach (var modelTemplate in insertedModels)
      {
        // check model insert condition
        if (TestSimObjectCondition(model, modelTemplate.ConditionName))
        {
          var originalName = modelTemplate.OriginalSubmodelLastName;
          //we don't need to check the lowerName for Extensions because their lowerName is equal to original lowerCase Name
          if (originalName != modelTemplate.Name)
          {
            // check for already existence of lower case
            //If a submodel is renamed then its lowerName is equal to original lowerName 
            if (originalSubmodelLastNames.TryGetValue(originalName, out var modelTemplateAddedPreviously))
            {
              //skip two submodels with the same Name
              string error = $"Sub Model Name '{originalName}' can only be conditionally enabled once (see sub models {modelTemplateAddedPreviously.Name} and {modelTemplate.Name}";

              model.AddErrorMessage(error);
              // A duplicate stops the whole loop, so templates after it are not created even when
              // their conditions hold.
              return createdModels;
            }

            //temporarily store InsertAppliedConditions in dictionary can be used for further checks
            originalSubmodelLastNames[originalName] = modelTemplate;
          }
          var modelImplemType = GetChildModelImplementationType(modelTemplate);
          var createdModelInstance = CompileModelInsert(model, work, modelImplemType, modelTemplate);

          //only inserted models with true condition, if other inserted Models with false conditions are not created

          if (createdModelInstance != null)
          {
            createdModels.Add(createdModelInstance);
          }

        }
      }
      return createdModels;
    }

    private static void CompileInserts2(ISimObject libObject, List<LibraryManagement.Interfaces.IVariable> insertedVariables, List<LibraryManagement.Interfaces.ILmEquation> insertedEquations,
      List<LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface> insertedExternals, List<LmModelBase> insertedModels, List<LibraryManagement.Interfaces.IConnection> insertedConnections)
    {
      // Objects of any other type are ignored and never inserted.
      switch (libObject)
      {
        case LibraryManagement.Interfaces.IVariable libVariable:
          insertedVariables.Add(libVariable);
          break;

        case LibraryManagement.Interfaces.ILmEquation libEquation:
          insertedEquations.Add(libEquation);
          break;

        case LibraryManagement.Engineering.ExternalEquations.ExternalDllInterface libExternal:
          insertedExternals.Add(libExternal);
          break;
        case LibraryManagement.Interfaces.IConnection libConnection:
          insertedConnections.Add(libConnection);
          break;
        case LmModelBase lmModel:
          insertedModels.Add(lmModel);
          break;
      }
    }

    private static AbstractCondition CreateConditionInstance(ModelBase model, ConditionTemplate conditionTemplate)
    {
      return new ConditionInstance(model, conditionTemplate.Name, conditionTemplate);
    }

    private static void AddParametersInGraph(ModelBase model, Parameter parameter)
    {
      //  connection from and to parameters should be added to graph when reset connection
      var connections = model.FindTopModelWithChildren().ConnectionsRecursive;
      //cannot user connection.FromParameter or toParameter because they are obsolete
      foreach (var connection in connections)
      {
        // Both ends are checked; a connection that has the parameter at both ends is added to the
        // graph twice.
        if (connection.ConnectionFrom != null && connection.ConnectionFrom.SimObject as Parameter == parameter)
          connection.AddSimObjectsToConnectionGraph(connection.ConnectionFrom, connection.ConnectionTo);
        if (connection.ConnectionTo != null && connection.ConnectionTo.SimObject as Parameter == parameter)
          connection.AddSimObjectsToConnectionGraph(connection.ConnectionFrom, connection.ConnectionTo);
      }
    }

    public static void UpdateConnections(ModelBase model)
    {
      var connections = model.RootModel().ConnectionsRecursive;
      // With no connections in the root model there is nothing to update, so the recursive
      // parameter collection is never built.
      if (connections.Count == 0) return;
      var params1 = model.ParametersRecursive;
      foreach (var con1 in connections)
      {
        UpdateConnection(con1, params1);
      }
    }

  }//class ModelCompileMethods
}//namespace
