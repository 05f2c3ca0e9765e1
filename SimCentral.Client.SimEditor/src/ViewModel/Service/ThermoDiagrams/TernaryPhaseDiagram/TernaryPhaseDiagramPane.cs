using System.ComponentModel.Composition;
using System.Windows;
using Infragistics.Windows.DockManager;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel;
using SimCentral.Client.Utilities;
using SimCentral.Client.IUIServices.UILayout;
using Ixvoto.Utilities.Env;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.TernaryPhaseDiagram
{
    /// <summary>
    /// Class for TernaryPhaseDiagram Control
    /// </summary>
    [BasePaneExport("TernaryPhaseDiagram")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TernaryPhaseDiagramPane : ThermoDiagramPane
    {
        #region Constructor

        /// <summary>
        /// Creates the ternary phase diagram pane
        /// </summary>
        /// <param name="dockManager"></param>
        /// <param name="monitoringService"></param>
        /// <param name="clientDataAccess"></param>
        /// <param name="clientDataModel"></param>
        /// <param name="dispatcher"></param>
        /// <param name="fileDialogService"></param>
        /// <param name="systemEnvironment"></param>
        /// <param name="displayMessageService"></param>
        [ImportingConstructor]
        public TernaryPhaseDiagramPane(XamDockManager dockManager, IMonitoringService monitoringService, IClientDataAccess clientDataAccess, IClientDataModel clientDataModel, IDispatcherInvoke dispatcher, IFileDialogService fileDialogService, ISystemEnvironment systemEnvironment, IDisplayMessageService displayMessageService)
            : base(dockManager, monitoringService, clientDataAccess, clientDataModel, dispatcher, fileDialogService, systemEnvironment, displayMessageService)
        {
            // DefaultPaneName must match the BasePaneExport name and the manager's PaneType and
            // Key.
            DefaultPaneName = "TernaryPhaseDiagram";
            SetLayoutInstance();
        }
        #endregion
    
        #region DependentPane specific methods
        /// <summary>
        /// Method to create View
        /// </summary>
        /// <param name="selectedModel"></param>
        /// <returns></returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // The split pane and its content pane are named from the sim object's primary key, so
            // each diagram gets its own uniquely named pane.
            var view = new TernaryDiagramWindowLayoutView
                {
                    Name = PaneManagerUtilities.GetSplitPaneName(LayoutHelper.DefaultSplitPanePrefix, selectedModel.PrimaryKey),
                    TernaryPhaseDiagramPane = { Name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey) }
            };

            return view;
        }

        /// <summary>
        /// Method to initialize the view
        /// </summary>
        /// <param name="selectedModel"></param>
        /// <param name="view"></param>
        /// <param name="switchViewFlag"></param>
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            var thermoDiagramWindowLayoutView = (IThermoDiagramWindowLayoutView)view;
            // IsViewMode follows switchViewFlag, so the same view model serves both edit and
            // view-only panes.
            var viewModel = new TernaryPhaseDiagramViewModel((DataServices.Interfaces.ITernaryPhaseDiagram)selectedModel, ClientDataAccess, ClientDataModel, Dispatcher, FileDialogService, SystemEnvironment, DisplayMessageService, MonitoringService) { IsViewMode = switchViewFlag };
            thermoDiagramWindowLayoutView.ContentPaneView.DataContext = viewModel;
            // The generic thermo diagram view is collapsed because the content pane shows the
            // ternary view model instead.
            thermoDiagramWindowLayoutView.ThermoDiagramViewVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Method to cleanup the data model
        /// </summary>
        /// <param name="contentPane"></param>
        protected override void CleanupDataModel(ContentPane contentPane)
        {
            // cleanup the data model of the thermo diagram view model
            var ternaryPhaseDiagramViewModel = (ITernaryPhaseDiagramViewModel)contentPane.DataContext;
            // The view model is disposed before DataContext is cleared, since the cast needs the
            // context still set.
            ternaryPhaseDiagramViewModel.Dispose();

            contentPane.DataContext = null;
        }

        /// <summary>
        /// Method to provide a corresponding sim object associated with the thermo diagram view model
        /// </summary>
        /// <param name="contentPane"></param>
        /// <returns></returns>
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // A pane whose DataContext is null yields null instead of throwing.
            return ((ITernaryPhaseDiagramViewModel)contentPane.DataContext)?.TernaryPhaseDiagram;
        }

        /// <summary>
        /// A simulation matches any ternary diagram owned by its main flowsheet; any other sim
        /// object matches only the diagram it is itself.
        /// </summary>
        public override bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            if (simObject is ISimulation simulation)
            {
                return ((ISimObject)((ITernaryPhaseDiagramViewModel)pane.DataContext).TernaryPhaseDiagram).Owner ==
                    simulation.MainFlowsheet;
            }
            return ((ITernaryPhaseDiagramViewModel)pane.DataContext).TernaryPhaseDiagram == simObject;
        }

        #endregion
    }

    /// <summary>
    /// Plugin to manage a ternary phase diagram
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class TernaryPhaseDiagramPaneManager : EditableViewPaneManager
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="sharedPaneManagerService"></param>
        [ImportingConstructor]
        public TernaryPhaseDiagramPaneManager(ISharedPaneManagerServices sharedPaneManagerService) 
            : base(sharedPaneManagerService)
        {
        }

        /// <summary>
        /// Allows SimEditor to decide on what SimObjects to pass to plugins
        /// </summary>
        protected override EngineeringType RelatedEngineeringType => EngineeringType.TernaryPhaseDiagram;

        /// <summary>
        /// Tells Studio to show the corresponding plugin when opening this type of SimObject
        /// </summary>
        public override string PaneType => "TernaryPhaseDiagram";

        /// <summary>
        /// Sets the context menu type
        /// </summary>
        public override MenuType RelatedMenuType => MenuType.TernaryPhaseDiagram;

        /// <summary>
        /// Gets the key of this particular pane
        /// </summary>
        public override string Key => "TernaryPhaseDiagram";

        /// <summary>
        /// Returns if view only flag is set for this plugin
        /// </summary>
        public override bool OpenAsViewOnly => false;
    }
}
