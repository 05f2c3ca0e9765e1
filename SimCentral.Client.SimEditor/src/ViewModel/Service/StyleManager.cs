/*
 * Keeps the ribbon's style controls in step with the canvas selection and applies ribbon style
 * choices to the selected items. Initialize stores the diagram view model and creates the two
 * selection commands, and the selection handlers then write into the shared user preferences
 * through StyleManagerHelper. Only selected items that implement IStyleManagement are styled; a
 * fill with nothing selected recolours the diagram background instead. Dispose resets the ribbon
 * before it drops the preferences.
 */
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using SimCentral.Client.DataServices.Interfaces;
using static SimCentral.Client.DataServices.DataModel.Simulation;
using SimCentral.Client.Shared.Interfaces;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.SimEditor.View;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.Helpers;

namespace SimCentral.Client.SimEditor.ViewModel.Service
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class StyleManager : ISimEditorPlugin, IStyleManagement
    {

        /// <summary>
        /// Set in Initialize and read on every selection and style call, so Initialize must come
        /// first.
        /// </summary>
        private ISimulationEditorDiagramViewModel attachedViewModel;

        /// <summary>
        /// Taken from the client data model once, at construction; the selection handlers mutate
        /// this object rather than replace it.
        /// </summary>
        private IUserPreferences preferences;

        #region MefConstructor

        [ImportingConstructor]
        public StyleManager(IClientDataModel clientDataModel)
        {
            preferences = clientDataModel.Preferences;
        }
        #endregion //MefConstructor

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            attachedViewModel = viewModel;
            InitializeCommands();
        }

        private void InitializeCommands()
        {
            ItemSelectedCommand = new DelegateCommand(ExecuteItemSelected);
            ItemUnSelectedCommand = new DelegateCommand(ExecuteItemUnSelected);
        }

        /// <summary>
        /// With an empty selection the colour goes to the diagram background; with a selection that
        /// has no IStyleManagement items, nothing changes.
        /// </summary>
        public void FillColor(string appliedSelectedColor)
        {
            if (!attachedViewModel.GetSelectedItems().Any())
            {
                attachedViewModel.ChangeBackgroundColor(appliedSelectedColor);
            }
            else
            {
                var viewModelOfSelectedObject = GetSelectionForStyleManagement().ToList();

                foreach (var item in viewModelOfSelectedObject)
                {
                    item.FillColor(appliedSelectedColor);
                }
            }
        }

        /// <summary>
        /// Selected items that do not implement IStyleManagement are skipped; the result is lazy,
        /// so the selection is read again each time it is enumerated.
        /// </summary>
        private IEnumerable<IStyleManagement> GetSelectionForStyleManagement()
        {
            return
                attachedViewModel.GetSelectedItems()
                    .OfType<IStyleManagement>()
                    .Select(a => a);
        }

        [GraphCommand("ItemSelectedCommand")]
        public DelegateCommand ItemSelectedCommand { get; private set; }

        [GraphCommand("ItemUnSelectedCommand")]
        public DelegateCommand ItemUnSelectedCommand { get; private set; }

        private void ExecuteItemSelected(dynamic args)
        {
            SetStyleOnNodesSelection();
        }

        /// <summary>
        /// On deselection the fill options are set as for a count of zero; if there are no
        /// preferences, nothing is done.
        /// </summary>
        private void ExecuteItemUnSelected(dynamic args)
        {
            var userPreferences = preferences;
            if (userPreferences == null)
            {
                return;
            }
            StyleManagerHelper.EnableOrDisableFillOptions(userPreferences, 0);
        }

        /// <summary>
        /// With several items selected the ribbon is reset to defaults, with one item it shows that
        /// item's style, and with none only the fill options are updated.
        /// </summary>
        private void SetStyleOnNodesSelection()
        {
            var selectedItem = attachedViewModel.GetSelectedItems().ToList();
            int selectedItemsCount = selectedItem.Count;
            StyleManagerHelper.EnableOrDisableFillOptions(preferences, selectedItemsCount);
            if (selectedItemsCount > 1)
            {
                StyleManagerHelper.ResetRibbonColorAndStyles(preferences);
                return;
            }

            if (selectedItemsCount == 1)
            {
                var graphicalObject = GetSelectedSimObject(selectedItem.First());
                SetRibbonUserPreferences(graphicalObject);
            }
        }

        /// <summary>
        /// Order matters: a connector is tested first and a variable reference second, and the
        /// first match returns, so only anything else is treated as a model.
        /// </summary>
        private void SetRibbonUserPreferences(IGraphicalObject simObject)
        {
            if (SetConnectorUserPreferences(simObject) || SetVariableReferenceUserPreferences(simObject))
            {
                return;
            }
            SetModelUserPreferences(simObject);
        }

        /// <summary>
        /// Node view models supply their own graphical object; otherwise a connector instance
        /// supplies the one for "ParentCanvas", and any other item gives null.
        /// </summary>
        private static IGraphicalObject GetSelectedSimObject(IBaseViewModel selectedItem)
        {
            ISimGraphicalObjectViewModel selectedNode = selectedItem as ISimGraphicalObjectViewModel;
            if (selectedNode != null)
            {
                return selectedNode.GraphicalObject;
            }
            IConnectorInstance selectedConnector = selectedItem.SimObject as IConnectorInstance;
            if (selectedConnector != null)
                return selectedConnector.GetGraphicalObject("ParentCanvas");
            return null;
        }

        /// <summary>
        /// Both colour pickers are turned off for variable references, whereas connectors lose only
        /// the fill picker.
        /// </summary>
        private bool SetVariableReferenceUserPreferences(ISimObject simObject)
        {
            IVariableReference variableRef = simObject as IVariableReference;
            if (variableRef != null)
            {
                // Diable color palette in ribbon
                preferences.IsOutlineColorPickerEnabled = false;
                preferences.IsFillColorPickerEnabled = false;
                StyleManagerHelper.SetVariableReferenceUserPreferences(preferences, variableRef);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This is the only path that turns the fill picker back on.
        /// </summary>
        private void SetModelUserPreferences(IGraphicalObject simObject)
        {
            preferences.IsFillColorPickerEnabled = true;
            StyleManagerHelper.SetModelUserPreferences(preferences, simObject);
        }

        private bool SetConnectorUserPreferences(IGraphicalObject simObject)
        {
            IConnectorGraphicalObject connectorGraphicalObject = simObject as IConnectorGraphicalObject;
            if (connectorGraphicalObject != null)
            {
                preferences.IsFillColorPickerEnabled = false;
                StyleManagerHelper.SetConnectorUserPreferences(preferences, connectorGraphicalObject);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The selection is read when the loop runs, so an empty selection makes this and the other
        /// Apply methods do nothing.
        /// </summary>
        public void ApplyFontStyle(string styleType, string selectedFontStyle)
        {
            var selectedItems = GetSelectionForStyleManagement();
            foreach (var item in selectedItems)
            {
                item.ApplyFontStyle(styleType, selectedFontStyle);
            }
        }

        public void ApplyBorderStyle(string selectedBorderStyle)
        {
            var selectedItems = GetSelectionForStyleManagement();
            foreach (var item in selectedItems)
            {
                item.ApplyBorderStyle(selectedBorderStyle);
            }
        }

        public void ApplyBorderColor(string selectedBorderColor)
        {
            var selectedItems = GetSelectionForStyleManagement();
            foreach (var item in selectedItems)
            {
                item.ApplyBorderColor(selectedBorderColor);
            }
        }

        public void ApplyBorderThickness(string borderThickness)
        {
            var selectedItems = GetSelectionForStyleManagement();
            foreach (var item in selectedItems)
            {
                item.ApplyBorderThickness(borderThickness);
            }
        }

        /// <summary>
        /// The ribbon is reset before preferences is cleared, because the reset needs the
        /// preferences object.
        /// </summary>
        public void Dispose()
        {
            StyleManagerHelper.ResetRibbonColorAndStyles(preferences);
            preferences = null;
            ItemSelectedCommand = null;
            ItemSelectedCommand = null;
            ItemUnSelectedCommand = null;
            ItemUnSelectedCommand = null;
            attachedViewModel = null;
        }
    }
}
