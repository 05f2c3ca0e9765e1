using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities
{
  /// <summary>
  /// Undo redo support for all the libraries in the shared states
  /// </summary>
  class LibrariesSupportUndoRedo : IUndoRedoUnitOfWorkSupport
  {
    /// <summary>
    /// Constructor
    /// </summary>
    public LibrariesSupportUndoRedo()
    {
      // This class accepts every unit of work for this item type, so any libraries change can be
      // undone.
      ItemType = "Libraries";
    }

    /// <summary>
    /// The item type
    /// </summary>
    public string ItemType { get; }

    /// <summary>
    /// Validates the unit of work.
    /// </summary>
    /// <param name="work"> The unit of work</param>
    /// <returns> A boolean</returns>
    public bool ValidateUow(UnitOfWorkMsg work) => true;
  }
}
