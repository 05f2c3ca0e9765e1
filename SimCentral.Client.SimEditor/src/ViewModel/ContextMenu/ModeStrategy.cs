using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.DataServices.DataModel;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>
    /// Explicitly set the mode for a flowsheet equation
    /// containers need to be specified differently since when VisibleInXXXMode is false, it would have been already hidden
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ModeStrategy : IModeStrategy
    {
        private ISimulationEditorDiagramViewModel editor;

        private IMenuItem menuItems;

        /// <summary>
        /// Gets the order in which the artifact options should appear on the right mouse click context menu
        /// </summary>
        public double MenuOrder
        {
            get { return 400; }
        }

        private List<SimFlowsheetEquationViewModel> SelectedFlowsheetEquations
        {
            // Re-queried on every read, so each use reflects the current selection; the list can
            // be empty when no equations are selected.
            get { return editor.GetSelectedNodes().OfType<SimFlowsheetEquationViewModel>().ToList(); }
        }

        #region Public Methods

        /// <summary>
        /// Get Menu Configuration
        /// </summary>
        /// <param name="menuType">menu options for the diagram</param>
        /// <returns>list of menu items</returns>
        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            if (menuType != MenuType.ModeGroup)
            {
                return null;
            }

            var menuCache = editor.GetPlugin<ISimEditorCacheMenu>();
            menuItems = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.Mode);

            AddSubMenu(menuCache, SimEditorResources.ProcessMode, CommonConstants.SimulationMode.Process);
            AddSubMenu(menuCache, SimEditorResources.FluidFlowMode, CommonConstants.SimulationMode.FluidFlow);
            AddSubMenu(menuCache, SimEditorResources.DynamicsMode, CommonConstants.SimulationMode.Dynamic);

            return new List<IMenuItem> { menuItems };
        }

        /// <summary>
        /// Show or hides the mode item based on the mode
        /// </summary>
        /// <param name="option">the selected mode</param>
        public void SetMode(CommonConstants.SimulationMode option)
        {
            // Finds the submenu whose text contains the mode's description; throws if none
            // matches, so the mode descriptions must appear in the menu labels built by
            // GetMenuConfiguration.
            var modeItems = (IMenuItem)menuItems.Items.First(item => item.Content.ToString().Contains(option.GetDescription()));

            // A single equation, or a mode that is not partly hidden, simply toggles. A shadowed
            // mode (some selected equations inactive) always sends true, so one click gives the
            // whole selection the same state.
            bool modeValue = (SelectedFlowsheetEquations.Count == 1 || !modeItems.IsShadow) ? !modeItems.IsChecked : true;//If the visibility is hidden in the selected items then explicitly make it visible
            List<ISimObject> selectedObjectList = SelectedFlowsheetEquations.Select(viewModel => viewModel.SimObject).ToList();
            // Every selected equation receives the same value for the property mapped to this
            // mode; ModeToPropertyMapping must contain all three modes.
            editor.Flowsheet.RequestServerUpdateForSelectedObjects(selectedObjectList, FlowsheetEquation.ModeToPropertyMapping[option], modeValue);
        }

        /// <summary>
        /// Add a Sub Menu for the mode strategy, having the option to show/hide all items
        /// </summary>
        /// <param name="menuCache">shared menu cache</param>
        /// <param name="menuName">The name of the menu to be added</param>
        /// <param name="option">The mode that this sub menu applies to</param>
        private void AddSubMenu(ISimEditorCacheMenu menuCache, string menuName, CommonConstants.SimulationMode option)
        {
            IMenuItem subMenu = ContextMenuUtility.GetMenuItem(menuCache, menuName, new DelegateCommand<CommonConstants.SimulationMode>(SetMode), formatID: string.Format(CultureInfo.InvariantCulture, "Eqn{0}", menuName));
            subMenu.CommandParameter = option;

            // Computed before the checked state so a mixed selection can be told apart from an
            // all-active one.
            int hiddenCount = GetHiddenCount(option);
            // Checked when at least one selected equation is active in this mode. For example, 3
            // selected with 1 hidden gives 3 > 1, so it is checked.
            subMenu.IsChecked = SelectedFlowsheetEquations.Count > hiddenCount;
            // Shadow marks a mixed selection: some equations are active and some are not. For 3
            // selected with 1 hidden it is true; with 0 hidden it is false.
            subMenu.IsShadow = subMenu.IsChecked && hiddenCount > 0;
            menuItems.AddMenuItem(subMenu);
        }

        /// <summary>
        /// Return the number of hidden items in the selection
        /// </summary>
        /// <param name="option">The mode that needs to be checked</param>
        /// <returns>The number of hidden/inactive items</returns>
        private int GetHiddenCount(CommonConstants.SimulationMode option)
        {
            int hiddenCount = 0;
            // Any other mode value leaves the count at 0.
            switch (option)
            {
                case CommonConstants.SimulationMode.Process:
                    hiddenCount = SelectedFlowsheetEquations.Count(item => !item.IsActiveInProcessMode);
                    break;
                case CommonConstants.SimulationMode.FluidFlow:
                    hiddenCount = SelectedFlowsheetEquations.Count(item => !item.IsActiveInFluidFlowMode);
                    break;
                case CommonConstants.SimulationMode.Dynamic:
                    hiddenCount = SelectedFlowsheetEquations.Count(item => !item.IsActiveInDynamicsMode);
                    break;
            }

            return hiddenCount;
        }

        /// <summary>
        /// Initializes the plugin
        /// </summary>
        /// <param name="canvas">canvas referrence</param>
        /// <param name="viewModel">editor View Model</param>
        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        /// <summary>
        /// Dispose of the plugin
        /// </summary>
        public void Dispose()
        {
            this.editor = null;
        }
        #endregion Public Methods
    }
}
