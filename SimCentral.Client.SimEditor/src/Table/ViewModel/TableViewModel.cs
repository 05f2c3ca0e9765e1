/*
 * Wraps one table as a grid view model: it re-raises the table's property changes through a
 * per-type name mapping, and it re-raises ItemStatus whenever the table's models or
 * variables/parameters collections change. Header selection is held as two lists, models and
 * variables; SetSelectedItems and ResetHeaderSelection keep at most one of them non-empty, and
 * SelectedItems joins them. Title and ExcludedVariablesParametersForExcelReport read from the
 * table and push edits back through the table's update calls instead of storing them here. Export
 * goes through ExportHelper with a fixed Excel option, passing this object as the export context.
 * Dispose undoes the constructor's three subscriptions and then clears Table.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using Newtonsoft.Json.Linq;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Grid;
using CommonConstants = SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
    public class TableViewModel : GridViewModel, ITableViewModel, IDisposable, IExportToFileContext
    {
        private bool isViewMode;
        /// <summary>
        /// Computed once for the type and shared by all instances; TablePropertyChanged looks up an
        /// incoming table property name here to find which of this view model's properties to
        /// re-raise.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping =
            NotificationObjectMapper.GetPropertiesMapping<TableViewModel>();

        private IEnumerable<IHeaderViewModel> selectedHeaderVariables;
        private IEnumerable<IHeaderViewModel> selectedHeaderModels;
        /// <summary>
        /// Static, so every table instance exports with the same option set; changing an entry
        /// would affect all of them.
        /// </summary>
        private static readonly Dictionary<string, string> options = new Dictionary<string, string>
        {
            ["ExportFormat"] = "Excel"
        };

        private readonly IClientDataModel clientDataModel;
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService displayMessageService;

        public ITable Table { get; set; }

        public bool CanEdit { get; set; }
        public ICommand ToggleViewModeCommand { get; set; }

        public IList<IHeaderViewModel> TableVariableParamCollection { get; set; }
        public IList<IHeaderViewModel> TableModelCollection { get; set; }

        public IEnumerable<IHeaderViewModel> SelectedHeaderModels
        {
            get
            {
                return selectedHeaderModels;
            }
            set
            {
                // SequenceEqual compares in order, so assigning the same items in the same order
                // raises nothing, while the same items in a different order count as a change; a
                // null value throws.
                if (!CollectionEquals(selectedHeaderModels, value))
                {
                    selectedHeaderModels = value;
                    OnPropertyChanged(nameof(SelectedHeaderModels));
                }
            }
        }
        public IEnumerable<IHeaderViewModel> SelectedHeaderVariables
        {
            get
            {
                return selectedHeaderVariables;
            }
            set
            {
                if (!CollectionEquals(selectedHeaderVariables, value))
                {
                    selectedHeaderVariables = value;
                    OnPropertyChanged(nameof(SelectedHeaderVariables));
                }
            }
        }

        public IAsyncCommand ExportToExcelCommand { get; }

        public TableViewModel(ITable table, IClientDataModel clientDataModel, IDispatcherInvoke dispatcherInvoke,
            IFileDialogService fileDialogService, ISystemEnvironment environment, IDisplayMessageService displayMessageService) : base(
            table, SimCentral.Client.ViewModel.Grid.GridType.Table)
        {

            // All six dependencies are checked before any field is set or any event is hooked, so
            // a failed check leaves no subscription on the table.
            table.ThrowIfNullArgument(nameof(table));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            dispatcherInvoke.ThrowIfNullArgument(nameof(dispatcherInvoke));
            fileDialogService.ThrowIfNullArgument(nameof(fileDialogService));
            environment.ThrowIfNullArgument(nameof(environment));
            displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));

            this.fileDialogService = fileDialogService;
            Environment = environment;
            this.displayMessageService = displayMessageService;
            this.clientDataModel = clientDataModel;
            DispatcherInvoke = dispatcherInvoke;

            Table = table;

            TableVariableParamCollection = new List<IHeaderViewModel>();
            TableModelCollection = new List<IHeaderViewModel>();
            
            // These handlers keep this object reachable from the table until Dispose removes them.
            Table.PropertyChanged += TablePropertyChanged;
            Table.TableModels.CollectionChanged += TableChildrenCollectionChanged;
            Table.TableVariableParameters.CollectionChanged += TableChildrenCollectionChanged;

            ToggleViewModeCommand = new DelegateCommand(ViewModeChange);

            ActionViewModel = new TableActionsViewModel(this);
            // Both selections start as empty arrays, not null, because CollectionEquals calls
            // SequenceEqual on the old value and SelectedItems concatenates both.
            selectedHeaderModels = Array.Empty<IHeaderViewModel>();
            selectedHeaderVariables = Array.Empty<IHeaderViewModel>();
            // The export command can run only when the table holds at least one model; the
            // condition is returned as an already completed task.
            ExportToExcelCommand = new AsyncRelayCommand(dispatcherInvoke, ExecuteExportToExcel,
                () => Task.FromResult(Table.TableModels.Count > 0));
        }

        /// <summary>
        /// Name of the exported file
        /// </summary>
        public string FileName => Table.Name;

        public IDispatcherInvoke DispatcherInvoke { get; }
        public ISystemEnvironment Environment { get; }

        /// <summary>
        /// ExportHelper receives this object as its context; the stream comes from the data access
        /// layer, keyed by simulation name, simulation type, table object id and table type.
        /// </summary>
        public Task<System.IO.Stream> ExportToFile(Dictionary<string, string> option) => clientDataModel.ClientDataAccess
                        .ExportSimObject(Table.SimName, Table.Sim.EOType, Table.ObjectId, Table.EOType, option);

        private Task ExecuteExportToExcel() => ExportHelper.ExecuteExport(this, fileDialogService, displayMessageService, options);

        private void ViewModeChange(object obj)
        {
            IsViewMode = !IsViewMode;
        }

        private void TablePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
        }

        private void TableChildrenCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Any change to either collection alters the counts or header names in ItemStatus, so
            // only that property is re-raised.
            OnPropertyChanged(nameof(ItemStatus));
        }

        /// <summary>
        /// Models come first, then variables.
        /// </summary>
        public override IEnumerable<IGridHeaderViewModel> SelectedItems => SelectedHeaderModels.Concat(SelectedHeaderVariables);

        public void SetSelectedItems(CommonConstants.TableItemType itemType, IEnumerable<IHeaderViewModel> selectedRecords)
        {
            selectedRecords.ThrowIfNullArgument(nameof(selectedRecords));
            // The other list is cleared first, so listeners never see both lists filled at once;
            // ToList takes a snapshot so later changes to the caller's sequence do not alter the
            // selection.
            if (itemType == CommonConstants.TableItemType.TableModel)
            {
                SelectedHeaderVariables = Array.Empty<IHeaderViewModel>();
                SelectedHeaderModels = selectedRecords.ToList();
            }
            else
            {
                SelectedHeaderModels = Array.Empty<IHeaderViewModel>();
                SelectedHeaderVariables = selectedRecords.ToList();
                
            }
        }

        public override void ResetHeaderSelection()
        {
            SelectedHeaderModels = Array.Empty<IHeaderViewModel>();
            SelectedHeaderVariables = Array.Empty<IHeaderViewModel>();
        }

        private static bool CollectionEquals (IEnumerable<IHeaderViewModel> oldSelectedRecords, IEnumerable<IHeaderViewModel> newSelectedRecords)
        {
            // Only the new value is checked; the old value is never null because the constructor
            // starts both selections empty.
            newSelectedRecords.ThrowIfNullArgument(nameof(newSelectedRecords));
            return oldSelectedRecords.SequenceEqual(newSelectedRecords);
        }

        /// <summary>
        /// Rebuilt on every read. With LayVariablesParametersAsRows true and 2 models and 3
        /// variables, rowHeaders holds the 2 model names and columnHeaders the 3 variable names;
        /// with it false the two swap.
        /// </summary>
        public JObject ItemStatus => JObject.FromObject(new
        {
            numberOfModels = Table.TableModels.Count,
            numberOfVariablesParameters = Table.TableVariableParameters.Count,
            rowHeaders = Table.LayVariablesParametersAsRows ? Table.TableModels.Select(a => a.Name) : Table.TableVariableParameters.Select(a => a.Name),
            columnHeaders = Table.LayVariablesParametersAsRows ? Table.TableVariableParameters.Select(a => a.Name) : Table.TableModels.Select(a => a.Name),
        });

        public bool IsViewMode
        {
            get { return isViewMode; }
            set
            {
                // Raises PropertyChanged on every assignment, even when the value is unchanged.
                isViewMode = value;
                OnPropertyChanged(nameof(IsViewMode));
            }
        }

        [DependsOn(nameof(Table.Title))]
        public string Title
        {
            get
            {
                return Table.Title;
            }
            set
            {
                // Only a different title is sent; the getter keeps returning the old title until
                // the table itself updates and the mapping re-raises Title.
                if (value != Table.Title)
                {
                    Table.UpdateTitle(value);
                }
            }
        }

        [DependsOn(nameof(Table.ExcludedVariablesParametersForExcelReport))]
        public string ExcludedVariablesParametersForExcelReport 
        {
            get
            {
                return Table.ExcludedVariablesParametersForExcelReport;
            }
            set
            {
                if (value != Table.ExcludedVariablesParametersForExcelReport)
                {
                    // This property's own name is passed as the key of the server update.
                    Table.UpdateValueOnServer(nameof(ExcludedVariablesParametersForExcelReport), value);
                }
            }
        }

        public void Dispose()
        {
            // The action view model is disposed first, while Table is still set, and Table is
            // cleared last so the unsubscriptions can still reach it.
            ActionViewModel.Dispose();
            Table.TableVariableParameters.CollectionChanged -= TableChildrenCollectionChanged;
            Table.TableModels.CollectionChanged -= TableChildrenCollectionChanged;
            Table.PropertyChanged -= TablePropertyChanged;
            Table = null;
        }
    }
}
