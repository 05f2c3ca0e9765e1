using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using Infragistics.Windows.DockManager;
using SimCentral.Client.DataServices.DataModel.Instances;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.ViewModel;
using SimCentral.Client.Utilities;

using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Utilities;

namespace SimCentral.Client.SimEditor.Table.Service
{
    /// <summary>
    ///     Defiens the Static Table Pane
    /// </summary>
    [BasePaneExport("StaticTable")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class StaticTablePane : BasePane
    {
        private readonly ITableViewFactory tableViewFactory;

        private readonly IClientDataModel clientDataModel;

        private readonly IFileDialogService fileDialogService;

        private readonly IDisplayMessageService displayMessageService;

        private IDispatcherInvoke dispatcher;

        private ISystemEnvironment systemEnvironment;

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="clientDataModel">
        ///     The client data model
        /// </param>
        /// <param name="dockManager">
        ///     Infragistics XamDockManager
        /// </param>
        /// <param name="tableViewFactory">
        ///     Svc creates the view instance
        /// </param>
        /// <param name="fileDialogService">
        ///     File dialog service.
        /// </param>
        /// <param name="dispatcher">
        ///     The dispatcher service.
        /// </param>
        /// <param name="displayMessageService">
        ///     Display message service.
        /// </param>
        /// <param name="systemEnvironment">
        ///     System Environment
        /// </param>
        [ImportingConstructor]
        public StaticTablePane(
            IClientDataModel clientDataModel,
            XamDockManager dockManager,
            ITableViewFactory tableViewFactory,
            IFileDialogService fileDialogService,
            IDispatcherInvoke dispatcher,
            IDisplayMessageService displayMessageService,
            ISystemEnvironment systemEnvironment) : base(dockManager)
        {
            // fileDialogService, dispatcher, displayMessageService and systemEnvironment are not
            // checked here, and they are passed on to each view model as they are.
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            tableViewFactory.ThrowIfNullArgument(nameof(tableViewFactory));
            this.clientDataModel = clientDataModel;

            this.tableViewFactory = tableViewFactory;
            this.DefaultLayout = DefaultLayouts.DefaultLayout;
            this.DefaultPaneName = "StaticTable";

            this.fileDialogService = fileDialogService;
            this.displayMessageService = displayMessageService;
            this.dispatcher = dispatcher;
            this.systemEnvironment = systemEnvironment;

            this.SetLayoutInstance();
        }

        /// <summary>
        ///     Mentions if its a simulation pane or not
        /// </summary>
        public override bool IsSimulationPane => true;

        /// <summary>
        /// Creates concrete View
        /// </summary>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // The view is keyed by the table's PrimaryKey; GetPane uses the same prefix and key to
            // find it again.
            return this.tableViewFactory.CreateStaticTableView(
                LayoutHelper.DefaultSplitPanePrefix,
                LayoutHelper.DefaultPanePrefix,
                selectedModel.PrimaryKey);
        }

        /// <summary>
        /// Creates concrete DataContext (ViewModel) and associate with View
        /// </summary>
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            // The selected model must be an ITable, or the cast throws.
            view.ContentPaneView.DataContext = new StaticTableViewModel(
                (ITable)selectedModel, this.clientDataModel, this.fileDialogService, this.dispatcher, this.systemEnvironment, this.displayMessageService);
        }

        /// <summary>
        /// Returns pane if present
        /// </summary>
        public override ContentPane GetPane(ISimObject model, bool booleanFlag, IDictionary<string, string> extendedData = null)
        {
            // The name must be built the same way as in CreateView, or an open pane will not be
            // found and a second one is opened.
            var paneName = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, model.PrimaryKey);

            var pane = OpenPanes.FirstOrDefault(openPane => (openPane != null) && (openPane.Name == paneName));

            return pane;
        }

        /// <summary>
        /// Returns pane associated will simObject
        /// </summary>
        public override IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            var panes = new System.Collections.ObjectModel.Collection<ContentPane>();

            // filter contentPanes based on the sim object
            var openPanes = OpenPanes.Where(pane => CheckEquality(simObject, pane));
            foreach (var pane in openPanes)
            {
                panes.Add(pane);
            }

            return panes;
        }

        /// <summary>
        /// Returns simObject associated with pane
        /// </summary>
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // The cast throws if the DataContext is not a StaticTableViewModel; a null DataContext
            // returns null.
            return ((StaticTableViewModel)contentPane.DataContext)?.Table;
        }

        // CleanupDataModel is called when dockingmanager raises contentPaneClosed event
        // we need to cleanup the pane data context when pane is closed
        // rest of the dataContext cleanup happens via contentPanClosedHandler and unregistering WPF bindings to prevent memory leakage
        protected override void CleanupDataModel(ContentPane contentPane)
        {
            // The DataContext must implement IDisposable, or the cast throws.
            var disposableObject = (IDisposable)contentPane.DataContext;
            disposableObject.Dispose();

            // This is cleared after Dispose, so GetSimObjectFromPane returns null for a closed
            // pane.
            contentPane.DataContext = null;
        }

        private static bool CheckEquality(ISimObject simObject, System.Windows.FrameworkElement pane)
        {
            switch (simObject)
            {
                // When given a simulation, this matches every table owned by its main flowsheet,
                // not one particular table.
                case ISimulation sim:
                    return ((StaticTableViewModel)pane.DataContext).Table.Owner == sim.MainFlowsheet;
                default:
                    return ((StaticTableViewModel)pane.DataContext).Table == simObject;
            }
        }
    }
}
