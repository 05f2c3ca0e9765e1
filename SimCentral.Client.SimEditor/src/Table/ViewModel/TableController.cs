using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Input;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.SimEditor.Table.Cells;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.SimEditor.Table.ValueProviders;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    /// <summary>
    /// Lays a table out in its view's grid: a header per model (row 0, from column 2), a header per variable or
    /// parameter (column 0) with its unit (column 1), and a value cell where the two meet, bound through the main
    /// flowsheet's value provider ("Model.Variable.Value"). The cells are laid out again when the table's models or
    /// variables change; a click on a header selects it (with Ctrl, adds it) in the table view model.
    /// </summary>
    public class TableController : IDisposable
    {
        private readonly ITableViewModel viewModel;
        private readonly Grid grid;
        private readonly IMonitoringService monitoringService;
        private readonly IFlowsheet mainFlowsheet;
        private readonly IUomController uomController;
        private readonly ResourceDictionary resources;
        private readonly List<FrameworkElement> cells = new List<FrameworkElement>();
        // The unit controller keeps one unit cell per variable, and a unit cell view disposes its cell: the views are
        // kept with them, and disposed with the controller.
        private readonly Dictionary<long, UomCellView> uomViews = new Dictionary<long, UomCellView>();
        private ModelValueProvider valueProvider;
        // The table laid out: the pane disposes the view model (which lets its table go) before the view lets it go.
        private ITable table;
        private Grid cellGrid;

        public TableController(ITableViewModel viewModel, Grid grid, IMonitoringService monitoringService, IFlowsheet mainFlowsheet,
            IUomController uomController, ResourceDictionary resources)
        {
            viewModel.ThrowIfNullArgument(nameof(viewModel));
            grid.ThrowIfNullArgument(nameof(grid));
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));
            mainFlowsheet.ThrowIfNullArgument(nameof(mainFlowsheet));
            uomController.ThrowIfNullArgument(nameof(uomController));

            this.viewModel = viewModel;
            this.grid = grid;
            this.monitoringService = monitoringService;
            this.mainFlowsheet = mainFlowsheet;
            this.uomController = uomController;
            this.resources = resources;
        }

        /// <summary>
        /// Lays out the table (named as the automation id of its cells' grid) and follows its models and variables.
        /// </summary>
        public void Assign(string tableName)
        {
            if (cellGrid == null)
            {
                valueProvider = new ModelValueProvider(monitoringService, mainFlowsheet, uomController);
                cellGrid = new Grid();
                if (resources != null)
                {
                    cellGrid.Resources.MergedDictionaries.Add(resources);
                }

                // The view's grid holds the configuration expander above the report: the cells go into its scroll viewer.
                ((ScrollViewer)grid.FindName("ConfigureScrollViewer")).Content = cellGrid;

                table = viewModel.Table;
                table.TableModels.CollectionChanged += TableItemsCollectionChanged;
                table.TableVariableParameters.CollectionChanged += TableItemsCollectionChanged;
            }

            AutomationProperties.SetAutomationId(cellGrid, tableName ?? string.Empty);
            LayoutCells();
        }

        private void TableItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            LayoutCells();
        }

        private void LayoutCells()
        {
            ClearCells();

            foreach (var model in table.TableModels)
            {
                var header = new HeaderViewModel(model, viewModel, true, true);
                viewModel.TableModelCollection.Add(header);
                AddCell(new TableHeaderCellView(header, valueProvider), header.Row, header.Column, header);
            }

            foreach (var variable in table.TableVariableParameters)
            {
                var header = new HeaderViewModel(variable, viewModel, true, true);
                viewModel.TableVariableParamCollection.Add(header);
                AddCell(new TableHeaderCellView(header, null), header.Row, header.Column, header);

                var uomCell = uomController.GetViewModelForUom(variable);
                if (!uomViews.TryGetValue(variable.ObjectId, out var uomView))
                {
                    uomView = new UomCellView(uomCell);
                    uomViews[variable.ObjectId] = uomView;
                }

                AddCell(uomView, uomCell.Row, uomCell.Column, null);

                foreach (var model in table.TableModels)
                {
                    var cell = new CellViewModel(model, variable, viewModel, valueProvider);
                    AddCell(new TableCellView(cell), cell.Row, cell.Column, null);
                }
            }
        }

        private void AddCell(FrameworkElement view, int row, int column, IHeaderViewModel header)
        {
            while (cellGrid.RowDefinitions.Count <= row)
            {
                cellGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            }

            while (cellGrid.ColumnDefinitions.Count <= column)
            {
                cellGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            }

            Grid.SetRow(view, row);
            Grid.SetColumn(view, column);
            if (header != null)
            {
                view.PreviewMouseLeftButtonDown += (sender, e) => SelectHeader(header);
            }

            cellGrid.Children.Add(view);
            if (!(view is UomCellView))
            {
                cells.Add(view);
            }
        }

        /// <summary>
        /// A header click selects its header alone, or with Ctrl adds it to the headers of its kind already selected.
        /// </summary>
        private void SelectHeader(IHeaderViewModel header)
        {
            var itemType = header.TableItem.ItemType;
            var selected = Keyboard.Modifiers.HasFlag(ModifierKeys.Control)
                ? viewModel.SelectedItems.OfType<IHeaderViewModel>().Where(a => a.TableItem.ItemType == itemType && a != header).Append(header)
                : new[] { header };
            viewModel.SetSelectedItems(itemType, selected);
        }

        private void ClearCells()
        {
            viewModel.ResetHeaderSelection();
            foreach (var cell in cells)
            {
                cellGrid.Children.Remove(cell);
                (cell as IDisposable)?.Dispose();
            }

            cells.Clear();
            foreach (var uomView in uomViews.Values)
            {
                cellGrid.Children.Remove(uomView);
            }

            viewModel.TableModelCollection.Clear();
            viewModel.TableVariableParamCollection.Clear();
            cellGrid.RowDefinitions.Clear();
            cellGrid.ColumnDefinitions.Clear();
        }

        public void Dispose()
        {
            if (cellGrid != null)
            {
                table.TableModels.CollectionChanged -= TableItemsCollectionChanged;
                table.TableVariableParameters.CollectionChanged -= TableItemsCollectionChanged;
                ClearCells();
                foreach (var uomView in uomViews.Values)
                {
                    uomView.Dispose();
                }

                uomViews.Clear();
                valueProvider.Dispose();
                cellGrid = null;
            }
        }
    }
}
