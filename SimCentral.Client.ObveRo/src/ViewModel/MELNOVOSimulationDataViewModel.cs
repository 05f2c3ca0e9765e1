/*
 * Exposes the active simulation's plant area, and whether it can be edited, as bindable properties
 * that follow the active simulation and the connection state. When the active simulation changes,
 * it drops the old simulation's info object and monitor and attaches to the new one. Change events
 * from that info object and from the connection manager pass through the shared property mapping
 * and come back out as this view model's notifications. Writing the plant area only sends an
 * update request; the displayed value changes when the info object reports its own change. Dispose
 * detaches every handler that the constructor and Subscribe added.
 */
using Ixvoto.Utilities.IBrowse;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;

namespace SimCentral.Client.ObveRo.ViewModel
{
    /// <summary>
    /// Exposes Melnovo-related simulation data and provides access interfaces
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MELNOVOSimulationDataViewModel : NotificationObjectMapper, IDisposable
    {
        /// <summary>
        /// Built once for the type and read by MappedPropertyChanged to turn source property names
        /// into this view model's property names.
        /// </summary>
        private static readonly Dictionary<string, List<string>> PropertiesMapping;
        /// <summary>
        /// Stays non-null only while a non-null simulation is subscribed; while it is null,
        /// PlantArea reads as an empty string.
        /// </summary>
        private IObveRoInfo obveRoInfo = null;
        private readonly IMonitoringService monitoringService;
        /// <summary>
        /// Keeps the subscribed simulation so that UnSubscribe can reach the old one after
        /// ClientDataModel.ActiveSimulation already holds the new one.
        /// </summary>
        private ISimulation activeSimulation;

        static MELNOVOSimulationDataViewModel()
        {
            PropertiesMapping = GetPropertiesMapping<MELNOVOSimulationDataViewModel>();
        }

        [ImportingConstructor]
        public MELNOVOSimulationDataViewModel(IClientDataModel clientDataModel, IMelnovoConnectionManager melnovoConnectionManager, IMonitoringService monitoringService)
        {
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            melnovoConnectionManager.ThrowIfNullArgument(nameof(melnovoConnectionManager));
            monitoringService.ThrowIfNullArgument(nameof(monitoringService));

            ClientDataModel = clientDataModel;
            this.monitoringService = monitoringService;
            MelnovoConnectionManager = melnovoConnectionManager;

            // Both handlers are attached before the active simulation is read, so a switch that
            // comes afterwards still reaches ClientDataModelPropertyChanged.
            ClientDataModel.PropertyChanged += ClientDataModelPropertyChanged;
            MelnovoConnectionManager.PropertyChanged += GenericModelPropertyChanged;
            activeSimulation = ClientDataModel.ActiveSimulation;
            Subscribe(activeSimulation);
        }

        public IMelnovoConnectionManager MelnovoConnectionManager { get; }

        /// <summary>
        /// The attribute covers only the connection state; changes of the active simulation are
        /// announced by hand in Subscribe and UnSubscribe.
        /// </summary>
        [DependsOn(nameof(IMelnovoConnectionManager.IsConnected))]
        public bool IsEnabled => ClientDataModel.ActiveSimulation != null && MelnovoConnectionManager.IsConnected;
        public IClientDataModel ClientDataModel { get; }

        [DependsOn(nameof(IObveRoInfo.PlantArea))]
        public string PlantArea
        {
            get => obveRoInfo?.PlantArea ?? string.Empty;
            set
            {
                // For example, " A1 " becomes "A1", and if "A1" is already the current plant area,
                // no request is sent. A null value throws at this line.
                value = value.Trim();
                // The trimmed value is only sent as a change request; obveRoInfo is not written
                // here, so the getter shows the new value once obveRoInfo raises its own change.
                if (obveRoInfo != null && obveRoInfo.PlantArea != value)
                {
                    ExtensibilityHelper.SendExtensionUoW(
                      ClientDataModel.ClientDataAccess,
                      "Simulation.ObveRo",
                      ClientDataModel.ActiveSimulation,
                      new Dictionary<string, string> { { nameof(PlantArea), value } },
                      null,
                      null,
                      null);
                }
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// Only event handlers and the monitor are released, so a call with disposing set to false
        /// does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                ClientDataModel.PropertyChanged -= ClientDataModelPropertyChanged;
                MelnovoConnectionManager.PropertyChanged -= GenericModelPropertyChanged;
                UnSubscribe(activeSimulation);
                activeSimulation = null;
            }
        }

        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            MappedPropertyChanged(PropertiesMapping, e);
        }

        private void ClientDataModelPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to any other property of the client data model are ignored.
            if (e.PropertyName == nameof(IClientDataModel.ActiveSimulation))
            {
                // Detaching comes first, so the old info object's handler and its monitor are
                // removed before the field is overwritten.
                UnSubscribe(activeSimulation);
                activeSimulation = ClientDataModel.ActiveSimulation;
                Subscribe(activeSimulation);
            }
        }

        private void Subscribe(ISimulation sim)
        {
            if (sim != null)
            {
                obveRoInfo = sim.GetObveRoInfo();
                obveRoInfo.PropertyChanged += GenericModelPropertyChanged;
                // These notifications are raised because obveRoInfo was just replaced, and the
                // mapping only relays changes that the info object raises itself.
                this.OnPropertyChanged(nameof(PlantArea));
                this.OnPropertyChanged(nameof(IsEnabled));
                monitoringService.GenericSetupMonitorForObject(sim, IBrowseMonitors.DefaultFacetMonitor);
            }
        }

        private void UnSubscribe(ISimulation sim)
        {
            // Clearing the info object and removing the monitor are checked separately, so each
            // step runs only when its own object exists.
            if (obveRoInfo != null)
            {
                obveRoInfo.PropertyChanged -= GenericModelPropertyChanged;
                obveRoInfo = null;
                this.OnPropertyChanged(nameof(PlantArea));
                this.OnPropertyChanged(nameof(IsEnabled));
            }
            if (sim != null)
            {
                monitoringService.GenericUnsubscribeMonitorForObject(sim, IBrowseMonitors.DefaultFacetMonitor);
            }
        }
    }
}
