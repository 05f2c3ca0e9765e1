/*
 * Hosts the scenario editor pane and ties its view model's lifetime to WPF load and unload events
 * instead of to the constructor. On load it takes a ScenarioEditorViewModel from the service
 * provider if none is bound yet. On unload it cleans up and drops that view model only once the
 * shared pane manager reports the pane as hidden. The pane name checked is the same literal as the
 * export attribute's first argument.
 */
namespace SimCentral.Client.View.Scenarios
{
    using System;
    using System.ComponentModel.Composition;
    using System.Windows;
    using System.Windows.Controls;
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities.DependencyContainer;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.View.Resources;
    using SimCentral.Client.ViewModel.Scenarios;

    /// <summary> 
    /// Interaction logic for ScenarioEditorView.xaml
    /// </summary>
    [ExportSimplePane("ScenarioEditorView", "ScenarioEditorHeader", typeof(StringResources), InitialPaneLocation.DockableFloating, false, X = 284d, Y = 208d, DefaultHeight = 500d, DefaultWidth = 715d)]
    public partial class ScenarioEditorView : UserControl
    {
        /// <summary>
        /// Lazy, so the pane manager service is resolved on first use in the unload handler, not
        /// during construction.
        /// </summary>
        private readonly Lazy<ISharedPaneManagerServices> sharedPaneManagerServices;

        [ImportingConstructor]
        public ScenarioEditorView(Lazy<ISharedPaneManagerServices> sharedPaneManagerServices)
        {
            this.InitializeComponent();
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.Loaded += new RoutedEventHandler(this.ScenarioEditorViewLoaded);
            this.Unloaded += new RoutedEventHandler(this.ScenarioEditorViewUnloaded);
        }

        private void ScenarioEditorViewUnloaded(object sender, RoutedEventArgs e)
        {
            ScenarioEditorViewModel viewModel = this.DataContext as ScenarioEditorViewModel;
            // While the pane still counts as visible, the view model stays bound, and a later
            // Loaded finds it and reuses it.
            if ((viewModel != null) &&
                !this.sharedPaneManagerServices.Value.IsPaneVisible("ScenarioEditorView"))
            {
                viewModel.CleanUp();
                this.DataContext = null;
            }
        }

        private void ScenarioEditorViewLoaded(object sender, RoutedEventArgs e)
        {
            ScenarioEditorViewModel viewModel = this.DataContext as ScenarioEditorViewModel;
            // Loaded can fire more than once in WPF, so an existing view model is kept rather than
            // replaced.
            if (viewModel == null)
            {
                this.DataContext = ServiceProvider.Instance.GetService<ScenarioEditorViewModel>();
            }
        }
    }
}
