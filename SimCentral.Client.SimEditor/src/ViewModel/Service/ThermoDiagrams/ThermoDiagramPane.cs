using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.Shell.Helpers;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams
{
    /// <summary>
    /// Base of the thermo diagram panes (heat curve, phase envelope, BVLE, ternary): one pane per diagram,
    /// named after the diagram's primary key, whose content's data context is the diagram's view model.
    /// The derived pane builds the view and its view model from the services kept here.
    /// </summary>
    public abstract class ThermoDiagramPane : BasePane
    {
        protected ThermoDiagramPane(
            XamDockManager dockManager,
            IMonitoringService monitoringService,
            IClientDataAccess clientDataAccess,
            IClientDataModel clientDataModel,
            IDispatcherInvoke dispatcher,
            IFileDialogService fileDialogService,
            ISystemEnvironment systemEnvironment,
            IDisplayMessageService displayMessageService)
            : base(dockManager)
        {
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));
            clientDataAccess.ThrowIfNullArgument(nameof(clientDataAccess));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));

            MonitoringService = monitoringService;
            ClientDataAccess = clientDataAccess;
            ClientDataModel = clientDataModel;
            Dispatcher = dispatcher;
            FileDialogService = fileDialogService;
            SystemEnvironment = systemEnvironment;
            DisplayMessageService = displayMessageService;
            DefaultLayout = DefaultLayouts.DefaultPlotLayout;
        }

        protected IMonitoringService MonitoringService { get; }

        protected IClientDataAccess ClientDataAccess { get; }

        protected IClientDataModel ClientDataModel { get; }

        protected IDispatcherInvoke Dispatcher { get; }

        protected IFileDialogService FileDialogService { get; }

        protected ISystemEnvironment SystemEnvironment { get; }

        protected IDisplayMessageService DisplayMessageService { get; }

        public override bool IsSimulationPane => true;

        /// <summary>
        /// Whether the pane shows the object: the diagram itself or, for a simulation, any diagram of its
        /// main flowsheet.
        /// </summary>
        public abstract bool CheckEquality(ISimObject simObject, FrameworkElement pane);

        public override ContentPane GetPane(ISimObject model, bool booleanFlag, IDictionary<string, string> extendedData = null)
        {
            string paneName = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, model.PrimaryKey);
            return OpenPanes.FirstOrDefault(pane => pane?.Name == paneName);
        }

        public override IReadOnlyCollection<ContentPane> GetPanesForSimObject(ISimObject simObject)
        {
            return OpenPanes.Where(pane => pane?.DataContext != null && CheckEquality(simObject, pane)).ToList();
        }
    }
}
