/*
 * Offers a flowsheet-variable entry in the editor's variable-reference context menu and opens the
 * properties popup for the chosen reference. The flow matches the parameter manager except for the
 * final test: here the referenced object's own IsFlowsheetVariable flag decides, with no search of
 * the flowsheet. Initialize has to be called before the menu is requested, since it supplies the
 * editor view model and builds VariablePropertiesCommand. Dispose sets both the service and the
 * view model to null.
 */
using System.Windows.Input;
using SimCentral.Client.DataServices.Interfaces;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.ViewModel.ContextMenu;
using SimCentral.Client.SimEditor.View;
using System.ComponentModel.Composition;
using System.Collections.Generic;
using SimCentral.Client.SimEditor.ViewModel;
using System.Linq;
using SimCentral.Client.Shared.Helpers;
using System.Windows.Controls;
using System;
using SimCentral.Client.SimEditor.Helpers;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.SimEditor.VariableProperties.Service
{
    /// <summary>
    /// A new instance is created for each import, so each editor keeps its own view model
    /// reference.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FlowsheetVariablePropertiesManager : IMenuStrategy
    {
        private IObjectPropertiesService variablePropertiesService;
        private ISimulationEditorDiagramViewModel editorViewModel;
        

        #region Constructor
        [ImportingConstructor]
        public FlowsheetVariablePropertiesManager(IObjectPropertiesService variablePropertiesService)
        {
            // Refuses a null service up front; the field stays set until Dispose.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(variablePropertiesService, "variablePropertiesService", string.Empty);
            this.variablePropertiesService = variablePropertiesService;
        }
        #endregion

        /// <summary>
        /// Initialize Variable Properties Manager
        /// </summary>
        /// <param name="canvas">The SimCanvas</param>
        /// <param name="viewModel">The SimulationEditorDiagramViewModel</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editorViewModel = viewModel;
            // A new command bound to OpenMiniPiWithClick is created on each Initialize call, so
            // calling it again replaces the instance handed to later menu items.
            VariablePropertiesCommand = new DelegateCommand(OpenMiniPiWithClick);
        }

        public ICommand VariablePropertiesCommand { get; set; }

        /// <summary>
        /// Opens the popup for the first selected item whatever args holds; the as cast passes null
        /// when the selection is not a variable reference.
        /// </summary>
        public void OpenMiniPiWithClick(object args)
        {
            var selectedSimObjectViewModel = this.editorViewModel.GetSelectedItems().First();
            this.variablePropertiesService.OpenPopupByVariableReference(selectedSimObjectViewModel.SimObject as IVariableReference);
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose this menu strategy
        /// </summary>
        public void Dispose()
        {
            this.variablePropertiesService = null;
            this.editorViewModel = null;
        }
        #endregion


        /// <summary>
        /// Gets the order in which the menu items should be built
        /// </summary>
        public double MenuOrder
        {
            // Shares the value 90 with the parameter manager, so both entries carry the same
            // order.
            get { return 90d; }
        }

        /// <summary>
        /// Get the menu configuration (list of DiagramMenuItem) based on the MenuType
        /// </summary>
        /// <param name="menuType">MenuType</param>
        /// <returns>Used List of DiagramMenuItem</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Returns null for every menu type except VariableReference.
            if (menuType == MenuType.VariableReference)
            {
                // Exactly one selected item is required; with none or with many, no entry is
                // offered.
                if (this.editorViewModel.GetSelectedItems().Count() == 1)
                {
                    var selectedSimObjectViewModel = this.editorViewModel.GetSelectedItems().First();

                    // An ordinal, case-sensitive comparison of the type name; only a match reaches
                    // the explicit cast.
                    if (selectedSimObjectViewModel.SimObject.EOType.Equals("VariableReference", System.StringComparison.Ordinal))
                    {
                        IVariableReference varRef = (IVariableReference)selectedSimObjectViewModel.SimObject;

                        // Skips references without a target, because the flag below is read from
                        // ReferenceObject.
                        if (varRef?.ReferenceObject != null)
                        {
                            // The decision rests entirely on this flag of the referenced object.
                            if (varRef.ReferenceObject.IsFlowsheetVariable)
                            {
                                //context menu
                                var menuCache = this.editorViewModel.GetPlugin<ISimEditorCacheMenu>();
                                // The label comes from the resource and the command from
                                // Initialize; the item is built through the shared editor menu
                                // cache.
                                var menuItemVariableProperties = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.FlowsheetVariable, this.VariablePropertiesCommand);
                                return new List<IMenuItem>() { menuItemVariableProperties };
                            }
                        }
                    }
                }
            }

            // Reached whenever any of the checks above fails.
            return null;

        }

    }
}
