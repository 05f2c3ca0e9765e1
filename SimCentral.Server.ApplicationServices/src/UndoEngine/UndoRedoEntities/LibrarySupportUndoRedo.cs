using System.Linq;
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities
{
  /// <summary>
  /// Class LibrarySupportUndoRedo.
  /// Implements the <see cref="SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities.IUndoRedoUnitOfWorkSupport" />
  /// </summary>
  /// <seealso cref="SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities.IUndoRedoUnitOfWorkSupport" />
  internal class LibrarySupportUndoRedo : IUndoRedoUnitOfWorkSupport
  {
    /// <summary>
    /// Any single support that reports DoNotProcess makes the whole unit of work invalid for undo.
    /// </summary>
    private readonly IUndoRedoItemTypeSupport[] itemTypeSupports;

    /// <summary>
    /// Initializes a new instance of the <see cref="LibrarySupportUndoRedo"/> class.
    /// </summary>
    public LibrarySupportUndoRedo()
      : this(new IUndoRedoItemTypeSupport[]
      {
        new FluidTypeSupportUndoRedo()
      })
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="LibrarySupportUndoRedo"/> class.
    /// </summary>
    /// <param name="itemTypeSupports">The item type supports.</param>
    public LibrarySupportUndoRedo(params IUndoRedoItemTypeSupport[] itemTypeSupports)
    {
      // With no supports passed, Any finds nothing and every library unit of work is accepted.
      this.itemTypeSupports = itemTypeSupports;
      ItemType = "Library";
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
    public bool ValidateUow(UnitOfWorkMsg work) => !itemTypeSupports.Any(b => b.DoNotProcess(work));
  }
}
