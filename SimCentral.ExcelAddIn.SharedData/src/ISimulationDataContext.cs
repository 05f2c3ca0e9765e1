/*
 * Gathers in one contract the three server clients and the workbook preference manager, together
 * with the lookups, cache refreshes and writes that a workbook's formulas need. Each refresh call
 * takes a workbook's name. The lookups take a simulation, model, variable or path instead.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using NextGenServices.Contract.ISimSessionService.Messages;
using NextGenServices.Proxy.ISimSessionService.SimSessionService;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Browsing;
using SimCentral.ExcelAddIn.SharedData.DataModel;
using SimCentral.ExcelAddIn.SharedData.ObjectBuilders;

namespace SimCentral.ExcelAddIn.SharedData
{
    /// <summary>
    /// What the add-in's presenters, helpers and scenarios use of a workbook's
    /// <see cref="SimulationDataContext"/>.
    /// </summary>
    public interface ISimulationDataContext
    {
        IBrowseHierarchiesClient BrowseClient { get; }

        ISimSession SimSessionService { get; }

        IWorkbookPreferenceManager WorkbookManager { get; }

        void CleanUp();

        IReadOnlyCollection<SimulationMetadata> GetSimulationMetadataList();

        IList<SnapshotMetadata> GetSnapshotMetadataList(string simulationName);

        IDictionary<string, string> GetUomSlates();

        IList<string> GetVariableList(string path);

        IList<string> GetAvailableUnits(string simulationName, string modelName, string variableName);

        string GetNewSimulationLicenseError(string simulationName);

        void RefreshCache(string workbookName);

        void RefreshSimIdentifierByName(string workbookName);

        void RefreshSnapIdentifierByName(string workbookName, bool canResetDefaultSnapshot);

        void RefreshUomSlateCache(string workbookName);

        void UnSelectDefaultSnapshot(string workbookName);

        void CreateBulkFormulaCache(ZaldeLinFormula[] formulas);

        /// <summary>
        /// Returns a uint handle and hands back the builder it used through the out parameter.
        /// GetWriteStatus takes a handle of that same uint type.
        /// </summary>
        uint SetValue(ZaldeLinFormula[] formulas, out ZaldeLinFormulaBuilder formulaBuilder);

        bool GetWriteStatus(uint writeHandle);

        /// <summary>
        /// This is the only asynchronous member, and its handle is an int rather than the uint that
        /// SetValue returns.
        /// </summary>
        Task<StatusMsg> GetCommandResultAsync(int handle);
    }
}
