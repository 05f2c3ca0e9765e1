/*
 * Provides the "Profile" plot pane, which is a single shared instance in the composition
 * container. For each profile it builds a ProfileWindowLayoutView whose split pane and content
 * pane are named from the profile's primary key. The pane's DataContext is set to a
 * ProfileWindowViewModel built from the injected services. Closing the pane disposes that view
 * model through the base class, then clears the pane's DataContext. The profile is read back from
 * the view model.
 */
using System.ComponentModel.Composition;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.Env;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.Shell.View;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Trends;

namespace SimCentral.Client.Shell.Helpers
{
    [BasePaneExport("Profile")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class ProfilePane : PlotPane
    {
        #region Fields
        /// <summary>
        /// These services are held only to be passed to every new ProfileWindowViewModel.
        /// </summary>
        private readonly IDispatcherInvoke dispatcher;
        private readonly IClientDataModel clientDataModel;
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService displayMessageService;
        private readonly ISystemEnvironment environment;

        #endregion Fields

        #region Constructor

        /// <summary>
        /// Constructor used by MEF composition to supply the dock manager and services.
        /// </summary>
        [ImportingConstructor]
        public ProfilePane(XamDockManager dockManager, IMonitoringService monitoringService, IClientDataModel clientDataModel, IDispatcherInvoke dispatcher, IFileDialogService fileDialogService, IDisplayMessageService displayMessageService, ISystemEnvironment systemEnvironment)
            : base(dockManager, monitoringService)
        {
            // Set before SetLayoutInstance is called at the end of the constructor, the same order
            // ModelEditorPane follows.
            DefaultLayout = DefaultLayouts.DefaultPlotLayout;
            DefaultPaneName = "Profile";
            this.clientDataModel = clientDataModel;
            this.dispatcher = dispatcher;
            this.fileDialogService = fileDialogService;
            this.displayMessageService = displayMessageService;
            this.environment = systemEnvironment;
            SetLayoutInstance();
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Creates an instance of ProfileWindowLayoutView which contains the PlotChartView in a ContentPane
        /// </summary>
        /// <param name="selectedModel">Selected profile for which the PlotChartView has to be created</param>
        /// <returns>Returns an ProfileWindowLayoutView instance</returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // The split pane name and the content pane name both use the primary key.
            ProfileWindowLayoutView profileLayout = new ProfileWindowLayoutView
            {
                Name = PaneManagerUtilities.GetSplitPaneName(LayoutHelper.DefaultSplitPanePrefix, selectedModel.PrimaryKey)
            };
            // This must match the name PlotPane.GetPane builds, so that a later request for the
            // same profile finds this pane.
            profileLayout.PlotChartPane.Name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey);
            return profileLayout;
        }

        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            ProfileWindowLayoutView profileWindowLayoutView = (ProfileWindowLayoutView)view;

            // If selectedModel is not an IProfile, the as cast gives null and that null is passed
            // on; switchViewFlag is forwarded unchanged.
            var profileWindow = new ProfileWindowViewModel(selectedModel as IProfile, switchViewFlag, this.MonitoringService,
                this.clientDataModel, this.dispatcher, this.fileDialogService, this.displayMessageService, this.environment);

            // This DataContext is the view model that CleanupDataModel disposes and
            // GetSimObjectFromPane reads.
            profileWindowLayoutView.PlotChartPane.DataContext = profileWindow;
        }

        protected internal override void CleanupDataModel(ContentPane contentPane)
        {
            // The base call must run first, because it casts and disposes the DataContext; after
            // the DataContext is cleared, that cast would get null.
            base.CleanupDataModel(contentPane);

            contentPane.DataContext = null;
        }

        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // After cleanup the DataContext is null, so vm is null and null is returned instead of
            // a profile.
            IProfileWindowViewModel vm = (IProfileWindowViewModel)contentPane.DataContext;
            return vm?.Profile;
        }

        #endregion Methods
    }
}
