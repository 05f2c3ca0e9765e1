// Stand-in for WPF's PresentationCore drag and drop types (System.Windows.IDataObject,
// DragDropEffects), not available under Mono: the data a palette item is dragged with and the
// effects a drop allows, which the canvas's drop handlers take, so that the handlers load under Mono
// (the editor's tests call them). Nothing reads the data here.
namespace System.Windows
{
    /// <summary>The data of a drag (its formats and contents are left out: nothing reads them).</summary>
    public interface IDataObject
    {
    }

    [Flags]
    public enum DragDropEffects
    {
        Scroll = int.MinValue,
        All = -2147483645,
        None = 0,
        Copy = 1,
        Move = 2,
        Link = 4,
    }
}
