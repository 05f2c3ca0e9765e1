/*
 * Wraps one tag mapping for binding. It exposes the tag's value, quality, screening limits and
 * mapped model variable as display strings, and writes edits back through the mapping's update
 * methods. Change notifications from the mapping, its reference object and the simulation arrive
 * in GenericModelPropertyChanged or SimPropertyChanged. These handlers use the static
 * attribute-derived maps to raise dependent property names or invoke methods. RefreshHandler moves
 * the weak handler from OldReferenceObject to the current reference object, and CleanUp must be
 * called to detach every subscription.
 */
namespace SimCentral.Client.DataConnector.ViewModel
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Windows.Controls;
    using System.Windows.Input;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;
    using Ixvoto.Utilities.ViewModel;
    using SimCentral.Client.DataConnector.Model.Model;
    using SimCentral.Client.DataConnector.Resources;
    using SimCentral.Client.DataServices.DataModel;
    using SimCentral.Client.DataServices.Helpers;
    using SimCentral.Client.DataServices.Interfaces;
    using SimCentral.Client.Shared.Converters;
    using SimCentral.Client.Shared.Helpers;
    using SimCentral.Client.ViewModel.Helpers;

    public class TagMappingViewModel : IxvotoViewModelBase
    {
        /// <summary>
        /// One converter instance is shared by all view models, and both VariableValue and
        /// GetDefaultBlankIfValueNull format numbers through it.
        /// </summary>
        private static readonly GlobalDisplayValueConverter GlobalDisplayValueConverter = new GlobalDisplayValueConverter();

        /// <summary>
        /// Built once per type by NotificationObjectMapper. GenericModelPropertyChanged passes it
        /// to MappedPropertyChanged for each model property name it receives.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<TagMappingViewModel>();

        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = NotificationObjectMapper.GetMethodsMapping<TagMappingViewModel>();

        /// <summary>
        /// These calculated maps are built from the CalculatedUsing attributes and consumed by the
        /// CalculatedFrom override.
        /// </summary>
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = NotificationObjectMapper.GetCalculatedPropertiesMapping<TagMappingViewModel>();

        public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping = NotificationObjectMapper.GetCalculatedMethodsMapping<TagMappingViewModel>();

        private readonly ITagMapping tagMapping;

        private readonly ISimulation sim;

        private readonly IClientDataModel clientDataModel;

        /// <summary>
        /// The fixed options offered for the maximum and minimum out-of-range behaviour are held as
        /// two separate list instances with the same entries.
        /// </summary>
        public IReadOnlyCollection<string> TagMaxOutOfRangeList { get; } = new List<string> { "Clip", "Use Last Good Value", "Report Error", "Do Nothing" };

        public IReadOnlyCollection<string> TagMinOutOfRangeList { get; } = new List<string> { "Clip", "Use Last Good Value", "Report Error", "Do Nothing" };

        /// <summary>
        /// Both arguments are checked for null before use, so a null argument throws here rather
        /// than in a later binding.
        /// </summary>
        public TagMappingViewModel(ITagMapping tagMapping, IClientDataModel clientDataModel)
        {
            tagMapping.ThrowIfNullArgument("tagMapping");
            clientDataModel.ThrowIfNullArgument("clientDataModel");
            this.tagMapping = tagMapping;
            // The simulation is captured once, so CleanUp unsubscribes from the same instance that
            // InitializePropertyChanged subscribed to.
            this.sim = tagMapping.Sim;
            this.clientDataModel = clientDataModel;
            this.ChangeModelVariableNameCommand = new DelegateCommand(this.ChangeModelVariableName);
            this.ChangeTagNameCommand = new DelegateCommand(this.ChangeTagName);
            this.ChangeQualityCommand = new DelegateCommand(this.ChangeQuality);
            // Subscriptions are made last because the handlers read tagMapping, sim and
            // ReferenceObject, which must already be assigned.
            this.InitializePropertyChanged();
        }

        [DependsOn("ReferenceObject")]
        public IReferenceObject ReferenceObject => this.tagMapping.ReferenceObject;

        public IReferenceObject OldReferenceObject { get; set; }

        [DependsOn("ObjectId")]
        public long TagMappingObjectId => this.tagMapping?.ObjectId ?? 0L;

        [DependsOn("IsIncluded")]
        public bool IsIncluded
        {
            get => this.tagMapping.IsIncluded;
            set
            {
                // Update is only called on a real change; the resulting model notification for
                // IsIncluded then refreshes this property through PropertiesMapping.
                if (this.tagMapping.IsIncluded != value)
                {
                    this.tagMapping.Update("IsIncluded", value, null);
                }
            }
        }

        [DependsOn("VQT", "Tag")]
        public Quality Quality => this.tagMapping.Tag?.VQT.Quality ?? Quality.NotSet;

        [DependsOn("VQT", "Tag")]
        public string QualityMessage => this.tagMapping.Tag is null ? string.Empty : this.GetQualityMessage();

        [DependsOn("Name", "Tag")]
        public string TagName => this.tagMapping.Tag?.Name;

        [DependsOn("FullName", "Tag")]
        public string TagFullName
        {
            get => this.tagMapping.Tag?.FullName;
            set => this.tagMapping.UpdateTagFullName(value.Trim());
        }

        /// <summary>
        /// Owner must be an ITagCollection, otherwise the cast throws InvalidCastException.
        /// </summary>
        public string AFRoot => ((ITagCollection)this.tagMapping.Owner).AFRoot;

        [DependsOn("FullName", "PIPointName", "Tag")]
        public string TagNameTooltip
        {
            get
            {
                // Each missing PI point field shows as "---", so a tag with a full name but no PI
                // point data still gets a complete tooltip; a tag with no full name gets an empty
                // tooltip.
                if (!string.IsNullOrEmpty(this.TagFullName))
                {
                    return string.Format(
                        CultureInfo.CurrentCulture,
                        DataConnectorResources.TagNameWithPIPointTooltip,
                        this.TagFullName,
                        string.IsNullOrEmpty(this.tagMapping.Tag?.PIPointName) ? "---" : this.tagMapping.Tag.PIPointName,
                        string.IsNullOrEmpty(this.tagMapping.Tag?.PIPointUOM) ? "---" : this.tagMapping.Tag.PIPointUOM);
                }

                return string.Empty;
            }
        }

        [DependsOn("VQT", "Tag")]
        public string TagValue
        {
            // With no tag, a null value or a NaN value, the text is blank.
            get => GetDefaultBlankIfValueNull(this.tagMapping.Tag?.VQT.Value);
            set => this.tagMapping.UpdateTagValue(value);
        }

        [DependsOn("UOM", "Tag")]
        public string TagUOM => this.tagMapping.Tag is null ? string.Empty : this.tagMapping.Tag.UOM;

        [DependsOn("TagScreenedValue")]
        public string TagScreenedValue
        {
            get => GetDefaultBlankIfValueNull(this.tagMapping.TagScreenedValue);
            // Text that does not parse is stored as blank; see ConvertValueInDouble.
            set => this.tagMapping.UpdateTagScreenedValue(ConvertValueInDouble(value));
        }

        [DependsOn("TagLastGoodValue")]
        public string TagLastGoodValue
        {
            get => GetDefaultBlankIfValueNull(this.tagMapping.TagLastGoodValue);
            set => this.tagMapping.UpdateTagLastGoodValue(ConvertValueInDouble(value));
        }

        [DependsOn("TagMinimumValue")]
        public string TagMinimumValue
        {
            get => GetDefaultBlankIfValueNull(this.tagMapping.TagMinimumValue);
            // The text is parsed with the current culture; for example, "1,5" becomes 1.5 where a
            // comma is the decimal separator.
            set => this.tagMapping.UpdateTagMinimumValue(ConvertValueInDouble(value));
        }

        [DependsOn("TagMaximumValue")]
        public string TagMaximumValue
        {
            get => GetDefaultBlankIfValueNull(this.tagMapping.TagMaximumValue);
            set => this.tagMapping.UpdateTagMaximumValue(ConvertValueInDouble(value));
        }

        [DependsOn("TagIfBadQuality")]
        public string TagIfBadQuality
        {
            get => this.tagMapping.TagIfBadQuality;
            set => this.tagMapping.UpdateTagIfBadQuality(value);
        }

        [DependsOn("TagMaxOutOfRange")]
        public string TagMaxOutOfRange
        {
            get => this.tagMapping.TagMaxOutOfRange;
            set => this.tagMapping.UpdateTagMaxOutOfRange(value);
        }

        [DependsOn("TagMinOutOfRange")]
        public string TagMinOutOfRange
        {
            get => this.tagMapping.TagMinOutOfRange;
            set => this.tagMapping.UpdateTagMinOutOfRange(value);
        }

        [DependsOn("VariablePrimaryKey")]
        public string ModelVariablePrimaryKey
        {
            get => this.tagMapping.VariablePrimaryKey;
            set
            {
                // The key is only sent to the model when it differs from the current one.
                if (this.tagMapping.VariablePrimaryKey != value)
                {
                    this.tagMapping.Update("VariablePrimaryKey", value, null);
                }
            }
        }

        [DependsOn("VarUOM", "ServerValue", "ServerObjectDisplayUnits")]
        [CalculatedUsing("ReferenceObject")]
        public string VariableValue
        {
            get
            {
                // GetValue converts the variable's value into ModelVariableUOM before the shared
                // converter formats it; without a reference object the text is "N/A".
                if (this.ReferenceObject != null)
                {
                    return Convert.ToString(GlobalDisplayValueConverter.Convert(
                        new object[] { this.GetValue() }, typeof(string), null, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
                }

                return "N/A";
            }

            set
            {
                // Writes are dropped when no unit resolves, which happens when VarUOM is empty and
                // there is no reference object.
                if (this.ModelVariableUOM != null)
                {
                    DataReferenceHelper.UpdateReferenceObjectValue(this.tagMapping, value, this.ModelVariableUOM);
                }
            }
        }

        [DependsOn("VarUOM", "ServerObjectDisplayUnits")]
        [CalculatedUsing("ReferenceObject")]
        public string ModelVariableUOM
        {
            get => this.GetSelectedUnit();
            set => this.SelectedUnitChanged(value);
        }

        [CalculatedUsing("ReferenceObject", "ServerObjectDisplayUnits", "ServerObjectType")]
        public ObservableCollection<string> DisplayUnits
        {
            get
            {
                // Null when there is no reference object; otherwise the units valid for the server
                // object's type.
                return this.ReferenceObject is null ? null : this.clientDataModel.GetUnits(this.ReferenceObject.ServerObjectType);
            }
        }

        public IReadOnlyCollection<string> TagIfBadQualityList
        {
            get
            {
                return this.clientDataModel.GetTagIfBadQualityList();
            }
        }

        [DependsOn("Status")]
        public TagMappingStatus Status
        {
            get
            {
                return this.tagMapping.Status;
            }
        }

        [DependsOn("ErrorMessage")]
        public string ErrorMessage
        {
            get
            {
                return this.tagMapping.ErrorMessage;
            }
        }

        public IEnumerable<string> AllVariablesAndParametersNamesInSimulation
        {
            get
            {
                var variables = this.sim.AllVariablesAndParametersNamesInSimulation.Select(v => v.Value);
                var parameters = this.sim.AllParametersNamesInSimulation.Select(v => v.Value);
                var realParameters = this.sim.AllRealParametersNamesInSimulation.Values;
                // Parameters are removed unless they are also real parameters, and the result is
                // sorted. Example: variables {A, P1, R1}, parameters {P1, R1}, real {R1} gives
                // parameters.Except(real) = {P1}, so the result is {A, R1}. Except also drops
                // duplicate names.
                var names = variables.Except(parameters.Except(realParameters)).OrderBy(e => e);

                return names;
            }
        }

        [DependsOn("Tags")]
        public IEnumerable<string> Tags => this.tagMapping.Tags;

        public ICommand ChangeModelVariableNameCommand { get; set; }

        public ICommand ChangeTagNameCommand { get; set; }

        public ICommand ChangeQualityCommand { get; set; }

        public override void CleanUp()
        {
            // The weak handler on the current reference object goes first. The two normal event
            // subscriptions are then removed, because as long as they stay attached the mapping
            // and simulation hold a reference to this view model.
            this.CleanUpHandler();
            this.tagMapping.PropertyChanged -= this.GenericModelPropertyChanged;
            this.sim.PropertyChanged -= this.SimPropertyChanged;
            base.CleanUp();
        }

        public void Delete()
        {
            // This only asks the model to delete itself; it does not detach handlers.
            this.tagMapping.RequestDelete();
        }

        private void InitializePropertyChanged()
        {
            // This is an ordinary event subscription, which CleanUp removes.
            this.sim.PropertyChanged += new PropertyChangedEventHandler(this.SimPropertyChanged);
            this.tagMapping.PropertyChanged += this.GenericModelPropertyChanged;
            this.InitializeReferenceObjectPropertyChanged();
        }

        [CalculatedUsing("ReferenceObject")]
        public void RefreshHandler()
        {
            // Removing from OldReferenceObject, not from the current ReferenceObject, detaches
            // from the object the handler was actually added to before the reference changed.
            if (this.OldReferenceObject != null)
            {
                PropertyChangedEventManager.RemoveHandler(this.OldReferenceObject, this.GenericModelPropertyChanged, string.Empty);
            }

            this.InitializeReferenceObjectPropertyChanged();
        }

        private void InitializeReferenceObjectPropertyChanged()
        {
            if (this.ReferenceObject != null)
            {
                // This is a weak subscription, and the empty property name makes it receive every
                // property change of the reference object.
                PropertyChangedEventManager.AddHandler(this.ReferenceObject, this.GenericModelPropertyChanged, string.Empty);
            }

            // OldReferenceObject is recorded even when it is null, so the next refresh then skips
            // the removal.
            this.OldReferenceObject = this.ReferenceObject;
        }

        private void SimPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A display-unit change on the simulation is re-raised on the reference object. It
                // comes back through GenericModelPropertyChanged and refreshes the properties that
                // depend on ServerObjectDisplayUnits.
                case "ServerObjectDisplayUnits":
                    ((INotificationObject)this.tagMapping.ReferenceObject)?.OnPropertyChanged("ServerObjectDisplayUnits");
                    break;
            }
        }

        private string GetQualityMessage()
        {
            // For NotSet only the state is given. For example, Good yields "Quality state is
            // Good." followed by the shift-click hint listing "Red (Bad) or Yellow
            // (Questionable)".
            return this.tagMapping.Tag.VQT.Quality == Quality.NotSet
                ? string.Format("Quality state is {0}.", this.tagMapping.Tag.VQT.Quality)
                : string.Format("Quality state is {0}.\nShift + Click on button to toggle the state:\n{1}.", this.tagMapping.Tag.VQT.Quality, GetQualityToggleMessage(this.tagMapping.Tag.VQT.Quality));
        }

        private static string GetDefaultBlankIfValueNull(double? value)
        {
            // NaN is treated like null, so an unset numeric value shows as blank rather than as
            // "NaN".
            return value is null || double.IsNaN(value.Value)
                ? string.Empty
                : Convert.ToString(GlobalDisplayValueConverter.Convert(
                    new object[] { value }, typeof(string), null, CultureInfo.CurrentCulture), CultureInfo.CurrentCulture);
        }

        private static string GetQualityToggleMessage(Quality quality)
        {
            // For each set state this returns the text of the two other states; NotSet and unknown
            // values return an empty string.
            switch (quality)
            {
                case Quality.Good:
                    return "Red (Bad) or Yellow (Questionable)";
                case Quality.Questionable:
                    return "Green (Good) or Yellow (Questionable)";
                case Quality.Bad:
                    return "Green (Good) or Red (Bad)";
                case Quality.NotSet:
                default:
                    return string.Empty;
            }
        }

        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            // Each model change is offered to both maps: the dependent view-model properties are
            // raised, and mapped methods are invoked.
            this.MappedPropertyChanged(PropertiesMapping, args);
            this.MappedMethodInvoke(MethodsMapping, args);
        }

        protected override void CalculatedFrom(string propertyName)
        {
            // Supplies this type's calculated maps to the base implementation.
            this.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        }

        private void ChangeModelVariableName(object parameter)
        {
            // Only a XamTextEditor parameter is handled; any other parameter is ignored.
            if (!(parameter is Infragistics.Windows.Editors.XamTextEditor editor))
            {
                return;
            }

            string variableName = editor.Text;
            var validationRule = new ReferenceNameValidationRule();
            ValidationResult result = validationRule.Validate(variableName, CultureInfo.CurrentCulture);
            if (!result.IsValid)
            {
                // A name rejected by ReferenceNameValidationRule is discarded, and the editor is
                // reset to the current key.
                editor.Text = this.ModelVariablePrimaryKey;
                return;
            }

            this.ModelVariablePrimaryKey = variableName;
            // Raised explicitly so the binding refreshes even when the name was unchanged and the
            // setter skipped Update.
            this.OnPropertyChanged("ModelVariablePrimaryKey");
        }

        public void ChangeQuality(object parameter)
        {
            // Quality cycles Good → Questionable → Bad → Good, while NotSet stays NotSet. Tag must
            // be non-null, since it is dereferenced.
            Quality newQuality = Quality.NotSet;

            if (this.tagMapping.Tag.VQT.Quality.Equals(Quality.Good))
            {
                newQuality = Quality.Questionable;
            }
            else if (this.tagMapping.Tag.VQT.Quality.Equals(Quality.Questionable))
            {
                newQuality = Quality.Bad;
            }
            else if (this.tagMapping.Tag.VQT.Quality.Equals(Quality.Bad))
            {
                newQuality = Quality.Good;
            }

            this.tagMapping.UpdateQuality(newQuality);
        }

        private void ChangeTagName(object parameter)
        {
            var editor = parameter as Infragistics.Windows.Editors.XamTextEditor;

            // Nothing happens when both the typed text and the current name are empty.
            if (this.tagMapping == null || (string.IsNullOrEmpty(editor?.Text) && string.IsNullOrEmpty(this.TagFullName)))
            {
                return;
            }

            string newTagName = editor?.Text?.Trim();
            if (this.IsTagNameValid(newTagName))
            {
                this.TagFullName = newTagName;
            }
            else
            {
                // A rejected name re-raises TagFullName and puts the current name back into the
                // editor. For example, with a current name of "Plant.T1", typing "plant.t1" is
                // rejected and the editor shows "Plant.T1" again.
                this.OnPropertyChanged("TagFullName");
                editor.Text = this.TagFullName;
            }
        }

        private bool IsTagNameValid(string newTagName)
        {
            // A name is valid when it is non-empty and differs, ignoring case, from the current
            // full name; when there is no tag, any non-empty name passes.
            return !string.IsNullOrEmpty(newTagName) && (this.tagMapping.Tag == null || !this.tagMapping.Tag.FullName.Equals(newTagName, StringComparison.OrdinalIgnoreCase));
        }

        private void SelectedUnitChanged(string newDisplayUnit)
        {
            string oldDisplayUnit = this.ModelVariableUOM;
            if (oldDisplayUnit != newDisplayUnit)
            {
                // A unit whose text contains "Default" is replaced by the reference object's own
                // display units.
                var isUnitDefault = !newDisplayUnit.Contains("Default");
                if (!isUnitDefault)
                {
                    newDisplayUnit = this.ReferenceObject.ServerObjectDisplayUnits;
                }

                if (this.tagMapping.VarUOM != newDisplayUnit)
                {
                    // The model stores the internal unit name, which BaseUomConverter derives from
                    // the server object type and the display name.
                    this.tagMapping.Update("VarUOM", BaseUomConverter.GetUomInternalName(this.ReferenceObject.ServerObjectType, newDisplayUnit), null);
                }
            }
        }

        private string GetSelectedUnit()
        {
            // An empty VarUOM falls back to the reference object's display units, which may be
            // null.
            if (string.IsNullOrEmpty(this.tagMapping.VarUOM))
            {
                return this.ReferenceObject?.ServerObjectDisplayUnits;
            }

            return this.tagMapping.VarUOM;
        }

        private static double? ConvertValueInDouble(string value)
        {
            // Null means no value, and the getters show it as blank. Parsing uses the current
            // culture.
            double? actualValue = null;
            if (value != null)
            {
                // Text that does not parse, including an empty string, yields null, as does null.
                if (double.TryParse(value, out double actualValueAsDouble))
                {
                    actualValue = actualValueAsDouble;
                }
            }

            return actualValue;
        }

        private string GetValue()
        {
            // The model variable's value is converted into the selected unit.
            return DataReferenceHelper.GetConvertedValue(this.tagMapping, this.ModelVariableUOM);
        }

        public void CleanUpHandler()
        {
            // The handler is removed from the current reference object, which matches
            // OldReferenceObject after the last refresh.
            if (this.ReferenceObject != null)
            {
                PropertyChangedEventManager.RemoveHandler(this.ReferenceObject, this.GenericModelPropertyChanged, string.Empty);
            }
        }
    }
}
