/*
 * Wraps one profile item for a trend view and exposes its series settings, its variable list and
 * commands to change them. Most settings getters and setters forward to the first entry of
 * ConfigViewModels, which the constructor fills, so they throw if read before then.
 * VariableViewModels mirrors the item's VariableItems through a weak collection-changed handler.
 * Add and delete commands only send requests through the profile item, and the local list changes
 * when the source collection reports the add or remove. Property changes raised by the profile
 * item are relayed through type-wide maps built once in the static constructor.
 */
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows.Input;

namespace SimCentral.Client.ViewModel.Trends
{
    public class ProfileItemViewModel : IxvotoViewModelBase, IPlottableItemViewModel
    {
        /// <summary>
        /// Holds exactly one entry, added in the constructor; every forwarding property below reads
        /// it with First().
        /// </summary>
        public ObservableCollection<ProfileConfigViewModel> ConfigViewModels { get; } = new ObservableCollection<ProfileConfigViewModel>();
        public ObservableCollection<ProfileItemVariableViewModel> VariableViewModels { get; } = new ObservableCollection<ProfileItemVariableViewModel>();

        /// <summary>
        /// Built once per type from this class's attributes and shared by all instances;
        /// ProfileItemPropertyChanged passes it to the base helper.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        /// <summary>
        /// The attribute names the source property whose change on the profile item is relayed as a
        /// change of this property.
        /// </summary>
        [DependsOn(nameof(SeriesColor))]
        public string SeriesColor
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.SeriesColor;
            }

            set
            {
                var configViewModel = ConfigViewModels.First();
                configViewModel.SeriesColor = value;
            }
        }

        [DependsOn(nameof(GridLineStyle))]
        public string GridLineStyle
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.GridLineStyle;
            }

            set
            {
                var configViewModel = ConfigViewModels.First();
                configViewModel.GridLineStyle = value;
            }
        }

        [DependsOn(nameof(MarkerStyle))]
        public string MarkerStyle
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.MarkerStyle;
            }

            set
            {
                var configViewModel = ConfigViewModels.First();
                configViewModel.MarkerStyle = value;
            }
        }

        [DependsOn(nameof(Axis))]
        public string Axis
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.Axis;
            }

            set
            {
                var configViewModel = ConfigViewModels.First();
                configViewModel.Axis = value;
            }
        }

        [DependsOn(nameof(LinePattern))]
        public string LinePattern
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.LinePattern;
            }

            set
            {
                var configViewModel = ConfigViewModels.First();
                configViewModel.LinePattern = value;
            }
        }

        [DependsOn(nameof(XAxisVariableName))]
        public string XAxisVariableName
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.XAxisVariableName;
            }

            set
            {
                var configViewModel = ConfigViewModels.First();
                configViewModel.XAxisVariableName = value;
            }
        }

        /// <summary>
        /// Read-only, and returns the config view model's own collection instance, so changes made
        /// to it show up in both places.
        /// </summary>
        public ObservableCollection<string> XUnits
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.XUnits;
            }
        }

        [DependsOn(nameof(XAxisVariableStatus))]
        public string XAxisVariableStatus
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.ErrorMessage;
            }
        }

        /// <summary>
        /// Depends on XAxisVariableStatus because both values come from the same config view model
        /// and change together.
        /// </summary>
        [DependsOn(nameof(XAxisVariableStatus))]
        public bool IsValidSimObject
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.IsValidSimObject;
            }
        }

        [DependsOn(nameof(SelectedXAxisVariableName))]
        public string SelectedXAxisVariableName
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.SelectedXAxisVariableName;
            }

            set
            {
                var configViewModel = ConfigViewModels.First();
                configViewModel.SelectedXAxisVariableName = value;
            }
        }

        [DependsOn(nameof(FlippedAxis))]
        public string FlippedAxis
        {
            get
            {
                // Read from the profile item directly, unlike the settings above, which go through
                // the config view model.
                return ProfileItem.FlippedAxis;
            }

            // This is one-way binding, the value should only be retrieved from the underlying source, not set it.
        }

        public IPlotPointSeries PlotPointSeries => ProfileItem;

        /// <summary>
        /// A change to the item's Label or to Name is reported as a change of this name.
        /// </summary>
        [DependsOn(nameof(IProfileItem.Label), nameof(Name))]
        public string Name
        {
            get
            {
                return ProfileItem.PlottableItemName;
            }
        }

        [DependsOn(nameof(IProfileItem.Label), nameof(Name))]
        public string NameInLegend
        {
            get
            {
                return Name;
            }
        }

        [DependsOn(nameof(IProfileItem.DisplayUnits), nameof(IProfileItem.SimObjectDisplayUnits), nameof(IProfileItem.IsUnitsSetByUser))]
        public string SelectedUnitName
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.SelectedUnitName;
            }
        }

        [DependsOn(nameof(IProfileItem.XAxisLabelDisplayUnits), nameof(IProfileItem.XAxisLabelSimObjectDisplayUnits), nameof(IProfileItem.IsXAxisLabelUnitsSetByUser))]
        public string SelectedXUnitName
        {
            get
            {
                var configViewModel = ConfigViewModels.First();
                return configViewModel.SelectedXUnitName;
            }
        }

        public string SelectedYUnitForToolTip
        {
            get
            {
                // Any non-empty FlippedAxis swaps the two units, so the tooltip's Y value shows
                // the X-axis unit; a null or empty value keeps the normal pairing.
                if (!string.IsNullOrEmpty(FlippedAxis))
                {
                    return SelectedXUnitName;
                }

                return SelectedUnitName;
            }
        }

        public string SelectedXUnitForToolTip
        {
            get
            {
                if (!string.IsNullOrEmpty(FlippedAxis))
                {
                    return SelectedUnitName;
                }

                return SelectedXUnitName;
            }
        }

        [DependsOn(nameof(IProfileItem.Label), nameof(IProfileItem.DisplayUnits), nameof(IProfileItem.SimObjectDisplayUnits), nameof(IProfileItem.IsUnitsSetByUser))]
        public string AxisTitle
        {
            get
            {
                // Example: a name "Temp" and units "K" give "Temp (K)"; with empty units the title
                // is just "Temp". The invariant culture keeps the format the same under every
                // locale.
                var axisTitle = NameInLegend;
                var units = SelectedUnitName;
                if (!string.IsNullOrEmpty(units))
                {
                    axisTitle = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} ({1})", axisTitle, units);
                }

                return axisTitle;
            }
        }

        public IProfileItem ProfileItem { get; }

        /// <summary>
        /// Offered choices for Axis and LinePattern.
        /// </summary>
        public List<string> Axes { get; } = new List<string> {"L", "R"};

        public List<string> LinePatterns { get; } = new List<string> { "Line", "Marker", "Both" };

        public string PlottableItemName => NameInLegend;

        private bool isSelected;

        public bool IsSelected
        {
            get { return isSelected; }
            set { SetProperty(ref isSelected, value); }
        }

        static ProfileItemViewModel()
        {
            // Computed once per type here rather than per instance, since the maps depend only on
            // the class's attributes.
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ProfileItemViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ProfileItemViewModel>();
        }

        [DependsOn(nameof(VarType))]
        public string VarType
        {
            get
            {
                return ProfileItem.VarType;
            }
        }

        private bool disposed;

        private bool xAxisChanged;

        [DependsOn(nameof(XAxisChanged))]
        public bool XAxisChanged
        {
            get { return xAxisChanged; }
            set { SetProperty(ref xAxisChanged, value); }
        }

        private bool yAxisChanged;

        [DependsOn(nameof(YAxisChanged))]
        public bool YAxisChanged
        {
            get { return yAxisChanged; }

            set
            {
                // Raises the change only when the value actually differs, so setting the same
                // value twice sends one notification.
                if(yAxisChanged != value)
                {
                    yAxisChanged = value;

                    OnPropertyChanged(nameof(YAxisChanged));
                }
            }
        }

        public DelegateCommand AddVariableCommand { get; set; }

        public ICommand DeleteVariableCommand { get; set; }

        public ProfileItemViewModel(IProfileItem profileItem)
        {
            ProfileItem = profileItem;

            // Must be created before LoadAndRegisterVariableItems, because adding each variable
            // view model calls RaiseCanExecuteChanged on this command.
            AddVariableCommand = new DelegateCommand(AddDummyVariableOnServer, CanAddVariable);

            // The "VariableItem" type string is passed with every delete request.
            DeleteVariableCommand = new DelegateCommand<ProfileItemVariableViewModel>((variableItemViewModel) =>
            {
                DeleteVariableOnServer(variableItemViewModel, "VariableItem");
            });

            LoadAndRegisterVariableItems();
            // Added after the variables are loaded; none of the forwarding properties may be read
            // before this line.
            ConfigViewModels.Add(new ProfileConfigViewModel(profileItem));

            profileItem.PropertyChanged += ProfileItemPropertyChanged;
        }

        private void LoadAndRegisterVariableItems()
        {
            // Copies the existing items first, then subscribes, so items already present are not
            // missed and later additions arrive through VariablesCollectionChanged.
            foreach (var variableItem in ProfileItem.VariableItems)
            {
                AddVariableViewmodel(variableItem);
            }

            CollectionChangedEventManager.AddHandler(ProfileItem.VariableItems, VariablesCollectionChanged);
        }

        private void VariablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only Add and Remove are mirrored; Reset, Replace and Move leave VariableViewModels
            // unchanged.
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    foreach (IProfileVariableItem item in e.NewItems)
                    {
                        AddVariableViewmodel(item);
                    }

                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (IProfileVariableItem item in e.OldItems)
                    {
                        RemoveVariableViewmodel(item);
                    }

                    break;

                default:
                    break;
            }
        }

        private void RemoveVariableViewmodel(IProfileVariableItem variableItem)
        {
            // Matches by VariableKey rather than by reference, since the list holds wrappers and
            // not the items themselves; if nothing matches, removed is null and Remove returns
            // false without changing the list.
            var removed = VariableViewModels.FirstOrDefault(a => a.VariableItem.VariableKey == variableItem.VariableKey);
            VariableViewModels.Remove(removed);
            // Re-evaluates CanAddVariable, since removing the "Select" placeholder re-enables
            // adding.
            AddVariableCommand.RaiseCanExecuteChanged();
        }

        private void AddVariableViewmodel(IProfileVariableItem variableItem)
        {
            var viewModel = new ProfileItemVariableViewModel(variableItem);
            VariableViewModels.Add(viewModel);
            AddVariableCommand.RaiseCanExecuteChanged();
        }

        protected virtual void Dispose(bool disposing)
        {
            // Removes the weak handler at most once the flag is set, and the flag is set only when
            // disposing is true.
            if (!disposed)
            {
                CollectionChangedEventManager.RemoveHandler(ProfileItem.VariableItems, VariablesCollectionChanged);
                if (disposing)
                {
                    disposed = true;
                }
            }
        }

        public void AddDummyVariableOnServer(object parameter)
        {
            // Requests a placeholder variable named "Select"; the new view model appears only when
            // the server's add reaches VariablesCollectionChanged.
            ProfileItem.SendUowMessageToCreateVariableItem("Select", "VariableItem");
        }

        public bool CanAddVariable(object parameter)
        {
            // False while any variable view model is still named "Select", so only one unfilled
            // placeholder can exist at a time.
            return !VariableViewModels.Any(item => item.Name == "Select");
        }

        // Delete the variable item on the server instead of directly deleting it from the collection in the flowsheet tab viewmodel.
        private void DeleteVariableOnServer(ProfileItemVariableViewModel variableItemViewModel, string variableItemType)
        {
            // Routes the request through the variable item's parent instead of this profile item.
            variableItemViewModel.VariableItem.Parent.DeleteVariableItemOnServer(variableItemViewModel.VariableItem, variableItemType);
        }

        public void AddVariableOnDrop(string dropContent)
        {
            var dragDropInfo = DragDropService.ParseInfo(dropContent);
            // Returns without sending anything when the drop text cannot be parsed or its first
            // element cannot be reached from the flowsheet two owners above the profile item; that
            // cast throws if the owner is not an IFlowsheet.
            if (dragDropInfo == null || !DragDropService.CanBeAccessFromFlowsheet(dragDropInfo.Value.Item1, (IFlowsheet)ProfileItem.Owner.Owner))
                return;

            // Sends the parsed first element as the new variable's name.
            ProfileItem.SendUowMessageToCreateVariableItem(dragDropInfo.Value.Item1, "VariableItem");
        }

        void ProfileItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Raises the mapped property notifications first, then invokes any mapped methods for
            // the same source property name.
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        public override void CleanUp()
        {
            // Detaches from the profile item before cleaning the config view models; the
            // collection handler is removed separately, in Dispose.
            ProfileItem.PropertyChanged -= ProfileItemPropertyChanged;

            foreach (var item in ConfigViewModels)
            {
                item.CleanUp();
            }

            base.CleanUp();
        }
    }
}
