using SimCentral.Client.Shared.Interfaces;
using System;

namespace SimCentral.Client.SimEditor.View
{
    /// <summary>
    /// A top-level interface defining the simulation editor, it is built like the IGC Editor.
    /// </summary>
    public interface ISimEditorView : ICanvasEditor, IDisposable
    {
        /// <summary>
        /// A flow diagram to be shown in the sim editor.
        /// </summary>
        ISimCanvas Canvas { get; }
    }
}
