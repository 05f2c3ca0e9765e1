using Ixvoto.Utilities.NotificationObjects;
using Ixvoto.Utilities.Utilities;
using Ixvoto.Utilities.ViewModel;
using SimCentral.Client.ObveRo.Model;
using SimCentral.Client.ObveRo.Resources;
using SimCentral.Client.ObveRo.Service;
using SimCentral.Client.IUIServices.UILayout;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;

namespace SimCentral.Client.ObveRo.ViewModel {
    /// <summary>
    /// View model of the ObveRo ribbon tab.
    /// </summary>
    [Export]
    [PartCreationPolicy(CreationPolicy.Shared)]
    public class MelnovoRibbonTabViewModel : NotificationObjectMapper {
        // Map of properties of this class to methods that get called when the key property changes.
        private static readonly Dictionary<string, List<MethodInfo>> MethodsMapping = GetMethodsMapping<MelnovoRibbonTabViewModel>();

        // Calculated Properties.
        public static readonly Dictionary<string, List<string>> CalculatedPropertiesMapping = GetCalculatedPropertiesMapping<MelnovoRibbonTabViewModel>();
        /// <summary>
        /// Both calculated maps are built once per type by reflection over the DependsOn and
        /// CalculatedUsing attributes, so renaming a property breaks the link unless the attribute
        /// names change with it.
        /// </summary>
        public static readonly Dictionary<string, List<MethodInfo>> CalculatedMethodsMapping = GetCalculatedMethodsMapping<MelnovoRibbonTabViewModel>();

        // Shared PaneManager service.
        private readonly ISharedPaneManagerServices sharedPaneManagerServices;
        private readonly IMelnovoAddinPreferences melnovoAddinPreferences;

        // Import Constructor.
        [ImportingConstructor]
        public MelnovoRibbonTabViewModel(ISharedPaneManagerServices sharedPaneManagerServices,
            IMelnovoAddinPreferences melnovoAddinPreferences,
            IMelnovoConnectionManager melnovoConnectionManager) {
            // All three services are required; a missing import fails here, not later on first
            // use.
            sharedPaneManagerServices.ThrowIfNullArgument(nameof(sharedPaneManagerServices));
            melnovoAddinPreferences.ThrowIfNullArgument(nameof(melnovoAddinPreferences));
            melnovoConnectionManager.ThrowIfNullArgument(nameof(melnovoConnectionManager));

            this.sharedPaneManagerServices = sharedPaneManagerServices;
            this.melnovoAddinPreferences = melnovoAddinPreferences;
            this.MelnovoConnectionManager = melnovoConnectionManager;

            // Default the values to false.
            IsConnected = HasConnectionError = false;

            //Default the value to Empty
            ConnectionErrorMessage = string.Empty;

            // Create the delegate commands.
            ConnectDisconnectCommand = new DelegateCommand(ConnectDisconnect, () => true);
            // Both commands are always enabled; availability is never re-evaluated.
            ConfigurationCommand = new DelegateCommand(OpenConfigurationWindow, () => true);

            // Set up event handler delegates.
            MelnovoConnectionManager.PropertyChanged += GenericModelPropertyChanged;
        }

        /// <summary>
        /// Gets the MelnovoConnectionManager object.
        /// </summary>
        public IMelnovoConnectionManager MelnovoConnectionManager { get; }

        /// <summary>
        /// Gets the ConfigurationCommand value.
        /// </summary>
        public ICommand ConfigurationCommand { get; }

        /// <summary>
        /// Gets the ConnectDisconnect value.
        /// </summary>
        public ICommand ConnectDisconnectCommand { get; }

        private bool hasConnectionError;
        /// <summary>
        /// Gets a value indicating whether the connection has an error.
        /// </summary>
        public bool HasConnectionError {
            // Set only by UpdateConnectionStatus or by the failure path of ConnectDisconnect.
            get { return hasConnectionError; }
            private set { SetProperty(ref hasConnectionError, value); }
        }

        private string connectionErrorMessage;
        /// <summary>
        /// Gets the conection error message
        /// </summary>
        public string ConnectionErrorMessage {
            get { return connectionErrorMessage; }
            private set { SetProperty(ref connectionErrorMessage, value); }
        }

        private bool isConnected;
        /// <summary>
        /// Gets a value indicating whether the application is connected to MELNOVO servies connection.
        /// </summary>
        public bool IsConnected {
            get { return isConnected; }
            private set { SetProperty(ref isConnected, value); }
        }

        #region Calculated Properties.

        /// <summary>
        /// Updates the connection status from the connection manager.
        /// </summary>
        [DependsOn(nameof(IsConnected), nameof(HasConnectionError), nameof(ConnectionErrorMessage))]
        public void UpdateConnectionStatus() {
            // Copies the manager's state into local properties; each setter raises its own change
            // notification only when its value actually differs.
            IsConnected = MelnovoConnectionManager.IsConnected;
            HasConnectionError = MelnovoConnectionManager.HasConnectionError;
            ConnectionErrorMessage = MelnovoConnectionManager.ConnectionErrorMessage;
        }

        /// <summary>
        /// Re-evaluates the calculated properties and methods.
        /// </summary>
        /// <param name="propertyName"></param>
        protected override void CalculatedFrom(string propertyName) => 
            base.CalculatedFrom(CalculatedPropertiesMapping, CalculatedMethodsMapping, propertyName);
        #endregion

        /// <summary>
        /// Open Configuration Window.
        /// </summary>
        private void OpenConfigurationWindow() {
            // The string must match the name the configuration pane is registered under in the
            // pane manager.
            sharedPaneManagerServices.ShowPane("MelnovoConfigurationView");
        }

        /// <summary>
        /// This event handler is called whenever a property in the model is changed.
        /// so that the correct methods can be called.
        /// </summary>
        /// <param name="sender">The Sender</param>
        /// <param name="args">The PropertyChangedEventArgs</param>
        private void GenericModelPropertyChanged(object sender, PropertyChangedEventArgs args) =>
            base.MappedMethodInvoke(MethodsMapping, args);

        /// <summary>
        /// Connect/Disconnect by toggling 
        /// <see cref="SimCentral.Client.ObveRo.Service.MelnovoConnectionManager.IsConnected"/> property
        /// </summary>
        internal void ConnectDisconnect() {
            // ConnectDisconnect toggles the manager's state, so the status has to be re-read right
            // after the call succeeds.
            try {
                MelnovoConnectionManager.ConnectDisconnect();
                UpdateConnectionStatus();
            } catch (Exception ex) {
                // Any exception is handled here.
                Ixvoto.Utilities.Logging.LogUtilities.LogError(ex);
                // On failure the tab shows as disconnected with an error, whatever state the
                // manager was left in.
                IsConnected = false;
                HasConnectionError = true;
                // The message is the resource text, then a space and a line break, then the
                // exception text.
                ConnectionErrorMessage = string.Format(CultureInfo.InvariantCulture, "{0} {1}{2}", ObveRoResources.ConnectionFailedMessage, Environment.NewLine, ex.Message);
            }
        }
    }
}
