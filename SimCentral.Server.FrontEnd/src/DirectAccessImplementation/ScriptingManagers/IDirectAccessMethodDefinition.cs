/*
 * Describes a direct-access method: whether integration stops, and its undo/redo workflow.
 */
namespace SimCentral.Server.FrontEnd.DirectAccessImplementation.ScriptingManagers
{
    public interface IDirectAccessMethodDefinition
    {
        bool StopIntegrating { get; }
        DirectAccessMethodAttribute.UndoRedoWorkFlow UndoRedo { get; }
    }
}
