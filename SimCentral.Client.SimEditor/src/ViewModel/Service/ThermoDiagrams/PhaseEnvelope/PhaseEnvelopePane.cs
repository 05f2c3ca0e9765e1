using System.ComponentModel.Composition;
using System.Windows;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.Shared;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.Utilities;
using SimCentral.Client.Shared.Utilities;
using Ixvoto.Utilities.Env;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.PhaseEnvelope
{
    /// <summary>
    /// One shared pane object serves every open phase envelope; per-object state lives in the view
    /// model of each content pane.
    /// </summary>
    [PartCreationPolicy(CreationPolicy.Shared)]
    [BasePaneExport("PhaseEnvelope")]
    public class PhaseEnvelopePane : ThermoDiagramPane
    {
        readonly IUomConverter uomConverter;

        [ImportingConstructor]
        public PhaseEnvelopePane(IClientDataModel clientDataModel,
                                    XamDockManager dockManager,
                                    IMonitoringService monitoringService,
                                    IClientDataAccess clientDataAccess,
                                    IDispatcherInvoke dispatcher,
                                    IFileDialogService fileDialogService,
                                    ISystemEnvironment systemEnvironment,
                                    IDisplayMessageService displayMessageService, IUomConverter uomConverter)
     : base(dockManager, monitoringService, clientDataAccess, clientDataModel, dispatcher,
     fileDialogService, systemEnvironment, displayMessageService)
        {
            uomConverter.ThrowIfNullArgument(nameof(uomConverter));
            this.uomConverter = uomConverter;
            // DefaultPaneName must be set before SetLayoutInstance.
            DefaultPaneName = "PhaseEnvelope";
            SetLayoutInstance();
        }

        /// <summary>
        /// Create the Layout View. User control which has two content pane.
        /// left content pane is for Thermo Diagram and right content panel is for the Property
        /// table.
        /// </summary>
        /// <param name="selectedModel">SimObject for which pane is created</param>
        /// <returns> View </returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            // Split pane and content pane names carry the object's primary key, so each object
            // gets distinct pane names.
            var windowLayout = new PhaseEnvelopeWindowLayoutView
            {
                Name = PaneManagerUtilities.GetSplitPaneName(LayoutHelper.DefaultSplitPanePrefix, selectedModel.PrimaryKey)
            };
            windowLayout.ContentPaneView.Name = PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix, selectedModel.PrimaryKey);
            return windowLayout;
        }

        /// <summary>
        /// Initialize the view (user control) with content pane
        /// </summary>
        /// <param name="selectedModel"> SimObject for which pane is open </param>
        /// <param name="view">User control which has two content panes </param>
        /// <param name="switchViewFlag">user control view type </param>
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            IThermoDiagramWindowLayoutView thermoDiagramView = (IThermoDiagramWindowLayoutView)view;
            // The diagram view is collapsed in this layout.
            thermoDiagramView.ThermoDiagramViewVisibility = Visibility.Collapsed;

            // Panes opened here are always read-only (CanEdit false); switchViewFlag only selects
            // view mode.
            var phaseEnvelopeViewModel = new PhaseEnvelopeViewModel((IPhaseEnvelope)selectedModel, ClientDataModel, ClientDataAccess,
                                                                   MonitoringService, Dispatcher, FileDialogService, SystemEnvironment, DisplayMessageService,
                                                                   uomConverter)
            {
                CanEdit = false,
                IsViewMode = switchViewFlag
            };
            thermoDiagramView.ContentPaneView.DataContext = phaseEnvelopeViewModel;
        }

        /// <summary>
        /// Gets simObject from pane attached with viewModel.
        /// </summary>
        /// <param name="contentPane">Contains Content Pane</param>
        /// <returns>return the instance of ISimObject</returns>
        public override ISimObject GetSimObjectFromPane(ContentPane contentPane)
        {
            // Returns null when the pane has no DataContext; a DataContext of another type throws.
            IPhaseEnvelopeViewModel viewModel = (IPhaseEnvelopeViewModel)contentPane.DataContext;
            return viewModel?.PhaseEnvelope;
        }

        /// <summary>
        /// Clean up ViewModel and content pane(Datacontext is nulled inside).
        /// </summary>
        /// <param name="contentPane">Contains Content Pane</param>
        protected override void CleanupDataModel(ContentPane contentPane)
        {
            IPhaseEnvelopeViewModel viewModel = (IPhaseEnvelopeViewModel)contentPane.DataContext;
            // Dispose runs before the DataContext is cleared so the view model can unsubscribe
            // while still attached.
            viewModel.Dispose();
            contentPane.DataContext = null;
        }

        /// <summary>
        /// Checks the set of keys to provide unique identification.
        /// </summary>
        /// <param name="simObject">Unique Key</param>
        /// <param name="pane">Contains Content Pane</param>
        /// <returns>True / False based on equality</returns>
        public override bool CheckEquality(ISimObject simObject, FrameworkElement pane)
        {
            //phase envelope is only not unique when opening pane by simulation            
            if (simObject is ISimulation simulation)
            {
                // Opening from a simulation matches any pane whose envelope belongs to the main
                // flowsheet.
                return ((IPhaseEnvelopeViewModel)pane.DataContext).PhaseEnvelope.Owner == simulation.MainFlowsheet;
            }

            return ((IPhaseEnvelopeViewModel)pane.DataContext).PhaseEnvelope == simObject;
        }
    }
}
