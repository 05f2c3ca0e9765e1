using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Entity;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams
{
    /// <summary>
    /// Base of the thermo diagrams' view models: the diagram (an entity whose edits go to the server), its
    /// title, and whether its pane is in view mode.
    /// </summary>
    public abstract class ThermoDiagramViewModel : UowEntityViewModel<IThermoDiagram>
    {
        private bool isViewMode;

        protected ThermoDiagramViewModel(
            IThermoDiagram thermoDiagram,
            IClientDataAccess clientDataAccess,
            IClientDataModel clientDataModel,
            IMonitoringService monitoringService,
            IFileDialogService fileDialogService,
            ISystemEnvironment environment,
            IDisplayMessageService displayMessageService,
            IDispatcherInvoke dispatcherInvoke)
            : base(thermoDiagram, clientDataAccess, monitoringService)
        {
        }

        /// <summary>The diagram shown.</summary>
        public IThermoDiagram ThermoDiagram => Entity;

        /// <summary>The diagram's title.</summary>
        [DependsOn(nameof(IThermoDiagram.Title))]
        public string Title => Entity?.Title;

        /// <summary>The chart's title: the diagram's, unless the diagram makes its own.</summary>
        [DependsOn(nameof(IThermoDiagram.Title))]
        public virtual string ChartTitle => Title;

        public bool CanEdit { get; set; }

        public bool IsViewMode
        {
            get { return isViewMode; }
            set { SetProperty(ref isViewMode, value); }
        }
    }
}
