/*
 * MEF metadata attribute that exports a class under the contract name "SimEditorViewPlugin" as a
 * FrameworkElement, carrying a Column, a Row and an optional view-model plugin type as metadata.
 */
using System;
using System.ComponentModel.Composition;

namespace SimCentral.Client.SimEditor.View.Plugins
{
    [MetadataAttribute]
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class SimEditorViewPluginAttribute : ExportAttribute, ISimEditorViewPluginMetadata
    {
        public SimEditorViewPluginAttribute(int index, int row, Type pluginType = null) : base("SimEditorViewPlugin", typeof(System.Windows.FrameworkElement))
        {
            // The index argument is stored as Column.
            Column = index;
            Row = row;
            ViewModelPlugin = pluginType;
        }

        public int Column { get; private set; }

        public int Row { get; private set; }

        public Type ViewModelPlugin { get; private set; }
    }
}
