using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.Cells;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;

namespace SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview
{
    /// <summary>
    /// A <see cref="MethodDataOverviewGridController" /> for the HenryLaw. This is a class that contains all of the physical structure of the HenryLaw grid and its operations.
    /// </summary>
    public class HenryLawOverviewGridController : MethodDataOverviewGridController
    {
        /// <summary>
        /// A list of henry solute components present in the grid
        /// </summary>
        private IList<IFluidComponent> hSoluteComponents;

        /// <summary>
        /// A list of henry non solute components present in the grid
        /// </summary>
        private IList<IFluidComponent> nonHSoluteComponents;

        /// <summary>
        /// Initializes a new instance of the <see cref="HenryLawOverviewGridController" /> class.
        /// </summary>
        /// <param name="methodDataOverviewGrid">
        /// The overview <see cref="System.Windows.Controls.Grid" /> instance.
        /// </param>
        /// <param name="methodDataTabViewModel">The method data tab view model.</param>
        /// <param name="resources">
        /// The resource instance.
        /// </param>
        public HenryLawOverviewGridController(System.Windows.Controls.Grid methodDataOverviewGrid, IMethodDataTabViewModel methodDataTabViewModel, IDictionary resources)
            : base(methodDataOverviewGrid, methodDataTabViewModel, resources)
        {
        }

        /// <summary>
        /// Populates the Henry law overview grid.
        /// </summary>
        public override void PopulateOverviewGrid()
        {
            // Sets the hSoluteComponent and the nonHsoluteComponent
            this.RefreshHenryComponentInfo();

            // Gets Method overview binary interaction data for the Henry Law grid.
            BinaryInteractionOverview[,] henryOverview = this.GetOverviewData();

            // The loop runs to Count inclusive because display row 0 is the header row; display
            // row r shows nonHSoluteComponents[r - 1].
            for (int row = 0; row <= this.nonHSoluteComponents.Count; row++)
            {
                // Initializes a grid row
                this.AddRow(isHeaderRow: row == 0);
                // Display column 0 holds the row headers; display column c shows
                // hSoluteComponents[c - 1].
                for (int column = 0; column <= this.hSoluteComponents.Count; column++)
                {
                    if (row == 0 || column == 0)
                    {
                        if (row == 0)
                        {
                            // Columns are only added while building row 0, so each column is
                            // defined exactly once.
                            this.AddColumnWithFixedWidth(column == 0 ? DefaultHeaderColumnWidth : DefaultCellWidth);
                        }

                        // Initializes a header style cell for the grid
                        this.AddHeaderCell(row, column);
                    }
                    else
                    {
                        // With no overview data, only the header rows and columns are built and no
                        // data cells are added.
                        if (henryOverview != null)
                        {
                            // Display indices are shifted by one against data indices to skip the
                            // header row and header column.
                            this.AddIconCell(row, column, row - 1, column - 1, henryOverview);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets the tooltip.
        /// </summary>
        /// <param name="rowIndex">The index of the grid row.</param>
        /// <param name="columnIndex">Index of the column.</param>
        /// <param name="cellValue">The cell value.</param>
        /// <returns>string</returns>
        public override string GetTooltip(int rowIndex, int columnIndex, string cellValue)
        {
            // The component lists are rebuilt first so tooltip indices match the current
            // collection, not the one the grid was built from.
            this.RefreshHenryComponentInfo();
            // Indices here are data indices, not display indices; anything outside the matrix
            // gives an empty tooltip.
            if (rowIndex >= 0 && rowIndex < this.nonHSoluteComponents.Count && columnIndex >= 0 && columnIndex < this.hSoluteComponents.Count)
            {
                string orgName = this.nonHSoluteComponents[rowIndex].Name;
                string destName = this.hSoluteComponents[columnIndex].Name;
                return string.Format(global::System.Globalization.CultureInfo.CurrentCulture, "{0}-{1} : {2}", orgName, destName, cellValue);
            }

            return string.Empty;
        }

        /// <summary>
        /// Copies the transposed overview matrix data into new matrix keeping the order of solute and nonsolute components of the henry law grid.
        /// </summary>
        /// <param name="henryOverview"><see cref="BinaryInteractionOverview" />.</param>
        /// <param name="fluidComponents">The fluid components collection.</param>
        /// <param name="hSoluteComponents">The components collection containing only chemicals - henry law solute.</param>
        /// <param name="nonHSoluteComponents">The components collection containing only chemicals - non-henry law solute.</param>
        /// <returns><see cref="BinaryInteractionOverview" /></returns>
        internal static BinaryInteractionOverview[,] TransposeOverviewData(BinaryInteractionOverview[,] henryOverview, SimObjectCollection<IFluidComponent> fluidComponents, IList<IFluidComponent> hSoluteComponents, IList<IFluidComponent> nonHSoluteComponents)
        {
            // The overview matrix is indexed by position in the SequenceId order of all
            // components, including charged and solid ones.
            List<IFluidComponent> transposedMatrixCollection = fluidComponents.OrderBy(i => i.SequenceId).ToList();
            BinaryInteractionOverview[,] tempHenryOverviewData = henryOverview;
            // The result has one row per non-solute and one column per solute, e.g. 3 non-solutes
            // and 2 solutes give a 3x2 matrix.
            henryOverview = new BinaryInteractionOverview[nonHSoluteComponents.Count, hSoluteComponents.Count];
            for (int currentRow = 0; currentRow < nonHSoluteComponents.Count; currentRow++)
            {
                int currentRowIndex = transposedMatrixCollection.IndexOf(nonHSoluteComponents[currentRow]);
                for (int currentColumn = 0; currentColumn < hSoluteComponents.Count; currentColumn++)
                {
                    int currentColumnIndex = transposedMatrixCollection.IndexOf(hSoluteComponents[currentColumn]);
                    // Source cells that lie outside the matrix are skipped, leaving a null entry.
                    // An index of -1, for a component missing from the collection, passes this
                    // check and makes the read throw.
                    if (currentRowIndex < tempHenryOverviewData.GetLength(0) && currentColumnIndex < tempHenryOverviewData.GetLength(1))
                    {
                        henryOverview[currentRow, currentColumn] = tempHenryOverviewData[currentRowIndex, currentColumnIndex];
                    }
                }
            }

            return henryOverview;
        }

        /// <summary>
        /// Adds the header cell of the grid.
        /// </summary>
        /// <param name="displayRowIndex">Index of the row.</param>
        /// <param name="displayColumnIndex">Index of the column.</param>
        internal void AddHeaderCell(int displayRowIndex, int displayColumnIndex)
        {
            if (displayRowIndex == 0 && displayColumnIndex == 0)
            {
                // The top-left corner cell gets no header.
                return;
            }

            // Header names are read from freshly rebuilt lists, so the display index must still be
            // in range for the current collection.
            this.RefreshHenryComponentInfo();
            if (displayRowIndex == 0)
            {
                this.AddHeader(displayRowIndex, displayColumnIndex, this.hSoluteComponents[displayColumnIndex - 1]?.Name, (Style)this.ResourceDictionary["GridColumnHeaderStyle"]);
            }

            if (displayColumnIndex == 0)
            {
                this.AddHeader(displayRowIndex, displayColumnIndex, this.nonHSoluteComponents[displayRowIndex - 1]?.Name, (Style)this.ResourceDictionary["OverviewGridRowHeaderStyle"]);
            }
        }

        /// <summary>
        /// Refreshes the henry component information.
        /// </summary>
        private void RefreshHenryComponentInfo()
        {
            var fluidComponents = this.MethodDataTabViewModel.FluidType.FluidComponents;
            this.hSoluteComponents = new List<IFluidComponent>(fluidComponents.Count);
            this.nonHSoluteComponents = new List<IFluidComponent>(fluidComponents.Count);

            // Charged and solid components are left out of both lists, and both lists keep
            // SequenceId order.
            foreach (IFluidComponent component in fluidComponents.Where(a => !a.Charge.HasValue && !a.Solid).OrderBy(i => i.SequenceId))
            {
                if (component.HenrysSolute)
                {
                    this.hSoluteComponents.Add(component);
                }
                else
                {
                    this.nonHSoluteComponents.Add(component);
                }
            }
        }

        /// <summary>
        /// Adds the header with component name and header style.
        /// </summary>
        /// <param name="displayRowIndex">Index of the row.</param>
        /// <param name="displayColumnIndex">Index of the column.</param>
        /// <param name="fluidComponentName">Name of the fluid component.</param>
        /// <param name="headerStyle">The header style.</param>
        private void AddHeader(int displayRowIndex, int displayColumnIndex, string fluidComponentName, Style headerStyle)
        {
            // Null or empty names add no header cell.
            if (!string.IsNullOrEmpty(fluidComponentName))
            {
                CellData cellData = new CellData(fluidComponentName, fluidComponentName);
                this.AddHeaderCell(displayRowIndex, displayColumnIndex, cellData, headerStyle, StringResources.MethodDataGrid);
            }
        }

        /// <summary>
        /// Adds the new fluid component.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        public override void AddNewFluidComponent(IFluidComponent fluidComponent)
        {
            fluidComponent.ThrowIfNullArgument(nameof(fluidComponent));
            // Same exclusion as RefreshHenryComponentInfo, so ions and solids never get a row or
            // column.
            if (fluidComponent.Charge.HasValue || fluidComponent.Solid)
            {
                return;
            }

            if (fluidComponent.HenrysSolute)
            {
                this.AddHSoluteComponent(fluidComponent);
            }
            else
            {
                this.AddNonHSoluteComponent(fluidComponent);
            }
        }

        /// <summary>
        /// Adds the Henry solute component to the Henry grid.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        private void AddHSoluteComponent(IFluidComponent fluidComponent)
        {
            // The duplicate check matches names in row 0 exactly, case included.
            if (!IsFluidComponentExistInGrid(this.GetGridChildrenForRow(0), fluidComponent.Name))
            {
                this.RefreshHenryComponentInfo();
                // After the refresh, Count is also the new display column, e.g. a third solute
                // goes in column 3, since column 0 holds row headers. This assumes the new
                // component is last in SequenceId order.
                int columnIndex = this.hSoluteComponents.Count;
                this.AddColumnWithFixedWidth(DefaultCellWidth);
                this.AddHeader(0, columnIndex, this.hSoluteComponents[columnIndex - 1]?.Name, (Style)this.ResourceDictionary["GridColumnHeaderStyle"]);

                BinaryInteractionOverview[,] henryOverview = this.GetOverviewData();

                // One cell is added per row definition, using data row i for display row i + 1.
                for (int i = 0; i < this.DataGrid.RowDefinitions.Count - 1; i++)
                {
                    this.AddIconCell(i + 1, columnIndex, i, columnIndex - 1, henryOverview);
                }
            }
        }

        /// <summary>
        /// Gets the overview data from the dll and do the transponsed concept on HLSC.
        /// </summary>
        /// <returns><see cref="BinaryInteractionOverview" /></returns>
        private BinaryInteractionOverview[,] GetOverviewData()
        {
            BinaryInteractionOverview[,] henryOverview = MethodDataTabViewModel.GetMethodOverviewData();

            if (henryOverview != null)
            {
                // The matrix is regrouped to the current solute and non-solute lists, so those
                // lists must be refreshed before this call.
                henryOverview = TransposeOverviewData(henryOverview, this.MethodDataTabViewModel.ComponentDefinitions, this.hSoluteComponents, this.nonHSoluteComponents);
            }

            return henryOverview;
        }

        /// <summary>
        /// Adds the non Henry solute component to the Henry grid.
        /// </summary>
        /// <param name="fluidComponent">The fluid component.</param>
        private void AddNonHSoluteComponent(IFluidComponent fluidComponent)
        {
            if (!IsFluidComponentExistInGrid(this.GetGridChildrenForColumn(0), fluidComponent.Name))
            {
                this.RefreshHenryComponentInfo();
                // Count is the new display row, because display row 0 is the column header row.
                int rowIndex = this.nonHSoluteComponents.Count;
                this.AddRow(isHeaderRow: false);
                this.AddHeader(rowIndex, 0, this.nonHSoluteComponents[rowIndex - 1]?.Name, (Style)this.ResourceDictionary["OverviewGridRowHeaderStyle"]);
                BinaryInteractionOverview[,] henryOverview = this.GetOverviewData();

                // One cell is added per column definition, using data column i for display column
                // i + 1.
                for (int i = 0; i < this.DataGrid.ColumnDefinitions.Count - 1; i++)
                {
                    this.AddIconCell(rowIndex, i + 1, rowIndex - 1, i, henryOverview);
                }
            }
        }

        /// <summary>
        /// Determines whether [is fluid component exist in grid] [the specified header cell views].
        /// </summary>
        /// <param name="headerCellViews">The header cell views.</param>
        /// <param name="fluidComponentName">Name of the fluid component.</param>
        /// <returns>bool</returns>
        private static bool IsFluidComponentExistInGrid(IEnumerable<FrameworkElement> headerCellViews, string fluidComponentName)
        {
            // The DataContext cast assumes every HeaderCellView is bound to a HeaderViewModel.
            return headerCellViews.Any(cv => cv is Grid.HeaderCellView && (((HeaderViewModel)cv.DataContext).Value.Equals(fluidComponentName, StringComparison.Ordinal)));
        }
    }
}
