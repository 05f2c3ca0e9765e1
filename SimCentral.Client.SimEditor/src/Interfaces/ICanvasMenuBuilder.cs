using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Syncfusion.UI.Xaml.Diagram.Controls;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// Builds the diagram menus for the canvas.
    /// </summary>
    public interface ICanvasMenuBuilder
    {
        /// <summary>
        /// Builds the <see cref="DiagramMenu"/> for the given <see cref="MenuType"/>.
        /// </summary>
        /// <param name="type">The <see cref="MenuType"/> of the menu to build.</param>
        /// <param name="editor">The <see cref="ISimulationEditorDiagramViewModel"/> the menu is built for.</param>
        /// <returns>The built <see cref="DiagramMenu"/>.</returns>
        DiagramMenu BuildMenu(MenuType type, ISimulationEditorDiagramViewModel editor);
    }
}
