/*
 * Registers a floating dockable pane for editing an optimization set and creates its view model on
 * request. The composition container supplies the shared pane manager services, the client data
 * model and a lazily resolved monitoring service through the importing constructor. GetViewModel
 * combines these with the base class's PaneManagerServices into a new
 * OptimizationSetEditorViewModel.
 */
using System;
using System.ComponentModel.Composition;
using Ixvoto.Utilities.View;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.View.Resources;
using OptimizationSetResources = SimCentral.Client.View.Resources.OptimizationSetResources;
using SimCentral.Client.ViewModel;
using SimCentral.Client.ViewModel.OptimizationSet;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.View.OptimizationSet
{
    [ExportSimplePane(
        name: "OptimizationSetEditorView",
        header: "OptimizationSetEditorHeader",
        resourceType: typeof(OptimizationSetResources),
        initialPaneLocation: InitialPaneLocation.DockableFloating,
        useDefaults: false,
        X = 280,
        Y = 190,
        DefaultHeight = 500,
        DefaultWidth = 600)]
    public partial class OptimizationSetEditorView : PaneViewBase
    {
        /// <summary>
        /// Kept as Lazy, so the monitoring service is resolved only when GetViewModel reads its
        /// Value.
        /// </summary>
        private readonly Lazy<IMonitoringService> monitoringService;
        private readonly IClientDataModel dataModel;
        
        [ImportingConstructor]
        public OptimizationSetEditorView(Lazy<ISharedPaneManagerServices> sharedPaneManagerServices,
             IClientDataModel dataModel, Lazy<IMonitoringService> monitoringService)
            : base(sharedPaneManagerServices, "OptimizationSetEditorView")
        {
            this.InitializeComponent();
            this.dataModel = dataModel;
            this.monitoringService = monitoringService;
        }

        protected override IxvotoViewModelBase GetViewModel()
        {
            // Nothing here caches the result, so each call builds a separate view model instance.
            return new OptimizationSetEditorViewModel(dataModel, PaneManagerServices.Value, monitoringService.Value);
        }
    }
}
