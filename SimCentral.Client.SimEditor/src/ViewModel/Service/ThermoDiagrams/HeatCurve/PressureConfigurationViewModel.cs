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
    /// Start and end pressure row of the heat curve configuration list. Values are shown in the
    /// diagram's pressure unit and converted before they are sent to the server.
    /// </summary>
    public class PressureConfigurationViewModel : ConfigurationBaseViewModel
    {
        /// <summary> USes to specify backing store for mapped properties.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping =
          NotificationObjectMapper.GetPropertiesMapping<PressureConfigurationViewModel>();

        private readonly IHeatCurve heatCurve;

        /// <summary>Initializes a new instance of the <see cref="T:PressureConfigurationViewModel"/> class.
        /// </summary>
        /// <param name="heatCurve">The heat curve.</param>
        /// <param name="uomConverter">The unit of measurement converter.</param>
        /// <param name="clientDataModel">The client data model.</param>
        /// <param name="clientDataAccess">The client data access.</param>
        /// <param name="monitoringService">The monitoring service.</param>
        public PressureConfigurationViewModel(IHeatCurve heatCurve, IUomConverter uomConverter, IClientDataModel clientDataModel, IClientDataAccess clientDataAccess, IMonitoringService monitoringService)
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
            // Mapped dependents, such as StartValue depending on StartingPressure and PressureUom,
            // are raised after the base handling.
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>Gets the specification name.
        /// </summary>
        ///  <returns>The pressure specification name.</returns>
        public override string SpecificationName => SimEditorResources.Pressure;

        /// <summary>Gets or sets the start value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.StartingPressure), nameof(IThermoDiagram.PressureUom))]
        public override string StartValue
        {
            get
            {
                // The getter converts the stored internal value into the display unit, so changing
                // PressureUom alone changes the displayed text.
                return ConvertValueFromInternalUnits(heatCurve.StartingPressure);
            }

            set
            {
                // The typed text is compared with the stored value shown in the display unit, so
                // both sides of the check use the same unit. The server
                // receives the converted value.
                if (CanSendValueToServer(value) && value != StartValue)
                {
                    SetServerProperty(nameof(heatCurve.StartingPressure), GetConvertedValue(value));
                }
            }
        }

        /// <summary>Gets or sets the end value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.EndingPressure), nameof(IThermoDiagram.PressureUom))]
        public override string EndValue
        {
            get
            {
                return ConvertValueFromInternalUnits(heatCurve.EndingPressure);
            }

            set
            {
                if (CanSendValueToServer(value) && value != EndValue)
                {
                    SetServerProperty(nameof(heatCurve.EndingPressure), GetConvertedValue(value));
                }
            }
        }

        /// <summary>Gets the pressure unit of measure.
        /// </summary>
        [DependsOn(nameof(IThermoDiagram.PressureUom))]
        public override string Uom
        {
            get
            {
                return heatCurve.PressureUom;
            }
        }

        /// <summary>Gets the tool tip for start value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.StartingPressureIsSetByUser))]
        public override string StartValueTooltip
        {
            get
            {
                // The overridden tooltip appears only when the user has set the start pressure;
                // otherwise the tooltip is empty.
                if (!heatCurve.StartingPressureIsSetByUser)
                {
                    return string.Empty;
                }

                return SimEditorResources.OverriddenValueTooltip;
            }
        }

        /// <summary>Gets the tool tip for end value.
        /// </summary>
        [DependsOn(nameof(IHeatCurve.EndingPressureIsSetByUser))]
        public override string EndValueTooltip
        {
            get
            {
                if (!heatCurve.EndingPressureIsSetByUser)
                {
                    return string.Empty;
                }

                return SimEditorResources.OverriddenValueTooltip;
            }
        }
    }
}
