/*
 * Marks fluid type method data changes to be skipped by library undo/redo.
 */
using NextGenServices.Contract.ISimSessionService.Messages;

namespace SimCentral.Server.ApplicationServices.UndoEngine.UndoRedoEntities
{
  /// <summary>
  /// Support for undo redo on fluid type change
  /// </summary>
  class FluidTypeSupportUndoRedo : IUndoRedoItemTypeSupport
  {
    /// <summary>
    /// Only the first dirty item is checked; a null work gives false, so LibrarySupportUndoRedo
    /// still processes it.
    /// </summary>
    public bool DoNotProcess(UnitOfWorkMsg work) =>
      work != null &&
      work.HasOnlyDirtyItems() &&
      work.DirtyItems[0].Strings != null &&
      work.DirtyItems[0].ItemType == "FluidType" &&
      (work.DirtyItems[0].Strings.ContainsKey("MethodDataSectionMethods") ||
       work.DirtyItems[0].Strings.ContainsKey("FluidTypeMethodDataJson"));
  }
}
