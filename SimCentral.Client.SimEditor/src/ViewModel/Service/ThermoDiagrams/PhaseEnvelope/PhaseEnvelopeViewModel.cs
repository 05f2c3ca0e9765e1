/*
 * Backs the phase envelope pane. It wraps an IPhaseEnvelope and exposes its stream connection,
 * configuration basis and a validation tooltip for binding. Getters read straight from
 * PhaseEnvelope. Setters and commands never write the model; they call SetServerProperty, so a new
 * value appears only after the model raises a change, which HandlePropertyChanged spreads to the
 * properties that depend on it. The constructor hooks the simulation's PropertyChanged and the
 * plot data subscription, and Dispose releases both, so each instance must be disposed when its
 * pane closes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.DataServices.DataAccess;
using SimCentral.Client.DataServices.DataModel.ThermoDiagrams;
using SimCentral.Client.DataServices.DataModel.IDataAndIBrowseAttributes;
using SimCentral.Client.DataServices.Helpers;
using SimCentral.Client.DataServices.Interfaces;
using System.Windows.Input;
using SimCentral.Client.IUIServices;
using SimCentral.Client.SimEditor.Interfaces;
using SimCentral.Client.Utilities;
using Ixvoto.Utilities.Env;

namespace SimCentral.Client.SimEditor.ViewModel.Service.ThermoDiagrams.PhaseEnvelope
{
    public class PhaseEnvelopeViewModel : ThermoDiagramViewModelExtended, IPhaseEnvelopeViewModel
    {
        #region IPhaseEnvelopeViewModel Members

        public IPhaseEnvelope PhaseEnvelope { get; set; }

        /// <summary>
        /// Property indicating whether Stream connection name textbox enabled or not.
        /// It will enabled only for configuration basis 'UserDefined'.
        /// </summary>
        [DependsOn(nameof(ConfigurationBasis))]
        public bool IsConnectionNameEnabled
        {
            get
            {
                // Any basis other than UserDefined disables the connection textbox, so the user
                // can type a name only in that mode.
                return PhaseEnvelope.ConfigurationBasis == ConfigurationBasis.UserDefined;
            }
        }

        /// <summary>
        /// Property to fetch all connectors from simulation.
        /// </summary>
        [DependsOn(nameof(StreamConnectionName))]
        public List<string> AllConnectorsInSimulation
        {
            get
            {
                // The list belongs to the simulation. SimulationPropertyChanged re-raises this
                // property when the simulation reports a change under the same name.
                return PhaseEnvelope.Sim.AllConnectorsInSimulation;
            }
        }

        /// <summary>
        /// Stream connection which defines fluid.
        /// </summary>
        [DependsOn(nameof(StreamConnectionName))]
        public string StreamConnectionName
        {
            get { return PhaseEnvelope.StreamConnectionName; }
            set
            {
                // An unchanged value, or one whose first character CanSendRequestToServer rejects,
                // is dropped without feedback, and the getter keeps showing the model's value.
                if (value != PhaseEnvelope.StreamConnectionName && CanSendRequestToServer(value))
                {
                    // Null or whitespace is sent as an empty string, so typing "   " clears the
                    // connection on the server.
                    var connectionName = string.IsNullOrWhiteSpace(value) ? string.Empty : value;
                    SetServerProperty(nameof(IPhaseEnvelope.StreamConnectionName), connectionName);
                }
            }
        }

        /// <summary>
        /// Tooltip for Stream connection textbox
        /// </summary>
        [DependsOn(nameof(FluidTypeStr), nameof(StreamConnectionName))]
        public string StreamConnectionTooltip
        {
            get
            {
                // The chosen message is used as a composite format, so a {0} placeholder in it
                // receives the current connection name. An empty message skips formatting and
                // hides the tooltip.
                string streamConnectionTooltip = GetStreamConnectionTooltip();

                if (!string.IsNullOrEmpty(streamConnectionTooltip))
                {
                    streamConnectionTooltip = string.Format(CultureInfo.InvariantCulture,
                        streamConnectionTooltip, PhaseEnvelope.StreamConnectionName, CultureInfo.InvariantCulture);
                }
                return streamConnectionTooltip;
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Instantiate the phase envelope vm
        /// </summary>
        /// <param name="phaseEnvelope">the phase envelope</param>
        /// <param name="clientDataModel">the client data model</param>
        /// <param name="clientDataAccess">the client data access</param>
        /// <param name="monitoringService">the monitoring service</param>
        public PhaseEnvelopeViewModel(IPhaseEnvelope phaseEnvelope, IClientDataModel clientDataModel,
                                            IClientDataAccess clientDataAccess, IMonitoringService monitoringService,
                                            IDispatcherInvoke dispatcherInvoke, IFileDialogService fileDialogService,
                                            ISystemEnvironment environment, IDisplayMessageService displayMessageService,
                                            IUomConverter uomConverter)
            : base(phaseEnvelope, clientDataModel, clientDataAccess, monitoringService, dispatcherInvoke, fileDialogService, environment, displayMessageService, uomConverter)
        {
            phaseEnvelope.ThrowIfNullArgument(nameof(phaseEnvelope));
            clientDataModel.ThrowIfNullArgument(nameof(clientDataModel));
            uomConverter.ThrowIfNullArgument(nameof(uomConverter));

            this.PhaseEnvelope = phaseEnvelope;
            // Dispose removes this handler again; without that, the simulation would keep the view
            // model alive after its pane closes.
            PhaseEnvelope.Sim.PropertyChanged += SimulationPropertyChanged;
            // The plot data subscription must be released by the matching UnsubscribeIDataForPlot
            // call in Dispose.
            PhaseEnvelopeHelper.SubscribeIDataForPlot(monitoringService, PhaseEnvelope);
            InitializeCommands();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Built once for the type: it maps a property name to the view model properties that
        /// depend on it, and HandlePropertyChanged uses it to raise those notifications.
        /// </summary>
        private static readonly IReadOnlyDictionary<string, List<string>> PropertiesMapping =
            NotificationObjectMapper.GetPropertiesMapping<PhaseEnvelopeViewModel>();

        #endregion

        #region Commands

        public ICommand SetConfigurationBasisCommand { get; private set; }

        #endregion

        #region Methods
        protected override void HandlePropertyChanged(string propertyName)
        {
            base.HandlePropertyChanged(propertyName);
            // The base class handles the change first, then each mapped dependent is notified; for
            // example, a ConfigurationBasis change also refreshes IsConnectionNameEnabled.
            MappedPropertyChanged(PropertiesMapping, new PropertyChangedEventArgs(propertyName));
        }

        public override void Dispose()
        {
            base.Dispose();
            // PhaseEnvelope is still read after base.Dispose, so these steps must come before
            // CleanUp.
            PhaseEnvelopeHelper.UnsubscribeIDataForPlot(MonitoringService, this.PhaseEnvelope);
            PhaseEnvelope.Sim.PropertyChanged -= SimulationPropertyChanged;
            CleanUp();
        }

        private void InitializeCommands()
        {
            SetConfigurationBasisCommand = new DelegateCommand<string>(SetConfigurationBasis);
        }

        /// <summary>
        /// Handle the property changed event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SimulationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this one simulation property matters here. The tooltip is refreshed as well,
            // because a connection that was reported missing may now exist, or the reverse.
            if (e.PropertyName == nameof(AllConnectorsInSimulation))
            {
                OnPropertyChanged(nameof(AllConnectorsInSimulation));
                OnPropertyChanged(nameof(StreamConnectionTooltip));
            }
        }

        #region ICommand Actions

        private void SetConfigurationBasis(string configurationBasis)
        {
            // Parsing ignores case, so the command parameter "userdefined" matches UserDefined.
            Enum.TryParse(configurationBasis, true, out ConfigurationBasis value);
            if (PhaseEnvelope.ConfigurationBasis != value)
            {
                // The enum goes to the server as its integer value, not as its name.
                SetServerProperty(nameof(IPhaseEnvelope.ConfigurationBasis), (int)value);
            }
        }

        #endregion

        /// <summary>
        /// Fetches the stream connection tooltip.
        /// Checks whether Fluid type and connection name is valid or not.
        /// </summary>
        /// <returns></returns>
        private string GetStreamConnectionTooltip()
        {
            // Checks run in a fixed order. An empty name gives no message, an unknown name gives
            // InvalidConnection, and a known name with no fluid type gives the second message. A
            // valid connection with a fluid type gives an empty string.
            if (!string.IsNullOrWhiteSpace(PhaseEnvelope.StreamConnectionName))
            {
                if (!IsConnectionExistOnFlowsheet(PhaseEnvelope.StreamConnectionName))
                {
                    return SimEditorResources.InvalidConnection;
                } 
                else if (string.IsNullOrWhiteSpace(PhaseEnvelope.FluidTypeStr))
                {
                    return SimEditorResources.FluidTypeTemperaturePressureNotAvailable;
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Check wether any stream or unit is available with given connection name.
        /// </summary>
        /// <param name="connectionName">name of the stream or unit</param>
        /// <returns>true if connection name exists else false</returns>
        private bool IsConnectionExistOnFlowsheet(string connectionName)
        {
            // Names are matched ignoring case on the main flowsheet only. If no connector matches,
            // FindModel is tried, so a unit name also counts as a valid connection.
            IConnectorInstance connection = PhaseEnvelope.Sim.MainFlowsheet.Connectors
                                                .FirstOrDefault(i => i.Name.Equals(connectionName,
                                                                                   StringComparison.OrdinalIgnoreCase));
            return connection != null || PhaseEnvelope.Sim.MainFlowsheet.FindModel(connectionName) != null;
        }

        private static bool CanSendRequestToServer(string streamConnection)
        {
            // Only the first character is checked. For example, "", "S1", "7" and "-1" pass, while
            // " S1" and "_S1" are rejected.
            return (string.IsNullOrWhiteSpace(streamConnection) ||
                    char.IsLetter(streamConnection[0]) ||
                    char.IsDigit(streamConnection[0]) ||
                    streamConnection[0] == '-');
        }

        #endregion
    }
}
