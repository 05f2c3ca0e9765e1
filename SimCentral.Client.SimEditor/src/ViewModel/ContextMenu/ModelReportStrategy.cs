/*
 * Adds a "Generate Model Report" submenu when exactly one model is selected, with Keyword View and
 * Instantiation entries that ask the server for a report on that model. The importing constructor
 * supplies the client data model, whose data access and active simulation carry the request, while
 * Initialize supplies the editor used for the selection and the menu cache. Both report commands
 * read the selection again when run, take the owner object id of the first selected item, and send
 * the same extension unit of work, differing only in ReportType.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{

    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    [SimCentralFeature("ModelReportStrategy")]
    public class ModelReportStrategy : IMenuStrategy
    {
        /// <summary>
        /// The SimEditor
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// Compared ordinally, so only an EOType of exactly "Model" with this casing shows the
        /// menu.
        /// </summary>
        private const string ModelEoType = "Model";

        private readonly IClientDataModel clientDataModel;

        [ImportingConstructor]
        public ModelReportStrategy(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }

        /// <summary>
        /// Get the desired Menu Order.
        /// </summary>
        public double MenuOrder => 496;

        /// <summary>
        /// Get the menu configuration.
        /// </summary>
        /// <param name="menuType">Default menu type</param>
        /// <returns>Collection of IMenuItem</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Unlike the connection-model strategies, menuType is not checked. The menu appears
            // only when exactly one item is selected overall, at least one node is selected, and
            // the first node's EOType is Model.
            var selectedObjects = editor.GetSelectedNodes().ToList();
            var selectedCount = editor.GetSelectedItems().Count();
            var showMenu = selectedCount == 1 && selectedObjects.Any() && selectedObjects[0].SimObject.EOType.Equals(ModelEoType, StringComparison.Ordinal);

            if (!showMenu)
                return null;

            var menuCache = this.editor.GetPlugin<ISimEditorCacheMenu>();
            var modelReport = ContextMenuUtility.GetMenuItem(menuCache, "Generate Model Report");
            // Both children use CanGenerateModelReport, which always returns true, so they are
            // always enabled.
            modelReport.AddMenuItem(ContextMenuUtility.GetMenuItem(menuCache, "Keyword View", 
                new DelegateCommand(GenerateKeywordViewModelReport, CanGenerateModelReport)));
            modelReport.AddMenuItem(ContextMenuUtility.GetMenuItem(menuCache, "Instantiation",
                new DelegateCommand(GenerateInstantiationModelReport, CanGenerateModelReport)));

            return new List<IMenuItem>() { modelReport };
        }

        private static bool CanGenerateModelReport()
        {
            return true;
        }

        private void GenerateKeywordViewModelReport()
        {
            IEnumerable<IBaseViewModel> selectedItems = editor.GetSelectedItems();
            // The id comes from the selection at click time, not when the menu was built: the
            // owner of the first item's graphical object is taken as the model, and its ObjectId
            // is cast to int.
            int modelId = (int) selectedItems.First().GraphicalObject.Owner.ObjectId;
            
            // The string dictionary carries the report type and the integer dictionary the model
            // id, sent against the currently active simulation.
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.ClientDataAccess,
                "Simulation.ModelReports",
                clientDataModel.ActiveSimulation,
                new Dictionary<string, string>
                {
                    {"ReportType", "KeywordViewLikeReport"}
                }, null, new Dictionary<string, int>
                {
                    {"ModelId", modelId}
                }, null);
        }

        private void GenerateInstantiationModelReport()
        {
            IEnumerable<IBaseViewModel> selectedItems = editor.GetSelectedItems();
            // Same steps as the keyword report; only the ReportType value below differs.
            int modelId = (int)selectedItems.First().GraphicalObject.Owner.ObjectId;
            
            ExtensibilityHelper.SendExtensionUoW(clientDataModel.ClientDataAccess,
                "Simulation.ModelReports",
                clientDataModel.ActiveSimulation,
                new Dictionary<string, string>
                {
                    {"ReportType", "ModelInstantiationReport"}
                }, null, new Dictionary<string, int>
                {
                    {"ModelId", modelId}
                }, null);
        }

        /// <summary>
        /// Initialize the Plugin
        /// </summary>
        /// <param name="canvas">The Canvas that this will be hooked to.</param>
        /// <param name="viewModel">The ViewModel that this is initialized in.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            // Must run before GetMenuConfiguration, which reads the editor to find the selection.
            editor = viewModel;
        }

        /// <summary>
        /// Dispose of this strategy.
        /// </summary>
        public void Dispose()
        {
            editor = null;
        }
    }
}
