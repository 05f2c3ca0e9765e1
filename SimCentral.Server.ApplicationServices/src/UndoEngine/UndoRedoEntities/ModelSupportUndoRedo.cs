using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities
{
  /// <summary>
  /// Class ModelSupportUndoRedo.
  /// Implements the <see cref="IUndoRedoUnitOfWorkSupport" />
  /// </summary>
  /// <seealso cref="IUndoRedoUnitOfWorkSupport" />
  internal class ModelSupportUndoRedo : IUndoRedoUnitOfWorkSupport
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="ModelSupportUndoRedo"/> class.
    /// </summary>
    public ModelSupportUndoRedo()
    {
      // Every model unit of work is accepted; no model change is excluded from undo.
      ItemType = "Model";
    }

    /// <summary>
    /// Gets the type of the item.
    /// </summary>
    /// <value>The type of the item.</value>
    public string ItemType { get; }

    /// <summary>
    /// Validates the uow.
    /// </summary>
    /// <param name="work">The work.</param>
    /// <returns><c>true</c> if [is valid uow], <c>false</c> otherwise.</returns>
    public bool ValidateUow(UnitOfWorkMsg work) => true;
  }
}
