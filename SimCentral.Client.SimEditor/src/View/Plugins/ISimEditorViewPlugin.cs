using System;
using System.Windows;

namespace SimCentral.Client.SimEditor.View.Plugins
{
    /// <summary>
    /// Interface for sim editor view plugins.
    /// </summary>
    public interface ISimEditorViewPlugin: IDisposable
    {
        /// <summary>
        /// Initializes the plugin within the context of the editor.
        /// </summary>
        /// <param name="control">The <see cref="DependencyObject"/> given as the context for which the plugin can interact with.</param>
        void Initialize(DependencyObject control);
    }
}
