/*
 * Names the session-level commands, from opening and closing simulations through copy and paste,
 * import and export, help, undo/redo and unit-of-work updates.
 */
namespace SimCentral.Server.FrontEnd.Commands
{
    public enum SimSessionCommand
    {
        CloseSimulation,
        CopySimObject,
        CopyRecords,
        CopySimulation,
        CreateLibrary,
        CreateSimulation,
        DeleteSimulation,
        DisconnectClient,
        ExportLibrary,
        ExportSimulation,
        FetchUnitOfWork,
        GetRole,
        GetSlate,
        ImportLibrary,
        ImportSimulation,
        ImportSimulationExtension,
        ListRoleNames,
        ListSlateNames,
        ListVariableTypes,
        LoadHelp,
        MoveSimulation,
        OpenSimulation,
        PasteSimObject,
        PasteRecords,
        SaveHelp,
        UndoRedo,
        UpdateUnitOfWork,
        /// <summary>
        /// The members take implicit values 0 to 29, so inserting one earlier shifts the number of
        /// every member after it.
        /// </summary>
        SetEntityCommand,
        ExportSimObject,
        ImportSimObject
    }
}
