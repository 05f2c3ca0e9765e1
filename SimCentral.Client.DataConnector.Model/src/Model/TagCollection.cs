namespace SimCentral.Client.DataConnector.Model.Model
{
  using System;
  using System.Collections.ObjectModel;
  using System.Globalization;
  using System.Linq;
  using System.Threading.Tasks;
  using DataConnector.Model.DataAccess;
  using DataServices.DataAccess;
  using DataServices.DataMarshaling;
  using DataServices.DataModel;
  using DataServices.DataModel.Abstract;
  using DataServices.Interfaces;
  using Ixvoto.Utilities;
  using Ixvoto.Utilities.Utilities;
  using NextGenServices.Proxy.ISimSessionService;
  using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Base.V1a.Contracts;
  using SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Common;
  using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing.EntityModel;
  using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
  using Utilities;
  using SimSessionService = NextGenServices.Proxy.ISimSessionService.SimSessionService;

  /// <summary>
  /// Class to hold tags collection data.
  /// </summary>
  public class TagCollection : SimObjectEntity, ITagCollection, IInternalTagCollection
  {
    // Private/Protected

    /// <summary>
    /// The source identifier of tag collection entities.
    /// </summary>
    private const ushort TagCollectionSourceId = 6;

    /// <summary>
    /// The tag data parser which stores tag value, quality and timestamp.
    /// </summary>
    private readonly EntityParser tagDataParser = new EntityParser();

    /// <summary>
    /// The tag collection queries.
    /// </summary>
    private readonly ITagCollectionQueries tagCollectionQueries;

    /// <summary>
    /// The marshaler
    /// </summary>
    private static readonly Marshaler TagCollectionMarshaler = new Marshaler(typeof(TagCollection));

    /// <summary>
    /// The historian system
    /// </summary>
    private ExternalHistorianProviders provider;

    /// <summary>
    /// The server
    /// </summary>
    private string server;

    /// <summary>
    /// If all tag mappings are included or not.
    /// </summary>
    private bool? allTagMappingsIncluded;

    /// <summary>
    /// The query status
    /// </summary>
    private HistorianQueryStatus status;

    /// <summary>
    /// AF root status.
    /// </summary>
    private AFRootStatus afRootStatus;

    /// <summary>
    /// AF root.
    /// </summary>
    private string afRoot;

    /// <summary>
    /// The tag status
    /// </summary>
    private TagMappingStatus tagCollectionCheckStatus;

    /// <summary>
    /// The error message
    /// </summary>
    private string errorMessage;

    /// <summary>
    /// The always use current date time
    /// </summary>
    private bool alwaysUseCurrentDateTime;

    /// <summary>
    /// The data previewed
    /// </summary>
    private bool dataPreviewed;

    /// <summary>
    /// The time selection
    /// </summary>
    private TimeSelection timeSelection;

    /// <summary>
    /// The tag mappings
    /// </summary>
    private readonly ObservableCollection<ITagMapping> tagMappings = new ObservableCollection<ITagMapping>();

    /// <summary>
    /// The active tag count
    /// </summary>
    private int activeTagCount;

    /// <summary>
    /// The total tag count
    /// </summary>
    private int totalTagCount;

    /// <summary>
    /// Initializes a new instance of the <see cref="TagCollection"/> class.
    /// </summary>
    /// <param name="tagCollectionQueries">The tag collection queries.</param>
    /// <param name="owner">The owner.</param>
    /// <param name="name">The name.</param>
    public TagCollection(ITagCollectionQueries tagCollectionQueries, ISimulation owner, string name)
      : base(owner, name, DataComponentTypes.TagCollection)
    {
      this.tagCollectionQueries = tagCollectionQueries;
      this.timeSelection = default(TimeSelection);
    }

    /// <summary>
    /// Gets the tags.
    /// </summary>
    public ObservableRangeCollection<ITag> Tags { get; } = new ObservableRangeCollection<ITag>();

    /// <summary>
    /// Gets the available systems.
    /// </summary>
    public ObservableCollection<ExternalHistorianProviders> AvailableSystems { get; } = new ObservableCollection<ExternalHistorianProviders>();

    /// <summary>
    /// Gets or sets the system.
    /// </summary>
    [MarshalKey]
    public ExternalHistorianProviders Provider
    {
      get
      {
        return this.provider;
      }

      set
      {
        this.SetProperty(ref this.provider, value);
      }
    }

    /// <summary>
    /// Gets or sets the server.
    /// </summary>
    [MarshalKey]
    public string Server
    {
      get
      {
        return this.server;
      }

      set
      {
        this.SetProperty(ref this.server, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether all tag mappings are included or not.
    /// </summary>
    public bool? AllTagMappingsIncluded
    {
      get
      {
        return this.allTagMappingsIncluded;
      }

      set
      {
        this.SetProperty(ref this.allTagMappingsIncluded, value);
      }
    }

    /// <summary>
    /// Gets or sets the query status.
    /// </summary>
    [MarshalKey]
    public HistorianQueryStatus Status
    {
      get
      {
        return this.status;
      }

      set
      {
        this.SetProperty(ref this.status, value);
      }
    }

    /// <summary>
    /// Gets or sets the AF root status.
    /// </summary>
    public AFRootStatus AFRootStatus
    {
      get
      {
        return this.afRootStatus;
      }

      set
      {
        this.SetProperty(ref this.afRootStatus, value);
      }
    }

    /// <summary>
    /// Gets or sets the AF root.
    /// </summary>
    public string AFRoot
    {
      get
      {
        return this.afRoot;
      }

      set
      {
        this.SetProperty(ref this.afRoot, value);
      }
    }

    /// <summary>
    /// Gets or sets the tag status.
    /// </summary>
    public TagMappingStatus TagCollectionCheckStatus
    {
      get
      {
        return this.tagCollectionCheckStatus;
      }

      set
      {
        this.SetProperty(ref this.tagCollectionCheckStatus, value);
      }
    }

    /// <summary>
    /// Gets or sets the error message.
    /// </summary>
    [MarshalKey]
    public string ErrorMessage
    {
      get
      {
        return this.errorMessage;
      }

      set
      {
        this.SetProperty(ref this.errorMessage, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether to use current date time.
    /// </summary>
    [MarshalKey]
    public bool AlwaysUseCurrentDateTime
    {
      get
      {
        return this.alwaysUseCurrentDateTime;
      }

      set
      {
        this.SetProperty(ref this.alwaysUseCurrentDateTime, value);
      }
    }

    /// <summary>
    /// AlwaysUseCurrentDateTime as the test API sets it on the client side: setting it sends the
    /// change to the server and waits for its reply.
    /// </summary>
    public bool InsertCurrentDateTime
    {
      get
      {
        return this.AlwaysUseCurrentDateTime;
      }

      set
      {
        this.Update(Constants.AlwaysUseCurrentDateTime, value).Wait();
      }
    }

    /// <summary>
    /// Gets or sets the tag search string.
    /// </summary>
    public string TagSearchString { get; set; }

    /// <summary>
    /// Gets the tag mappings.
    /// </summary>
    public ObservableCollection<ITagMapping> TagMappings
    {
      get
      {
        return this.tagMappings;
      }
    }

    /// <summary>
    /// Gets or sets the time selection.
    /// </summary>
    /// <value>
    /// The time selection.
    /// </value>
    public TimeSelection TimeSelection
    {
      get
      {
        return this.timeSelection;
      }

      set
      {
        this.SetProperty(ref this.timeSelection, value);
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the data is previewed or not
    /// </summary>
    public bool IsDataRead
    {
      get
      {
        return this.dataPreviewed;
      }

      set
      {
        this.SetProperty(ref this.dataPreviewed, value);
      }
    }

    /// <summary>
    /// Gets the owner of the collection
    /// </summary>
    public override ISimObjectCollection OwnerCollection
    {
      get
      {
        // A tag collection is not held in an owner collection, so this property always throws.
        throw new System.NotSupportedException("TagCollection doesn’t support OwnerCollection property");
      }
    }

    #region Overrides of SimObjectEntity

    /// <summary>
    /// Gets or sets the active tag count.
    /// </summary>
    [MarshalKey]
    public int ActiveTagCount
    {
      get
      {
        return this.activeTagCount;
      }

      set
      {
        this.SetProperty(ref this.activeTagCount, value);
      }
    }

    /// <summary>
    /// Gets or sets the total tag count.
    /// </summary>
    [MarshalKey]
    public int TotalTagCount
    {
      get
      {
        return this.totalTagCount;
      }

      set
      {
        this.SetProperty(ref this.totalTagCount, value);
      }
    }

    /// <summary>
    /// Gets the marshaler
    /// </summary>
    protected override Marshaler EntityMarshaler
    {
      get
      {
        return TagCollectionMarshaler;
      }
    }

    /// <summary>
    /// Gets the entity source identifier.
    /// </summary>
    /// <returns>The source id</returns>
    protected override ushort GetEntitySourceId()
    {
      // The same id is stamped into the source handle of every entity this class sends.
      return TagCollectionSourceId;
    }

    /// <summary>
    /// Method to parse entity
    /// </summary>
    /// <param name="entityParser">The entity parser.</param>
    protected override void ParseEntity(EntityParser entityParser)
    {
      string tagCollectionName;
      // Each property is applied only when present in the parsed entity, so partial updates leave
      // the other values untouched.
      if (entityParser.TryGetPropertyValue(Constants.PropertyName, out tagCollectionName))
      {
        this.Name = tagCollectionName;
      }

      string tagCollectionDescription;
      if (entityParser.TryGetPropertyValue(Constants.PropertyDescription, out tagCollectionDescription))
      {
        this.Description = tagCollectionDescription;
      }

      ExternalHistorianProviders system;
      if (entityParser.TryGetPropertyValue("Provider", out system))
      {
        // A new provider invalidates earlier query results, so status and error are reset here; a
        // Status or ErrorMessage in the same message is applied later and wins.
        this.Provider = system;
        this.Status = HistorianQueryStatus.None;

        this.ErrorMessage = string.Empty;
      }

      string server;
      if (entityParser.TryGetPropertyValue(Constants.PropertyServer, out server))
      {
        // Same reset as for the provider: a changed server clears status and error unless the
        // message also carries them.
        this.Server = server;
        this.Status = HistorianQueryStatus.None;

        this.ErrorMessage = string.Empty;
      }

      bool? allTAgMappingsIncluded;
      if (entityParser.TryGetPropertyValue(Constants.AllTagMappingsIncluded, out allTAgMappingsIncluded))
      {
        this.AllTagMappingsIncluded = allTAgMappingsIncluded;
      }

      HistorianQueryStatus status;
      if (entityParser.TryGetPropertyValue(Constants.PropertyStatus, out status))
      {
        this.Status = status;
      }

      string errorMesage;
      if (entityParser.TryGetPropertyValue(Constants.PropertyErrorMessage, out errorMesage))
      {
        this.ErrorMessage = errorMesage;
      }

      // AF root fields are read only when the provider is PIAsset, checked after the Provider step
      // above, so a message that switches the provider to PIAsset in the same update also applies
      // its AF root.
      if (this.Provider == ExternalHistorianProviders.PIAsset)
      {
        string afRoot;
        if (entityParser.TryGetPropertyValue("AFRoot", out afRoot))
        {
          this.AFRoot = afRoot;
        }

        AFRootStatus aFRootStatus;
        if (entityParser.TryGetPropertyValue("AFRootStatus", out aFRootStatus))
        {
          this.AFRootStatus = aFRootStatus;
        }
      }

      string dateTime;
      if (entityParser.TryGetPropertyValue(Constants.PropertyStartDateTime, out dateTime))
      {
        // Only the start time is replaced; the current span is carried over so that a message
        // holding just the start time keeps the existing window.
        this.TimeSelection = new TimeSelection { DateTimeUtc = dateTime.ParseInvariant(TimePropertiesExtensions.DefaultDateTime), Timespan = this.TimeSelection.Timespan };
      }

      TagMappingStatus tagCollectionCheckStatus;
      if (entityParser.TryGetPropertyValue(Constants.TagCollectionCheckStatus, out tagCollectionCheckStatus))
      {
        this.TagCollectionCheckStatus = tagCollectionCheckStatus;
      }

      string span;
      if (entityParser.TryGetPropertyValue(Constants.PropertySpan, out span))
      {
        // Mirror of the start-time step: the span is replaced and the start time kept, so the two
        // can arrive in one message or separately in either order.
        this.TimeSelection = new TimeSelection()
        {
          DateTimeUtc = this.TimeSelection.DateTimeUtc,
          Timespan = span.ParseInvariant(TimePropertiesExtensions.DefaultTimeSpan),
        };
      }
    }
    #endregion Overrides of SimObjectEntity

    /// <summary>
    /// Update tag collection.
    /// </summary>
    /// <param name="propertyNameField">The property name field.</param>
    /// <param name="propertyValueField">The property value field.</param>
    /// <param name="clientId">The client identifier.</param>
    /// <returns>If the property was in valid state or not</returns>
    public Task<bool> Update(string propertyNameField, object propertyValueField = null, string clientId = null)
    {
      // Every value is sent as a string; the server side is expected to parse it back to the
      // property type.
      SimSessionService.Entity entity = null;
      switch (propertyNameField)
      {
        case Constants.PropertyName:
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = this.GetUpdatedEntity(Constants.PropertyName, propertyValueField.ToString(), clientId);
          break;
        case Constants.PropertyDescription:
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = this.GetUpdatedEntity(Constants.PropertyDescription, propertyValueField.ToString(), clientId);
          break;
        case "Provider":
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = this.GetUpdatedEntity("Provider", propertyValueField.ToString(), clientId);
          break;
        case Constants.PropertyServer:
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = this.GetUpdatedEntity(Constants.PropertyServer, propertyValueField.ToString(), clientId);
          break;
        case "AFRoot":
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = this.GetUpdatedEntity("AFRoot", propertyValueField.ToString(), clientId);
          break;
        case Constants.AllTagMappingsIncluded:
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = this.GetUpdatedEntity(Constants.AllTagMappingsIncluded, propertyValueField.ToString(), clientId);
          break;
        case Constants.PropertyStartDateTime:
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          // The start time is converted to a UTC string first; an empty result means the text
          // could not be converted, and the method returns false without sending anything.
          var utcDateTime = this.TimeSelection.ToUtcDateTimeString(propertyValueField.ToString());
          if (!string.IsNullOrEmpty(utcDateTime))
          {
            entity = this.GetUpdatedEntity(Constants.PropertyStartDateTime, utcDateTime, clientId);
          }
          else
          {
            return Task.FromResult(false);
          }

          break;
        case Constants.PropertySpan:
          AssertUtilities.IsTrue(propertyValueField != null, "propertyValueField != null");
          entity = this.GetUpdatedEntity(Constants.PropertySpan, propertyValueField.ToString(), clientId);
          break;
        case Constants.AlwaysUseCurrentDateTime:
          // Unlike the other cases there is no null check here, so a null value throws on
          // ToString.
          entity = this.GetUpdatedEntity(Constants.AlwaysUseCurrentDateTime, propertyValueField.ToString(), clientId);
          break;
      }

      // Any property name not listed above leaves the entity null, which this assertion reports
      // before sending.
      AssertUtilities.IsNotNull(entity);
      return this.SendEntityData(entity);
    }

    /// <summary>
    /// Reads the tag.
    /// </summary>
    /// <param name="tagName">Name of the tag.</param>
    /// <returns>A tag object with reads the tag value.</returns>
    public VQTTag ReadTag(string tagName)
    {
      IDataClientV2 dataClient = GetDataClient();
      var query = this.GetTagValueQuery(tagName);

      // Define tag for returning
      VQTTag tag = new VQTTag { Name = tagName, Quality = Quality.Uncertain };

      string[] items = { query };
      ulong[] handles = new ulong[1];

      // Register Items
      ArchestrAResult registerResult = dataClient.RegisterItems(items, ref handles);

      // If registration fails there is nothing to read or unregister; the caller gets the
      // placeholder tag with Quality.Uncertain.
      if (!registerResult.Success)
      {
        return tag;
      }

      // Read Items
      SimCentral.Client.IDataAndIBrowse.NuGet.ASB.Consumers.Runtime.V2.Contracts.RuntimeValueCollection outputs;
      ArchestrAResult result = dataClient.ReadItems(handles, out outputs);
      // Handles are unregistered right after the read whatever its outcome, so each call registers
      // and releases its own single item.
      dataClient.UnregisterItems(handles);

      // A failed read, an empty result or a value without payload all return the tag as built
      // above: named, Quality.Uncertain, no value or timestamp.
      if (!result.Success || outputs.Count == 0 || outputs[0].Value.Payload == null)
      {
        return tag;
      }

      VariantReader v = new VariantReader(outputs[0].Value);
      // The parser field is shared by every call on this instance, so concurrent reads on one
      // collection share its parsed state.
      this.tagDataParser.Parse(v.GetAsString());

      tag.Value = this.tagDataParser.GetPropertyValue<double>(Constants.PropertyValue);
      tag.TimeStamp = this.tagDataParser.GetPropertyValue<DateTime>("TimeStamp");

      string qualityStatus = this.tagDataParser.GetPropertyValue<string>(Constants.PropertyQuality);
      // The quality text must match a Quality member name exactly; any other text makes Enum.Parse
      // throw rather than fall back to Uncertain.
      tag.Quality = (Quality)Enum.Parse(typeof(Quality), qualityStatus);

      return tag;
    }

    /// <summary>
    /// A function to search tag collection.
    /// </summary>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <param name="contains">The contains string</param>
    /// <returns>
    /// The task to indicate the status of operation
    /// </returns>
    public Task SearchTags(IDispatcherInvoke dispatcher, string contains)
    {
      // Status is cleared before the search starts so a result from an earlier query does not show
      // while the new one runs.
      this.Status = HistorianQueryStatus.None;
      return this.tagCollectionQueries.SearchTags(dispatcher, this, contains);
    }

    /// <summary>
    /// A function to search systems.
    /// </summary>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <returns>
    /// The task to indicate the status of operation
    /// </returns>
    public Task GetSystems(IDispatcherInvoke dispatcher)
    {
      return this.tagCollectionQueries.GetSystems(dispatcher, this);
    }

    /// <summary>
    /// Checks the tags.
    /// </summary>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <returns>A task.</returns>
    public Task CheckTags(IDispatcherInvoke dispatcher)
    {
      return this.tagCollectionQueries.CheckTags(dispatcher, this);
    }

    /// <summary>
    /// Reads the tags.
    /// </summary>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <returns>The task to indicate the status.</returns>
    public Task ReadTags(IDispatcherInvoke dispatcher)
    {
      return this.tagCollectionQueries.ReadTags(dispatcher, this);
    }

    /// <summary>
    /// Screens the tags.
    /// </summary>
    /// <param name="clientDataAccess">The client data access.</param>
    /// <returns>The task to indicate the status.</returns>
    public Task ScreenTags(IClientDataAccess clientDataAccess)
    {
      // ScreenTags, SetTags and UpdateLastGoodTags all send a unit of work tagged with this
      // entity's EOType; only ScreenTags returns the task, the other two discard it.
      var itemToSave = this.GenerateUowForPropertyChange(DataMessageActionRequests.ScreenTags, true);
      itemToSave.ItemType = this.EOType;
      return clientDataAccess.UpdateUnitOfWork(itemToSave);
    }

    /// <summary>
    /// Set the tag values
    /// </summary>
    /// <param name="clientDataAccess">The client data access.</param>
    public void SetTags(IClientDataAccess clientDataAccess)
    {
      var itemToSave = this.GenerateUowForPropertyChange(DataMessageActionRequests.SetTags, true);
      itemToSave.ItemType = this.EOType;
      clientDataAccess.UpdateUnitOfWork(itemToSave);
    }

    /// <summary>
    /// Updates the last good tag values
    /// </summary>
    /// <param name="clientDataAccess">The client data access.</param>
    public void UpdateLastGoodTags(IClientDataAccess clientDataAccess)
    {
      var itemToSave = this.GenerateUowForPropertyChange(DataMessageActionRequests.UpdateLastGoodTags, true);
      itemToSave.ItemType = this.EOType;
      clientDataAccess.UpdateUnitOfWork(itemToSave);
    }

    /// <summary>
    /// Gets the tag values.
    /// </summary>
    /// <param name="dispatcher">The dispatcher.</param>
    /// <returns>The task to indicate the operation status.</returns>
    public Task GetTags(IDispatcherInvoke dispatcher)
    {
      return this.tagCollectionQueries.GetTags(dispatcher, this);
    }

    /// <summary>
    /// Writes the tags.
    /// </summary>
    /// <param name="dispatcher">The dispatcher.</param>
    public void WriteTags(IDispatcherInvoke dispatcher)
    {
      this.tagCollectionQueries.WriteTags(dispatcher, this);
    }

    /// <summary>
    /// Creates the tag mapping.
    /// </summary>
    /// <returns>The task to indicate the tag mapping status</returns>
    public async Task<bool> Clear()
    {
      bool[] deleted = await Task.WhenAll(this.TagMappings.ToList().Select(tagMapping => tagMapping.RequestDelete()));
      return deleted.All(d => d);
    }

    public Task<bool> CreateTagMapping()
    {
      // The -1 argument is passed through unchanged; the overload below passes a tag full name in
      // its place.
      return this.RequestCreateChildEntity(ServerFactory.ClientDataAccess, DataComponentTypes.TagMapping, -1);
    }

    /// <summary>
    /// Creates the tag mapping.
    /// </summary>
    /// <param name="tagFullName">The tag full name.</param>
    /// <returns>the task to indicate the tag mapping status</returns>
    public Task<bool> CreateTagMapping(string tagFullName)
    {
      return this.RequestCreateChildEntity(ServerFactory.ClientDataAccess, DataComponentTypes.TagMapping, tagFullName);
    }

    /// <summary>
    /// Generates the query string for reading an item from the archestra datastore
    /// </summary>
    /// <param name="tagName">name of tag</param>
    /// <returns>Query string</returns>
    internal string GetTagValueQuery(string tagName)
    {
      // For a Sim id A, collection id B and tag "T1" this yields "Sim::A.B[T1]", using invariant
      // culture so the ids format the same on every locale.
      var valueQuery = string.Format(CultureInfo.InvariantCulture, "Sim::{0}.{1}[{2}]", this.Sim.ObjectId, this.ObjectId, tagName);

      return valueQuery;
    }

    /// <summary>
    /// Gets the data client.
    /// </summary>
    /// <returns>Data client object</returns>
    internal static IDataClientV2 GetDataClient()
    {
      return ServerFactory.ClientDataAccess.IDataClient;
    }

    /// <summary>
    /// Builds the entity that carries a single property change of this tag collection.
    /// </summary>
    /// <param name="propertyNameField">The property name field.</param>
    /// <param name="propertyValueField">The property value field.</param>
    /// <param name="clientID">The client identifier.</param>
    /// <returns>The entity to send.</returns>
    private SimSessionService.Entity GetUpdatedEntity(string propertyNameField, string propertyValueField, string clientID)
    {
      // The handle key is the owner's id while the "Id" property carries this collection's own id,
      // so the server locates the owner and then the collection within it.
      var entity = new SimSessionService.Entity
      {
        handleField = new SimSessionService.SourceHandle
        {
          sourceIdField = TagCollectionSourceId,
          keyField = new SimSessionService.Value { dataTypeField = SimSessionService.ValueDataType.Guid, itemField = this.Owner.ObjectId },
        },
        propertiesField = new[]
        {
          new SimSessionService.Property
          {
            nameField = "Id",
            valueField = new SimSessionService.Value { dataTypeField = SimSessionService.ValueDataType.Guid, itemField = this.ObjectId },
          },
          new SimSessionService.Property
          {
            nameField = propertyNameField,
            valueField = new SimSessionService.Value { dataTypeField = SimSessionService.ValueDataType.String, itemField = propertyValueField },
          },
          new SimSessionService.Property
          {
            nameField = "ClientID",
            valueField = new SimSessionService.Value { dataTypeField = SimSessionService.ValueDataType.String, itemField = clientID },
          },
        },
      };

      return entity;
    }
  }
}
