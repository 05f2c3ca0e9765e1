/*
 * Runs the navigation service against mocks only. The simulation mock keeps the editor view model
 * the service adds as an extension and hands it back. The editor factory mock returns a
 * main-flowsheet editor for the test's canvas and a sub-flowsheet editor for any other canvas. The
 * test then navigates to objects on the sub and main flowsheets and checks how many editors are
 * made, their tab order and which tab is selected.
 */
using System.Collections.ObjectModel;
using Moq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.Shell.Helpers;
using Xunit;

namespace SimCentral.Client.Shell.Tests
{
    /// <summary>
    /// Navigation to an object of an open simulation (the error list's, search's and sim manager's
    /// "navigate"): the editor of the object's graphical flowsheet is made once, by the simulation's
    /// editor factory, as a tab beside the main flowsheet's, selected, and the object focused on it.
    /// </summary>
    public class NavigationTests
    {
        [Fact]
        public void AnObjectOnASubFlowsheetOpensItsTabOnceAndIsFocused()
        {
            // The same model mock must reach each CreateViewModel call, because the factory setups
            // below match their arguments exactly.
            var model = new Mock<IClientDataModel>();
            var navigation = new NavigationService(model.Object);
            var graphicalFlowsheet = new Mock<IGraphicalFlowsheet>();
            // Id 7 pairs with the item's OwnerFlowsheetId "7" further down; the test expects that
            // pairing to pick this graphical flowsheet's editor.
            graphicalFlowsheet.SetupGet(g => g.ObjectId).Returns(7);
            var mainFlowsheet = new Mock<IFlowsheet>();
            // The graphical flowsheets are read as an extension collection of the main flowsheet,
            // so with this one entry there is one sub-flowsheet to find.
            mainFlowsheet.Setup(f => f.GetExtension<SimObjectCollection<IGraphicalFlowsheet>>())
                .Returns(new SimObjectCollection<IGraphicalFlowsheet> { graphicalFlowsheet.Object });
            var simulation = new Mock<ISimulation>();
            simulation.SetupGet(s => s.MainFlowsheet).Returns(mainFlowsheet.Object);
            // The shared local `kept` lets AddExtension and GetExtension work together. The editor
            // the service stores on the simulation is the one it later reads back. The lambda in
            // Returns reads `kept` at call time, not the null it held at setup.
            ISimulationEditorViewModel kept = null;
            simulation.Setup(s => s.AddExtension(It.IsAny<ISimulationEditorViewModel>())).Callback<ISimulationEditorViewModel>(e => kept = e);
            simulation.Setup(s => s.GetExtension<ISimulationEditorViewModel>()).Returns(() => kept);
            var mainEditor = Editor(null);
            var subEditor = Editor(graphicalFlowsheet.Object);
            var canvas = new Mock<ICanvasEditor>().Object;
            var factory = new Mock<ISimulationEditorFactory>();
            // CreateView hands out a new canvas mock, never `canvas`. The sub-flowsheet setup
            // (It.IsNotIn(canvas)) therefore matches a view the service made itself, while the
            // main setup matches only the test's canvas.
            factory.Setup(f => f.CreateView()).Returns(new Mock<ICanvasEditor>().Object);
            // A null graphical flowsheet plus the test's canvas identify the main flowsheet's
            // editor.
            factory.Setup(f => f.CreateViewModel(mainFlowsheet.Object, null, canvas, model.Object, navigation)).Returns(mainEditor.Object);
            factory.Setup(f => f.CreateViewModel(mainFlowsheet.Object, graphicalFlowsheet.Object, It.IsNotIn(canvas), model.Object, navigation))
                .Returns(subEditor.Object);
            // The factory is reached as an extension of the simulation, like the editor above.
            simulation.Setup(s => s.GetExtension<ISimulationEditorFactory>()).Returns(factory.Object);
            // The simulation view model's main flowsheet on its canvas.
            Assert.Same(mainEditor.Object, navigation.CreateFlowsheetViewModel(simulation.Object, null, canvas));

            var item = new Mock<IModel>();
            item.SetupGet(m => m.OwnerFlowsheetId).Returns("7");
            // Two navigations to the same item: the second must reuse the sub-flowsheet editor and
            // not ask the factory again, yet still focus the item.
            navigation.Navigate(simulation.Object, item.Object);
            navigation.Navigate(simulation.Object, item.Object);

            factory.Verify(f => f.CreateViewModel(mainFlowsheet.Object, graphicalFlowsheet.Object, It.IsAny<ICanvasEditor>(),
                model.Object, navigation), Times.Once);
            // The main editor's FlowsheetViewModels holds the tabs: the main editor first, then
            // the sub editor, added once despite two navigations.
            Assert.Equal(new[] { mainEditor.Object, subEditor.Object }, mainEditor.Object.FlowsheetViewModels);
            // IsSelected is a SetupProperty on both editors, so the values the service writes are
            // kept and read back here.
            Assert.True(subEditor.Object.IsSelected);
            Assert.False(mainEditor.Object.IsSelected);
            subEditor.Verify(e => e.SelectAndFocus(item.Object), Times.Exactly(2));
            // Navigation also makes the simulation the model's active one.
            model.VerifySet(m => m.ActiveSimulation = simulation.Object);

            // An object on the main flowsheet selects the main flowsheet's tab.
            var onMain = new Mock<IModel>().Object;
            // This item's OwnerFlowsheetId is never set up, and the test expects that to lead to
            // the main flowsheet's editor.
            navigation.Navigate(simulation.Object, onMain);
            Assert.True(mainEditor.Object.IsSelected);
            Assert.False(subEditor.Object.IsSelected);
            // Times.Once also proves the main editor was not focused by the earlier navigations.
            mainEditor.Verify(e => e.SelectAndFocus(onMain), Times.Once);
        }

        /// <summary>
        /// Builds an editor mock over the given graphical flowsheet, where null marks the main
        /// flowsheet's editor through IsMainFlowsheetViewModel. Each call gets its own empty
        /// FlowsheetViewModels collection, so only the main editor's collection collects tabs in
        /// this test.
        /// </summary>
        private static Mock<ISimulationEditorViewModel> Editor(IGraphicalFlowsheet graphicalFlowsheet)
        {
            var editor = new Mock<ISimulationEditorViewModel>();
            // IsSelected starts false and keeps whatever is written to it.
            editor.SetupProperty(e => e.IsSelected);
            editor.SetupGet(e => e.GraphicalFlowsheet).Returns(graphicalFlowsheet);
            editor.SetupGet(e => e.IsMainFlowsheetViewModel).Returns(graphicalFlowsheet == null);
            editor.SetupGet(e => e.FlowsheetViewModels).Returns(new ObservableCollection<ISimulationEditorViewModel>());
            return editor;
        }
    }
}
