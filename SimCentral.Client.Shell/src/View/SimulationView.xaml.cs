using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using SimCentral.Client.IUIServices;
using Microsoft.Win32;

using Ixvoto.Utilities.View;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shell.Base.View;
using SimCentral.Client.Shell.ViewModel;

namespace SimCentral.Client.Shell.View
{
  /// <summary>
  /// Class defines the View for simulations post login.
  /// </summary>
  public partial class SimulationView : IxvotoViewBase, IDialogService
  {
    public SimulationView()
    {
      InitializeComponent();
      Loaded += SimulationViewLoaded;
      Unloaded += SimulationViewUnloaded;
    }

    internal void SimulationViewUnloaded(object sender, RoutedEventArgs e)
    {
      var viewModel = (SimulationViewModel)((IxvotoViewBase)sender).ViewModel;

      if (viewModel.ClientDataModel.ActiveSimulation != null
          && viewModel.ClientDataModel.ActiveSimulation == viewModel.RelatedSimulation)
      {
        viewModel.ClientDataModel.ActiveSimulation.IsSimulationActive = false;
      }

      // Detaches the canvas so it can be re-hosted when the view loads again.
      CanvasTemplate.Content = null;
    }

    internal void SimulationViewLoaded(object sender, RoutedEventArgs e)
    {
      var viewModel = (SimulationViewModel)((IxvotoViewBase)sender).ViewModel;
      if (viewModel.CanvasTemplate != null)
      {
        var canvas = viewModel.CanvasTemplate;

        // Makes this view's simulation the active one; only the view that owns the active
        // simulation deactivates it when it unloads.
        viewModel.ClientDataModel.ActiveSimulation = viewModel.RelatedSimulation;
        viewModel.ClientDataModel.ActiveSimulation.IsSimulationActive = true;

        CanvasTemplate.Content = canvas;
        if (viewModel.MainFlowsheetViewModel != null
            && viewModel.MainFlowsheetViewModel.IsSelected)
        {
          // this trick seems required for IDMS drawings to draw when they are loaded in the IsSelceted = true state

          viewModel.MainFlowsheetViewModel.IsSelected = !viewModel.MainFlowsheetViewModel.IsSelected;
          // Toggling IsSelected twice raises two change notifications and leaves the value as it
          // was. This forces the drawing to refresh when it loads already selected.
          viewModel.MainFlowsheetViewModel.IsSelected = !viewModel.MainFlowsheetViewModel.IsSelected;
        }
      }
    }

    private void CanvasTemplateLoaded(object sender, RoutedEventArgs e)
    {
      var viewModel = (SimulationViewModel)((Control)sender).DataContext;
      viewModel.PropertyChanged += CanvasTemplateViewModelPropertyChanged;
    }

    private void CanvasTemplateUnloaded(object sender, RoutedEventArgs e)
    {
      var viewModel = (SimulationViewModel)((Control)sender).DataContext;

      // Unsubscribing here pairs with CanvasTemplateLoaded, so repeated loads never stack
      // handlers.
      viewModel.PropertyChanged -= CanvasTemplateViewModelPropertyChanged;
    }

    internal void CanvasTemplateViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      if (e.PropertyName == "MainFlowsheetViewModel")
      {
        var viewModel = (SimulationViewModel)sender;

        // A new flowsheet view model means a new canvas, so the active simulation is set again and
        // the new canvas is put in place.
        viewModel.ClientDataModel.ActiveSimulation = viewModel.RelatedSimulation;
        viewModel.ClientDataModel.ActiveSimulation.IsSimulationActive = true;

        CanvasTemplate.Content = viewModel.CanvasTemplate;
      }
    }

    # region IDialogService Members

    /// <summary>
    /// Brings up a dialog window to ask for confirmation with the user and returns the result
    /// </summary>
    /// <param name="text">Text to display on the dialog box.</param>
    /// <param name="caption">Caption to display on dialog box title bar.</param>
    /// <param name="buttons">Buttons to display on dialog box.</param>
    /// <param name="icon">Icon to display on dialog box.</param>
    /// <returns>The user response to the dialog box.</returns>
    public MessageBoxResult GetConfirmation(string text, string caption, MessageBoxButton buttons, MessageBoxImage icon)
    {
      // Hands off to the shared dialog service; this view does not show the dialog itself.
      return ShowDialogService.Instance.Value.GetConfirmation(text, caption, buttons, icon);
    }
    
    # endregion Members
  }
}
