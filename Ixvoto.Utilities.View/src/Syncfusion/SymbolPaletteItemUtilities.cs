using System.Windows;
using Syncfusion.Windows.Diagram;

namespace Ixvoto.Utilities.View.Syncfusion
{
    /// <summary>
    /// Reads the palette item a symbol palette drag carries.
    /// </summary>
    public static class SymbolPaletteItemUtilities
    {
        /// <summary>
        /// The dragged item, or null when the drag holds no palette item.
        /// </summary>
        public static SymbolPaletteItem GetSymbolPaletteItem(DragEventArgs e)
        {
            var dragObject = e?.Data?.GetData(typeof(DragObject)) as DragObject;
            return dragObject?.DragItem as SymbolPaletteItem;
        }
    }
}
