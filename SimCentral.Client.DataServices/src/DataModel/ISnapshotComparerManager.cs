/*
 * Declares asynchronous compare and apply operations for a named snapshot, each returning a string
 * task. Both take a tolerance and the same four opt-in flags, but in a different parameter order,
 * so callers must match each signature. Apply also takes the selected variables and parameters as
 * a single string.
 */
using System.Threading.Tasks;

namespace SimCentral.Client.DataServices.DataModel
{
    public interface ISnapshotComparerManager
    {
        Task<string> CompareSnapshot(
            string snapshotName,
            double tolerance,
            bool isValueMismatchOpted,
            bool isSpecificationMismatchOpted,
            bool isIncludeOrphansOpted, 
            bool isIncludeCalculatedOpted);

        Task<string> ApplySnapshot(
            string snapshotName,
            bool isSpecificationMismatchOpted,
            bool isValueMismatchOpted,
            bool isIncludeOrphansOpted,
            bool isIncludeCalculatedOpted,
            double tolerance,
            string selectedVariablesAndParameters);
    }
}
