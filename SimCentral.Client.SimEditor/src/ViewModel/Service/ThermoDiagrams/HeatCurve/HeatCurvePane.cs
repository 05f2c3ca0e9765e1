namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    using System.ComponentModel.Composition;
    using System.Diagnostics.CodeAnalysis;
    using System.Windows;
    using Client.DataServices.DataAccess;
    using Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using Client.DataServices.Helpers;
    using Client.DataServices.Interfaces;
    using Client.IUIServices;
    using Client.IUIServices.UILayout;
    using Client.SimEditor.Interfaces;
    using Client.SimEditor.View;
    using Client.Utilities;
    using Infragistics.Windows.DockManager;
    using Ixvoto.Utilities.Env;
    using Ixvoto.Utilities.Utilities;
    using Shared.Utilities;

    /// <summary>
    /// This is pane to be used for Heat Curve related pane operations.
    /// It will adjust the required layout view for Heat Curve.
    /// </summary>
    [BasePaneExport(Key)]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class HeatCurvePane : ThermoDiagramPane
    {
        #region Constants

        /// <summary>
        /// The default pane name that is to be opened for heat curve layout.
        /// </summary>
        private const string Key = "HeatCurve";  

        #endregion

        #region Fields
        private readonly IUomConverter uomConverter;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes a new instance of the HeatCurvePane class.
        /// </summary>
        /// <param name="clientDataModel">Client data model object to be passed to base class.</param>
        /// <param name="dockManager">Dock manager object to be passed to base class.</param>
        /// <param name="monitoringService">Monitoring service object to be passed to base class.</param>
        /// <param name="clientDataAccess">Client data access object to be passed to base class.</param>
        /// <param name="dispatcher">Dispatcher invoke object to be passed to base class.</param>
        /// <param name="fileDialogService">File dialog service object to be passed to base class.</param>
        /// <param name="systemEnvironment">System environment object to be passed to base class.</param>
        /// <param name="displayMessageService">Display message service object to be passed to base class.</param>
        /// <param name="uomConverter">Uom converter object to be passed to base class.</param>
        [ImportingConstructor]
        public HeatCurvePane(
            IClientDataModel clientDataModel,
            XamDockManager dockManager,
            IMonitoringService monitoringService,
            IClientDataAccess clientDataAccess,
            IDispatcherInvoke dispatcher,
            IFileDialogService fileDialogService,
            ISystemEnvironment systemEnvironment,
            IDisplayMessageService displayMessageService,
            IUomConverter uomConverter)
            : base(dockManager, monitoringService, clientDataAccess, clientDataModel, dispatcher, fileDialogService, systemEnvironment, displayMessageService)
        {
            uomConverter.ThrowIfNullArgument("uomConverter");
            this.uomConverter = uomConverter;

            // This must be set before SetLayoutInstance, which may rely on the pane name.
            this.DefaultPaneName = Key;
            this.SetLayoutInstance();
        }

        #endregion
      
        #region Overriden Methods

        /// <summary>
        /// Create heat curve layout view.
        /// </summary>
        /// <param name="selectedModel">Model for which heat curve layout view should be created.</param>
        /// <returns>Returns view's object that has been created.</returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // The split pane and content pane names come from the model's primary key, so each
            // heat curve gets its own distinct panes.
            HeatCurveWindowLayoutView view = new HeatCurveWindowLayoutView
            {
                Name = PaneManagerUtilities.GetSplitPaneName(
                    LayoutHelper.DefaultSplitPanePrefix,
                    selectedModel.PrimaryKey),
                ContentPaneView = { Name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey) }
            };

            return view;
        }

        /// <summary>
        /// Initializes the heat curve layout view.
        /// </summary>
        /// <param name="selectedModel">Selected model that is been selected in browser.</param>
        /// <param name="view">Layout view to initialize.</param>
        /// <param name="switchViewFlag">Decides whether view mode is to be switched or not.</param>
        [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "To increase the visibilty of class cuttin class is out of scope.")]
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            IThermoDiagramWindowLayoutView layoutView = (IThermoDiagramWindowLayoutView)view;

            ////Connection Config view model.
            ConnectionConfigurationViewModel connectionConfigurationViewModel = new ConnectionConfigurationViewModel((IHeatCurve)selectedModel, this.uomConverter, this.ClientDataModel, this.ClientDataAccess, this.MonitoringService);

            // The view model is created read-only (CanEdit is false). View mode comes from the
            // caller's switch flag.
            HeatCurveViewModel modelToBind = new HeatCurveViewModel(
                (IHeatCurve)selectedModel,
                this.ClientDataModel,
                this.ClientDataAccess,
                this.MonitoringService,
                this.Dispatcher,
                this.FileDialogService,
                this.SystemEnvironment,
                this.DisplayMessageService,
                this.uomConverter,
                connectionConfigurationViewModel) 
                { CanEdit = false, IsViewMode = switchViewFlag };

            layoutView.ContentPaneView.DataContext = modelToBind;
            // The generic thermo diagram view is hidden, so only the heat curve content is shown.
            layoutView.ThermoDiagramViewVisibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Gets the sim object associated with content pane.
        /// </summary>
        /// <param name="contentPane">Active content pane.</param>
        /// <returns>Returns sim object associated with content pane.</returns>
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // A pane without a DataContext gives null. A DataContext of another type throws on the
            // cast.
            return ((IHeatCurveViewModel)contentPane.DataContext)?.HeatCurve;
        }

        /// <summary>
        /// Method to cleanup the view model from pane.
        /// </summary>
        /// <param name="contentPane">Pane from which view model is to be removed.</param>
        protected override void CleanupDataModel(ContentPane contentPane)
        {
            IHeatCurveViewModel modelToRemove = (IHeatCurveViewModel)contentPane.DataContext;
            // Dispose is called before the DataContext is detached, so the handlers are unhooked
            // while the model is still reachable.
            modelToRemove.Dispose();
            contentPane.DataContext = null;
        }

        /// <summary>
        /// Check if the value is bound with the view model.
        /// </summary>
        /// <param name="simObject">Sim object to be compared for equality.</param>
        /// <param name="pane">Pane containing the view model to be compared.</param>
        /// <returns>Returns true if both values are equal else return false.</returns>
        public override bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            // Passing a simulation matches every heat curve pane whose curve belongs to its main
            // flowsheet. This is used to find all panes tied to that simulation.
            if (simObject is ISimulation simulation)
            {
                return ((IHeatCurveViewModel)pane.DataContext).HeatCurve.Owner == simulation.MainFlowsheet;
            }

            return ((IHeatCurveViewModel)pane.DataContext).HeatCurve == simObject;
        }

        #endregion
    }
}
