/*
 * Client-side model of a case study entity under a simulation, holding its run state, sample and
 * plot data, chart settings and error state. Edits go to the server as SimSessionService.Entity
 * messages. Update accepts only certain properties, GetUpdatedEntity packs the property with the
 * case study's id and a client id under the owner's key, and SendEntityData sends it. Entity data
 * from the server comes back through ParseEntity. Sample and plot JSON strings are parsed into
 * CaseStudyAggregateData and PlotData whenever they change, and error text from monitored runtime
 * data rebuilds the error properties after ClearErrors resets them.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Ixvoto.Utilities;
using Ixvoto.Utilities.Errors;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{ 
  public class CaseStudy : SimObjectEntity, ICaseStudy
  {
    /// <summary>
    /// Static marshaler for this type, handed to the base class through EntityMarshaler.
    /// </summary>
    private static readonly Marshaler CaseStudyMarshaler = new Marshaler(typeof(CaseStudy));

    private string snapshot;
    private CaseStudyRunState runState;
    private string caseSamplesJsonString;
    private string caseStudyPlotDataJsonString;
    private double caseSamplesRunPercentage;
    private VariableStatusType variableParamsError;
    /// <summary>
    /// Error strings start empty rather than null, the same value ClearErrors restores.
    /// </summary>
    private string errorMessage = string.Empty;
    private string variablesParamsErrorMessage = string.Empty;
    private bool isParserError;
    private bool isStaleError;
    private string chartTitle;
    private string axisScalingMode;
    private bool isConfigurationChanged;
    private JArray plotData;
    private TableAggregateData caseStudyAggregateData;

    public CaseStudy(ISimulation owner, string name)
      : base(owner, name, @"CaseStudy")
    {
      // The collection exists from construction, so readers of VariableParameters need no null
      // check.
      VariableParameters = new SimObjectCollection<ICaseStudyVarParamData>();        
    }
    
    public override ISimObjectCollection OwnerCollection { get { throw new NotImplementedException(); } }
 
    protected override Marshaler EntityMarshaler { get { return CaseStudyMarshaler; } }

    [MarshalKey]
    public string Snapshot
    {
      get { return snapshot; }
      set
      {
        if (SetProperty(ref snapshot, value))
        {
          snapshot = value;
        }
      }
    }

    /// <summary>
    /// Not marshaled; set from server entities by ParseEntity and from runtime errors by
    /// UpdateErrorList.
    /// </summary>
    public VariableStatusType VariableParamsError
    {
      get { return variableParamsError; }
      set { SetProperty(ref variableParamsError, value); }
    }

    public string ErrorMessage
    {
      get { return errorMessage; }
      set { SetProperty(ref errorMessage, value); }
    }

    public string VariableParamsErrorMessage
    {
      get { return variablesParamsErrorMessage; }
      set { SetProperty(ref variablesParamsErrorMessage, value); }
    }

    public CaseStudyRunState RunState
    {
      get { return runState; }
      set
      {
        if (SetProperty(ref runState, value))
        {
          runState = value;
        }
      }
    }
    [MarshalKey]
    public bool IsStaleError
    {
      get { return isStaleError; }
      set { SetProperty(ref isStaleError, value); }
    }

    [MarshalKey]
    public bool IsParserError
    {
      get { return isParserError; }
      set { SetProperty(ref isParserError, value); }
    }

    public SimObjectCollection<ICaseStudyVarParamData> VariableParameters { get; private set; }
    /// <summary>
    /// The string value of the Samples JSON Data
    /// </summary>
    [MarshalKey]
    public string CaseSamplesJsonString
    {
      get { return caseSamplesJsonString; }
      set
      {
        // Only a real change re-parses, so setting the same JSON twice leaves
        // CaseStudyAggregateData untouched.
        if (SetProperty(ref caseSamplesJsonString, value))
        {
          SetupCaseStudySamplesData();
        }
      }
    }

    [MarshalKey]
    public string CaseStudyPlotDataJsonString
    {
      get { return caseStudyPlotDataJsonString; }
      set
      {
        // Same rule as the samples string: PlotData is rebuilt only when the JSON text actually
        // changes.
        if (SetProperty(ref caseStudyPlotDataJsonString, value))
        {
          SetupCaseStudyPlotData();
        }
      }
    }
    public JArray PlotData
    {
      get { return plotData; }
      set
      {
        SetProperty(ref plotData, value);
      }
    }
    public TableAggregateData CaseStudyAggregateData
    {
      get { return caseStudyAggregateData; }
      set { SetProperty(ref caseStudyAggregateData, value); }
    }
    [MarshalKey]
    public double CaseSamplesRunPercentage
    {
      get { return caseSamplesRunPercentage; }
      set { SetProperty(ref caseSamplesRunPercentage, value); }
    }
    [MarshalKey]
    public string ChartTitle
    {
      get { return chartTitle; }
      set { SetProperty(ref chartTitle, value); }
    }
    [MarshalKey]
    public string AxisScalingMode
    {
      get { return axisScalingMode; }
      set { SetProperty(ref axisScalingMode, value); }
    }
    [MarshalKey]
    public bool IsConfigurationChanged
    {
      get { return isConfigurationChanged; }
      set { SetProperty(ref isConfigurationChanged, value); }
    }
    public async Task<bool> Copy()
    {
      {
        return await RequestDuplicate();
      }
    }
    /// <summary>
    /// Add CaseStudyVariableParameter
    /// </summary>
    /// <returns>returns success or failure of creation</returns>
    public async Task<bool> AddCaseStudyVariableParameter()
    {
      {
        // A blank parameter, whose variable the editor sets after: an empty key (with none the server makes the parameter
        // with a null variable name, which it refuses).
        return await ExtensionMethods.RequestCreateChildEntity(this, ServerFactory.ClientDataAccess, "CaseStudyVariableParameterData", string.Empty);
      }
    }

    /// <summary>
    ///  Updates a given propert valye
    /// </summary>
    /// <param name="propertyNameField">The property name of the value we want to update</param>
    ///  <param name="propertyValueField">The new value of that property</param>
    ///  <param name="clientId">Clinet ID of user sending this request</param>
    /// <returns>returns success or failure of update</returns>
    public async Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null)
    {
      // Stays null for any property name not listed below, so the assert after the switch rejects
      // it before anything is sent.
      SimSessionService.Entity entity = null;
      switch (propertyNameField)
      {
        // These properties need a value, which is sent as its ToString text, e.g. a RunState enum
        // value goes as its member name.
        case @"Name":
        case @"RunState":
        case @"AxisScalingMode":
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = GetUpdatedEntity(propertyNameField, propertyValueField.ToString(), clientId);
          break;
        // These may be cleared: a null value is sent as a null string instead of failing.
        case @"Description":
        case @"Snapshot":
        case @"ChartTitle":
          entity = GetUpdatedEntity(propertyNameField, propertyValueField == null ? null : propertyValueField.ToString(), clientId);
          break;
      }

      AssertUtilities.IsNotNull(entity);
      return await SendEntityData(entity);
    }

    private SimSessionService.Entity GetUpdatedEntity(string propertyNameField, string propertyValueField, string clientID)
    {
      // The handle pairs the source id from GetEntitySourceId with the owner's ObjectId as an
      // unsigned 64-bit key, while this case study's own ObjectId goes in the Id property.
      var entity = new SimSessionService.Entity
      {
        handleField =
          new SimSessionService.SourceHandle
          {
            sourceIdField = GetEntitySourceId(),
            keyField =
              new SimSessionService.Value
              {
                dataTypeField = SimSessionService.ValueDataType.kDtUnsignedInt64,
                itemField = Owner.ObjectId
              }
          },
        propertiesField =
          new SimSessionService.Property[]
          {
            // OID
            new SimSessionService.Property
            {
              nameField = @"Id",
              valueField =
                new SimSessionService.Value
                {
                  dataTypeField = SimSessionService.ValueDataType.kDtUnsignedInt64,
                  itemField = ObjectId
                }
            },
            // Update attribute
            new SimSessionService.Property
            {
              nameField = propertyNameField,
              valueField = 
                new SimSessionService.Value
                {
                  dataTypeField = SimSessionService.ValueDataType.kDtString,
                  itemField = propertyValueField
                }
            },
            // ClientID
            new SimSessionService.Property
            {
              nameField = @"ClientID",
              valueField =
                new SimSessionService.Value
                {
                  dataTypeField = SimSessionService.ValueDataType.kDtString,
                  itemField = clientID
                }
            }
          }
      };

      return entity;
    }
    private void SetupCaseStudyPlotData()
    {
      // Null or empty JSON gives an empty array rather than null; malformed JSON makes
      // JArray.Parse throw out of the property setter.
      PlotData = string.IsNullOrEmpty(caseStudyPlotDataJsonString) ? new JArray() : JArray.Parse(caseStudyPlotDataJsonString);
    }
    private void SetupCaseStudySamplesData()
    {
      // Same rule for samples: empty or null input yields a fresh TableAggregateData instead of
      // deserializing.
      CaseStudyAggregateData = string.IsNullOrEmpty(caseSamplesJsonString) ? new TableAggregateData() : JsonConvert.DeserializeObject<TableAggregateData>(caseSamplesJsonString);
    }

    protected override ushort GetEntitySourceId()
    {
      // Source id placed in the handle of each entity built by GetUpdatedEntity.
      return 8;
    }

    /// <summary>
    /// Each property is applied only when the parser has it, so properties absent from the entity
    /// keep their current values.
    /// </summary>
    protected override void ParseEntity(EntityParser entityParser)
    {
      string descriptionValue;
      if (entityParser.TryGetPropertyValue("Description", out descriptionValue))
      {
        Description = descriptionValue;
      }

      string nameValue;
      if (entityParser.TryGetPropertyValue("Name", out nameValue))
      {
        Name = nameValue;
      }

      string runStateStr;
      if (entityParser.TryGetPropertyValue("RunState", out runStateStr))
      {
        // Enum.Parse accepts a member name or number and throws on any other text, including an
        // empty string.
        CaseStudyRunState runState = (CaseStudyRunState)System.Enum.Parse(typeof(CaseStudyRunState), runStateStr);
        RunState = runState;
      }

      string variableParamsErrorStr;
      // Unlike RunState, an empty VariableParamsError string is skipped instead of parsed.
      if (entityParser.TryGetPropertyValue("VariableParamsError", out variableParamsErrorStr) && !string.IsNullOrEmpty(variableParamsErrorStr))
      {
        VariableStatusType variableStatus = (VariableStatusType)System.Enum.Parse(typeof(VariableStatusType), variableParamsErrorStr);
        VariableParamsError = variableStatus;
      }

      string variableErrorMessage;
      if (entityParser.TryGetPropertyValue("VariableParamsErrorMessage", out variableErrorMessage) && !string.IsNullOrEmpty(variableParamsErrorStr))
      {
        VariableParamsErrorMessage = variableErrorMessage;
      }

      string errorMessage;
      // An empty error message is skipped, so it does not clear an existing ErrorMessage.
      if (entityParser.TryGetPropertyValue("ErrorMessage", out errorMessage) && !string.IsNullOrEmpty(errorMessage))
      {
        ErrorMessage = errorMessage;
      }
    }
    public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
    {
      throw new NotImplementedException();
    }

    public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
    {
      throw new NotImplementedException();
    }

    public void SubscribeIDataPoints()
    {
      // Subscribes to runtime values of this object under IDataKey.Value; those values arrive in
      // ProcessIDataUpdate.
      Sim.ContainerMonitoring.DataModelAttributes.SubscribeObjectValues(ObjectId, this, EngType, IDataKey.Value, true);
    }

    public void UnSubscribeIDataPoints()
    {
      Sim.ContainerMonitoring.DataModelAttributes.UnsubscribeDeletedSimObjectItems(ObjectId);
    }

    public override void ProcessIDataUpdate(RuntimeData<object> runtimeData)
    {
      // Only non-null values for IDataKey.Value are read; the value is handed to the parser as a
      // string, and a non-string value reaches it as null through the as cast.
      if (runtimeData.Value != null && runtimeData.AttributeKey == IDataKey.Value)
      {       
          IErrorInfo<CaseStudyErrorType>[] errorsFound = EntityParser.GetErrorList<CaseStudyErrorType>(runtimeData.Value as string);        
          UpdateErrorList(errorsFound);
      }
    }

    private void UpdateErrorList(IErrorInfo<CaseStudyErrorType>[] errors)
    {
      // Clearing first makes each update replace the error state instead of adding to it; an empty
      // list leaves everything cleared.
      ClearErrors();
      foreach (IErrorInfo<CaseStudyErrorType> error in errors)
      {
        switch (error.ErrorType)
        {
          case CaseStudyErrorType.VariableParamError:
            VariableParamsError = VariableStatusType.Error;
            VariableParamsErrorMessage = error.Tooltip;
            break;
          // If both an error and a warning appear, the one later in the list sets
          // VariableParamsError and its message.
          case CaseStudyErrorType.VariableParamWarning:
            VariableParamsError = VariableStatusType.Warning;
            VariableParamsErrorMessage = error.Tooltip;
            break;
          case CaseStudyErrorType.StaleError:
            IsStaleError = true;
            break;
          case CaseStudyErrorType.ParserError:
            IsParserError = true;
            break;
          case CaseStudyErrorType.VariableParamInformation:
            //Do Nothing
            break;
          default:
            //Do Nothing
            break;
        }
        // Runs for every error type, so ErrorMessage ends as the tooltip of the last error: a
        // VariableParamError followed by a StaleError leaves the stale error's tooltip.
        ErrorMessage = error.Tooltip;

      }
    }

    private void ClearErrors()
    {
      // Sets VariableParamsError to None, the two messages to empty strings and both flags to
      // false through their setters.
      VariableParamsError = VariableStatusType.None;
      VariableParamsErrorMessage = string.Empty;
      IsParserError = false;
      IsStaleError = false;
      ErrorMessage = string.Empty;
    }
  }
}
