/*
 * Links the main layout's canvas designer pane to the simulation currently selected in its view
 * model, so that panning can be turned off when another pane is used.
 */
using SimCentral.Client.Shell.View;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.Shell.Helpers
{
    public class RibbonWindowHelper
    {
        private readonly MainLayoutView mainLayoutView;
        public RibbonWindowHelper(MainLayoutView mainLayoutView)
        {
            this.mainLayoutView = mainLayoutView;
        }
        public ISimulationViewModel SimulationViewModel => ((IMainLayoutViewModel)mainLayoutView.canvasDesignerPane.DataContext).SelectedSimViewModel;

        public void ResetCanvasPan(string paneName)
        {

            // This applies only when the named pane is not the canvas designer and a simulation is
            // selected.
            if (paneName != "canvasDesignerPane" && SimulationViewModel != null)
            {
                SimulationViewModel.ResetTogglePanning();
            }
        }
    }
}
