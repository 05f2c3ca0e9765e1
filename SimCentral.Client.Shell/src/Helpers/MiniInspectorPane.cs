/*
 * Provides the mini inspector pane registered under "MiniInspector", building a view and view
 * model for a selected simulation object. The base inspector pane decides when CreateView and
 * InitializeView run. CreateView derives both the split pane name and the inner content pane name
 * from the object's primary key.
 */
using System.ComponentModel.Composition;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.View.MiniInspector;
using SimCentral.Client.ViewModel.MiniInspector;

namespace SimCentral.Client.Shell.Helpers
{
    [BasePaneExport("MiniInspector")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MiniInspectorPane : BaseInspectorPane
    {
        [ImportingConstructor]
        public MiniInspectorPane(IClientDataModel clientDataModel,
            XamDockManager dockManager,
            IMonitoringService monitoringService,
            System.Lazy<CursorHelper> cursorHelper)
            : base(clientDataModel, dockManager, monitoringService, cursorHelper, "MiniInspector", DefaultLayouts.DefaultMiniInspectorLayout)
        {
            SetLayoutInstance();
        }

        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            var view = new MiniInspectorView
            {
                Name = SimCentral.Client.Shared.Utilities.PaneManagerUtilities.GetSplitPaneName(LayoutHelper.DefaultSplitPanePrefix,
                    selectedModel.PrimaryKey)
            };
            // Both names come from the same primary key with different prefixes, so the split pane
            // and its content pane can be matched for one object.
            view.MiniPiPane.Name =
                SimCentral.Client.Shared.Utilities.PaneManagerUtilities.GetContentPaneName(LayoutHelper.DefaultPanePrefix,
                    selectedModel.PrimaryKey);

            return view;
        }

        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            // The busy cursor covers view model creation and is reset once the data context is
            // set.
            SetBusyCursor();
            // The message bus comes from the global service provider, while monitoring comes from
            // the base pane.
            var viewModel = new MiniInspectorViewModel((IModel)selectedModel, this.MonitoringService, ServiceProvider.Instance.GetService<IMessageBus>());
            view.ContentPaneView.DataContext = viewModel;
            ResetBusyCursor(view);
        }
    }
}
