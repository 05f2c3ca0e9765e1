namespace SimCentral.Client.View.History
{
    using System.Windows;
    using System.Windows.Controls;
    using Ixvoto.Utilities;
    using Ixvoto.Utilities.DependencyContainer;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.View.Resources;
    using SimCentral.Client.ViewModel.History;

    /// <summary>
    /// Interaction logic for HistoryManagerView.xaml
    /// </summary>
    [IUIServices.UILayout.ExportSimplePane("HistoryManagerView", "HistoryManagerHeader", typeof(HistoryResources), Infragistics.Windows.DockManager.InitialPaneLocation.DockableFloating, false, X = 254d, Y = 178d, DefaultHeight = 200, DefaultWidth = 460)]
    public partial class HistoryManagerView : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the HistoryManagerView class.
        /// </summary>
        public HistoryManagerView()
        {
            DiagnosticUtilities.LogConstruction(this.GetType());

            this.InitializeComponent();

            this.Loaded += this.HistoryManagerViewLoaded;
            this.Unloaded += this.HistoryManagerViewUnloaded;
        }

        private void HistoryManagerViewUnloaded(object sender, RoutedEventArgs e)
        {
            // The direct cast throws if DataContext was replaced with another type; it relies on
            // the Loaded handler having set a HistoryManagerViewModel.
            HistoryManagerViewModel hmvm = (HistoryManagerViewModel)this.DataContext;
            // Cleanup happens on every unload, and a fresh view model is built on the next load,
            // so each load-unload pair owns exactly one view model.
            hmvm.CleanUp();
        }

        private void HistoryManagerViewLoaded(object sender, RoutedEventArgs e)
        {
            // A new view model is created on each load rather than once in the constructor,
            // because the previous one was cleaned up on unload.
            this.DataContext = new HistoryManagerViewModel(ServiceProvider.Instance.GetService<IClientDataModel>());
        }

        /// <summary>
        /// A Multiple or NumberOfPoints cell's edit goes to the view model as "Name Field Value", which sends it to the
        /// server; the cell's binding is one way, so the configuration keeps its value until the server answers.
        /// </summary>
        private void HistoryGridCellEditEnding(object sender, DataGridCellEditEndingEventArgs e)
        {
            if (e.EditAction == DataGridEditAction.Commit)
            {
                var configuration = (HistoryConfiguration)e.Row.Item;
                ((HistoryManagerViewModel)this.DataContext).UpdateConfigurationCommand.Execute(configuration.Name + " " + e.Column.SortMemberPath + " " + ((TextBox)e.EditingElement).Text);
            }
        }
    }
}
