using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities;
using Ixvoto.Utilities.View;
using SimCentral.Client.IUIServices.Ribbon;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.Ribbon;

namespace SimCentral.Client.SimEditor.View.Ribbon
{
    [GroupExtension("tabView", 900)]
    public partial class CanvasGroupView
    {
        /// <summary>
        /// MEF builds this group with its view model injected. The attribute places it on the
        /// "tabView" tab with order value 900.
        /// </summary>
        [ImportingConstructor]
        public CanvasGroupView(CanvasGroupViewModel viewModel)
        {
            InitializeComponent();

            DataContext = viewModel;
        }

        /// <summary>
        /// Runs in the tunnelling phase, so it sees clicks anywhere in the group before the buttons
        /// do.
        /// </summary>
        private void OnPreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var viewModel = (CanvasGroupViewModel)DataContext;
            // Does nothing unless pan mode is already on in the active flowsheet. The view model
            // and flowsheet plugin must be set for this test to run.
            if (viewModel.ActiveSimulationViewModel == null || !viewModel.ActiveSimulationViewModel.SelectedFlowsheetViewModel.GetPlugin<IZoomAndPan>().IsPanEnabled)
            {
                return;
            }

            // reset the canvas pan on click (not click and drag) to the ribbon button
            viewModel.ResetCanvasPanCommand.Execute(null);

            // does the click event come from the pan button or a child thereof?
            var button = (e.OriginalSource as DependencyObject).GetAncestorByType<System.Windows.Controls.Primitives.ToggleButton>();
            // Only the Pan toggle itself is stopped; the other buttons still get the click after
            // the pan reset.
            if (button != null && button.Equals(Pan))
            {
                // pan has already been reset, the toggling will be halted entirely
                e.Handled = true;
            }
        }
    }
}
