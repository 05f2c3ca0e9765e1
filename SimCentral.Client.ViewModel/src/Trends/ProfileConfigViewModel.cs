/*
 * Presents one profile plot item for editing, with its label, units, axis, line, marker, colour
 * and X axis variable, plus the choice lists for each. Most setters do not store anything: they
 * send an update message through the item, and the getters read the item again once it raises
 * PropertyChanged. Properties carry DependsOn attributes naming item properties, and the mappings
 * read from this type once at static construction are applied to every change event the item
 * raises. Unit lists come from the client data model's variable types, looked up by var type on
 * every read.
 */
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.ViewModel.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Controls;

namespace SimCentral.Client.ViewModel.Trends
{
    public class ProfileConfigViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// Shared by all instances and read once by NotificationObjectMapper; each item change
        /// event is passed through them to raise dependent notifications and invoke mapped methods.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        private readonly IProfileItem profileItem;

        /// <summary>
        /// Fills the option lists shared by every instance for the axis, line pattern and marker
        /// pickers before the mappings are read.
        /// </summary>
        static ProfileConfigViewModel()
        {
            Axes = new List<string> { "L", "R" };
            LinePatterns = new List<string> { "Line", "Marker", "Both" };
            MarkerStyles = new List<string> { "None", "Circle", "Square", "Triangle", "Diamond", "Hexagram" };

            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<ProfileConfigViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<ProfileConfigViewModel>();
        }

        /// <summary>
        /// The subscription keeps this instance reachable from the item, so CleanUp must be called
        /// to remove the handler when the view model is discarded.
        /// </summary>
        public ProfileConfigViewModel(IProfileItem profileItem)
        {
            this.profileItem = profileItem;
            profileItem.PropertyChanged += ProfileItemPropertyChanged;
        }


        [DependsOn(nameof(ProfileItemPropertyName.Label))]
        public string Label
        {
            get => profileItem.Label;
            // The setter does not store the value; it sends an update message for Label, and the
            // getter shows the new text only after the item changes and raises PropertyChanged.
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.Label, value);
        }


        [DependsOn(nameof(IProfileItem.DisplayUnits), nameof(IProfileItem.SimObjectDisplayUnits), nameof(IProfileItem.IsUnitsSetByUser))]
        public string SelectedUnitName
        {
            // A user-chosen unit wins over the simulation object's: with IsUnitsSetByUser false,
            // DisplayUnits is ignored and SimObjectDisplayUnits is shown, while setting always
            // targets DisplayUnits.
            get => profileItem.IsUnitsSetByUser ? profileItem.DisplayUnits : profileItem.SimObjectDisplayUnits;
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.DisplayUnits, value);
        }


        [DependsOn(nameof(IProfileItem.XAxisLabelDisplayUnits), nameof(IProfileItem.XAxisLabelSimObjectDisplayUnits), nameof(IProfileItem.IsXAxisLabelUnitsSetByUser))]
        public string SelectedXUnitName
        {
            // The same choice for the X axis label: the user's unit when
            // IsXAxisLabelUnitsSetByUser is true, otherwise the simulation object's.
            get => profileItem.IsXAxisLabelUnitsSetByUser ? profileItem.XAxisLabelDisplayUnits : profileItem.XAxisLabelSimObjectDisplayUnits;
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.XAxisLabelDisplayUnits, value);
        }

        [DependsOn(nameof(IPlotPointSeries.Axis))]
        public string Axis
        {
            get => profileItem.Axis;
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.Axis, value);
        }


        [DependsOn(nameof(IPlotPointSeries.LinePattern))]
        public string LinePattern
        {
            get => profileItem.LinePattern;
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.LinePattern, value);
        }

        [DependsOn(nameof(IPlotPointSeries.SeriesColor))]
        public string SeriesColor
        {
            get => profileItem.SeriesColor;
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.SeriesColor, value);
        }

        [DependsOn(nameof(IPlotPointSeries.GridLineStyle))]
        public string GridLineStyle
        {
            get => profileItem.GridLineStyle;
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.GridLineStyle, value);
        }

        [DependsOn(nameof(IPlotPointSeries.MarkerStyle))]
        public string MarkerStyle
        {
            get => profileItem.MarkerStyle;
            set => profileItem.SendUowMessageToUpdateProperty(ProfileItemPropertyName.MarkerStyle, value);
        }

        [DependsOn(nameof(IPlotPointSeries.XAxisVariableName))]
        public string XAxisVariableName
        {
            get => profileItem.XAxisVariableName;
            set
            {
                // Unlike the message-based setters, this writes straight to the item and raises
                // the change only when the value differs.
                if (profileItem.XAxisVariableName != value)
                {
                    profileItem.XAxisVariableName = value;
                    OnPropertyChanged(nameof(XAxisVariableName));
                }
            }
        }

        [DependsOn(nameof(IPlotPointSeries.XAxisVariableName))]
        public string SelectedXAxisVariableName
        {
            get => XAxisVariableName;
            set
            {
                // A new rule per assignment; an empty or whitespace name is sent whatever the rule
                // says, so the X variable can be cleared, while a non-empty name the rule rejects
                // is ignored.
                ReferenceNameValidationRule variableChangeValidationRule = new ReferenceNameValidationRule();
                ValidationResult validationResult = variableChangeValidationRule.Validate(value, CultureInfo.CurrentCulture);
                if (string.IsNullOrWhiteSpace(value) || validationResult.IsValid)
                {
                    // Asks the server to re-key the XVariableItem from the current name to the new
                    // one; the displayed name changes when the item reports the update.
                    profileItem.ChangeVariableKeyInServer(XAxisVariableName, value, nameof(IProfileItem.XVariableItem));
                }
            }
        }
     
        [DependsOn(nameof(IPlotPointSeries.XAxisVariableStatus))]      
        public string ErrorMessage => profileItem.XAxisVariableStatus;
      
        [DependsOn(nameof(IPlotPointSeries.XAxisVariableStatus))]     
        public bool IsValidSimObject
        {
            // True when the item reports no status text, whether it is null or empty.
            get => string.IsNullOrEmpty(ErrorMessage);
        }
        public static List<string> Axes { get; }
        public static List<string> LinePatterns { get; }
        public static List<string> MarkerStyles { get; }

        /// <summary>
        /// Sorted afresh on every read with the default string ordering.
        /// </summary>
        public IEnumerable<string> XLabelVariableNames =>
            profileItem
            .Sim
            .AllVariablesAndParametersNamesInSimulationForPlots
            .OrderBy(e => e);

        [DependsOn(nameof(IPlotPointSeries.VarType), nameof(IProfileItem.SimObjectDisplayUnits))]
        public ObservableCollection<string> Units => GetUnitsForProfileItemVarType(profileItem.VarType, profileItem.SimObjectDisplayUnits);

        [DependsOn(nameof(IPlotPointSeries.XAxisVarType), nameof(IProfileItem.XAxisLabelSimObjectDisplayUnits))]
        public ObservableCollection<string> XUnits => GetUnitsForProfileItemVarType(profileItem.XAxisVarType, profileItem.XAxisLabelSimObjectDisplayUnits);


        private ObservableCollection<string> GetUnitsForProfileItemVarType(string unitsVarType, string simDisplayUnits)
        {
            // Builds a new collection on every call and returns it empty when no variable type
            // matches. Otherwise the first entry is "Default (…)" with the converter's display
            // name for simDisplayUnits, followed by every unit of the first matching type; for
            // example, a type with units m and ft gives three entries: the default label, m, ft.
            ObservableCollection<string> units = new ObservableCollection<string>();
            IVariableType[] varTypes = this.GetVarTypes(unitsVarType);

            if (varTypes.Any())
            {
                var defaultUnit = BaseUomConverter.GetUOMDisplayName(unitsVarType, simDisplayUnits);
                units.Add(string.Format(CultureInfo.CurrentCulture, "Default ({0})", defaultUnit));

                foreach (var unit in varTypes.First().Units)
                {
                    units.Add(unit);
                }
            }

            return units;
        }

        private IVariableType[] GetVarTypes(string unitsVarType)
        {
            // The data model is resolved from the service container on every call, and the
            // variable types whose VarType equals the given string are kept.
            var varTypes = DependencyContainer.ServiceProvider.GetService<IClientDataModel>(DependencyContainer.ServiceProvider.Instance)
                                .AllVariableTypes.Where(variableType => variableType.VarType == unitsVarType);

            // Either branch yields an array, which is empty when nothing matches.
            return varTypes is VariableType[] result ? result : varTypes.ToArray();
        }

        private void ProfileItemPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Property notifications are raised before mapped methods run, for every change the
            // item reports.
            MappedPropertyChanged(PropertiesMapping, e);
            MappedMethodInvoke(MethodsMapping, e);
        }

        public override void CleanUp()
        {
            // Detaching first stops item changes from reaching a view model that is being torn
            // down.
            profileItem.PropertyChanged -= ProfileItemPropertyChanged;
            base.CleanUp();

        }
    }
}
