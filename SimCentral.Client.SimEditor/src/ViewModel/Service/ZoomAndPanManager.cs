using System.ComponentModel.Composition;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Syncfusion.UI.Xaml.Diagram;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// The zoom and pan of one editor's canvas (NonShared), which the ribbon's canvas group, the main layout and the
    /// editor's double tap ask the editor for: zoom in and out by a fifth, back to 100 %, fit to page through the
    /// diagram's commands, and panning as the canvas's tool, shown on the ribbon's pan toggle.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ZoomAndPanManager : ISimEditorPlugin, IZoomAndPan
    {
        private const double ZoomFactor = 0.2;

        private readonly IClientDataModel clientDataModel;
        private ISimCanvas canvas;
        private Tool tool;
        private bool isPanEnabled;

        [ImportingConstructor]
        public ZoomAndPanManager(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.canvas = canvas;
            tool = canvas.Tool;
            ZoomInCommand = new DelegateCommand(_ => Zoom(new ZoomPositionParameter { ZoomCommand = ZoomCommand.ZoomIn, ZoomFactor = ZoomFactor }));
            ZoomOutCommand = new DelegateCommand(_ => Zoom(new ZoomPositionParameter { ZoomCommand = ZoomCommand.ZoomOut, ZoomFactor = ZoomFactor }));
            ZoomResetCommand = new DelegateCommand(_ => Zoom(new ZoomPositionParameter { ZoomCommand = ZoomCommand.Zoom, ZoomTo = 1 }));
            FitToPageCommand = new DelegateCommand(_ => canvas.Info.Commands.FitToPage.Execute(null));
        }

        public ICommand ZoomInCommand { get; private set; }

        public ICommand ZoomOutCommand { get; private set; }

        public ICommand ZoomResetCommand { get; private set; }

        public ICommand FitToPageCommand { get; private set; }

        /// <summary>While on, a drag on the canvas pans it instead of selecting.</summary>
        public bool IsPanEnabled
        {
            get { return isPanEnabled; }
            set
            {
                isPanEnabled = value;
                canvas.Tool = value ? Tool.ZoomPan : tool;
                clientDataModel.IsTogglePanEnabled = value;
            }
        }

        private void Zoom(ZoomPositionParameter parameter)
        {
            canvas.Info.Commands.Zoom.Execute(parameter);
        }

        public void Dispose()
        {
            canvas = null;
        }
    }
}
