/*
 * Drives the editor view of one table: it holds the ITable, fetches its data from the server, and
 * offers commands to refresh, toggle view mode, export to Excel, and add or delete table models
 * and variable parameters. The table's TableModels and TableVariableParameters collections are
 * mirrored into the Models and VariableParameters header view-model lists, which a lazily built
 * reorder service works over. Each server call is wrapped in SetProgressBarState so the table dims
 * and disables while busy. A DispatcherTimer with a growing interval keeps raising LastRefresh on
 * the table. Dispose detaches the handlers the constructor attaches to the table.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.NotificationObjects;
using static Ixvoto.Utilities.Utilities.Extensions;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel;
using SimCentral.Client.ViewModel.Interfaces;

namespace SimCentral.Client.SimEditor.Table.ViewModel
{
public class StaticTableViewModel : NotificationObjectMapper, IDisposable, IExportToFileContext
{
    #region Fields
    private bool isEnabled = true;
    private bool isViewMode;
    /// <summary>
    /// Starts at 1 s and doubles on each tick. RefreshTable stops it once a fetch completes, and
    /// ResetTimer restarts it at 1 s.
    /// </summary>
    private readonly DispatcherTimer timer = new DispatcherTimer();
    /// <summary>
    /// Built once per type in the static constructor by reflection over this class.
    /// TablePropertyChanged uses it to relay the table's property changes to this view model.
    /// </summary>
    private static readonly Dictionary<string, List<string>> PropertiesMapping;
    private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

    private IClientDataModel clientDataModel;
    private readonly IFileDialogService fileDialogService;
    private readonly IDisplayMessageService displayMessageService;
    /// <summary>
    /// Shared by all instances and passed unchanged to ExportHelper by the Excel export command.
    /// </summary>
    private static readonly Dictionary<string, string> options;
    private IReorderService reorderService;
    private Visibility progressBarVisibility;
    private double opacity;
    #endregion

    /// <summary>
    /// Built on first read, after the constructor has filled Models and VariableParameters. The
    /// service gets those same list objects, so later additions and removals in the handlers reach
    /// it.
    /// </summary>
    public IReorderService ReorderService
    {
        get
        {
            if(reorderService == null)
            {
                SetupReorderService();
            }
            return reorderService;
        }
    }

    public string FileName => Table.Name;
    public IDispatcherInvoke DispatcherInvoke { get; }
    public ISystemEnvironment Environment { get; }
    public IAsyncCommand ExportToExcelCommand { get; private set; }
    public ICommand AddCommand { get; }

    #region Proprties

    public Visibility ProgressBarVisibility
    {
        get => progressBarVisibility;
        set => SetProperty(ref progressBarVisibility, value);
    }
    public bool IsEnabled
    {
        get => isEnabled;
        set => SetProperty(ref isEnabled, value);
    }

    public double Opacity
    {
        get => opacity;
        set => SetProperty(ref opacity, value);
    }

    public ICommand DeleteCommand { get; }

    public ObservableCollection<ITableItem> SelectedTableItems { get; set; }
    public List<StaticTableHeaderViewModel> Models { get; set; }
    public List<StaticTableHeaderViewModel> VariableParameters { get; set; }

    public bool IsViewMode
    { 
        get => isViewMode; 
        set{
            isViewMode = value;
            OnPropertyChanged("IsViewMode");
        }
    }

    public ITable Table { get; set; }

    public ICommand RefreshTableCommand { get; set; }

    public ICommand ToggleViewModeCommand { get; set; }

    /// <summary>
    /// The attribute names the table property whose change is relayed to this one through
    /// PropertiesMapping. The getter reads straight from Table, so no local copy exists.
    /// </summary>
    [DependsOn("Title")]
    public string Title
    {
        get => Table.Title;
        set
        {
            // The table is only updated when the value differs, so re-setting the same title from
            // the view causes no update call.
            if(value != Table.Title){
                Table.UpdateTitle(value);
            }
        }
    }
    [DependsOn("TableRemovedRows")]
    public string TableRemovedRows
    {
        get => Table.TableRemovedRows;
        set
        {
            if(value != Table.TableRemovedRows){
                // The view-model property name is passed as the key, so it must match the table's
                // property name.
                Table.UpdateValueOnServer(nameof(TableRemovedRows), value);
            }
        }
    }
    [DependsOn("ExcludedVariablesParametersForExcelReport")]
    public string ExcludedVariablesParametersForExcelReport
    {
        get => Table.ExcludedVariablesParametersForExcelReport;
        set
        {
            if(value != Table.ExcludedVariablesParametersForExcelReport){
                
                Table.UpdateValueOnServer(nameof(ExcludedVariablesParametersForExcelReport), value);
            }
        }
    }

    /// <summary>
    /// Two fixed header entries, a variable-parameter Name and a model Units, each with index and
    /// SequenceId 0. CanDeleteRowColumn compares against them so that neither can be deleted on its
    /// own.
    /// </summary>
    public List<ITableItem> StaticHeaderTableItems { get; set; }

    #endregion Proprties


    /// <summary>
    /// Display state is set before the null checks. After that, Table must be assigned before
    /// RefreshTable, which reads it.
    /// </summary>
    public StaticTableViewModel(ITable table, IClientDataModel clientDataModel, IFileDialogService fileDialogService, IDispatcherInvoke dispatcherInvoke, ISystemEnvironment environment, IDisplayMessageService displayMessageService){
        
        // Set default properties in constructor so progress spinner and opacity of table reacts dynamically.
        IsEnabled = true;
        ProgressBarVisibility = Visibility.Collapsed;
        Opacity = 1;

        // Set on the field, so no change notification is raised at construction.
        isViewMode = true;

        table.ThrowIfNullArgument(nameof(table));
        clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
        dispatcherInvoke.ThrowIfNullArgument(nameof(dispatcherInvoke));
        fileDialogService.ThrowIfNullArgument(nameof(fileDialogService));
        environment.ThrowIfNullArgument(nameof(environment));
        displayMessageService.ThrowIfNullArgument(nameof(displayMessageService));

        Table = table;

        Table.PropertyChanged += TablePropertyChanged;

        this.clientDataModel = clientDataModel;
        this.fileDialogService = fileDialogService;
        this.displayMessageService = displayMessageService;

        DispatcherInvoke = dispatcherInvoke;
        Environment = environment;

      
        // The returned task is not awaited. The spinner shows and the constructor carries on while
        // the fetch runs.
        RefreshTable();
        
        RefreshTableCommand = new DelegateCommand(() => {
            RefreshTable();
            return;
        }, () => {
            return true;
        });

        ToggleViewModeCommand = new DelegateCommand(_ => {
            IsViewMode = !IsViewMode;
        });

        // The timer starts after the first refresh has been requested. The first tick comes about
        // 1 s later unless the fetch finishes first and stops it.
        timer.Interval = TimeSpan.FromMilliseconds(1000);
        timer.Tick += TimerTick;
        timer.Start();
   
        // Export can run only while the table has at least one model.
        ExportToExcelCommand = new AsyncRelayCommand(dispatcherInvoke,
            ExecuteExportToExcel, () => Task.FromResult(Table.TableModels.Count > 0));

        SelectedTableItems = new ObservableCollection<ITableItem>();
        // Enabled only for a single selection. The task AddRowColumn returns is not awaited by the
        // command.
        AddCommand = new DelegateCommand<object>(() => AddRowColumn(),CanAddRowColumn);
        DeleteCommand = new DelegateCommand(DeleteRowColumn, CanDeleteRowColumn);
        Models = new List<StaticTableHeaderViewModel>();
        VariableParameters = new List<StaticTableHeaderViewModel>();
        StaticHeaderTableItems = new List<ITableItem>()
        {
            // For indexing purposes = 0, as table variable parameter - index will always be 0
            new TableVariableParameter(0, TableResources.Name, string.Empty) { SequenceId = 0 },
            // For indexing purposes = 0, as table model - index will always be 0
            new TableModel(0, TableResources.Units){ SequenceId = 0 }
        };
        // The lists are seeded from the current collections before the change handlers are
        // attached. The handlers' Any checks then stop items already seeded from being added
        // twice.
        SetUpModelVaribleViewModelsForReorderService();
        Table.TableModels.CollectionChanged += TableModelsCollectionChanged;
        Table.TableVariableParameters.CollectionChanged += TableVariableParametersCollectionChanged;
    }

    private void SetUpModelVaribleViewModelsForReorderService()
    {
        foreach( var model in Table.TableModels)
        {
            Models.Add(new StaticTableHeaderViewModel(model));
        }

        foreach(var variableParameter in Table.TableVariableParameters)
        {
            VariableParameters.Add(new StaticTableHeaderViewModel(variableParameter));
        }
    }

    /// <summary>
    /// Each tick doubles the interval before raising LastRefresh. Uninterrupted, the gaps run 1 s,
    /// 2 s, 4 s, 8 s.
    /// </summary>
    private void TimerTick(object sender, EventArgs e) {
        timer.Interval = TimeSpan.FromTicks(timer.Interval.Ticks *2);
        Table.OnPropertyChanged(nameof(Table.LastRefresh));
    }

    /// <summary>
    /// Dims and disables the table during the fetch, then stops the timer and restores full
    /// opacity. If the fetch throws, the busy state stays on.
    /// </summary>
    private async Task RefreshTable() {
        SetProgressBarState(Visibility.Visible, false, 0.7);
        await Table.SendRequestToServerToFetchTableData();
        timer.Stop();
        SetProgressBarState(Visibility.Collapsed, true, 1);
    }

    /// <summary>
    /// The mappings depend only on the type, so they are computed once and shared by all instances.
    /// </summary>
    static StaticTableViewModel()
    {
        PropertiesMapping = GetPropertiesMapping<StaticTableViewModel>();
        MethodsMapping = GetMethodsMapping<StaticTableViewModel>();
        options = new Dictionary<string, string>
        { { "ExportFormat", "Excel"} };

    }

    /// <summary>
    /// Each table change is relayed as both a mapped property notification and a mapped method
    /// call, such as ResetTimer for TableDataJsonString.
    /// </summary>
    private void TablePropertyChanged(object sender, PropertyChangedEventArgs e)
    {
        MappedPropertyChanged(PropertiesMapping, e);
        MappedMethodInvoke(MethodsMapping, e);
    }

    /// <summary>
    /// Passes this instance as the export context, so ExportHelper obtains the stream through
    /// ExportToFile.
    /// </summary>
    private Task ExecuteExportToExcel() 
    {  
        return ExportHelper.ExecuteExport(this, fileDialogService, displayMessageService, options);
    }

    /// <summary>
    /// Items are added one at a time in selection order. Items that are neither a model nor a
    /// variable parameter are skipped. CanAddRowColumn limits the selection to one item, so the
    /// loop normally runs once.
    /// </summary>
    private async Task AddRowColumn()
    {
        SetProgressBarState(Visibility.Visible, false, 0.7);
        foreach(var tableItem in SelectedTableItems)
        {
            if(tableItem is ITableModel model)
            {
                await Table.AddNewModel(model);
            }
            else if (tableItem is ITableVariableParameter variableParameter) 
            {
                await Table.AddNewVariableParameters(variableParameter);
            }
        }
        SetProgressBarState(Visibility.Collapsed, true, 1);

    }

    private bool CanAddRowColumn()
    {
        return SelectedTableItems.Count == 1;
    }

    /// <summary>
    /// ToList takes a snapshot before SelectedTableItems is cleared. The delete methods use their
    /// list again after awaiting the server, by which time the selection is already empty.
    /// </summary>
    private void DeleteRowColumn()
    {
        var models = SelectedTableItems.OfType<ITableModel>().ToList();
        var variableParameters = SelectedTableItems.OfType<ITableVariableParameter>().ToList();
        DeleteTableItems(models, variableParameters);
        ReorderService.ClearSelectedItems();
        SelectedTableItems.Clear();
    }

    /// <summary>
    /// Models take priority. If the selection holds both kinds, only the models are deleted in this
    /// call.
    /// </summary>
    private void DeleteTableItems(IEnumerable<ITableModel> models, IEnumerable<ITableVariableParameter> variableParameters)
    {
        if (models.Any()) { DeleteModels(models); return; }
        if (variableParameters.Any()) { DeleteVariableParameters(variableParameters); return; }
    }

    /// <summary>
    /// The local header view models are removed only after the server call returns, and only then
    /// is the busy state cleared.
    /// </summary>
    private async void DeleteVariableParameters(IEnumerable<ITableVariableParameter> variableParameters)
    {
        SetProgressBarState(Visibility.Visible, false, 0.7);
        await Table.RequestDelete(variableParameters);
        SetProgressBarState(Visibility.Collapsed, true, 1);
        RemoveFromCollection(VariableParameters, variableParameters);
    }
    private async void DeleteModels(IEnumerable<ITableModel> models)
    {
        SetProgressBarState(Visibility.Visible, false, 0.7);
        await Table.RequestDelete(models);
        SetProgressBarState(Visibility.Collapsed, true, 1);
        RemoveFromCollection(Models, models);
    }

    /// <summary>
    /// Removes every header view model whose item equals one of the given items. Items with no
    /// match are ignored.
    /// </summary>
    private void RemoveFromCollection(List<StaticTableHeaderViewModel> tableHeaderViewModels, IEnumerable<ITableItem> tableItems)
    {
        foreach(var model in tableItems)
        {
            tableHeaderViewModels.RemoveAll(a => a.TableItem.Equals(model));
        }
    }

    /// <summary>
    /// One selected item can be deleted unless it is one of the two static header entries. Two or
    /// more selected items are always deletable, and an empty selection never is.
    /// </summary>
    private bool CanDeleteRowColumn()
    {
        if (SelectedTableItems.Count == 1) return !StaticHeaderTableItems.Any(a => a.Equals(SelectedTableItems.First()));
        if (SelectedTableItems.Count > 1) return true;
        return false;
    }

    /// <summary>
    /// Only the first entry of NewItems or OldItems is handled, so a multi-item change mirrors just
    /// one item. Every handled action then refetches the table.
    /// </summary>
    private async void TableVariableParametersCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
         switch (e.Action)
         {
             case NotifyCollectionChangedAction.Add:
                var addedVariableParameter = (ITableVariableParameter)e.NewItems[0];

                // The check prevents a duplicate when the item was already seeded.
                if (!VariableParameters.Any(a => a.TableItem.Equals(addedVariableParameter)))
                {
                    VariableParameters.Add(new StaticTableHeaderViewModel(addedVariableParameter));

                }
                await RefreshTable().ConfigureAwait(false);
                break;
            case NotifyCollectionChangedAction.Remove:
                 var removedVariableParameter = (ITableVariableParameter)e.OldItems[0];
                var vModel = VariableParameters.FirstOrDefault(a => a.TableItem.Equals(removedVariableParameter));
                if (vModel != null)
                {
                    VariableParameters.Remove(vModel);
                }

                await RefreshTable().ConfigureAwait(false);
                break;
             // A reset does not rebuild VariableParameters. It only triggers a refetch.
             case NotifyCollectionChangedAction.Reset:
                await RefreshTable().ConfigureAwait(false);
                break;
         }
    }

    /// <summary>
    /// Mirrors TableModels into Models the same way the variable-parameter handler does, including
    /// handling only the first item.
    /// </summary>
    private async void TableModelsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
        switch (e.Action)
        {
            case NotifyCollectionChangedAction.Add:
                var addedModel = (ITableModel)e.NewItems[0];

                if (!Models.Any(a => a.TableItem.Equals(addedModel)))
                {
                    Models.Add(new StaticTableHeaderViewModel(addedModel));

                }
                await RefreshTable().ConfigureAwait(false);
                break;
            case NotifyCollectionChangedAction.Remove:
                var removedModel = (ITableModel)e.OldItems[0];
                var vModel = Models.FirstOrDefault(a => a.TableItem.Equals(removedModel));
                if (vModel != null)
                {
                    Models.Remove(vModel);
                }

                await RefreshTable().ConfigureAwait(false);
                break;
            case NotifyCollectionChangedAction.Reset:
                await RefreshTable().ConfigureAwait(false);
                break;
        }
    }

    /// <summary>
    /// Reached through the method mapping when the table's TableDataJsonString changes. It restarts
    /// the LastRefresh cycle from 1 s.
    /// </summary>
    [ExcludeFromCodeCoverage]
    [DependsOn("TableDataJsonString")]
    public void ResetTimer() {
        timer.Interval = TimeSpan.FromMilliseconds(1000);
        timer.Start();
    }

    /// <summary>
    /// The keys TableVarParam and TableModel name the two groups the service reorders
    /// independently.
    /// </summary>
    private void SetupReorderService()
    {
        var Groups = new Dictionary<string, IEnumerable<IReorderServiceCollectionItem>> {
                    { "TableVarParam", VariableParameters },
                    { "TableModel", Models },
        };
        reorderService = new ReorderService(Table, Groups);
    }

    /// <summary>
    /// Identifies the table on the server by sim name, sim type, object id and table type, and
    /// forwards the export options.
    /// </summary>
    public Task<Stream> ExportToFile(Dictionary<string, string> option)
    {
        return clientDataModel.ClientDataAccess.ExportSimObject(Table.SimName,
            Table.Sim.EOType, Table.ObjectId, Table.EOType, option);
    }

    /// <summary>
    /// The result keeps the order of Models, not the order in which items were selected.
    /// </summary>
    public List<StaticTableHeaderViewModel> GetSelectedTableViewModels()
    {
        var selectedTables = Models.Where(a => SelectedTableItems.Contains(a.TableItem));
        return selectedTables.ToList();
    }

    public List<StaticTableHeaderViewModel> GetSelectedTableVariableViewModels()
    {
        var selectedTables = VariableParameters.Where(a => SelectedTableItems.Contains(a.TableItem));
        return selectedTables.ToList();
    }

    /// <summary>
    /// Callers use (Visible, false, 0.7) while busy and (Collapsed, true, 1) when idle.
    /// </summary>
    public void SetProgressBarState(Visibility visibility, bool isTableEnabled, double opacity)
    {
        ProgressBarVisibility = visibility;
        IsEnabled = isTableEnabled;
        Opacity = opacity;
    }

    /// <summary>
    /// Detaching the three handlers releases the table's references to this instance. Stopping the
    /// timer and removing its handler ends the LastRefresh ticks.
    /// </summary>
    public void Dispose()
    {
        Table.TableVariableParameters.CollectionChanged -= TableVariableParametersCollectionChanged;
        Table.TableModels.CollectionChanged -= TableModelsCollectionChanged;
        Table.PropertyChanged -= TablePropertyChanged;
        RefreshTableCommand = null;
        ToggleViewModeCommand = null;
        ExportToExcelCommand = null;
        Table = null;
        this.timer.Stop();
        this.timer.Tick -= TimerTick;
    }
}
}
