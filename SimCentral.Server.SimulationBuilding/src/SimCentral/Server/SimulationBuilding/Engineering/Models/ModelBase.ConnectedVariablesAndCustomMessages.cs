#region Using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using SimCentral.Server.SimulationBuilding.Engineering.Parameters;
using SimCentral.Server.SimulationBuilding.Engineering.Trends;
using SimCentral.Server.SimulationBuilding.Engineering.Variables;
using Ixvoto.Math;
using Ixvoto.Math.Graph;
using Ixvoto.Utilities;
using SimCentral.Server.LibraryManagement.Engineering.Models;
using SimCentral.Server.LibraryManagement.Engineering.Parameters;
using SimCentral.Server.LibraryManagement.Engineering.Variables;
using SimCentral.Server.SimulationBuilding.Engineering.Connections;
using SimCentral.Server.SimulationBuilding.Engineering.Graphical;
using SimCentral.Server.SimulationBuilding.Engineering.Parser;
using SimCentral.Server.SimulationBuilding.Interfaces;
using Ixvoto.Utilities.Logging;
using SimCentral.Server.Shared;
using SimCentral.Server.LibraryManagement.Interfaces;
using SimCentral.Server.SimulationBuilding.Engineering.Conditions;
using SimCentral.Server.HistorianProvider.Interfaces;
using SimCentral.Server.LibraryManagement.Engineering;
using LmModelBase = SimCentral.Server.LibraryManagement.Engineering.Models.LmModelBase;
using System.Xml.Linq;
using SimCentral.Server.SimulationBuilding.Resources;
using Newtonsoft.Json;
using SimCentral.Server.LibraryManagement.Engineering.CustomMessages;
using NPOI.SS.Formula;
using IGraphicalContainer = SimCentral.Server.SimulationBuilding.Interfaces.IGraphicalContainer;
using ParameterStateNull = SimCentral.Server.SimulationBuilding.Engineering.Parameters.ParameterStateNull;
#endregion

namespace SimCentral.Server.SimulationBuilding.Engineering.Models
{
  /// <summary>
  ///   The base class for every <see cref="ModelBase" /> that can contain other sub models.
  /// </summary>
  public abstract partial class ModelBase : GraphicalContainer, IIntModelBase, IModelInstance
  {
    /// <summary>Returns a collection of all integer parameters.</summary>
    /// <returns>A collection of integer parameters.</returns>
    public ParameterDictionary GetIntegerParameters()
    {
      AddIntegersToDictionary(out var dictionary);
      return dictionary;
    }

    private void AddIntegersToDictionary(out ParameterDictionary dictionary)
    {
      // The sequence is materialised so Count and the loop do not filter the dictionary twice.
      IEnumerable<IParameterInstance> intParams = ParameterDictionaryInteger().ToList();
      dictionary = new ParameterDictionary(intParams.Count());

      foreach (var p in intParams)
      {
        dictionary.Add(p.Name, p);
      }
    }

    private IEnumerable<IParameterInstance> ParameterDictionaryInteger()
    {
      return ParameterDictionary.Where(e => e.ParameterDataType == ParameterDataType.Integer);
    }
    
    /// <summary>
    /// Binds the connections.
    /// </summary>
    public List<Connection> BindConnections(bool isSimLoading = false)
    {
      // The order matters. Graph edges must exist before the graphs are combined, defaults are
      // resolved over the combined graph, and variable states are merged last. Connections that
      // are deferred are returned to the caller and take no part in the later steps.
      var result = GenerateConnectedVariablesList(isSimLoading);
      CombineConnectedVariableGraph();
      MergeDefaultMinMaxForConnectedVariables();
      MergeVariableState();
      return result;
    }

    private void CombineConnectedVariableGraph()
    {
      foreach (var connection in ConnectionDictionary)
      {
        if (connection.IsVariableConnection)
        {
          var from = connection.FromSimObject() as IVariableInstance;
          var to = connection.ToSimObject() as IVariableInstance;

          if (!Utilities.Helper.IsAnyNull(from, to) && from.VariableState != to.VariableState)
          {
            if (to.VariableState.ConnectedVariableInstancesGraph != null)
            {
              if (from.VariableState.ConnectedVariableInstancesGraph == null)
              {
                // The connection is skipped without sharing graphs. Any other connection on the
                // same variables is still processed.
                LogUtilities.LogError("Could not make variable connection " + connection.FlattenName() + ": " + from.FlattenName() + "->" + to.FlattenName());
                continue;
              }

              // The to-side graph is merged into the from-side graph, and the to state then shares
              // that same graph object. This lets a chain A->B->C end up with a single graph.
              from.VariableState.ConnectedVariableInstancesGraph.UpdateFrom(
                    to.VariableState.ConnectedVariableInstancesGraph);
            }
            // When the to side had no graph, it simply takes the from side's graph, which may also
            // be null.
            to.VariableState.ConnectedVariableInstancesGraph = from.VariableState.ConnectedVariableInstancesGraph;
          }
        }
      }
    }

    private void MergeVariableState()
    {
      foreach (var connection in ConnectionDictionary)
      {
        if (connection.IsVariableConnection)
        {
          var from = connection.FromSimObject() as IVariableInstance;
          var to = connection.ToSimObject() as IVariableInstance;
          if (!Utilities.Helper.IsAnyNull(from, to) && from.VariableState != to.VariableState)
          {
            // States are merged only after the graphs and defaults are settled. Pairs that already
            // share a state are skipped.
            from.Connect(to);
          }
        }
      }
    }

    private void MergeDefaultMinMaxForConnectedVariables()
    {
      foreach (var connection in ConnectionDictionary)
      {
        if (connection.IsVariableConnection)
        {
          var from = connection.FromSimObject() as IVariableInstance;
          var to = connection.ToSimObject() as IVariableInstance;
          if (!Utilities.Helper.IsAnyNull(from, to))
          {
            // Only the from side is resolved. Connected variables reach the same combined graph
            // through it.
            ResolveConnectedVariableDefault(from);
          }
        }
      }
    }

    private List<Connection> GenerateConnectedVariablesList(bool isSimLoading)
    {
      List<Connection> connectionsWithDifferentFluidType = null;
      // The loop works on a snapshot copy of the connection dictionary.
      foreach (Connection childConnection in ConnectionDictionary.ToList())
      {
        if (childConnection.IsVariableConnection)
        {
          // The connection error is cleared for every variable connection, so only the last one
          // handled can leave a value here.
          DynamicConnectionError = null;
          IVariableInstance fromVariable = childConnection.FromSimObject() as IVariableInstance;
          if (fromVariable != null)
          {
            IVariableInstance toVariable = childConnection.ToSimObject() as IVariableInstance;
            if (toVariable != null)
            {
              if (fromVariable.VariableState != toVariable.VariableState)
              {
                // During load any difference in fluid type counts, including one side being null;
                // outside load both types must be set and differ in component names. Such
                // connections are deferred and returned instead of being added to the graph.
                if ((isSimLoading && !object.Equals(fromVariable.CurrentFluidType, toVariable.CurrentFluidType)) ||
                    (fromVariable.CurrentFluidType != null && toVariable.CurrentFluidType != null &&
                    !fromVariable.CurrentFluidType.EqualsOrHasSameComponentNamesAs(toVariable.CurrentFluidType)))
                {
                  // When a simulation is loaded, we need to defer the variable connection check for InternalPortConnectors
                  // until after the fluid types are propagated so we can expand variable arrays as needed. This bug experienced
                  // in FT Release 4.0 does not occur when performing a similar operation in the FT (i.e. outside of load)
                  // because the tree sends a notification event when a CurrentFluidPackageInstance name is changed, and the
                  // intPortConnector handles this by invoking FluidTypeChanged.

                  // This change was made for Maximo 565180.
                  var internalPortConnector = this as InternalPortConnector;
                  // An InternalPortConnector that is already connected never defers its
                  // connections, so they are neither returned nor added to the graph here.
                  if (internalPortConnector == null || !internalPortConnector.alreadyConnected)
                  {
                    connectionsWithDifferentFluidType = connectionsWithDifferentFluidType ?? new List<Connection>();
                    connectionsWithDifferentFluidType.Add(childConnection);
                  }
                }
                else
                {
                  // The same directed edge goes into both states' graphs, because the two states
                  // still hold separate graphs at this point. CombineConnectedVariableGraph joins
                  // them later.
                  fromVariable.VariableState.CheckAndInitializeConnectedVariableInstanceGraph();
                  fromVariable.VariableState.ConnectedVariableInstancesGraph.AddDirectedEdgeByValue(
                    fromVariable, toVariable);
                  toVariable.VariableState.CheckAndInitializeConnectedVariableInstanceGraph();
                  toVariable.VariableState.ConnectedVariableInstancesGraph.AddDirectedEdgeByValue(fromVariable,
                    toVariable);
                }
              }
            }
          }
        }
      }
      // This is null when no connection was deferred, not an empty list.
      return connectionsWithDifferentFluidType;
    }


    private static void ResolveConnectedVariableDefault(IVariableInstance from)
    {
      from.MergeDefaultValueForConnectedVariables();
    }

    /// <summary>
    /// Merge Default Value of VariableInstances having same FluidTypeLink.
    /// Else, Get Default value with priority order :  Process -> FluidFlow -> Dynamics -> Maximum value.
    /// </summary>
    /// <param name="from">IVariableInstance from which connection default is to be calculated.</param>
    public static double GetConnectedVariableDefault(IVariableInstance from)
    {
      double defaultValue = from.Declaration != null ? from.Declaration.DefaultValue : 0;
      VertexCollection<IVariableInstance> andAllConnections = from.ConnectedVariableInstancesGraph?.Vertices;
      if (andAllConnections != null)
      {
        IList<VariableTemplate> connectedVariableTemplates = GetVariableTemplateCollections(andAllConnections);
        if (!MergeDefaultValueFromFluidType(connectedVariableTemplates, from, ref defaultValue))
        {
          bool isFirst = true;
          bool defaultValueFound = false;
          // Once a flagged template is found its value is kept, and later templates are no longer
          // read.
          foreach (VariableTemplate connectedVariableTemplate in connectedVariableTemplates)
          {
            if (connectedVariableTemplate != null)
            {
              if (!defaultValueFound)
              {
                defaultValueFound = GetDefaultValue(connectedVariableTemplate, isFirst, ref defaultValue);
              }
              // isFirst is cleared after the first non-null template even when that template set
              // the value. The running maximum therefore starts from that template rather than
              // from the declaration default.
              isFirst = false;
            }
          }
        }
      }
      return defaultValue;
    }

    private static bool MergeDefaultValueFromFluidType(IList<VariableTemplate> connectedVariableTemplates, IVariableInstance fromVariableInstance, ref double defaultValue)
    {
      if (connectedVariableTemplates.Any(varType => !string.IsNullOrEmpty(varType.FluidTypeLinkVariable)))
      {

        var firstOrDefaultVariable = connectedVariableTemplates.FirstOrDefault(varType => !string.IsNullOrEmpty(varType.FluidTypeLinkVariable) && (varType.Process || varType.FluidFlow || varType.Dynamics));
        if (firstOrDefaultVariable != null)
        {
          return GetDefaultValueFromFluidTypeLink(fromVariableInstance, ref defaultValue, firstOrDefaultVariable);
        }

        // The plain fluid-type-link fallback applies only when no vertex in the graph is
        // specified.
        if (!fromVariableInstance.VariableState.ConnectedVariableInstancesGraph.Vertices.Any(v => v.Value.IsSpecified))
        {
          firstOrDefaultVariable = connectedVariableTemplates.FirstOrDefault(varType => !string.IsNullOrEmpty(varType.FluidTypeLinkVariable));
          if (firstOrDefaultVariable != null)
          {
            return GetDefaultValueFromFluidTypeLink(fromVariableInstance, ref defaultValue, firstOrDefaultVariable);
          }
        }
        
      }
      return false;
    }

    private static bool GetDefaultValueFromFluidTypeLink(IVariableInstance fromVariableInstance, ref double defaultValue, VariableTemplate varTypeWithFluidTypeLink)
    {
      IVertex<IVariableInstance> vert =
        fromVariableInstance.VariableState.ConnectedVariableInstancesGraph.Vertices.FirstOrDefault(
          v => v.Value.Declaration == varTypeWithFluidTypeLink);
      if (vert != null)
      {
        // The instance's DefaultValue is used here, not the template's Value.
        defaultValue = vert.Value.DefaultValue;
        return true;
      }

      // A false result sends the caller on to the template-priority rules.
      return false;
    }

    private static IList<VariableTemplate> GetVariableTemplateCollections(VertexCollection<IVariableInstance> andAllConnections)
    {
      // Templates are de-duplicated by reference, keeping first-seen graph order. That order
      // decides which template wins in the later FirstOrDefault and foreach passes.
      List<VariableTemplate> variableTemplates = new List<VariableTemplate>();
      foreach (var vi in andAllConnections)
      {
        var varType = vi.Value.Declaration as VariableTemplate;
        if (varType != null && !variableTemplates.Contains(varType))
        {
          variableTemplates.Add(varType);
        }
      }
      return variableTemplates;
    }

    private static bool GetDefaultValue(VariableTemplate connectedVariableTemplate, bool isFirst, ref double defaultValue)
    {
      double val;
      val = connectedVariableTemplate.Value;
      if (connectedVariableTemplate.Process || connectedVariableTemplate.FluidFlow || connectedVariableTemplate.Dynamics)
      {
        defaultValue = val;
        return true;
      }

      // A worked case: unflagged templates with values 5, 12 and 8 give 5, then 12, then 12. The
      // first template replaces the declaration default instead of being compared with it.
      defaultValue = isFirst ? val : Math.Max(defaultValue, val);
      return false;
    }

    /// <summary>
    /// Rolls up <see cref="ModelBase"/> custom messages if condition is satisfied.
    /// </summary>
    public virtual void ValidateCustomMessages()
    {
      // Submodels are validated first. Each one then holds its own messages, and
      // GetRollupOfCustomMessages gathers them later.
      ValidateCustomMessagesModelInstances();

      // Messages are reset before the early return. A model without a source type or without
      // custom messages therefore ends with empty strings, never stale text.
      ResetCustomMessages();

      if (SourceModelType == null || ((LmModelBase)SourceModelType).CustomMessageTypeDictionary.Count == 0)
      {
        return;
      }
      string modelFlattenName = this.FlattenName();

      BuildCustomErrorsWarnings(modelFlattenName);

      RemoveNewLineInCustomMessages();
    }

    private void BuildCustomErrorsWarnings(string modelFlattenName)
    {
      // Evaluating in SequenceId order keeps the message text in a stable, defined order.
      IOrderedEnumerable<CustomMessageType> customMessagesInOrder = SourceModelTypeCustomMessagesBySequenceId();

      foreach (var customMessage in customMessagesInOrder)
      {
        ////Model instance conditions should be evaluated by parents.
        Dictionary<string, ISimObjectInConditionExpressions> paramsDictionary = ConditionExpressionValidator.CreateParameterDictionary(this, customMessage);

        bool result = EvaluateCustomMessage(customMessage, paramsDictionary);

        if (result)
        {
          switch (customMessage.Severity)
          {
            case "Error":
              CustomErrorMessage += FormatCustomMessage(modelFlattenName, customMessage);
              break;
            case "Warning":
              CustomWarningMessage += FormatCustomMessage(modelFlattenName, customMessage);
              break;
            // Any severity other than exactly "Error" or "Warning" is ignored, and the comparison
            // is case-sensitive.
            default:
              continue;
          }
        }
      }
    }

    private IOrderedEnumerable<CustomMessageType> SourceModelTypeCustomMessagesBySequenceId()
    {
      return ((LmModelBase)SourceModelType).CustomMessageTypeDictionary.OrderBy(c => ((SimObject)c).SequenceId);
    }

    private void ValidateCustomMessagesModelInstances()
    {
      foreach (var submodel in ModelInstanceDictionary)
      {
        if (!(submodel is ModelInstanceContainer))
        {
          submodel.ValidateCustomMessages();
        }
      }
    }

    private static string FormatCustomMessage(string modelFlattenName, CustomMessageType customMessage)
    {
      // A dot after the first character marks a nested flattened name. Only then is the model name
      // included in the message.
      if (modelFlattenName.IndexOf('.') > 0)
      {
        return StringResources.CustomMessageFormatSubmodel.FormatWith(modelFlattenName, customMessage.Name, customMessage.Message);
      }

      return StringResources.CustomMessageFormat.FormatWith(customMessage.Name, customMessage.Message);
    }

    private void ResetCustomMessages()
    {
      CustomErrorMessage = string.Empty;
      CustomWarningMessage = string.Empty;
    }

    private void RemoveNewLineInCustomMessages()
    {
      if (!string.IsNullOrEmpty(CustomErrorMessage))
      {
        // Everything from the last CRLF to the end of the text is dropped.
        CustomErrorMessage = CustomErrorMessage.Remove(CustomErrorMessage.LastIndexOf("\r\n", StringComparison.OrdinalIgnoreCase));
      }

      if (!string.IsNullOrEmpty(CustomWarningMessage))
      {
        CustomWarningMessage = CustomWarningMessage.Remove(CustomWarningMessage.LastIndexOf("\r\n", StringComparison.OrdinalIgnoreCase));
      }
    }

    private bool EvaluateCustomMessage(CustomMessageType customMessage, IDictionary<string, ISimObjectInConditionExpressions> paramsDictionary)
    {
      bool result = false;

      if (paramsDictionary != null)
      {
        if (customMessage.Function != null)
        {
          // The function runs only when the template has no error and the model's named condition
          // test passes.
          if (!customMessage.HasTemplateError && this.TestSimObjectCondition(customMessage.ConditionName))
          {
            try
            {
              result = customMessage.Function(paramsDictionary);
            }
            catch
            {
              result = false;
            }
          }
        }
      }
      return result;
    }


    /// <summary> Custom warning message </summary>
    public string CustomWarningMessage { get; set; }

    /// <summary> Custom error message </summary>
    public string CustomErrorMessage { get; set; }

    /// <summary>
    ///   Gets the rollup of custom messages from this instance and ModelInstances for custom error and warning.
    /// </summary>
    /// <param name="custErrorStringBuilder">The cust error string builder.</param>
    /// <param name="custWarningStringBuilder">The cust warning string builder.</param>
    public void GetRollupOfCustomMessages(ref PooledStringBuilder custErrorStringBuilder, ref PooledStringBuilder custWarningStringBuilder)
    {
      // Empty messages are skipped, so they add no blank lines to the rollup.
      if (!string.IsNullOrEmpty(CustomErrorMessage))
      {
        custErrorStringBuilder.Builder.AppendLine(CustomErrorMessage);
      }

      if (!string.IsNullOrEmpty(CustomWarningMessage))
      {
        custWarningStringBuilder.Builder.AppendLine(CustomWarningMessage);
      }

      // All submodels are recursed into here, unlike ValidateCustomMessages, which skips
      // ModelInstanceContainer.
      foreach (var submodel in ModelInstanceDictionary)
      {
        submodel.GetRollupOfCustomMessages(ref custErrorStringBuilder, ref custWarningStringBuilder);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this has custom error message.
    /// Checks for CustomErrorMessage for this and ModelInstances.
    /// </summary>
    public bool HasCustomErrorMessage
    {
      get
      {
        return

          string.IsNullOrEmpty(CustomErrorMessage) == false ||

          ModelInstanceDictionary.Any(submodel => submodel.HasCustomErrorMessage);
      }
    }

    /// <summary>
    /// Gets a value indicating whether this has custom warning message.
    /// Checks for CustomWarningMessage for this and ModelInstances.
    /// </summary>
    public bool HasCustomWarningMessage
    {
      get
      {
        return

          string.IsNullOrEmpty(CustomWarningMessage) == false ||

            ModelInstanceDictionary.Any(submodel => submodel.HasCustomWarningMessage);
      }
    }

    /// <summary>
    /// Gets or sets if the model is hidden from the user or not. The hidden model feature is
    /// generally used to encapsulate models to fit the framework
    /// </summary>
    public bool IsHiddenModel { get; set; }

    /// <summary>
    /// Returns the Children.
    /// </summary>
    public IEnumerable<IModelBase> GetModels()
    {
      // Hidden models are left out here; GetAllModels includes them.
      return ModelInstanceDictionary.Where(m => !m.IsHiddenModel);
    }

    /// <summary>
    /// Returns the Children.
    /// </summary>
    public IEnumerable<IModelBase> GetAllModels()
    {
      return ModelInstanceDictionary;
    }

    /// <summary>
    /// Returns a collection of all <see cref="SimCentral.Server.SimulationBuilding.Interfaces.IModelBase"/> ports.
    /// </summary>
    public IEnumerable<IModelBase> GetPorts()
    {
      return kernel.PortInstanceDictionary;
    }

    /// <summary>
    /// Returns a collection of all <see cref="IModelBase"/> connectors.
    /// </summary>
    public IEnumerable<IModelBase> GetConnectors()
    {
      return kernel.ModelConnectorDictionary;
    }

    /// <summary>
    /// Returns a collection of all <see cref="IVariableInstance"/>.
    /// </summary>
    /// <returns>A collection of IVariableInstance.</returns>
    public IEnumerable<IVariableInstance> GetVariables()
    {
      return kernel.VariableDictionary;
    }

    /// <summary>Returns the first variable which has name matching name</summary>
    /// <param name="name">The name of the variable to find.</param>
    /// <returns>The first variable of the given name.</returns>
    public IVariableInstance GetFirstVariable(string name)
    {
      // This uses the dictionary indexer, whose behaviour on a missing name is that of the
      // dictionary; GetFirstOrDefaultVariable returns null instead.
      return kernel.VariableDictionary[name];
    }

    /// <summary>
    /// Returns the first variable which has name matching name else returns null
    /// </summary>
    /// <param name="name">The name of the variable to find.</param>
    /// <returns>The first variable of the given name.</returns>
    public IVariableInstance GetFirstOrDefaultVariable(string name)
    {
      IVariableInstance instance;
      return kernel.VariableDictionary.TryGetSimObject(name, out instance) ? instance : null;
    }

    /// <summary>
    /// Returns a collection of all <see cref="IParameterInstance" />.
    /// </summary>
    /// <returns>A collection of IParameterInstance.</returns>
    public IEnumerable<IParameterInstance> GetParameters()
    {
      return kernel.ParameterDictionary;
    }

    /// <summary>
    /// Gets a list of all IEquation.
    /// </summary>
    public IEnumerable<IEquation> GetEquations()
    {
      return kernel.EquationDictionary;
    }

    /// <summary>
    /// Returns a collection of all Trends.
    /// </summary>
    /// <returns>A collection of Trend.</returns>
    public IEnumerable<Trend> GetTrends()
    {
      return TrendDictionary;
    }

    /// <summary>
    /// Returns a collection of all Profiles.
    /// </summary>
    /// <returns>A collection of Profiles.</returns>
    public IEnumerable<Profile> GetProfiles()
    {
      return ProfileDictionary;
    }

    /// <summary>Returns the Connector instance given its name.</summary>
    public IPortConnector FindConnectorByName(string connectorName)
    {
      PortConnector ret;
      // The lookup result is ignored, so the out value is returned as is when the name is not
      // found.
      ModelConnectorDictionary.TryGetSimObject(connectorName, out ret);
      return ret;
    }

    /// <summary>
    /// Expands parameters for change in fluid type, array size, changes to tagged variables, and convergence<see cref="Simulation.Compile"/> for error bars on ports.
    /// </summary>
    internal void ExpandParametersForFluidType(bool vectorBasedOnInteger = false)
    {
      foreach (IParameterInstance edata in ParameterDictionary)
      {
        if (edata.VectorType == ArraySupportVectorType.VectorBasedOnVectorFluid)
        {
          ModelCompileMethods.ExpandParametersForFluidType(this, edata);
        }
        else if (edata.VectorType == ArraySupportVectorType.VectorStreamList)
        {
          // Set up the stream monitoring handlers only if they are not up.
          if (!edata.StreamListMonitorSetup && edata.State is ParameterStateNull)
          {
            edata.RealizeArrayElements();
          }
        }
        else if (vectorBasedOnInteger && edata.VectorType == ArraySupportVectorType.VectorBasedOnInteger)
        {
          edata.RealizeArrayElements();
        }
        // This runs for every parameter, whatever its vector type.
        edata.ProcessOnFluidTypeChange();
      }
    }

    public bool HasInternalPortConnectorWarning
    {
      get
      {
        // IsValueCreated is checked first so that reading this property never creates the lazy
        // set.
        return internalPortConnectorsInWarning.IsValueCreated && internalPortConnectorsInWarning.Value.Count > 0;
      }
    }

    public void SetInternalPortConnectorWarning(NameKey internalPortConnector, bool isError)
    {
      // Adding a connector creates the lazy set. Adding a name twice is ignored.
      if (isError && !internalPortConnectorsInWarning.Value.Contains(internalPortConnector))
      {
        internalPortConnectorsInWarning.Value.Add(internalPortConnector);
      }
      else if (!isError && internalPortConnectorsInWarning.IsValueCreated)
      {
        internalPortConnectorsInWarning.Value.Remove(internalPortConnector);
      }
    }

    /// <summary>
    /// Gets the groups dictionary from the model type.
    /// </summary>
    /// <returns>A dictionary of groups if available; otherwise, <c>null</c>.</returns>
    public ILmReadOnlySimObjectDictionary<IGroup> GetGroupsFromModelType()
    {
      return SourceModelType?.GroupsDictionary;
    }

    public IReadOnlyDictionary<Type, object> DataExtensions => this.modelDataExtension.DataExtensions;
    public IReadOnlyDictionary<string, object> NamedDataExtensions => this.modelDataExtension.NamedDataExtensions;
    public virtual ILmModelBase SourceModelType => this.sourceModelType;
    
    public void AddExtension<T>(T dataExtension) where T : class
    {
      this.modelDataExtension.AddExtension<T>(dataExtension);
    }

    public T GetExtension<T>() where T : class
    {
      return this.modelDataExtension.GetExtension<T>();
    }

    #region IGraphicalModel

    /// <summary>
    /// The setter ignores its value, and the getter always returns this model.
    /// </summary>
    public IGraphicalContainer GraphicalContainer { get { return this; } set { /*In this case GraphicalContainer knows as it is itself*/} }

    #endregion

    #region IModelInstance Members

    IModelInstance IModelInstance.AddModelInstance(string name, ILmModelBase source)
    {
      return AddModelInstance(name, (LmModelBase)source);
    }

    /// <summary>
    /// Removes the missing fluid type.
    /// </summary>
    /// <param name="fluidTypeName"> The fluid type name.</param>
    public void RemoveMissingFluidType(string fluidTypeName)
    {
      // This always throws for this type.
      throw new NotSupportedException("This method is applicable to NewCode only");
    }

    #endregion

    #region IModelBase Members

    /// <summary>
    /// Returns a collection of all conditions.
    /// </summary>
    public IEnumerable<NewCode.IConditionInstance> GetConditions()
    {
      return kernel.ConditionDictionary.Cast<NewCode.IConditionInstance>();
    }

    /// <summary>
    /// Gets the number of parameters in the container model.
    /// </summary>
    public int ParameterCount
    {
      get { return kernel.ParameterDictionary.Count; }
    }

    /// <summary>
    /// Gets the number of variables in the container model.
    /// </summary>
    public int VariableCount
    {
      get { return kernel.VariableDictionary.Count; }
    }
    #endregion
  }
}
