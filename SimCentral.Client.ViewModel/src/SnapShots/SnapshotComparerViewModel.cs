/*
 * Keeps a pane that compares a saved snapshot against the active simulation, letting the user tick
 * rows and apply the chosen values back. The constructor takes the simulation and snapshot from
 * the editor context, subscribes to model events and starts the first comparison. Each option
 * change sends a new request to snapshotComparerManager. The returned JSON is loaded into
 * SnapshotCompareResults on the dispatcher, and ticked row names are kept in a cache so a reload
 * can re-tick them. A DispatcherTimer with a growing interval re-raises LastRefresh until the next
 * load, and CleanUp undoes the subscriptions and the timer.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices.UILayout;
using SimCentral.Client.Utilities;
using SimCentral.Client.ViewModel.Helpers;
using SimCentral.Client.ViewModel.Interfaces;
using Infragistics.Windows.DockManager;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using Newtonsoft.Json;
using SimCentral.Client.DataServices.DataModel.SimulationExtensions;
using Syncfusion.Linq;


namespace SimCentral.Client.ViewModel.SnapShots
{
    public class SnapshotComparerViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// Builds the property-name and method maps once per type; GenericModelPropertyChanged uses
        /// them to forward change notifications and to call the methods marked with DependsOn.
        /// </summary>
        static SnapshotComparerViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<SnapshotComparerViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<SnapshotComparerViewModel>();
        }

        public SnapshotComparerViewModel(IMainLayoutViewModel mainLayoutViewModel,
            ISharedPaneManagerServices paneManagerService, IDispatcherInvoke dispatcher, ISnapshotComparerManager snapshotComparerManager)
        {
            this.mainLayoutViewModel = mainLayoutViewModel;
            this.paneManagerService = paneManagerService;
            this.snapshotComparerManager = snapshotComparerManager;
            // Both mismatch kinds and unmatched items start included and calculated items start
            // excluded; these values go into the first request at the end of the constructor.
            this.isSpecificationMismatchOpted = true;
            this.isSpecificationValueMismatchOpted = true;
            this.canShowUnmatchedItems = true;
            this.canShowCalculatedItems = false;
            this.toleranceValue = DefaultTolerance;
            this.dispatcher = dispatcher;

            SnapshotCompareResults = new ObservableCollection<SnapshotCompareResultViewModel>();
            FilterManager = new SnapshotComparerFilterManager(this);
            ApplySnapshotCommand = new AsyncRelayCommand(dispatcher, ExecuteApplySnapshotCommand, () => Task.FromResult(true));

            // Refresh reruns the same comparison as an option change; neither command ever reports
            // that it cannot run.
            RefreshSnapshotCompareResultsCommand = new AsyncRelayCommand(dispatcher, SendUOWAndGetResult, ()=> Task.FromResult(true));
            timer.Interval = TimeSpan.FromMilliseconds(1000.0);
            timer.Tick += TimerTick;
            timer.Start();

            // The simulation is captured once here, so EditorContext, which is derived from it,
            // refers to this simulation until CleanUp clears it.
            activeSimulation = this.mainLayoutViewModel.SelectedSimViewModel.RelatedSimulation;
            Snapshot = EditorContext.SelectedSnapshotBeingCompared;
            InitializeEvents();
            // Kicks off the first comparison without awaiting; LastRequest keeps the task so
            // callers can await or inspect it.
            LastRequest = SendUOWAndGetResult();
        }

        private void InitializeEvents()
        {
            // The main layout and the editor context share one handler, which routes by property
            // name through the static maps.
            mainLayoutViewModel.PropertyChanged += GenericModelPropertyChanged;
            activeSimulation.Snapshots.CollectionChanged += SnapshotsCollectionChanged;
            EditorContext.PropertyChanged += GenericModelPropertyChanged;
        }

        /// <summary>
        /// Reached through MethodsMapping when a watched source raises
        /// SelectedSnapshotBeingCompared, so picking another snapshot retitles the pane and reruns
        /// the comparison.
        /// </summary>
        [DependsOn("SelectedSnapshotBeingCompared")]
        public void EditorContextPropertyChanged()
        {
            Snapshot = EditorContext.SelectedSnapshotBeingCompared;
            OnPropertyChanged("PaneTitle");
            LastRequest = SendUOWAndGetResult();
        }

        private void ResetTimer()
        {
            // Restores the one-second interval that TimerTick keeps doubling.
            timer.Interval = TimeSpan.FromMilliseconds(1000.0);
            timer.Start();
        }

        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            MappedPropertyChanged(PropertiesMapping, args);
            MappedMethodInvoke(MethodsMapping, args);
        }

        /// <summary>
        /// Only CanApply changes matter here, and the cache is keyed by row Name, so a row's ticked
        /// state survives a reload. Both true and false go through this method, but null removes
        /// the name just like false.
        /// </summary>
        private void UpdateSelectedVariableParameterCache(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "CanApply")
            {
                var snapshotCompareResultViewModel = (SnapshotCompareResultViewModel)sender;
                if (snapshotCompareResultViewModel.CanApply == true)
                {
                    AddVariableParameterToCache(snapshotCompareResultViewModel.Name);
                }
                else
                {
                    selectedVariableParametersCache.Remove(snapshotCompareResultViewModel.Name);
                }
                // Recomputes the header's tri-state check after a single row changes.
                SnapshotCompareResultPropertyChanged();
            }
        }

        private void AddVariableParameterToCache(string variableParameterName)
        {
            // Guards against duplicate names, since Remove would only drop the first copy.
            if (!selectedVariableParametersCache.Contains(variableParameterName))
            {
                selectedVariableParametersCache.Add(variableParameterName);
            }
        }

        private async Task SendUOWAndGetResult()
        {
            ResetFilterAndProgressbar();
            // ConfigureAwait(false) lets the code after this await run off the UI thread, so
            // collection changes below go through the dispatcher.
            var compareResult = await snapshotComparerManager.CompareSnapshot(Snapshot.Name, ToleranceValue, IsSpecificationValueMismatchOpted, IsSpecificationMismatchOpted, CanShowUnmatchedItems, CanShowCalculatedItems).ConfigureAwait(false);
            await RefreshResultsAndProgressBar(compareResult).ConfigureAwait(true);
            // The header state is recomputed on the dispatcher after the rows are replaced,
            // because it reads the new collection.
            await dispatcher.ExecuteAsync(UpdateApplyFilterState).ConfigureAwait(true);
        }

        private void UpdateApplyFilterState()
        {
            var validVariableParameters = SnapshotCompareResults.Where(IsValidVariableParameter);
            // Tri-state over valid rows only: none gives false, all ticked gives true, all
            // unticked gives false, and a mix gives null. For example, three valid rows with two
            // ticked give null.
            applyFilter = !validVariableParameters.Any() ? false : validVariableParameters.All(a => a.CanApply.Equals(true)) ? true :
                validVariableParameters.All(a => a.CanApply.Equals(false)) ? false : new bool?();
            OnPropertyChanged("ApplyFilter");
        }

        private bool IsValidVariableParameter(SnapshotCompareResultViewModel snapshotCompareResultViewModel)
        {
            // Because && binds tighter than ||, this reads ((SimulationValue or Model present) and
            // SnapshotSpecification) or SimulationSpecification. A row with
            // SimulationSpecification set is valid even when both SimulationValue and Model are
            // null.
            return ((snapshotCompareResultViewModel.SnapshotCompareResult.SimulationValue != null || snapshotCompareResultViewModel.SnapshotCompareResult.Model != null)
                && snapshotCompareResultViewModel.SnapshotCompareResult.SnapshotSpecification || snapshotCompareResultViewModel.SnapshotCompareResult.SimulationSpecification);
        }

        private void SnapshotCompareResultPropertyChanged()
        {
            // While the ApplyFilter setter is pushing its value to each row, recomputing from a
            // half-updated list would overwrite applyFilter partway through with null.
            if (isApplyFilterChanged)
            {
                return;
            }
            UpdateApplyFilterState();
        }

        public SnapshotComparerFilterManager FilterManager { get; private set; }

        /// <summary>
        /// Resolved on every access from activeSimulation, so it must not be read after CleanUp
        /// sets that field to null.
        /// </summary>
        private ISnapshotComparerContext EditorContext => SnapshotContextHelper.GetSnapshotCompareContext(activeSimulation);

        public ISnapshot Snapshot { get; private set; }

        public ObservableCollection<SnapshotCompareResultViewModel> SnapshotCompareResults { get; }

        public string PaneTitle
        {
            get
            {
                // For a snapshot named S1 in some mode and solved, this joins the resource labels
                // with S1, the mode and "Solved", using two spaces between sections.
                var baseHeader = StringResources.SnapshotHeader + " "+ StringResources.SnapshotHeaderName + " " + Snapshot.Name +
                       "  " + StringResources.SnapshotHeaderMode + " " + Snapshot.SimulationMode +
                         "  " + StringResources.SnapshotHeaderState + " " + (Snapshot.IsSolved ? "Solved" : "Not Solved");
                return baseHeader;
            }
        }

        public AsyncRelayCommand ApplySnapshotCommand { get; private set; }

        public AsyncRelayCommand RefreshSnapshotCompareResultsCommand { get; set; }

        public string ModelFilter
        {
            get => modelFilter;
            // Filter text changes only re-filter the loaded rows through FilterManager; they send
            // no new request.
            set { if (SetProperty(ref modelFilter, value)) FilterManager.ApplyModelFilter(); }
        }

        public string NameFilter
        {
            get => nameFilter;
            set { if (SetProperty(ref nameFilter, value)) FilterManager.ApplyNameFilter(); }
        }

        public bool? ApplyFilter
        {
            get => applyFilter;
            set
            {
                // SetProperty returns false for an unchanged value, so choosing the same state
                // again does not touch the rows. The flag is raised around the loop so that row
                // notifications do not recompute this value.
                if (SetProperty(ref applyFilter, value))
                {
                    isApplyFilterChanged = true;
                    UpdateCheckStatusForResults(value);
                    isApplyFilterChanged = false;
                }
            }
        }

        public string UnitsFilter
        {
            get => unitsFilter;
            set { if (SetProperty(ref unitsFilter, value)) FilterManager.ApplyUnitsFilter(); }
        }

        public string DifferenceValueFilter
        {
            get => differenceValueFilter;
            set { if (SetProperty(ref differenceValueFilter, value)) FilterManager.ApplyDifferenceValueFilter(); }
        }

        public double ToleranceValue
        {
            get => toleranceValue;
            // Every option setter below starts a fresh comparison when its value changes, and
            // LastRequest is replaced with the newest task.
            set { if (SetProperty(ref toleranceValue, value)) LastRequest = SendUOWAndGetResult(); }
        }

        public bool IsSpecificationMismatchOpted
        {
            get => isSpecificationMismatchOpted;
            set { if (SetProperty(ref isSpecificationMismatchOpted, value)) LastRequest = SendUOWAndGetResult(); }
        }

        public bool CanShowUnmatchedItems
        {
            get => canShowUnmatchedItems;
            set { if (SetProperty(ref canShowUnmatchedItems, value)) LastRequest = SendUOWAndGetResult(); }
        }

        public bool CanShowCalculatedItems
        {
            get => canShowCalculatedItems;
            set { if (SetProperty(ref canShowCalculatedItems, value)) LastRequest = SendUOWAndGetResult(); }
        }

        public bool IsSpecificationValueMismatchOpted
        {
            get => isSpecificationValueMismatchOpted;
            set { if (SetProperty(ref isSpecificationValueMismatchOpted, value)) LastRequest = SendUOWAndGetResult(); }
        }

        public Visibility ProgressBarVisibility
        {
            get => progressBarVisibility;
            set => SetProperty(ref progressBarVisibility, value);
        }

        public bool AreDifferencesExist
        {
            get => areDifferencesExist;
            private set => SetProperty(ref areDifferencesExist, value);
        }

        /// <summary>
        /// Is also true when the list is empty, since All over no items returns true. It is
        /// re-raised by hand after each load because it is computed.
        /// </summary>
        public bool AreAllOrphanResults => SnapshotCompareResults.All(a => !IsValidVariableParameter(a));

        public DateTime LastRefresh
        {
            get => lastRefresh;
            private set => SetProperty(ref lastRefresh, value);
        }

        public Task LastRequest { get; private set; }

        private void UpdateCheckStatusForResults(bool? value)
        {
            // Null, true and false are all pushed to valid rows only; rows that fail
            // IsValidVariableParameter keep their own CanApply.
            var validVariableParameters = SnapshotCompareResults.Where(IsValidVariableParameter);
            foreach (var validVariableParameter in validVariableParameters)
            {
                validVariableParameter.CanApply = value;
            }
        }

        private void SnapshotsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Closes the pane only when a removed snapshot is the one being compared; other
            // removals and other actions are ignored.
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems.Cast<ISnapshot>().Any(a => a == EditorContext.SelectedSnapshotBeingCompared))
            {
                CloseSnapshotComparer();
            }
        }

        /// <summary>
        /// Because this depends on SelectedSimViewModel, switching the selected simulation in the
        /// main layout also closes the comparer.
        /// </summary>
        [DependsOn("SelectedSimViewModel")]
        public void CloseSnapshotComparer()
        {
            CleanUpSnapshotCompareResults();
            paneManagerService.HidePane("SnapshotCompareView");
        }

        private async Task ExecuteApplySnapshotCommand()
        {
            // The ticked names are read before anything else in this method, because the reload
            // further down replaces the rows they come from.
            var selectedVariableParameters = GetSelectedVariablesAndParametersString();
            ResetFilterAndProgressbar();
            // Asks the simulation not to show its undo balloon for the changes this apply makes.
            activeSimulation.GetUndoRedoBalloonInfo().CanSuppressShowingUndoBalloonMessage = true;

            var result = await snapshotComparerManager.ApplySnapshot(Snapshot.Name, IsSpecificationMismatchOpted, IsSpecificationValueMismatchOpted,
                CanShowUnmatchedItems, CanShowCalculatedItems, ToleranceValue, selectedVariableParameters).ConfigureAwait(false);
            // The apply call returns the same JSON shape as a comparison, so the grid is rebuilt
            // from it directly.
            await RefreshResultsAndProgressBar(result).ConfigureAwait(true);
            await dispatcher.ExecuteAsync(UpdateApplyFilterState).ConfigureAwait(true);
        }

        private async Task RefreshResultsAndProgressBar(string result)
        {
            // A null or empty result means nothing to show: the rows are cleared and
            // AreDifferencesExist falls back to false. Otherwise the true set by
            // ResetFilterAndProgressbar remains.
            if (!string.IsNullOrEmpty(result))
            {
                await dispatcher.ExecuteAsync(() =>
                {
                    // Clear and load run in one dispatcher call, so the rows are replaced in a
                    // single step on the UI thread.
                    CleanUpSnapshotCompareResults();
                    LoadSnapshotCompareResults(result);
                }).ConfigureAwait(true);
            }
            else
            {
                await dispatcher.ExecuteAsync(CleanUpSnapshotCompareResults).ConfigureAwait(true);
                AreDifferencesExist = false;
            }
            ProgressBarVisibility = Visibility.Collapsed;
            SetLastRefreshTime();
            OnPropertyChanged("AreAllOrphanResults");
        }

        private void LoadSnapshotCompareResults(string jsonCompareResults)
        {
            var deserializedModels = JsonConvert.DeserializeObject<List<SnapshotCompareResult>>(jsonCompareResults);
            // Rows are ordered by Model descending, then by DifferenceValue descending within each
            // Model.
            foreach (var snapshotCompareResult in deserializedModels.OrderByDescending(a => a.Model).ThenByDescending(a => a.DifferenceValue))
            {
                var resultViewModel = new SnapshotCompareResultViewModel(snapshotCompareResult);
                SnapshotCompareResults.Add(resultViewModel);
                // Re-ticks rows whose names were ticked before the reload, but only if they are
                // still valid. This runs before the handler is attached, so it does not write back
                // into the cache.
                if (selectedVariableParametersCache.Contains(resultViewModel.Name) && IsValidVariableParameter(resultViewModel))
                {
                    resultViewModel.CanApply = true;
                }
                resultViewModel.PropertyChanged += UpdateSelectedVariableParameterCache;
            }
            // Restarts the LastRefresh ticking at one second after each load.
            ResetTimer();
        }

        private void CleanUpSnapshotCompareResults()
        {
            // Handlers are detached before Clear so that the removed row objects no longer call
            // into this instance.
            SnapshotCompareResults.ForEach(a => { a.PropertyChanged -= UpdateSelectedVariableParameterCache; });
            SnapshotCompareResults.Clear();
        }

        private void ResetFilterAndProgressbar()
        {
            // Marks a request as in progress: the progress bar is shown and the timer is stopped
            // until results arrive.
            AreDifferencesExist = true;
            ProgressBarVisibility = Visibility.Visible;
            timer.Stop();
        }

        private string GetSelectedVariablesAndParametersString()
        {
            // Produces a comma-joined list of ticked names, for example "A,B"; it is empty when
            // nothing is ticked.
            return String.Join(",", SnapshotCompareResults.Where(a => a.CanApply.Equals(true)).Select(a => a.Name));
        }

        private void SetLastRefreshTime()
        {
            LastRefresh = DateTime.Now;
        }

        private void TimerTick(object sender, EventArgs e)
        {
            // Doubles the interval each time, so after a load ticks fall at about 1, 3, 7 and 15
            // seconds. This re-raises LastRefresh without changing it.
            timer.Interval = TimeSpan.FromTicks(timer.Interval.Ticks * 2);
            OnPropertyChanged("LastRefresh");
        }

        private void UnRegisterEvents()
        {
            // Must run before activeSimulation is cleared, because EditorContext and the Snapshots
            // collection are both reached through it.
            EditorContext.PropertyChanged -= GenericModelPropertyChanged;
            activeSimulation.Snapshots.CollectionChanged -= SnapshotsCollectionChanged;
            mainLayoutViewModel.PropertyChanged -= GenericModelPropertyChanged;
        }

        public override void CleanUp()
        {
            UnRegisterEvents();
            timer.Stop();
            // The timer is stopped and unhooked so that it no longer calls TimerTick on this
            // instance.
            timer.Tick -= TimerTick;
            activeSimulation = null;
            base.CleanUp();
        }

        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<System.Reflection.MethodInfo>> MethodsMapping;
        /// <summary>
        /// Starting tolerance that is passed to both the compare and the apply requests.
        /// </summary>
        private const double DefaultTolerance = 0.001;
        private readonly DispatcherTimer timer = new DispatcherTimer();
        private string modelFilter;
        private string nameFilter;
        private bool? applyFilter;
        private string unitsFilter;
        private string differenceValueFilter;
        private double toleranceValue;
        private bool isSpecificationMismatchOpted;
        private bool isSpecificationValueMismatchOpted;
        private bool canShowUnmatchedItems;
        private bool canShowCalculatedItems;
        /// <summary>
        /// Names of ticked rows, kept across reloads; each name is added at most once.
        /// </summary>
        private readonly List<string> selectedVariableParametersCache = new List<string>();
        private readonly IMainLayoutViewModel mainLayoutViewModel;
        private readonly ISharedPaneManagerServices paneManagerService;
        private readonly ISnapshotComparerManager snapshotComparerManager;
        private ISimulation activeSimulation;
        /// <summary>
        /// True only while the ApplyFilter setter is updating rows.
        /// </summary>
        private bool isApplyFilterChanged;
        private Visibility progressBarVisibility;
        private bool areDifferencesExist;
        private DateTime lastRefresh;
        private readonly IDispatcherInvoke dispatcher;
    }
}
