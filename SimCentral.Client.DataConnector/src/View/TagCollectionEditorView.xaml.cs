/*
 * Floating pane that hosts the tag collection editor. MEF injects the services once, and the view
 * stores them. When the base pane calls GetViewModel, the view builds a new
 * TagCollectionEditorViewModel from those services. The two lazy services are resolved only at
 * that point, so constructing the pane does not create them.
 */
namespace SimCentral.Client.DataConnector.View
{
    using System;
    using System.ComponentModel.Composition;
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataConnector.ViewModel;
    using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.IUIServices;
    using SimCentral.Client.IUIServices.UILayout;
    using SimCentral.Client.DataConnector.Resources;
    using SimCentral.Client.Utilities;
    using Ixvoto.Utilities.View;

    /// <summary>
    /// Interaction logic for TagCollectionEditorView.xaml
    /// </summary>
    [ExportSimplePane("TagCollectionEditorView", "TagCollectionEditorHeader", typeof(DataConnectorResources), InitialPaneLocation.DockableFloating, false, X = 280, Y = 190, DefaultHeight = 600, DefaultWidth = 400)]
    public partial class TagCollectionEditorView : PaneViewBase
    {
        private readonly IDispatcherInvoke dispatcher;
        /// <summary>
        /// Held as Lazy and also handed to the base class, so the pane manager is created only when
        /// it is first used.
        /// </summary>
        private readonly Lazy<ISharedPaneManagerServices> sharedPaneManagerServices;
        private readonly IClientDataModel dataModel;
        /// <summary>
        /// Also lazy; its Value is first read when the view model is built.
        /// </summary>
        private readonly Lazy<IMonitoringService> monitoringService;
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService displayMessageService;
        private readonly ISystemEnvironment environment;

        /// <summary>
        /// The base class receives the pane id this pane is exported under, so both use the same
        /// name.
        /// </summary>
        [ImportingConstructor]
        public TagCollectionEditorView(IDispatcherInvoke dispatcher, Lazy<ISharedPaneManagerServices> sharedPaneManagerServices, IClientDataModel dataModel, Lazy<IMonitoringService> monitoringService, IFileDialogService fileDialogService, IDisplayMessageService displayMessageService, ISystemEnvironment systemEnvironment)
            : base(sharedPaneManagerServices, "TagCollectionEditorView")
        {
            // Loads the XAML first; the remaining lines only store references.
            this.InitializeComponent();
            this.dispatcher = dispatcher;
            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.dataModel = dataModel;
            this.monitoringService = monitoringService;
            this.fileDialogService = fileDialogService;
            this.displayMessageService = displayMessageService;
            this.environment = systemEnvironment;
        }

        /// <summary>
        /// Override of the base pane's view-model hook; each call builds a new instance.
        /// </summary>
        protected override IxvotoViewModelBase GetViewModel()
        {
            // Reading Value on each Lazy creates the service on first access and returns the same
            // instance afterwards.
            return new TagCollectionEditorViewModel(this.dispatcher, this.dataModel, this.sharedPaneManagerServices.Value, this.monitoringService.Value, this.fileDialogService, this.displayMessageService, this.environment);
        }
    }
}
