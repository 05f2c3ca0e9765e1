using System.Windows;
using System.Windows.Controls;
using SimCentral.Client.ViewModel.AssayEditor;
using SimCentral.Client.ViewModel.ThermoDiagrams;

namespace SimCentral.Client.View.Assay
{
    public partial class AssayPreviewSectionView : UserControl
    {
        private AssayPreviewSectionController assayPreviewSectionController;
        private AssayEditorViewModel assaySetEditorViewModel;

        public ChartController ChartControl { get; }
        
        public AssayPreviewSectionView()
        {
            InitializeComponent();
            // The chart controller is built once per view and shared by every preview controller
            // created on data context changes.
            ChartControl = new ChartController(AssayPreviewChartTemplate.XamDataChart, AssayPreviewChartTemplate.Resources);
            DataContextChanged += AssayPreviewSectionViewDataContextChanged;
        }

        private void AssayPreviewSectionViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (DataContext == null)
            {
                // A null data context disposes the current controller; a new non-null context
                // disposes the old one before replacing it.
                assayPreviewSectionController?.Dispose();
                assayPreviewSectionController = null;
                return;
            }

            // Any non-null data context must be an AssayEditorViewModel, or the cast throws.
            assaySetEditorViewModel = (AssayEditorViewModel) DataContext;
            assayPreviewSectionController?.Dispose();
            // The table and chart are bound to the assay type at creation, so a new data context
            // is needed to pick up a different type.
            assayPreviewSectionController = new AssayPreviewSectionController(assaySetEditorViewModel.AssayType, AssayPreviewTableGrid, ChartControl);
            // Framework element picks up the style because we need to make it flow the ambient data context
            AssayPreviewChartTemplate.Legend.Style = (Style) Resources[@"LegendStyle"];
        }
    }
}
