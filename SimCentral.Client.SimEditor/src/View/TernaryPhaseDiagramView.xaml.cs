using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities;
using SimCentral.Client.View.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using Infragistics.Controls.Charts;
using System.Windows.Media.Animation;
using SimCentral.Client.SimEditor.View.TernaryPlot;
using SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.TernaryPhaseDiagram;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// Interaction logic for TernaryPhaseDiagramView.xaml
    /// </summary>
    [HelpReferenceMapping("TernaryPhaseDiagramView", "#719012", "Configure a Ternary Phase Diagram")]
    [SuppressMessage("MetricsReloaded", "MetricsCyclomaticComplexity:Excessive Method Complexity", Justification = "not the same function")]
    public partial class TernaryPhaseDiagramView
    {
        private TernaryPhaseDiagramController ternaryPhaseDiagramController;
        private Ixvoto.Utilities.IExperimentalFeatures experimentalFeatures;

        /// <summary>
        /// Initializes a new instance of the <see cref="TernaryPhaseDiagramView"/> class.
        /// </summary>
        public TernaryPhaseDiagramView()
        {
            InitializeComponent();
            InitializeServices();
            NextGenHelpPageRouting.SetHelpPage(this, "TernaryPhaseDiagramView");
            // The controller is rebuilt on each non-null data context and disposed when the
            // context becomes null.
            DataContextChanged += TernaryPhaseDiagramDataContextChanged;
        }

        private void InitializeServices()
        {
            experimentalFeatures = DependencyContainer.ServiceProvider.GetService<Ixvoto.Utilities.IExperimentalFeatures>();
        }

        /// <summary>
        /// Adjust the new data context in the TernaryPhaseDiagram and the Ternary Component Grid
        /// </summary>
        private void TernaryPhaseDiagramDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext != null)
            {
                // The data context must implement ITernaryPhaseDiagramViewModel, or the cast
                // throws.
                ITernaryPhaseDiagramViewModel viewModel = (ITernaryPhaseDiagramViewModel)DataContext;

                ITernaryPhaseDiagram ternaryPhaseDiagram = viewModel.TernaryPhaseDiagram;
                // A new controller replaces any existing one, which is disposed first.
                ternaryPhaseDiagramController?.Dispose();
                ternaryPhaseDiagramController = new TernaryPhaseDiagramController(
                    TernaryPhasePlot,
                    MarkersGrid,
                    CompositionGrid,
                    ternaryPhaseDiagram,
                    experimentalFeatures,
                    this.Resources);
            }
            else
            {
                // Assumes a controller exists, that is, a non-null context was set earlier.
                ternaryPhaseDiagramController.Dispose();
                ternaryPhaseDiagramController = null;
            }
        }

        private void TernaryPhasePlot_OnMouseMove(object sender, MouseEventArgs e)
        {
            // Does nothing if the mouse moves over the plot before any data context has been set.
            ternaryPhaseDiagramController?.MoveCursor();
        }

    }
}
