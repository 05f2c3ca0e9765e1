/*
 * Builds the Variable Reference context-menu entry, with Show Name, Description, Unit and
 * Specification subitems. When one is chosen, it works out how each selected reference node must
 * move and resize before the new display flag is written. After Initialize supplies the editor
 * view model, GetMenuConfiguration sets each subitem's checked and shadow state from the current
 * selection. A subitem's command turns that state into a flag value. GetOffsetAdjustment then
 * produces one three-element array per node: a shift along the node's rotation angle in elements 0
 * and 1, and a width in element 2. The arrays and the flag go to the owning flowsheet in a single
 * UpdatePlaceableObjectConfiguration call.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Linq;
using System.Windows;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Converters;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.SimEditor.View;

namespace SimCentral.Client.SimEditor.ViewModel.ContextMenu
{
    [Export(typeof(ISimEditorPlugin))]
    [PartCreationPolicy(CreationPolicy.NonShared)]
    public class ShowHideVariableReferenceStrategy : IMenuStrategy
    {
        private ISimulationEditorDiagramViewModel editor;
        private IMenuItem menuItems;
        /// <summary>
        /// Supplies the display-precision settings used when a numeric value is reformatted in
        /// GetAdjustmentOnShowName.
        /// </summary>
        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// Width counted for the specification checkbox while it is visible, or when it is about to
        /// be shown.
        /// </summary>
        private const double SpecificationCheckBoxWidth = 23;

        /// <summary>
        /// Floor for the value field while the name is hidden; also the basis of the show-name
        /// width change when the measured value is narrower than this.
        /// </summary>
        private const double MinValueWidth = 50;

        /// <summary>
        /// Width assumed for a value that has no text to measure.
        /// </summary>
        private const double EmptyValueWidth = 30;

        #region Imports
        [ImportingConstructor]
        public ShowHideVariableReferenceStrategy(IClientDataModel clientDataModel)
        {
            this.clientDataModel = clientDataModel;
        }
        #endregion

        #region IMenuStrategy Implementation

        /// <summary>
        /// 300 is one below the flowsheet-equation strategy's 301.
        /// </summary>
        public double MenuOrder
        {
            get { return 300; }
        }

        public IList<IMenuItem> GetMenuConfiguration(MenuType menuType)
        {
            bool singleNodeSelect = IsSingleVariableReferenceNode(menuType);
            bool multiNodeSelect = MultipleSelectContainVariableReference(menuType);

            // Null unless the right-click was on a variable reference, or on a multi-selection
            // that contains one.
            if (!singleNodeSelect && !multiNodeSelect)
                return null;

            ISimEditorCacheMenu menuCache = this.editor.GetPlugin<ISimEditorCacheMenu>();

            menuItems = ContextMenuUtility.GetMenuItem(menuCache, SimEditorResources.VariableReference, null);

            AddSubMenu(menuCache, SimEditorResources.ShowName, ShowOptions.Name);
            AddSubMenu(menuCache, SimEditorResources.ShowDescription, ShowOptions.Description);
            AddSubMenu(menuCache, SimEditorResources.ShowUnit, ShowOptions.Units);
            AddSubMenu(menuCache, SimEditorResources.ShowSpecification, ShowOptions.Specification);

            return new List<IMenuItem> { menuItems };
        }

        public void Initialize(ISimCanvas canvas, ISimulationEditorDiagramViewModel viewModel)
        {
            this.editor = viewModel;
        }

        public void Dispose()
        {
            editor = null;
        }

        #endregion

        private void AddSubMenu(ISimEditorCacheMenu menuCache, string menuName, ShowOptions option)
        {
            var subMenu = ContextMenuUtility.GetMenuItem(menuCache, menuName, new DelegateCommand<ShowOptions>(UpdateConfigurations));
            subMenu.CommandParameter = option;

            var hiddenCount = 0;
            // A field counts as hidden only when its Visibility is Collapsed.
            switch (option)
            {
                case ShowOptions.Description:
                    hiddenCount = SelectedVariableReferences.Count(item => item.ShowDescription == Visibility.Collapsed);
                    break;
                case ShowOptions.Name:
                    hiddenCount = SelectedVariableReferences.Count(item => item.IsNameHidden == Visibility.Collapsed);
                    break;
                case ShowOptions.Units:
                    hiddenCount = SelectedVariableReferences.Count(item => item.IsUnitsHidden == Visibility.Collapsed);
                    break;
                case ShowOptions.Specification:
                    // Only variable-type references have a specification, so other references are
                    // left out of both this count and the total below. Example: 4 selected, 2 of
                    // them variable-type, 1 of those collapsed gives 1 of 2, so the item is
                    // checked and shadowed.
                    hiddenCount = SelectedVariableReferences.Count(item => item.IsVariableTypeReference && item.ShowSpecification == Visibility.Collapsed);
                    break;
            }

            var selectedReferenceCount = option == ShowOptions.Specification
                ? SelectedVariableReferences.Count(v => v.IsVariableTypeReference)
                : SelectedVariableReferences.Count;

            SetMenuItemStatus(subMenu, hiddenCount, selectedReferenceCount);

            this.menuItems.AddMenuItem(subMenu);
        }

        /// <summary>
        /// Runs when a subitem is chosen. It turns the stored menu state into a flag value,
        /// computes the geometry for that value, then writes key, value and adjustments to the
        /// flowsheet in one call.
        /// </summary>
        private void UpdateConfigurations(ShowOptions displayType)
        {
            string value = GetValueForDisplayType(displayType);

            var variableReferences = this.SelectedVariableReferences.Select(viewModel => (IVariableReference)viewModel.SimObject).ToArray();
            // The first reference's owner receives the whole update, so the selection must not be
            // empty and every reference is written through that one flowsheet.
            var flowsheetVariableReference = (IFlowsheet)variableReferences.First().Owner;

            var key = GetKey(displayType);
            // The references and this adjustment list both come from the selected
            // SimVarRefViewModel nodes in selection order, so they line up by index.
            var adjustment = GetOffsetAdjustment(displayType, value);

            flowsheetVariableReference.UpdatePlaceableObjectConfiguration(variableReferences, adjustment, key, value);
        }

        private static string GetKey(ShowOptions displayType)
        {
            // An option not listed here gives an empty key.
            string key = string.Empty;
            switch (displayType)
            {
                case ShowOptions.Description:
                    key = CommonConstants.ShowDescription;
                    break;
                case ShowOptions.Name:
                    key = CommonConstants.IsNameHidden;
                    break;
                case ShowOptions.Units:
                    key = CommonConstants.IsUnitsHidden;
                    break;
                case ShowOptions.Specification:
                    key = CommonConstants.ShowSpecification;
                    break;
                default:
                    break;
            }

            return key;
        }

        /// <summary>
        /// Content of each selected SimVarRefViewModel, re-queried on each access;
        /// SelectedReferenceNode uses the same filter but returns the nodes themselves.
        /// </summary>
        private List<VariableReferenceViewModel> SelectedVariableReferences
        {
            get
            {
                var nodes = editor.GetSelectedNodes().OfType<SimVarRefViewModel>()
                    .Select(item => (VariableReferenceViewModel)item.Content).ToList();
                return nodes;
            }
        }

        private List<SimVarRefViewModel> SelectedReferenceNode
        {
            get
            {
                var nodes = editor.GetSelectedNodes().OfType<SimVarRefViewModel>().ToList();
                return nodes;
            }
        }

        private bool MultipleSelectContainVariableReference(MenuType menuType)
        {
            if (menuType == MenuType.MultiSelectedNodes || menuType == MenuType.ConnectorsAndNodes)
            {
                // Matches the exact type, unlike the OfType filters above, which also accept
                // subclasses.
                return this.editor.GetSelectedNodes().Any(item => item.GetType() == typeof(SimVarRefViewModel));
            }
            return false;
        }

        private static bool IsSingleVariableReferenceNode(MenuType menuType)
        {
            return menuType == MenuType.VariableReference;
        }

        private static void SetMenuItemStatus(IMenuItem menuItem, int hiddenCount, int selectedReferenceCount)
        {
            // Checked when any counted reference shows the field, and shadowed when some are also
            // hidden. GetValueForDisplayType treats that mixed state specially.
            menuItem.IsChecked = selectedReferenceCount > hiddenCount;
            menuItem.IsShadow = menuItem.IsChecked && hiddenCount > 0;
        }

        private List<double[]> GetOffsetAdjustment(ShowOptions option, string value)
        {
            List<double[]> adjustment = new List<double[]>();

            foreach (var refNode in this.SelectedReferenceNode)
            {
                // Degrees to radians; each shift below is split into x and y by the cosine and
                // sine of this angle, then halved.
                var angle = Math.PI * (refNode.RotateAngle) / 180;

                // Casting Visibility to byte and comparing with 0 tests for Visibility.Visible, so
                // each width below is the space the field takes now, or 0 when it is not visible.
                var descriptionAdjustment = (byte)refNode.VariableReferenceViewModel.ShowDescription == 0 ?
                    this.GetDescriptionWidth(refNode.VariableReferenceViewModel.DescriptionWidth) : 0;
                var nameAdjustment = (byte)refNode.VariableReferenceViewModel.IsNameHidden == 0
                    ? refNode.VariableReferenceViewModel.NameWidth : 0;
                // Units add nothing when the reference is stale, when the node hides its unit, or
                // when the name is empty.
                var unitAdjustment =
                    refNode.VariableReferenceViewModel.IsStale || refNode.IsUnitHidden ||
                    String.IsNullOrEmpty(refNode.VariableReferenceViewModel.Name) ? 0 :
                        refNode.VariableReferenceViewModel.UnitsWidth;
                var specificationAdjustment = refNode.VariableReferenceViewModel.IsVariableTypeReference &&
                                              (byte)refNode.VariableReferenceViewModel.ShowSpecification == 0
                    ? SpecificationCheckBoxWidth : 0;
                // Stays all zero when no branch below applies, so every node still gets an entry.
                var adjust = new double[3];

                switch (option)
                {
                    case ShowOptions.Description:
                        GetDescriptionConfigurationChanges(value, refNode, descriptionAdjustment, nameAdjustment,
                            unitAdjustment, specificationAdjustment, adjust, angle);
                        break;
                    case ShowOptions.Name:
                        GetNameConfigurationChanges(value, refNode, descriptionAdjustment, nameAdjustment, unitAdjustment,
                            specificationAdjustment, adjust, angle);
                        break;
                    case ShowOptions.Units:
                        if (refNode.VariableReferenceViewModel.IsStale)
                        {
                            // A stale reference under Units gets a zero entry, so the list stays
                            // aligned with the selection.
                            break;
                        }

                        GetUomConfigurationChanges(value, refNode, descriptionAdjustment,
                            nameAdjustment, specificationAdjustment, unitAdjustment, adjust, angle);
                        break;

                    // Only live variable-type references get specification geometry; the others
                    // keep the zero array.
                    case ShowOptions.Specification:
                        if (refNode.VariableReferenceViewModel.IsVariableTypeReference &&
                            !refNode.VariableReferenceViewModel.IsStale)
                        {
                            GetSpecificationConfigurationChanges(value, refNode, descriptionAdjustment,
                                nameAdjustment, unitAdjustment, adjust, angle, specificationAdjustment);
                        }
                        break;
                }
                adjustment.Add(adjust);
            }
            return adjustment;
        }

        /// <summary>
        /// Adds one to a positive width and leaves zero or negative widths alone: 120 becomes 121,
        /// 0 stays 0. The show path adds the same one to DescriptionWidth.
        /// </summary>
        private double GetDescriptionWidth(double descriptionWidth)
        {
            return descriptionWidth > 0 ? 1 + descriptionWidth : descriptionWidth;
        }

        private void GetDescriptionConfigurationChanges(string value, SimVarRefViewModel refNode,
            double descriptionAdjustment, double nameAdjustment, double unitAdjustment, double specificationAdjustment,
            double[] adjustment, double angle)

        {
            // Hide path: the current description width is removed against the other visible
            // fields. It runs only when the value is not Yes and the node's own ShowDescription
            // flag is false.
            if (value != "Yes" && !refNode.ShowDescription)
            {
                GetAdjustmentOnHide(refNode, new[] { specificationAdjustment, nameAdjustment,
                    refNode.VariableReferenceViewModel.ValueWidth, unitAdjustment }, descriptionAdjustment, adjustment, angle, 0);
            }

            // Show path: the measured description can only widen DescriptionWidth, never narrow
            // it, and the resulting shift is negated.
            if (value == "Yes" && refNode.ShowDescription)
            {
                var descriptionWidth = refNode.VariableReferenceViewModel.MeasureString(refNode.VariableReferenceViewModel.Description, 215);
                if (descriptionWidth > refNode.VariableReferenceViewModel.DescriptionWidth)
                {
                    refNode.VariableReferenceViewModel.DescriptionWidth = descriptionWidth;
                }
                GetAdjustmentOnShow(refNode, new[] { specificationAdjustment, nameAdjustment,
                   refNode.VariableReferenceViewModel.ValueWidth, unitAdjustment }, 
                    refNode.VariableReferenceViewModel.DescriptionWidth + 1, adjustment, angle, true);
            }
        }

        private void GetNameConfigurationChanges(string value, SimVarRefViewModel refNode,
            double descriptionAdjustment, double nameAdjustment, double unitAdjustment, double specificationAdjustment,
            double[] adjustment, double angle)
        {
            // For names, Yes goes to the IsNameHidden key. Each branch acts only when the node's
            // current state differs, so a request that changes nothing leaves the array at zero.
            if (value == "Yes")
            {
                if (!refNode.IsNameHidden)
                {
                    GetAdjustmentOnHideName(refNode, descriptionAdjustment, nameAdjustment, unitAdjustment,
                        specificationAdjustment, adjustment, angle);
                }
            }
            else
            {
                if (refNode.IsNameHidden)
                {
                    // The remeasured width can only grow NameWidth before the show geometry is
                    // computed from it.
                    var nameWidth = refNode.VariableReferenceViewModel.MeasureString(refNode.VariableReferenceViewModel.Name, 50);
                    if (nameWidth > refNode.VariableReferenceViewModel.NameWidth)
                    {
                        refNode.VariableReferenceViewModel.NameWidth = nameWidth;
                    }
                    GetAdjustmentOnShowName(refNode, descriptionAdjustment, unitAdjustment,
                        specificationAdjustment, adjustment, angle);
                }
            }
        }

        private static void GetUomConfigurationChanges(string value, SimVarRefViewModel refNode,
            double descriptionAdjustment, double nameAdjustment, double specificationAdjustment, double unitAdjustment,
            double[] adjustment, double angle)
        {
            // Hiding units negates the shift; showing them does not.
            if (value == "Yes")
            {
                if (!refNode.IsUnitHidden)
                {
                    GetAdjustmentOnHide(refNode, new[] { nameAdjustment, descriptionAdjustment,
                        refNode.VariableReferenceViewModel.ValueWidth, specificationAdjustment }, unitAdjustment, adjustment, angle, delta: 0, negativeShift: true);
                }
            }
            else
            {
                // A unit is shown only when there is unit text to measure; otherwise the array
                // stays at zero.
                if (refNode.IsUnitHidden && !string.IsNullOrEmpty(refNode.VariableReferenceViewModel.SelectedUnit))
                {
                    var unitWidth = refNode.VariableReferenceViewModel.MeasureString(refNode.VariableReferenceViewModel.SelectedUnit);
                    if (unitWidth > refNode.VariableReferenceViewModel.UnitsWidth)
                    {
                        refNode.VariableReferenceViewModel.UnitsWidth = unitWidth;
                    }

                    GetAdjustmentOnShow(refNode, new[] {nameAdjustment, descriptionAdjustment,
                        refNode.VariableReferenceViewModel.ValueWidth, specificationAdjustment},
                        refNode.VariableReferenceViewModel.UnitsWidth, adjustment, angle, false);
                }
            }
        }

        private static void GetSpecificationConfigurationChanges(string value, SimVarRefViewModel refNode,
            double descriptionAdjustment, double nameAdjustment, double unitAdjustment, double[] adjustment, double angle,
            double specificationAdjustment)
        {
            // Yes shows the checkbox at its fixed width, and only if it is hidden now. Any other
            // value runs the hide path whatever the current state; if the checkbox is already
            // invisible, specificationAdjustment is 0.
            if (value == "Yes")
            {
                if (refNode.IsSpecificationHidden)
                {
                    GetAdjustmentOnShow(refNode, new[] { nameAdjustment, descriptionAdjustment,
                        refNode.VariableReferenceViewModel.ValueWidth, unitAdjustment },
                        SpecificationCheckBoxWidth, adjustment, angle, true);
                }
            }
            else
            {
                GetAdjustmentOnHide(refNode, new[] { nameAdjustment, descriptionAdjustment,
                        refNode.VariableReferenceViewModel.ValueWidth, unitAdjustment },
                        specificationAdjustment, adjustment, angle, 0);
            }
        }

        /// <summary>
        /// Gets the adjustment on show name.
        /// </summary>
        /// <param name="refNode">The reference node.</param>
        /// <param name="descriptionAdjustment">The description adjustment.</param>
        /// <param name="unitAdjustment">The unit adjustment.</param>
        /// <param name="specificationAdjustment">The specification adjustment.</param>
        /// <param name="adjustment">The adjustment.</param>
        /// <param name="angle">The angle.</param>
        private void GetAdjustmentOnShowName(SimVarRefViewModel refNode, double descriptionAdjustment,
            double unitAdjustment, double specificationAdjustment, double[] adjustment, double angle)
        {
            string valueStr;
            // Rebuilds the value text as it will be displayed. Non-variable references use the raw
            // text. Live variable-type references have the number reformatted with the global
            // display precision. Stale or missing values give null.
            string canonicalValueStr = refNode.VariableReferenceViewModel.Value;
            if (!refNode.VariableReferenceViewModel.IsVariableTypeReference)
            {
                valueStr = canonicalValueStr;
            }
            else if (canonicalValueStr != null && !refNode.VariableReferenceViewModel.IsStale)
            {
                // Parsed with the current culture; text that does not parse as a double throws
                // here.
                var value = double.Parse(canonicalValueStr, CultureInfo.CurrentCulture);
                valueStr = (string)GlobalDisplayPrecisionConverter.GetDisplayValue(clientDataModel, false, value, false);
            }
            else
            {
                valueStr = null;
            }

            var valueStrIsPresent = !string.IsNullOrEmpty(valueStr);
            var valueWidth = valueStrIsPresent ? refNode.VariableReferenceViewModel.MeasureString(valueStr) : EmptyValueWidth;
            // Removes the 50 floor that GetAdjustmentOnHideName sets while the name is hidden.
            refNode.VariableReferenceViewModel.ValueMinWidth = 0d;
            // Width change from showing the name. Example: NameWidth 40 with a value measured at
            // 20 gives 40 + 50 - 20 = 70, because the value had been held at 50. A value measured
            // at 80 with ValueWidth 80 gives 40 + 80 - 80 = 40.
            var changeInWidth = valueWidth < MinValueWidth && valueStrIsPresent
                ? refNode.VariableReferenceViewModel.NameWidth + MinValueWidth - valueWidth
                : refNode.VariableReferenceViewModel.NameWidth + refNode.VariableReferenceViewModel.ValueWidth - valueWidth;

            // With no node width (NaN), the node shifts by minus half the change along its angle
            // and element 2 stays 0. Otherwise the shared show logic runs with the computed width,
            // negated when the specification is hidden.
            if (double.IsNaN(refNode.UnitWidth))
            {
                adjustment[0] = -changeInWidth * Math.Cos(angle) / 2;
                adjustment[1] = -changeInWidth * Math.Sin(angle) / 2;
            }
            else
            {
                 GetAdjustmentOnShow(
                     refNode, 
                     new double[] {descriptionAdjustment, unitAdjustment, specificationAdjustment, valueWidth},
                     changeInWidth,
                     adjustment, angle, refNode.IsSpecificationHidden, useCalculatedWidth: true);
            }
        }

        /// <summary>
        /// New width is the other visible controls plus the one being shown. If the current node
        /// width plus the shown control is larger, the shift is just the shown control and that
        /// larger value becomes element 2. Example: controls 30 + 50, shown 40, UnitWidth 100 gives
        /// width 120 and allCapsWidth 140, so d = 40 and element 2 = 140. With UnitWidth 70,
        /// allCapsWidth 110 is smaller, so d = 120 - 70 = 50 and element 2 = 120. With
        /// useCalculatedWidth both are equal, so d is always width minus UnitWidth.
        /// </summary>
        private static void GetAdjustmentOnShow(SimVarRefViewModel refNode, double[] controlWidth,
            double shownControlWidth,
            double[] adjustment, double angle, bool negativeShift, bool useCalculatedWidth = false)
        {
            double width = controlWidth.Sum() + shownControlWidth;
            var allCapsWidth = useCalculatedWidth ? width : refNode.UnitWidth + shownControlWidth;
            double d = width - refNode.UnitWidth;
            adjustment[2] = width;

            if (allCapsWidth > adjustment[2])
            {
                d = shownControlWidth;
            }

            if (negativeShift)
                d = -d;

            // Half of d along the rotation angle; at angle 0, the example's d = 40 gives (20, 0).
            adjustment[0] = d * Math.Cos(angle) / 2;
            adjustment[1] = d * Math.Sin(angle) / 2;

            if (adjustment[2] < allCapsWidth)
                adjustment[2] = allCapsWidth;
        }

        /// <summary>
        /// Hiding the name holds the value field at a 50 minimum unless the reference is stale;
        /// then the node is either shifted by half the name width or handled by the shared hide
        /// logic.
        /// </summary>
        private static void GetAdjustmentOnHideName(SimVarRefViewModel refNode,
            double descriptionAdjustment, double nameAdjustment, double unitAdjustment,
            double specificationAdjustment, double[] adjustment, double angle)
        {
            var refIsStale = refNode.VariableReferenceViewModel.IsStale;
            refNode.VariableReferenceViewModel.ValueMinWidth = refIsStale ? 0d : MinValueWidth;
            var valueWidth = refNode.VariableReferenceViewModel.ValueWidth;
            const double delta = 0.0;

            // Without a node width (NaN), the shift is half the name width along the angle and
            // element 2 stays 0.
            if (double.IsNaN(refNode.UnitWidth))
            {
                adjustment[0] = (refNode.VariableReferenceViewModel.NameWidth - delta) * Math.Cos(angle) / 2;
                adjustment[1] = (refNode.VariableReferenceViewModel.NameWidth - delta) * Math.Sin(angle) / 2;
            }
            else
            {
                GetAdjustmentOnHide(refNode, new[]
                    {
                        descriptionAdjustment, unitAdjustment, specificationAdjustment, valueWidth
                    },
                    nameAdjustment ,
                    adjustment, angle, delta, !refNode.IsSpecificationHidden);
            }
        }

        /// <summary>
        /// Element 2 becomes the larger of two values: the summed remaining controls, or the
        /// current width minus the hidden control. Example with delta 0: UnitWidth 150, hidden 40,
        /// remaining 80 gives 110 &gt; 80, so d = 40 and element 2 = 110. With UnitWidth 100, 60
        /// &lt; 80, so d = 100 - 80 = 20 and element 2 = 80.
        /// </summary>
        private static void GetAdjustmentOnHide(SimVarRefViewModel refNode, double[] controlWidth,
            double hideControlWidth,
            double[] adjustment, double angle, double delta, bool negativeShift = false)
        {
            double unitSpecificationWidth = refNode.UnitWidth - (hideControlWidth - delta);
            var widthThatIs = controlWidth.Sum();
            var remainingWidth = (refNode.UnitWidth - (widthThatIs + delta));
            adjustment[2] = controlWidth.Sum();
            double d = unitSpecificationWidth > adjustment[2] ? hideControlWidth - delta : remainingWidth;
            if (negativeShift)
                d = -d;

            adjustment[0] = d * Math.Cos(angle) / 2;
            adjustment[1] = d * Math.Sin(angle) / 2;

            if (unitSpecificationWidth > adjustment[2])
                adjustment[2] = unitSpecificationWidth;
        }

        private string GetValueForDisplayType(ShowOptions displayType)
        {
            // Finds the subitem whose text contains the enum name, so each resource string must
            // contain Name, Description, Units or Specification.
            var menu = (IMenuItem)this.menuItems.Items.First(item => item.Content.ToString().Contains(displayType.ToString()));
            // Only a selection of more than one node counts as mixed; a single node always follows
            // its checked state.
            var isMultiNodeSelection = SelectedVariableReferences.Count != 1 && menu.IsShadow;

            // Description and Specification send Yes for a mixed selection and for an unchecked
            // item, and empty for a checked one. Name and Units do the reverse: empty for mixed or
            // unchecked, and Yes for a checked item.
            switch (displayType)
            {
                case ShowOptions.Description:
                case ShowOptions.Specification:
                    return isMultiNodeSelection ? "Yes"
                        : menu.IsChecked ? string.Empty : "Yes";
                default:
                    return isMultiNodeSelection ? string.Empty
                        : menu.IsChecked ? "Yes" : string.Empty;
            }
        }
    }
}
