/*
 * Hosts a split pane registered with the shared pane manager as the "TemperatureDependentPlot"
 * floating pane. It ties the lifetime of a plot controller to the data context of its content
 * pane. When a non-null view model arrives, any previous controller is disposed and a new
 * TemperatureDependentPlotController is built over the tab control for the view model's fluid
 * type. When the data context is cleared, the controller is disposed and released.
 */
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.ThermoDiagrams;
using SimCentral.Client.Shell.ViewModel;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities.DependencyContainer;


namespace SimCentral.Client.Shell.View
{
    public partial class TemperatureDependantPlotPaneView : SplitPane, IPaneLayoutView
    {
        ThermoDiagramController thermoDiagramController = null;

        public TemperatureDependantPlotPaneView()
        {
            this.InitializeComponent();
            var paneManager = ServiceProvider.Instance.GetService<ISharedPaneManagerServices>();
            paneManager.InitializeFloatingPane("TemperatureDependentPlot", this);

            ContentPaneView.DataContextChanged += ContentPaneView_DataContextChanged;

        }



        private void ContentPaneView_DataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (ContentPaneView.DataContext != null)
            {
                // The data context is cast directly, so anything other than a
                // TemperatureDependantPlotPaneViewModel makes this line throw.
                var fluidType = ((TemperatureDependantPlotPaneViewModel) ContentPaneView.DataContext).FluidType;
                
                if (thermoDiagramController != null)
                {
                    // Disposing before replacing keeps only one controller bound to the tab
                    // control at a time.
                    thermoDiagramController.Dispose();
                }
                thermoDiagramController =  new TemperatureDependentPlotController(this.tabControl, fluidType);
            }
            else
            {
                thermoDiagramController.Dispose();
                thermoDiagramController = null;
            }
        }

        public ContentPane ContentPaneView { get { return ThermoDiagramChartPane; } }
        public SplitPane SplitPaneView { get { return this; } }

    }
    
}
