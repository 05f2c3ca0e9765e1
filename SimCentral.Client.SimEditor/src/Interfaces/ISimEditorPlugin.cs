using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.Interfaces
{
    /// <summary>
    /// An interface defining plugins executed within the context of the 
    /// <see cref="ISimEditorView"/>.
    /// </summary>
    public interface ISimEditorPlugin
    {
        /// <summary>
        /// Initializes the plugin within the context of the editor.
        /// </summary>
        /// <param name="canvas">The <see cref="ISimCanvas"/> to which the plugin will be attached to.</param>
        /// <param name="viewModel">The <see cref="ISimulationEditorDiagramViewModel"/> to which the <see cref="ISimCanvas"/> will be attached to.</param>
        void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel);

        /// <summary>
        /// Releases the resources held by the plugin.
        /// </summary>
        void Dispose();
    }
}
