/*
 * Asynchronous snapshot handling for a named simulation: list, create, delete, overwrite, reset,
 * revert, rename, describe, flush history and review. Most methods take an int timeOut defaulting
 * to 0; the special-load option pair addresses no simulation and takes no timeout.
 */
using System.Threading.Tasks;

namespace SimCentral.Scripting.Interface
{
  public interface ISnapshotManager : IAutomationManager
  {
    Task<object> GetAllSnapshots(string simulationName, int timeOut = 0);
    
    Task<string> CreateSnapshot(string simulationName, int timeOut = 0);
    
    Task<bool> DeleteSnapshot(string simulationName, string snapshotName, int timeOut = 0);

    /// <summary>
    /// includeHistory and allowCreate both default to false and follow timeOut, so setting either
    /// one positionally also needs a timeOut value.
    /// </summary>
    Task<bool> OverwriteSnapshot(string simulationName, string snapshotName, int timeOut = 0, bool includeHistory = false, bool allowCreate = false);

    Task<bool> ResetSnapshot(string simulationName, string snapshotName, int timeOut = 0);

    Task<bool> RevertSnapshot(string simulationName, string snapshotName, int timeOut = 0);

    Task<bool> RevertInvariantsInSnapshot(string simulationName, string snapshotName, int timeOut = 0);

    Task<bool> SpecialLoadRevert(string simulationName, string snapshotName, int timeOut = 0);

    Task<bool> RenameSnapshot(string simulationName, string snapshotName, string newName, int timeOut = 0);

    Task<bool> UpdateSnapshotDescription(string simulationName, string snapshotName, string snapshotDescription, int timeOut = 0);

    Task<bool> SetSnapshotSpecialLoadOption(string option, bool enable);

    Task<bool> GetSnapshotSpecialLoadOption(string option);

    Task<bool> FlushSnapshotHistory(string simulationName, string snapshotsForUpdate, int timeOut = 0);

    /// <summary>
    /// Review takes tolerance as a string rather than a number and returns a string.
    /// </summary>
    Task<string> Review(string simulationName, string snapshotName, string tolerance, int timeOut = 0);
    
    Task<bool> CreateSnapshotWithHistory(string simulationName, int timeOut = 0);
  }
}
