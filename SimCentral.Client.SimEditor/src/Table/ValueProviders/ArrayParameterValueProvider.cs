using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Controls;
using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.Shared.Helpers;
using SimCentral.Client.SimEditor.Table.Interfaces;
using SimCentral.Client.ViewModel.Parameters;

namespace SimCentral.Client.SimEditor.Table.ValueProviders
{
    /// <summary>
    /// Binds one array parameter element's value for display and editing. Edited text is converted
    /// from the table's displayed unit back to the internal unit before it is sent to the server.
    /// </summary>
    public class ArrayParameterValueProvider : NotificationObject, IDisposable
    {
        private IParameterElement parameterElement;
        private IUomController uomController;

        public ArrayParameterValueProvider(IParameterElement parameterElement, IUomController uomController)
        {
            parameterElement.ThrowIfNullArgument(nameof(parameterElement));
            uomController.ThrowIfNullArgument(nameof(uomController));

            this.parameterElement = parameterElement;
            this.uomController = uomController;

            // The handler is built by a method, so each call returns a new delegate instance.
            this.parameterElement.PropertyChanged += ParameterElementOnPropertyChanged();
            uomController.UomChanged += UomControllerUomChanged;
            this.parameterElement.Owner.PropertyChanged += OwnerPropertyChanged;
        }

        private void OwnerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "Description")
            {
                OnPropertyChanged("Tooltip");
            }
        }

        private void UomControllerUomChanged(object sender, EventArgs e)
        {
            // A unit change alters how the value is displayed, so the bound Value is re-read.
            OnPropertyChanged("Value");
        }

        private PropertyChangedEventHandler ParameterElementOnPropertyChanged()
        {
            return new PropertyChangedEventHandler((sender, arg) => {
                if (arg.PropertyName == "Value")
                {
                    OnPropertyChanged("Value");
                }
            });
        }

        /// <summary>
        /// Value Property to be called from XAML
        /// </summary>
        public string Value
        {
            get
            {
                return CommonUtilities.ConvertType<string>(parameterElement.GuiValue);
            }
            set
            {
                // This skips the send only when the text is unchanged and the element is already
                // set by the user. Re-entering the same text on a value the user has not set still
                // sends it, which marks it as user set.
                if (CommonUtilities.ConvertType<string>(parameterElement.GuiValue) == value && parameterElement.IsSetByUser)
                {
                    return;
                }

                SendGuiValueToServer(value);
            }
        }

        public object Tooltip
        {
            get
            {
                // The tooltip shows the model path and element name on the first line and the
                // owner's description on the second.
                return $"{parameterElement.Owner.GetCompleteModelPath()}.{parameterElement?.ParameterElementName}\n{parameterElement.Owner?.Description}";
            }
        }

        private string GetTableUnit()
        {
            // The displayed unit comes from the unit cells already created for the owner's
            // parameter type. It is "-" if none exist.
            return uomController.GetUnitForDataType(parameterElement.Owner.GuiParameterType);
        }

        private void SendGuiValueToServer(string value)
        {
            string convertedValueToServer = ConvertUiValueToServerValue(value);

            // A value the server parameter type cannot accept is dropped without any message.
            if (ParameterHelper.CanSendParameterValueToServer(convertedValueToServer, parameterElement.Owner.ServerParameterType))
            {
                parameterElement.SendValueToServer(convertedValueToServer);
            }
        }

        /// <summary>
        /// Uses the global CultureInfo to parse the value to change to the locale decimal point.
        /// e.g. 100.50 with global culture info of CA-FR changes to 100,50
        /// </summary>
        /// <param name="value">Text representation to send to server</param>
        private string ConvertUiValueToServerValue(string value)
        {
            string result = value;

            var validationRule = new VariableValueValidationRule();
            ValidationResult validationResult = validationRule.Validate(value, null);

            // Invalid input bypasses parsing and conversion and is passed on unchanged, so
            // CanSendParameterValueToServer decides whether it goes to the server.
            if (validationResult.IsValid)
            {
                // Important to save out the number as the current culture (i.e. EN-CA)
                // it is shown on the table in the correct format -> this editor uses the GUID value and posts it to the server + other clients
                double doubleValue = double.Parse(value, CultureInfo.CurrentCulture);

                // convert the value back to internal unit, since the value we received from the grid is converted and it will be sent into the server in the same unit as it was sent.
                doubleValue = parameterElement.Owner.UomConverter().Convert(parameterElement.Owner.InternalUnit, this.GetTableUnit(), parameterElement.Owner.ServerParameterType, doubleValue);

                // The converted double is formatted as a string again for the server call.
                result = CommonUtilities.ConvertType<string>(doubleValue);
            }

            return result;
        }

        public void Dispose()
        {
            this.parameterElement.Owner.PropertyChanged -= OwnerPropertyChanged;
            this.parameterElement.PropertyChanged -= ParameterElementOnPropertyChanged();
            this.parameterElement = null;
            this.uomController.UomChanged -= UomControllerUomChanged;
            this.uomController = null;
        }
    }
}
