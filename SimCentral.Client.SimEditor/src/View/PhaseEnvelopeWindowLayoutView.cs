using Ixvoto.Utilities;
using Ixvoto.Utilities.DependencyContainer;
using SimCentral.Client.IUIServices.UILayout;

namespace SimCentral.Client.SimEditor.View {
  /// <summary>
  /// Layout View for Phase Envelope
  /// </summary>
  public class PhaseEnvelopeWindowLayoutView : ThermoDiagramWindowLayoutView {
    #region Constructor
    /// <summary>
    /// Construct Phase Envelope Window Layout View
    /// </summary>
    public PhaseEnvelopeWindowLayoutView() {
      // This throws if ISharedPaneManagerServices is not yet registered in the service provider.
      ISharedPaneManagerServices sharedPaneManagerServices = ServiceProvider.Instance.GetService<ISharedPaneManagerServices>();
      sharedPaneManagerServices.InitializeFloatingPane("PhaseEnvelope", this);
      // The floating pane is set up with the "PhaseEnvelope" key before the view is created. A new
      // PhaseEnvelopeView is then made for each layout view.
      ContentPaneView.Content = new PhaseEnvelopeView();
    }
    #endregion
  }
}
