using Ixvoto.Utilities;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using System.Collections.Generic;
using System.ComponentModel;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    /// <summary>
    /// Temperature counterpart of PressureConfigurationViewModel, with the same conversion and
    /// tooltip rules applied to temperature and TemperatureUom.
    /// </summary>
    public class TemperatureConfigurationViewModel : ConfigurationBaseViewModel
    {
        /// <summary> USes to specify backing store for mapped properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping =
          NotificationObjectMapper.GetPropertiesMapping<TemperatureConfigurationViewModel>();

        private readonly IHeatCurve heatCurve;

        /// <summary>Initializes a new instance of the <see cref="T:TemperatureConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="heatCurve">The heat curve.</param>
        /// <param name="uomConverter">The unit of measurement converter.</param>
        /// <param name="clientDataModel">The client data model.</param>
        /// <param name="clientDataAccess">The client data access.</param>
        /// <param name="monitoringService">The monitoring service.</param>
        public TemperatureConfigurationViewModel(IHeatCurve heatCurve, IUomConverter uomConverter, IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
            : base(heatCurve, uomConverter, clientDataModel, clientDataAccess, monitoringService)
        {
            this.heatCurve = heatCurve;
        }

        /// <summary>Track property changes and update the view model accordingly
        /// </summary>
        /// <param name="propertyName">Property name that was changed</param>
        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            // Mapped dependents are raised after the base handling, so StartValue and EndValue
            // refresh when the temperature unit changes.
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Gets the specification name.
        /// </summary>
        ///  <returns>The temperature specification name.</returns>
        public override string SpecificationName => SimEditorResources.Temperature;

        /// <summary>Gets or sets the start value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.StartingTemperature), nameof(IThermoDiagram.TemperatureUom))]
        public override string StartValue
        {
            get
            {
                return ConvertValueFromInternalUnits(heatCurve.StartingTemperature);
            }

            set
            {
                // The typed text is compared with the stored value shown in the display unit. The
                // server receives the value converted by GetConvertedValue.
                if (CanSendValueToServer(value) && value != StartValue)
                {
                    SetServerProperty(nameof(heatCurve.StartingTemperature), GetConvertedValue(value));
                }
            }
        }

        /// <summary>Gets or sets the end value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.EndingTemperature), nameof(IThermoDiagram.TemperatureUom))]
        public override string EndValue
        {
            get
            {
                return ConvertValueFromInternalUnits(heatCurve.EndingTemperature);
            }

            set
            {
                if (CanSendValueToServer(value) && value != EndValue)
                {
                    SetServerProperty(nameof(heatCurve.EndingTemperature), GetConvertedValue(value));
                }
            }
        }

        /// <summary>Gets the temperature unit of measure.
        /// </summary>
        [DependsOn(nameof(IThermoDiagram.TemperatureUom))]
        public override string Uom
        {
            get
            {
                return heatCurve.TemperatureUom;
            }
        }

        /// <summary>Gets tool tip for start value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.StartingTemperatureIsSetByUser))]
        public override string StartValueTooltip
        {
            get
            {
                // The tooltip is empty unless the user has overridden the start temperature.
                if (!heatCurve.StartingTemperatureIsSetByUser)
                {
                    return string.Empty;
                }

                return SimEditorResources.OverriddenValueTooltip;
            }
        }

        /// <summary>Gets tool tip for end value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.EndingTemperatureIsSetByUser))]
        public override string EndValueTooltip
        {
            get
            {
                if (!heatCurve.EndingTemperatureIsSetByUser)
                {
                    return string.Empty;
                }

                return SimEditorResources.OverriddenValueTooltip;
            }
        }
    }
}
