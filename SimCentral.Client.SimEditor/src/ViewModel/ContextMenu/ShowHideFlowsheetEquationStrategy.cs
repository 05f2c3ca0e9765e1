/*
 * Builds the Flowsheet Equation context-menu entry and applies a show/hide choice to the selected
 * equation nodes. Initialize must run first to store the editor view model. GetMenuConfiguration
 * then builds a parent item with Show Name and Show Formula subitems, whose checked and shadow
 * states sum up the current selection. Choosing a subitem runs UpdateConfigurations, which reads
 * that stored menu state, turns it into a flag value, collects one offset array per selected
 * equation and passes both to the flowsheet in one update call.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.EventAggregation;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;
using Ixvoto.Utilities.ViewModel;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    /// <summary>
    /// NonShared creation gives each import its own instance, so the editor and menuItems fields
    /// belong to one editor only.
    /// </summary>
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ShowHideFlowsheetEquationStrategy : IMenuStrategy
    {
        private ISimulationEditorDiagramViewModel editor;

        /// <summary>
        /// Parent item from the latest GetMenuConfiguration call; UpdateConfigurations searches its
        /// children, so the menu must be built before a subitem command runs.
        /// </summary>
        private IMenuItem menuItems;

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        public double MenuOrder
        {
            get { return 301; }
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            bool multiNodeSelect = this.AreMultiFlowsheetEquationSelected(menuType);
            // Only a right-click on an equation, or a multi-selection that includes one, gets a
            // menu; any other menu type gets null.
            if (menuType != MenuType.Equation && !multiNodeSelect)
            {
                return null;
            }

            ISimEditorCacheMenu menuCache = this.editor.GetPlugin<ISimEditorCacheMenu>();
            menuItems = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.FlowsheetEquation, null);
            AddSubMenu(menuCache, SimEditorResources.ShowName, FlowsheetEquationShowOptions.Name);
            AddSubMenu(menuCache, SimEditorResources.ShowFormula, FlowsheetEquationShowOptions.Formula);
            // Mode-strategy items are appended under the same parent, after the two show options.
            ContextMenuUtility.BuildMenu(menuItems, MenuType.ModeGroup, this.editor.GetPlugins<IModeStrategy>());
            return new List<IMenuItem> { menuItems };
        }

        public void Dispose()
        {
            editor = null;
        }

        private List<SimFlowsheetEquationViewModel> SelectedFlowsheetEquations
        {
            get
            {
                // Re-queried on every access, so each use reflects the selection at that moment.
                var nodes = editor.GetSelectedNodes().OfType<SimFlowsheetEquationViewModel>().ToList();
                return nodes;
            }
        }

        private bool AreMultiFlowsheetEquationSelected(MenuType menuType)
        {
            if (menuType == MenuType.MultiSelectedNodes || menuType == MenuType.ConnectorsAndNodes)
            {
                // Matches the exact type, so subclasses do not enable the menu here, although
                // SelectedFlowsheetEquations, which uses OfType, would include them.
                return this.editor.GetSelectedNodes().Any(item => item.GetType() == typeof(SimFlowsheetEquationViewModel));
            }
            return false;
        }

        private void AddSubMenu(ISimEditorCacheMenu menuCache, string menuName, FlowsheetEquationShowOptions option)
        {
            var subMenu = ContextMenuUtility.GetMenuItem(menuCache, menuName, new DelegateCommand<FlowsheetEquationShowOptions>(UpdateConfigurations), string.Format(CultureInfo.InvariantCulture, "Eqn{0}", menuName));
            subMenu.CommandParameter = option;

            var hiddenCount = 0;
            if (option == FlowsheetEquationShowOptions.Name)
            {
                hiddenCount = SelectedFlowsheetEquations.Count(item => item.IsNameHidden);
            }

            if (option == FlowsheetEquationShowOptions.Formula)
            {
                hiddenCount = SelectedFlowsheetEquations.Count(item => item.IsFormulaHidden);
            }

            // Checked when at least one selected equation shows the field, and shadowed when the
            // selection is mixed. Example: 3 selected with 1 hidden gives checked and shadowed; 3
            // of 3 hidden gives neither.
            subMenu.IsChecked = SelectedFlowsheetEquations.Count > hiddenCount;
            subMenu.IsShadow = subMenu.IsChecked && hiddenCount > 0;

            this.menuItems.AddMenuItem(subMenu);
        }

        internal void UpdateConfigurations(FlowsheetEquationShowOptions option)
        {
            // Finds the subitem whose text contains the enum name (Name or Formula), so the
            // resource strings must contain those words.
            var menu = (IMenuItem)this.menuItems.Items.First(item => item.Content.ToString().Contains(option.ToString()));
            // For one equation, or for a selection that is not mixed, a checked item sends Y to
            // the hidden key and an unchecked one sends empty. A mixed multi-selection always
            // sends empty.
            var displayValue = this.SelectedFlowsheetEquations.Count == 1 || !menu.IsShadow ? (menu.IsChecked ? "Y" : string.Empty) : string.Empty;

            // Placeables and offsets both come from SelectedFlowsheetEquations in the same order,
            // so they pair up by index.
            var placeables = this.SelectedFlowsheetEquations.Select(viewModel => (IPlaceable)viewModel.SimObject).ToList();

            var offsetAdjustments = this.GetOffsetAdjustment(option, displayValue);
            var configName = option == FlowsheetEquationShowOptions.Name ? CommonConstants.IsNameHidden : CommonConstants.IsFormulaHidden;

            this.editor.Flowsheet.UpdatePlaceableObjectConfiguration(placeables, offsetAdjustments, configName, displayValue);
        }
        
        private List<double[]> GetOffsetAdjustment(FlowsheetEquationShowOptions option, string value)
        {
            List<double[]> adjustment = new List<double[]>();
            foreach (var item in this.SelectedFlowsheetEquations)
            {
                // An option other than Name or Formula keeps this zero-filled array, so there is
                // still one entry per equation.
                var offset = new double[3];
                switch (option)
                {
                    case FlowsheetEquationShowOptions.Name:
                        offset = item.GetAdjustmentsForNameField(value);
                        break;
                    case FlowsheetEquationShowOptions.Formula:
                        offset = item.GetAdjustmentsForFormulaField(value);
                        break;
                    default:
                        break;
                }

                adjustment.Add(offset);
            }

            return adjustment;
        }
    }
}
