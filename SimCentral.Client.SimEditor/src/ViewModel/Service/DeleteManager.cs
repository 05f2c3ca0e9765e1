using System;
using System.Windows;
using System.Windows.Input;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.Utilities;
using System.Collections.Generic;
using System.Linq;
using SimCentral.Client.IDataAndIBrowse.Wrapper;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.IUIServices;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.IDataAndIBrowse.Wrapper.Runtime;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using Syncfusion.UI.Xaml.Diagram;
using System.ComponentModel.Composition;
using SimCentral.Client.DataServices.DataModel.Abstract;
using System.Globalization;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class DeleteManager : IMenuStrategy, ISimEditorPlugin
    {
        #region Fields
        private ISimulationEditorDiagramViewModel editorViewModel;
        private ICollection<ISimObject> pseudoSelectedItems;
        #endregion Fields
        #region properties
        /// <summary>
        /// Gets the DisplayMessageService
        /// </summary>
        private IDisplayMessageService DisplayMessageService { get; }

        #endregion

        #region Constructors
        [ImportingConstructor]
        public DeleteManager(IDisplayMessageService displayMessageService)
        {
            DisplayMessageService = displayMessageService;
        }

        #endregion

        #region Public properties
        /// <summary>
        /// Initializes the required members of the service to delete the function block container on Delete event through the editor viewModel
        /// </summary>
        /// <param name="canvas">Canvas on function block container is to be deleted</param>
        /// <param name="viewModel">ViewModel associated with this service</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            viewModel.ThrowIfNullArgument("viewModel", string.Empty);
            editorViewModel = viewModel;

            this.ItemDeletingCommand = new DelegateCommand(DeleteSelectedItems);
        }

        /// <summary>
        /// Gets or sets the ItemDeletingCommand
        /// </summary>
        [GraphCommand("ItemDeletingCommand")]
        public ICommand ItemDeletingCommand
        { get; set; }

        /// <summary>
        /// Display the box when deletion of a plot object will impact plot settings
        /// </summary>
        /// <value>The delete plot reference service.</value>
        [Import(typeof(IDeletePlotReferenceService))]
        public IDeletePlotReferenceService DeletePlotReferenceService { get; set; }

        #endregion

        #region private Methods

        /// <summary>
        /// Deletes the function block container
        /// </summary>
        /// <param name="args">Event argument on delete event</param>
        private void DeleteSelectedItems(object args)
        {
            IBaseViewModel item = null;
            if (args != null)
            {
                var deleteArgs = (DiagramPreviewEventArgs)args;
                var connector = deleteArgs.Item is IBaseViewModel ? null : deleteArgs.Item as IConnector;

                if (connector != null)
                {
                    this.SetLastActivePortForConnectionManager();
                    SimPortViewModel sourcePort = connector.SourcePort as SimPortViewModel;
                    if (sourcePort != null)
                    {
                        // After the connector goes, the source port's visibility is refreshed so
                        // the port reappears once it is free.
                        sourcePort.SetPortVisibility();
                    }

                    this.editorViewModel.Connectors.Remove(connector);

                    return;
                }

                deleteArgs.Cancel = true;
                item = (IBaseViewModel)deleteArgs.Item;
            }

            var selectedItems = GetSelectedSimObjects(this.editorViewModel.GetSelectedItems()).ToList();

            // The diagram raises one delete event for each selected item. Only the event that
            // empties the pseudo-selection goes on, so the prompts and the delete request run once
            // per selection.
            if (!this.IsLastSelectedItemBeingDeleted(selectedItems, item))
            {
                return;
            }

            // Each step below may remove items from selectedItems, or add the owners of trend and
            // profile references, so the final request holds only what the user confirmed.
            HandleTrendOrProfileDelete(selectedItems);
            // Equations are only asked about when more than one item is selected; a lone equation
            // goes straight to deletion with no prompt.
            DeleteEquations(selectedItems);
            DeleteFlowSheetModels(selectedItems, EngineeringType.Table);
            DeleteFlowSheetModels(selectedItems, EngineeringType.HeatCurve);
            DeleteFlowSheetModels(selectedItems, EngineeringType.PhaseEnvelope);
            DeleteFlowSheetModels(selectedItems, EngineeringType.BVLEDiagram);
            // Runs after the table and chart prompts, so the single-item check sees only the items
            // still left in the list.
            DeleteGraphicalFlowsheet(selectedItems);
            DeleteFlowSheetModels(selectedItems, EngineeringType.TernaryPhaseDiagram);
            // Runs last so it checks only the objects that will really be deleted.
            ClearCopiedReference(selectedItems);


            if (selectedItems.Count > 0)
            {
                // GraphicalFlowsheet is referenced as "owner" for a locators parent.  We set that object to null.  Hence, we need to use the flowsheet
                // to delete.
				editorViewModel.Flowsheet.RequestDeleteCollection(selectedItems, new Dictionary<string, string>());
            }

            // Resets the pseudo-selection so the next delete gesture starts from a fresh snapshot.
            this.pseudoSelectedItems = null;
        }

        private void SetLastActivePortForConnectionManager()
        {
            foreach (var plugin in this.editorViewModel.Plugins)
            {
                var manager = plugin as ConnectionManager;
                if (manager != null)
                {
                    manager.SetLastActivePort(null);
                }
            }
        }

        private void DeleteEquations(List<ISimObject> selectedItems)
        {
            if (selectedItems.Count > 1)
            {
                this.DeleteFlowSheetModels(selectedItems, EngineeringType.Equation);
            }
        }

        /// <summary>
        /// Items are grouped by sim object. When only some of a model reference's graphical objects
        /// are selected, just those graphical objects are returned; when all of them are selected,
        /// the whole reference model is returned.
        /// </summary>
        private static IEnumerable<ISimObject> GetSelectedSimObjects(IEnumerable<IBaseViewModel> selectedItems)
        {
            var grouped = selectedItems.GroupBy(a => a.SimObject);
            foreach (var group in grouped)
            {
                if (group.First() is IModelReferenceViewModel &&
                    group.Count() != ((IGraphicalContainer)group.Key).GraphicalObjects.Count)
                {
                    foreach (var item in group.OfType<IModelReferenceViewModel>())
                    {
                        yield return item.GraphicalObject;
                    }

                    continue;
                }

                yield return group.Key;
            }
        }

        /// <summary>
        /// This method stops deleting other elements in the selection list when the last element is being deleted.
        /// </summary>
        /// <param name="selectedItems">all selected items</param>
        /// <param name="simObjectToBeDeleted">The sim object to be deleted.</param>
        /// <returns>true/false indicating if we should go on with deletion or not.</returns>
        /// <remarks>Test Cases: 
        /// 1- a block and a line are selected, and delete is clicked on the block. This test should delete both items and only clicking on delete should open the message box.
        /// 2- a block and a texblock are selected, and delete is clicked on the block. This test should delete both items and only clicking on delete should open the message box.
        /// 3- this can be repeated by drag selection by clicking on the editor, and after dragging the selection, releasing the mouse button and delete selection will give the same result .</remarks>
        private bool IsLastSelectedItemBeingDeleted(List<ISimObject> selectedItems, IBaseViewModel simObjectToBeDeleted)
        {
            // The snapshot is taken on the first event of a gesture and is trimmed on each later
            // event until it is empty.
            if (this.pseudoSelectedItems == null)
            {
                this.pseudoSelectedItems = selectedItems.ToList();
            }

            if (this.pseudoSelectedItems.Any() && simObjectToBeDeleted != null)
            {
                // Both the graphical object and the sim object are removed, because the list may
                // hold either form of a model reference.
                this.pseudoSelectedItems.Remove(simObjectToBeDeleted is IModelReferenceViewModel ? ((ModelReferenceViewModel)simObjectToBeDeleted).GraphicalObject : simObjectToBeDeleted.SimObject);
                this.pseudoSelectedItems.Remove(simObjectToBeDeleted.SimObject);

                // we have more items in the list of selected items whether blocks or lines, so do not prompt the user for any further deletes.
                if (this.pseudoSelectedItems.Any())
                {
                    return false;
                }

                // available selected items are all gone and user is to be prompted for delete operation; reset the list.

                this.pseudoSelectedItems = null;
            }

            return true;
        }




        /// <summary>
        /// Handles the trend or profile delete.
        /// </summary>
        /// <param name="selectedItems">The selected items.</param>
        private void HandleTrendOrProfileDelete(ICollection<ISimObject> selectedItems)
        {
            var deletableItems = selectedItems.Where(item => item.EOType == nameof(EngineeringType.TrendReference) 
            || item.EOType == nameof(EngineeringType.ProfileReference)).ToList();

            if (deletableItems.Count > 0)
            {
                var result = DeletePlotReferenceService.ShowConfirmationOnPlotReferenceDelete(deletableItems);
                // Any answer except No goes ahead: the references are always taken out of the
                // list. Only Yes adds their owners, each owner at most once, found by its name.
                if (result != MessageBoxResult.No)
                {
                    HashSet<string> trendExists = new HashSet<string>();
                    foreach (var trendReference in deletableItems)
                    {
                        selectedItems.Remove(trendReference);
                        if (result == MessageBoxResult.Yes && !trendExists.Contains(trendReference.Owner.Name))
                        {
                            trendExists.Add(trendReference.Owner.Name);
                            selectedItems.Add(trendReference.Owner);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Delete GraphicalFlowsheet.
        /// </summary>
        /// <param name="selectedItems">The selected sim objects.</param>
        private void DeleteGraphicalFlowsheet(ICollection<ISimObject> selectedItems)
        {

            // A sub-flowsheet is deleted only when it is the sole item left, and only after OK. If
            // any child of this flowsheet still names it as its owner flowsheet, the deletion is
            // refused and the whole list is cleared.
            if (selectedItems.Count == 1 && selectedItems.First().EOType == nameof(EngineeringType.GraphicalFlowsheet))
            {

                string caption = SimEditorResources.DeleteFlowsheetNodeCaption;
                var subFlowsheet = selectedItems.First();
                var symbolExistOnFlowsheet = ((editorViewModel.Flowsheet).Children).Any(
                        a =>
                        a.OwnerFlowsheetId != null
                        && a.OwnerFlowsheetId.Equals(
                            subFlowsheet.ObjectId.ToString(CultureInfo.InvariantCulture),
                            StringComparison.Ordinal));
                if (symbolExistOnFlowsheet)
                {
                    string messageAboutFlowsheetNodes = SimEditorResources.DoNotDeleteFlowSheetNodesMessage;
                    DisplayMessageService.DisplayMessage(messageAboutFlowsheetNodes, caption, MessageBoxButton.OK, MessageBoxImage.Information);
                    selectedItems.Clear();
                    return;
                }

                string message = SimEditorResources.DeleteFlowSheetNodesMessage;
                var result = DisplayMessageService.DisplayMessage(message, caption, MessageBoxButton.OKCancel, MessageBoxImage.Question);
                if (result == MessageBoxResult.Cancel)
                {
                    selectedItems.Clear();
                    return;
                }
            }
            else
            {
                // remove FlowSheet node from the list as in case of selecting multiple blocks we should not delete them.
                List<ISimObject> flowsheets = selectedItems.Where(item => item.EOType == nameof(EngineeringType.GraphicalFlowsheet)).ToList();
                if (flowsheets.Count > 0)
                {
                    foreach (var flowsheet in flowsheets)
                    {
                        selectedItems.Remove(flowsheet);
                    }
                }
            }
        }

        /// <summary>
        /// Delete FlowSheet Models
        /// </summary>
        /// <param name="selectedItems">The selected sim objects.</param>
        /// <param name="type">The engineering type.</param>
        private void DeleteFlowSheetModels(List<ISimObject> selectedItems, EngineeringType type)
        {
            // Items are matched on an EOType equal to the enum name. A No or Cancel answer removes
            // only the items of this type.
            List<ISimObject> selectedTables = selectedItems.Where(item => item.EOType == type.ToString()).ToList();
            if (!selectedTables.Any())
            {
                return;
            }

            // Default text, used when the type has no case of its own below.
            string caption = "Delete Models";
            string message = "Do you want to delete selected model(s)";

            switch (type)
            {
                case EngineeringType.Table:
                    message = SimEditorResources.DeleteTableMessage;
                    caption = SimEditorResources.DeleteTableCaption;
                    break;
                case EngineeringType.Equation:
                    message = SimEditorResources.DeleteEquationMessage;
                    caption = SimEditorResources.DeleteEquationCaption;
                    break;
                case EngineeringType.HeatCurve:
                    message = SimEditorResources.DeleteHeatCurveMessage;
                    caption = SimEditorResources.DeleteHeatCurveCaption;
                    break;
                case EngineeringType.PhaseEnvelope:
                    message = SimEditorResources.DeletePhaseEnvelopeMessage;
                    caption = SimEditorResources.DeletePhaseEnvelopeCaption;
                    break;
                case EngineeringType.BVLEDiagram:
                    message = SimEditorResources.DeleteBVLEDiagramMessage;
                    caption = SimEditorResources.DeleteBVLEDiagramCaption;
                    break;
                case EngineeringType.GraphicalFlowsheet:
                    message = SimEditorResources.DeleteFlowSheetNodesMessage;
                    caption = SimEditorResources.DeleteFlowsheetNodeCaption;
                    break;
                case EngineeringType.GenStream:
                    break;
                case EngineeringType.IndependentVector:
                    break;
                case EngineeringType.MaterialStream:
                    break;
                case EngineeringType.TernaryPhaseDiagram:
                    message = SimEditorResources.DeleteTernaryPhaseDiagramMessage;
                    caption = SimEditorResources.DeleteTernaryPhaseDiagramCaption;
                    break;
            }

            MessageBoxResult result = DisplayMessageService.DisplayMessage(message, caption, MessageBoxButton.YesNo, MessageBoxImage.Question);
            if (result == MessageBoxResult.No || result == MessageBoxResult.Cancel)
            {
                foreach (var table in selectedTables)
                {
                    selectedItems.Remove(table);
                }
            }
        }

        /// <summary>
        /// Clear the Model for copying if it is deleted
        /// </summary>
        private void ClearCopiedReference(IEnumerable<ISimObject> selectedItems)
        {
            var copiedModel = this.editorViewModel.Flowsheet.CopyPasteHelper().CopiedReferenceModel;
            // The copied reference is cleared when the model itself or its owner is being deleted,
            // so a later paste cannot refer to a deleted object. The owner is assumed to be
            // non-null.
            if (copiedModel != null && selectedItems.Any(a => copiedModel.Equals(a) || copiedModel.Owner.Equals(a)))
            {
                this.editorViewModel.Flowsheet.CopyPasteHelper().CopiedReferenceModel = null;
            }
        }

        /// <summary>
        /// Dispose of resources while closing flowsheet
        /// </summary>
        public void Dispose()
        {
            this.ItemDeletingCommand = null;
            this.editorViewModel = null;
            this.DeletePlotReferenceService = null;
        }

        /// <summary>
        /// Gets the position order of this menu when gettting menu options that should appear on the editor's context menu.  The position is like an index and decimal values are acceptable.  Lower values appear higher in the menu.
        /// </summary>
        public double MenuOrder
        {
            get
            {
                return 500;
            }
        }

        /// <summary>
        /// Retrieve context menu options associated with the selection menu type.
        /// </summary>
        /// <param name="menuType">The type of menu that should be retrieved.</param>
        /// <returns>The List that contains the menu objects associated with this object.</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Unlike copy, Delete is still offered on the graphical flowsheet menu.
            if (menuType == MenuType.Diagram)
            {
                return null;
            }

            // for deleting items
            return new List<IMenuItem>
            {
                 ContextMenuUtility.GetMenuItem(this.editorViewModel.GetPlugin<ISimEditorCacheMenu>(), SimEditorResources.Delete, "Del", ItemDeletingCommand)
            };
        }
        #endregion
    }
}
