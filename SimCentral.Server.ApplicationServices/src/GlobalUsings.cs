// The undo commands of UndoEngine name their assembler interface, IUndoRedoCommandAssembler, which
// stands in UndoEngine.Assemblers.
global using SimCentral.Server.ApplicationServices.UndoEngine.Assemblers;
global using DependencyContainer = Ixvoto.Utilities.DependencyContainer;
