/*
 * Lays out a WPF grid that shows a binary interaction icon for each pair of fluid components on a
 * method data tab, with component names in the top header row and the left header column.
 * PopulateOverviewGrid rebuilds everything. It decides whether Henry's law filtering is on, which
 * drops Henry's solute components from the display, then reads the method's overview matrix,
 * removes the hidden components' rows and columns, blanks its upper triangle and places header and
 * icon cells. AddNewFluidComponent instead inserts one component at display column 1 and shifts
 * the existing columns right. Both paths share the two Henry flags, which only a full population
 * sets, so a full population must run first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;

using static Ixvoto.Utilities.Utilities.Extensions;

using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.Cells;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.ViewModel.Grid;

namespace SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview
{
    /// <summary>
    /// Rows list components in SequenceId order from top to bottom, while columns list them in
    /// reverse, so the newest component sits in column 1, next to the row headers.
    /// </summary>
    public class LACTOverviewGridController : MethodDataOverviewGridController 
    {
        /// <summary>
        /// To maintain state of Use Henry's Law checked
        /// </summary>
        private bool isUseHenryLawChecked;
        /// <summary>
        /// To maintain state of Use Henry's Activity checked
        /// </summary>
        private bool isUseHenryActivityChecked;

        #region Constructors
        public LACTOverviewGridController(System.Windows.Controls.Grid methodDataOverviewGrid, IMethodDataTabViewModel methodDataTabViewModel, IDictionary resources)
            : base(methodDataOverviewGrid, methodDataTabViewModel, resources)
        {
        }
        #endregion Constructors

        /// <summary>
        /// The indexes are positions in the displayed, possibly filtered, component list, not grid
        /// coordinates, and both must fall inside it or an empty string is returned. For A at row
        /// index 0 and B at column index 1 with cell value x, the result is "B-A : x".
        /// </summary>
        public override string GetTooltip(int rowIndex, int columnIndex, string cellValue)
        {
            var fluidComponents = GetFluidComponents();

            if (rowIndex >= 0 && rowIndex < fluidComponents.Count && columnIndex >= 0 && columnIndex < fluidComponents.Count)
            {
                var rowName = fluidComponents[rowIndex].Name; 
                var columnName = fluidComponents[columnIndex].Name;

                return columnName + "-" + rowName + " : " + cellValue;
            }

            return string.Empty;
        }

        private void PopulateOverviewGridFromMethodData()
        {
            // cache the number along with henry's check.
            var componentsCount = MethodDataTabViewModel.ComponentDefinitions.Count;
            // Both flags are reset first so the Henry state of an earlier population never carries
            // into this one.
            isUseHenryLawChecked = false;
            isUseHenryActivityChecked = false;
            var isUseHenryLawCheckBox = MethodDataTabViewModel
                .FluidType.FluidEquilibriumMethodDisplayItems.FirstOrDefault(i => i.Name.Equals("Henrys", StringComparison.OrdinalIgnoreCase));
            var tabHeaderName = MethodDataTabViewModel.TabHeaderName;
            // Henry filtering is never applied on these six tabs, nor when the Henrys display item
            // is missing or has no value.
            if (tabHeaderName != "SRK" 
                && tabHeaderName != "SRKM"
                && tabHeaderName != "PR"
                && tabHeaderName != "PRKM"
                && tabHeaderName != "VISCQMR"
                && tabHeaderName != "VLQMR"
                && isUseHenryLawCheckBox != null && isUseHenryLawCheckBox.NumericValue.HasValue)
            {
                // The item must also equal 1 and be visible; otherwise both flags stay false and
                // every component is displayed.
                if ((int) isUseHenryLawCheckBox.NumericValue == 1 && isUseHenryLawCheckBox.Visibility == FluidDefinition.VisibilityType.Visible)
                {
                    var isUseHenryActivityOnByDefaultCheckBox = MethodDataTabViewModel.FluidType.FluidEquilibriumMethodDisplayItems
                        .FirstOrDefault(i => i.Name.Equals("HenryActivityOnByDefault", StringComparison.OrdinalIgnoreCase));
                    var isUseHenryActivityOffByDefaultCheckBox = MethodDataTabViewModel.FluidType.FluidEquilibriumMethodDisplayItems
                        .FirstOrDefault(i => i.Name.Equals("HenryActivityOffByDefault", StringComparison.OrdinalIgnoreCase));
                    // && binds tighter than ||, so the flag is true when either the on-by-default
                    // item or the off-by-default item is present, equal to 1 and visible.
                    isUseHenryActivityChecked = isUseHenryActivityOnByDefaultCheckBox != null && isUseHenryActivityOnByDefaultCheckBox.NumericValue.HasValue
                            && (int) isUseHenryActivityOnByDefaultCheckBox.NumericValue == 1 && isUseHenryActivityOnByDefaultCheckBox.Visibility == FluidDefinition.VisibilityType.Visible
                                || isUseHenryActivityOffByDefaultCheckBox != null && isUseHenryActivityOffByDefaultCheckBox.NumericValue.HasValue
                                        && (int) isUseHenryActivityOffByDefaultCheckBox.NumericValue == 1 && isUseHenryActivityOffByDefaultCheckBox.Visibility == FluidDefinition.VisibilityType.Visible;

                    isUseHenryLawChecked = true;
                    // Kept components are the non-solutes plus, when activity is checked, the
                    // solutes with HenrysActivity. With five components, two of them solutes and
                    // one of those with HenrysActivity, the count is 4 with activity checked and 3
                    // without.
                    componentsCount = MethodDataTabViewModel.ComponentDefinitions.Count(
                        i => !i.HenrysSolute || isUseHenryActivityChecked && i.HenrysActivity);
                }

            }

            // Fetched only after the flags are set, since GetOverviewData uses them to choose the
            // filtered matrix.
            var interactionOverview = GetOverviewData();
            int displayRowIndex = 0;

            // Runs componentsCount + 1 times: one pass for the header row and one for each
            // displayed component, and columnCounter - 1 is the component index of that display
            // row.
            for (var columnCounter = 0; columnCounter <= componentsCount; columnCounter++)
            {
                PopulateRowAndColumnDefinitions(columnCounter);

                int displayColumnIndex = 0;

                // rowCounter counts down while displayColumnIndex counts up, so display column d
                // shows component componentsCount - d. With A, B and C, the header row reads C, B,
                // A from column 1, while rows 1 to 3 read A, B, C.
                for (var rowCounter = componentsCount; rowCounter >= 0; rowCounter--)
                {
                    // Row 0 and column 0 hold only headers; AddHeaderCell leaves the top-left
                    // corner empty.
                    if (displayRowIndex == 0 || displayColumnIndex == 0)
                    {
                        AddHeaderCell(displayRowIndex, displayColumnIndex, rowCounter);
                    }
                    else if (interactionOverview != null)
                    {
                        // Passes the column's component index (rowCounter) and the row's component
                        // index (columnCounter - 1) together with the matrix.
                        AddIconCell(displayRowIndex, displayColumnIndex, rowCounter, columnCounter - 1, interactionOverview);
                    }
                    
                    displayColumnIndex++;
                }
                displayRowIndex++;
            }
        }

        /// <summary>
        /// Shrinks the method's full overview matrix to the rows and columns of the components that
        /// the Henry filter keeps, using the current isUseHenryActivityChecked value. Components
        /// are walked in SequenceId order, and the i-th of them is taken to own row and column i of
        /// the source. With A as a hidden solute plus B and C, the 3x3 source becomes a 2x2 result
        /// holding source[1..2, 1..2].
        /// </summary>
        internal BinaryInteractionOverview[,] GetOverviewDataForSolvents()
        {
            var fluidComponents = MethodDataTabViewModel.FluidType.FluidComponents.OrderBy(i => i.SequenceId).ToList();
            var componentsCount = fluidComponents.Count(i => !i.HenrysSolute || isUseHenryActivityChecked && i.HenrysActivity);

            var overview = MethodDataTabViewModel.GetMethodOverviewData();            
            var interactionOverview = new BinaryInteractionOverview[componentsCount, componentsCount];
            var indexI = 0;
            // iOverView and jOverView track positions in the source matrix and advance for every
            // component; indexI and IndexJ advance only for kept ones.
            int iOverView = 0,jOverView=0;
            for (var iFluidComponents = 0; iFluidComponents < fluidComponents.Count; iFluidComponents++)
            {
                if (!fluidComponents[iFluidComponents].HenrysSolute || isUseHenryActivityChecked && fluidComponents[iFluidComponents].HenrysActivity)
                {
                    var IndexJ = 0;
                    for (var jFluidComponents = 0; jFluidComponents < fluidComponents.Count; jFluidComponents++)
                    {

                        if (!fluidComponents[jFluidComponents].HenrysSolute || isUseHenryActivityChecked && fluidComponents[jFluidComponents].HenrysActivity)
                        {
                            // Pairs beyond the source matrix's bounds are not copied and do not
                            // advance IndexJ.
                            if (iOverView < overview.GetLength(0) && jOverView < overview.GetLength(1))
                            {
                                interactionOverview[indexI, IndexJ] = overview[iOverView, jOverView];
                                IndexJ++;
                            }

                        }
                        jOverView++;
                    }
                    indexI++;
                }                        
                // The source column index restarts for each source row.
                iOverView++;jOverView = 0;
            }
            return interactionOverview;
        }

        /// <summary>
        /// To get the overview data
        /// </summary>
        private BinaryInteractionOverview[,] GetOverviewData()
        {
            var overview = MethodDataTabViewModel.GetMethodOverviewData();
            // Returns null when the method has no overview data; otherwise the result is filtered
            // when Henry's law is checked, and its upper triangle is blanked in every case.
            if (overview != null)
            {
                if (isUseHenryLawChecked)
                {
                    overview = GetOverviewDataForSolvents();
                }
                // The HOCV tab keeps the diagonal pairs of each component with itself; every other
                // tab blanks the diagonal as well.
                overview = StringComparer.OrdinalIgnoreCase.Equals(MethodDataTabViewModel.TabHeaderName, "HOCV") 
                        ? PopulateOverviewTableDataForLowerLeftTriangleForDimer(overview) 
                        : PopulateOverviewTableDataForLowerLeftTriangle(overview);
            }
            return overview;
        }

        /// <summary>
        /// To populate overview grid data
        /// </summary>
        internal static BinaryInteractionOverview[,] PopulateOverviewTableDataForLowerLeftTriangle(BinaryInteractionOverview[,] nrtlOverview)
        {
            // Blanks every cell with j >= i in place and returns the same array, so only the
            // strictly lower-left cells keep their values; for a 3x3 matrix those are [1,0], [2,0]
            // and [2,1].
            for (var i = 0; i < nrtlOverview.GetLength(0); i++)
            {
                for (var j = i; j < nrtlOverview.GetLength(1); j++)
                {
                    nrtlOverview[i, j] = BinaryInteractionOverview.Blank;
                }
            }
            return nrtlOverview; 
        }

        internal static BinaryInteractionOverview[,] PopulateOverviewTableDataForLowerLeftTriangleForDimer(BinaryInteractionOverview[,] hocvOverview)
        {
            // Like the previous method, but j starts at i + 1, so the diagonal cells [0,0], [1,1]
            // and [2,2] of a 3x3 matrix are kept too; the array is also changed in place.
            for (var i = 0; i < hocvOverview.GetLength(0); i++)
            {
                for (var j = i + 1; j < hocvOverview.GetLength(1); j++)
                {
                    hocvOverview[i, j] = BinaryInteractionOverview.Blank;
                }
            }
            return hocvOverview;
        }

        /// <summary>
        /// To add header cell
        /// </summary>
        private void AddHeaderCell(int displayRowIndex, int displayColumnIndex, int columnCounter)
        {
            // The top-left corner cell belongs to no component and stays empty.
            if (displayRowIndex == 0 && displayColumnIndex == 0)
            {
                return;
            }

            // Both helpers are called, but each acts only when its own position rule holds, so at
            // most one of them adds a cell.
            AddColumnHeader(displayRowIndex, displayColumnIndex, columnCounter);
            AddRowHeader(displayRowIndex, displayColumnIndex);
        }

        /// <summary>
        /// To add row header
        /// </summary>
        internal void AddRowHeader(int displayRowIndex, int displayColumnIndex)
        {
            // the information needs to be in the second column only. 
            if (displayColumnIndex == 0)
            {
                var fluidComponents = GetFluidComponents();
                // Row 0 is the header row, so display row r shows component r - 1 of the displayed
                // list, and the name fills both values of the CellData.
                var cellData = new CellData(fluidComponents[displayRowIndex - 1].Name, fluidComponents[displayRowIndex - 1].Name);
                AddHeaderCell(displayRowIndex, 0, cellData, (Style)ResourceDictionary["OverviewGridRowHeaderStyle"], StringResources.MethodDataGrid, false, false);
            }
        }

        private List<IFluidComponent> GetFluidComponents()
        {
            // Rebuilt on every call, so the headers always reflect the current component
            // definitions, ordered by SequenceId.
            var fluidComponents = MethodDataTabViewModel.ComponentDefinitions.OrderBy(i => i.SequenceId).ToList();

            // gets the displayed components count, in case of henry's check box is checked.
            if (isUseHenryLawChecked)
            {
                // Uses the same keep rule as the counts, so the list length equals the count used
                // to size the grid.
                fluidComponents = MethodDataTabViewModel.ComponentDefinitions.Where(i => !i.HenrysSolute || isUseHenryActivityChecked && i.HenrysActivity)
                    .OrderBy(i => i.SequenceId).ToList();
            }

            return fluidComponents;
        }

        /// <summary>
        /// To add column header
        /// </summary>
        internal void AddColumnHeader(int displayRowIndex, int displayColumnIndex, int columnCounter)
        {
            if (displayRowIndex == 0)
            {
                var fluidComponents = GetFluidComponents();
                // columnCounter is a component index, not a grid column; callers pass the reversed
                // index, for example componentsCount - 1 for display column 1.
                var cellData = new CellData(fluidComponents[columnCounter].Name, fluidComponents[columnCounter].Name);
                AddHeaderCell(0, displayColumnIndex, cellData, (Style)ResourceDictionary["GridColumnHeaderStyle"], StringResources.MethodDataGrid, false, false);
            }            
        }

        /// <summary>
        /// Add new component dynamically in grid without reinitializing the whole grid
        /// </summary>
        /// <param name="fluidComponent">fluidComponent</param>
        public override void AddNewFluidComponent(IFluidComponent fluidComponent)
        {
            fluidComponent.ThrowIfNullArgument(nameof(fluidComponent));
            var fluidComponentName = fluidComponent.Name;
            // Column 0 holds the row headers, and their names are checked so that a component
            // already shown is not added again.
            var columnHeaderCellViews = GetGridChildrenForColumn(0);

            // CanAddFluidComponent returns true for a Henry's solute that the filter hides, so a
            // true result also ends the method without changes.
            if (IsFluidComponentExistInGrid(columnHeaderCellViews, fluidComponentName) || CanAddFluidComponent(fluidComponent))
                return;

            //Get current component count
            var componentsCount = MethodDataTabViewModel.ComponentDefinitions.Count;
            
            // Uses the same filtered count as a full population, based on the flags that the last
            // population cached.
            if (isUseHenryLawChecked)
            {
                componentsCount = MethodDataTabViewModel.ComponentDefinitions.Count(
                        i => !i.HenrysSolute || isUseHenryActivityChecked && i.HenrysActivity);
            }

            // Nothing is inserted when the filtered list is empty.
            if (componentsCount <= 0)
                return;

            // The definitions and the column shift must come before the headers and icons, because
            // the new component takes display column 1, which the shift empties.
            PopulateRowAndColumnDefinitions(1);
            RearrangeOverviewGridColumns(GetColumnDefinitionsCount());
            // The count also serves as the new component's 1-based position, so index
            // componentsCount - 1 names the last component by SequenceId, which is taken to be the
            // one just added.
            var newComponent = componentsCount;
            AddRowAndColumnHeader(newComponent);
            AddIconCells(newComponent);
        }

        /// <summary>
        /// Re-evaluates the Henrys item instead of reading isUseHenryLawChecked, but uses the
        /// cached activity flag. It returns true only for a Henry's solute under an active Henry
        /// filter that stays hidden, that is, unless activity is checked and the component has
        /// HenrysActivity.
        /// </summary>
        private bool CanAddFluidComponent(IFluidComponent fluidComponent)
        {
            var isUseHenryLawCheck = MethodDataTabViewModel
                                        .FluidType.FluidEquilibriumMethodDisplayItems.FirstOrDefault(i => i.Name.Equals("Henrys", StringComparison.OrdinalIgnoreCase));

            var tabHeaderName = MethodDataTabViewModel.TabHeaderName;
            if (tabHeaderName != "SRK"
                && tabHeaderName != "SRKM"
                && tabHeaderName != "PR"
                && tabHeaderName != "PRKM"
                && tabHeaderName != "VISCQMR"
                && tabHeaderName != "VLQMR"
                && isUseHenryLawCheck != null && isUseHenryLawCheck.NumericValue.HasValue
                && (int)isUseHenryLawCheck.NumericValue == 1 && isUseHenryLawCheck.Visibility == FluidDefinition.VisibilityType.Visible
                && fluidComponent.HenrysSolute)
            {
                return !isUseHenryActivityChecked || !fluidComponent.HenrysActivity;
            }
            return false;
        }

        private static bool IsFluidComponentExistInGrid(IEnumerable<FrameworkElement> columnHeaderCellViews, string fluidComponentName)
        {
           // Only HeaderCellView children count, and names are compared exactly and
           // case-sensitively.
           return columnHeaderCellViews.Any(cv => cv is HeaderCellView && ((HeaderViewModel)cv.DataContext).Value.Equals(fluidComponentName, StringComparison.Ordinal));            
        }

        /// <summary>
        /// Update the row and column for the icon and widget
        /// </summary>
        /// <param name="componentsCount">new added component's order</param>
        private void AddIconCells(int componentsCount)
        {
            // Reads a fresh matrix that is filtered and has its upper triangle blanked.
            var interactionOverview = GetOverviewData();

            // Fills column 1 for every display row: row r + 1 pairs component r with the new
            // component at index componentsCount - 1.
            for (var rowCounter = 0; rowCounter < componentsCount; rowCounter++)
            {
                //Update Icon & Title columns
                AddIconCell(rowCounter + 1, 1, componentsCount - 1, rowCounter, interactionOverview);
            }
        }

        /// <summary>
        /// Update new component's index to bottom-left and top-right
        /// </summary>
        /// <param name="componentsCount">new added component's order</param>
        private void AddRowAndColumnHeader(int componentsCount)
        {
            //Remove Row Header and Add to Total Component Count -1 Row
            AddHeaderCell(GetRowDefinitionsCount() - 1, 0, componentsCount - 1);

            //Remove Column Header and Add to Total Component Count -1 Column
            AddHeaderCell(0, 1, componentsCount - 1);
        }

        /// <summary>
        /// To rearrange the overview grid components
        /// </summary>
        private void RearrangeOverviewGridColumns(int columnCount)
        {            
            // Column 0, which holds the row headers, never moves. Walking from the highest column
            // down moves each column into a slot that is already vacated, so no cell is shifted
            // twice; ascending order would carry column 1's cells along into every later column.
            for (var iteration = columnCount - 2; iteration > 0; iteration--)
            {
                UpdateColumnNumberForHeader(iteration);
                UpdateColumnNumberForCellViews(iteration);
            }
        }

        /// <summary>
        /// To update column number for cell views
        /// </summary>
        private void UpdateColumnNumberForCellViews(int index)
        {
            // The query is copied to a list before any column changes, since moving cells changes
            // which children a column query returns.
            foreach (FrameworkElement c in GetGridCellViewsForColumn(index).ToList())
            {
                // Update the column number to Grid.SetColumn
                System.Windows.Controls.Grid.SetColumn(c, System.Windows.Controls.Grid.GetColumn(c) + 1);

                // Increment column number in automation id
                IncrementIconCellColumnNumber(c);
            }
        }

        /// <summary>
        /// To update column number for the header
        /// </summary>
        private void UpdateColumnNumberForHeader(int index)
        {
            // Null when the column has no header, in which case nothing moves.
            var headerCellView = GetGridColumnHeaderForSelectedCell(index);

            if (headerCellView != null)
            {
                // Update the column number to Grid.SetColumn
                System.Windows.Controls.Grid.SetColumn(headerCellView, System.Windows.Controls.Grid.GetColumn(headerCellView) + 1);

                // Increment column number in automation id
                IncrementHeaderColumnNumber(headerCellView);
            }
        }

        internal static void IncrementHeaderColumnNumber(HeaderCellView headerCellView)
        {
            var viewModel = (HeaderViewModel)headerCellView?.DataContext;
            if (viewModel != null)
            {
                // The automation details are set after the increment so that they carry the new
                // column number.
                viewModel.IncrementColumnNumber();
                viewModel.SetAutomationDetails();
            }
        }

        internal static void IncrementIconCellColumnNumber(FrameworkElement frameworkElement)
        {
            // Elements that are not a CellView, or that have no view model, are left unchanged.
            var viewModel = (CellViewModel)(frameworkElement as CellView)?.DataContext;
            if (viewModel != null)
            {
                viewModel.IncrementColumnNumber();
                viewModel.SetAutomationDetails();
            }
        }

        public override void PopulateOverviewGrid()
        {
            // having component information and overview guarantees that user wants to display this information.
            var fluidComponents = MethodDataTabViewModel.ComponentDefinitions;
            var overview = MethodDataTabViewModel.GetMethodOverviewData();
            // Entry point for a full rebuild: with no components or no overview matrix, the grid
            // is cleared instead.
            if (fluidComponents.Any() && overview != null)
            {
                PopulateOverviewGridFromMethodData();
            }
            else
            {
                ClearChildren();
            }
        }
    }
}
