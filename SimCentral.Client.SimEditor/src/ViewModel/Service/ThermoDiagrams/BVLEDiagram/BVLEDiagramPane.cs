/*
 * Docked pane for BVLE diagrams, exported through MEF as one shared part under the key
 * "BVLEDiagram". CreateView builds a layout view and names its split pane and content pane from
 * the selected object's primary key. InitializeView then puts a new BVLEDiagramViewModel into that
 * content pane's DataContext. GetSimObjectFromPane, CheckEquality and CleanupDataModel read that
 * DataContext back as an IBVLEDiagramViewModel, and CleanupDataModel disposes it.
 */
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.Env;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.Utilities;
using System.ComponentModel.Composition;
using System.Windows;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.BVLEDiagram
{
    [PartCreationPolicy(CreationPolicy.Shared)]
    [BasePaneExport("BVLEDiagram")]
    public class BVLEDiagramPane : ThermoDiagramPane
    {
        [ImportingConstructor]
        public BVLEDiagramPane(XamDockManager dockManager,
            IMonitoringService monitoringService,
            IClientDataAccess clientDataAccess,
            IClientDataModel clientDataModel,
            IDispatcherInvoke dispatcher,
            IFileDialogService fileDialogService,
            ISystemEnvironment systemEnvironment,
            IDisplayMessageService displayMessageService) :
            base(dockManager, monitoringService, clientDataAccess, clientDataModel, dispatcher, fileDialogService, systemEnvironment, displayMessageService)
        {
            DefaultPaneName = "BVLEDiagram";
            SetLayoutInstance();
        }

        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            var view = new BVLEDiagramWindowLayoutView
            {
                Name = PaneManagerUtilities.GetSplitPaneName(LayoutHelper.DefaultSplitPanePrefix, selectedModel.PrimaryKey)
            };

            // Both names include the primary key but use different prefixes, so each diagram
            // object gets its own distinct pair of split pane and content pane names.
            view.BVLEDiagramPane.Name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey);

            return view;
        }

        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            var thermoDiagramView = (IThermoDiagramWindowLayoutView)view;

            // The view model reuses the pane's shared services, and switchViewFlag becomes its
            // IsViewMode.
            var bvleDiagramViewModel = new BVLEDiagramViewModel((IBVLEDiagram)selectedModel, ClientDataAccess, ClientDataModel, MonitoringService, Dispatcher, FileDialogService, SystemEnvironment, DisplayMessageService)
            {
                IsViewMode = switchViewFlag
            };

            thermoDiagramView.ContentPaneView.DataContext = bvleDiagramViewModel;
            thermoDiagramView.ThermoDiagramViewVisibility = Visibility.Collapsed;
        }

        protected override void CleanupDataModel(ContentPane contentPane)
        {
            // Dispose runs before the DataContext is cleared. The cast throws if the DataContext
            // holds another type, and a null DataContext fails at Dispose.
            IBVLEDiagramViewModel viewModel = (IBVLEDiagramViewModel)contentPane.DataContext;
            viewModel.Dispose();
            contentPane.DataContext = null;
        }

        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // The null-conditional returns null when the pane has no DataContext, for example
            // after CleanupDataModel cleared it. A DataContext of another type still throws on the
            // cast.
            return ((IBVLEDiagramViewModel)contentPane.DataContext)?.BVLEDiagram;
        }

        public override bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            // If the object used to search is a ISimulation type, we will search against its MainFlowsheet. The extra check is mostly used in the case where the SimObject is searched against its owner's Flowsheet object.
            if (simObject is ISimulation simulation)
            {
                // This compares references. Unlike GetSimObjectFromPane, a pane with a null
                // DataContext throws here.
                return ((IBVLEDiagramViewModel)pane.DataContext).BVLEDiagram.Owner == simulation.MainFlowsheet;
            }

            // Otherwise the pane matches only the exact diagram object, by reference.
            return ((IBVLEDiagramViewModel)pane.DataContext).BVLEDiagram == simObject;
        }
    }
}
