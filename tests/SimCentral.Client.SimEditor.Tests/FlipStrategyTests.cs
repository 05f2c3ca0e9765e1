/*
 * Builds a flip strategy over a mocked editor whose only selected node is a bare view-model mock,
 * and checks that it then returns no menu configuration.
 */
using Moq;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Xunit;

namespace SimCentral.Client.SimEditor.Tests
{
    /// <summary>
    /// The flip entry of a canvas selection's menu is for a placed model only.
    /// </summary>
    public class FlipStrategyTests
    {
        [Fact]
        public void SelectionStartingWithANodeThatIsNoModelGetsNoFlipEntry()
        {
            var editor = new Mock<ISimulationEditorDiagramViewModel>();
            editor.Setup(e => e.GetSelectedNodes()).Returns(new[] { Mock.Of<IBaseViewModel>() });
            // A real, fresh SimEditorCacheMenu is supplied as the editor's cache plug-in, since a
            // loose Moq mock would otherwise return null for it.
            editor.Setup(e => e.GetPlugin<ISimEditorCacheMenu>()).Returns(new SimEditorCacheMenu());
            var strategy = new FlipStrategy();
            strategy.Initialize(null, editor.Object);

            Assert.Null(strategy.GetMenuConfiguration(MenuType.ConnectorsAndNodes));
        }
    }
}
