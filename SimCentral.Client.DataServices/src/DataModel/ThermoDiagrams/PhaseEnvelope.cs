using Ixvoto.Utilities;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using System.ComponentModel.Composition;


namespace SimCentral.Client.DataServices.DataModel.ThermoDiagrams
{
  /// <summary>
  /// This is user created object for showing PhaseEnvelope
  /// </summary>
  [HelpReferenceMapping("PhaseEnvelope", "#908223", "Phase Envelopes")]
  public class PhaseEnvelope : ThermoDiagramExtended, IInternalPhaseEnvelope
  {
    
    #region data member
 
    /// <summary>
    /// Names the stream whose envelope is plotted; it is kept as a name string, not a reference to
    /// the stream object.
    /// </summary>
    private string streamConnectionName;
    #endregion

    #region construct/deconstruct
    /// <summary>
    /// Taking an IFlowsheet here guarantees the IFlowsheet cast in OwnerCollection succeeds.
    /// </summary>
    public PhaseEnvelope(IFlowsheet owner, string name)
      : base(owner, name, "PhaseEnvelope")
    {
    }
    #endregion

    #region Properties



    /// <summary>
    /// Gets the PhaseEnvelopes collection
    /// </summary>
    public override ISimObjectCollection OwnerCollection { get { return ((IFlowsheet)this.Owner).GetPhaseEnvelopes(); } }

    /// <summary>
    /// Gets and sets the Stream ConnectionName.
    /// </summary>
    public string StreamConnectionName
    {
      get
      {
        return streamConnectionName;
      }
      set
      {
        SetProperty(ref streamConnectionName, value, "StreamConnectionName");
      }
    }
   

    #endregion

  }

  /// <summary>
  /// Provides the extension methods to subscribe phase envelope plot data points.
  /// </summary>
  public static class PhaseEnvelopeHelper
  {
    public static void SubscribeIDataForPlot(this IMonitoringService service, IPhaseEnvelope curve)
    {
      // The cast throws InvalidCastException when the envelope passed in does not implement
      // IInternalPhaseEnvelope.
      service.GenericSubscribeIDataPoints((IInternalPhaseEnvelope)curve);
    }

    public static void UnsubscribeIDataForPlot(this IMonitoringService service, IPhaseEnvelope curve)
    {
      service.GenericUnsubscribeIDataPoints((IInternalPhaseEnvelope)curve);
    }
  }
}
