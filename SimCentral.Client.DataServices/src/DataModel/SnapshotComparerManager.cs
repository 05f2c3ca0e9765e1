/*
 * Asks the server to compare the active simulation with a named snapshot, or to apply values from
 * it, and returns the result as a JSON string. Both methods pack their arguments into string,
 * double and bool maps keyed by name and post them as an extension unit of work on the active
 * simulation. Each then reads one string from the reply. The class is a shared MEF export, so one
 * instance serves all importers.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Threading.Tasks;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;

namespace SimCentral.Client.DataServices.DataModel
{
    [Export(typeof(ISnapshotComparerManager))]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class SnapshotComparerManager : ISnapshotComparerManager
    {
        private readonly IClientDataModel clientDataModel;

        [ImportingConstructor]
        public SnapshotComparerManager(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }
        /// <summary>
        /// Example: CompareSnapshot("Base", 0.01, true, false, false, true) sends Snapshot=Base,
        /// Tolerance=0.01 and the four flags; no int map is sent, so that argument is null.
        /// </summary>
        public async Task<string> CompareSnapshot(string snapshotName, double tolerance, bool isValueMismatchOpted, bool isSpecificationMismatchOpted, bool isIncludeOrphansOpted, bool isIncludeCalculatedOpted)
        {
            Dictionary<string, string> stringValues = new Dictionary<string, string>
            {
                { "Snapshot" , snapshotName },
            };

            Dictionary<string, double> doublesValues = new Dictionary<string, double>
            {
                { "Tolerance" , tolerance },
            };

            Dictionary<string, bool> boolsValues = new Dictionary<string, bool>
            {
                 {"IsValueMismatchOpted", isValueMismatchOpted},
                 {"IsSpecificationMismatchOpted", isSpecificationMismatchOpted},
                 {"IsIncludeOrphansOpted", isIncludeOrphansOpted},
                 {"IsIncludeCalculatedOpted", isIncludeCalculatedOpted}
             };
            var itemMsgResult = await ExtensibilityHelper.PostExtensionUoW(clientDataModel.ClientDataAccess, "Simulation.SnapshotCompare", clientDataModel.ActiveSimulation, stringValues, doublesValues, null, boolsValues);

            // Null means there was no reply or the reply had no strings. An empty string means the
            // reply lacked the result key, so callers can tell the two cases apart.
            if (itemMsgResult == null || itemMsgResult.Strings == null) return null;

            return itemMsgResult.Strings.TryGetValue("CompareResultsJsonString", out var compareResult) ? compareResult : string.Empty; 
        }

        /// <summary>
        /// Same exchange as CompareSnapshot under a different extension name, with the selected
        /// variables and parameters sent as one string next to the snapshot name. Its parameter
        /// order differs from CompareSnapshot's, so positional callers must match each one.
        /// </summary>
        public async Task<string> ApplySnapshot(string snapshotName, bool isSpecificationMismatchOpted, bool isValueMismatchOpted, bool isIncludeOrphansOpted, bool isIncludeCalculatedOpted, double tolerance, string selectedVariablesAndParameters)
        {
            var stringValues = new Dictionary<string, string>
            {
                { "Snapshot", snapshotName },
                { "SelectedVariableParams", selectedVariablesAndParameters }
            };

            var doubleValues = new Dictionary<string, double>
            {
                { "Tolerance", tolerance }
            };

            var boolValues = new Dictionary<string, bool>
            {
                {"IsValueMismatchOpted", isValueMismatchOpted},
                {"IsSpecificationMismatchOpted", isSpecificationMismatchOpted},
                {"IsIncludeOrphansOpted", isIncludeOrphansOpted},
                {"IsIncludeCalculatedOpted", isIncludeCalculatedOpted }
            };

            var itemMsgResult = await ExtensibilityHelper.PostExtensionUoW(clientDataModel.ClientDataAccess, "Simulation.SnapshotCompareApply", clientDataModel.ActiveSimulation, stringValues, doubleValues, null, boolValues);

            if (itemMsgResult == null || itemMsgResult.Strings == null) return null;

            return itemMsgResult.Strings.TryGetValue("CompareResultsJsonString", out var compareResult) ? compareResult : string.Empty; 
        }
    }
}
