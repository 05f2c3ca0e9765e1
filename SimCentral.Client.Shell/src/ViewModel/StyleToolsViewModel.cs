using System;
using System.Globalization;
using Ixvoto.Utilities.DependencyContainer;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Interfaces;
using static SimCentral.Client.DataServices.Helpers.CommonConstants;

namespace SimCentral.Client.Shell.ViewModel
{
    /// <summary>
    /// Backs the View tab's outline and font tools, as <see cref="ColorPickerViewModel"/> backs the fill picker: the
    /// tools show the ribbon's style values of the user preferences (which the editor's style manager sets from the
    /// canvas selection); a value the user picks is kept there and applied to the selection of the selected
    /// simulation's flowsheet through its <see cref="IStyleManagement"/>, in the form the graphical objects keep it
    /// (the style manager reads it back the same way).
    /// </summary>
    public class StyleToolsViewModel : IxvotoViewModelBase
    {
        private readonly IMainLayoutViewModel mainLayoutViewModel;

        public StyleToolsViewModel()
            : this(ServiceProvider.Instance.GetService<IClientDataModel>(), ServiceProvider.Instance.GetService<IMainLayoutViewModel>())
        { }

        public StyleToolsViewModel(IClientDataModel clientDataModel, IMainLayoutViewModel mainLayoutViewModel)
        {
            clientDataModel.ThrowIfNullArgument("clientDataModel", ExceptionStrings.CLIENT_DATAMODEL_MISSING_MESSAGE);
            mainLayoutViewModel.ThrowIfNullArgument("mainLayoutViewModel", ExceptionStrings.CLIENT_LAYOUT_VIEWMODEL_MISSING_MESSAGE);

            ClientDataModel = clientDataModel;
            this.mainLayoutViewModel = mainLayoutViewModel;
            // The tools are named as the preferences they show, so a selection's style reaches them by its name.
            Preferences.PropertyChanged += (sender, e) =>
            {
                OnPropertyChanged(e.PropertyName);
                if (e.PropertyName == nameof(IUserPreferences.RibbonBorderThickness))
                {
                    OnPropertyChanged(nameof(RibbonBorderThicknessIndex));
                }
            };
        }

        public IClientDataModel ClientDataModel { get; }

        public string RibbonBorderColor
        {
            get => Preferences.RibbonBorderColor;
            set
            {
                Preferences.RibbonBorderColor = value;
                Apply(style => style.ApplyBorderColor(value));
            }
        }

        /// <summary>The outline's line style as the picker numbers it (<see cref="BorderStyle"/>), applied by its name.</summary>
        public int RibbonBorderStyle
        {
            get => Preferences.RibbonBorderStyle;
            set
            {
                Preferences.RibbonBorderStyle = value;
                Apply(style => style.ApplyBorderStyle(((BorderStyle)value).ToString()));
            }
        }

        /// <summary>The outline's thickness as the picker's index into its thicknesses (1 to 5): the thickness less one.</summary>
        public int RibbonBorderThicknessIndex
        {
            get => int.TryParse(Preferences.RibbonBorderThickness, NumberStyles.Integer, CultureInfo.InvariantCulture, out var thickness) ? thickness - 1 : -1;
            set
            {
                var thickness = (value + 1).ToString(CultureInfo.InvariantCulture);
                Preferences.RibbonBorderThickness = thickness;
                Apply(style => style.ApplyBorderThickness(thickness));
            }
        }

        public string RibbonFontType
        {
            get => Preferences.RibbonFontType;
            set
            {
                Preferences.RibbonFontType = value;
                ApplyFont(Canvas.FontFamily, value);
            }
        }

        public string RibbonFontSize
        {
            get => Preferences.RibbonFontSize;
            set
            {
                Preferences.RibbonFontSize = value;
                ApplyFont(Canvas.FontSize, value);
            }
        }

        public string RibbonFontColor
        {
            get => Preferences.RibbonFontColor;
            set
            {
                Preferences.RibbonFontColor = value;
                ApplyFont(Canvas.ObjectTextColor, value);
            }
        }

        public bool IsBoldChecked
        {
            get => Preferences.IsBoldChecked;
            set
            {
                Preferences.IsBoldChecked = value;
                ApplyFont(Canvas.FontBold, value ? "Bold" : "Normal");
            }
        }

        public bool IsItalicChecked
        {
            get => Preferences.IsItalicChecked;
            set
            {
                Preferences.IsItalicChecked = value;
                ApplyFont(Canvas.FontItalic, value ? "Italic" : "Normal");
            }
        }

        public bool IsUnderlineChecked
        {
            get => Preferences.IsUnderlineChecked;
            set
            {
                Preferences.IsUnderlineChecked = value;
                ApplyFont(Canvas.Underline, value ? "Underline" : "None");
            }
        }

        private IUserPreferences Preferences => ClientDataModel.Preferences;

        private void ApplyFont(Canvas key, string value)
        {
            Apply(style => style.ApplyFontStyle(key.ToString(), value));
        }

        /// <summary>
        /// With no simulation selected the value is only kept, as the fill picker does.
        /// </summary>
        private void Apply(Action<IStyleManagement> apply)
        {
            if (mainLayoutViewModel.SelectedSimViewModel != null)
            {
                apply(mainLayoutViewModel.SelectedSimViewModel.SelectedFlowsheetViewModel.GetPlugin<IStyleManagement>());
            }
        }
    }
}
