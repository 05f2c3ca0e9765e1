namespace SimCentral.Client.ViewModel.AssayEditor
{
    using System.ComponentModel;
    using Ixvoto.Utilities;
    using Newtonsoft.Json.Linq;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.ViewModel.Grid;
    using SimCentral.Client.ViewModel.ThermoDiagrams;
    using Syncfusion.Windows.Controls.Grid;

    /// <summary>
    /// The assay editor's preview: the assay type's preview table (AssayPreviewTableAggregateData) in
    /// the grid and its preview plot (AssayPreviewPlotData, one chart of the plot engine) on the
    /// chart, both redrawn when the server sends new ones.
    /// </summary>
    public class AssayPreviewSectionController : GridController
    {
        private readonly IAssayType assayType;
        private PreviewPlotController plotController;

        public AssayPreviewSectionController(IAssayType assayType, GridControl gridView, ChartController chartControl)
            : base(gridView)
        {
            this.assayType = assayType;
            this.plotController = new PreviewPlotController(chartControl);
            this.assayType.PropertyChanged += this.AssayTypePropertyChanged;
            this.RefreshTableData();
            this.plotController.Draw(assayType.AssayPreviewPlotData);
        }

        public override TableAggregateData TableAggregateData => this.assayType.AssayPreviewTableAggregateData;

        private void AssayTypePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(IAssayType.AssayPreviewTableAggregateData):
                    this.RefreshTableData();
                    break;
                case nameof(IAssayType.AssayPreviewPlotData):
                    this.plotController?.Draw(this.assayType.AssayPreviewPlotData);
                    break;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            this.assayType.PropertyChanged -= this.AssayTypePropertyChanged;
            this.plotController?.Dispose();
            this.plotController = null;
        }

        /// <summary>
        /// Draws the one chart of the assay preview plot (no plot: an empty chart).
        /// </summary>
        private sealed class PreviewPlotController : BasePlotController
        {
            public PreviewPlotController(ChartController chartControl)
                : base(chartControl)
            {
            }

            public void Draw(JObject plot)
            {
                this.ParseJSon(plot == null ? null : new JArray(plot));
            }
        }
    }
}
