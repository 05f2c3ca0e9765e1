using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Media;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;

namespace SimCentral.Client.SimEditor.ViewModel
{
    /// <summary>
    /// What a variable reference box on the canvas shows: the reference's name, value and unit,
    /// its description, the specification flags of the referenced variable, which of these fields
    /// are shown (the reference's show options: "Yes" in IsNameHidden/IsUnitsHidden hides,
    /// "Yes" in ShowDescription/ShowSpecification shows), and the widths the box lays them out in.
    /// </summary>
    internal class VariableReferenceViewModel : NotificationObjectMapper
    {
        private const string Yes = "Yes";
        private const double DefaultFontSize = 12d;
        private const double MinimumNameWidth = 50d;

        private readonly IVariableReference variableReference;
        private IReferenceObject referenceObject;
        private double nameWidth;
        private double valueWidth;
        private double unitsWidth;
        private double descriptionWidth;
        private double valueMinWidth;

        public VariableReferenceViewModel(IVariableReference variableReference, IAutoCompleteManager autoCompleteManager, IClientDataModel clientDataModel)
        {
            variableReference.ThrowIfNullArgument(nameof(variableReference));
            this.variableReference = variableReference;
            AutoCompleteManager = autoCompleteManager;
            ClientDataModel = clientDataModel;
            this.variableReference.PropertyChanged += ReferencePropertyChanged;
            HookReferenceObject();

            nameWidth = MeasureString(Name, MinimumNameWidth);
            valueWidth = MeasureString(Value);
            unitsWidth = MeasureString(SelectedUnit);
        }

        /// <summary>
        /// Gets the suggestions the name editor offers.
        /// </summary>
        public IAutoCompleteManager AutoCompleteManager { get; }

        public IClientDataModel ClientDataModel { get; }

        /// <summary>
        /// Gets the variable reference the box shows.
        /// </summary>
        public ISimObject SimObject => variableReference;

        public string Name => variableReference.PlacableName;

        /// <summary>
        /// Gets the referenced value as the server sends it (canonical, invariant culture).
        /// </summary>
        public string Value => Convert.ToString(variableReference.ServerValue, CultureInfo.InvariantCulture);

        /// <summary>
        /// Gets the unit the box shows: the reference's own, or the unit its variable is shown in when it
        /// has none (a simulation opened again keeps a reference's unit only where the user chose one).
        /// </summary>
        public string SelectedUnit => string.IsNullOrEmpty(variableReference.VarRefDisplayUnit) ? referenceObject?.ServerObjectDisplayUnits : variableReference.VarRefDisplayUnit;

        public string FullDescription => variableReference.GetSValue("Description") ?? string.Empty;

        public string Description => FullDescription;

        public bool IsStale => variableReference.IsStale;

        public bool IsVariableTypeReference => variableReference.ReferencesType == "Variable";

        public CommonConstants.SolvedStatusReason SolvedStatus => variableReference.SolvedStatus;

        public Visibility IsNameHidden => Hidden("IsNameHidden");

        public Visibility IsUnitsHidden => Hidden("IsUnitsHidden");

        public Visibility ShowDescription => Shown("ShowDescription");

        public Visibility ShowSpecification => Shown("ShowSpecification", Yes);

        public bool Fixed => referenceObject?.Fixed ?? variableReference.ServerFixed;

        public bool IsSpecificationLockedAsLastOneInArray => referenceObject?.IsSpecificationLockedAsLastOneInArray ?? false;

        public bool IsSpecifiedOverridden => referenceObject?.IsSpecifiedOverridden ?? false;

        public CommonConstants.SpecificationLockOptions SpecificationLockInCurrentMode => referenceObject?.SpecificationLockInCurrentMode ?? default(CommonConstants.SpecificationLockOptions);

        public bool SpecificationFromTypeInCurrentMode => referenceObject?.SpecificationFromTypeInCurrentMode ?? false;

        public double NameWidth
        {
            get => nameWidth;
            set => SetProperty(ref nameWidth, value);
        }

        public double ValueWidth
        {
            get => valueWidth;
            set => SetProperty(ref valueWidth, value);
        }

        public double UnitsWidth
        {
            get => unitsWidth;
            set => SetProperty(ref unitsWidth, value);
        }

        public double DescriptionWidth
        {
            get => descriptionWidth;
            set => SetProperty(ref descriptionWidth, value);
        }

        public double ValueMinWidth
        {
            get => valueMinWidth;
            set => SetProperty(ref valueMinWidth, value);
        }

        /// <summary>
        /// The width the text takes in the reference's font, and at least <paramref name="minimumWidth"/>.
        /// </summary>
        public double MeasureString(string text, double minimumWidth = 0d)
        {
            if (string.IsNullOrEmpty(text))
            {
                return minimumWidth;
            }

            if (!double.TryParse(variableReference.ObjectFontSize, NumberStyles.Float, CultureInfo.InvariantCulture, out var fontSize) || fontSize <= 0)
            {
                fontSize = DefaultFontSize;
            }

            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(variableReference.ObjectFontFamily ?? "Segoe UI"), fontSize, Brushes.Black, 1d);
            return Math.Max(Math.Ceiling(formatted.WidthIncludingTrailingWhitespace), minimumWidth);
        }

        private Visibility Hidden(string key) => variableReference.GetSValue(key) == Yes ? Visibility.Collapsed : Visibility.Visible;

        private Visibility Shown(string key, string byDefault = null) => (variableReference.GetSValue(key) ?? byDefault) == Yes ? Visibility.Visible : Visibility.Collapsed;

        private void HookReferenceObject()
        {
            if (referenceObject != null)
            {
                referenceObject.PropertyChanged -= ReferenceObjectPropertyChanged;
            }

            referenceObject = variableReference.ReferenceObject;
            if (referenceObject != null)
            {
                referenceObject.PropertyChanged += ReferenceObjectPropertyChanged;
            }
        }

        /// <summary>
        /// The box shows the reference and what it refers to, so any change of either refreshes it.
        /// </summary>
        private void ReferencePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(IVariableReference.ReferenceObject))
            {
                HookReferenceObject();
            }

            OnPropertyChanged(string.Empty);
        }

        private void ReferenceObjectPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(string.Empty);
        }

        public void CleanUp()
        {
            variableReference.PropertyChanged -= ReferencePropertyChanged;
            if (referenceObject != null)
            {
                referenceObject.PropertyChanged -= ReferenceObjectPropertyChanged;
                referenceObject = null;
            }
        }
    }
}
