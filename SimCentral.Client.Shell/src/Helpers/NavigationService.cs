using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shell.SimManager.ViewModel;

namespace SimCentral.Client.Shell.Helpers
{
    /// <summary>
    /// The shell's <see cref="INavigationService"/>: makes the editors of a simulation's flowsheets with the
    /// simulation's editor factory (the one the sim manager assigned to it) and brings a flowsheet and an object on
    /// it into view. The main flowsheet's editor is kept with the simulation; a graphical flowsheet's editor is a tab
    /// among the main editor's <c>FlowsheetViewModels</c>, which then also hold the main editor (as the simulation
    /// view model's tab removal takes it); one tab per graphical flowsheet. Navigating makes the simulation the
    /// active one, which the sim manager shows as the selected simulation tab.
    /// </summary>
    [Export(typeof(INavigationService))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public sealed class NavigationService : INavigationService
    {
        private readonly IClientDataModel clientDataModel;

        [ImportingConstructor]
        public NavigationService(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        public ISimulationEditorViewModel CreateFlowsheetViewModel(ISimulation simulation, IGraphicalFlowsheet graphicalFlowsheet,
            ICanvasEditor canvas = null)
        {
            var mainEditor = graphicalFlowsheet == null ? null : simulation.GetExtension<ISimulationEditorViewModel>();
            var editor = mainEditor?.FlowsheetViewModels.FirstOrDefault(f => !f.IsMainFlowsheetViewModel && f.GraphicalFlowsheet.Equals(graphicalFlowsheet));
            if (editor == null)
            {
                var factory = simulation.GetEditorFactory();
                if (canvas == null)
                {
                    canvas = factory.CreateView();
                    canvas.Initialize(clientDataModel.Preferences);
                }

                editor = factory.CreateViewModel(simulation.MainFlowsheet, graphicalFlowsheet, canvas, clientDataModel, this);
                if (graphicalFlowsheet == null)
                {
                    simulation.AddExtension(editor);
                    return editor;
                }

                if (mainEditor.FlowsheetViewModels.Count == 0)
                {
                    mainEditor.FlowsheetViewModels.Add(mainEditor);
                }

                mainEditor.FlowsheetViewModels.Add(editor);
            }

            Select(mainEditor, editor);
            return editor;
        }

        public void Navigate(ISimulation simulation, IGraphicalFlowsheet flowsheet, ISimObject item)
        {
            var mainEditor = simulation.GetExtension<ISimulationEditorViewModel>();
            if (mainEditor == null)
            {
                return;
            }

            clientDataModel.ActiveSimulation = simulation;
            var editor = flowsheet == null ? mainEditor : CreateFlowsheetViewModel(simulation, flowsheet);
            Select(mainEditor, editor);
            editor.SelectAndFocus(item);
        }

        /// <summary>The item's graphical flowsheet is the one its owner flowsheet id names (none: the main flowsheet).</summary>
        public void Navigate(ISimulation simulation, ISimObject item)
        {
            var ownerId = (item as IGraphicalObject)?.OwnerFlowsheetId;
            var flowsheet = ownerId == null ? null : simulation.MainFlowsheet.GetGraphicalFlowsheets()
                .FirstOrDefault(f => f.ObjectId.ToString(CultureInfo.InvariantCulture) == ownerId);
            Navigate(simulation, flowsheet, item);
        }

        /// <summary>The editor's tab is the selected one (the main flowsheet's, when there are no tabs).</summary>
        private static void Select(ISimulationEditorViewModel mainEditor, ISimulationEditorViewModel editor)
        {
            foreach (var tab in mainEditor.FlowsheetViewModels)
            {
                tab.IsSelected = ReferenceEquals(tab, editor);
            }

            editor.IsSelected = true;
        }
    }
}
