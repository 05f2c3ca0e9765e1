using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.Messaging;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Shared.Utilities;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Factory;
using SimCentral.Client.ViewModel.PropertyInspector;

namespace SimCentral.Client.Shell.Helpers
{
    [BasePaneExport("PropertyInspector")]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class PropertyInspectorPane : BaseInspectorPane
    {
        private readonly IMessageBus eventAggregator;
        private readonly IPropertyInspectorViewFactory propertyInspectorViewFactory;

        [ImportingConstructor]
        public PropertyInspectorPane(IClientDataModel clientDataModel, XamDockManager dockManager, IMessageBus eventAggregator, System.Lazy<CursorHelper> cursorHelper, IMonitoringService monitoringService, IPropertyInspectorViewFactory propertyInspectorViewFactory)
            : base(clientDataModel, dockManager, monitoringService,
                   cursorHelper, "PropertyInspector",
                   DefaultLayouts.DefaultLayout)
        {
            this.eventAggregator = eventAggregator;
            this.propertyInspectorViewFactory = propertyInspectorViewFactory;

            SetLayoutInstance();
        }

        /// <summary>
        /// Creates an instace of IPropertyInspectorView using IPropertyInspectorViewFactory
        /// </summary>
        /// <param name="selectedModel"> The Model for which the PropertyInspectorView has to be created</param>
        /// <returns>Returns an IPropertyInspectorView instance</returns>
        protected override IPaneLayoutView CreateView(ISimObject selectedModel)
        {
            return propertyInspectorViewFactory.CreateView(LayoutHelper.DefaultSplitPanePrefix,
                    LayoutHelper.DefaultPanePrefix,
                    selectedModel.PrimaryKey);
        }

        /// <summary>
        /// Initializes the IPropertyInspectorView by creating the PIEditorViewModel and setting the DataContext of the ContentPane
        /// </summary>
        /// <param name="selectedModel">The Selected Model for which the PIEditorViewModel has to be created</param>
        /// <param name="view">The PropertyInspectorView for which the DataContext has to be set</param>
        protected override void InitializeView(ISimObject selectedModel, IPaneLayoutView view, bool switchViewFlag)
        {
            // The busy cursor is cleared asynchronously in ResetBusyCursor, not at the end of this
            // method.
            this.SetBusyCursor();
            var propertyInspectorPane = (IPropertyInspectorView)view;
            ModelPropertyInspectorViewModel piEditorVM = new ModelPropertyInspectorViewModel(ClientDataModel, eventAggregator, selectedModel as IModel, MonitoringService, switchViewFlag);
            propertyInspectorPane.ContentPaneView.DataContext = piEditorVM;
            // The model view stays hidden while the view model is attached and is shown again in
            // the queued callback in ResetBusyCursor.
            propertyInspectorPane.ModelViewVisibility = Visibility.Collapsed;
            this.ResetBusyCursor(propertyInspectorPane);
        }

        public override void ResetBusyCursor(IPaneLayoutView view)
        {
            IPropertyInspectorView layoutPane = (IPropertyInspectorView)view;

            // Queued on the current thread's dispatcher, so it runs only after the pending layout
            // and binding work has been processed; until then the view stays collapsed and the
            // cursor busy.
            Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(() =>
            {
                layoutPane.ModelViewVisibility = Visibility.Visible;
                // Resets the delta counter once the inspector has finished loading.
                ClientDataModel.DataModelDelta = 0;
                this.CursorHelper.Value.ClearBusyCursorForContentPane(Dispatcher.CurrentDispatcher, layoutPane.ContentPaneView);
            }));
        }

        /// <summary>
        /// Searches the Pane by model from all the ContentPanes of open Panes
        /// </summary>
        /// <param name="model">The model for which the pane is to be searched</param>
        /// <returns>The Pane which contains the PropertyInspectorView for the model else null</returns>
        public override ContentPane GetPane(ISimObject model, bool booleanFlag, IDictionary<string, string> extendedData = null)
        {
            // Matches on the model held by the inspector view model; an open pane whose
            // DataContext is null or of another type throws here.
            ContentPane resultPane = OpenPanes.FirstOrDefault((pane) => pane != null && Equals(((IBaseInspectorViewModel)pane.DataContext).Model, model));
            ModelPropertyInspectorViewModel piViewModel = (ModelPropertyInspectorViewModel)resultPane?.DataContext;

            if (piViewModel != null)
            {
                // A pane that is already open is reconfigured with the caller's flag and data on
                // every lookup, not only when it is first created.
                piViewModel.IsSpecifiedOverriddenEnabled = booleanFlag;
                if (extendedData != null)
                {
                    // Only keys that are present are applied, so a missing key keeps the pane's
                    // current filter or name.
                    if (extendedData.ContainsKey("FilterData"))
                    {
                        piViewModel.FilterData = extendedData["FilterData"];
                    }
                    if (extendedData.ContainsKey("CustomName"))
                    {
                        piViewModel.CustomName = extendedData["CustomName"];
                    }
                }
            }
            return resultPane;
        }
    }
}
