using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Windows.Input;

using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    #region MiniPiManager

    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class MiniPiManager : IMiniPiManager
    {
        #region Fields

        private ISimulationEditorDiagramViewModel editorViewModel;

        #endregion

        #region Constructors

        [ImportingConstructor]
        public MiniPiManager(ISharedPaneManagerServices sharedPaneManagerServices)
        {
            // Unlike the editable pane managers, a missing pane service fails at construction.
            Extensions.ThrowIfNullArgument(sharedPaneManagerServices, nameof(sharedPaneManagerServices));
            this.SharedPaneManager = sharedPaneManagerServices;
        }

        #region ISimEditorPlugin Members

        /// <summary>
        /// Initializes the specified plugin.
        /// </summary>
        /// <param name="canvas">The canvas.</param>
        /// <param name="viewModel">The view model.</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editorViewModel = viewModel;
            this.MiniPropertyMenuClickedCommand = new DelegateCommand(OpenMiniPiWithClick);
        }

        #endregion

        #endregion

        #region Properties

        private ISharedPaneManagerServices SharedPaneManager { get; set; }

        /// <summary>
        /// Gets or sets the mini property menu clicked command.
        /// </summary>
        /// <value>
        /// The mini property menu clicked command.
        /// </value>
        public ICommand MiniPropertyMenuClickedCommand { get; set; }
        #endregion

        #region IMenuStrategy Implementation

        /// <summary>
        /// Disposes this instance.
        /// </summary>
        public void Dispose()
        {
            this.MiniPropertyMenuClickedCommand = null;
            this.editorViewModel = null;
        }

        /// <summary>
        /// Gets the order of the menu item.
        /// </summary>
        public double MenuOrder
        {
            get
            {
                return 100d;
            }
        }

        /// <summary>
        /// Gets the context menu item configuration based on the type of the menu.
        /// </summary>
        /// <param name="menuType">Type of the menu.</param>
        /// <returns></returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Mini properties are offered on connector menus and on menus of undefined type only.
            if (menuType != MenuType.Connector && menuType != MenuType.Undefined)
            {
                return null;
            }

            var simMenu = editorViewModel.GetPlugin<ISimEditorCacheMenu>();
            var miniProperty = ContextMenuUtility.GetMenuItem(simMenu, SimEditorResources.MiniProperties, MiniPropertyMenuClickedCommand);

            return new List<IMenuItem> { miniProperty };
        }

        /// <summary>
        /// Opens the mini pi with click.
        /// </summary>
        /// <param name="args">The args.</param>
        public void OpenMiniPiWithClick(object args)
        {
            OpenMiniPiWithClick();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Opens the mini pi with click.
        /// </summary>
        public void OpenMiniPiWithClick()
        {
            var selectedItems = editorViewModel.GetSelectedItems().ToList();
            // The inspector opens only when exactly one item is selected.
            if (selectedItems.Count != 1) { return; }

            foreach (IBaseViewModel selectedItem in selectedItems)
            {
                if (selectedItem == null) { continue; }
                ISimObject simObject = selectedItem.SimObject;
                // The last argument is false, so the mini inspector always opens as editable.
                this.SharedPaneManager.ShowPane("MiniInspector", simObject, false);
            }
        }

        #endregion

        #region IDoubleTapAction Implementation

        public double Order
        {
            // The lowest priority, so any more specific double-tap action on a model is tried
            // first.
            get { return double.MaxValue; }
        }

        public bool Support(ISimObject simObject)
        {
            // The match is on the exact "Model" EOType, case-sensitive.
            return simObject.EOType.Equals("Model", StringComparison.Ordinal);
        }

        public void ExecuteAction(ISimObject simObject)
        {
            this.SharedPaneManager.ShowPane("MiniInspector", simObject, false);
        }

        #endregion
    }

    #endregion
}
