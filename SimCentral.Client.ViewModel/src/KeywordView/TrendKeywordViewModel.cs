/*
 * Shows a trend's time series as grid rows of variables, variable elements and parameters, and
 * keeps those rows in step with the trend's series collection. Selecting an object clears the
 * previous state; if the object is a Trend, monitoring starts and each series is looked up on a
 * background thread in the simulation's main flowsheet, then wrapped in a row view model.
 * Collection change events add or remove rows later, and series whose key is "Select" get a
 * property-change handler that retries the lookup. CleanUp bumps a generation counter so lookups
 * that finish after the selection changed discard their results. Preference changes are forwarded
 * to every row.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Linq;
using System;
using Ixvoto.Utilities;
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Base;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.Interfaces;
using SimCentral.Client.ViewModel.Parameters;
using SimCentral.Client.ViewModel.Variables;

namespace SimCentral.Client.ViewModel.KeywordView
{
    public class TrendKeywordViewModel : IxvotoViewModelBase, IKeywordViewItem, IPreferenceProcessor
    {
        private readonly IClientDataModel clientDataModel;
        private readonly IMonitoringService monitoringService;
        private Trend currentTrend;
        private readonly ObservableCollection<IGridDataItem> variableViewModels = new ObservableCollection<IGridDataItem>();
        /// <summary>
        /// Maps a series to the variable or variable element row built for it; parameter rows are
        /// not recorded here, so their removal falls back to matching by name.
        /// </summary>
        private readonly Dictionary<ITrendTimeSeries, IGridDataItem> seriesRows = new Dictionary<ITrendTimeSeries, IGridDataItem>();
        /// <summary>
        /// Incremented by every CleanUp; an add captures it before awaiting a lookup and drops its
        /// result if it changed, e.g. trend A loads under 3, the user selects trend B, CleanUp
        /// makes it 4, and A's late lookups see 3 != 4 and add nothing.
        /// </summary>
        private int loadGeneration;

        public TrendKeywordViewModel(IClientDataModel clientDataModel, IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof (clientDataModel), "");
            this.clientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
        }

        /// <summary>
        /// Empty while no trend is loaded.
        /// </summary>
        public string Name => this.currentTrend != null ? this.currentTrend.Name : string.Empty;

        public ObservableCollection<IGridDataItem> Variables => this.variableViewModels;

        public void ProcessPreferenceChanged(PreferencesChangedEventArguments args)
        {
            // Every row must implement IPreferenceProcessor, since the cast throws
            // InvalidCastException otherwise.
            foreach (var gridDataItem in this.variableViewModels)
                ((IPreferenceProcessor) gridDataItem).ProcessPreferenceChanged(args);
        }

        public void SimManagerItemSelectChangeEventHandler(object simObject)
        {
            // A null selection keeps the current trend; any other object clears the view first, so
            // selecting something that is not a Trend leaves it empty.
            if (simObject == null) return;
            this.CleanUp();
            // The returned task is not awaited, so this handler returns before the rows are
            // loaded; the generation check keeps a later selection from receiving this load's
            // rows.
            this.Initialize(simObject);
        }

        private async Task Initialize(object simObject)
        {
            this.currentTrend = simObject as Trend;

            if (this.currentTrend == null) return;
            // Subscribing before the initial load means series added during the load also raise
            // Add events; the seriesRows check stops them from producing a second variable row.
            this.currentTrend.TrendTimeSeriesCollection.CollectionChanged += TrendTimeSeriesCollectionCollectionChanged;
            // Paired with UnSubscribeTrends in CleanTrendTimeSeries.
            this.monitoringService.SetupMonitorForTrends(currentTrend);
            await this.PrepareAndLoadVariablesFromTrendTimeSeriesCollection(this.currentTrend);
        }

        /// <summary>
        /// Added series are resolved one after another, each awaited before the next starts; other
        /// actions such as Reset or Replace are ignored.
        /// </summary>
        private async void TrendTimeSeriesCollectionCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    var containerModels =
                        (this.currentTrend.Owner as IModel).SubModelRecursive(new List<IModel>());
                    foreach (var newItem in e.NewItems)
                        await this.ExtractAndAddTrendVariable(newItem as TrendTimeSeries, containerModels);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    foreach (var variable in e.OldItems)
                        await this.ExtractAndRemoveTrendVariable(variable as TrendTimeSeries);
                    break;
            }
        }

        private async Task PrepareAndLoadVariablesFromTrendTimeSeriesCollection(ITrend trend)
        {
            var containerModels =
                (this.currentTrend.Owner as IModel).SubModelRecursive(new List<IModel>());
            // All series are resolved concurrently, so rows are appended in the order their
            // lookups finish, which may differ from the collection's order.
            await Task.WhenAll(trend.TrendTimeSeriesCollection.Select(a => ExtractAndAddTrendVariable(a, containerModels)));
        }

        private async Task ExtractAndAddTrendVariable(ITrendTimeSeries item, IReadOnlyList<IModel> containerModels)
        {
            if (item == null)
                return;

            // The series is matched to a model by comparing its ModelObjectKey with each model's
            // ObjectId; a series with no matching model skips the input monitor but still gets a
            // row.
            var inputModel = containerModels.FirstOrDefault(t => t.ObjectId == item.ModelObjectKey);

            if (inputModel != null)
            {
                //workaround to get the variable's inputs! 
                this.monitoringService.SetupMonitorForModel(inputModel, IBrowseMonitors.InputElement, true);
            }

            // The handler retries the lookup on any property change of the series and is detached
            // in AddVariableViewModel once a lookup succeeds for the current generation.
            if (item.VariablePrimaryKey == "Select")
                item.PropertyChanged += this.TrendTimeSeriesPropertyChanged;

            await this.AddVariableAndParameter(item);
        }

        private async Task AddVariableAndParameter(ITrendTimeSeries item)
        {
            // A series with a ReferenceKey of zero or less gets no row.
            if (item.ReferenceKey <= 0L)
                return;
            // Only a "Variable" reference with a name becomes a variable row; every other series,
            // including a "Variable" with a null name, is treated as a parameter.
            if (item.ReferencesType == "Variable" && item.VariableName != null)
                await this.AddVariableViewModel(item);
            else
                await this.AddParameterViewModel(item);
        }

        private async Task AddVariableViewModel(ITrendTimeSeries item)
        {
            var generation = this.loadGeneration;
            var trendVariable = await this.ExtractTrendVariable(item);
            // Discards a lookup that finished after CleanUp ran, so rows of a previous trend never
            // reach the new one.
            if (generation != this.loadGeneration) return;

            if (trendVariable?.Sim == null) return;
            var variableViewModel = this.PrepareViewModelForTrendVariable(item, trendVariable);
            // A null view model means the series names an element the variable lacks; the key
            // check prevents a duplicate row when the initial load and a property change both
            // resolve the same series.
            if (variableViewModel != null && !this.seriesRows.ContainsKey(item))
            {
                this.seriesRows[item] = variableViewModel;
                this.variableViewModels.Add(variableViewModel);
            }
            item.PropertyChanged -= this.TrendTimeSeriesPropertyChanged;
        }

        private async Task AddParameterViewModel(ITrendTimeSeries item)
        {
            var generation = this.loadGeneration;
            var trendParameter = await this.ExtractTrendParameter(item);
            // Parameter rows are not recorded in seriesRows and are added without a duplicate
            // check.
            if (trendParameter == null || generation != this.loadGeneration)
                return;
            var parameterViewModel =
                new ParameterViewModel(trendParameter, this.clientDataModel, this.monitoringService);
            this.variableViewModels.Add(parameterViewModel);
        }

        private IGridDataItem PrepareViewModelForTrendVariable(
            ITrendTimeSeries trendTimeSeries,
            IVariable trendVariable)
        {
            IGridDataItem gridDataItem = null;
            if (trendTimeSeries.VariableElement != null)
            {
                // Elements are matched by name ignoring case; with no match the method returns
                // null and no row is added.
                var variableElement = trendVariable.VariableElements.FirstOrDefault(
                    e => e.Name.Equals(trendTimeSeries.VariableElement, StringComparison.OrdinalIgnoreCase));
                if (variableElement != null)
                    gridDataItem = new VariableElementViewModel(variableElement, this.clientDataModel,
                        this.monitoringService);
            }
            else
                gridDataItem = new VariableViewModel(trendVariable, this.clientDataModel, this.monitoringService);

            return gridDataItem;
        }

        private async void TrendTimeSeriesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var changedItem = sender as TrendTimeSeries;
            AssertUtilities.IsNotNull(changedItem);
            await this.AddVariableViewModel(changedItem);
        }
        /// <summary>
        /// Variables are looked up by VariableName, while parameters use VariablePrimaryKey.
        /// </summary>
        private async Task<IVariable> ExtractTrendVariable(ITrendTimeSeries item) =>
            await this.GetTrendVariable(item.VariableName);
        private async Task<IParameter> ExtractTrendParameter(ITrendTimeSeries item) =>
            await this.GetTrendParameter(item.VariablePrimaryKey);

        private async Task<IVariable> GetTrendVariable(string variablePrimaryKey)
        {
            // The simulation is read on the calling thread before the background work starts.
            ISimulation activeSimulation = this.currentTrend.Sim;
            return await Task.Run<IVariable>(()=>
            {
                IVariable variable = VariableReferenceViewModelMethods.GetVariable(activeSimulation.MainFlowsheet, variablePrimaryKey);
                int num = 0;
                // One lookup plus up to ten retries 50 ms apart: num goes 0 to 10 and the loop
                // stops when the check 10 < 10 fails, so it sleeps at most 500 ms before returning
                // null.
                while (num++ < 10 && variable == null)
                {
                    Thread.Sleep(50);
                    variable = VariableReferenceViewModelMethods.GetVariable(activeSimulation.MainFlowsheet, variablePrimaryKey);
                }
                return variable;
            });
        }
        private async Task<IParameter> GetTrendParameter(string parameterPrimaryKey)
        {
            ISimulation activeSimulation = this.currentTrend.Sim;
            return await Task.Run<IParameter>(()=>
            {
                // Same retry scheme as GetTrendVariable: at most ten retries and 500 ms of sleep.
                IParameter parameter = VariableReferenceViewModelMethods.GetParameter(activeSimulation.MainFlowsheet, parameterPrimaryKey);
                int num = 0;
                while (num++ < 10 && parameter == null)
                {
                    Thread.Sleep(50);
                    parameter = VariableReferenceViewModelMethods.GetParameter(activeSimulation.MainFlowsheet, parameterPrimaryKey);
                }
                return parameter;
            });
        }

        /// <summary>
        /// A row recorded for the series is removed; otherwise rows are matched by name,
        /// case-insensitively, so only the first row with that name is removed.
        /// </summary>
        private async Task ExtractAndRemoveTrendVariable(ITrendTimeSeries trendTimeSeries)
        {
            IGridDataItem vm = null;
            if (this.seriesRows.TryGetValue(trendTimeSeries, out vm))
                this.seriesRows.Remove(trendTimeSeries);
            else
            {
                var refObj = await GetReferenceObject(trendTimeSeries);
                if (refObj != null)
                    vm = this.variableViewModels.FirstOrDefault<IGridDataItem>(viewModel =>
                        viewModel.Name.Equals(refObj.Name, StringComparison.OrdinalIgnoreCase));
            }
            if (vm != null)
                this.variableViewModels.Remove(vm);
        }
        private async Task<ISimObject> GetReferenceObject(ITrendTimeSeries trendTimeSeries)
        {
            // Uses the same lookups as adding, so a removed series whose target no longer resolves
            // yields null and no row is removed.
            if (trendTimeSeries.ReferencesType == "Variable")
                return await this.ExtractTrendVariable(trendTimeSeries);
            return await this.ExtractTrendParameter(trendTimeSeries);
        }

        public override void CleanUp()
        {
            // Incremented even when no trend is loaded, so in-flight lookups are always
            // invalidated.
            this.loadGeneration++;
            if (this.currentTrend == null)
                return;
            base.CleanUp();
            // Must run before currentTrend is set to null, because it reads the trend to
            // unsubscribe.
            CleanTrendTimeSeries();
            this.variableViewModels.Clear();
            this.seriesRows.Clear();
            Variables.Clear();
            this.currentTrend = null;
        }

        private void CleanTrendTimeSeries()
        {
            // Ends the monitoring started by SetupMonitorForTrends; when the series collection is
            // null, the handler detachment below is skipped.
            monitoringService.UnSubscribeTrends(currentTrend);
            if (currentTrend.TrendTimeSeriesCollection == null)
                return;
            foreach (ITrendTimeSeries timeSeries in currentTrend.TrendTimeSeriesCollection)
                timeSeries.PropertyChanged -= TrendTimeSeriesPropertyChanged;
            currentTrend.TrendTimeSeriesCollection.CollectionChanged -= TrendTimeSeriesCollectionCollectionChanged;
        }
    }
}
