/*
 * Builds the binary interaction parameter grid as WPF Grid rows and cells.
 * PopulateGridColumnHeaders clears the grid and writes the header row, AddBinaryParameters appends
 * one row per pair below it, and RefreshGrid runs the two in that order for every fluid-component
 * change handler. Alongside the grid it keeps a cache of parameter sources keyed by "first/second"
 * pair names and the last pair picked in the overview grid; CleanUp empties both with the grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.ViewModel.FluidEditor.Cells;
using SimCentral.Client.ViewModel.FluidEditor.Interfaces;
using SimCentral.Client.ViewModel.FluidEditor.MethodDataOverview;

namespace SimCentral.Client.ViewModel.FluidEditor.BinaryInteractionParameter
{
    /// <summary>
    /// The binary interaction parameter grid of a method tab: one header row with the method's
    /// parameter columns (<see cref="IMethodDataTabViewModel.BipHeaders"/>), then one row per component
    /// pair with its parameter values (<see cref="IMethodDataTabViewModel.BipData"/>). The grid is
    /// rebuilt from the tab's data whenever the fluid's components change.
    /// </summary>
    public class BipDataGridController : BaseGridController, IBipDataGridController
    {
        /// <summary>
        /// Header text and tooltip of column 0, which holds each row's pair name.
        /// </summary>
        private const string PairColumnName = "Component pair";

        private readonly IMethodDataTabViewModel methodDataTabViewModel;
        /// <summary>
        /// Source text per pair key; keys are ordered, so "A/B" and "B/A" are separate entries.
        /// </summary>
        private readonly Dictionary<string, string> sourceCache = new Dictionary<string, string>();
        private string lastSelectedPair;

        public BipDataGridController(System.Windows.Controls.Grid dataGrid, IMethodDataTabViewModel methodDataTabViewModel, IDictionary resources)
            : base(dataGrid, resources)
        {
            this.methodDataTabViewModel = methodDataTabViewModel;
        }

        /// <summary>The pair whose row was last picked in the overview grid (null when none is).</summary>
        public string SelectedPair => this.lastSelectedPair;

        public void PopulateGridColumnHeaders()
        {
            // Clearing first lets this run on every refresh without stacking old rows, and keeps
            // the header at row 0.
            this.ClearChildren();
            this.AddRow(isHeaderRow: true);
            this.AddColumn(0);
            this.AddHeaderCell(0, 0, new CellData(PairColumnName, PairColumnName), null, DataGrid.Name);
            // Without headers only the pair column is built; parameter columns start at 1, e.g.
            // two headers fill columns 1 and 2.
            var headers = this.methodDataTabViewModel.BipHeaders ?? Array.Empty<Ixvoto.Utilities.ThermoData.PropertyColumnData>();
            int column = 1;
            foreach (var header in headers)
            {
                this.AddColumn(0);
                this.AddHeaderCell(0, column++, new CellData(header.ColumnName, header.Tooltip), null, DataGrid.Name);
            }
        }

        public void AddBinaryParameters()
        {
            var data = this.methodDataTabViewModel.BipData;
            if (data == null)
            {
                return;
            }

            // Data rows start after the rows already present, so after PopulateGridColumnHeaders
            // (one header row) the first pair lands on row 1.
            int row = DataGrid.RowDefinitions.Count;
            foreach (var pair in data)
            {
                this.AddRow();
                this.AddHeaderCell(row, 0, new CellData(pair.Key, pair.Key), null, DataGrid.Name);
                var values = pair.Value.ParameterValues;
                for (int i = 0; i < values.Count; i++)
                {
                    // A value with no matching tooltip entry, or no tooltip list at all, gets a
                    // null tooltip.
                    var tooltip = pair.Value.ParameterTooltips != null && i < pair.Value.ParameterTooltips.Count ? pair.Value.ParameterTooltips[i] : null;
                    // Value i goes to column i + 1 because column 0 holds the pair name; the
                    // number is formatted in the current culture.
                    var cell = this.AddCell(row, i + 1, new CellData(values[i].ToString(System.Globalization.CultureInfo.CurrentCulture), tooltip), null, DataGrid.Name);
                    System.Windows.Controls.Grid.SetRow(cell, row);
                    System.Windows.Controls.Grid.SetColumn(cell, i + 1);
                    DataGrid.Children.Add(cell);
                }

                row++;
            }
        }

        /// <summary>Remembers the pair picked in the overview grid and the source of its parameters.</summary>
        public void AddBinaryParameterDetails(MethodDataOverviewGridCellEventArgs args, string methodName)
        {
            // Null arguments leave both the selected pair and the cache as they were.
            if (args == null)
            {
                return;
            }

            this.lastSelectedPair = PairKey(args.FirstComponentName, args.SecondComponentName);
            // A later pick of the same pair overwrites its earlier cached source.
            this.sourceCache[this.lastSelectedPair] = args.StatusSource;
        }

        /// <summary>Keeps the source of a pair's parameters; returns the pair and the source's description.</summary>
        public Tuple<string, string> UpdateSourceIconInCache(BinaryInteractionOverview sourceInteractionOverview, string firstComponentName, string secondComponentName)
        {
            var key = PairKey(firstComponentName, secondComponentName);
            // Reads the DescriptionAttribute on the enum member named by the value; when the
            // member has none, the member's name itself is cached.
            var source = typeof(BinaryInteractionOverview).GetField(sourceInteractionOverview.ToString())?.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false).OfType<System.ComponentModel.DescriptionAttribute>().FirstOrDefault()?.Description ?? sourceInteractionOverview.ToString();
            this.sourceCache[key] = source;
            return Tuple.Create(key, source);
        }

        public void RefreshGridOnFluidComponentPropertyChange(string methodName) => this.RefreshGrid(methodName);

        public void RefreshGridOnFluidComponentNameChange(long objectId, string componentUpdatedName, string methodName) => this.RefreshGrid(methodName);

        public void RefreshGrid(string methodName)
        {
            this.PopulateGridColumnHeaders();
            this.AddBinaryParameters();
        }

        public void RefreshGridOnFluidComponentRemoval(string methodName, string removedComponentName)
        {
            // Drops each cached pair naming the removed component on either side, e.g. removing
            // Water drops "Water/Ethanol" and "Methane/Water"; ToList copies the keys first
            // because the dictionary cannot change while enumerated.
            foreach (var key in this.sourceCache.Keys.Where(k => k.Split('/').Contains(removedComponentName)).ToList())
            {
                this.sourceCache.Remove(key);
            }

            this.RefreshGrid(methodName);
        }

        public void RefreshGridOnFluidComponentReorder(string methodName) => this.RefreshGrid(methodName);

        public void ActOnHSoluteChange(string methodName, string fluidComponentName) => this.RefreshGrid(methodName);

        public void RemoveInvalidRowsOnUseHenryLawCheck(string methodName) => this.RefreshGrid(methodName);

        /// <summary>
        /// Empties the grid and forgets all cached sources and the selected pair.
        /// </summary>
        public void CleanUp()
        {
            this.ClearChildren();
            this.sourceCache.Clear();
            this.lastSelectedPair = null;
        }

        /// <summary>
        /// Only forgets the selected pair; the cached sources stay.
        /// </summary>
        public void RemoveHighlightForLastSelectedRow() => this.lastSelectedPair = null;

        private static string PairKey(string first, string second) => $"{first}/{second}";
    }
}
