/*
 * Client-side model of one assay inside a blend, holding its assay type, blend ratio and status
 * values. Blend creates it from a server item message and later routes dirty items to it. Each
 * ProcessDirtyItemMsg override lets the base class handle the message first, then applies the
 * keyed values through a static Marshaler built for this type. Its owner collection is read from
 * the owning blend's BlendAssays.
 */
using Ixvoto.Utilities;
using NextGenServices.Proxy.ISimSessionService;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataMarshaling;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;

namespace SimCentral.Client.DataServices.DataModel
{
  public class BlendAssay : GraphicalContainer, IBlendAssay
  {
    #region Properties

    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "ToString is NotNull by definition")]
    public string AssayTypeStr
    {
      // Derived display text with no field of its own, computed from the raw server value on each
      // read.
      get { return FluidTypeMethodDataHelper.GetSimObjectTypeStr(assayTypeStrRaw); }
    }

    /// <summary>
    /// The server key AssayTypeStr lands here; a real change also notifies AssayTypeStr so the
    /// derived text is re-read.
    /// </summary>
    [MarshalKey("AssayTypeStr")]
    public string AssayTypeStrRaw
    {
      get { return assayTypeStrRaw; }
      set 
      {
        if (SetProperty(ref assayTypeStrRaw, value))
        {
          OnPropertyChanged("AssayTypeStr");
        }
      }
    }

    /// <summary>
    /// Filled from the message's Doubles by the doubles handler below.
    /// </summary>
    [MarshalKey]
    public double BlendRatio
    {
      get { return blendRatio; }
      set { SetProperty(ref blendRatio, value); }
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

    #endregion

    #region Constructors
    
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public BlendAssay(ISimObject owner, string name)
            : base(owner, name, @"BlendAssay")
        {
        }

    /// <summary>
    /// Unlike the name constructor, this passes no name to the base; the base receives the whole
    /// item instead.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
    public BlendAssay(ISimObject owner, Messages.ItemMsg item)
      : base(owner, @"BlendAssay", item)
    {
    }
    #endregion

    #region Variables
    private string assayTypeStrRaw;
    private double blendRatio;
    private bool status;
    private string statusTooltip;
    
    private static readonly Marshaler Marshaler = new Marshaler(typeof(BlendAssay));

    public override ISimObjectCollection OwnerCollection
    {
      get
      {
        // The owner must be an IBlend; the assert guards the cast below.
        AssertUtilities.IsKindOf(Owner, typeof(IBlend));
        return ((IBlend)Owner).BlendAssays;
      }
    }
    #endregion

    #region Methods
    public override void ProcessDirtyItemMsgBooleans(Messages.ItemMsg itemMsg)
    {
      base.ProcessDirtyItemMsgStrings(itemMsg);
      Marshaler.UnmarshalKeyedProperties(itemMsg.Bools, this);
    }

    public override void ProcessDirtyItemMsgDoubles(Messages.ItemMsg itemMsg)
    {
      base.ProcessDirtyItemMsgDoubles(itemMsg);
      // Doubles such as BlendRatio are set after the base class has processed the same message.
      Marshaler.UnmarshalKeyedProperties(itemMsg.Doubles, this);
    }

    public override void ProcessDirtyItemMsgStrings(Messages.ItemMsg itemMsg)
    {
      base.ProcessDirtyItemMsgStrings(itemMsg);
      Marshaler.UnmarshalKeyedProperties(itemMsg.Strings, this);
    }
    #endregion
  }
}
