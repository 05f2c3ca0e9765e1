namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.HeatCurve
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;

    using Client.DataServices;
    using Client.DataServices.DataModel.IDataAndIBrowseAttributes;
    using Client.DataServices.Helpers;
    using Client.DataServices.Interfaces;
    using Client.ViewModel.Entity;

    using Ixvoto.Utilities;
    using Ixvoto.Utilities.NotificationObjects;
    using Ixvoto.Utilities.Utilities;

    /// <summary>
    /// This class serves as ViewModel to provide values for fluid component.
    /// </summary>
    public class FluidComponentViewModel : UowEntityViewModel<IThermoDiagramExtended>
    {
        #region Fields

        /// <summary>
        /// Only changes on FluidComponentInfo are mapped through this table. Heat curve changes are
        /// handled by hand in HeatCurvePropertyChanged.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;

        private readonly IClientDataModel clientDataModel;

        private readonly IUomConverter uomConverter;

        /// <summary>
        /// A really small value fro tolerance checking.
        /// </summary>
        private const double Tolerance = 1E-6;

        #endregion

        #region Constructors and Destructor

        static FluidComponentViewModel()
        {
            PropertiesMapping = NotificationObjectMapper.GetPropertiesMapping<FluidComponentViewModel>();
        }

        /// <summary>
        /// Initializes a new instance of the FluidComponentViewModel class.
        /// </summary>
        /// <param name="heatCurve">Heat Curve object.</param>
        /// <param name="clientDataModel">Client data model object.</param>
        /// <param name="monitoringService">Monitoring service object to be used for the view binding.</param>
        /// <param name="uomConverter">Uom Converter object.</param>
        /// <param name="fluidCompInfo">Fluid Component Information.</param>        
        public FluidComponentViewModel(IThermoDiagramExtended heatCurve, IClientDataModel clientDataModel, IMonitoringService monitoringService, IUomConverter uomConverter, IFluidComponentInfo fluidCompInfo)
            : base(heatCurve, clientDataModel.ClientDataAccess, monitoringService)
        {
            // This check runs after base() has already read clientDataModel.ClientDataAccess, so a
            // null argument fails there first.
            clientDataModel.ThrowIfNullArgument("clientDataModel");
            uomConverter.ThrowIfNullArgument("uomConverter");            
            fluidCompInfo.ThrowIfNullArgument("fluidCompInfo");

            this.clientDataModel = clientDataModel;
            this.uomConverter = uomConverter;
            this.FluidComponentInfo = fluidCompInfo;

            // Both handlers are removed in CleanUp.
            this.FluidComponentInfo.PropertyChanged += this.FluidComponentPropertyChanged;
            this.Entity.PropertyChanged += this.HeatCurvePropertyChanged;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets Fluid component information.
        /// </summary>
        public IFluidComponentInfo FluidComponentInfo { get; }

        /// <summary>
        /// Gets or sets component value in display UOM.
        /// </summary>
        [DependsOn("ComponentValue")]
        public double ComponentValue
        {
            get
            {
                return this.ConvertValueFromInternalUnits(this.FluidComponentInfo.ComponentValue);
            }

            set
            {
                double val = this.ConvertValueToInternalUnits(value);

                // Negative display values are dropped. So are changes within 1E-6 in internal
                // units, which keeps round-trip noise, for example 0.3000000001 against 0.3, from
                // being sent to the server.
                if (value >= 0 && Math.Abs(val - this.FluidComponentInfo.ComponentValue) > Tolerance)
                {
                    // The property path is the component name with a "FluidComponents:" prefix,
                    // for example "FluidComponents:Water".
                    this.SetServerProperty("FluidComponents:" + this.FluidComponentInfo.ComponentName, val);
                }                
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Converts value from internal units to display UOM.
        /// </summary>
        /// <param name="value">Value that need to be converted.</param>
        /// <returns>Value in display UOM.</returns>
        public double ConvertValueFromInternalUnits(double value)
        {
            IVariableType variableType = this.GetCompositionVariableType();

            return this.uomConverter.Convert(this.Entity.CompositionUom, variableType.InternalUnit, variableType.VarType, value);
        }

        private IVariableType GetCompositionVariableType()
        {
            // Any basis other than Mass uses the "Moles" variable type.
            IVariableType variableType = this.clientDataModel.GetVariableType(this.Entity.CompositionBasis == Basis.Mass ? "Mass" : "Moles");

            return variableType;
        }

        /// <summary>
        /// Converts value from display UOM to internal units.
        /// </summary>
        /// <param name="value">Value that need to be converted.</param>
        /// <returns>Value in internal units.</returns>
        public double ConvertValueToInternalUnits(double value)
        {
            IVariableType variableType = this.GetCompositionVariableType();

            return this.uomConverter.Convert(variableType.InternalUnit, this.Entity.CompositionUom, variableType.VarType, value);
        }

        /// <summary>
        /// Cleanup this view model.
        /// </summary>
        public override void CleanUp()
        {
            this.FluidComponentInfo.PropertyChanged -= this.FluidComponentPropertyChanged;
            this.Entity.PropertyChanged -= this.HeatCurvePropertyChanged;
            base.CleanUp();
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// A change of the display unit changes the shown value even though the stored value stays
        /// the same.
        /// </summary>
        private void HeatCurvePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CompositionUom")
            {
                this.OnPropertyChanged("ComponentValue");
            }
        }

        /// <summary>
        /// It handles the property changed events for connector and maps the dependent properties.
        /// </summary>
        /// <param name="sender">Object from where the event is called.</param>
        /// <param name="args">Property name associated with the event call.</param>
        private void FluidComponentPropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            this.MappedPropertyChanged(PropertiesMapping, args);
        }

        #endregion
    }
}
