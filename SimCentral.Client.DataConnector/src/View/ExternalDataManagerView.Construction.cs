namespace SimCentral.Client.DataConnector.View
{
    using System;
    using System.ComponentModel.Composition;
    using SimCentral.Client.DataConnector.ViewModel;
    using SimCentral.Client.IUIServices.UILayout;

    /// <summary>
    /// The pane's construction: the view model is made by MEF (a new one each time the pane is
    /// loaded without one) and dropped when the pane is unloaded and no longer shown.
    /// </summary>
    public partial class ExternalDataManagerView
    {
        [ImportingConstructor]
        public ExternalDataManagerView(Lazy<ISharedPaneManagerServices> sharedPaneManagerServices, ExportFactory<ExternalDataManagerViewModel> viewModelFactory)
        {
            this.InitializeComponent();
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.extDataManagerViewModelFactory = () => viewModelFactory.CreateExport().Value;
            this.Loaded += this.ExternalDataManagerViewLoaded;
            this.Unloaded += this.ExternalDataManagerViewUnLoaded;
        }
    }
}
