using System;

namespace SimCentral.Client.SimEditor.View.Plugins
{
    /// <summary>
    /// Where a view plug-in of the editor (search, overview, ...) sits in the editor's grid, and the view-model
    /// plug-in that is its data context (<see cref="SimEditorViewPluginAttribute"/>).
    /// </summary>
    public interface ISimEditorViewPluginMetadata
    {
        int Column { get; }

        int Row { get; }

        Type ViewModelPlugin { get; }
    }
}
