using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Messaging;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.ViewModel;

namespace SimCentral.Client.SimEditor.Table
{
    /// <summary> The Table PaneView
    /// </summary>
    [BasePaneExport("Table")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class TablePane : BasePane
    {
        private readonly Lazy<Client.Shared.Helpers.CursorHelper> cursorHelper;
        private readonly ITableViewFactory tableViewFactory;
        private readonly IClientDataModel clientDataModel;
        private readonly Client.Utilities.IDispatcherInvoke dispatcher;
        private readonly IFileDialogService fileDialogService;
        private readonly ISystemEnvironment systemEnvironment;
        private readonly IDisplayMessageService displayMessageService;

        /// <summary> The Monitoring Service
        /// </summary>
        protected Client.DataServices.DataModel.IDataAndIBrowseAttributes.IMonitoringService MonitoringService;

        /// <summary>
        /// Initializes a new instance of the <see cref="TablePane" /> class.
        /// </summary>
        /// <param name="clientDataModel">The client data model.</param>
        /// <param name="dockManager">The dock manager.</param>
        /// <param name="eventAggregator">The event aggregator.</param>
        /// <param name="cursorHelper">The busy cursor.</param>
        /// <param name="monitoringService">The monitoring service.</param>
        /// <param name="tableViewFactory">The view factory.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="fileDialogService">The file dialog service.</param>
        /// <param name="systemEnvironment">The system environment.</param>
        /// <param name="displayMessageService">The display message service.</param>
        [ImportingConstructor]
        public TablePane(
            IClientDataModel clientDataModel,
            XamDockManager dockManager,
            IMessageBus eventAggregator,
            Lazy<Client.Shared.Helpers.CursorHelper> cursorHelper,
            Client.DataServices.DataModel.IDataAndIBrowseAttributes.IMonitoringService monitoringService,
            ITableViewFactory tableViewFactory,
            Client.Utilities.IDispatcherInvoke dispatcher,
            IFileDialogService fileDialogService,
            ISystemEnvironment systemEnvironment,
            IDisplayMessageService displayMessageService)
            : base(dockManager)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel), string.Empty);
            cursorHelper.ThrowIfNullArgument(nameof(cursorHelper), string.Empty);
            monitoringService.ThrowIfNullArgument(nameof(monitoringService), string.Empty);
            tableViewFactory.ThrowIfNullArgument(nameof(tableViewFactory), string.Empty);
            dispatcher.ThrowIfNullArgument(nameof(dispatcher), string.Empty);
            fileDialogService.ThrowIfNullArgument(nameof(fileDialogService), string.Empty);
            systemEnvironment.ThrowIfNullArgument(nameof(systemEnvironment), string.Empty);
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService), string.Empty);

            this.clientDataModel = clientDataModel;
            this.cursorHelper = cursorHelper;
            this.MonitoringService = monitoringService;
            this.dispatcher = dispatcher;
            this.fileDialogService = fileDialogService;
            this.systemEnvironment = systemEnvironment;
            this.displayMessageService = displayMessageService;
            this.tableViewFactory = tableViewFactory;
            DefaultLayout = DefaultLayouts.DefaultLayout;
            DefaultPaneName = "Table";
            // DefaultLayout and DefaultPaneName must be set before SetLayoutInstance is called.
            this.SetLayoutInstance();
        }

        /// <summary> Gets a value indicating whether this instance is simulation pane.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance is simulation pane; otherwise, <c>false</c>.
        /// </value>
        public override bool IsSimulationPane
        {
            get { return true; }
        }

        /// <summary>
        /// Gets new View from factory.
        /// </summary>
        /// <param name="selectedModel">The selected model.</param>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // The view is keyed by the table's primary key so GetPane can later find it by the
            // same content pane name.
            return tableViewFactory.CreateView(LayoutHelper.DefaultSplitPanePrefix, LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey);
        }

        /// <summary>
        /// Initializes the view.
        /// </summary>
        /// <param name="selectedModel">The selected model.</param>
        /// <param name="view">The view.</param>
        /// <param name="switchViewFlag">Boolean determines if pane should be locked.</param>
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            // The busy cursor is shown while the view model is built and cleared later by
            // ResetBusyCursor.
            SetBusyCursor();

            var layoutPane = (ITableView)view;

            // The selected object must be an ITable; any other type makes this cast throw. The
            // pane opens read-only (CanEdit false), and switchViewFlag puts it in view mode.
            var viewModel = new TableViewModel((ITable) selectedModel, clientDataModel, dispatcher, fileDialogService, systemEnvironment, displayMessageService)
            {
                CanEdit = false,
                IsViewMode = switchViewFlag
            };
            layoutPane.ContentPaneView.DataContext = viewModel;

            // The table stays hidden until the queued dispatcher work in ResetBusyCursor shows it,
            // after the pending layout work has run.
            layoutPane.TableViewVisibility = Visibility.Collapsed;
            ResetBusyCursor(layoutPane);
        }

        /// <summary>
        /// Resets the busy cursor.
        /// </summary>
        /// <param name="layoutPane">The layout pane.</param>
        private void ResetBusyCursor(ITableView layoutPane)
        {
            // BeginInvoke queues the work so it runs after the current layout pass instead of
            // inside it.
            Dispatcher.CurrentDispatcher.BeginInvoke(
                new Action(() =>
                {
                    layoutPane.TableViewVisibility = Visibility.Visible;
                    // The data model delta counter is reset once the table is visible.
                    clientDataModel.DataModelDelta = 0;

                    cursorHelper.Value.ClearBusyCursorForContentPane(
                        Dispatcher.CurrentDispatcher, layoutPane.ContentPaneView);
                }));
        }

        /// <summary>
        /// Sets the busy cursor.
        /// </summary>
        private void SetBusyCursor()
        {
            cursorHelper.Value.SetMouseCursor(Dispatcher.CurrentDispatcher, Cursors.AppStarting, true);
        }

        /// <summary>
        /// Gets the panes from the and pane map.
        /// </summary>
        /// <returns>Pane.</returns>
        /// <param name="model">The Sim Object.</param>
        /// <param name="booleanFlag">if set to <c>true</c> [boolean flag].</param>
        /// <param name="extendedData">The associated data.</param>
        /// <returns>Content Pane.</returns>
        public override ContentPane GetPane(ISimObject model, bool booleanFlag, IDictionary<string, string> extendedData = null)
        {
            var name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, model.PrimaryKey);
            // Panes are matched by the content pane name built from the primary key, the same name
            // TableViewFactory gives the pane; returns null when no such pane is open.
            var pane = OpenPanes.FirstOrDefault(pane1 => pane1 != null && pane1.Name == name);

            return pane;
        }

        /// <summary>
        /// Gets the content panes for SimObject.
        /// </summary>
        /// <param name="simObject">The SimObject.</param>
        /// <returns>Collection of ContentPanes.</returns>
        public override IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            var result = new System.Collections.ObjectModel.Collection<ContentPane>();
            var panes = OpenPanes.Where(pane => CheckEquality(simObject, pane));
            foreach (var pane in panes)
            {
                result.Add(pane);
            }

            return result;
        }

        /// <summary>
        /// Gets the SimObject from the active ContentPane.
        /// </summary>
        /// <param name="contentPane">Current active ContentPane</param>
        /// <returns>The SimObject.</returns>
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // The null check covers a pane whose DataContext was already cleared by
            // CleanupDataModel; any other non-table DataContext makes the cast throw.
            return ((TableViewModel)contentPane.DataContext)?.Table;
        }

        /// <summary>
        /// Clean up model for closed pane.
        /// </summary>
        /// <param name="contentPane">The content pane which is closing.</param>
        protected override void CleanupDataModel(ContentPane contentPane)
        {
            // The view model is disposed and then detached, so later lookups on this pane see
            // null.
            var viewModel = (IDisposable)contentPane.DataContext;
            viewModel.Dispose();
            contentPane.DataContext = null;
        }

        /// <summary>
        /// Checks if Simobject are equal.
        /// </summary>
        /// <param name="simObject">The Simobject.</param>
        /// <param name="pane">The pane.</param>
        /// <returns>True if there is a match, false otherwise.</returns>
        private static bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            switch (simObject)
            {
                // For a simulation, every open table owned by its main flowsheet counts as a
                // match; otherwise only the identical table does.
                case ISimulation simulation:
                    return ((ITableViewModel)pane.DataContext).Table.Owner == simulation.MainFlowsheet;
                default:
                    return ((ITableViewModel)pane.DataContext).Table == simObject;
            }
        }
    }
}
