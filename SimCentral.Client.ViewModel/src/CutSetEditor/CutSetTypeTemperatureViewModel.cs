using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.ViewModel;

using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.ViewModel.Base;

namespace SimCentral.Client.ViewModel.CutSetEditor
{
    /// <summary>
    /// View model for cut set type temperature
    /// </summary>
    public class CutSetTypeTemperatureViewModel : DataModelViewModelBase
    {
        #region private static members

        /// <summary>
        /// Dictionary of Property name to other parameterized methods that need to be triggered function in property changed
        /// </summary>
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping;

        /// <summary>
        /// Dictionary of Property name to other dependant properties that need to triggered function in property changed
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        #endregion

        #region private variables

        /// <summary>
        /// Cut set type.
        /// </summary>
        private readonly ICutSetType cutSetType;

        /// <summary>
        /// Internal Helper data object
        /// </summary>
        private (string PropertyName, string RequestIdentity)? lastPropertyUpdateRequest = null;

        #endregion

        #region constructors

        /// <summary>
        /// Initializes static members of this class
        /// </summary>
        static CutSetTypeTemperatureViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<CutSetTypeTemperatureViewModel>();
            MethodsMapping = NotificationObjectMapper.GetMethodsMapping<CutSetTypeTemperatureViewModel>();
        }

        /// <summary>
        /// CutSetTypeTemperatureViewModel constructor.
        /// </summary>
        /// <param name="cutSetTypeTemperature">Cut set type temperature</param>
        public CutSetTypeTemperatureViewModel(ICutSetTypeTemperature cutSetTypeTemperature, IClientDataModel clientDataModel)
            : base(clientDataModel)
        {
            AssertUtilities.IsNotNull(cutSetTypeTemperature);
            this.CutSetTypeTemperature = cutSetTypeTemperature;
            // The owner of a temperature row is expected to be the cut set type; another owner
            // type throws here.
            this.cutSetType = (ICutSetType)this.CutSetTypeTemperature.Owner;
            this.RegisterEventHandlers();
        }

        #endregion

        /// <summary>
        /// Gets UniqueId
        /// </summary>
        public string UniqueId { get; }

        /// <summary>
        /// Gets CutSetTypeTemperature
        /// </summary>
        public ICutSetTypeTemperature CutSetTypeTemperature { get; }

        /// <summary>
        /// End temperature of the cut set.
        /// </summary>
        [DependsOn("EndTemperature", "TemperatureUnit")]
        public string EndTemperature
        {
            // Shown in the cut set's unit with two decimals, for example 300 K shown as 26.85 in
            // Celsius.
            get => this.GetUOMConvertedValue("K", this.cutSetType.TemperatureUnit, this.CutSetTypeTemperature.EndTemperature).ConvertType("F2");
            set
            {
                // Compared against the formatted text, so "26.850" differs from "26.85" and is
                // still sent.
                if (double.TryParse(value, out double valueParsed) && this.EndTemperature != value)
                {
                    var convertedValue = this.GetUOMConvertedValue(this.cutSetType.TemperatureUnit, "K", valueParsed);
                    this.CutSetTypeTemperature.UpdateValueOnServer(nameof(this.EndTemperature), convertedValue, this.RegisterErrorMessageHandler(nameof(this.EndTemperature)));
                }
            }
        }

        /// <summary>
        /// Registers the error message notification
        /// </summary>
        /// <returns>Request ID</returns>
        public string RegisterErrorMessageHandler(string propertyName)
        {
            // Each call replaces the pending request, so only the most recent edit can have its
            // error reported.
            this.lastPropertyUpdateRequest = (propertyName, Guid.NewGuid().ToString());
            // Callers use this to subscribe once per edit; the handler removes one subscription
            // per message.
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived += this.DataAccessErrorMessageReceived;
            return this.lastPropertyUpdateRequest.Value.RequestIdentity;
        }

        /// <summary>
        /// Number of cuts in the cut type temperature
        /// </summary>
        [DependsOn("NumberOfCuts")]
        public string NumberOfCuts
        {
            // The integer count is formatted through double to share the common ConvertType
            // formatting.
            get => ((double)this.CutSetTypeTemperature.NumberOfCuts).ConvertType();
            set
            {
                if (int.TryParse(value, out int valueParsed) && this.NumberOfCuts != value)
                {
                    this.CutSetTypeTemperature.UpdateValueOnServer(nameof(this.NumberOfCuts), valueParsed, this.RegisterErrorMessageHandler(nameof(this.NumberOfCuts)));
                }
            }
        }

        /// <summary>
        /// Incremental Temperature
        /// </summary>
        [DependsOn("TemperatureIncrement")]
        public string TemperatureIncrement
        {
            // The increment is sent and shown as entered, without unit conversion.
            get => this.CutSetTypeTemperature.TemperatureIncrement.ConvertType("F2");
            set
            {
                if (double.TryParse(value, out double valueParsed) && this.TemperatureIncrement != value)
                {
                    this.CutSetTypeTemperature.UpdateValueOnServer(nameof(this.TemperatureIncrement), valueParsed, this.RegisterErrorMessageHandler(nameof(this.TemperatureIncrement)));
                }
            }
        }

        /// <summary>
        /// Gets the Temperature Index
        /// </summary>
        [DependsOn("SequenceId")]
        public int TemperatureIndex => this.CutSetTypeTemperature.SequenceId;

        /// <summary>
        /// Gets the error message for the property name given
        /// </summary>
        /// <param name="columnName">Gets the column name corresponding to property</param>
        /// <returns>error message if any</returns>
        public override string this[string columnName] => columnName == nameof(this.EndTemperature) || columnName == nameof(this.NumberOfCuts) || columnName == nameof(this.TemperatureIncrement) ? this.Error : null;

        /// <summary>
        /// Gets cut set type Temperature cast
        /// </summary>
        /// <param name="valueToBeConverted">Value to be converted</param>
        /// <param name="fromUnit">fromUnit</param>
        /// <param name="toUnit">toUnit</param>
        /// <returns>Unit cast value</returns>
        private double GetUOMConvertedValue(string fromUnit, string toUnit, double valueToBeConverted)
        {
            return this.cutSetType.UomConverter().Convert(toUnit, fromUnit, "Temperature", valueToBeConverted);
        }

        /// <summary>
        /// Registers on events
        /// </summary>
        private void RegisterEventHandlers()
        {
            // Both the owner and the row are observed because the end temperature depends on the
            // owner's TemperatureUnit.
            this.cutSetType.PropertyChanged += this.CutSetTypeTemperaturePropertyChanged;
            this.CutSetTypeTemperature.PropertyChanged += this.CutSetTypeTemperaturePropertyChanged;
        }

        private void CutSetTypeTemperaturePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.MappedPropertyChanged(PropertiesMapping, e);
            this.MappedMethodInvoke(MethodsMapping, e);
        }

        /// <summary>
        /// Event handler for Data Access Error Message Received.
        /// </summary>
        /// <param name="key">Key Received</param>
        /// <param name="message">Message Received</param>
        private void DataAccessErrorMessageReceived(string key, string message)
        {
            this.ClientDataModel.ClientDataAccess.ErrorMessageReceived -= this.DataAccessErrorMessageReceived;

            // Request identities match here case-sensitively, unlike the editor view model.
            if (!string.IsNullOrWhiteSpace(message) && this.lastPropertyUpdateRequest != null && this.lastPropertyUpdateRequest.Value.RequestIdentity == key)
            {
                this.Error = message;
                switch (this.lastPropertyUpdateRequest?.PropertyName)
                {
                    case nameof(this.EndTemperature):
                        this.OnPropertyChanged(nameof(this.EndTemperature));
                        break;
                    case nameof(this.NumberOfCuts):
                        this.OnPropertyChanged(nameof(this.NumberOfCuts));
                        break;
                    case nameof(this.TemperatureIncrement):
                        this.OnPropertyChanged(nameof(this.TemperatureIncrement));
                        break;
                }
            }

            this.Error = null;
            this.lastPropertyUpdateRequest = null;
        }
    }
}
