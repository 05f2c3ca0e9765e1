using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using JetBrains.Annotations;
using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using static Ixvoto.Utilities.Constants;
using NextGenServices.Proxy.ISimSessionService;
using Ixvoto.Utilities.ThermoData;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
  /// <summary>
  /// FluidType client object 
  /// </summary>
  public class FluidType : FluidComponentBase, IFluidType
  {
    private bool hasBlendSectionWarning;

    /// <summary>
    /// Whether or not there is a Blend tab warning.
    /// </summary>
    [MarshalKey]
    public bool HasBlendSectionWarning
    {
      get => hasBlendSectionWarning;
      set => SetProperty(ref hasBlendSectionWarning, value);
    }

    /// <summary>
    /// Creates a blend for persistence
    /// </summary>
    /// <returns>Task - await expected</returns>
    public Task<bool> CreateBlend()
    {
      return CreateObject("Blend", null, null, null, null);
    }

    /// <summary>
    /// Creates a Blend object on the server
    /// </summary>
    /// <param name="objType">Sim object type</param>
    /// <param name="modelType">Model type of the extension</param>
    /// <param name="graphicDoubles">The graphical double dictionary</param>
    /// <param name="graphicStrings">The graphical string dictionary</param>
    /// <param name="graphicBooleans">The graphical Boolean dictionary</param>
    /// <returns>Task - await expected</returns>
    private async Task<bool> CreateObject(
      string objType, 
      string modelType, 
      IReadOnlyDictionary<string, double> graphicDoubles,
      IReadOnlyDictionary<string, string> graphicStrings,
      IReadOnlyDictionary<string, bool> graphicBooleans)
    {
      // Returns false without contacting the server when there is no client data model or no unit
      // of work was produced.
      if (ServerFactory.ClientDataModel != null)
      {
        Messages.UnitOfWorkMsg work = GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, graphicBooleans, null);
        if (work != null)
        {
          // True means only that the update was sent; it does not mean the server created the
          // blend.
          await ServerFactory.ClientDataAccess.UpdateUnitOfWork(work);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Method to delete the blends on the server.
    /// </summary>
    /// <param name="blends">The blends that are to be deleted</param>
    public void DeleteBlendsOnServer(IEnumerable<IBlend> blends)
    {
      // The enumerable is materialized once so it is not enumerated twice by Any and the delete.
      IList<IBlend> blendsToBeRemoved = blends as IList<IBlend> ?? blends.ToList();
      if (!blendsToBeRemoved.Any())
      {
        return; // Nothing to remove
      }
      Messages.UnitOfWorkMsg work = GenerateUowForDelete(blendsToBeRemoved);
      // The task is not awaited, so server failures are not seen by the caller.
      ServerFactory.ClientDataAccess.UpdateUnitOfWork(work);
    }

    /// <summary>
    /// Returns the collection of blends.
    /// </summary>
    public SimObjectCollection<IBlend> Blends { get; } = new SimObjectCollection<IBlend>();


    #region Constructors
    
    /// <summary>
    /// Construct new FluidType
    /// </summary>
    /// <param name="owner">The client object that owns this FluidType</param>
    /// <param name="name">Name attribute</param>
    public FluidType(ISimObject owner, string name) : base(owner, name, "FluidType") { }

    /// <summary>
    /// Construct a FluidType from an ItemMsg
    /// </summary>
    /// <param name="owner">The client object that owns this FluidType</param>
    /// <param name="item">Item service message</param>
    public FluidType(ISimObject owner, Messages.ItemMsg item) : this(owner, "FluidType", item)
    {
      AssertUtilities.IsNotNull(item);
    }

    /// <summary>
    /// Construct a FluidType from an ItemMsg
    /// </summary>
    /// <param name="owner">The client object that owns this FluidType</param>
    /// <param name="type">The Type to be used on the base constructor</param>
    /// <param name="item">Item service message</param>
    protected FluidType(ISimObject owner, string type, Messages.ItemMsg item) : base(owner, type, item) {}

    #endregion

    #region SimObject Implementation

    /// <summary>
    /// Simobject collection to which this object is added.
    /// </summary>
    public override ISimObjectCollection OwnerCollection
    {
      // A FluidType has no owner collection, so any caller that asks for one fails.
      get { throw new InvalidOperationException(); }
    }

    #endregion

    #region IFluidType Members

    private bool isError;
    /// <summary>
    /// Marshaled property to override the IsError property of the IDataError Interface.
    /// </summary>
    [MarshalKey]
    public bool IsError
    {
      get => isError;
      set => SetProperty(ref isError, value);
    }

    private bool hasTemplateWarning;
    /// <summary>
    /// Whether or not there is a Template tab warning.
    /// </summary>
    [MarshalKey]
    public bool HasTemplateWarning
    {
      get => hasTemplateWarning;
      set => SetProperty(ref hasTemplateWarning, value);
    }

    private bool hasSystemSectionError;
    /// <summary>
    /// Whether or not there is a System section error.
    /// </summary>
    [MarshalKey]
    public bool HasSystemSectionError
    {
      get => hasSystemSectionError;
      set => SetProperty(ref hasSystemSectionError, value);
    }

    private bool hasSystemSectionWarning;
    /// <summary>
    /// Whether or not there is a System section warning.
    /// </summary>
    [MarshalKey]
    public bool HasSystemSectionWarning
    {
      get => hasSystemSectionWarning;
      set => SetProperty(ref hasSystemSectionWarning, value);
    }

    private bool hasEquilibriumSectionError;
    /// <summary>
    /// Whether or not there is an Equilibrium section error.
    /// </summary>
    [MarshalKey]
    public bool HasEquilibriumSectionError
    {
      get => hasEquilibriumSectionError;
      set => SetProperty(ref hasEquilibriumSectionError, value);
    }

    private bool hasEquilibriumSectionWarning;
    /// <summary>
    /// Whether or not there is an Equilibrium section warning.
    /// </summary>
    [MarshalKey]
    public bool HasEquilibriumSectionWarning
    {
      get => hasEquilibriumSectionWarning;
      set => SetProperty(ref hasEquilibriumSectionWarning, value);
    }

    private bool hasPropertySectionError;
    /// <summary>
    /// Whether or not there is a Property section error.
    /// </summary>
    [MarshalKey]
    public bool HasPropertySectionError
    {
      get => hasPropertySectionError;
      set => SetProperty(ref hasPropertySectionError, value);
    }

    private bool hasPropertySectionWarning;
    /// <summary>
    /// Whether or not there is a Property section warning.
    /// </summary>
    [MarshalKey]
    public bool HasPropertySectionWarning
    {
      get => hasPropertySectionWarning;
      set => SetProperty(ref hasPropertySectionWarning, value);
    }

    private bool hasParametersSectionError;
    /// <summary>
    /// Whether or not there is a Parameters section error.
    /// </summary>
    [MarshalKey]
    public bool HasParametersSectionError
    {
      get => hasParametersSectionError;
      set => SetProperty(ref hasParametersSectionError, value);
    }

    private bool hasParametersSectionWarning;
    /// <summary>
    /// Whether or not there is a Parameters section warning.
    /// </summary>
    [MarshalKey]
    public bool HasParametersSectionWarning
    {
      get => hasParametersSectionWarning;
      set => SetProperty(ref hasParametersSectionWarning, value);
    }

    private bool hasModelsSectionError;
    /// <summary>
    /// Whether or not there is a Models section error.
    /// </summary>
    [MarshalKey]
    public bool HasModelsSectionError
    {
      get => hasModelsSectionError;
      set => SetProperty(ref hasModelsSectionError, value);
    }

    private bool hasModelsSectionWarning;
    /// <summary>
    /// Whether or not there is a Models section warning.
    /// </summary>
    [MarshalKey]
    public bool HasModelsSectionWarning
    {
      get => hasModelsSectionWarning;
      set => SetProperty(ref hasModelsSectionWarning, value);
    }

    public override string UserFriendlyName => "Fluid";

    private string thermoTypeChoices;
    /// <summary>
    /// Gets or sets the thermo type choices of this <see cref="FluidType"/>.
    /// </summary>
    [MarshalKey]
    public string ThermoTypeChoices
    {
      get => thermoTypeChoices;
      set => SetProperty(ref thermoTypeChoices, value);
    }

    private bool methodDataVisibility;
    /// <summary>
    /// Gets or sets a value indicating whether this <see cref="FluidType"/> has method data.
    /// </summary>
    /// <value>
    /// <c>true</c> if it has method data; otherwise, <c>false</c>.
    /// </value>
    [MarshalKey]
    public bool MethodDataVisibility
    {
      get => methodDataVisibility;
      set => SetProperty(ref methodDataVisibility, value);
    }

    private string methodDataSectionMethods;
    /// <summary>
    /// Gets or sets a value that details the method types selected by the user.
    /// </summary>
    /// <value>
    /// This is a comma-separated string list of method types selected by user.
    /// </value>
    [MarshalKey]
    public string MethodDataSectionMethods
    {
      get => methodDataSectionMethods;
      set => SetProperty(ref methodDataSectionMethods, value);
    }

    private string tooltip;
    /// <summary>
    /// Gets or sets the tooltip.
    /// </summary>
    /// <value>
    /// The tooltip.
    /// </value>
    [MarshalKey]
    public string ToolTip
    {
      get => tooltip;
      set => SetProperty(ref tooltip, value);
    }
    
    /// <summary>
    /// Update the PoKeys 
    /// </summary>
    public override void UpdatePrimaryKey()
    {
      // Keys of every child collection are recomputed after this object's key, because child keys
      // are derived from the parent.
      base.UpdatePrimaryKey();
      FluidComponents.UpdatePrimaryKeys();
      FluidParameterDisplayItems.UpdatePrimaryKeys();
      FluidStartingValueDisplayItems.UpdatePrimaryKeys();
      FluidMethodDisplayItems.UpdatePrimaryKeys();
      FluidEquilibriumMethodDisplayItems.UpdatePrimaryKeys();
      FluidPropertyMethodDisplayItems.UpdatePrimaryKeys();
      FluidTransportDisplayItems.UpdatePrimaryKeys();
      FluidModelDisplayItems.UpdatePrimaryKeys();
      Blends.UpdatePrimaryKeys();
    }

    /// <summary>
    /// Process UOW
    /// </summary>
    /// <param name="work">iItem service unit of work message</param>
    public override void ProcessUnitOfWork(Messages.UnitOfWorkMsg work)
    {
      base.ProcessUnitOfWork(work);
      
      // Only messages addressed to a descendant of this fluid are routed further.
      if (!PrimaryKeyInfo.ChildMatchMessage(work))
        return;
      
      PrimaryKey childKey = new PrimaryKey(work.Namespace, work.NameKey);
                
      int currentLevel = PrimaryKeyInfo.OriginalLevels.Count;
      // A message at this object's own key level is fully handled by the base class; only deeper
      // keys go to children.
      if (childKey.OriginalLevels.Count > currentLevel)
      {
        ISimObject fluidComponent = FluidComponents.GetSimObject(work.ObjectId);
        // The component is updated even when a display item also matches the ObjectId. The display
        // collections are tried in order and stop at the first match, so an id is assumed to be in
        // at most one of them.
        fluidComponent?.ProcessUnitOfWork(work);

        if (ProcessUowForDisplayItems(work, FluidParameterDisplayItems))
          return;

        if (ProcessUowForDisplayItems(work, FluidStartingValueDisplayItems))
          return;

        if (ProcessUowForDisplayItems(work, FluidMethodDisplayItems))
          return;

        if (ProcessUowForDisplayItems(work, FluidEquilibriumMethodDisplayItems))
          return;

        if (ProcessUowForDisplayItems(work, FluidPropertyMethodDisplayItems))
          return;

        if (ProcessUowForDisplayItems(work, FluidTransportDisplayItems))
          return;

        ProcessUowForDisplayItems(work, FluidModelDisplayItems);
      }
    }

    /// <summary>
    /// Returns true when the collection held the object, which tells the caller to stop searching
    /// the other collections.
    /// </summary>
    private static bool ProcessUowForDisplayItems(Messages.UnitOfWorkMsg work, SimObjectCollection<IFluidDisplayItem> itemList)
    {
      IFluidDisplayItem simObject = itemList.GetSimObject(work.ObjectId);
      simObject?.ProcessUnitOfWork(work);

      return simObject != null;
    }

    /// <summary>
    /// process a unit of work
    /// </summary>
    /// <param name="items">The removed fluidtype item</param>
    public override void ProcessUnitOfWorkRemovedItems(Messages.ItemMsg[] items)
    {
      base.ProcessUnitOfWorkRemovedItems(items);

      foreach (var itemMsg in items)
      {
        switch (itemMsg.ItemType)
        {
          // A removed data value is offered to every display collection, because its section is
          // not known from the message alone.
          case "FluidDataValue":
            FluidParameterDisplayItems.ProcessRemovedItems(itemMsg);
            FluidStartingValueDisplayItems.ProcessRemovedItems(itemMsg);
            FluidMethodDisplayItems.ProcessRemovedItems(itemMsg);
            FluidEquilibriumMethodDisplayItems.ProcessRemovedItems(itemMsg);
            FluidPropertyMethodDisplayItems.ProcessRemovedItems(itemMsg);
            FluidTransportDisplayItems.ProcessRemovedItems(itemMsg);
            FluidModelDisplayItems.ProcessRemovedItems(itemMsg);
            break;
          case "Blend":
            Blends.ProcessRemovedItems(itemMsg);
            break;
        }
      }
    }

    /// <summary>
    /// process the FluidType dirty boolean values in the itemMsg
    /// </summary>
    /// <param name="itemMsg">The FluidType dirty item</param>
    public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
    {
      base.ProcessDirtyItemMsgBooleans(itemMsg);
      Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
    }

    /// <summary>
    /// process the FluidType dirty strings in the itemMsg
    /// </summary>
    /// <param name="itemMsg">The FluidType dirty item</param>
    public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
    {
      base.ProcessDirtyItemMsgStrings(itemMsg);
      Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
    }

    /// <summary>
    /// process the FluidType dirty ints in the itemMsg
    /// </summary>
    /// <param name="itemMsg">The FluidType dirty item</param>
    public override void ProcessDirtyItemMsgInts(Messages.ItemMsg itemMsg)
    {
      base.ProcessDirtyItemMsgInts(itemMsg);
      Marshaler.UnmarshalKeyedProperties(itemMsg.Ints, this);
    }

    /// <summary>
    /// process the FluidType dirty doubles in the itemMsg
    /// </summary>
    /// <param name="itemMsg">The FluidType dirty item</param>
    public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
    {
      base.ProcessDirtyItemMsgDoubles(itemMsg);
      Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
    }

    /// <summary>
    /// Clean out all children items
    /// </summary>
    public override void ClearChildren()
    {
      // FluidComponents are cleared by the base class.
      base.ClearChildren();
      Blends.Clear();
      FluidParameterDisplayItems.Clear();
      FluidStartingValueDisplayItems.Clear();
      FluidMethodDisplayItems.Clear();
      FluidEquilibriumMethodDisplayItems.Clear();
      FluidPropertyMethodDisplayItems.Clear();
      FluidTransportDisplayItems.Clear();
      FluidModelDisplayItems.Clear();
    }


    /// <summary>
    /// process the FluidType unit of work
    /// </summary>
    /// <param name="items">The new FluidType item</param>
    public override void ProcessUnitOfWorkCleanItems(Messages.ItemMsg[] items)
    {
      // Clean items replace the whole child set: the children are cleared first, so the re-adds do
      // not duplicate existing items.
      base.ProcessUnitOfWorkCleanItems(items);
      ClearChildren();
      ProcessUnitOfWorkNewItems(items);
    }
    
    /// <summary>
    /// process the unit of work
    /// </summary>
    /// <param name="items">FluidType components</param>
    public override void ProcessUnitOfWorkDirtyItems(Messages.ItemMsg[] items)
    {
      // Override and rename flags are taken from the batch before the items are dispatched, so
      // listeners see them before the child updates.
      UpdateMethodOverridenData(items);
      RefreshTemperatureDependentData(items);
      foreach (Messages.ItemMsg itemMsg in items)
      {
        switch (itemMsg.ItemType)
        {
          case "GraphicalObject":
            // Dirty graphical objects that are unknown on the client are skipped; they are never
            // created here.
            ISimObject graph = GraphicalObjects.GetSimObject(itemMsg.ObjectId);
            if (graph == null)
              continue;
            graph.ProcessDirtyItemMsg(itemMsg);
            break;
          case "FluidType":
            ProcessDirtyItemMsg(itemMsg);
            break;
          case "FluidComponent":
            FluidComponents.ProcessUnitOfWorkDirtyItems(itemMsg);
            break;
          case "Blend":
            Blends.ProcessUnitOfWorkDirtyItems(itemMsg);
            break;
          // As with removals, each collection is given the item and is expected to ignore ids it
          // does not hold.
          case "FluidDataValue":
            FluidParameterDisplayItems.ProcessUnitOfWorkDirtyItems(itemMsg);
            FluidStartingValueDisplayItems.ProcessUnitOfWorkDirtyItems(itemMsg);
            FluidMethodDisplayItems.ProcessUnitOfWorkDirtyItems(itemMsg);
            FluidEquilibriumMethodDisplayItems.ProcessUnitOfWorkDirtyItems(itemMsg);
            FluidPropertyMethodDisplayItems.ProcessUnitOfWorkDirtyItems(itemMsg);
            FluidTransportDisplayItems.ProcessUnitOfWorkDirtyItems(itemMsg);
            FluidModelDisplayItems.ProcessUnitOfWorkDirtyItems(itemMsg);
            break;
          // An item with no type is routed to the graphical object named "MyCanvas", matching the
          // name given to unnamed graphical objects in ProcessUnitOfWorkNewItems.
          case null:
            ISimObject canvas = GraphicalObjects.GetSimObject("MyCanvas");
            canvas?.ProcessDirtyItemMsg(itemMsg);
            break;
        }
      }
    }

    /// <summary>
    /// process the FluidType unit of work
    /// </summary>
    /// <param name="items">New items</param>
    public override void ProcessUnitOfWorkNewItems(Messages.ItemMsg[] items)
    {
      base.ProcessUnitOfWorkNewItems(items);

      foreach (Messages.ItemMsg itemMsg in items)
      {
        string itemType = itemMsg.ItemType;

        switch (itemType)
        {
          case "FluidType":
            // The nested FluidType is built and updated but never stored, so it is discarded once
            // this case ends.
            FluidType fluid = new FluidType(this, itemMsg);
            fluid.ProcessDirtyItemMsg(itemMsg);
            break;
          case "Blend":
            var newBlend = new Blend(this, itemMsg);
            newBlend.ProcessDirtyItemMsg(itemMsg);
            Blends.Add(newBlend);
            // The null check covers only a null ClientDataAccess.
            var uow = ServerFactory.ClientDataAccess;
            // The blend is already in Blends when its own children are fetched, so any fetched
            // updates can be routed to it.
            uow?.FetchUnitOfWork(newBlend);
            break;
          case "FluidDataValue":
            FluidDisplayItem item = new FluidDisplayItem(this, itemMsg);
            item.ProcessDirtyItemMsg(itemMsg);
            // Let's correctly separate them
            switch (item.Section)
            {
              case @"Parameters":
                FluidParameterDisplayItems.Add(item);
                break;
              case @"StartingValues":
                FluidStartingValueDisplayItems.Add(item); 
                break;
              case @"Methods":
                FluidMethodDisplayItems.Add(item);
                break;
              case @"Equilibrium":
                FluidEquilibriumMethodDisplayItems.Add(item);
                break;
              case @"Properties":
                FluidPropertyMethodDisplayItems.Add(item);
                break;
              case @"Transport":
                FluidTransportDisplayItems.Add(item);
                break;
              case @"Models":
                FluidModelDisplayItems.Add(item);
                break;
            }
            break;
          case "GraphicalObject":
            // The name is set on the message itself before the lookup, so later readers of this
            // message see "MyCanvas" too.
            if (itemMsg.Name == null)
              itemMsg.Name = "MyCanvas";
            // An existing graphical object is reused instead of being duplicated when the same id
            // arrives again.
            IGraphicalObject graphicalObject = GetGraphicalObject(itemMsg.ObjectId);
            if (graphicalObject == null)
            {
              graphicalObject = new GraphicalObject(this, itemMsg);
              GraphicalObjects.Add(graphicalObject);
            }
            graphicalObject.ProcessDirtyItemMsg(itemMsg);
            break;
        }
      }
    }

    /// <summary>
    /// Request server side validation of the fluidType
    /// </summary>
    /// <param name="fluidTypeTemplate">The template fluid that will be used for comparision</param>
    /// <returns>returns true if update was sent to the server</returns>
    public bool RequestServerValidation(IFluidType fluidTypeTemplate)
    {
      bool bResult = false;
      if (ServerFactory.ClientDataModel != null)
      {
        // The keys are case-insensitive. fluidTypeTemplate must not be null, since its full key
        // name is read here.
        Messages.ItemMsg itemMsg = UowUtilities.CreateItemMsgWithStrings(this, new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
          {"Validation", fluidTypeTemplate.PrimaryKeyInfo.FullName},
          {"CanEditLibrary", UowUtilities.CanEditLibraryAsUow()}
        });

        Messages.UnitOfWorkMsg work = this.CreateUowMsg();
        work.DirtyItems = new [] { itemMsg };
        // This is not awaited, so the return value reports that the message was sent, not the
        // result of validation.
        ServerFactory.ClientDataAccess.UpdateUnitOfWork(work);
        bResult = true;
      }
      return bResult;
    }

    #endregion

    #region IDataExtension
    private readonly IDataExtension fluidDataExtension = new DataExtension();

    #region IDataExtension Members

    /// <summary>
    /// Gets the collection of data extensions.
    /// </summary>-
    /// <value>
    /// The data extensions.
    /// </value>
    public IReadOnlyDictionary<Type, object> DataExtensions
    {
      get { return fluidDataExtension.DataExtensions; }
    }

    /// <summary>
    /// Gets the named data extension.
    /// </summary>-
    /// <value>
    /// The named data extension.
    /// </value>
    public IReadOnlyDictionary<string, object> NamedDataExtensions
    {
      get { return fluidDataExtension.NamedDataExtensions; }
    }

    /// <summary>
    /// Adds the data extension.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="dataExtension">The data extension.</param>
    public void AddExtension<T>(T dataExtension) where T : class
    {
      fluidDataExtension.AddExtension(dataExtension);
    }

    /// <summary>
    /// Gets the data extension.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <returns></returns>
    public T GetExtension<T>() where T : class
    {
      return fluidDataExtension.GetExtension<T>();
    }
    #endregion

    #endregion 

    #region IFluidType Members

    private IFluidTypeMethodData fluidTypeMethodData;
    /// <summary>
    /// Gets the data corresponding to the fluidTypeMethodsData.
    /// </summary>
    /// <value>
    /// The fluidtype method data.
    /// </value>
    public IFluidTypeMethodData FluidTypeMethodData
    {
      get => fluidTypeMethodData;
      private set => SetProperty(ref fluidTypeMethodData, value);
    }

    private IList<IAggregatePropertyData> propertyData;
    /// <summary>
    /// Gets the data corresponding to the temperature dependent aggregated data.
    /// </summary>
    public IList<IAggregatePropertyData> AggregatedData
    {
      get => propertyData;
      private set => SetProperty(ref propertyData, value);
    }
    /// <summary>
    /// Module to populate the <see cref="IFluidTypeMethodData"/> object.
    /// </summary>
    public void SetupFluidTypeMethodData()
    {
      // Null or empty JSON sets the data to null rather than keeping stale data. Malformed JSON
      // throws a JsonException from Newtonsoft.
      FluidTypeMethodData = !string.IsNullOrEmpty(fluidTypeMethodDataJson) ? JsonConvert.DeserializeObject<FluidTypeMethodData>(fluidTypeMethodDataJson) : null;
    }
    
    /// <summary>
    /// Module to populate the TemperatureDependent Aggregate Data
    /// </summary>
    public void SetupFluidTypeTemperatureDependentAggregateData()
    {
      var fluidTypeAggregateData = !string.IsNullOrEmpty(temperatureDependentProperty)
        ? JsonConvert.DeserializeObject<IList<AggregatePropertyData>>(temperatureDependentProperty)
        : null;
      
      // Throws when TemperatureDependentProperty is null or empty, so call this only after the
      // server has marshaled a value. The JSON must hold at least two entries, because entry 1 is
      // read next and a shorter list throws ArgumentOutOfRangeException.
      AggregatedData = (fluidTypeAggregateData ?? throw new InvalidOperationException()).Cast<IAggregatePropertyData>().ToList();

      // Setting up the Plot Data for the Chart
      if (AggregatedData[1].AttributeData.Count > 0)
      {
        var plotData = AggregatedData[1].AttributeData[0].GetPlotData("TempPropertyChartData");
        if (plotData.HasValues)
        {
          PlotData = plotData;
          return;
        }
      }
      // An empty plot result still replaces the old data with an empty array, so the chart never
      // keeps plot data from an earlier property.
      PlotData = new JArray();
    }

    private IFluidTypeBipData fluidTypeBipData;

    /// <summary>
    /// Gets the data corresponding to the fluidTypeBipData.
    /// </summary>
    /// <value>
    /// The fluidtype Bip Data.
    /// </value>
    public IFluidTypeBipData FluidTypeBipData
    {
      get => fluidTypeBipData;
      private set => SetProperty(ref fluidTypeBipData, value);
    }

    private IFluidTypePropertyBipData fluidTypePropertyBipData;

    /// <summary>
    /// Gets the data corresponding to the highest level of fluidTypeBipData.
    /// </summary>
    /// <value>
    /// The complete Bip Data.
    /// </value>
    public IFluidTypePropertyBipData FluidTypePropertyBipData
    {
      get => fluidTypePropertyBipData;
      private set => SetProperty(ref fluidTypePropertyBipData, value);
    }


    /// <summary>
    /// Module to unpack the <see cref="IFluidTypeBipData"/> object.
    /// </summary>
    public void SetupFluidTypeBipData ()
    {
      // This reads the backing field, not a parameter, and stores only the inner
      // BinaryParameterInfoData. FluidTypePropertyBipData is left untouched, unlike the overload
      // below.
      var property =  !string.IsNullOrEmpty(fluidTypeBipDataJson) ? JsonConvert.DeserializeObject<FluidTypePropertyBipData>(fluidTypeBipDataJson) : null;
      FluidTypeBipData = property?.BinaryParameterInfoData;
    }

    /// <summary>
    /// Module to unpack the <see cref="IFluidTypeBipData"/> object.
    /// </summary>
    public void SetupFluidTypeBipData (string jsonString)
    {
      // The caller must pass non-empty JSON: a null string throws, and the setter guards against
      // that.
      FluidTypePropertyBipData =  JsonConvert.DeserializeObject<FluidTypePropertyBipData>(jsonString);
    }

    private bool methodData;
    /// <summary>
    /// Gets a value indicating whether this instance contains method data.
    /// </summary>
    /// <value>
    ///   <c>true</c> if this instance has method data; otherwise, <c>false</c>.
    /// </value>
    public bool MethodData
    {
      get => methodData;
      private set => SetProperty(ref methodData, value);
    }

    private OverriddenBipData overrideData;

    /// <summary>
    /// Gets or sets the overridden data.
    /// </summary>
    /// <value>
    /// The overridden data.
    /// </value>
    public OverriddenBipData OverriddenData
    {
      get => overrideData;
      private set => SetProperty(ref overrideData, value);
    }

    /// <summary>
    /// Module to clear the method data for a fluid type.
    /// </summary>
    public void ClearMethodData()
    {
      // These writes go to the fields, bypassing the setters, so no PropertyChanged is raised and
      // the derived objects (FluidTypeMethodData, FluidTypeBipData) keep their last values until
      // the Setup methods run again.
      methodDataSectionMethods = null;
      fluidTypeMethodDataJson = null;
      fluidTypeBipDataJson = null;
      methodData = false;
    }

    /// <summary>
    /// Module to clear the Pure component data for a fluid type.
    /// </summary>
    public void ClearPureComponentData()
    {
      // This also clears ConstantProperty, which shares this field. No notification is raised.
      temperatureDependentProperty = null;
    }


    private string fluidTypeMethodDataJson;
    /// <summary>
    /// Gets or sets the FluidTypeMethodData as a json string
    /// </summary>
    [MarshalKey] public string FluidTypeMethodDataJson
    {
      get => fluidTypeMethodDataJson;

      set
      {
        // MethodData becomes true only when both JSON strings are non-empty. Clearing either
        // string here never sets it back to false; ClearMethodData does that, and it does so
        // without notification.
        if (SetProperty(ref fluidTypeMethodDataJson, value) && !string.IsNullOrEmpty(fluidTypeMethodDataJson)
          && !string.IsNullOrEmpty(fluidTypeBipDataJson))
        {
          MethodData = true;
          // This raises a second notification after the one SetProperty may already have raised.
          OnPropertyChanged(nameof(MethodData));
        }
      }
    }

    private string fluidTypeBipDataJson;
    /// <summary>
    /// Gets or sets the FluidTypeBipData as a json string
    /// </summary>
    [MarshalKey]
    public string FluidTypeBipDataJson
    {
      get => fluidTypeBipDataJson;
      set
      {
        // The BIP object is rebuilt from every non-empty value before the flag checks below,
        // because those checks read FluidTypePropertyBipData.
        if (SetProperty(ref fluidTypeBipDataJson, value) && !string.IsNullOrEmpty(fluidTypeBipDataJson))
        {
          SetupFluidTypeBipData (fluidTypeBipDataJson);
          // Set the methodData Flag here
          if (!string.IsNullOrEmpty(fluidTypeMethodDataJson))
          {
            ExplicitlySetMethodDataFlag();
          }
          else
          {
            // Without method JSON, the flag is still set for the eNRTL group (case-insensitive) or
            // when any binary-parameter key is in AlphaParameterMethods.MethodList. Otherwise the
            // flag is left as it was.
            if (!string.IsNullOrEmpty(FluidTypePropertyBipData.Group) && FluidTypePropertyBipData.Group.Equals("eNRTL", StringComparison.OrdinalIgnoreCase))
            {
              ExplicitlySetMethodDataFlag();
            }
            else
            {
              // This assumes the nested BinaryParameterInfoData and its dictionary are not null in
              // the deserialized JSON.
              if (FluidTypePropertyBipData.BinaryParameterInfoData.BinaryParameterInfoData.Keys.Any(a => AlphaParameterMethods.MethodList.Contains(a, StringComparer.OrdinalIgnoreCase)))
              {
                ExplicitlySetMethodDataFlag();
              }
            }
          }
          
        }
      }
    }

    private void ExplicitlySetMethodDataFlag()
    {
      // Clearing the field directly lets the MethodData setter see a false to true change, so
      // listeners are notified even when the flag was already true.
      if(methodData)
      {
        methodData = false;
      }
      
      MethodData = true;
    }

    private string temperatureDependentProperty;
    /// <summary>
    /// Gets or sets the TemperatureDependent Aggregate Data
    /// </summary>
    [MarshalKey]
    public string TemperatureDependentProperty
    {
      get => temperatureDependentProperty;
     
      set => SetProperty(ref temperatureDependentProperty, value);
    }

    private JArray plotData = new JArray();

    public JArray PlotData
    {
      get => plotData;
      set => SetProperty(ref plotData, value);
    }

    /// <summary>
    /// Gets or sets the ConstantProperty as a comma seperated values
    /// </summary>
    [MarshalKey]
    public string ConstantProperty
    {
      // Shares its backing field with TemperatureDependentProperty, so setting either one
      // overwrites the other. ClearPureComponentData clears both.
      get => temperatureDependentProperty;

      set => SetProperty(ref temperatureDependentProperty, value);
    }

    /// <summary>
    /// Gets the display items for  Parameters.
    /// </summary>
    [NotNull] public SimObjectCollection<IFluidDisplayItem> FluidParameterDisplayItems { get; } = new SimObjectCollection<IFluidDisplayItem>();

    /// <summary>
    /// Gets the display items for  Starting Parameters.
    /// </summary>
    [NotNull] public SimObjectCollection<IFluidDisplayItem> FluidStartingValueDisplayItems { get; } = new SimObjectCollection<IFluidDisplayItem>();

    /// <summary>
    /// Gets the display items for  Models.
    /// </summary>
    [NotNull] public SimObjectCollection<IFluidDisplayItem> FluidModelDisplayItems { get; } = new SimObjectCollection<IFluidDisplayItem>();

    /// <summary>
    /// Gets the display items for  Methods.
    /// </summary>
    [NotNull] public SimObjectCollection<IFluidDisplayItem> FluidMethodDisplayItems { get; } = new SimObjectCollection<IFluidDisplayItem>();

    /// <summary>
    /// Gets the display items for  Equilibrium Methods.
    /// </summary>
    [NotNull] public SimObjectCollection<IFluidDisplayItem> FluidEquilibriumMethodDisplayItems  { get; }= new SimObjectCollection<IFluidDisplayItem>();

    /// <summary>
    /// Gets the display items for  Property Methods.
    /// </summary>
    [NotNull] public SimObjectCollection<IFluidDisplayItem> FluidPropertyMethodDisplayItems  { get; }= new SimObjectCollection<IFluidDisplayItem>();

    /// <summary>
    /// Gets the display items for  Transport Methods.
    /// </summary>
    [NotNull] public SimObjectCollection<IFluidDisplayItem> FluidTransportDisplayItems   { get; }= new SimObjectCollection<IFluidDisplayItem>();

    private bool reordered;

    /// <summary>
    /// Gets or sets the boolean value for reorder
    /// </summary>
    [MarshalKey]
    public bool Reorder
    {
      get => reordered;
      set
      {
        // Resetting the field first makes SetProperty always see a change when the value is true,
        // so every server Reorder=true raises PropertyChanged, even twice in a row. Setting it to
        // false raises nothing once the field is already false.
        reordered = false;
        SetProperty(ref reordered, value);
      }
    }

    private bool rename;

    /// <summary>
    /// Gets or sets the boolean value for rename
    /// </summary>
    [MarshalKey]
    public bool Rename
    {
      get => rename;
      set
      {
        // Same pattern as Reorder: every Rename=true raises a notification, because the field is
        // forced to false before the set.
        rename= false;
        SetProperty(ref rename, value);
      }
    }
    private bool isTemperatureDependentPropertyOverridden;

    /// <summary>
    /// Gets or sets if the temperature dependent property has been changed
    /// </summary>
    [MarshalKey]
    public bool IsTemperatureDependentPropertyOverridden
    {
      get => isTemperatureDependentPropertyOverridden;
      set => SetProperty(ref isTemperatureDependentPropertyOverridden, value);
    }

    /// <summary>
    /// Updates the overriden data in Methods.
    /// </summary>
    /// <param name="items">The items.</param>
    internal void UpdateMethodOverridenData(Messages.ItemMsg[] items)
    {
      if (items.Length != 0)
      {
        // Only the first item of the batch is checked for override or reorder keys. Later items
        // are never consulted for them.
        Messages.ItemMsg item = items[0];

        // atleast an update was sent, this should only be used for the case where a method is madeoveridden.
        if (item.Strings != null && item.Strings.TryGetValue("ComponentPairKey", out string value))
        {
          var data = new OverriddenBipData
          {
            ComponentPairKey = value, 
            BipParameterName = items[0].Strings["BipParameterName"],
            MethodName = items[0].Strings["MethodName"]
          };
           // atleast an update was sent
           // Setting the Overridden data here to send to the properties for generation of the methods tab
           OverriddenData = data;
        }
      }
    }

    /// <summary>
    /// Refreshes the temperature dependent data.
    /// </summary>
    /// <param name="items">The items.</param>
    private void RefreshTemperatureDependentData(Messages.ItemMsg[] items)
    {
      if (items.Length != 0)
      {
        Messages.ItemMsg item = items[0];

        if (item.Bools != null && item.Bools.TryGetValue("Reorder", out bool newValue))
        {
          Reorder = newValue;
        }
         
        if (item.Strings != null)
        {
          // Only the key's presence matters; its value is ignored. Rename is never set false here.
          if (item.Strings.ContainsKey("Rename"))
          {
            Rename = true;
          }
        }
      }
    }

    /// <summary>
    /// Names of the model properties.
    /// </summary>
    public static readonly IReadOnlyList<string> ModelProperties = new[] { ".ReactionModel", ".StateModel" };

    /// <summary>
    /// This is static, so all instances share one property map of the [MarshalKey] members used by
    /// the ProcessDirty overrides.
    /// </summary>
    private static readonly Marshaler Marshaler =
      new Marshaler(typeof(FluidType));

    #endregion
  }
}
