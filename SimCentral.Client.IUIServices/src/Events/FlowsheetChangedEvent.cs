using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.IUIServices.Events
{
  /// <summary>
  /// This event is raised by the wrapper when the flowsheet has been changed (opened, etc.).
  /// The event can be used to reset the Default Layout of the window.
  /// </summary>
  public class FlowsheetChangedEvent
  {
    /// <summary>
    /// Gets or sets the GraphicalFlowsheet for which this event has been raised.
    /// </summary>
    public IGraphicalFlowsheet GraphicalFlowsheet { get; set; }
  }
}
