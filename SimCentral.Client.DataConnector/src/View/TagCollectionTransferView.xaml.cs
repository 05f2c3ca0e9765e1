/*
 * Floating pane for tag collection transfer. It keeps four injected services and builds a
 * TagCollectionTransferViewModel from them when the base pane calls GetViewModel. Unlike the
 * editor pane, it takes no file dialog, message or environment service.
 */
namespace SimCentral.Client.DataConnector.View
{
    using System;
    using System.ComponentModel.Composition;
    using Infragistics.Windows.DockManager;
    using SimCentral.Client.DataConnector.ViewModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.DataConnector.Resources;
    using SimCentral.Client.Utilities;
    using Ixvoto.Utilities.View;
    using Ixvoto.Utilities.ViewModel;

    /// <summary>
    /// Interaction logic for TagCollectionTransferView.xaml
    /// </summary>
    [ExportSimplePane("TagCollectionTransferView", "ReadWriteExternalDataTitle", typeof(DataConnectorResources), InitialPaneLocation.DockableFloating, false, X = 280, Y = 190, DefaultHeight = 600, DefaultWidth = 400)]
    public partial class TagCollectionTransferView : PaneViewBase
    {
        private readonly IDispatcherInvoke dispatcher;
        /// <summary>
        /// Lazy, and shared with the base class under the pane id passed below.
        /// </summary>
        private readonly Lazy<ISharedPaneManagerServices> sharedPaneManagerServices;
        private readonly IClientDataModel dataModel;
        private readonly Lazy<IMonitoringService> monitoringService;

        /// <summary>
        /// The pane id given to the base must equal the ExportSimplePane name.
        /// </summary>
        [ImportingConstructor]
        public TagCollectionTransferView(IDispatcherInvoke dispatcher, Lazy<ISharedPaneManagerServices> sharedPaneManagerServices, IClientDataModel dataModel, Lazy<IMonitoringService> monitoringService)
            : base(sharedPaneManagerServices, "TagCollectionTransferView")
        {
            this.InitializeComponent();
            this.dispatcher = dispatcher;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.dataModel = dataModel;
            this.monitoringService = monitoringService;
        }

        /// <summary>
        /// Each call returns a new view model, so state lives in that instance and not in the view.
        /// </summary>
        protected override IxvotoViewModelBase GetViewModel()
        {
            // The lazy services are created here on first use and reused afterwards.
            return new TagCollectionTransferViewModel(this.dispatcher, this.dataModel, this.sharedPaneManagerServices.Value, this.monitoringService.Value);
        }
    }
}
