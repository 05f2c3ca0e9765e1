using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>
    /// Class to move selected items between flowsheets
    /// the separated out items stay with the old flowsheet
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MoveBetweenFlowsheetStrategy : IMenuStrategy
    {
        /// <summary>
        /// Link to the view model
        /// </summary>
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// Menu Items for menu option
        /// </summary>
        private IMenuItem menuItems;

        /// <summary>
        /// Commands for the menus
        /// </summary>
        public ICommand MoveBetweenCommand { get; }

        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Gets the order in which the artifact options should appear on the right mouse click context menu
        /// </summary>
        public double MenuOrder
        {
            get
            {
                return 300;
            }
        }

        
        [ImportingConstructor]
        public MoveBetweenFlowsheetStrategy(
            IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
            MoveBetweenCommand = new DelegateCommand<IGraphicalFlowsheet>(ExecuteMoveBetween, _ => true);
        }

        private void ExecuteMoveBetween(IGraphicalFlowsheet flowsheet)
        {
            IEnumerable<IBaseViewModel> selectedItems = editor.GetSelectedItems();

            if (flowsheet != null)
            {
                // A null target means moving to the main flowsheet, which has nothing to filter.
                // Otherwise, flowsheets that own the target are dropped so that nothing is moved
                // inside itself.
                selectedItems = CleanUpSelection(editor.GetSelectedItems(), flowsheet);
            }

            // Both sequences are lazy and read the filtered selection again on each enumeration.
            var graphicalKeys = selectedItems.Select(a => a.GraphicalObject.PrimaryKey);
            var graphicalObjectIds = selectedItems.Select(a => a.GraphicalObject.Owner.ObjectId);

            // Nothing is sent when the cleaned selection is empty, for example when only owner
            // flowsheets of the target were selected.
            if (graphicalKeys.Any())
            {
                clientDataModel.ClientDataAccess.SendExtensionUoW("Simulation.MoveBetweenFlowsheet", clientDataModel.ActiveSimulation, new Dictionary<string, string>
                {
                    { "FromFlowsheetId", (editor.GraphicalFlowsheet?.ObjectId ?? 0).ToString(CultureInfo.InvariantCulture) },
                    { "OwnerFlowsheetId", (flowsheet?.ObjectId ?? 0).ToString(CultureInfo.InvariantCulture) },
                    { "SelectedItems", string.Join(",", graphicalKeys) },
                    { "SelectedItemIds", string.Join(",", graphicalObjectIds.Distinct()) }
                });
            }
        }

        /// <summary>
        /// Remove from the selection any flowsheets that own the target flowsheet
        /// </summary>
        /// <param name="selection">The current selection</param>
        /// <param name="targetFlowsheet">the currently selected flowsheet</param>
        /// <returns>the clean selection</returns>
        private IEnumerable<IBaseViewModel> CleanUpSelection(IEnumerable<IBaseViewModel> selection, IGraphicalFlowsheet targetFlowsheet)
        {
            foreach (var viewModel in selection)
            {
                var flowsheet = viewModel.GraphicalObject as IGraphicalFlowsheet;
                if (flowsheet == null || IsNotAnOwnerFlowsheet(flowsheet, targetFlowsheet))
                {
                    yield return viewModel;
                }
            }
        }

        #region Public Methods

        /// <summary>
        /// Get Menu Configuration
        /// </summary>
        /// <param name="menuType">menu options for the diagram</param>
        /// <returns>list of menu items</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            if (menuType == MenuType.Diagram)
            {
                return null; // Move Between flowsheets should not apply to diagram.
            }

            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            menuItems = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.MoveToStrategy);

            // The menu item comes from a shared cache, so entries from an earlier opening must be
            // cleared before rebuilding.
            ContextMenuUtility.ClearMenu(menuItems);

            if (!editor.IsMainFlowsheetViewModel)
            {
                IMenuItem mainItem = ContextMenuUtility.GetMenuItem(menuCache, editor.Flowsheet.Name, MoveBetweenCommand);
                // A null parameter selects the main flowsheet as the target; this entry is offered
                // only when the editor is not already showing it.
                mainItem.CommandParameter = null;
                menuItems.AddMenuItem(mainItem);
            }
            var flowsheets = editor.Flowsheet.GetGraphicalFlowsheets();
            foreach (IGraphicalFlowsheet item in flowsheets)
            {
                if (editor.GraphicalFlowsheet != item) // exclude itself from the list
                {
                    // Underscores are doubled so WPF shows them literally instead of treating them
                    // as access-key markers; the format id keeps the raw name.
                    IMenuItem subMenu = ContextMenuUtility.GetMenuItem(menuCache, item.Name.Replace("_", "__"), MoveBetweenCommand, formatID: string.Format(CultureInfo.InvariantCulture, "FS{0}", item.Name));
                    subMenu.CommandParameter = item;
                    menuItems.AddMenuItem(subMenu);
                }
            }
            // Returning null hides the Move To entry when there is no other flowsheet to offer.
            return menuItems.Items == null || menuItems.Items.Count == 0 ? null : new List<IMenuItem> { menuItems };
        }

        /// <summary>
        /// Initializes the plugin
        /// </summary>
        /// <param name="simCanvas">canvas reference</param>
        /// <param name="viewModel">editor ViewModel</param>
        public void Initialize(ISimCanvas simCanvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        /// <summary>
        /// dispose of the plugin
        /// </summary>
        public void Dispose()
        {
            this.editor = null;
        }
        #endregion Public Methods

        /// <summary>
        /// Is the flow sheet outside the owner chain of the current flow sheet
        /// </summary>
        /// <param name="movingFlowsheet">The flow sheet that is being checked</param>
        /// <param name="flowsheetIterator">The current fow sheet</param>
        /// <returns>false if the flowsheet is in the owner chain, otherwise true</returns>
        private bool IsNotAnOwnerFlowsheet(IGraphicalFlowsheet movingFlowsheet, IGraphicalFlowsheet flowsheetIterator)
        {
            // Walks from the target flowsheet up through its owners. Reaching the moving flowsheet
            // means it contains the target.
            if (flowsheetIterator == movingFlowsheet)
            {
                return false;
            }

            // A missing owner id becomes -1 and ends the walk. Any other non-integer text makes
            // int.Parse throw.
            int ownerFlowsheet = string.IsNullOrEmpty(flowsheetIterator.OwnerFlowsheetId) ? -1 : int.Parse(flowsheetIterator.OwnerFlowsheetId, CultureInfo.InvariantCulture);

            //main flowsheet might not be in graphical flowsheets
            if (ownerFlowsheet <= 0)
            {
                return true;
            }

            // First throws if the owner is not among the graphical flowsheets; only ids above 0
            // reach this point.
            IGraphicalFlowsheet nextOwner = editor.Flowsheet.GetGraphicalFlowsheets().First(a => a.ObjectId == ownerFlowsheet);
            return IsNotAnOwnerFlowsheet(movingFlowsheet, nextOwner);
        }
    }
}
