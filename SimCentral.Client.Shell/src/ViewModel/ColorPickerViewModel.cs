/*
 * Exposes the ribbon fill color preference for binding and pushes a chosen color to the selected
 * flowsheet. SelectedColor reads and writes RibbonFillColor on the client data model's
 * preferences. Setting it also stores the color as a string in ModelFillColor, which forwards it
 * to the IStyleManagement plugin of the selected flowsheet when a simulation is selected. Changes
 * to the preference made elsewhere raise a SelectedColor notification through a weak event
 * subscription.
 */
using System;
using System.ComponentModel;
using System.Windows.Media;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Interfaces;
using SimCentral.Client.ViewModel.Interfaces;
using Ixvoto.Utilities.DependencyContainer;

namespace SimCentral.Client.Shell.ViewModel
{
    public class ColorPickerViewModel : IxvotoViewModelBase
    {
        private readonly IMainLayoutViewModel mainLayoutViewModel;
        private string modelFillColor;
        private readonly string defaultModelFillColor = "Black";

        public ColorPickerViewModel()
            : this(ServiceProvider.Instance.GetService<IClientDataModel>(), ServiceProvider.Instance.GetService<IMainLayoutViewModel>())
        { }

        public ColorPickerViewModel(IClientDataModel clientDataModel, IMainLayoutViewModel mainLayoutViewModel)
        {
            clientDataModel.ThrowIfNullArgument("clientDataModel", ExceptionStrings.CLIENT_DATAMODEL_MISSING_MESSAGE);
            mainLayoutViewModel.ThrowIfNullArgument("mainLayoutViewModel", ExceptionStrings.CLIENT_LAYOUT_VIEWMODEL_MISSING_MESSAGE);

            this.ClientDataModel = clientDataModel;
            this.mainLayoutViewModel = mainLayoutViewModel;
            // PropertyChangedEventManager holds the subscription weakly, so the preferences object
            // keeps no strong reference to this view model; the handler itself filters for
            // RibbonFillColor.
            PropertyChangedEventManager.AddHandler(ClientDataModel.Preferences,OnPreferencesPropertyChanged,"");
        }

        private void OnPreferencesPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if(e.PropertyName == "RibbonFillColor")
                OnPropertyChanged("SelectedColor");
        }

        public Nullable<Color> SelectedColor
        {
            get
            {
                // With no preferences object the getter yields null instead of throwing.
                return this.ClientDataModel.Preferences != null ? this.ClientDataModel.Preferences.RibbonFillColor : (Nullable<Color>)null;
            }
            set
            {
                ClientDataModel.Preferences.RibbonFillColor = value;
                // A null color becomes an empty string, which the ModelFillColor getter then
                // reports as the default "Black".
                this.ModelFillColor = !value.HasValue ? string.Empty : value.ToString();
            }
        }

        public string ModelFillColor
        {
            get
            {
                // Example: after SelectedColor is set to null the stored value is empty, so
                // bindings read "Black".
                return string.IsNullOrEmpty(this.modelFillColor) ? this.defaultModelFillColor : this.modelFillColor;
            }
            set
            {
                this.modelFillColor = value;
                // The field and the change notification are updated even when no simulation is
                // selected; only the push to the flowsheet is skipped.
                if (this.mainLayoutViewModel.SelectedSimViewModel != null)
                    this.mainLayoutViewModel.SelectedSimViewModel.SelectedFlowsheetViewModel.GetPlugin<IStyleManagement>().FillColor(value);
                OnPropertyChanged("ModelFillColor");
            }
        }

        public IClientDataModel ClientDataModel { get; private set; }
    }
}
