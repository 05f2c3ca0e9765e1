/*
 * Adds one flowsheet-parameter entry to the editor's variable-reference context menu and opens the
 * properties popup when that entry is clicked. Initialize must run first, because it stores the
 * editor view model that the other members read and creates the command bound to the menu item.
 * GetMenuConfiguration offers the entry only when exactly one variable reference is selected and
 * its target matches a parameter of the main flowsheet. Clicking the entry runs
 * OpenMiniPiWithClick on the first selected item. Dispose sets both the service and the view model
 * references to null.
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
    /// The NonShared policy gives each import its own instance, so the stored editor view model
    /// belongs to one editor.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class FlowsheetParameterPropertiesManager : IMenuStrategy
    {
        private IObjectPropertiesService parameterPropertiesService;
        private ISimulationEditorDiagramViewModel editorViewModel;
        

        #region Constructor
        [ImportingConstructor]
        public FlowsheetParameterPropertiesManager(IObjectPropertiesService parameterPropertiesService)
        {
            // A null service is rejected at construction, so later calls can use the field until
            // Dispose clears it.
            Ixvoto.Utilities.Utilities.Extensions.ThrowIfNullArgument(parameterPropertiesService, "parameterPropertiesService", string.Empty);
            this.parameterPropertiesService = parameterPropertiesService;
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
            // The command exists only after this call; before it, ParameterPropertiesCommand is
            // null.
            ParameterPropertiesCommand = new DelegateCommand(OpenMiniPiWithClick);
        }

        public ICommand ParameterPropertiesCommand { get; set; }

        /// <summary>
        /// The args value is ignored and the popup target is the first selected item; the as cast
        /// passes null when that object is not a variable reference.
        /// </summary>
        public void OpenMiniPiWithClick(object args)
        {
            var selectedSimObjectViewModel = this.editorViewModel.GetSelectedItems().First();
            this.parameterPropertiesService.OpenPopupByVariableReference(selectedSimObjectViewModel.SimObject as IVariableReference);
        }

        #region IDisposable Members

        /// <summary>
        /// Dispose this menu strategy
        /// </summary>
        public void Dispose()
        {
            this.parameterPropertiesService = null;
            this.editorViewModel = null;
        }
        #endregion


        /// <summary>
        /// Gets the order in which the menu items should be built
        /// </summary>
        public double MenuOrder
        {
            // Uses the same order value, 90, as the flowsheet variable manager.
            get { return 90d; }
        }

        /// <summary>
        /// Get the menu configuration (list of DiagramMenuItem) based on the MenuType
        /// </summary>
        /// <param name="menuType">MenuType</param>
        /// <returns>Used List of DiagramMenuItem</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            // Every other menu type gets null, not an empty list, which means no contribution to
            // that menu.
            if (menuType == MenuType.VariableReference)
            {
                // With zero or several selected items no entry is offered; the selection is
                // enumerated again below to take the single item.
                if (this.editorViewModel.GetSelectedItems().Count() == 1)
                {
                    var selectedSimObjectViewModel = this.editorViewModel.GetSelectedItems().First();

                    // This ordinal type-name check runs before the explicit cast below, which
                    // would throw for an object that does not implement IVariableReference.
                    if (selectedSimObjectViewModel.SimObject.EOType.Equals("VariableReference", System.StringComparison.Ordinal))
                    {
                        IVariableReference varRef = (IVariableReference)selectedSimObjectViewModel.SimObject;

                        // A reference with no target object gets no entry, so IsFlowsheetParameter
                        // can safely read ReferenceObject.ObjectId.
                        if (varRef?.ReferenceObject != null)
                        {
                            if (IsFlowsheetParameter(varRef))
                            {
                                // The editor's menu cache plugin is passed to ContextMenuUtility
                                // together with the resource label and the command set up in
                                // Initialize.
                                var menuCache = this.editorViewModel.GetPlugin<ISimEditorCacheMenu>();
                                var menuItemVariableProperties = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.FlowsheetParameter, this.ParameterPropertiesCommand);
                                return new List<IMenuItem>() { menuItemVariableProperties };
                            }
                        }
                    }
                }
            }

            return null;
        }

        private static bool IsFlowsheetParameter(IVariableReference varRef)
        {
            // Scans only the main flowsheet's parameters and compares ObjectId with Equals. For
            // example, with parameters whose ids are A and B, a reference targeting B returns true
            // and one targeting C returns false; an empty parameter list also returns false.
            return varRef.Sim.MainFlowsheet.Parameters.FirstOrDefault(a => a.ObjectId.Equals(varRef.ReferenceObject.ObjectId)) != null;
        }
    }
}
