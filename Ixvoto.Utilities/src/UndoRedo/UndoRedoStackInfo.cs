/*
 * Holds one process-wide stack length that any caller can read or set.
 */
namespace Ixvoto.Utilities.UndoRedo
{
    public static class UndoRedoStackInfo
    {
        public static int StackLength { get; set; }
    }
}
