/*
 * Hosts the case study editor in a dockable floating pane and connects its view model to the
 * results grid through a CaseStudyController. GetViewModel builds a CaseStudyEditorViewModel from
 * the data model and resolves both lazy services at that call. Each DataContext change is handled
 * in one place: an editor with an Entity gets a new controller, and a cleared DataContext disposes
 * the current one, so the view keeps at most one controller.
 */
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Controls;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.View;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.View.Resources;
using CaseStudyResources = SimCentral.Client.View.Resources.CaseStudyResources;
using SimCentral.Client.ViewModel.CaseStudy;
using System;

namespace SimCentral.Client.View.CaseStudy
{
    [ExportSimplePane("CaseStudyEditorView", "CaseStudyEditorHeader", typeof(CaseStudyResources), InitialPaneLocation.DockableFloating, false, X = 280, Y = 190, DefaultHeight = 500, DefaultWidth = 600)]
    public partial class CaseStudyEditorView : PaneViewBase
    {
        private readonly Lazy<IMonitoringService> monitoringService;
        private readonly IClientDataModel dataModel;

        private CaseStudyController caseStudyController;

        [ImportingConstructor]
        public CaseStudyEditorView(Lazy<ISharedPaneManagerServices> sharedPaneManagerServices, IClientDataModel dataModel, Lazy<IMonitoringService> monitoringService)
            : base(sharedPaneManagerServices, "CaseStudyEditorView")
        {
            this.InitializeComponent();

            this.dataModel = dataModel;
            this.monitoringService = monitoringService;
            this.DataContextChanged += this.CaseStudyEditorViewDataContextChanged;
        }

        private void CaseStudyEditorViewDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (this.DataContext != null)
            {
                // The direct cast requires every non-null DataContext to be a
                // CaseStudyEditorViewModel, and any other type throws here. A non-null editor
                // whose Entity is null leaves any existing controller in place.
                CaseStudyEditorViewModel editor = (CaseStudyEditorViewModel)this.DataContext;
                if (editor.Entity != null)
                {
                    // The controller is created only for an editor that has an Entity. Setting a
                    // second non-null DataContext disposes the previous controller before replacing it.
                    this.caseStudyController?.Dispose();
                    this.caseStudyController = new CaseStudyController(editor, this.ResultsTableGrid);
                }
            }
            else
            {
                // Clearing the DataContext disposes the controller and drops this view's reference
                // to it, so a later editor starts from a fresh controller.
                this.caseStudyController?.Dispose();
                this.caseStudyController = null;
            }
        }

        protected override IxvotoViewModelBase GetViewModel()
        {
            return new CaseStudyEditorViewModel(this.dataModel, this.PaneManagerServices.Value, this.monitoringService.Value);
        }
    }
}
