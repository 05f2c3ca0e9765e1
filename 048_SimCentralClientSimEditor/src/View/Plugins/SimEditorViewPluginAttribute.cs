using System;
using System.ComponentModel.Composition;

namespace SimCentral.Client.SimEditor.View.Plugins
{
    /// <summary>
    /// Exports the class as a FrameworkElement under the "SimEditorViewPlugin" contract. Column,
    /// Row and ViewModelPlugin become MEF metadata that importers can read without building the
    /// view.
    /// </summary>
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SimEditorViewPluginAttribute : ExportAttribute, ISimEditorViewPluginMetadata
    {
        /// <summary>
        /// The column and row give the plugin's grid position; viewModelPlugin pairs the view with
        /// its view model type.
        /// </summary>
        public SimEditorViewPluginAttribute(int column, int row, Type viewModelPlugin) : base("SimEditorViewPlugin", typeof(System.Windows.FrameworkElement))
        {
            Column = column;
            Row = row;
            ViewModelPlugin = viewModelPlugin;
        }

        public int Column { get; private set; }

        public int Row { get; private set; }

        public Type ViewModelPlugin { get; private set; }
    }
}
