using Ixvoto.Utilities.Env;
using Ixvoto.Utilities.NotificationObjects;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using SimCentral.Client.IUIServices;
using SimCentral.Client.Utilities;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams
{
    /// <summary>
    /// Base of the view models of the diagrams of a fluid (heat curve, phase envelope): where the fluid
    /// comes from and its fluid type.
    /// </summary>
    public abstract class ThermoDiagramViewModelExtended : ThermoDiagramViewModel
    {
        protected ThermoDiagramViewModelExtended(
            IThermoDiagramExtended thermoDiagram,
            IClientDataModel clientDataModel,
            IClientDataAccess clientDataAccess,
            IMonitoringService monitoringService,
            IDispatcherInvoke dispatcherInvoke,
            IFileDialogService fileDialogService,
            ISystemEnvironment environment,
            IDisplayMessageService displayMessageService,
            IUomConverter uomConverter)
            : base(thermoDiagram, clientDataAccess, clientDataModel, monitoringService, fileDialogService, environment, displayMessageService, dispatcherInvoke)
        {
        }

        private IThermoDiagramExtended Diagram => (IThermoDiagramExtended)Entity;

        [DependsOn(nameof(IThermoDiagramExtended.ConfigurationBasis))]
        public ConfigurationBasis ConfigurationBasis => Diagram.ConfigurationBasis;

        [DependsOn(nameof(IThermoDiagramExtended.FluidTypeStr))]
        public string FluidTypeStr => Diagram.FluidTypeStr;

        /// <summary>Whether the fluid's report options apply: once the diagram has a plot.</summary>
        [DependsOn(nameof(IThermoDiagramBase.PlotData))]
        public virtual bool IsFluidReportOptionsEnabled => ThermoDiagram.PlotData.HasValues;

        /// <summary>The derived view models release their subscriptions after this.</summary>
        public virtual void Dispose()
        {
        }
    }
}
