/*
 * Holds one workbook's settings: its default unit-of-measure slate, default simulation name and
 * object, default snapshot name, a scenario presenter, and three identifier strings. A new
 * instance reports DefaultSlate as its slate rather than null. Only the UniqueIdentifier setter
 * does extra work: it logs each assignment.
 */
using SimCentral.ExcelAddIn.SharedData.DataModel;

namespace SimCentral.ExcelAddIn.SharedData {
    using Ixvoto.Utilities.Logging;

    /// <summary>
    /// Contains properties for a particular workbook
    /// </summary>
    public class WorkbookPreference
    {
        public const string DefaultSlate = "No Slate";
        /// <summary>
        /// Any value, including null, is stored as given, so the "No Slate" text only lasts until a
        /// caller assigns something else.
        /// </summary>
        private string defaultUOMSlate = DefaultSlate;
        private string uniqueIdentifier;

        public string DefaultUOMSlate {
            get { return defaultUOMSlate; }
            set { defaultUOMSlate = value; }
        }

        public string UomSlateUniqueIdentifier { get; set; }

        public string DefaultSimulationName { get; set; }

        public Simulation DefaultSimulation { get; set; }

        public IScenarioPresenter ScenarioPresenter { get; set; }

        public string DefaultSnapshotName { get; set; }


        /// <summary>
        /// UniqueIdentifier in sheet used in formulas as value
        /// </summary>
        public string UniqueIdentifier {
            get { return uniqueIdentifier; }
            set {
                uniqueIdentifier = value;
                // Null and empty both take this branch, so the log cannot tell them apart.
                if (string.IsNullOrEmpty(uniqueIdentifier)) {
                    LogUtilities.LogInfo("UniqueIdentifier is set to null in workbook preference");
                }
                else {
                    LogUtilities.LogInfo("UniqueIdentifier is set to " + uniqueIdentifier + " in workbook preference");
                }
            }
        }

        public string SnapshotUniqueIdentifier { get; set; }
    }
}
