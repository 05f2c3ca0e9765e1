/*
 * Exposes add and delete commands for a table editor, and keeps them, their tooltips and a reorder
 * service in step with the table view model's selection. The constructor subscribes to the table
 * view model's PropertyChanged event. Changes to selected header models, selected header variables
 * or view mode go through TableItemSelectionChanged. That method re-checks both commands, hands
 * the editable selected items to the reorder service under a key named after the item type, and
 * raises tooltip notifications. The reorder service is built on first access, and Dispose
 * unsubscribes and disposes it.
 */
namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows.Input;

    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.SimEditor.Table.Interfaces;
    using SimCentral.Client.ViewModel;
    using SimCentral.Client.ViewModel.Grid;
    using SimCentral.Client.ViewModel.Interfaces;

    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;

    using static SimCentral.Client.DataServices.Helpers.CommonConstants;

    public class TableActionsViewModel : GridActionViewModel, ITableActionViewModel
    {   
        // To support in-place reordering/dragging.
        private IReorderService reorderService;
        private readonly ITableViewModel tableViewModel;

        public TableActionsViewModel(ITableViewModel tableViewModel) : base(tableViewModel)
        {
            // The check comes before the subscription, so a null argument throws before any
            // handler is attached.
            tableViewModel.ThrowIfNullArgument(nameof(tableViewModel));

            this.tableViewModel = tableViewModel;
            // Dispose removes this handler; while it stays attached, the table view model keeps
            // this instance reachable.
            this.tableViewModel.PropertyChanged += this.TableViewModelPropertyChanged;
            
            this.AddCommand = new DelegateCommand(this.AddRowColumn, this.CanAddRowColumn);
            this.DeleteCommand = new DelegateCommand(this.DeleteRowColumn, this.CanDeleteRowColumn);
        }

        private void TableViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(this.tableViewModel.SelectedHeaderModels):
                    this.TableItemSelectionChanged(this.tableViewModel.SelectedHeaderModels, TableItemType.TableModel);
                    break;
                case nameof(this.tableViewModel.SelectedHeaderVariables):
                    this.TableItemSelectionChanged(this.tableViewModel.SelectedHeaderVariables, TableItemType.TableVarParam);
                    break;
                case nameof(this.tableViewModel.IsViewMode):
                    // A view mode switch re-sends the current selection, using the item type of
                    // the first selected item; with nothing selected, nothing is refreshed.
                    if (this.tableViewModel.SelectedItems.Any())
                    {
                        var itemType = this.tableViewModel.SelectedItems.First().TableItem.ItemType;
                        this.TableItemSelectionChanged(this.tableViewModel.SelectedItems, itemType);
                    }

                    break;
            }
        }

        private void TableItemSelectionChanged(IEnumerable<IGridHeaderViewModel> selectedItems, TableItemType itemType)
        {
            // Items whose CanEdit is false are left out of reordering; a null selection passes
            // null on to the reorder service.
            var validSelectedItems = selectedItems?.Where(a => a.CanEdit).ToList();
            // Run this again because the CanDeleteRowColumn will look at different items than the add.
            this.RaiseCanExecuteCommand();
            // Reading ReorderService here may build the service on the first selection change.
            this.ReorderService.SetSelectedItems(itemType.ToString(), validSelectedItems);
            this.OnPropertyChanged(nameof(this.AddTooltip));
            this.OnPropertyChanged(nameof(this.DeleteTooltip));
        }



        public IReorderService ReorderService
        {
            get
            {
                // Lazy creation means the service is only built once the table view model's
                // collections are first needed.
                if (this.reorderService == null)
                {
                    this.SetupReorderService();
                }

                return this.reorderService;
            }
        }

        /// <summary>
        /// Both commands are refreshed together because one selection change can affect each of
        /// them differently.
        /// </summary>
        private void RaiseCanExecuteCommand()
        {
            ((DelegateCommand)this.AddCommand).RaiseCanExecuteChanged();
            ((DelegateCommand)this.DeleteCommand).RaiseCanExecuteChanged();
        }

        private void SetupReorderService()
        {
            // These keys must match the strings passed at SetSelectedItems, for example
            // TableItemType.TableModel.ToString().
            var collections = new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>>
            {
                { TableItemType.TableVarParam.ToString(), this.tableViewModel.TableVariableParamCollection },
                { TableItemType.TableModel.ToString(), this.tableViewModel.TableModelCollection }
            };

            this.reorderService = new ReorderService(this.tableViewModel.Table, collections);
        }

        public ICommand AddCommand { get; }

        public string AddTooltip
        {
            get
            {
                // Variables are checked first, so the row tooltip wins when both kinds are
                // selected; DeleteTooltip checks models first instead.
                if (this.tableViewModel.SelectedHeaderVariables.Any())
                {
                    return TableResources.AddRowTooltip;
                }

                if (this.tableViewModel.SelectedHeaderModels.Any())
                {
                    return TableResources.AddColumnTooltip;
                }

                return TableResources.AddTooltip;
            }
        }

        public ICommand DeleteCommand { get; }

        public string DeleteTooltip
        {
            get
            {
                // Only deletable items count here, so a selection of undeletable models falls
                // through to the variable check and then the generic tooltip.
                if (this.tableViewModel.SelectedHeaderModels.Any(a => a.CanDelete))
                {
                    return TableResources.DeleteColumnTooltip;
                }

                if (this.tableViewModel.SelectedHeaderVariables.Any(a => a.CanDelete))
                {
                    return TableResources.DeleteRowTooltip;
                }

                return TableResources.DeleteTooltip;
            }
        }

        private void AddRowColumn()
        {
            // First is reached only when CanAddRowColumn has confirmed exactly one selected item.
            var selectedRow = this.tableViewModel.SelectedItems.First().TableItem;
            // A model adds a column through AddNewModel; any other item is treated as a variable
            // parameter and adds a row.
            if (selectedRow is ITableModel tableModel)
            {
                this.tableViewModel.Table.AddNewModel(tableModel);
            }
            else
            {
                this.tableViewModel.Table.AddNewVariableParameters((ITableVariableParameter)selectedRow);
            }
        }

        private bool CanAddRowColumn()
        {
            return this.tableViewModel.SelectedItems.Count() == 1;
        }

        private void DeleteRowColumn()
        {
            // The first item's type decides which RequestDelete overload runs, and the whole
            // selection is cast to that type.
            var selectedRow = this.tableViewModel.SelectedItems.First().TableItem;
            if (selectedRow is ITableModel)
            {
                this.tableViewModel.Table.RequestDelete(this.tableViewModel.SelectedItems.Select(a => a.TableItem).Cast<ITableModel>());
            }
            else
            {
                this.tableViewModel.Table.RequestDelete(this.tableViewModel.SelectedItems.Select(a => a.TableItem).Cast<ITableVariableParameter>());
            }
        }

        private bool CanDeleteRowColumn()
        {
            // The command is enabled as soon as one selected item can be deleted, even if others
            // cannot; all of them are still passed to RequestDelete.
            return this.tableViewModel.SelectedItems.Any(a => a.CanDelete);
        }

        public override void Dispose()
        {
            this.tableViewModel.PropertyChanged -= this.TableViewModelPropertyChanged;
            ((IDisposable)this.reorderService)?.Dispose();
            this.reorderService = null;

            base.Dispose();
        }
    }
}
