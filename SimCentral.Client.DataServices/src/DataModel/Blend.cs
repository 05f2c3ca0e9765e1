/*
 * Client-side model of a blend that owns a collection of blend assays and keeps both in step with
 * server unit-of-work messages. Requests to create an assay or to process the assays become
 * unit-of-work messages that are sent through ServerFactory.ClientDataAccess. New, dirty, removed
 * and clean items then come back through the ProcessUnitOfWork overrides. Each override first lets
 * the base class handle the batch, then routes items by ItemType to this blend, to its BlendAssays
 * collection or to the owning fluid type. Keyed string and boolean properties are filled by a
 * static Marshaler built for the Blend type.
 */
using System;
using System.Collections.Generic;
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
  public class Blend : SimObject, IBlend
  {
    #region Constants

    /// <summary>
    /// Property name used in the property-change unit of work that ProcessBlendAssays sends with an
    /// empty string value.
    /// </summary>
    const string ProcessAssay = "ProcessAssay";

    #endregion

    #region Methods

    /// <summary>
    /// Requests a BlendAssay with no model type and no graphic values; the assay is added to
    /// BlendAssays by ProcessUnitOfWorkNewItems once its item arrives from the server.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> CreateBlendAssay()
    {
      return await CreateObject("BlendAssay", null, null, null, null); 
    }

    /// <summary>
    /// Returns false without sending anything when there is no client data model or when
    /// GenerateUowForCreate yields null; true only means the message was handed to
    /// UpdateUnitOfWork, not that the object exists yet.
    /// </summary>
    private async System.Threading.Tasks.Task<bool> CreateObject(string objType, string modelType, IReadOnlyDictionary<string, double> graphicDoubles, IReadOnlyDictionary<string, string> graphicStrings, IReadOnlyDictionary<string, bool> graphicBooleans)
    {
      if (ServerFactory.ClientDataModel != null)
      {
        Messages.UnitOfWorkMsg creationUow = GenerateUowForCreate(objType, modelType, graphicDoubles, graphicStrings, graphicBooleans, null);

        if (creationUow != null)
        {
          await ServerFactory.ClientDataAccess.UpdateUnitOfWork(creationUow);
          return true;
        }
      }

      return false;
    }

    /// <summary>
    /// Unlike CreateObject, this does not check ServerFactory.ClientDataModel before building the
    /// message; it returns false only when no unit of work could be generated.
    /// </summary>
    public async System.Threading.Tasks.Task<bool> ProcessBlendAssays()
    {
      var processUow = GenerateUowForPropertyChange(ProcessAssay, string.Empty);

      if (processUow != null)
      {
        await ServerFactory.ClientDataAccess.UpdateUnitOfWork(processUow);
        return true;
      }

      return false;
    }

    public override void ProcessUnitOfWork(Messages.UnitOfWorkMsg work)
    {
      base.ProcessUnitOfWork(work);
    }

    public override void ProcessUnitOfWorkNewItems(Messages.ItemMsg[] items)
    {
      base.ProcessUnitOfWorkNewItems(items);

      foreach (Messages.ItemMsg item in items)
      {
        // The id check keeps a BlendAssay from being added twice, which matters because clean
        // items are also routed here; items of other types get nothing beyond the base call.
        if (item.ItemType == @"BlendAssay" && BlendAssays.GetSimObject(item.ObjectId) == null)
        {
          // The assay is filled from the same message before it is added, so it enters the
          // collection with its properties already set.
          BlendAssay newBlendAssay = new BlendAssay(this, item);
          newBlendAssay.ProcessDirtyItemMsg(item);
          BlendAssays.Add(newBlendAssay);
        }
      }
    }

    public override void ProcessUnitOfWorkDirtyItems(Messages.ItemMsg[] items)
    {
      base.ProcessUnitOfWorkDirtyItems(items);

      foreach (Messages.ItemMsg item in items)
      {
        // Dirty items are routed by type: assays go to the collection, which finds the matching
        // assay; this blend's own item comes back to itself; fluid-type items go to the owner,
        // which the cast requires to implement IFluidType. Other types are ignored here.
        switch (item.ItemType)
        {
          case @"BlendAssay":
            this.BlendAssays.ProcessUnitOfWorkDirtyItems(item);
            break;

          case @"Blend":
            ProcessDirtyItemMsg(item);
            break;

          case @"FluidType":
            ((IFluidType)Owner).ProcessDirtyItemMsg(item);
            break;
        }
      }
    }

    public override void ProcessUnitOfWorkRemovedItems(Messages.ItemMsg[] items)
    {
      base.ProcessUnitOfWorkRemovedItems(items);

      foreach (Messages.ItemMsg item in items)
      {
        // Only BlendAssay items are removed from the collection; items of any other type get no
        // handling beyond the base call above.
        if (item.ItemType == @"BlendAssay")
        {
          BlendAssays.ProcessRemovedItems(item);
        }
      }
    }

    /// <summary>
    /// Clean items are treated as new; a BlendAssay already present under the same id is not
    /// added again.
    /// </summary>
    public override void ProcessUnitOfWorkCleanItems(Messages.ItemMsg[] items)
    {
      base.ProcessUnitOfWorkCleanItems(items);
      // The base call runs first, so the base class sees the clean items before any assays are
      // built from them.
      ProcessUnitOfWorkNewItems(items);
    }

    public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
    {
      // Booleans such as Status and HasProcessingError are applied without a base call, unlike
      // strings below.
      Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
    }

    public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
    {
      //nothing here
    }

    public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
    {
      // The base handles its own strings first; the Marshaler then sets this type's keyed
      // properties, e.g. an entry keyed CutSetTypeStr goes to CutSetTypeStrRaw.
      base.ProcessDirtyItemMsgStrings(itemMsg);
      Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
    }

    public override void UpdatePrimaryKey()
    {
      base.UpdatePrimaryKey();
      // Keys of the child assays are refreshed after this blend's own key.
      BlendAssays.UpdatePrimaryKeys();
    }
    #endregion

    #region Properties

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "ToString is NotNull by definition")]
    public string CutSetTypeStr
    {
      // Display text with no field of its own, derived from the raw value on each read.
      get { return FluidTypeMethodDataHelper.GetSimObjectTypeStr(cutSetTypeStrRaw); }
    }

    /// <summary>
    /// The server key CutSetTypeStr lands on this raw property; a real change also raises
    /// PropertyChanged for CutSetTypeStr so bindings to the derived text re-read it.
    /// </summary>
    [MarshalKey("CutSetTypeStr")]
    public string CutSetTypeStrRaw
    {
      get { return cutSetTypeStrRaw; }
      set 
      {
        if (SetProperty(ref cutSetTypeStrRaw, value))
        {
          OnPropertyChanged("CutSetTypeStr");
        }
      }
    }

    [MarshalKey]
    public string Prefix
    {
      get { return prefix; }
      set { SetProperty(ref prefix, value); }
    }

    [MarshalKey]
    public string BlendBasis
    {
      get { return blendBasis; }
      set { SetProperty(ref blendBasis, value); }
    }

    [MarshalKey]
    public bool Status
    {
      get { return status; }
      set { SetProperty(ref status, value); }
    }

    [MarshalKey]
    public string StatusTooltip
    {
      get { return statusTooltip; }
      set { SetProperty(ref statusTooltip, value); }
    }

    [MarshalKey]
    public bool IsMismatchWithLastBlendProcess
    {
      get { return isMismatchWithLastBlendProcess; }
      set { SetProperty(ref isMismatchWithLastBlendProcess, value); }
    }

    [MarshalKey]
    public bool HasProcessingError
    {
      get { return hasProcessingError; }
      set { SetProperty(ref hasProcessingError, value); }
    }
    #endregion

    #region Constructors
    
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public Blend(ISimObject owner, string name)
            : base(owner, name, @"Blend")
        {
        }

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public Blend(ISimObject owner, Messages.ItemMsg item)
      : base(owner, item.Name, @"Blend", item)
    {
      // Runs after the base constructor call has already read item.Name, so a null item fails
      // there before this assert.
      AssertUtilities.IsNotNull(item);
    }
    #endregion

    #region Fields

    /// <summary>
    /// Created empty with the blend and filled by the unit-of-work handlers above.
    /// </summary>
    public SimObjectCollection<IBlendAssay> BlendAssays { get; } = new SimObjectCollection<IBlendAssay>();

    /// <summary>
    /// One Marshaler shared by all Blend instances, built from the Blend type's keyed properties.
    /// </summary>
    private static readonly Marshaler Marshaler = new Marshaler(typeof(Blend));

    private string prefix;
    private string blendBasis;
    private string cutSetTypeStrRaw;
    private bool status;
    private string statusTooltip;
    private bool isMismatchWithLastBlendProcess;
    private bool hasProcessingError;

    public override ISimObjectCollection OwnerCollection { get { throw new NotImplementedException(); } }
    #endregion
  }
}
