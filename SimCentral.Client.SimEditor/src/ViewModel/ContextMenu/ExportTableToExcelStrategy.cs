/*
 * Adds a report-export context menu for tables, the listed diagram types and trend or profile
 * references, with one sub-item for exporting only the selected object and one for exporting all
 * objects of its type. Choosing a sub-item records the export type in the static exportOptions and
 * runs ExportHelper.ExecuteExport with this instance as its IExportToFileContext, which gives it
 * FileName and ExportToFile to call back into. Trend and profile references are named and exported
 * through their Owner rather than themselves. Selection reads that may run off the UI thread go
 * through DispatcherInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Threading.Tasks;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Utilities;
using static SimCentral.Client.DataServices.DataModel.Scenario;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ExportTableToExcelStrategy : IMenuStrategy, IExportToFileContext
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService displayMessageService;
        private ISimulationEditorDiagramViewModel editor;
        /// <summary>
        /// Static, so every instance shares it: ExportFormat is fixed to "Excel" by the static
        /// constructor, and ExportType is overwritten by each GenerateReportAsync call and read by
        /// GetFileName and ExportToFile.
        /// </summary>
        private static readonly Dictionary<string, string> exportOptions;
        private const string ExportFormat = "ExportFormat";

        [ImportingConstructor]
        public ExportTableToExcelStrategy(
            IClientDataModel clientDataModel,
            IFileDialogService fileDialogService,
            IDisplayMessageService displayMessageService,
            IDispatcherInvoke dispatcherInvoke,
            ISystemEnvironment systemEnvironment)
        {
            DispatcherInvoke = dispatcherInvoke;
            Environment = systemEnvironment;
            this.clientDataModel = clientDataModel;
            this.fileDialogService = fileDialogService;
            this.displayMessageService = displayMessageService;
        }

        public double MenuOrder => 498;

        static ExportTableToExcelStrategy()
        {
            exportOptions = new Dictionary<string, string>()
            {
                { ExportFormat, "Excel" }
            };
        }
        
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Any menu type outside this set gets no report item.
            if (menuType != MenuType.Table &&
                menuType != MenuType.HeatCurve &&
                menuType != MenuType.TernaryPhaseDiagram &&
                menuType != MenuType.BVLEDiagram &&
                menuType != MenuType.PhaseEnvelope &&
                menuType != MenuType.TrendReference &&
                menuType != MenuType.ProfileReference)
            {
                return null;
            }

            var canShowMenu = true;

            // Only trend references are gated: the items are enabled when the simulation is not in
            // static dynamics mode and no scenario is running; every other accepted type is always
            // enabled.
            if (menuType == MenuType.TrendReference)
            {
                canShowMenu = clientDataModel.ActiveSimulation.CurrentDynamicsMode != DynamicsMode.Static &&
                                !clientDataModel.ActiveSimulation.Scenarios.Any(item => item.RunState == ScenarioRunState.Running);
            }
            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            var mainMenuItem = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.GenerateReport, null);            
            // The cached parent item is reused between openings, so its old children are cleared
            // before fresh ones are added.
            ContextMenuUtility.ClearMenu(mainMenuItem);
            // First assumes at least one item is selected when a menu of these types opens.
            var selectedObject = editor.GetSelectedItems().First().SimObject;
            var (objectName,objectType) = GetObjectNameAndType(selectedObject);

            AddSubMenuItemsForGenerateExcelReport(canShowMenu, menuCache, mainMenuItem, objectName, objectType);

            return new List<IMenuItem> { mainMenuItem };
        }

        public async Task GenerateReportAsync(bool isExportAll)
        {
            var selectionOption = isExportAll ? ExportType.All : ExportType.Single;
            // Stores "All" or "Single" from the enum name; GetFileName compares against the
            // literal "All".
            exportOptions["ExportType"] = selectionOption.ToString();
            await ExportHelper.ExecuteExport(this, fileDialogService, displayMessageService, exportOptions);
        }

        public Task<System.IO.Stream> ExportToFile(Dictionary<string, string> options)
        {
            ISimObject selectedItem = null;
            // The selection is read through the dispatcher, and the switch below relies on
            // selectedItem having been assigned by the time Execute returns.
            DispatcherInvoke.Execute(() => { selectedItem = editor.GetSelectedItems().First().SimObject; });
            // A trend or profile reference is replaced by its owner, so the owner object is what
            // gets exported.
            switch (selectedItem.EOType)
            {
                case "TrendReference":
                    selectedItem = selectedItem.Owner;
                    break;
                case "ProfileReference":
                    selectedItem = selectedItem.Owner;
                    break;
            }

            // Sends the shared exportOptions field, with its format and latest export type, rather
            // than the options argument.
            return clientDataModel.ClientDataAccess.ExportSimObject(selectedItem.SimName, selectedItem.Sim.EOType, selectedItem.ObjectId, selectedItem.EOType, exportOptions);
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            editor = viewModel;
        }

        public void Dispose()
        {
            editor = null;
        }

        public string FileName
        {
            get
            {
                var fileName = string.Empty;
                // Same dispatcher pattern as ExportToFile: the name is built where editor
                // selection can be read, then returned.
                DispatcherInvoke.Execute(() => { fileName = GetFileName(); });
                return fileName;
            }
        }
        private string GetFileName()
        {
            var selectedObject = editor.GetSelectedItems().First().SimObject;
            // For an "All" export the name joins the selection's SimName with the (owner's) type,
            // for example SimName "S1" and type "Trend" give "S1 All Trends"; otherwise it is just
            // the object's or owner's name.
            if (exportOptions.TryGetValue("ExportType", out var exportType) &&
                exportType == "All")
            {
                var simObjectName = editor.GetSelectedItems().First().SimObject.SimName; ;
                var selectedObjectType = selectedObject.EOType switch
                {
                    "TrendReference" or "ProfileReference" => selectedObject.Owner.EOType,
                    _ => selectedObject.EOType
                };
                return $"{simObjectName} All {selectedObjectType}s";
            }
            return selectedObject.EOType switch
            {
                "TrendReference" or "ProfileReference" => selectedObject.Owner.Name,
                _ => selectedObject.Name
            };
        }

        public IDispatcherInvoke DispatcherInvoke { get; }
        public ISystemEnvironment Environment { get; }

        private (string, string) GetObjectNameAndType(ISimObject selectedObject)
        {
            return selectedObject.EOType switch
            {
                "TrendReference" or "ProfileReference" => (selectedObject.Owner.Name, selectedObject.Owner.EOType),
                _ => (selectedObject.Name, selectedObject.EOType),
            };
        }
        /// <summary>
        /// The "Only …" item exports the single object (false) and the "All …s" item exports
        /// everything of that type (true); canEnableMenu becomes each command's can-execute result,
        /// so a gated trend menu still shows but stays disabled.
        /// </summary>
        private void AddSubMenuItemsForGenerateExcelReport(bool canEnableMenu, ISimEditorCacheMenu menuCache, IMenuItem menuItems, string objectName, string objectType)
        {
            var allItem = ContextMenuUtility.GetMenuItem(menuCache, $"Only {objectName}",
                new AsyncRelayCommand(DispatcherInvoke, () => GenerateReportAsync(false), () => Task.FromResult(canEnableMenu)));
            menuItems.AddMenuItem(allItem);
            var singleItem = ContextMenuUtility.GetMenuItem(menuCache, $"All {objectType}s",
                new AsyncRelayCommand(DispatcherInvoke, () => GenerateReportAsync(true), () => Task.FromResult(canEnableMenu)));
            menuItems.AddMenuItem(singleItem);
        }
    }
}
