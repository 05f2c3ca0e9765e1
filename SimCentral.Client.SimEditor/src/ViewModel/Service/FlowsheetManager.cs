using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Exceptions;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    /// <summary>
    /// This plugin adds a nested graphical flowsheet context menu item
    /// to the canvas for graphical flowsheets under certain circumstances.
    /// The command is exposed as a plugin for external components to access.
    /// </summary>
    #region FlowsheetManager

    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FlowsheetManager : IMenuStrategy, IDoubleTapAction
    {
        #region Fields

        private ISimulationEditorDiagramViewModel editorViewModel;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the graphical flowsheet menu clicked command.
        /// </summary>
        /// <value>
        /// The graphical flowsheet menu clicked command to be set on context menu item already added to canvas.
        /// </value>
        public ICommand FlowsheetMenuClickedCommand { get; set; }

        #endregion

        #region ISimEditorPlugin Members

        /// <summary>
        /// Initializes the specified plugin.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="viewModel">The view model.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editorViewModel = viewModel;
            this.FlowsheetMenuClickedCommand = new DelegateCommand(OpenFlowsheetWithContextMenu);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Opens the flowsheet with context menu.
        /// </summary>
        /// <param name="args">The arguments.</param>
        private void OpenFlowsheetWithContextMenu(object args)
        {
            this.CreateFlowsheetViewModel();
        }

        /// <summary>
        /// Creates the flowsheet view model.
        /// </summary>
        private void CreateFlowsheetViewModel()
        {
            var selectedItems = editorViewModel.GetSelectedItems().ToList();
            // The flowsheet opens only for exactly one selected item; zero or multiple selections
            // do nothing.
            if (selectedItems.Count != 1) { return; }

            foreach (IBaseViewModel selection in selectedItems)
            {
                if (selection == null) { continue; }

                ISimObject simObject = selection.SimObject;
                // The selected object is cast to a graphical flowsheet; any other kind of object
                // throws here.
                this.editorViewModel.CreateFlowsheetViewModel((IGraphicalFlowsheet)simObject);
            }
        }

        #endregion
        
        #region IMenuStrategy Implementation

        public double MenuOrder
        {
            get
            {
                // Sorts this entry after the editable pane managers, which return 50.
                return 100d;
            }
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // The View entry is only offered on graphical flowsheet menus.
            return (menuType != MenuType.GraphicalFlowsheet)
                       ? null 
                       : new List<IMenuItem> { ContextMenuUtility.GetMenuItem(this.editorViewModel.GetPlugin<ISimEditorCacheMenu>(),
                                                                              "View",
                                                                              this.FlowsheetMenuClickedCommand) };
        }

        #endregion

        #region IDoubleTapAction Implementation

        public double Order
        {
            get
            {
                // The highest Order, so any other action that supports the object is tried first.
                return double.MaxValue;
            }
        }

        public bool Support(ISimObject simObject)
        {
            return simObject.EOType.Equals("GraphicalFlowsheet", System.StringComparison.Ordinal);
        }

        public void ExecuteAction(ISimObject simObject)
        {
            // The tapped object is ignored; the flowsheet opens from the current selection, which
            // the event manager has already narrowed to the tapped item.
            this.CreateFlowsheetViewModel();
        }

        #endregion
        
        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            this.FlowsheetMenuClickedCommand = null;
            this.editorViewModel = null;
        }
    }

    #endregion
}
