/*
 * Shows a profile as a plot in a window. It wraps each item and axis of an IProfile in a view
 * model and keeps them in step through weak event handlers. When an axis is flipped, it swaps axis
 * limits, intervals and labels between the vertical and horizontal roles. Adding and deleting
 * items, the time interval and the x-axis label are sent to the server through the profile, and
 * this view model only changes once the profile raises its collection or property events. The
 * constructor attaches handlers and monitoring and loads the view models, Dispose detaches them,
 * and export goes through ExportHelper with this object as the export context.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using Ixvoto.Utilities.ViewModel.Async;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.DataModel.Abstract;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.Utilities;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.Trends
{
    public class ProfileWindowViewModel : PlotWindowViewModel, IProfileWindowViewModel, IExportToFileContext
    {
        /// <summary>
        /// Local copy of the profile name. The Name setter changes only this copy and raises a
        /// notification; it does not write to the server.
        /// </summary>
        private string profileName;
        private readonly IMonitoringService monitoringService;
        private readonly IProfileAxisManager profileAxisManager;
        private readonly IClientDataModel clientDataModel;
        private readonly IFileDialogService fileDialogService;
        private readonly IDisplayMessageService displayMessageService;
        /// <summary>
        /// Export options passed to ExportHelper; it holds a single ExportFormat entry.
        /// </summary>
        private readonly Dictionary<string, string> options;
        private bool disposed;

        /// <summary>
        /// Built once per type by NotificationObjectMapper and shared by every instance.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping =
                          NotificationObjectMapper.GetPropertiesMapping<ProfileWindowViewModel>();

        /// <summary>
        /// Holds one ProfileItemViewModel per profile item, appended as items are added;
        /// ProfileItemsCollection returns this same instance.
        /// </summary>
        public ObservableCollection<ProfileItemViewModel> PlottableItems { get; } = new ObservableCollection<ProfileItemViewModel>();

        /// <summary>
        /// Order matters here: profile and axes handlers are attached and monitoring is set up
        /// before the axis and item view models are loaded, and the export command is created after
        /// the dispatcher has been stored.
        /// </summary>
        public ProfileWindowViewModel(IProfile profile, bool isView, IMonitoringService monitoringService, IClientDataModel clientDataModel,
            IDispatcherInvoke dispatcher, IFileDialogService fileDialogService, IDisplayMessageService displayMessageService,
            ISystemEnvironment systemEnvironment)
            : base(profile, monitoringService)
        {
            this.Profile = profile;
            this.IsViewMode = isView;
            this.monitoringService = monitoringService;
            profileName = Profile.Name;

            // An empty property name subscribes to every property change of the profile; the
            // matching RemoveHandler call is in Dispose.
            PropertyChangedEventManager.AddHandler(Profile, this.ProfilePropertyChanged, string.Empty);

            this.AddProfileItemCommand = new DelegateCommand(this.AddProfileItem);
            this.DeleteProfileItemsCommand = new DelegateCommand(this.DeleteProfileItems, this.CanDeleteProfileItems);

            // Built around this view model; the internal constructor replaces it with the manager
            // it is given.
            this.profileAxisManager = new ProfileAxisManager(this);

            this.clientDataModel = clientDataModel;
            this.fileDialogService = fileDialogService;
            this.DispatcherInvoke = dispatcher;
            this.displayMessageService = displayMessageService;
            this.Environment = systemEnvironment;

            CollectionChangedEventManager.AddHandler(Profile.TrendAxes, this.AxesCollectionChanged);
            // Both monitoring subscriptions are undone in Dispose through UnsubscribeProfiles and
            // UnsubscribeIDataForPlot.
            this.monitoringService.SetupMonitorForProfiles(Profile);
            this.monitoringService.SubscribeIDataForPlot(Profile);

            // Axis view models are created before the item view models, which get axis titles and
            // a flipped-axis code as they are added.
            this.LoadAxesViewModels();
            this.LoadAndRegisterForProfileItems();
            // The can-execute delegate always returns true, so the command's availability does not
            // follow CanEnableExportToExcel.
            this.ExportToExcelCommand = new AsyncRelayCommand(this.DispatcherInvoke, this.ExecuteExportToExcel, () => Task.FromResult(true));

            this.options = new Dictionary<string, string>
            {
                { "ExportFormat", "Excel" }
            };
        }

        /// <summary>
        /// Always opens in view mode. It runs the public constructor first, including its
        /// subscriptions and loading, and then swaps in the supplied axis manager, which all later
        /// handler calls use.
        /// </summary>
        internal ProfileWindowViewModel(IProfile profile, IMonitoringService monitoringService, IClientDataModel clientDataModel,
            IProfileAxisManager profileAxisManager, IDispatcherInvoke dispatcher, IFileDialogService fileDialogService, IDisplayMessageService displayMessageService,
            ISystemEnvironment systemEnvironment)
            : this(profile, true, monitoringService, clientDataModel, dispatcher, fileDialogService, displayMessageService, systemEnvironment)
        {
            this.Profile = profile;
            this.profileAxisManager = profileAxisManager;
        }

        public bool IsViewMode { get; set; }

        public IProfile Profile { get; private set; }

        public ObservableCollection<ProfileItemViewModel> ProfileItemsCollection
        {
            get { return this.PlottableItems; }
        }

        /// <summary>
        /// Always the empty string.
        /// </summary>
        public string TickFormat
        {
            get { return string.Empty; }
        }

        /// <summary>
        /// Null, empty and unchanged values are ignored, so a notification is raised only on a real
        /// change.
        /// </summary>
        public string Name
        {
            get
            {
                return profileName;
            }

            set
            {
                if (!string.IsNullOrEmpty(value) && profileName != value)
                {
                    profileName = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }

        /// <summary>
        /// When any plot axis is flipped, the vertical axis shows x values, so its minimum is read
        /// from Plot.XAxisMaxValue. Example: with an x range of 0 to 100, YAxisMinValue is 100 and
        /// YAxisMaxValue is 0. If no item has an x-axis variable name, the stored base value is
        /// used instead.
        /// </summary>
        public override double YAxisMinValue
        {
            get
            {
                if (Plot.IsAnyAxisFlipped)
                {
                    // All returns true on an empty item list, so a profile with no items also
                    // falls back to the stored value.
                    if (Profile.ProfileItems.All(a => string.IsNullOrEmpty(a.XAxisVariableName)))
                    {
                        return yAxisMinValue;
                    }

                    return Plot.XAxisMaxValue;
                }

                return Plot.LeftAxisMinValue;
            }

            // The stored value written here is read back only in the flipped case where no item
            // has an x-axis variable.
            set { base.YAxisMinValue = value; }
        }

        /// <summary>
        /// Mirrors YAxisMinValue: when flipped, the maximum comes from Plot.XAxisMinValue, or from
        /// the stored value if no item has an x-axis variable; otherwise it is the left axis
        /// maximum.
        /// </summary>
        public override double YAxisMaxValue
        {
            get
            {
                if (Plot.IsAnyAxisFlipped)
                {
                    if (Profile.ProfileItems.All(a => string.IsNullOrEmpty(a.XAxisVariableName)))
                    {
                        return yAxisMaxValue;
                    }

                    return Plot.XAxisMinValue;
                }

                return Plot.LeftAxisMaxValue;
            }

            set { base.YAxisMaxValue = value; }
        }

        /// <summary>
        /// At any time only one of XAxisLabelWhenNotFlipped and XAxisLabelWhenFlipped returns the
        /// profile label; the other returns the empty string.
        /// </summary>
        public string XAxisLabelWhenNotFlipped
        {
            get
            {
                if (Plot.IsAnyAxisFlipped)
                {
                    return string.Empty;
                }

                return Profile.XAxisLabel;
            }
        }

        public string XAxisLabelWhenFlipped
        {
            get
            {
                if (!Plot.IsAnyAxisFlipped)
                {
                    return string.Empty;
                }

                return Profile.XAxisLabel;
            }
        }

        /// <summary>
        /// When an axis is flipped, the horizontal axis takes that y axis's range. If both flags
        /// are set, the left axis wins because it is tested first.
        /// </summary>
        public double XAxisMaxValue
        {
            get
            {
                if (Plot.IsLeftAxisFlipped)
                {
                    return Plot.LeftAxisMaxValue;
                }

                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.RightAxisMaxValue;
                }

                return Plot.XAxisMaxValue;
            }
        }

        public double XAxisMinValue
        {
            get
            {
                if (Plot.IsLeftAxisFlipped)
                {
                    return Plot.LeftAxisMinValue;
                }

                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.RightAxisMinValue;
                }

                return Plot.XAxisMinValue;
            }
        }

        /// <summary>
        /// The second horizontal axis takes the left range when the right axis is flipped, and the
        /// right range otherwise, including when the left axis is flipped.
        /// </summary>
        public double XSecondAxisMaxValue
        {
            get
            {
                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.LeftAxisMaxValue;
                }

                return Plot.RightAxisMaxValue;
            }
        }

        public double XSecondAxisMinValue
        {
            get
            {
                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.LeftAxisMinValue;
                }

                return Plot.RightAxisMinValue;
            }
        }

        /// <summary>
        /// Checks Profile.IsAnyAxisFlipped rather than the Plot flags. When flipped, the vertical
        /// axis carries time and uses the profile time interval; otherwise it uses the left axis
        /// view model's interval, or 0 when there is no left axis.
        /// </summary>
        public override double YAxisInterval
        {
            get
            {
                if (Profile.IsAnyAxisFlipped)
                {
                    return this.ReferenceInterval;
                }

                return this.GetYaxis(PlotWindowViewModel.Left)?.Interval ?? 0;
            }
        }

        /// <summary>
        /// The flipped y axis supplies the interval; with nothing flipped, the horizontal axis uses
        /// the profile time interval.
        /// </summary>
        public double XAxisInterval
        {
            get
            {
                if (Plot.IsLeftAxisFlipped)
                {
                    return Plot.LeftAxisInterval;
                }

                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.RightAxisInterval;
                }

                return this.ReferenceInterval;
            }
        }

        /// <summary>
        /// Positive infinity when no axis is flipped, since there is then no second horizontal
        /// scale to space ticks on.
        /// </summary>
        public double SecondXAxisInterval
        {
            get
            {
                if (Plot.IsLeftAxisFlipped)
                {
                    return Plot.RightAxisInterval;
                }

                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.LeftAxisInterval;
                }

                return double.PositiveInfinity;
            }
        }

        /// <summary>
        /// The automatic setting follows the flipped axis; it is false when nothing is flipped.
        /// </summary>
        public bool XAxisAuto
        {
            get
            {
                if (Plot.IsLeftAxisFlipped)
                {
                    return Plot.LeftAxisAuto;
                }

                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.RightAxisAuto;
                }

                return false;
            }
        }

        /// <summary>
        /// Uses the axis that is not flipped: the right axis when the left is flipped, and the
        /// other way round.
        /// </summary>
        public bool SecondXAxisAuto
        {
            get
            {
                if (Plot.IsLeftAxisFlipped)
                {
                    return Plot.RightAxisAuto;
                }

                if (Plot.IsRightAxisFlipped)
                {
                    return Plot.LeftAxisAuto;
                }

                return false;
            }
        }

        public ICommand AddProfileItemCommand { get; set; }

        public ICommand DeleteProfileItemsCommand { get; set; }

        public IAsyncCommand ExportToExcelCommand { get; }

        /// <summary>
        /// True when at least one item has one or more data points. It is re-raised when an item
        /// reports YAxisChanged.
        /// </summary>
        public bool CanEnableExportToExcel
        {
            get { return Profile.ProfileItems.Any(a => a.Data.Count > 0); }
        }

        /// <summary>
        /// The setter sends the value to the server only when it is not close to the current one.
        /// The getter reflects the change once the profile raises TimeInterval, which
        /// ProfilePropertyChanged turns into ReferenceInterval notifications.
        /// </summary>
        public double ReferenceInterval
        {
            get { return Profile.TimeInterval; }
            set
            {
                if (!Profile.TimeInterval.IsCloseTo(value))
                {
                    Profile.UpdateValueOnServer("XAxisTimeInterval", value);
                }
            }
        }

        /// <summary>
        /// As with ReferenceInterval, the label is only sent to the server; the local change
        /// arrives through the profile's XAxisLabel event.
        /// </summary>
        public string XAxisLabel
        {
            get { return Profile.XAxisLabel; }
            set
            {
                if (Profile.XAxisLabel != value)
                {
                    Profile.UpdateValueOnServer("XAxisLabel", value);
                }
            }
        }

        /// <summary>
        /// The colour is chosen for the position the new item will take, count plus one. Its view
        /// model is created later, when the profile's item collection raises Add.
        /// </summary>
        public void AddProfileItem(object parameter)
        {
            var color = NextPlottableItemColor(this.PlottableItems.Count + 1);
            Profile.CreateNewProfileItemOnServer(color);
        }

        /// <summary>
        /// Runs only once per disposal with disposing true. It detaches each item view model and
        /// calls CleanUp on it, then removes the profile, item-collection and axes handlers and
        /// cancels both monitoring subscriptions.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                base.Dispose(disposing);

                foreach (var item in this.ProfileItemsCollection)
                {
                    PropertyChangedEventManager.RemoveHandler(item, this.ProfileItemViewModelPropertyChanged, string.Empty);
                    item.CleanUp();
                }

                PropertyChangedEventManager.RemoveHandler(Profile, this.ProfilePropertyChanged, string.Empty);
                CollectionChangedEventManager.RemoveHandler(Profile.ProfileItems, this.ProfileItemsCollectionChanged);
                CollectionChangedEventManager.RemoveHandler(Profile.TrendAxes, this.AxesCollectionChanged);
                this.monitoringService.UnsubscribeProfiles(Profile);
                this.monitoringService.UnsubscribeIDataForPlot(Profile);

                if (disposing)
                {
                    this.disposed = true;
                }
            }
        }

        /// <summary>
        /// Turns a change on one axis view model into the window properties that depend on it.
        /// Minimum and maximum changes are routed through the user-specified helpers, which handle
        /// the flipped cases.
        /// </summary>
        protected override void AxisViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var axisViewModel = sender as TrendAxisViewModel;
            AssertUtilities.IsNotNull(axisViewModel);

            switch (e.PropertyName)
            {
                case "MinValue":
                    this.AssignUserSpecifiedMinValueBasedOnTheAxis(axisViewModel, axisViewModel.MinValue);
                    this.OnPropertyChanged("YAxisInterval");
                    this.OnPropertyChanged("SecondYAxisInterval");
                    this.OnPropertyChanged("XAxisMinValue");
                    break;

                case "MaxValue":
                    this.AssignUserSpecifiedMaxValueBasedOnTheAxis(axisViewModel, axisViewModel.MaxValue);
                    this.OnPropertyChanged("YAxisInterval");
                    this.OnPropertyChanged("SecondYAxisInterval");
                    this.OnPropertyChanged("XAxisMaxValue");
                    break;

                case "Interval":
                    this.OnPropertyChanged("YAxisInterval");
                    this.OnPropertyChanged("SecondYAxisInterval");
                    this.OnPropertyChanged("XAxisInterval");
                    this.OnPropertyChanged("SecondXAxisInterval");
                    break;

                // Auto recomputes the y boundaries through the axis manager and returns without
                // raising the interval notifications.
                case "Auto":
                    this.SetYAxisBoundaries(true);
                    return;

                // Flipping changes every item's axis title and flipped-axis code, so all items are
                // updated before the plot data is refreshed and the dependent properties are
                // re-raised.
                case "Flipped":
                    foreach (var profileItemViewModel in this.PlottableItems)
                    {
                        this.AdjustYaxisTitles(profileItemViewModel);
                        this.SetFlippedAxis(profileItemViewModel);
                    }

                    this.Profile.RefreshPlotData();
                    this.NotifyPropertyChangeWhenFlipped();
                    return;
            }
        }

        /// <summary>
        /// The code is "L" when the left axis is flipped, "R" when the right one is, and empty when
        /// neither is; the left axis wins if both are set.
        /// </summary>
        private void SetFlippedAxis(ProfileItemViewModel profileItemViewModel)
        {
            var flippedAxis = string.Empty;

            if (Plot.IsLeftAxisFlipped)
            {
                flippedAxis = "L";
            }
            else if (Plot.IsRightAxisFlipped)
            {
                flippedAxis = "R";
            }

            profileItemViewModel.PlotPointSeries.FlippedAxis = flippedAxis;
        }

        /// <summary>
        /// Raises every label, interval, range, visibility and inversion property whose getter
        /// branches on the flipped state, so bindings re-read them after a flip.
        /// </summary>
        private void NotifyPropertyChangeWhenFlipped()
        {
            this.OnPropertyChanged("XAxisLabelWhenNotFlipped");
            this.OnPropertyChanged("XAxisLabelWhenFlipped");

            this.OnPropertyChanged("YAxisInterval");
            this.OnPropertyChanged("SecondYAxisInterval");
            this.OnPropertyChanged("XAxisInterval");
            this.OnPropertyChanged("SecondXAxisInterval");

            this.OnPropertyChanged("YAxisMinValue");
            this.OnPropertyChanged("YAxisMaxValue");
            this.OnPropertyChanged("SecondYAxisMaxValue");
            this.OnPropertyChanged("SecondYAxisMinValue");
            this.OnPropertyChanged("XAxisMaxValue");
            this.OnPropertyChanged("XAxisMinValue");
            this.OnPropertyChanged("XSecondAxisMaxValue");
            this.OnPropertyChanged("XSecondAxisMinValue");

            this.OnPropertyChanged("ShowLeftYAxis");
            this.OnPropertyChanged("ShowRightYAxis");
            this.OnPropertyChanged("ShowTopXAxis");
            this.OnPropertyChanged("ShowBottomXAxis");

            this.OnPropertyChanged("IsYAxisInverted");
            this.OnPropertyChanged("IsSecondYAxisInverted");
        }

        /// <summary>
        /// When nothing is flipped, the value is stored as the left or second y maximum. When
        /// flipped, nothing is stored, because the X properties read straight from Plot and only
        /// need re-notifying.
        /// </summary>
        private void AssignUserSpecifiedMaxValueBasedOnTheAxis(TrendAxisViewModel axisViewModel, double value)
        {
            if (Left == axisViewModel.AxisName)
            {
                if (Profile.IsAnyAxisFlipped)
                {
                    this.OnPropertyChanged("XAxisMaxValue");
                    this.OnPropertyChanged("XSecondAxisMaxValue");
                }
                else
                {
                    this.YAxisMaxValue = value;
                }
            }
            else
            {
                if (Profile.IsAnyAxisFlipped)
                {
                    this.OnPropertyChanged("XAxisMaxValue");
                    this.OnPropertyChanged("XSecondAxisMaxValue");
                }
                else
                {
                    this.SecondYAxisMaxValue = value;
                }
            }
        }

        /// <summary>
        /// Same routing as the maximum case, applied to minimum values.
        /// </summary>
        private void AssignUserSpecifiedMinValueBasedOnTheAxis(TrendAxisViewModel axisViewModel, double value)
        {
            if (Left == axisViewModel.AxisName)
            {
                if (Profile.IsAnyAxisFlipped)
                {
                    this.OnPropertyChanged("XAxisMinValue");
                    this.OnPropertyChanged("XSecondAxisMinValue");
                }
                else
                {
                    this.YAxisMinValue = value;
                }
            }
            else
            {
                if (Profile.IsAnyAxisFlipped)
                {
                    this.OnPropertyChanged("XAxisMinValue");
                    this.OnPropertyChanged("XSecondAxisMinValue");
                }
                else
                {
                    this.SecondYAxisMinValue = value;
                }
            }
        }

        /// <summary>
        /// Only Add and Remove are handled; other actions such as Reset or Replace leave the axis
        /// view models unchanged.
        /// </summary>
        private void AxesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (ITrendAxis newItem in e.NewItems)
                    {
                        this.AddAxisViewmodel(newItem);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (ITrendAxis oldIItem in e.OldItems)
                    {
                        this.RemoveAxisViewmodel(oldIItem);
                    }

                    break;
            }
        }

        /// <summary>
        /// Sends the names of the selected items to the server. The view models are removed later,
        /// when the profile raises Remove on its item collection.
        /// </summary>
        private void DeleteProfileItems(object parameter)
        {
            var profileItemsToBeDeleted =
                this.PlottableItems.Where(e => e.IsSelected).Select(a => a.ProfileItem).Select(a => a.Name);

            Profile.DeleteProfileItemsOnServer(profileItemsToBeDeleted);
        }

        private bool CanDeleteProfileItems(object parameter)
        {
            return this.ProfileItemsCollection.Any(e => e.IsSelected);
        }

        /// <summary>
        /// Existing items are added before the collection handler is attached, so each item gets
        /// one view model at load time.
        /// </summary>
        private void LoadAndRegisterForProfileItems()
        {
            foreach (var profileItem in Profile.ProfileItems)
            {
                this.AddProfileItem(profileItem);
            }

            CollectionChangedEventManager.AddHandler(Profile.ProfileItems, this.ProfileItemsCollectionChanged);
        }

        private void LoadAxesViewModels()
        {
            foreach (var axis in Profile.TrendAxes)
            {
                this.AddAxisViewmodel(axis);
            }
        }

        /// <summary>
        /// On Remove, the y boundaries are recomputed from the items that are left before the Y
        /// range properties are re-raised; on Add, only the notifications are raised.
        /// </summary>
        private void ProfileItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IProfileItem newItem in e.NewItems)
                    {
                        this.AddProfileItem(newItem);
                    }

                    this.RaiseOnPropertyForYAxisMinMax();
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (IProfileItem oldItem in e.OldItems)
                    {
                        this.RemoveProfileItem(oldItem);
                    }

                    profileAxisManager.SetYAxisBoundaries();
                    this.RaiseOnPropertyForYAxisMinMax();
                    break;
            }
        }

        private void RaiseOnPropertyForYAxisMinMax()
        {
            this.OnPropertyChanged("YAxisMaxValue");
            this.OnPropertyChanged("YAxisMinValue");
        }

        /// <summary>
        /// Creates the view model, adds it to PlottableItems, subscribes to its property changes,
        /// and sets its axis title and flipped-axis code from the current plot state.
        /// </summary>
        private void AddProfileItem(IProfileItem profileItem)
        {
            var profileItemViewModel = new ProfileItemViewModel(profileItem);
            this.PlottableItems.Add(profileItemViewModel);

            PropertyChangedEventManager.AddHandler(profileItemViewModel, this.ProfileItemViewModelPropertyChanged, string.Empty);

            this.AddToAxisTitlesList(profileItemViewModel);
            this.SetFlippedAxis(profileItemViewModel);
        }

        /// <summary>
        /// Matches by item name and removes only the first match; if no view model has that name,
        /// nothing happens.
        /// </summary>
        private void RemoveProfileItem(IProfileItem profileItem)
        {
            var profileItemViewModel = this.PlottableItems.FirstOrDefault(a => a.ProfileItem.Name == profileItem.Name);

            if (profileItemViewModel != null)
            {
                this.PlottableItems.Remove(profileItemViewModel);
                this.RemoveFromAxisTitlesList(profileItemViewModel.ProfileItem);
                PropertyChangedEventManager.RemoveHandler(profileItemViewModel, this.ProfileItemViewModelPropertyChanged, string.Empty);
            }
        }

        /// <summary>
        /// Turns item-level changes into axis recalculation through the axis manager. An axis
        /// reassignment also updates that item's title and flipped-axis code.
        /// </summary>
        private void ProfileItemViewModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var profileItemViewModel = sender as ProfileItemViewModel;
            AssertUtilities.IsNotNull(profileItemViewModel);

            switch (e.PropertyName)
            {
                case "Axis":
                    profileAxisManager.SetYAxisBoundaries();
                    this.AdjustYaxisTitles(profileItemViewModel);
                    this.SetFlippedAxis(profileItemViewModel);
                    break;

                case "XAxisChanged":
                    profileAxisManager.SetXAxisBoundaries();
                    break;

                // A change of x variable can change which branch the flipped Y range getters take,
                // so both are re-raised.
                case "XAxisVariableName":
                    this.RaiseOnPropertyForYAxisMinMax();
                    break;

                case "YAxisChanged":
                    profileAxisManager.SetYAxisBoundaries();

                    this.OnPropertyChanged("CanEnableExportToExcel");
                    break;
            }
        }

        /// <summary>
        /// Every profile property change is first forwarded unchanged, then the local name is
        /// synced and selected properties are mapped to the window properties derived from them.
        /// </summary>
        private void ProfilePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.OnPropertyChanged(e);

            // The sender must be the concrete Profile class; the assertion guards the cast.
            var profileViewModel = sender as Profile;
            AssertUtilities.IsNotNull(profileViewModel);

            if (profileName != profileViewModel.Name)
            {
                this.Name = profileViewModel.Name;
            }

            if (e.PropertyName == "TimeInterval")
            {
                this.OnPropertyChanged("ReferenceInterval");
                this.OnPropertyChanged("XAxisInterval");
                this.OnPropertyChanged("YAxisInterval");
            }

            if (e.PropertyName == "YAxisMaxValue")
            {
                this.YAxisMaxValue = profileViewModel.YAxisMaxValue;
            }

            if (e.PropertyName == "YAxisMinValue")
            {
                this.YAxisMinValue = profileViewModel.YAxisMinValue;
            }

            if (e.PropertyName == "XAxisLabel")
            {
                this.OnPropertyChanged("XAxisLabelWhenFlipped");
                this.OnPropertyChanged("XAxisLabelWhenNotFlipped");
            }

            // When flipped, YAxisMaxValue reads Plot.XAxisMinValue, so a change to the x minimum
            // re-raises the y maximum, and the x maximum likewise re-raises the y minimum.
            if (e.PropertyName == "XAxisMinValue")
            {
                this.OnPropertyChanged("YAxisMaxValue");
            }

            if (e.PropertyName == "XAxisMaxValue")
            {
                this.OnPropertyChanged("YAxisMinValue");
            }
        }

        #region IExportToFileContext Implementation

        public string FileName => Profile.Name;
        public IDispatcherInvoke DispatcherInvoke { get; }
        public ISystemEnvironment Environment { get; }

        /// <summary>
        /// Asks the data access layer to export this profile, identified by simulation name,
        /// simulation type, object id and profile type, and returns the resulting stream.
        /// </summary>
        public Task<Stream> ExportToFile(Dictionary<string, string> option)
        {
            return clientDataModel.ClientDataAccess.ExportSimObject(Profile.SimName, Profile.Sim.EOType, Profile.ObjectId, Profile.EOType, option);
        }

        #endregion

        /// <summary>
        /// ExportHelper drives the file dialog, messages and export, calling back into this context
        /// with the options dictionary.
        /// </summary>
        private Task ExecuteExportToExcel()
        {
            return ExportHelper.ExecuteExport(this, fileDialogService, displayMessageService, options);
        }

        /// <summary>
        /// The steady-mode flag is ignored; the boundaries always come from the axis manager.
        /// </summary>
        protected override void SetYAxisBoundaries(bool isSteadyMode)
        {
            this.profileAxisManager.SetYAxisBoundaries();
        }
    }
}
