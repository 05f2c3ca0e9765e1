/*
 * Exposes an editor's undo and redo commands.
 */
using System.Windows.Input;

namespace SimCentral.Client.Shared.Interfaces
{
    public interface IEditorUndoRedo
    {
         ICommand UndoCommand { get; }
         ICommand RedoCommand { get; }
        
    }
}
